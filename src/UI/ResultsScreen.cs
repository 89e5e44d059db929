/*
 * Draws the end-of-round screen with score, accuracy and hit counts, plus two buttons. A click on
 * Play Again makes Draw return true so the caller restarts the same mode. A click on Main Menu
 * changes the game state here, and Draw returns false.
 */
using Raylib_cs;
using AimTrainerPro.Core;

namespace AimTrainerPro.UI;

public static class ResultsScreen
{
    public static bool Draw(Game game)
    {
        int cx = game.ScreenWidth / 2;
        int startY = 150;

        // Header
        string title = "ROUND COMPLETE";
        int tf = 40;
        int tw = Raylib.MeasureText(title, tf);
        Raylib.DrawText(title, cx - tw / 2, startY, tf, Theme.Accent);

        int y = startY + 80;
        int font = 28;
        int gap = 40;

        DrawCenteredText($"Score: {game.Score}", cx, y, font, Theme.Text);
        DrawCenteredText($"Accuracy: {game.GetAccuracy():F1}%", cx, y + gap, font, Theme.Text);
        DrawCenteredText($"Shots: {game.ShotsHit} / {game.ShotsFired}", cx, y + gap * 2, font, Theme.TextDim);

        // Buttons
        int btnY = y + gap * 4;
        int w = 250, h = 50;
        
        // Play Again sits four rows below the stats, at y = 230 + 160 = 390, and Main Menu sits 70
        // pixels lower.
        Rectangle playBtn = new Rectangle(cx - w/2, btnY, w, h);
        bool hover1 = Raylib.CheckCollisionPointRec(game.GetMousePosition(), playBtn);
        Raylib.DrawRectangleRec(playBtn, hover1 ? Theme.AccentHover : Theme.Accent);
        string t1 = "Play Again";
        int t1w = Raylib.MeasureText(t1, 24);
        Raylib.DrawText(t1, cx - t1w/2, btnY + 13, 24, Theme.Text);
        
        // Returning here means the Main Menu button isn't drawn on the frame of the click.
        if (hover1 && Raylib.IsMouseButtonPressed(MouseButton.Left)) return true;

        Rectangle menuBtn = new Rectangle(cx - w/2, btnY + 70, w, h);
        bool hover2 = Raylib.CheckCollisionPointRec(game.GetMousePosition(), menuBtn);
        Raylib.DrawRectangleRec(menuBtn, hover2 ? Theme.Panel : new Color(40, 40, 60, 255));
        string t2 = "Main Menu";
        int t2w = Raylib.MeasureText(t2, 24);
        Raylib.DrawText(t2, cx - t2w/2, btnY + 83, 24, Theme.Text);

        if (hover2 && Raylib.IsMouseButtonPressed(MouseButton.Left))
            game.SetState(GameState.MainMenu);

        return false;
    }

    private static void DrawCenteredText(string text, int centerX, int y, int fontSize, Color color)
    {
        int width = Raylib.MeasureText(text, fontSize);
        Raylib.DrawText(text, centerX - width / 2, y, fontSize, color);
    }
}
