/*
 * A circular target drawn as three concentric discs. CheckHit is an inclusive distance test
 * against Radius, and a dead target is neither drawn nor hit.
 */
using System.Numerics;
using Raylib_cs;

namespace AimTrainerPro.Entities;

public class Target
{
    public Vector2 Position { get; set; }
    public float Radius { get; set; }
    public bool IsAlive { get; set; } = true;
    public Color Color { get; set; } = Color.Red;
    
    public Target(Vector2 position, float radius)
    {
        Position = position;
        Radius = radius;
    }
    
    public void Draw()
    {
        if (!IsAlive) return;
        // Target circles
        Raylib.DrawCircleV(Position, Radius, Color);
        // Only the outer disc uses Color; the inner two keep fixed colours.
        Raylib.DrawCircleV(Position, Radius * 0.6f, new Color(255, 100, 100, 255));
        Raylib.DrawCircleV(Position, Radius * 0.2f, Color.White);
    }
    
    public bool CheckHit(Vector2 point)
    {
        if (!IsAlive) return false;
        return Vector2.Distance(Position, point) <= Radius;
    }
}
