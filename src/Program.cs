/*
 * Runs the trainer's window and frame loop. It creates a resizable window and renders every screen
 * into a fixed 1920x1080 render texture, then scales that texture into the real window with
 * letterboxing. Each frame it applies any pending display-mode change and converts the physical
 * mouse into virtual coordinates for the Game object. It then runs the input and update pass for
 * the current GameState and draws the matching screen into the texture. The menu and results
 * screens both draw and report clicks, so mode selection and restarts happen during the draw pass.
 */
using Raylib_cs;
using AimTrainerPro.Core;
using AimTrainerPro.Modes;
using AimTrainerPro.UI;

namespace AimTrainerPro;

internal class Program
{
    /// <summary>
    /// All UI and game coordinates live in this virtual space, and the window only ever shows it
    /// scaled.
    /// </summary>
    private const int VIRTUAL_WIDTH = 1920;
    private const int VIRTUAL_HEIGHT = 1080;

    static void Main(string[] args)
    {
        Raylib.SetConfigFlags(ConfigFlags.ResizableWindow);
        Raylib.InitWindow(1280, 720, "Aim Trainer Pro");
        Raylib.InitAudioDevice();
        Raylib.SetTargetFPS(300);
        // Escape would otherwise close the window outright. Clearing the exit key lets each state
        // handle Escape itself: quit, return to the menu, or save settings.
        Raylib.SetExitKey(KeyboardKey.Null);

        // Bilinear filtering smooths the texture when it is scaled to a window that isn't
        // 1920x1080.
        RenderTexture2D target = Raylib.LoadRenderTexture(VIRTUAL_WIDTH, VIRTUAL_HEIGHT);
        Raylib.SetTextureFilter(target.Texture, TextureFilter.Bilinear);

        var game = new Game(VIRTUAL_WIDTH, VIRTUAL_HEIGHT);

        // lastDisplayMode tracks what was last applied, so later changes made in settings or with
        // F11 are applied once, at the top of the next frame.
        ApplyDisplayMode(game.Settings.DisplayMode);
        DisplayMode lastDisplayMode = game.Settings.DisplayMode;

        // Order matters: MainMenu.Draw returns the index of its clicked button, and these entries
        // line up position by position with its list of names. For example, index 4 is Strafing
        // Bots. The chosen instance is kept and re-initialised on each start.
        IGameMode[] modes =
        {
            new GridshotMode(), new TrackingMode(), new SpiderShotMode(), new BotRangeMode(),
            new BotRangeMode { SubMode = BotRangeSubMode.StrafingBots },
            new BotRangeMode { SubMode = BotRangeSubMode.PopUpBots },
            new BotRangeMode { SubMode = BotRangeSubMode.Elimination },
            new ReflexFlickMode(),
            new PlacementDrillMode { CurrentDrill = PlacementDrill.HeadLine },
            new PlacementDrillMode { CurrentDrill = PlacementDrill.MinimalFlick },
            new PlacementDrillMode { CurrentDrill = PlacementDrill.DistanceLadder }
        };
        IGameMode? currentMode = null;
        int selectedModeIndex = 0;
        bool quit = false;

        while (!quit && !Raylib.WindowShouldClose())
        {
            float dt = Raylib.GetFrameTime();

            if (lastDisplayMode != game.Settings.DisplayMode)
            {
                ApplyDisplayMode(game.Settings.DisplayMode);
                lastDisplayMode = game.Settings.DisplayMode;
            }

            int winW = Raylib.GetScreenWidth();
            int winH = Raylib.GetScreenHeight();
            // This is the uniform scale that fits the virtual screen inside the window. For a
            // 1280x1024 window, min(0.667, 0.948) = 0.667, so the image is 1280x720 and the spare
            // height becomes bars.
            float scale = Math.Min((float)winW / VIRTUAL_WIDTH, (float)winH / VIRTUAL_HEIGHT);

            System.Numerics.Vector2 physicalMouse = Raylib.GetMousePosition();
            // These offsets centre the scaled image. In the 1280x1024 case, left = 0 and top =
            // (1024 - 720) / 2 = 152.
            float left = (winW - VIRTUAL_WIDTH * scale) * 0.5f;
            float top = (winH - VIRTUAL_HEIGHT * scale) * 0.5f;
            
            // This reverses the draw transform. Physical (640, 512) becomes ((640 - 0) / 0.667,
            // (512 - 152) / 0.667) = (960, 540), the virtual centre. Points inside the bars map
            // outside 0..1920 or 0..1080.
            System.Numerics.Vector2 virtualMouse = new System.Numerics.Vector2(
                (physicalMouse.X - left) / scale,
                (physicalMouse.Y - top) / scale
            );

            game.SetVirtualMousePosition(virtualMouse);

            switch (game.State)
            {
                case GameState.MainMenu:
                    // Escape on the main menu ends the loop instead of handling S or F11.
                    if (!Raylib.IsKeyPressed(KeyboardKey.Escape))
                    {
                        if (Raylib.IsKeyPressed(KeyboardKey.S))
                            game.SetState(GameState.SettingsMenu);
                        // F11 only flips between exclusive fullscreen and windowed, so from
                        // borderless it goes to fullscreen.
                        if (Raylib.IsKeyPressed(KeyboardKey.F11))
                            game.Settings.DisplayMode = game.Settings.DisplayMode == DisplayMode.Fullscreen
                                ? DisplayMode.Windowed
                                : DisplayMode.Fullscreen;
                    }
                    else
                        quit = true;
                    break;

                case GameState.Playing:
                    game.UpdateCamera();
                    currentMode?.Update(game, dt);
                    
                    if (Raylib.IsMouseButtonPressed(MouseButton.Left))
                        currentMode?.OnClick(game);
                    
                    if (Raylib.IsKeyPressed(KeyboardKey.Escape))
                        game.SetState(GameState.MainMenu);
                    
                    currentMode?.Draw(game);
                    HUD.Draw(game);
                    
                    if (currentMode is BotRangeMode botMode)
                        MovementHUD.Draw(game, botMode.GetMovement());
                    else if (currentMode is PlacementDrillMode drillMode)
                        MovementHUD.Draw(game, drillMode.GetMovement());
                    break;

                case GameState.SettingsMenu:
                    if (Raylib.IsKeyPressed(KeyboardKey.Escape))
                    {
                        // Leaving the settings menu persists the settings. Save runs again on
                        // exit.
                        game.Settings.Save();
                        game.SetState(GameState.MainMenu);
                    }
                    break;
            }

            Raylib.BeginTextureMode(target);
            Raylib.ClearBackground(Theme.Background);

            switch (game.State)
            {
                case GameState.MainMenu:
                    // A non-negative return is the clicked button's index, and -1 means nothing
                    // was chosen this frame.
                    int selectedMode = MainMenu.Draw(game);
                    if (selectedMode >= 0)
                    {
                        selectedModeIndex = selectedMode;
                        currentMode = modes[selectedMode];
                        // Playing is entered first, so Init sees the session's reset crosshair
                        // (minimal flick spawns around it).
                        game.SetState(GameState.Playing);
                        currentMode.Init(game);
                    }
                    break;

                case GameState.Playing:
                    currentMode?.Draw(game);
                    HUD.Draw(game);
                    
                    if (currentMode is BotRangeMode mode)
                        MovementHUD.Draw(game, mode.GetMovement());
                    else if (currentMode is PlacementDrillMode drill)
                        MovementHUD.Draw(game, drill.GetMovement());
                    break;

                case GameState.Results:
                    if (ResultsScreen.Draw(game))
                    {
                        // Play Again reuses the same mode instance, and Init sets it up for a
                        // fresh round.
                        currentMode = modes[selectedModeIndex];
                        game.SetState(GameState.Playing);
                        currentMode.Init(game);
                    }
                    break;

                case GameState.SettingsMenu:
                    SettingsMenu.Draw(game);
                    break;
            }

            // The FPS counter is drawn in virtual coordinates near the bottom-right corner, so it
            // scales with everything else.
            Raylib.DrawText($"FPS: {Raylib.GetFPS()}", 1800, 1045, 20, Theme.TextDim);
            Raylib.EndTextureMode();

            Raylib.BeginDrawing();
            Raylib.ClearBackground(Color.Black);

            // The negative source height flips the texture vertically, because raylib render
            // textures are stored upside down relative to screen space.
            var sourceRec = new Rectangle(0, 0, target.Texture.Width, -target.Texture.Height);
            var destRec = new Rectangle(left, top, VIRTUAL_WIDTH * scale, VIRTUAL_HEIGHT * scale);

            Raylib.DrawTexturePro(target.Texture, sourceRec, destRec, System.Numerics.Vector2.Zero, 0, Color.White);
            Raylib.EndDrawing();
        }

        // GPU and audio resources are released before CloseWindow, which tears down the context
        // they depend on.
        Raylib.UnloadRenderTexture(target);
        game.Settings.Save();
        game.Unload();
        Raylib.CloseAudioDevice();
        Raylib.CloseWindow();
    }

