/*
 * Draws the settings screen as an immediate-mode UI, rebuilding it on every call. Draw renders a
 * tab strip, passes control to the drawing method for the selected tab, and then draws a save
 * button that calls Settings.Save and returns to the main menu. Each widget helper takes a current
 * value, draws it, and reads this frame's mouse or keyboard input. It then returns the possibly
 * changed value, which the caller writes straight back into game.Settings, so edits take effect
 * while the menu is open. Four numeric settings are edited through static text buffers. These are
 * seeded from the settings whenever _initialized is false, and they are copied into the settings
 * only when their text parses to an in-range value.
 */
using AimTrainerPro.Core;
using Raylib_cs;
using System.Globalization;
using System.Numerics;

namespace AimTrainerPro.UI;

public static class SettingsMenu
{
    /// <summary>
    /// The buffers hold exactly what the user typed, even text that does not parse yet, such as
    /// "0.", so partial input survives from frame to frame while the setting keeps its last valid
    /// value.
    /// </summary>
    private static string _sensitivityInput = "";
    private static string _dpiInput = "";
    private static string _botCountInput = "";
    private static string _botSpeedInput = "";
    /// <summary>
    /// Shared by all four text boxes and passed by ref into DrawTextInput, so at most one box takes
    /// keystrokes at a time; the ids match the fieldId arguments passed in the tab methods.
    /// </summary>
    private static int _activeField = -1; // -1 = none, 0 = sensitivity, 1 = DPI, 2 = botCount, 3 = botSpeed
    /// <summary>
    /// Cleared on save, so the next Draw reseeds the buffers from the current settings instead of
    /// showing leftover text.
    /// </summary>
    private static bool _initialized = false;
    
    // Tab system
    private static int _currentTab = 0; // 0 = Aim, 1 = Crosshair, 2 = Bots, 3 = Reflex, 4 = HUD

    /// <summary>
    /// Each call draws the whole screen and acts only on the clicks and key presses Raylib reports
    /// for the current frame.
    /// </summary>
    public static void Draw(Game game)
    {
        if (!_initialized)
        {
            // The invariant culture is used to match the parses below. Otherwise, with a culture
            // that uses a comma for decimals, the seeded text would not parse back. The shortest
            // round-trip text is used because the fields are applied every frame, so rounded text
            // would change the stored value.
            _sensitivityInput = game.Settings.Sensitivity.ToString(CultureInfo.InvariantCulture);
            _dpiInput = game.Settings.DPI.ToString(CultureInfo.InvariantCulture);
            // The bot count is an integer with no decimal separator, and it is parsed back with
            // the default-culture int.TryParse in DrawBotsTab, so both sides use the same culture.
            _botCountInput = game.Settings.BotCount.ToString();
            _botSpeedInput = game.Settings.BotSpeed.ToString(CultureInfo.InvariantCulture);
            _initialized = true;
        }

        // Integer halving; all horizontal layout below is offset from this centre.
        var centerX = game.ScreenWidth / 2;
        var startY = 60;

        // Title
        Raylib.DrawText("SETTINGS", centerX - 80, startY, 36, Theme.Accent);
        
        startY += 50;
        
        // ============================================
        // TABS
        // ============================================
        var tabY = startY;
        var tabWidth = 120;
        var tabs = new[] { "Aim", "Crosshair", "Bots", "Reflex", "HUD" };
        
        for (int i = 0; i < tabs.Length; i++)
        {
            // The strip is centred by starting half its total width (5 * 120 / 2 = 300) left of
            // centre; with centerX 640 the tabs start at 340, 460, 580, 700 and 820, and each is
            // drawn 115 wide to leave a 5-pixel gap.
            var tabX = centerX - (tabs.Length * tabWidth / 2) + (i * tabWidth);
            // The highlight is chosen from _currentTab before this frame's click, so a newly
            // clicked tab shows as selected from the next frame, while the content switch below
            // already uses the new tab.
            DrawTab(tabX, tabY, tabWidth - 5, tabs[i], _currentTab == i, game, out bool clicked);
            if (clicked)
            {
                _currentTab = i;
                // Without this, a text box on the tab being left would still be active when the
                // user returns to that tab.
                _activeField = -1; // Close any open text fields
            }
        }
        
        // Moves below the 40-pixel-tall tabs, plus spacing, before the tab content starts.
        startY += 60;
        var lineHeight = 55;

        // ============================================
        // TAB CONTENT
        // ============================================
        var xPos = centerX - 280;

        // Only the selected tab's widgets are drawn, so only they read the mouse and keyboard this
        // frame.
        switch (_currentTab)
        {
            case 0: // Aim
                DrawAimTab(game, xPos, startY, lineHeight, centerX);
                break;
            case 1: // Crosshair
                DrawCrosshairTab(game, xPos, startY, lineHeight);
                break;
            case 2: // Bots
                DrawBotsTab(game, xPos, startY, lineHeight);
                break;
            case 3: // Reflex
                DrawReflexTab(game, xPos, startY, lineHeight);
                break;
            case 4: // HUD
                DrawHUDTab(game, xPos, startY, lineHeight);
                break;
        }

        // Save button
        var saveBtnY = game.ScreenHeight - 70;
        var saveBtnWidth = 180;
        // Centred horizontally and placed 70 pixels above the bottom edge, regardless of where the
        // tab content ends.
        var saveBtnRect = new Rectangle(centerX - saveBtnWidth / 2, saveBtnY, saveBtnWidth, 45);
        var saveHovered = Raylib.CheckCollisionPointRec(game.GetMousePosition(), saveBtnRect);
        
        Raylib.DrawRectangleRec(saveBtnRect, saveHovered ? Theme.AccentHover : Theme.Accent);
        var saveTextSize = Raylib.MeasureText("Save & Back", 22);
        Raylib.DrawText("Save & Back", centerX - saveTextSize / 2, saveBtnY + 11, 22, Theme.Text);

        // Clearing _initialized and _activeField before the state change means the menu reopens
        // with freshly seeded buffers and no active text box.
        if (saveHovered && Raylib.IsMouseButtonPressed(MouseButton.Left))
        {
            game.Settings.Save();
            _initialized = false;
            _activeField = -1;
            game.SetState(GameState.MainMenu);
        }
    }
    
