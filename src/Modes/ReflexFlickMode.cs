/*
 * Runs a reaction drill in which one circular target at a time appears on the head line of a
 * chosen zone and must be clicked within a time limit. Update alternates between a countdown delay
 * and an active phase. SpawnTarget starts the active phase; a click (through HandleHit or
 * HandleMiss) or a timeout in Update ends it and sets the next delay. Reaction times from hits
 * feed the live average that DrawStats draws.
 */
using System.Numerics;
using Raylib_cs;
using AimTrainerPro.Core;
using AimTrainerPro.UI;

namespace AimTrainerPro.Modes;

public class ReflexFlickMode : IGameMode
{
    private RangeEnvironment _env;
    private Random _random = new();
    
    private Vector2 _targetPos;
    private bool _targetActive;
    private float _activationTimer;
    private float _delayTimer;
    
    private DistanceZone _zone = DistanceZone.Medium;
    private float _headScale = 1.0f;
    private float _spawnY;
    
    private List<float> _reactionTimes = new();
    private int _flickCount;
    private int _hitCount;
    private int _missCount;
    
    private string _feedbackText = "";
    private Color _feedbackColor = Color.White;
    private float _feedbackTimer;

    public string Name => "Reflex Flick";

    public void Init(Game game)
    {
        _env = new RangeEnvironment(game.ScreenWidth, game.ScreenHeight);
        // The zone comes from a settings string; any value that does not parse falls back to
        // Medium.
        if (Enum.TryParse<DistanceZone>(game.Settings.ReflexSpawnZone, out var z))
        {
            _zone = z;
        }
        else
        {
            _zone = DistanceZone.Medium;
        }
        _headScale = _env.GetScale(_zone);
        _spawnY = _env.GetHeadY(_zone); // Exact head height
        
        _reactionTimes.Clear();
        _flickCount = 0;
        _hitCount = 0;
        _missCount = 0;
        _targetActive = false;
        // The first target appears 0.5 s after Init.
        _delayTimer = 0.5f;
    }

    public void Update(Game game, float deltaTime)
    {
        // Session Timer
        game.SessionTimer -= deltaTime;
        if (game.SessionTimer <= 0)
        {
            game.SessionTimer = 0;
            game.SetState(GameState.Results);
            return;
        }

        if (_targetActive)
        {
            // Reaction time is built by summing frame times, so its precision is limited to the
            // frame length.
            _activationTimer += deltaTime;
            
            // Check Miss (Timeout)
            if (_activationTimer > game.Settings.ReflexTimeLimit)
            {
                // A timeout counts as a miss and costs 50 points, but it does not add to
                // ShotsFired.
                HandleMiss("TOO SLOW!");
                game.Score = Math.Max(0, game.Score - 50); // Penalty
            }
        }
        else
        {
            _delayTimer -= deltaTime;
            if (_delayTimer <= 0)
            {
                SpawnTarget(game);
            }
        }
        
        if (_feedbackTimer > 0) _feedbackTimer -= deltaTime;
    }

    private void SpawnTarget(Game game)
    {
        // Random X, Exact Head Y (Reflex Flick uses perfect head placement)
        float x = _env.GetRandomX(_zone, _random);
        
        // Use exact head Y position - no randomization
        _targetPos = new Vector2(x, _spawnY);
        
        _targetActive = true;
        _activationTimer = 0;
    }

    public void OnClick(Game game)
    {
        // Counted before the target check, so clicks during the delay still add to ShotsFired,
        // with no score change.
        game.ShotsFired++; // Every click is a "flick"
        
        if (!_targetActive)
        {
            // Click when no target
            return;
        }

        var mousePos = game.GetCrosshairPosition();
        // The hit radius equals the drawn radius: ReflexTargetSize scaled by the zone.
        float radius = game.Settings.ReflexTargetSize * _headScale;
        if (Raylib.CheckCollisionPointCircle(mousePos, _targetPos, radius))
        {
            HandleHit(game);
        }
        else
        {
            HandleMiss("MISS");
            game.Score = Math.Max(0, game.Score - 10);
        }
    }
    
    private void HandleHit(Game game)
    {
        _targetActive = false;
        _delayTimer = 0.2f; // Short respawn delay
        
        _hitCount++;
        float ms = _activationTimer * 1000f;
        _reactionTimes.Add(ms);
        
        game.ShotsHit++;
        game.PlayHitSound();
        
        // Score based on speed
        int speedBonus = (int)Math.Max(0, (500f - ms) / 2f);
        // Faster hits earn up to 250 extra: 300 ms gives (500 - 300) / 2 = 100 for 200 in total,
        // while anything at or over 500 ms scores a flat 100.
        game.Score += 100 + speedBonus;
        
        _feedbackText = $"{ms:F0}ms";
        _feedbackColor = UI.Theme.Success;
        _feedbackTimer = 0.5f;
    }
    
    private void HandleMiss(string reason)
    {
        _targetActive = false;
        _delayTimer = 0.3f; // Respawn delay after miss
        _missCount++;
        
        _feedbackText = reason;
        _feedbackColor = new Color(255, 100, 100, 255);
        _feedbackTimer = 0.5f;
    }

    public void Draw(Game game)
    {
        _env.Draw(game.Settings.ShowHeadHeightGuide);
        
        if (_targetActive)
        {
            float radius = game.Settings.ReflexTargetSize * _headScale;
            
            Raylib.DrawCircleV(_targetPos, radius, UI.Theme.Accent);
            Raylib.DrawCircleLines((int)_targetPos.X, (int)_targetPos.Y, radius, Color.White);
        }
        
        // Feedback Text
        if (_feedbackTimer > 0)
        {
            int fontSize = 20;
            // Feedback is centred on the last target position, which stays set after the target
            // deactivates.
            int textW = Raylib.MeasureText(_feedbackText, fontSize);
            // Draw above target
            Raylib.DrawText(_feedbackText, (int)_targetPos.X - textW/2, (int)_targetPos.Y - 40, fontSize, _feedbackColor);
        }
        
        // Live Stats
        DrawStats(game);
    }
    
    private void DrawStats(Game game)
    {
        int y = game.ScreenHeight - 100;
        if (_reactionTimes.Count > 0)
        {
            // Mean of every hit time recorded this session; hidden until the first hit.
            float avg = 0;
            foreach(var t in _reactionTimes) avg += t;
            avg /= _reactionTimes.Count;
            
            Raylib.DrawText($"Avg Reflex: {avg:F0}ms", 20, y, 20, UI.Theme.Text);
        }
        Raylib.DrawText($"Limit: {game.Settings.ReflexTimeLimit * 1000f:F0}ms", 20, y - 30, 20, UI.Theme.TextDim);
    }
}
