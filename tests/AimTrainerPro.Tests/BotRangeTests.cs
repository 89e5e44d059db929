/*
 * Drives the bot range drill through its OnClick and Update calls and reads its private state by
 * reflection through TestSetup. Each test starts a 1920x1080 session, usually moves every bot far
 * off the crosshair with ClearBots, and then puts one bot's head or body exactly under the
 * crosshair so that a click has one known outcome. The sub-mode is set in the object initializer,
 * before Start calls Init.
 */
using System.Numerics;
using AimTrainerPro.Core;
using AimTrainerPro.Entities;
using AimTrainerPro.Modes;
using Xunit;
using static AimTrainerPro.Tests.TestSetup;

namespace AimTrainerPro.Tests;

public class BotRangeTests
{
    // The crosshair starts at the centre, 54 px above the head line at 594, which earns no
    // placement bonus.
    [Fact]
    public void Static_bots_headshot_kills_and_pays_in_full()
    {
        var mode = new BotRangeMode();
        var game = Start(mode);
        var bots = ClearBots(mode);
        // With no sub-mode set, Init builds three bots, and all of them are static.
        Assert.Equal(3, bots.Count);
        Assert.All(bots, bot => Assert.Equal(BotBehavior.Static, bot.Behavior));
        PutHeadAt(bots[0], game.CrosshairPos);

        mode.OnClick(game);

        Assert.False(bots[0].IsAlive);
        // A head kill pays 150, which is the baseline the placement bonus test adds to.
        Assert.Equal(150, game.Score);
        Assert.Equal(1, game.ShotsHit);
    }

    [Theory]
    [InlineData(false, 61)]
    [InlineData(true, 73)]
    public void Body_shot_takes_39_or_27_with_armor_and_pays_half(bool armor, int healthLeft)
    {
        var mode = new BotRangeMode();
        var game = Start(mode);
        game.Settings.ArmorEnabled = armor;
        var bots = ClearBots(mode);
        bots[0].Position = game.CrosshairPos;

        mode.OnClick(game);

        Assert.Equal(healthLeft, bots[0].Health);
        Assert.Equal(25, game.Score);
    }

    [Fact]
    public void Head_only_turns_a_body_contact_into_a_miss()
    {
        var mode = new BotRangeMode();
        var game = Start(mode);
        game.Settings.HeadOnlyMode = true;
        var bots = ClearBots(mode);
        bots[0].Position = game.CrosshairPos;
        // The starting score makes the penalty visible: in head-only mode a body contact scores as
        // a miss (100 - 15 = 85) and does no damage.
        game.Score = 100;

        mode.OnClick(game);

        Assert.Equal(100, bots[0].Health);
        Assert.Equal(85, game.Score);
        Assert.Equal(0, game.ShotsHit);
    }

    [Theory]
    [InlineData(0f, 225)]
    [InlineData(10f, 187)]
    [InlineData(20f, 165)]
    public void Placement_bonus_follows_the_vertical_offset_from_the_head_line(float offset, int score)
    {
        var mode = new BotRangeMode();
        var game = Start(mode);
        var bots = ClearBots(mode);
        // Aim runs before PutHeadAt because the head is placed at the crosshair, so the head moves
        // with the offset.
        Aim(game, new Vector2(960, 594 + offset));
        PutHeadAt(bots[0], game.CrosshairPos);

        mode.OnClick(game);

        Assert.Equal(score, game.Score);
    }

    [Theory]
    [InlineData(500f, "HIGH")]
    [InlineData(700f, "LOW")]
    [InlineData(600f, "MISS")]
    public void Miss_feedback_tells_high_low_or_miss(float y, string feedback)
    {
        var mode = new BotRangeMode();
        var game = Start(mode);
        ClearBots(mode);
        Aim(game, new Vector2(960, y));

        mode.OnClick(game);

        Assert.Contains(feedback, Field<string>(mode, "_lastMissFeedback"));
    }