    /// <summary>
    /// Aim tab: sensitivity and DPI text boxes, game profile buttons, a cm/360 readout computed
    /// from those values, and a crosshair length slider.
    /// </summary>
    private static void DrawAimTab(Game game, int x, int startY, int lineHeight, int centerX)
    {
        var y = startY;
        
        // Sensitivity
        Raylib.DrawText("Sensitivity:", x, y, 22, Theme.Text);
        _sensitivityInput = DrawTextInput(x + 180, y, 120, _sensitivityInput, 0, ref _activeField, game);
        // Parsed with the invariant culture and NumberStyles.Float so "." is the decimal point on
        // any system; text that fails to parse or falls outside (0, 10], such as "", ".", "0" or
        // "1.2.3", leaves the stored sensitivity unchanged.
        if (float.TryParse(_sensitivityInput, NumberStyles.Float, CultureInfo.InvariantCulture, out float sens) && sens > 0 && sens <= 10)
        {
            game.Settings.Sensitivity = sens;
        }
        y += lineHeight;

        // DPI
        Raylib.DrawText("DPI:", x, y, 22, Theme.Text);
        _dpiInput = DrawTextInput(x + 180, y, 120, _dpiInput, 1, ref _activeField, game);
        // Values are applied while the user types, so the range filters out intermediate text:
        // typing 800 passes through 8 and 80, both below 100 and ignored, before 800 is accepted.
        if (float.TryParse(_dpiInput, NumberStyles.Float, CultureInfo.InvariantCulture, out float dpi) && dpi >= 100 && dpi <= 16000)
        {
            game.Settings.DPI = dpi;
        }
        y += lineHeight;

        // Profile
        Raylib.DrawText("Game:", x, y, 22, Theme.Text);
        // The button index is cast to and compared with GameProfile directly, so the order of this
        // array has to match that enum's numeric values.
        var profiles = new[] { "Valorant", "CS2", "Apex", "OW" };
        for (int i = 0; i < profiles.Length; i++)
        {
            var btnX = x + 180 + (i * 80);
            var profRect = new Rectangle(btnX, y - 5, 70, 32);
            var isSelected = (int)game.Settings.Profile == i;
            var isHovered = Raylib.CheckCollisionPointRec(game.GetMousePosition(), profRect);
            
            Raylib.DrawRectangleRec(profRect, isSelected ? Theme.Accent : 
                (isHovered ? Theme.Panel : new Color(40, 40, 60, 255)));
            
            var textSize = Raylib.MeasureText(profiles[i], 16);
            // Centres the label inside the 70-pixel button using its measured width.
            Raylib.DrawText(profiles[i], btnX + (70 - textSize) / 2, y, 16, Theme.Text);

            if (isHovered && Raylib.IsMouseButtonPressed(MouseButton.Left))
            {
                game.Settings.Profile = (GameProfile)i;
            }
        }
        y += lineHeight;

        // cm/360
        var cmPer360 = SensitivityConverter.CalculateCmPer360(
            game.Settings.Sensitivity, game.Settings.DPI, game.Settings.Profile);
        // Recomputed each frame from the settings written just above, so the figure follows edits
        // to sensitivity, DPI and profile at once.
        Raylib.DrawText($"cm/360: {cmPer360:F2} cm", x, y, 24, Theme.Success);
        y += lineHeight;

        // Crosshair Size
        Raylib.DrawText("Crosshair Size:", x, y, 22, Theme.Text);
        // Maps the slider onto 2..10 with truncation; the crosshair tab writes the same setting
        // through a 0..30 slider.
        game.Settings.CrosshairSize = DrawSliderInt(x + 180, y, 150, game.Settings.CrosshairSize, 2, 10, game);
        Raylib.DrawText($"{game.Settings.CrosshairSize}", x + 340, y, 22, Theme.TextDim);
    }
    
