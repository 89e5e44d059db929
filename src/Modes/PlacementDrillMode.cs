/*
 * Runs static bots for vertical crosshair placement practice, with CurrentDrill choosing where
 * each target appears. Init builds the range and movement helpers and spawns three targets. Update
 * tracks crosshair travel, runs the session clock, updates the bots and replaces one dead bot per
 * spawn interval. OnClick scores the first bot hit with a bonus for a small vertical offset and
 * records the miss direction. Draw shows the drill name and the metrics the other methods
 * accumulate. CurrentDrill is read at every spawn, so it must be set before Init to shape the
 * first targets.
 */
using System.Numerics;
using AimTrainerPro.Core;
using AimTrainerPro.Entities;
using AimTrainerPro.UI;

namespace AimTrainerPro.Modes;

public class PlacementDrillMode : IGameMode
{
    private RangeEnvironment _range;
    private MovementSystem _movement;
    private List<Bot> _bots = new();
    private Random _random = new();
    
    // Metrics
    private float _totalVerticalCorrection;
    /// <summary>
    /// Sum of the distance the crosshair moves between frames, accumulated in Update.
    /// </summary>
    private float _totalMouseTravel;
    private int _perfectPlacements;
    /// <summary>
    /// Seeded in Init so the first Update does not add the distance from an earlier position.
    /// </summary>
    private Vector2 _lastCrosshairPos;
    
    // Drill configuration
    public PlacementDrill CurrentDrill { get; set; }
    
    /// <summary>
    /// Number of targets Init spawns; the list keeps this size because each replacement removes one
    /// dead bot before adding a new one.
    /// </summary>
    private const int MAX_TARGETS = 3;
    /// <summary>
    /// Only DistanceLadder advances this; the other drills that read it see Medium unless a
    /// DistanceLadder spawn has moved it.
    /// </summary>
    private DistanceZone _currentZone = DistanceZone.Medium;
    private float _spawnTimer;
    private string _lastMissFeedback = "";
    private float _missFeedbackTimer;

    public string Name => "Placement Drill";

    public void Init(Game game)
    {
        _range = new RangeEnvironment(game.ScreenWidth, game.ScreenHeight);
        _movement = new MovementSystem(game.ScreenWidth, game.ScreenHeight);
        _bots.Clear();
        _totalVerticalCorrection = 0;
        _totalMouseTravel = 0;
        _perfectPlacements = 0;
        _lastCrosshairPos = game.GetCrosshairPosition();
        _lastMissFeedback = "";

        // Initial spawn
        SpawnTargets(game, MAX_TARGETS);
    }

    private void SpawnTargets(Game game, int count)
    {
        for (int i = 0; i < count; i++)
        {
            SpawnSingleTarget(game);
        }
    }

    private void SpawnSingleTarget(Game game)
    {
        float x, y;
        float scale;

        switch (CurrentDrill)
        {
            // The zone is not advanced here, so every HeadLine target shares one scale and one
            // head line.
            case PlacementDrill.HeadLine:
                // Fixed head height, random X position
                x = _range.GetRandomX(_currentZone, _random);
                y = _range.GetHeadY(_currentZone);  // Exact head height
                scale = _range.GetScale(_currentZone);
                break;

            case PlacementDrill.MinimalFlick:
                // Targets spawn near the crosshair and require small movements
                var currentCross = game.GetCrosshairPosition();
                float offsetX = 50 + _random.NextSingle() * 100; // 50-150px horizontal offset
                float direction = _random.NextSingle() * MathF.PI * 2;
                x = currentCross.X + MathF.Sign(MathF.Cos(direction)) * offsetX;
                y = _range.HeadHeightY;  // Consistent head height
                // Only the side (left or right) follows the random angle; the 150px clamp keeps
                // flick targets on screen, so targets near an edge may sit closer than 50px.
                x = Math.Clamp(x, 150, game.ScreenWidth - 150);
                // Sizes use the Medium zone even though Y comes from the general HeadHeightY.
                scale = _range.GetScale(DistanceZone.Medium);
                break;

            case PlacementDrill.DistanceLadder:
                // Cycle through distance zones
                _currentZone = (DistanceZone)(((int)_currentZone + 1) % 3);
                x = _range.GetRandomX(_currentZone, _random);
                y = _range.GetHeadY(_currentZone);
                scale = _range.GetScale(_currentZone);
                break;

            default:
                // Fallback for any other drill value: a random Medium-zone X, the general head
                // line and an unscaled size.
                x = _range.GetRandomX(DistanceZone.Medium, _random);
                y = _range.HeadHeightY;
                scale = 1f;
                break;
        }

        var bot = new Bot(new Vector2(x, y), BotBehavior.Static);
        bot.HeadRadius = 15f * scale;
        bot.BodyWidth = 40f * scale;
        bot.BodyHeight = 80f * scale;

        // The bot is created at the head line and then lowered by half the body height plus the
        // head radius; at scale 1 that is 40 + 15 = 55 px.
        float headOffset = bot.BodyHeight / 2 + bot.HeadRadius;
        bot.Position = new Vector2(x, y + headOffset);

        _bots.Add(bot);
    }

