/*
 * Tests the reflex flick drill, where a target appears after a delay and must be clicked quickly.
 * Each test builds its own Game instead of calling TestSetup.Start, so the spawn zone can be set
 * before Init, and then waits until the first target is up.
 */
using System.Numerics;
using AimTrainerPro.Core;
using AimTrainerPro.Modes;
using Xunit;
using static AimTrainerPro.Tests.TestSetup;

namespace AimTrainerPro.Tests;

public class ReflexTests
{
    /// <summary>
    /// Starts the drill and waits out the first 0.5 s delay, so one target is up.
    /// </summary>
    private static (ReflexFlickMode, Game) StartWithTarget(string zone = "Medium")
    {
        var mode = new ReflexFlickMode();
        var game = new Game(1920, 1080);
        game.Settings.ReflexSpawnZone = zone;
        game.SetState(GameState.Playing);
        mode.Init(game);
        mode.Update(game, 0.5f);
        Assert.True(Field<bool>(mode, "_targetActive"));
        return (mode, game);
    }

    [Fact]
    public void Hit_scores_100_plus_a_speed_bonus_and_records_the_reaction_time()
    {
        var (mode, game) = StartWithTarget("Long");
        // The target sits on the chosen zone's head line.
        Assert.Equal(584f, Field<Vector2>(mode, "_targetPos").Y);
        // Moving the private target position onto the crosshair makes the click a hit, wherever
        // the zone put the target.
        SetField(mode, "_targetPos", game.CrosshairPos);

        mode.Update(game, 0.2f);
        mode.OnClick(game);

        // A click 0.2 s after the target appeared pays 100 plus a 150 bonus and records a reaction
        // time of 200 ms.
        Assert.Equal(100 + 150, game.Score);
        Assert.Equal(1, game.ShotsHit);
        Assert.Equal(200f, Field<List<float>>(mode, "_reactionTimes").Single(), 0.01f);
        Assert.False(Field<bool>(mode, "_targetActive"));
    }

    [Fact]
    public void Too_slow_costs_50_once()
    {
        var (mode, game) = StartWithTarget();
        game.Score = 120;

        // Past 0.6 s the target counts as too slow and costs 50 (120 to 70). The following 0.1 s
        // update charges nothing more.
        mode.Update(game, 0.61f);
        mode.Update(game, 0.1f);

        Assert.Equal(70, game.Score);
        Assert.Equal("TOO SLOW!", Field<string>(mode, "_feedbackText"));
    }

    [Fact]
    public void Miss_costs_10_and_a_click_with_no_target_only_counts_a_shot()
    {
        var (mode, game) = StartWithTarget();
        game.Score = 100;

        // The crosshair sits 54 px above the head line, off any target.
        mode.OnClick(game);
        Assert.Equal(90, game.Score);
        // The first click missed a live target and cost 10. The second is treated as a click with
        // no target, so it only adds to ShotsFired.
        mode.OnClick(game);

        Assert.Equal(90, game.Score);
        Assert.Equal((0, 2), (game.ShotsHit, game.ShotsFired));
    }
}
