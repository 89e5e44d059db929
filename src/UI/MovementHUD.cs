/*
 * Draws a WASD key overlay for modes that expose a MovementSystem, when the overlay is enabled in
 * settings. Each key's highlight eases on or off through a fade value kept in static fields across
 * frames. Keys turn the danger colour while the player moves with the left button held. Optional
 * accuracy text from the movement system is drawn beneath the crosshair.
 */
using System.Numerics;
using Raylib_cs;
using AimTrainerPro.Core;

namespace AimTrainerPro.UI;

public static class MovementHUD
{
    /// <summary>
    /// The fade levels persist between calls and stay within 0..1.
    /// </summary>
    private static float _wFade, _aFade, _sFade, _dFade;
    private const float FADE_SPEED = 8f;

    public static void Draw(Game game, MovementSystem movement)
    {
        if (!game.Settings.ShowWASDOverlay) return;
        DrawOverlay(game, movement.KeyW, movement.KeyA, movement.KeyS, movement.KeyD, 
            movement.IsMoving(), movement.GetAccuracyText(), movement.GetAccuracyColor());
    }

    private static void DrawOverlay(Game game, bool w, bool a, bool s, bool d, 
        bool isMoving, string accText, Color accColor)
    {
        int x = 60;
        int y = game.ScreenHeight - 140;
        int keySize = 40;
        int gap = 5;

        UpdateFade(ref _wFade, w);
        UpdateFade(ref _aFade, a);
        UpdateFade(ref _sFade, s);
        UpdateFade(ref _dFade, d);

        // The danger colour marks keys held while moving and firing; otherwise the keys use the
        // accent.
        Color activeColor = isMoving && Raylib.IsMouseButtonDown(MouseButton.Left) 
            ? Theme.Danger 
            : Theme.Accent;

        DrawKey("W", x + keySize + gap, y, keySize, _wFade, activeColor);
        DrawKey("A", x, y + keySize + gap, keySize, _aFade, activeColor);
        DrawKey("S", x + keySize + gap, y + keySize + gap, keySize, _sFade, activeColor);
        DrawKey("D", x + (keySize + gap) * 2, y + keySize + gap, keySize, _dFade, activeColor);

        if (game.Settings.ShowAccuracyFeedback)
            DrawAccuracyFeedback(game, accText, accColor);
    }

    /// <summary>
    /// Each frame this moves fade a fraction of the way toward its target. At 300 FPS, dt is about
    /// 0.0033, so the first step from 0 is 8 * 0.0033, about 0.027. A long frame such as dt 0.2
    /// gives a factor of 1.6 that overshoots, and the clamp caps it.
    /// </summary>
    private static void UpdateFade(ref float fade, bool isPressed)
    {
        float target = isPressed ? 1f : 0f;
        float dt = Raylib.GetFrameTime();
        
        fade = fade + (target - fade) * FADE_SPEED * dt;
        fade = Math.Clamp(fade, 0f, 1f);
    }

    private static void DrawKey(string label, int x, int y, int size, float fade, Color activeColor)
    {
        Color bg = new Color(30, 30, 50, 200);
        Raylib.DrawRectangle(x, y, size, size, bg);

        // Below 0.1 the key counts as idle and gets a plain dim border with no fill.
        Color border = fade > 0.1f 
            ? LerpColor(Theme.TextDim, activeColor, fade) 
            : Theme.TextDim;
        Raylib.DrawRectangleLines(x, y, size, size, border);

        if (fade > 0.1f)
        {
            // The fill's alpha peaks at 100 of 255 when fade is 1, so the fill stays translucent.
            int alpha = (int)(fade * 100);
            Color innerFill = new Color(activeColor.R, activeColor.G, activeColor.B, (byte)alpha);
            Raylib.DrawRectangle(x + 2, y + 2, size - 4, size - 4, innerFill);
        }

        int fontSize = 20;
        int textWidth = Raylib.MeasureText(label, fontSize);
        // The label brightens once the key is more than half faded in.
        Color textColor = fade > 0.5f ? Theme.Text : Theme.TextDim;
        
        Raylib.DrawText(label, 
            x + (size - textWidth) / 2, 
            y + (size - fontSize) / 2, 
            fontSize, 
            textColor);
    }

    private static void DrawAccuracyFeedback(Game game, string text, Color color)
    {
        if (string.IsNullOrEmpty(text)) return;

        int fontSize = 18;
        
        Vector2 crosshair = game.GetCrosshairPosition();

        int textWidth = Raylib.MeasureText(text, fontSize);
        int x = (int)crosshair.X - textWidth / 2;
        // The text is centred horizontally 40 pixels below the crosshair, and a dark copy offset
        // by one pixel is drawn first as a shadow.
        int y = (int)crosshair.Y + 40;

        Raylib.DrawText(text, x + 1, y + 1, fontSize, new Color(0, 0, 0, 150));
        Raylib.DrawText(text, x, y, fontSize, color);
    }

    /// <summary>
    /// Blends each channel linearly. t stays in 0..1 here because the fades are clamped, so every
    /// result fits in a byte.
    /// </summary>
    private static Color LerpColor(Color a, Color b, float t) => new Color(
        (byte)(a.R + (b.R - a.R) * t),
        (byte)(a.G + (b.G - a.G) * t),
        (byte)(a.B + (b.B - a.B) * t),
        (byte)(a.A + (b.A - a.A) * t)
    );
}