    public void Update(Game game, float deltaTime)
    {
        _movement.Update(deltaTime);
        
        // Track mouse travel
        var crosshairPos = game.GetCrosshairPosition();
        // Travel is added before the session check, so movement on the final frame still counts.
        _totalMouseTravel += Vector2.Distance(crosshairPos, _lastCrosshairPos);
        _lastCrosshairPos = crosshairPos;

        // Session timer
        game.SessionTimer -= deltaTime;
        if (game.SessionTimer <= 0)
        {
            game.SessionTimer = 0;
            game.SetState(GameState.Results);
            // Returning skips bot updates and respawns once time is up.
            return;
        }

        foreach (var bot in _bots)
        {
            bot.Update(deltaTime, game.ScreenWidth);
        }

        _spawnTimer += deltaTime;
        // The timer resets every interval even when nothing is dead, so at most one target is
        // replaced per BotSpawnDelay seconds.
        if (_spawnTimer >= game.Settings.BotSpawnDelay)
        {
            _spawnTimer = 0;
            // Respawn one dead target
            for (int i = _bots.Count - 1; i >= 0; i--)
            {
                // Scanning backwards keeps RemoveAt safe and replaces the last dead bot in the
                // list first; the new bot is appended.
                if (!_bots[i].IsAlive)
                {
                    _bots.RemoveAt(i);
                    SpawnSingleTarget(game);
                    break;
                }
            }
        }

        // Miss feedback timer
        if (_missFeedbackTimer > 0)
        {
            _missFeedbackTimer -= deltaTime;
        }
    }

    public void Draw(Game game)
    {
        _range.Draw(game.Settings.ShowHeadHeightGuide);
        
        foreach (var bot in _bots)
        {
            bot.Draw();
        }

        // Draw placement feedback HUD
        DrawPlacementHUD(game);

        // Draw miss feedback if active
        if (_missFeedbackTimer > 0 && !string.IsNullOrEmpty(_lastMissFeedback))
        {
            var mousePos = game.GetCrosshairPosition();
            // HIGH misses show in red and other misses in orange, 30 px right of the crosshair,
            // for 0.5 s.
            var color = _lastMissFeedback.Contains("HIGH") 
                ? new Raylib_cs.Color(255, 100, 100, 200)
                : new Raylib_cs.Color(255, 150, 50, 200);
            Raylib_cs.Raylib.DrawText(_lastMissFeedback, (int)mousePos.X + 30, (int)mousePos.Y - 10, 16, color);
        }

        // Draw drill name
        string drillName = CurrentDrill switch
        {
            PlacementDrill.HeadLine => "HEAD-LINE DRILL",
            PlacementDrill.MinimalFlick => "MINIMAL FLICK DRILL",
            PlacementDrill.DistanceLadder => "DISTANCE LADDER",
            _ => "PLACEMENT DRILL"
        };
        Raylib_cs.Raylib.DrawText(drillName, game.ScreenWidth / 2 - 80, 20, 20, new Raylib_cs.Color(200, 200, 200, 200));
    }