    /// <summary>
    /// Bots tab: count and speed text boxes, a spawn delay slider and three gameplay toggles.
    /// </summary>
    private static void DrawBotsTab(Game game, int x, int startY, int lineHeight)
    {
        var y = startY;
        
        // Bot Count
        Raylib.DrawText("Bot Count:", x, y, 22, Theme.Text);
        _botCountInput = DrawTextInput(x + 180, y, 80, _botCountInput, 2, ref _activeField, game);
        // Uses int.TryParse with the current culture, so a typed "." makes parsing fail, and only
        // whole numbers from 1 to 10 change BotCount.
        if (int.TryParse(_botCountInput, out int bots) && bots >= 1 && bots <= 10)
        {
            game.Settings.BotCount = bots;
        }
        Raylib.DrawText("(1-10)", x + 270, y + 5, 14, Theme.TextDim);
        y += lineHeight;

        // Bot Speed
        Raylib.DrawText("Bot Speed:", x, y, 22, Theme.Text);
        _botSpeedInput = DrawTextInput(x + 180, y, 80, _botSpeedInput, 3, ref _activeField, game);
        // Unlike sensitivity, 0 is inside the accepted range here, so the speed can be set to
        // zero.
        if (float.TryParse(_botSpeedInput, NumberStyles.Float, CultureInfo.InvariantCulture, out float speed) && speed >= 0 && speed <= 500)
        {
            game.Settings.BotSpeed = speed;
        }
        Raylib.DrawText("(0-500)", x + 270, y + 5, 14, Theme.TextDim);
        y += lineHeight;
        
        // Spawn Delay
        Raylib.DrawText("Spawn Delay:", x, y, 22, Theme.Text);
        // Range is 0..3 seconds; the label below rounds to one decimal, but the stored value keeps
        // the slider's full float precision.
        game.Settings.BotSpawnDelay = DrawSliderFloat(x + 180, y, 150, game.Settings.BotSpawnDelay, 0f, 3f, game);
        Raylib.DrawText($"{game.Settings.BotSpawnDelay:F1}s", x + 340, y, 18, Theme.TextDim);
        y += lineHeight;

        // Head Only Mode
        game.Settings.HeadOnlyMode = DrawToggle(x, y, game.Settings.HeadOnlyMode, "Head Only Mode", game);
        y += lineHeight;

        // Armor Enabled
        game.Settings.ArmorEnabled = DrawToggle(x, y, game.Settings.ArmorEnabled, "Armor (reduces body damage)", game);
        y += lineHeight;

        // Infinite Ammo
        game.Settings.InfiniteAmmo = DrawToggle(x, y, game.Settings.InfiniteAmmo, "Infinite Ammo", game);
    }
    
