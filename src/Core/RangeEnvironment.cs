using System.Numerics;
using Raylib_cs;

namespace AimTrainerPro.Core;

public enum DistanceZone { Close, Medium, Long }

/// <summary>
/// Screen-space layout of a shooting range with three depth zones, each with its own band, scale
/// and spawn spread.
/// </summary>
public class RangeEnvironment
{
    public int ScreenWidth { get; }
    public int ScreenHeight { get; }
    
    // Camera head height vertical reference
    public float CameraHeight { get; } = 0.55f; // Ratio of screen height
    
    // Horizontal offset zones
    public (int Left, int Right) CloseZone { get; private set; }
    public (int Left, int Right) MediumZone { get; private set; }
    public (int Left, int Right) LongZone { get; private set; }
    
    // Y positions for each distance zone
    public float CloseY { get; private set; }
    public float MediumY { get; private set; }
    public float LongY { get; private set; }
    
    // Scale factors for depth perception
    public float CloseScale { get; } = 1.0f;
    public float MediumScale { get; } = 0.7f;
    public float LongScale { get; } = 0.5f;
    
    // Head height reference line Y position
    public float HeadHeightY { get; private set; }
    
    // Environment colors
    private Color _floorColor = new Color(40, 40, 50, 255);
    private Color _wallColor = new Color(30, 30, 40, 255);
    private Color _lineColor = new Color(60, 60, 70, 255);
    private Color _headLineColor = new Color(80, 150, 150, 80);
    
    // Floor and horizon positions
    public float FloorY { get; private set; }
    
    public RangeEnvironment(int screenWidth, int screenHeight)
    {
        ScreenWidth = screenWidth;
        ScreenHeight = screenHeight;
        
        // Head height reference
        HeadHeightY = screenHeight * CameraHeight;
        // The floor marker at 85% of the height is separate from the drawn floor, which starts at
        // 75%.
        FloorY = screenHeight * 0.85f; // Floor is at 85%
        
        // Distance markers
        CloseY = HeadHeightY + 50f;    // Below head height line
        MediumY = HeadHeightY;          // Head height line
        LongY = HeadHeightY - 30f;      // Above head height line
        
        // Horizontal zones
        int padding = 200;
        // Farther zones narrow by 50 px per side, so at 1920 px the X ranges are 200–1720,
        // 250–1670 and 300–1620.
        CloseZone = (padding, screenWidth - padding);
        MediumZone = (padding + 50, screenWidth - padding - 50);
        LongZone = (padding + 100, screenWidth - padding - 100);
    }
    
    public float GetHeadY(DistanceZone zone)
    {
        // The head heights are offset by ±10, not by the marker offsets (+50/−30).
        return zone switch
        {
            DistanceZone.Close => HeadHeightY + 10f,
            DistanceZone.Medium => HeadHeightY,
            DistanceZone.Long => HeadHeightY - 10f,
            _ => HeadHeightY
        };
    }
    
    public float GetScale(DistanceZone zone)
    {
        return zone switch
        {
            DistanceZone.Close => CloseScale,
            DistanceZone.Medium => MediumScale,
            DistanceZone.Long => LongScale,
            _ => 1f
        };
    }
    
    public float GetRandomX(DistanceZone zone, Random random)
    {
        var (left, right) = zone switch
        {
            DistanceZone.Close => CloseZone,
            DistanceZone.Medium => MediumZone,
            DistanceZone.Long => LongZone,
            _ => MediumZone
        };
        // Random.Next excludes the upper bound, so right - 1 is the largest X it can return.
        return random.Next(left, right);
    }
    
    public void Draw(bool showHeadGuide = false)
    {
        // Draw wall (upper area)
        Raylib.DrawRectangle(0, 0, ScreenWidth, (int)(ScreenHeight * 0.75f), _wallColor);
        
        // Draw floor (lower area)
        Raylib.DrawRectangle(0, (int)(ScreenHeight * 0.75f), ScreenWidth, (int)(ScreenHeight * 0.25f), _floorColor);
        
        // Draw distance markers (guide lines)
        DrawDistanceMarker(LongY, "LONG", 0.5f);
        DrawDistanceMarker(MediumY, "MED", 0.7f);
        DrawDistanceMarker(CloseY, "CLOSE", 1.0f);
        
        // Optional head height guide line
        if (showHeadGuide)
        {
            Raylib.DrawLine(0, (int)HeadHeightY, ScreenWidth, (int)HeadHeightY, _headLineColor);
            Raylib.DrawText("HEAD LINE", 10, (int)HeadHeightY - 20, 14, _headLineColor);
        }
    }
    
    private void DrawDistanceMarker(float y, string label, float brightness)
    {
        // A brightness of 1 or less keeps each channel within byte range.
        Color lineColor = new Color(
            (byte)(60 * brightness),
            (byte)(60 * brightness),
            (byte)(70 * brightness),
            (byte)100
        );
        
        Raylib.DrawLine(100, (int)y, ScreenWidth - 100, (int)y, lineColor);
        
        // Distance marker label (right side)
        int textWidth = Raylib.MeasureText(label, 12);
        Raylib.DrawText(label, ScreenWidth - textWidth - 20, (int)y - 6, 12, lineColor);
    }
    
    // Checks if the crosshair is aligned with the head height line
    public bool IsCrosshairAligned(Vector2 crosshairPos, float tolerance = 15f)
    {
        // The tolerance is inclusive and counts pixels both above and below the line.
        return Math.Abs(crosshairPos.Y - HeadHeightY) <= tolerance;
    }
    
    // Returns the vertical offset of the crosshair position from head height line
    public float GetVerticalOffset(Vector2 crosshairPos)
    {
        return crosshairPos.Y - HeadHeightY;
    }
}