    /// <summary>
    /// Switches the window to the given DisplayMode on the monitor it currently sits on.
    /// </summary>
    private static void ApplyDisplayMode(DisplayMode mode)
    {
        int monitor = Raylib.GetCurrentMonitor();
        int monW = Raylib.GetMonitorWidth(monitor);
        int monH = Raylib.GetMonitorHeight(monitor);

        switch (mode)
        {
            case DisplayMode.Windowed:
                if (Raylib.IsWindowFullscreen())
                    Raylib.ToggleFullscreen();
                // Borderless leaves the window undecorated, so the title bar and border come back here.
                Raylib.ClearWindowState(ConfigFlags.UndecoratedWindow);
                Raylib.SetWindowSize(1280, 720);
                // This centres the window. On a 1920x1080 monitor it lands at (320, 180).
                Raylib.SetWindowPosition((monW - 1280) / 2, (monH - 720) / 2);
                break;

            case DisplayMode.Fullscreen:
                if (!Raylib.IsWindowFullscreen())
                {
                    // The window is sized to the monitor before toggling, so fullscreen takes the
                    // monitor's resolution.
                    Raylib.SetWindowSize(monW, monH);
                    Raylib.ToggleFullscreen();
                }
                break;

            case DisplayMode.BorderlessFullscreen:
                // Borderless means an undecorated window covering the whole monitor, so exclusive
                // fullscreen is left first if it is active.
                if (Raylib.IsWindowFullscreen())
                    Raylib.ToggleFullscreen();
                Raylib.SetWindowSize(monW, monH);
                Raylib.SetWindowPosition(0, 0);
                Raylib.SetWindowState(ConfigFlags.UndecoratedWindow);
                break;
        }
    }
}