    /// <summary>
    /// HUD tab: three toggles, a display mode selector and a hitmarker sound selector.
    /// </summary>
    private static void DrawHUDTab(Game game, int x, int startY, int lineHeight)
    {
        var y = startY;
        
        // Show WASD
        game.Settings.ShowWASDOverlay = DrawToggle(x, y, game.Settings.ShowWASDOverlay, "Show WASD Overlay", game);
        y += lineHeight;

        // Show Accuracy Feedback
        game.Settings.ShowAccuracyFeedback = DrawToggle(x, y, game.Settings.ShowAccuracyFeedback, "Show Accuracy Feedback", game);
        y += lineHeight;

        // Dynamic Crosshair
        game.Settings.DynamicCrosshair = DrawToggle(x, y, game.Settings.DynamicCrosshair, "Dynamic Crosshair", game);
        // The extra 20 pixels separate the toggles from the labelled button rows below.
        y += lineHeight + 20;

        // Display Mode
        Raylib.DrawText("Display Mode:", x, y, 22, Theme.Text);
        // The index is cast to DisplayMode, so this order has to match that enum's values.
        var modes = new[] { "Windowed", "Fullscreen", "Borderless" };
        for (int i = 0; i < modes.Length; i++)
        {
            var btnX = x + (i * 130);
            var btnY = y + 35;
            var modeRect = new Rectangle(btnX, btnY, 120, 35);
            var isSelected = (int)game.Settings.DisplayMode == i;
            var isHovered = Raylib.CheckCollisionPointRec(game.GetMousePosition(), modeRect);
            
            Raylib.DrawRectangleRec(modeRect, isSelected ? Theme.Accent : 
                (isHovered ? Theme.Panel : new Color(40, 40, 60, 255)));
            
            var textSize = Raylib.MeasureText(modes[i], 16);
            Raylib.DrawText(modes[i], btnX + (120 - textSize) / 2, btnY + 9, 16, Theme.Text);

            if (isHovered && Raylib.IsMouseButtonPressed(MouseButton.Left))
            {
                game.Settings.DisplayMode = (DisplayMode)i;
            }
        }
        // Each button row sits 35 pixels below its label and is 35 pixels tall, so advancing 100
        // leaves room for the label, the row and a gap.
        y += 100;

        // Hitmarker Sound
        Raylib.DrawText("Hitmarker Sound:", x, y, 22, Theme.Text);
        // HitmarkerSound stores the index into this list (0 to 4), not the name.
        var sounds = new[] { "Ping", "Click", "Blip", "Ding", "Pop" };
        for (int i = 0; i < sounds.Length; i++)
        {
            var btnX = x + (i * 80);
            var btnY = y + 35;
            var soundRect = new Rectangle(btnX, btnY, 70, 35);
            var isSelected = game.Settings.HitmarkerSound == i;
            var isHovered = Raylib.CheckCollisionPointRec(game.GetMousePosition(), soundRect);
            
            Raylib.DrawRectangleRec(soundRect, isSelected ? Theme.Accent : 
                (isHovered ? Theme.Panel : new Color(40, 40, 60, 255)));
            
            var textSize = Raylib.MeasureText(sounds[i], 16);
            Raylib.DrawText(sounds[i], btnX + (70 - textSize) / 2, btnY + 9, 16, Theme.Text);

            if (isHovered && Raylib.IsMouseButtonPressed(MouseButton.Left))
            {
                game.Settings.HitmarkerSound = i;
            }
        }
    }

    /// <summary>
    /// Draws a track, a filled part and a knob at (value - min) / (max - min) of the width, and
    /// returns the value under the pointer as an int while the left button is held over the track.
    /// </summary>
    private static int DrawSliderInt(int x, int y, int width, float value, float min, float max, Game game)
    {
        Raylib.DrawRectangle(x, y + 10, width, 6, Theme.Panel);
        var normalized = (value - min) / (max - min);
        Raylib.DrawRectangle(x, y + 10, (int)(width * normalized), 6, Theme.Accent);
        Raylib.DrawCircle(x + (int)(width * normalized), y + 13, 10, Theme.Text);

        // IsMouseButtonDown, rather than Pressed, lets a held button update the value on every
        // frame; the area is checked again each frame, so moving outside the 26-pixel band stops
        // the updates.
        if (Raylib.IsMouseButtonDown(MouseButton.Left))
        {
            var mousePos = game.GetMousePosition();
            if (mousePos.X >= x && mousePos.X <= x + width && mousePos.Y >= y && mousePos.Y <= y + 26)
            {
                // Example on the 2..10 slider, 150 wide: a pointer at x + 100 gives 0.667, so 2 +
                // 8 * 0.667 = 7.33, which truncates to 7.
                var newNormalized = (mousePos.X - x) / width;
                // Because of the truncation, max is reached only with the pointer at the exact
                // right edge of the track.
                return (int)(min + (max - min) * Math.Clamp(newNormalized, 0, 1));
            }
        }

        return (int)value;
    }