    private void DrawPlacementHUD(Game game)
    {
        int x = game.ScreenWidth - 250;
        int y = 80;
        int lineHeight = 25;
        
        Raylib_cs.Raylib.DrawText("PLACEMENT STATS", x, y, 18, new Raylib_cs.Color(150, 150, 150, 255));
        y += lineHeight + 5;
        
        Raylib_cs.Raylib.DrawText($"Perfect Shots: {_perfectPlacements}", x, y, 16, new Raylib_cs.Color(100, 200, 100, 255));
        y += lineHeight;
        
        // Mean absolute vertical offset over all clicks, misses included, shown to one decimal
        // place; it turns green below 10 px.
        float avgVertCorr = game.ShotsFired > 0 ? _totalVerticalCorrection / game.ShotsFired : 0;
        var corrColor = avgVertCorr < 10 ? new Raylib_cs.Color(100, 200, 100, 255) : new Raylib_cs.Color(255, 150, 100, 255);
        Raylib_cs.Raylib.DrawText($"Avg V-Correction: {avgVertCorr:F1}px", x, y, 16, corrColor);
        y += lineHeight;
        
        // Show alignment feedback if enabled
        if (game.Settings.ShowAlignmentFeedback)
        {
            var mousePos = game.GetCrosshairPosition();
            // Alignment is judged on the live crosshair with a 15 px tolerance, independent of the
            // last shot.
            bool aligned = _range.IsCrosshairAligned(mousePos, 15f);
            string feedback = aligned ? "✓ ALIGNED" : "○ OFF LINE";
            var alignColor = aligned ? new Raylib_cs.Color(100, 255, 100, 255) : new Raylib_cs.Color(255, 200, 100, 255);
            Raylib_cs.Raylib.DrawText(feedback, x, y, 16, alignColor);
        }
    }

    public void OnClick(Game game)
    {
        var clickPos = game.GetCrosshairPosition();
        game.ShotsFired++;
        
        // Track vertical correction
        float vertOffset = Math.Abs(_range.GetVerticalOffset(clickPos));
        // The offset is taken at the aimed point before spread, so bonuses reflect placement
        // rather than movement inaccuracy.
        _totalVerticalCorrection += vertOffset;
        
        // Apply movement-based spread
        float spreadMult = _movement.AccuracyMultiplier;
        // While moving, the shot is disturbed with probability 1 - AccuracyMultiplier. A
        // multiplier of 0.75 gives a spread of 20, which shifts each axis by up to ±10 px.
        if (_movement.IsMoving() && _random.NextSingle() > spreadMult)
        {
            float spread = (1f - spreadMult) * 80;
            clickPos.X += (_random.NextSingle() - 0.5f) * spread;
            clickPos.Y += (_random.NextSingle() - 0.5f) * spread;
        }

        bool hitAny = false;
        foreach (var bot in _bots)
        {
            if (!bot.IsAlive || !bot.IsVisible) continue;

            bool headshot = bot.CheckHeadshot(clickPos);
            bool bodyshot = !headshot && bot.CheckBodyshot(clickPos);

            // In HeadOnlyMode body hits are discarded and later bots are still checked.
            if (game.Settings.HeadOnlyMode && !headshot)
            {
                bodyshot = false;
            }

            if (headshot || bodyshot)
            {
                bot.TakeDamage(headshot, game.Settings.ArmorEnabled);
                
                int baseScore = headshot ? 100 : 50;
                
                // Placement bonus based on vertical accuracy
                int bonus = 0;
                // Tiers: under 5 px gives +50 and counts as perfect, under 15 gives +25, under 30
                // gives +10.
                if (vertOffset < 5f)
                {
                    bonus = 50; // Perfect placement!
                    _perfectPlacements++;
                }
                else if (vertOffset < 15f)
                {
                    bonus = 25;
                }
                else if (vertOffset < 30f)
                {
                    bonus = 10;
                }
                
                float multiplier = headshot ? 1.5f : 1.0f;
                // Every hit earns the full value whether or not it kills. A headshot at a 10 px
                // offset gives (100 + 25) × 1.5 = 187 after truncation; a body hit at 40 px gives
                // 50.
                game.Score += (int)((baseScore + bonus) * multiplier);
                game.ShotsHit++;
                
                hitAny = true;
                _lastMissFeedback = "";
                // At most one bot is hit per click: the first in list order.
                break;
            }
        }

        if (!hitAny)
        {
            // Determine miss direction for feedback
            float shotOffset = _range.GetVerticalOffset(clickPos);
            // Miss text depends on the post-spread point: below -20 gives HIGH, above 20 gives
            // LOW, otherwise MISS. When feedback is off, nothing is set.
            if (game.Settings.ShowMissFeedback)
            {
                if (shotOffset < -20f)
                {
                    _lastMissFeedback = "↑ HIGH";
                }
                else if (shotOffset > 20f)
                {
                    _lastMissFeedback = "↓ LOW";
                }
                else
                {
                    _lastMissFeedback = "✕ MISS";
                }
                _missFeedbackTimer = 0.5f;
            }
            
            // Misses cost 15 points, floored at zero.
            game.Score = Math.Max(0, game.Score - 15);
        }
    }

    public MovementSystem GetMovement() => _movement;
}