    [Fact]
    public void Dead_bots_respawn_one_per_spawn_delay()
    {
        var mode = new BotRangeMode();
        var game = Start(mode);
        var bots = ClearBots(mode);
        // Two bots die together while the third stays up, so the alive count shows how many have
        // come back.
        bots[0].IsAlive = false;
        bots[1].IsAlive = false;

        // At 0.4 s neither bot has returned and the count is still 1. At 0.5 s one has returned,
        // and the second needs another full 0.5 s, so respawns are queued rather than all fired at
        // once.
        mode.Update(game, 0.4f);
        Assert.Equal(1, bots.Count(b => b.IsAlive));
        mode.Update(game, 0.1f);
        Assert.Equal(2, bots.Count(b => b.IsAlive));
        mode.Update(game, 0.5f);
        Assert.Equal(3, bots.Count(b => b.IsAlive));
    }

    [Fact]
    public void Strafing_bots_patrol_their_spawn_point_at_the_bot_speed()
    {
        var mode = new BotRangeMode { SubMode = BotRangeSubMode.StrafingBots };
        var game = Start(mode);
        var bots = Field<List<Bot>>(mode, "_bots");
        var origins = bots.Select(b => b.Position.X).ToList();

        // Moving 50 px in 0.25 s means a bot speed of 200 px/s.
        mode.Update(game, 0.25f);
        for (int i = 0; i < bots.Count; i++)
            Assert.Equal(origins[i] + 50, bots[i].Position.X, 0.01f);

        // Forty frames of 0.05 s cover 2 s, or 400 px of travel at that speed. That is more than
        // the 150 px each side the check allows, so the bots must turn back to stay inside it.
        for (int frame = 0; frame < 40; frame++)
        {
            mode.Update(game, 0.05f);
            for (int i = 0; i < bots.Count; i++)
                Assert.InRange(bots[i].Position.X, origins[i] - 150, origins[i] + 150);
        }
    }

    [Fact]
    public void Pop_up_bots_show_for_one_and_a_half_seconds_and_hide_for_two()
    {
        var mode = new BotRangeMode { SubMode = BotRangeSubMode.PopUpBots };
        var game = Start(mode);
        var bots = ClearBots(mode);

        // The bots are still visible at 1.4 s and hidden at 1.5 s. The hidden phase ends within
        // the later 2 s update.
        mode.Update(game, 1.4f);
        Assert.All(bots, b => Assert.True(b.IsVisible));
        mode.Update(game, 0.1f);
        Assert.All(bots, b => Assert.False(b.IsVisible));

        // A hidden bot can't be hit.
        PutHeadAt(bots[0], game.CrosshairPos);
        mode.OnClick(game);
        Assert.True(bots[0].IsAlive);

        mode.Update(game, 2f);
        Assert.All(bots, b => Assert.True(b.IsVisible));
    }

    [Fact]
    public void Elimination_stops_the_clock_and_ends_at_20_kills()
    {
        var mode = new BotRangeMode { SubMode = BotRangeSubMode.Elimination };
        var game = Start(mode);
        var bots = ClearBots(mode);

        // A 120 s update, twice the 60 s round, neither ends the session nor moves the timer.
        mode.Update(game, 120f);
        Assert.Equal(GameState.Playing, game.State);
        Assert.Equal(60f, game.SessionTimer);

        for (int kill = 0; kill < 20; kill++)
        {
            Assert.Equal(GameState.Playing, game.State);
            var bot = bots.First(b => b.IsAlive);
            PutHeadAt(bot, game.CrosshairPos);
            mode.OnClick(game);
            // The dead bot is moved off the crosshair so the next click can only hit the bot
            // placed for it. The 0.5 s update respawns one bot, so First always finds a live one.
            bot.Position = new Vector2(100, 1000);
            mode.Update(game, 0.5f);
        }

        Assert.Equal(GameState.Results, game.State);
    }
}