    /// <summary>
    /// Same layout and hit area as DrawSliderInt, but returns the unrounded float; for example, on
    /// the 0.2..2.0 reflex slider, 200 wide, a pointer at x + 100 gives 0.2 + 1.8 * 0.5 = 1.1.
    /// </summary>
    private static float DrawSliderFloat(int x, int y, int width, float value, float min, float max, Game game)
    {
        Raylib.DrawRectangle(x, y + 10, width, 6, Theme.Panel);
        var normalized = (value - min) / (max - min);
        Raylib.DrawRectangle(x, y + 10, (int)(width * normalized), 6, Theme.Accent);
        Raylib.DrawCircle(x + (int)(width * normalized), y + 13, 10, Theme.Text);

        if (Raylib.IsMouseButtonDown(MouseButton.Left))
        {
            var mousePos = game.GetMousePosition();
            if (mousePos.X >= x && mousePos.X <= x + width && mousePos.Y >= y && mousePos.Y <= y + 26)
            {
                var newNormalized = (mousePos.X - x) / width;
                return min + (max - min) * Math.Clamp(newNormalized, 0, 1);
            }
        }

        return value;
    }
    
    /// <summary>
    /// Draws a box showing text with a blinking cursor when active, applies this frame's typed
    /// characters and Backspace to the text, and returns the new string, which the caller has to
    /// store.
    /// </summary>
    private static string DrawTextInput(int x, int y, int width, string text, int fieldId, ref int activeField, Game game)
    {
        var inputRect = new Rectangle(x, y - 5, width, 35);
        var hovered = Raylib.CheckCollisionPointRec(game.GetMousePosition(), inputRect);
        var isActive = activeField == fieldId;
        
        // A click makes this box the active one; clicking empty space does not deactivate it, but
        // clicking another box, pressing Enter or Tab, switching tabs or saving does.
        if (hovered && Raylib.IsMouseButtonPressed(MouseButton.Left))
        {
            activeField = fieldId;
            isActive = true;
        }
        
        var bgColor = isActive ? new Color(60, 60, 80, 255) : Theme.Panel;
        var borderColor = isActive ? Theme.Accent : (hovered ? Theme.AccentHover : Theme.TextDim);
        
        Raylib.DrawRectangleRec(inputRect, bgColor);
        Raylib.DrawRectangleLinesEx(inputRect, 2, borderColor);
        
        Raylib.DrawText(text, x + 10, y, 24, Theme.Text);
        
        // Cursor
        if (isActive && (int)(Raylib.GetTime() * 2) % 2 == 0)
        {
            // The condition above truncates GetTime * 2 and shows the cursor on even values, so it
            // blinks on and off every half second, placed just after the measured text.
            var cursorX = x + 10 + Raylib.MeasureText(text, 24);
            Raylib.DrawRectangle(cursorX, y, 2, 24, Theme.Accent);
        }
        
        // Input handling
        if (isActive)
        {
            // Digits and decimal point
            var key = Raylib.GetCharPressed();
            // GetCharPressed returns queued characters one at a time and 0 once the queue is
            // empty, so this loop handles several keys typed within a single frame.
            while (key > 0)
            {
                // Minus signs, commas and letters are dropped, so negative numbers cannot be
                // entered.
                if ((key >= 48 && key <= 57) || key == 46) // 0-9 and .
                {
                    // The buffer is capped at 10 characters, and any further characters are
                    // discarded.
                    if (text.Length < 10)
                        text += (char)key;
                }
                key = Raylib.GetCharPressed();
            }
            
            // Backspace
            if (Raylib.IsKeyPressed(KeyboardKey.Backspace) && text.Length > 0)
            {
                // IsKeyPressed fires once per key press, so holding Backspace removes only one
                // character.
                text = text[..^1];
            }
            
            // Enter or Tab
            if (Raylib.IsKeyPressed(KeyboardKey.Enter) || Raylib.IsKeyPressed(KeyboardKey.Tab))
            {
                // This only ends editing; the text is kept and the caller still parses it every
                // frame.
                activeField = -1;
            }
        }
        
        // Strings are immutable, so the caller sees the edits only by assigning this return value
        // back to its buffer.
        return text;
    }
    
    /// <summary>
    /// Draws a pill-shaped switch with its label to the right, and returns the flipped value when
    /// the switch is clicked in this frame.
    /// </summary>
    private static bool DrawToggle(int x, int y, bool value, string label, Game game)
    {
        var toggleWidth = 50;
        var toggleHeight = 26;
        var toggleRect = new Rectangle(x, y, toggleWidth, toggleHeight);
        var hovered = Raylib.CheckCollisionPointRec(game.GetMousePosition(), toggleRect);
        
        var bgColor = value ? Theme.Accent : Theme.Panel;
        var handleColor = Theme.Text;
        
        // Background
        Raylib.DrawRectangleRounded(toggleRect, 0.5f, 8, bgColor);
        
        // Handle
        var handleSize = toggleHeight - 6;
        // With a 20-pixel handle, the on position starts at x + 27 (centre x + 37) and the off
        // position at x + 3 (centre x + 13), each with 3 pixels of padding.
        var handleX = value ? (x + toggleWidth - handleSize - 3) : (x + 3);
        Raylib.DrawCircle(handleX + handleSize / 2, y + toggleHeight / 2, handleSize / 2, handleColor);
        
        // Label
        Raylib.DrawText(label, x + toggleWidth + 15, y + 3, 20, Theme.Text);
        
        // Click
        if (hovered && Raylib.IsMouseButtonPressed(MouseButton.Left))
        {
            // The drawing above still shows the old state, so the new state appears from the next
            // frame.
            return !value;
        }
        
        return value;
    }
    
