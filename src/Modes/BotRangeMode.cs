/*
 * Runs a shooting range of humanoid bots placed on a head line across three distance zones, with
 * an optional elimination goal. Init builds the range and movement helpers and spawns
 * Settings.BotCount bots whose behaviour follows SubMode. Update advances movement, the session
 * clock, the bots and a timed revival of one dead bot. OnClick applies movement spread, scores the
 * first bot hit with a vertical-placement bonus, and records the miss direction that Draw shows.
 * SubMode must be set before Init, because spawning reads it.
 */
using System.Numerics;
using AimTrainerPro.Core;
using AimTrainerPro.Entities;

namespace AimTrainerPro.Modes;

public class BotRangeMode : IGameMode
{
    private RangeEnvironment _range;
    private MovementSystem _movement;
    private List<Bot> _bots = new();
    private Random _random = new();
    /// <summary>
    /// Counts only hits that leave a bot dead; Elimination ends the session once this reaches
    /// _eliminationTarget (20).
    /// </summary>
    private int _killCount;
    private int _eliminationTarget = 20;
    /// <summary>
    /// Accumulates seconds between respawn checks in Update.
    /// </summary>
    private float _spawnTimer;
    /// <summary>
    /// Shared by spawning and respawning so the zones rotate across both; Init does not reset it,
    /// so the rotation continues from the previous session.
    /// </summary>
    private DistanceZone _currentZone = DistanceZone.Medium;
    
    // Advanced metrics
    private float _totalVerticalCorrection;
    private int _perfectPlacements;
    private Vector2 _lastCrosshairPos;
    private string _lastMissFeedback = "";
    /// <summary>
    /// Seconds left to show _lastMissFeedback; OnClick sets it to 0.5 and Update counts it down.
    /// </summary>
    private float _missFeedbackTimer;

    public string Name => "Bot Range";

    public BotRangeSubMode SubMode { get; set; }

    public void Init(Game game)
    {
        _range = new RangeEnvironment(game.ScreenWidth, game.ScreenHeight);
        _movement = new MovementSystem(game.ScreenWidth, game.ScreenHeight);
        _bots.Clear();
        _killCount = 0;
        _spawnTimer = 0;
        _totalVerticalCorrection = 0;
        _perfectPlacements = 0;
        _lastCrosshairPos = game.GetCrosshairPosition();
        _lastMissFeedback = "";
        // Bots are spawned last because SpawnSingleBot needs the _range built above.
        SpawnBots(game);
    }

    private void SpawnBots(Game game)
    {
        int count = game.Settings.BotCount;
        // Elimination uses static bots; it differs from StaticBots only in its kill-count end
        // condition and its HUD line.
        BotBehavior behavior = SubMode switch
        {
            BotRangeSubMode.StaticBots => BotBehavior.Static,
            BotRangeSubMode.StrafingBots => BotBehavior.Strafing,
            BotRangeSubMode.PopUpBots => BotBehavior.PopUp,
            BotRangeSubMode.Elimination => BotBehavior.Static,
            _ => BotBehavior.Static
        };

        for (int i = 0; i < count; i++)
        {
            SpawnSingleBot(game, behavior);
        }
    }

    private void SpawnSingleBot(Game game, BotBehavior behavior)
    {
        // Default to mixed distances - cycle through zones and pick random X
        _currentZone = (DistanceZone)(((int)_currentZone + 1) % 3);
        // Each spawn advances the zone by one, wrapping through the three values 0, 1, 2, so
        // consecutive bots land in different zones; X is random within that zone.
        float x = _range.GetRandomX(_currentZone, _random);
        
        // Correct head height alignment - use a constant head Y
        float standardHeadY = _range.GetHeadY(_currentZone);
        float scale = _range.GetScale(_currentZone);

        var bot = new Bot(new Vector2(x, standardHeadY), behavior);
        // StrafeSpeed is set only here, so revived bots keep the speed they were created with.
        bot.StrafeSpeed = game.Settings.BotSpeed;
        // Sizes scale with the zone: scale 1 gives a head radius of 15 and a 40 by 80 body.
        bot.HeadRadius = 15f * scale;
        bot.BodyWidth = 40f * scale;
        bot.BodyHeight = 80f * scale;

        float headOffset = bot.BodyHeight / 2 + bot.HeadRadius;
        // The bot is created at the head line and then lowered by half the body height plus the
        // head radius; at scale 1 that is 40 + 15 = 55 px.
        bot.Position = new Vector2(x, standardHeadY + headOffset);

        _bots.Add(bot);
    }

