/*
 * Draws the in-round overlay: the score at the top left, the session timer right-aligned at the
 * top right, and accuracy under the score. It can also draw a crosshair built from the player's
 * crosshair settings, at the position the Game reports.
 */
using Raylib_cs;
using AimTrainerPro.Core;

namespace AimTrainerPro.UI;

public static class HUD
{
    public static void Draw(Game game, bool showCrosshair = true)
    {
        // Top-Left: Score
        int x = 20;
        int y = 20;
        int fontSize = 24;
        Raylib.DrawText($"Score: {game.Score}", x, y, fontSize, Theme.Text);

        // Top-Right: Timer
        string timeText = $"{game.SessionTimer:F1}s";
        int textWidth = Raylib.MeasureText(timeText, fontSize);
        // The text is measured so that it ends 20 pixels from the right edge whatever its width.
        Raylib.DrawText(timeText, game.ScreenWidth - textWidth - x, y, fontSize, Theme.Text);

        // Secondary: Accuracy
        Raylib.DrawText($"Accuracy: {game.GetAccuracy():F1}%", x, y + 30, 18, Theme.TextDim);

        if (showCrosshair)
        {
            DrawCrosshair(game);
        }
    }

    private static void DrawCrosshair(Game game)
    {
        var pos = game.GetCrosshairPosition();
        int x = (int)pos.X;
        int y = (int)pos.Y;

        int size = game.Settings.CrosshairSize;
        int gap = game.Settings.CrosshairGap;
        int thick = game.Settings.CrosshairThickness;
        bool outline = game.Settings.CrosshairOutline;
        int dotS = game.Settings.CrosshairDotSize;
        
        Color color = new Color(game.Settings.CrosshairR, game.Settings.CrosshairG, 
            game.Settings.CrosshairB, game.Settings.CrosshairA);

        // Dot
        if (game.Settings.CrosshairDot)
        {
            // The dot's outline square is drawn here, before the arms, while its fill waits until
            // the end. dotS / 2 uses integer division, so a size 3 dot spans x - 1 to x + 1.
            if (outline)
                Raylib.DrawRectangle(x - dotS / 2 - 1, y - dotS / 2 - 1, dotS + 2, dotS + 2, Color.Black);
        }

        // Arms (only if size > 0)
        if (size > 0)
        {
            // gap is the empty distance from the centre to each arm's inner end. With size 6, gap
            // 3 and thick 2 at (960, 540), the left arm spans x 951 to 957 and y 539 to 541.
            // Dividing by 2f keeps odd thicknesses centred.
            Rectangle left = new Rectangle(x - size - gap, y - thick / 2f, size, thick);
            Rectangle right = new Rectangle(x + gap, y - thick / 2f, size, thick);
            Rectangle top = new Rectangle(x - thick / 2f, y - size - gap, thick, size);
            Rectangle bottom = new Rectangle(x - thick / 2f, y + gap, thick, size);
            
            // Outlines go first so the coloured fills drawn after them sit on top.
            if (outline)
            {
                DrawOutline(left); DrawOutline(right); DrawOutline(top); DrawOutline(bottom);
            }

            Raylib.DrawRectangleRec(left, color);
            Raylib.DrawRectangleRec(right, color);
            Raylib.DrawRectangleRec(top, color);
            Raylib.DrawRectangleRec(bottom, color);
        }

        // The dot's fill comes last, so arm outlines can't cover it when the gap is small.
        if (game.Settings.CrosshairDot)
            Raylib.DrawRectangle(x - dotS / 2, y - dotS / 2, dotS, dotS, color);
    }
    
    private static void DrawOutline(Rectangle rect)
    {
        // Draws a black rectangle one pixel larger on every side, after truncating the coordinates
        // to int.
        Raylib.DrawRectangle((int)rect.X - 1, (int)rect.Y - 1, (int)rect.Width + 2, (int)rect.Height + 2, Color.Black);
    }
}