    /// <summary>
    /// Draws one tab button and reports through clicked whether it was clicked in this frame, so
    /// Draw can switch tabs and close text boxes.
    /// </summary>
    private static void DrawTab(int x, int y, int width, string label, bool selected, Game game, out bool clicked)
    {
        var rect = new Rectangle(x, y, width, 40);
        var hovered = Raylib.CheckCollisionPointRec(game.GetMousePosition(), rect);
        
        var bgColor = selected ? Theme.Accent : (hovered ? Theme.Panel : new Color(30, 30, 50, 255));
        Raylib.DrawRectangleRec(rect, bgColor);
        
        var textSize = Raylib.MeasureText(label, 20);
        Raylib.DrawText(label, x + (width - textSize) / 2, y + 10, 20, Theme.Text);
        
        clicked = hovered && Raylib.IsMouseButtonPressed(MouseButton.Left);
    }
    
    /// <summary>
    /// Reflex tab: difficulty preset buttons, time limit and target size sliders, and a spawn zone
    /// selector.
    /// </summary>
    private static void DrawReflexTab(Game game, int x, int y, int lineHeight)
    {
        const int sliderWidth = 200;
        // Sliders start 250 pixels to the right of the labels, leaving room for text such as "Time
        // Limit: 0.90s".
        const int sliderX = 250; // Offset from X for sliders
        
        // --- Difficulty Toggles ---
        Raylib.DrawText("Difficulty:", x, y + 10, 20, Theme.Text);
        
        string[] diffs = { "Easy", "Medium", "Hard" };
        int btnWidth = 80;
        int startX = x + 150;
        
        for (int i = 0; i < diffs.Length; i++)
        {
            // Buttons are 80 wide with 10-pixel gaps, so they start at x + 150, x + 240 and x +
            // 330.
            var rect = new Rectangle(startX + (i * (btnWidth + 10)), y, btnWidth, 40);
            var hovered = Raylib.CheckCollisionPointRec(game.GetMousePosition(), rect);
            bool clicked = hovered && Raylib.IsMouseButtonPressed(MouseButton.Left);
            
            // These buttons have no selected state and highlight only on hover, because a click
            // just writes preset values into the sliders' settings.
            Raylib.DrawRectangleRec(rect, hovered ? Theme.AccentHover : Theme.Panel);
            Raylib.DrawRectangleLinesEx(rect, 1, Theme.TextDim);
            DrawCenteredText(diffs[i], (int)(rect.X + rect.Width/2), (int)rect.Y + 10, 18, Theme.Text);
            
            if (clicked)
            {
                // Apply presets
                switch (i)
                {
                    // All presets lie inside the slider ranges below (0.2..2.0 s and 5..50 px), so
                    // the knobs land on the track.
                    case 0: game.Settings.ReflexTimeLimit = 0.9f; game.Settings.ReflexTargetSize = 40; break;
                    case 1: game.Settings.ReflexTimeLimit = 0.6f; game.Settings.ReflexTargetSize = 25; break;
                    case 2: game.Settings.ReflexTimeLimit = 0.4f; game.Settings.ReflexTargetSize = 15; break;
                }
            }
        }
        
        y += lineHeight + 10;

        // --- Advanced Sliders ---
        
        // Time Limit
        Raylib.DrawText($"Time Limit: {game.Settings.ReflexTimeLimit:F2}s", x, y, 20, Theme.Text);
        game.Settings.ReflexTimeLimit = DrawSliderFloat(x + sliderX, y - 5, sliderWidth, game.Settings.ReflexTimeLimit, 0.2f, 2.0f, game);
        y += lineHeight;
        
        // Target Size
        Raylib.DrawText($"Target Size: {game.Settings.ReflexTargetSize}px", x, y, 20, Theme.Text);
        game.Settings.ReflexTargetSize = DrawSliderInt(x + sliderX, y - 5, sliderWidth, game.Settings.ReflexTargetSize, 5, 50, game);
        y += lineHeight;
        
        // Spawn Zone
        Raylib.DrawText("Spawn Zone:", x, y + 10, 20, Theme.Text);
        string[] zones = { "Close", "Medium", "Long" };
        int zoneWidth = 100;
        int zoneStartX = x + 150;
        
        for (int i = 0; i < zones.Length; i++)
        {
            var rect = new Rectangle(zoneStartX + (i * (zoneWidth + 10)), y, zoneWidth, 40);
            var hovered = Raylib.CheckCollisionPointRec(game.GetMousePosition(), rect);
            
            // The zone is stored as a string and compared with the label text exactly, so a stored
            // value matching none of the three labels highlights no button.
            Color bgColor = game.Settings.ReflexSpawnZone == zones[i] 
                ? Theme.Accent 
                : (hovered ? Theme.AccentHover : Theme.Panel);
                
            Raylib.DrawRectangleRec(rect, bgColor);
            Raylib.DrawRectangleLinesEx(rect, 1, Theme.TextDim);
            
            var textSize = Raylib.MeasureText(zones[i], 18);
            Raylib.DrawText(zones[i], (int)(rect.X + (zoneWidth - textSize)/2), (int)rect.Y + 10, 18, Theme.Text);
            
            if (hovered && Raylib.IsMouseButtonPressed(MouseButton.Left))
            {
                game.Settings.ReflexSpawnZone = zones[i];
            }
        }
    }
    
