/*
 * Holds the shared session: screen size, current state, loaded settings, crosshair and virtual
 * mouse positions, score counters and hit sounds. SetState drives cursor capture and session
 * resets. UpdateCamera turns raw mouse motion into crosshair movement through the profile's yaw
 * constant, and GetAccuracy derives a percentage from the shot counters. Sounds loaded in the
 * constructor are released by Unload.
 */
using System.Numerics;

namespace AimTrainerPro.Core;

public enum GameState
{
    MainMenu,
    Playing,
    Paused,
    Results,
    SettingsMenu
}

public class Game
{
    public int ScreenWidth { get; private set; }
    public int ScreenHeight { get; private set; }
    public GameState State { get; private set; }
    public Settings Settings { get; private set; }
    
    /// <summary>
    /// Moved only by UpdateCamera and recentred by ResetSession; VirtualMousePos changes only
    /// through SetVirtualMousePosition.
    /// </summary>
    public Vector2 CrosshairPos { get; private set; }
    public Vector2 VirtualMousePos { get; private set; }
    
    // Stats
    public int Score { get; set; }
    public int ShotsFired { get; set; }
    public int ShotsHit { get; set; }
    public float SessionTime { get; set; } = 60f;
    public float SessionTimer { get; set; } = 60f;
    
    private readonly Raylib_cs.Sound[] _hitSounds;
    /// <summary>
    /// Order matters: PlayHitSound indexes the loaded sounds with Settings.HitmarkerSound, so entry
    /// 0 is the default.
    /// </summary>
    private static readonly string[] HitSoundFiles = new[]
    {
        "hit.wav", "hit_click.wav", "hit_blip.wav", "hit_ding.wav", "hit_pop.wav"
    };
    
    public Game(int width = 1920, int height = 1080)
    {
        ScreenWidth = width;
        ScreenHeight = height;
        Settings = Settings.Load();
        CrosshairPos = new Vector2(ScreenWidth / 2f, ScreenHeight / 2f);
        
        // Load all hitmarker sounds
        _hitSounds = new Raylib_cs.Sound[HitSoundFiles.Length];
        for (int i = 0; i < HitSoundFiles.Length; i++)
            _hitSounds[i] = Raylib_cs.Raylib.LoadSound(HitSoundFiles[i]);
        
        VirtualMousePos = CrosshairPos;
    }

    public void SetVirtualMousePosition(Vector2 pos)
    {
        VirtualMousePos = pos;
    }
    
    public void SetState(GameState newState)
    {
        var previous = State;
        State = newState;
        if (newState == GameState.Playing)
        {
            // Entering Playing starts a fresh session, except when resuming from Paused.
            if (previous != GameState.Paused)
                ResetSession();
            // While Playing, the cursor is captured so that only mouse deltas move the crosshair;
            // every other state frees it.
            Raylib_cs.Raylib.DisableCursor();
        }
        else
        {
            Raylib_cs.Raylib.EnableCursor();
        }
    }
    
    public void ResetSession()
    {
        Score = 0;
        ShotsFired = 0;
        ShotsHit = 0;
        SessionTimer = SessionTime;
        CrosshairPos = new Vector2(ScreenWidth / 2f, ScreenHeight / 2f);
    }
    
    public void UpdateCamera()
    {
        if (State != GameState.Playing) return;
        
        Vector2 mouseDelta = Raylib_cs.Raylib.GetMouseDelta();
        
        float gameYawConstant = SensitivityConverter.GetYawConstant(Settings.Profile);
        float angleX = Settings.Sensitivity * gameYawConstant;
        
        // Example: with the Valorant profile and sensitivity 1.0, a count turns 0.07 degrees. At
        // width 1920 this is about 18.64 px per degree, so a 10-count move shifts the crosshair
        // about 13 px. The vertical axis uses the same factor.
        float pixelsPerDegreeX = ScreenWidth / 103f;
        float deltaX = mouseDelta.X * angleX * pixelsPerDegreeX;
        float deltaY = mouseDelta.Y * angleX * pixelsPerDegreeX;
        
        Vector2 newPos = CrosshairPos + new Vector2(deltaX, deltaY);
        
        newPos.X = Math.Clamp(newPos.X, 0, ScreenWidth);
        newPos.Y = Math.Clamp(newPos.Y, 0, ScreenHeight);
        
        CrosshairPos = newPos;
    }
    
    public Vector2 GetCrosshairPosition()
    {
        return CrosshairPos;
    }

    public Vector2 GetMousePosition()
    {
        return VirtualMousePos;
    }
    
    public float GetAccuracy()
    {
        // Example: 30 hits from 40 shots gives 75; with no shots it returns 0 instead of dividing
        // by zero.
        return ShotsFired > 0 ? (float)ShotsHit / ShotsFired * 100f : 0f;
    }
    
    public void PlayHitSound()
    {
        // Clamping maps any out-of-range setting, such as one edited into the JSON file, to the
        // first or last sound.
        int index = Math.Clamp(Settings.HitmarkerSound, 0, _hitSounds.Length - 1);
        Raylib_cs.Raylib.PlaySound(_hitSounds[index]);
    }
    
    public void Unload()
    {
        foreach (var sound in _hitSounds)
            Raylib_cs.Raylib.UnloadSound(sound);
    }
}
