/*
 * Covers the gridshot, tracking and spidershot drills, along with the round timer and pause
 * handling that go through Game. Most tests park every target at (300, 200), away from the
 * crosshair at the screen centre. Each test then either moves one target onto the crosshair or
 * leaves the crosshair empty, and compares the score and shot counters after a single call.
 */
using System.Numerics;
using AimTrainerPro.Core;
using AimTrainerPro.Entities;
using AimTrainerPro.Modes;
using Xunit;
using static AimTrainerPro.Tests.TestSetup;

namespace AimTrainerPro.Tests;

public class DrillTests
{
    /// <summary>
    /// Reads the mode's private _targets list by reflection and returns that same list object, so
    /// the caller sees any targets the mode later adds or removes.
    /// </summary>
    private static List<Target> TargetsAwayFromCrosshair(IGameMode mode)
    {
        var targets = Field<List<Target>>(mode, "_targets");
        foreach (var target in targets)
            target.Position = new Vector2(300, 200);
        return targets;
    }

    [Fact]
    public void Gridshot_hit_scores_100_and_replaces_the_target_at_once()
    {
        var mode = new GridshotMode();
        var game = Start(mode);
        var targets = TargetsAwayFromCrosshair(mode);
        var hit = targets[1];
        hit.Position = game.CrosshairPos;

        mode.OnClick(game);

        // A hit replaces its target within the same click: the count stays at 3 and the hit object
        // is no longer in the list.
        Assert.Equal(100, game.Score);
        Assert.Equal(3, targets.Count);
        Assert.DoesNotContain(hit, targets);
        Assert.Equal((1, 1), (game.ShotsHit, game.ShotsFired));
    }

    [Fact]
    public void Gridshot_miss_costs_10_and_never_goes_below_zero()
    {
        var mode = new GridshotMode();
        var game = Start(mode);
        TargetsAwayFromCrosshair(mode);
        game.Score = 15;

        // The first miss takes 15 down to 5. The second would give -5 and is floored at 0.
        mode.OnClick(game);
        Assert.Equal(5, game.Score);
        mode.OnClick(game);
        Assert.Equal(0, game.Score);
    }

    [Fact]
    public void Tracking_scores_each_frame_on_the_target_and_counts_every_frame_as_a_shot()
    {
        var mode = new TrackingMode();
        var game = Start(mode);

        // The target starts at the centre, under the crosshair.
        mode.Update(game, 0.001f);
        Assert.Equal((1, 1, 1), (game.Score, game.ShotsHit, game.ShotsFired));

        // Moving the target off the crosshair makes the next frame add only a shot, with no point
        // and no hit.
        Field<Target>(mode, "_target").Position = new Vector2(300, 300);
        mode.Update(game, 0.001f);
        Assert.Equal((1, 1, 2), (game.Score, game.ShotsHit, game.ShotsFired));
    }

    [Fact]
    public void Tracking_target_bounces_off_an_edge_and_stays_on_the_canvas()
    {
        var mode = new TrackingMode();
        var game = Start(mode);
        var target = Field<Target>(mode, "_target");
        target.Position = new Vector2(1860, 500);
        SetField(mode, "_velocity", new Vector2(300, 0));

        // 1860 + 300 × 0.1 = 1890 would overshoot, so the target is clamped to 1870, 50 px inside
        // the right edge, and its X velocity changes sign.
        mode.Update(game, 0.1f);

        Assert.Equal(1920 - 50, target.Position.X);
        Assert.True(Field<Vector2>(mode, "_velocity").X < 0);
    }

    [Fact]
    public void Spidershot_hit_scores_150_and_targets_come_back_one_per_interval()
    {
        var mode = new SpiderShotMode();
        var game = Start(mode);
        var targets = TargetsAwayFromCrosshair(mode);

        // Each pass scores 150. targets[0] can be reused because a hit removes that target from
        // the list.
        for (int i = 0; i < 2; i++)
        {
            targets[0].Position = game.CrosshairPos;
            mode.OnClick(game);
        }
        Assert.Equal(300, game.Score);
        Assert.Equal(3, targets.Count);

        // The first update brings one target back at once. The next does not return after a
        // further 0.2 s but has returned by 0.31 s.
        mode.Update(game, 0.01f);
        Assert.Equal(4, targets.Count);
        mode.Update(game, 0.2f);
        Assert.Equal(4, targets.Count);
        mode.Update(game, 0.11f);
        Assert.Equal(5, targets.Count);
    }

    [Fact]
    public void Spidershot_miss_costs_25()
    {
        var mode = new SpiderShotMode();
        var game = Start(mode);
        TargetsAwayFromCrosshair(mode);
        game.Score = 100;

        mode.OnClick(game);

        Assert.Equal(75, game.Score);
    }

    [Fact]
    public void Round_timer_ends_the_drill_on_the_results_screen_keeping_the_stats()
    {
        var mode = new GridshotMode();
        var game = Start(mode);
        game.Score = 300;

        // After 59.9 s the 60 s round is still running. The extra 0.2 s ends it, with the timer
        // held at 0 rather than -0.1 and the score kept for the results.
        mode.Update(game, 59.9f);
        Assert.Equal(GameState.Playing, game.State);
        mode.Update(game, 0.2f);

        Assert.Equal(GameState.Results, game.State);
        Assert.Equal(0, game.SessionTimer);
        Assert.Equal(300, game.Score);
    }

    [Fact]
    public void Resuming_from_pause_keeps_the_session()
    {
        var game = Start(new GridshotMode());
        game.Score = 300;
        game.SessionTimer = 20f;

        // Pausing and then resuming through SetState keeps the score and timer, so going back to
        // Playing does not restart the session.
        game.SetState(GameState.Paused);
        game.SetState(GameState.Playing);

        Assert.Equal(300, game.Score);
        Assert.Equal(20f, game.SessionTimer);
    }
}
