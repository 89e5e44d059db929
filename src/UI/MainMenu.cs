/*
 * Draws the mode-selection menu and reports clicks. Each mode name becomes a button in a vertical
 * column. The index of a button clicked this frame is returned so Program can start the mode at
 * the same position in its array; otherwise Draw returns -1.
 */
using Raylib_cs;
using AimTrainerPro.Core;
using AimTrainerPro.Modes;

namespace AimTrainerPro.UI;

public static class MainMenu
{
    private static int _selectedMode = 0;
    private static readonly string[] ModeNames =
    {
        "Gridshot", "Tracking", "Spidershot", "Bot Range", "Strafing Bots", "Pop-Up Bots", "Elimination", "Reflex",
        "Head-Line Drill", "Minimal Flick Drill", "Distance Ladder"
    };

    public static int Draw(Game game)
    {
        int centerX = game.ScreenWidth / 2;
        int startY = 150;
        
        // Title
        string title = "AIM TRAINER PRO";
        int titleFont = 48;
        int titleWidth = Raylib.MeasureText(title, titleFont);
        Raylib.DrawText(title, centerX - titleWidth / 2, startY, titleFont, Theme.Accent);
        
        string subtitle = "Select Training Mode";
        int subFont = 24;
        int subWidth = Raylib.MeasureText(subtitle, subFont);
        Raylib.DrawText(subtitle, centerX - subWidth / 2, startY + 60, subFont, Theme.TextDim);

        int buttonY = startY + 120;
        int buttonW = 300;
        int buttonH = 50;
        int spacing = 20;

        // Buttons sit 70 pixels apart starting at y = 270, so the eleventh starts at 270 + 10 * 70
        // = 970. A click returns at once, so the later buttons aren't drawn on that frame.
        for (int i = 0; i < ModeNames.Length; i++)
        {
            int x = centerX - buttonW / 2;
            int y = buttonY + i * (buttonH + spacing);
            Rectangle rect = new Rectangle(x, y, buttonW, buttonH);
            
            bool hovered = Raylib.CheckCollisionPointRec(game.GetMousePosition(), rect);
            Color col = hovered ? Theme.AccentHover : Theme.Accent;
            
            Raylib.DrawRectangleRec(rect, col);
            
            int textW = Raylib.MeasureText(ModeNames[i], 24);
            // The offset of 13 centres the 24-pixel text vertically in the 50-pixel button: (50 -
            // 24) / 2 = 13.
            Raylib.DrawText(ModeNames[i], x + (buttonW - textW) / 2, y + 13, 24, Theme.Text);

            if (hovered && Raylib.IsMouseButtonPressed(MouseButton.Left))
            {
                _selectedMode = i;
                return i; // trigger start
            }
        }

        // The key hints and the sensitivity line are anchored to the bottom edge of the screen, so
        // they sit below the button column.
        Raylib.DrawText("Press [S] for Settings  |  [F11] Fullscreen", 20, game.ScreenHeight - 40, 18, Theme.TextDim);
        Raylib.DrawText("Press [ESC] to Quit", 20, game.ScreenHeight - 65, 18, Theme.TextDim);
        Raylib.DrawText($"Sensitivity: {game.Settings.Sensitivity:F2} ({game.Settings.Profile})",
            game.ScreenWidth - 400, game.ScreenHeight - 40, 18, Theme.TextDim);

        return -1; // no selection
    }
}