    /// <summary>
    /// Crosshair tab: sliders and toggles in a left column, RGB sliders under them, and a live
    /// preview drawn from the same settings in a right column.
    /// </summary>
    private static void DrawCrosshairTab(Game game, int x, int y, int lineHeight)
    {
        const int sliderWidth = 150;
        const int sliderX = 150; // Offset from X for sliders
        
        int startX = x;          // Left column: sliders
        // The preview column starts 400 pixels to the right, with its top aligned with the first
        // slider row.
        int previewX = x + 400;  // Right column: preview
        int previewY = y;
        
        // --- Crosshair Settings ---
        
        // Size
        Raylib.DrawText($"Length: {game.Settings.CrosshairSize}", startX, y, 18, Theme.Text);
        // A length of 0 is allowed; DrawPreviewCrosshair then skips the arms entirely.
        game.Settings.CrosshairSize = DrawSliderInt(startX + sliderX, y - 5, sliderWidth, game.Settings.CrosshairSize, 0, 30, game);
        y += lineHeight;

        // Thickness
        Raylib.DrawText($"Thickness: {game.Settings.CrosshairThickness}", startX, y, 18, Theme.Text);
        game.Settings.CrosshairThickness = DrawSliderInt(startX + sliderX, y - 5, sliderWidth, game.Settings.CrosshairThickness, 1, 10, game);
        y += lineHeight;
        
        // Gap
        Raylib.DrawText($"Gap: {game.Settings.CrosshairGap}", startX, y, 18, Theme.Text);
        game.Settings.CrosshairGap = DrawSliderInt(startX + sliderX, y - 5, sliderWidth, game.Settings.CrosshairGap, 0, 20, game);
        y += lineHeight;

        // Dot
        game.Settings.CrosshairDot = DrawToggle(startX, y, game.Settings.CrosshairDot, "Center Dot", game);
        y += lineHeight;

        // Outline
        game.Settings.CrosshairOutline = DrawToggle(startX, y, game.Settings.CrosshairOutline, "Outline", game);
        y += lineHeight;
        
        // Color picker (simple R, G, B sliders)
        Raylib.DrawText("Color:", startX, y, 18, Theme.Text);
        y += 25;
        
        Raylib.DrawText("R", startX, y, 16, new Color(255, 100, 100, 255));
        // The sliders span 0..255, so the byte cast keeps the int result unchanged.
        game.Settings.CrosshairR = (byte)DrawSliderInt(startX + 20, y - 5, sliderWidth, game.Settings.CrosshairR, 0, 255, game);
        y += 30;
        
        Raylib.DrawText("G", startX, y, 16, new Color(100, 255, 100, 255));
        game.Settings.CrosshairG = (byte)DrawSliderInt(startX + 20, y - 5, sliderWidth, game.Settings.CrosshairG, 0, 255, game);
        y += 30;
        
        Raylib.DrawText("B", startX, y, 16, new Color(100, 100, 255, 255));
        game.Settings.CrosshairB = (byte)DrawSliderInt(startX + 20, y - 5, sliderWidth, game.Settings.CrosshairB, 0, 255, game);
        
        // --- Preview (Right Side) ---
        Raylib.DrawText("PREVIEW", previewX + 70, previewY - 30, 20, Theme.Accent);
        // A 250 by 250 box; the guide lines and the crosshair centre are 125 pixels in from its
        // edges.
        var previewRect = new Rectangle(previewX, previewY, 250, 250);
        Raylib.DrawRectangleRec(previewRect, new Color(40, 40, 50, 255));
        Raylib.DrawRectangleLinesEx(previewRect, 2, Theme.TextDim);
        
        // Draw guide lines through the center
        Raylib.DrawLine((int)previewRect.X + 125, (int)previewRect.Y, (int)previewRect.X + 125, (int)previewRect.Y + 250, new Color(60, 60, 70, 255));
        Raylib.DrawLine((int)previewRect.X, (int)previewRect.Y + 125, (int)previewRect.X + 250, (int)previewRect.Y + 125, new Color(60, 60, 70, 255));
        
        // Draw actual crosshair in preview
        int centerX = (int)(previewRect.X + previewRect.Width / 2);
        int centerY = (int)(previewRect.Y + previewRect.Height / 2);
        
        DrawPreviewCrosshair(game.Settings, centerX, centerY);
    }
    
