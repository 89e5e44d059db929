/*
 * Runs a timed session with up to five small targets. A hit removes its target without replacing
 * it, and Update refills the field one target at a time. _spawnTimer starts at zero and keeps
 * counting down while the field is full, so the first gap is filled on the next frame and later
 * refills come no sooner than 0.3 s apart.
 */
using System.Numerics;
using AimTrainerPro.Core;
using AimTrainerPro.Entities;

namespace AimTrainerPro.Modes;

public class SpiderShotMode : IGameMode
{
    private List<Target> _targets = new();
    private Random _random = new();
    private const int MAX_TARGETS = 5;
    private const float TARGET_RADIUS = 25f;
    private float _spawnTimer;
    private const float SPAWN_INTERVAL = 0.3f;
    private int _screenWidth;
    private int _screenHeight;

    public string Name => "Spidershot";

    public void Init(Game game)
    {
        _screenWidth = game.ScreenWidth;
        _screenHeight = game.ScreenHeight;
        _targets.Clear();
        _spawnTimer = 0;
        for (int i = 0; i < MAX_TARGETS; i++)
        {
            SpawnTarget();
        }
    }

    private void SpawnTarget()
    {
        // Targets keep 150 px and 100 px margins. Random.Next throws when its upper bound is below
        // the lower one, so the screen must be at least 300 px wide and 200 px tall.
        float x = _random.Next(150, _screenWidth - 150);
        float y = _random.Next(100, _screenHeight - 100);
        var target = new Target(new Vector2(x, y), TARGET_RADIUS);
        target.Color = new Raylib_cs.Color(255, 180, 50, 255);
        _targets.Add(target);
    }

    public void Update(Game game, float deltaTime)
    {
        game.SessionTimer -= deltaTime;
        if (game.SessionTimer <= 0)
        {
            game.SessionTimer = 0;
            game.SetState(GameState.Results);
            return;
        }

        _spawnTimer -= deltaTime;
        if (_spawnTimer <= 0 && _targets.Count < MAX_TARGETS)
        {
            SpawnTarget();
            _spawnTimer = SPAWN_INTERVAL;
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
        // Scanning backwards keeps RemoveAt safe. One target is hit per click: +150 per hit and 25
        // off per miss, floored at zero.
        for (int i = _targets.Count - 1; i >= 0; i--)
        {
            if (_targets[i].CheckHit(clickPos))
            {
                _targets.RemoveAt(i);
                game.ShotsHit++;
                game.Score += 150;
                game.PlayHitSound();
                hitAny = true;
                break;
            }
        }

        if (!hitAny)
        {
            game.Score = Math.Max(0, game.Score - 25);
        }
    }
}
