using Raylib_cs;

namespace AimTrainerPro.Modes;

/// <summary>
/// The placement drill types; each one trains a different aspect of crosshair positioning.
/// </summary>
public enum PlacementDrill
{
    HeadLine,        // Return to head height line
    MinimalFlick,    // Small flicks between fixed spots
    DistanceLadder   // Timed aim across distance markers
}
