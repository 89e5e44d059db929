/*
 * Holds the shared colour palette as static read-only values, so the menus, HUD and overlays draw
 * with the same colours.
 */
using Raylib_cs;

namespace AimTrainerPro.UI;

public static class Theme
{
    public static readonly Color Background = new(26, 26, 46, 255);    // #1a1a2e
    public static readonly Color Panel = new(22, 33, 62, 255);         // #16213e
    public static readonly Color Accent = new(233, 69, 96, 255);       // #e94560
    /// <summary>
    /// AccentHover is brighter than Accent in every channel, so hovered buttons lighten.
    /// </summary>
    public static readonly Color AccentHover = new(255, 100, 120, 255);
    public static readonly Color Text = new(234, 234, 234, 255);       // #eaeaea
    public static readonly Color TextDim = new(150, 150, 150, 255);
    public static readonly Color Success = new(100, 200, 100, 255);
    public static readonly Color Danger = new(255, 80, 80, 255);
}