    public void Update(Game game, float deltaTime)
    {
        _movement.Update(deltaTime);
        _lastCrosshairPos = game.GetCrosshairPosition();

        // Session timer (skipped in elimination)
        if (SubMode != BotRangeSubMode.Elimination)
        {
            game.SessionTimer -= deltaTime;
            if (game.SessionTimer <= 0)
            {
                game.SessionTimer = 0;
                game.SetState(GameState.Results);
                // Returning here skips bot updates and respawns on the frame that time runs out.
                return;
            }
        }

        foreach (var bot in _bots)
        {
            bot.Update(deltaTime, game.ScreenWidth);
        }

        // Respawn queue
        _spawnTimer += deltaTime;
        // The timer resets whenever the delay elapses, whether or not a bot is dead, so at most
        // one bot revives per BotSpawnDelay interval: the first dead one in list order.
        if (_spawnTimer >= game.Settings.BotSpawnDelay)
        {
            _spawnTimer = 0;
            // Find a dead bot and respawn at same head height
            foreach (var bot in _bots)
            {
                if (!bot.IsAlive)
                {
                    RespawnBotAtHeadHeight(bot, game);
                    break;
                }
            }
        }

        // Miss feedback timer
        if (_missFeedbackTimer > 0)
        {
            _missFeedbackTimer -= deltaTime;
        }

        // Elimination completion check
        if (SubMode == BotRangeSubMode.Elimination && _killCount >= _eliminationTarget)
        {
            // OnClick only counts kills; the state change to Results happens here on the next
            // Update.
            game.SetState(GameState.Results);
        }
    }
    
    /// <summary>
    /// Reuses the dead Bot object: it advances the shared zone, rescales the bot and passes Respawn
    /// the same lowered position SpawnSingleBot would use.
    /// </summary>
    private void RespawnBotAtHeadHeight(Bot bot, Game game)
    {
        // Cycle through distance zones
        _currentZone = (DistanceZone)(((int)_currentZone + 1) % 3);
        
        float x = _range.GetRandomX(_currentZone, _random);
        float standardHeadY = _range.GetHeadY(_currentZone);
        float scale = _range.GetScale(_currentZone);

        bot.HeadRadius = 15f * scale;
        bot.BodyWidth = 40f * scale;
        bot.BodyHeight = 80f * scale;

        float headOffset = bot.BodyHeight / 2 + bot.HeadRadius;
        bot.Respawn(new Vector2(x, standardHeadY + headOffset));
    }

    public void Draw(Game game)
    {
        // The environment is drawn first so bots and HUD text appear over it.
        _range.Draw(game.Settings.ShowHeadHeightGuide);
        
        foreach (var bot in _bots)
        {
            bot.Draw();
        }

        // Draw placement feedback
        DrawPlacementHUD(game);

        // Draw miss feedback if active
        if (_missFeedbackTimer > 0 && !string.IsNullOrEmpty(_lastMissFeedback))
        {
            var mousePos = game.GetCrosshairPosition();
            // HIGH misses show in red, other misses in orange, placed 30 px right of the
            // crosshair.
            var color = _lastMissFeedback.Contains("HIGH")
                ? new Raylib_cs.Color(255, 100, 100, 200)
                : new Raylib_cs.Color(255, 150, 50, 200);
            Raylib_cs.Raylib.DrawText(_lastMissFeedback, (int)mousePos.X + 30, (int)mousePos.Y - 10, 16, color);
        }

        if (SubMode == BotRangeSubMode.Elimination)
        {
            Raylib_cs.Raylib.DrawText($"Kills: {_killCount} / {_eliminationTarget}", game.ScreenWidth / 2 - 80, 20, 28, new Raylib_cs.Color(255, 200, 100, 255));
        }
    }