    /// <summary>
    /// Draws in layers: the dot's black backing first, then all arm outlines, then the arm fills,
    /// and finally the dot's fill.
    /// </summary>
    private static void DrawPreviewCrosshair(Settings s, int cx, int cy)
    {
        // The alpha comes from settings and cannot be edited on this screen.
        var color = new Color(s.CrosshairR, s.CrosshairG, s.CrosshairB, s.CrosshairA);
        
        if (s.CrosshairDot)
        {
            // Only the black square, one pixel larger on each side, is drawn here; the dot's
            // colour is drawn last.
            if (s.CrosshairOutline)
                Raylib.DrawRectangle(cx - s.CrosshairDotSize / 2 - 1, cy - s.CrosshairDotSize / 2 - 1, s.CrosshairDotSize + 2, s.CrosshairDotSize + 2, Color.Black);
        }
        
        if (s.CrosshairSize > 0)
        {
            // Each arm starts gap pixels from the centre and is centred across its thickness; for
            // example, with size 10, gap 4 and thickness 2, the left arm spans cx - 14 to cx - 4
            // horizontally and cy - 1 to cy + 1 vertically.
            var left = new Rectangle(cx - s.CrosshairSize - s.CrosshairGap, cy - s.CrosshairThickness / 2f, s.CrosshairSize, s.CrosshairThickness);
            var right = new Rectangle(cx + s.CrosshairGap, cy - s.CrosshairThickness / 2f, s.CrosshairSize, s.CrosshairThickness);
            var up = new Rectangle(cx - s.CrosshairThickness / 2f, cy - s.CrosshairSize - s.CrosshairGap, s.CrosshairThickness, s.CrosshairSize);
            var down = new Rectangle(cx - s.CrosshairThickness / 2f, cy + s.CrosshairGap, s.CrosshairThickness, s.CrosshairSize);
            
            // All four outlines are drawn before any fill, so one arm's black border cannot cover
            // another arm's colour where they meet.
            if (s.CrosshairOutline)
            {
                DrawOutline(left); DrawOutline(right); DrawOutline(up); DrawOutline(down);
            }
            
            Raylib.DrawRectangleRec(left, color);
            Raylib.DrawRectangleRec(right, color);
            Raylib.DrawRectangleRec(up, color);
            Raylib.DrawRectangleRec(down, color);
        }

        // The dot's fill comes last, so arm outlines can't cover it when the gap is small.
        if (s.CrosshairDot)
            Raylib.DrawRectangle(cx - s.CrosshairDotSize / 2, cy - s.CrosshairDotSize / 2, s.CrosshairDotSize, s.CrosshairDotSize, color);
    }
    
    /// <summary>
    /// Truncates the rectangle to whole pixels and draws it one pixel larger on every side in
    /// black, for the arm fill drawn afterwards to sit on.
    /// </summary>
    private static void DrawOutline(Rectangle rect)
    {
        Raylib.DrawRectangle((int)rect.X - 1, (int)rect.Y - 1, (int)rect.Width + 2, (int)rect.Height + 2, Color.Black);
    }
    
    /// <summary>
    /// Centres the text horizontally on centerX using its measured width at the given font size.
    /// </summary>
    private static void DrawCenteredText(string text, int centerX, int y, int fontSize, Color color)
    {
        var width = Raylib.MeasureText(text, fontSize);
        Raylib.DrawText(text, centerX - width / 2, y, fontSize, color);
    }
}
