/*
 * Keeps three targets on screen for a timed session. Each hit removes its target and spawns a
 * fresh one at once, so the count never changes, and Update only runs the session clock.
 */
using System.Numerics;
using AimTrainerPro.Core;
using AimTrainerPro.Entities;

namespace AimTrainerPro.Modes;

public class GridshotMode : IGameMode
{
    private List<Target> _targets = new();
    private Random _random = new();
    private const int MAX_TARGETS = 3;
    private const float TARGET_RADIUS = 40f;
    private int _screenWidth;
    private int _screenHeight;

    public string Name => "Gridshot";

    public void Init(Game game)
    {
        _screenWidth = game.ScreenWidth;
        _screenHeight = game.ScreenHeight;
        _targets.Clear();
        for (int i = 0; i < MAX_TARGETS; i++)
        {
            SpawnTarget();
        }
    }

    private void SpawnTarget()
    {
        // Targets keep 200 px and 150 px margins. Random.Next excludes its upper bound and throws
        // when that bound is below the lower one, so the screen must be at least 400 px wide and
        // 300 px tall.
        float x = _random.Next(200, _screenWidth - 200);
        float y = _random.Next(150, _screenHeight - 150);
        _targets.Add(new Target(new Vector2(x, y), TARGET_RADIUS));
    }

    public void Update(Game game, float deltaTime)
    {
        game.SessionTimer -= deltaTime;
        if (game.SessionTimer <= 0)
        {
            game.SessionTimer = 0;
            game.SetState(GameState.Results);
        }
    }

    public void Draw(Game game)
    {
        foreach (var target in _targets)
        {
            target.Draw();
        }
    }

    public void OnClick(Game game)
    {
        var clickPos = game.GetCrosshairPosition();
        game.ShotsFired++;

        bool hitAny = false;

        // Scanning backwards keeps RemoveAt safe, and the break limits a click to one target: +100
        // per hit and 10 off per miss, floored at zero.
        for (int i = _targets.Count - 1; i >= 0; i--)
        {
            if (_targets[i].CheckHit(clickPos))
            {
                _targets.RemoveAt(i);
                SpawnTarget();
                game.ShotsHit++;
                game.Score += 100;
                game.PlayHitSound();
                hitAny = true;
                break;
            }
        }

        if (!hitAny)
        {
            game.Score = Math.Max(0, game.Score - 10);
        }
    }
}