    private void DrawPlacementHUD(Game game)
    {
        int x = game.ScreenWidth - 250;
        int y = 80;
        int lineHeight = 22;
        
        Raylib_cs.Raylib.DrawText("PLACEMENT", x, y, 16, new Raylib_cs.Color(150, 150, 150, 255));
        y += lineHeight;
        
        Raylib_cs.Raylib.DrawText($"Perfect: {_perfectPlacements}", x, y, 14, new Raylib_cs.Color(100, 200, 100, 255));
        y += lineHeight;
        
        // Average absolute vertical offset per click, misses included; with zero shots it shows 0,
        // and it turns green below 15 px.
        float avgVertCorr = game.ShotsFired > 0 ? _totalVerticalCorrection / game.ShotsFired : 0;
        var corrColor = avgVertCorr < 15 ? new Raylib_cs.Color(100, 200, 100, 255) : new Raylib_cs.Color(255, 150, 100, 255);
        Raylib_cs.Raylib.DrawText($"V-Corr: {avgVertCorr:F0}px", x, y, 14, corrColor);
        y += lineHeight;
        
        if (game.Settings.ShowAlignmentFeedback)
        {
            var mousePos = game.GetCrosshairPosition();
            // Alignment is judged on the live crosshair with a 15 px tolerance, not on the last
            // shot.
            bool aligned = _range.IsCrosshairAligned(mousePos, 15f);
            Raylib_cs.Raylib.DrawText(aligned ? "✓ ALIGNED" : "○ OFF", x, y, 14,
                aligned ? new Raylib_cs.Color(100, 255, 100, 255) : new Raylib_cs.Color(255, 200, 100, 255));
        }
    }

    public void OnClick(Game game)
    {
        var clickPos = game.GetCrosshairPosition();
        game.ShotsFired++;
        
        // Track vertical correction for placement metrics
        float vertOffset = Math.Abs(_range.GetVerticalOffset(clickPos));
        // The offset is measured at the aimed point before spread, so placement bonuses and the
        // average ignore movement inaccuracy.
        _totalVerticalCorrection += vertOffset;
        
        // Apply spread
        float spreadMult = _movement.AccuracyMultiplier;
        // While moving, a shot is disturbed with probability 1 - AccuracyMultiplier (for values in
        // 0..1). For example, 0.5 gives a spread of 40, which moves each axis by up to ±20 px.
        if (_movement.IsMoving() && _random.NextSingle() > spreadMult)
        {
            float spread = (1f - spreadMult) * 80;
            clickPos.X += (_random.NextSingle() - 0.5f) * spread;
            clickPos.Y += (_random.NextSingle() - 0.5f) * spread;
        }

        bool hitAny = false;
        foreach (var bot in _bots)
        {
            // Dead or hidden bots cannot be hit.
            if (!bot.IsAlive || !bot.IsVisible) continue;

            bool headshot = bot.CheckHeadshot(clickPos);
            bool bodyshot = !headshot && bot.CheckBodyshot(clickPos);

            // With HeadOnlyMode a body hit is ignored and the loop moves on to later bots; if none
            // takes a headshot, the click counts as a miss.
            if (game.Settings.HeadOnlyMode && !headshot)
            {
                bodyshot = false;
            }

            if (headshot || bodyshot)
            {
                bot.TakeDamage(headshot, game.Settings.ArmorEnabled);

                int baseScore = headshot ? 100 : 50;
                int bonus = 0;
                // Bonus tiers use the pre-spread offset: under 5 px gives +50 and counts as
                // perfect, under 15 gives +25, under 30 gives +10, otherwise nothing.
                if (vertOffset < 5f)
                {
                    bonus = 50;
                    _perfectPlacements++;
                }
                else if (vertOffset < 15f) bonus = 25;
                else if (vertOffset < 30f) bonus = 10;
                
                float multiplier = headshot ? 1.5f : 1.0f;

                // Kills earn the full value and other hits earn half, truncated. A headshot at a 3
                // px offset gives (100 + 50) × 1.5 = 225 on a kill and 112 otherwise; a body hit
                // at 20 px gives 60 or 30.
                if (!bot.IsAlive)
                {
                    _killCount++;
                    game.Score += (int)((baseScore + bonus) * multiplier);
                }
                else
                {
                    game.Score += (int)((baseScore + bonus) * multiplier / 2);
                }

                game.ShotsHit++;
                game.PlayHitSound();
                hitAny = true;
                _lastMissFeedback = "";
                // Only the first bot hit in list order is damaged per click.
                break;
            }
        }

        if (!hitAny)
        {
            // Determine miss direction for feedback
            float shotOffset = _range.GetVerticalOffset(clickPos);
            // Direction uses the post-spread point: offsets below -20 are labelled HIGH, above 20
            // LOW, and anything between them MISS.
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

            // Every miss costs 15 points, whether or not feedback is shown, and the score never
            // drops below zero.
            game.Score = Math.Max(0, game.Score - 15);
        }
    }

    public MovementSystem GetMovement() => _movement;
}
