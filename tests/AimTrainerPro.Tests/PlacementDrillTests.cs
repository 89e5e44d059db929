using System.Numerics;
using AimTrainerPro.Core;
using AimTrainerPro.Entities;
using AimTrainerPro.Modes;
using Xunit;
using static AimTrainerPro.Tests.TestSetup;

namespace AimTrainerPro.Tests;

public class PlacementDrillTests
{
    // At 1080 px the head line is at 594; the zones put heads at 604 (Close), 594 (Medium) and
    // 584 (Long).
    [Fact]
    public void Head_line_drill_puts_every_bot_on_one_zone_head_line_and_pays_in_full_per_hit()
    {
        var mode = new PlacementDrillMode { CurrentDrill = PlacementDrill.HeadLine };
        var game = Start(mode);
        var bots = Field<List<Bot>>(mode, "_bots");
        Assert.Equal(3, bots.Count);
        Assert.All(bots, bot => Assert.Equal(594f, HeadCenter(bot).Y, 0.01f));

        ClearBots(mode);
        bots[0].Position = game.CrosshairPos;
        mode.OnClick(game);

        // A body shot that does not kill still pays the full 50, unlike the bot range.
        Assert.True(bots[0].IsAlive);
        Assert.Equal(50, game.Score);
    }

    [Fact]
    public void Minimal_flick_drill_puts_bots_50_to_150_px_beside_the_crosshair_on_the_head_line()
    {
        var mode = new PlacementDrillMode { CurrentDrill = PlacementDrill.MinimalFlick };
        var game = Start(mode);
        var bots = Field<List<Bot>>(mode, "_bots");

        Assert.All(bots, bot =>
        {
            Assert.InRange(Math.Abs(bot.Position.X - game.CrosshairPos.X), 50f, 150f);
            Assert.Equal(594f, HeadCenter(bot).Y, 0.01f);
        });
    }

    [Fact]
    public void Distance_ladder_cycles_long_close_medium()
    {
        var mode = new PlacementDrillMode { CurrentDrill = PlacementDrill.DistanceLadder };
        Start(mode);
        var bots = Field<List<Bot>>(mode, "_bots");

        Assert.Equal(new[] { 584f, 604f, 594f }, bots.Select(b => MathF.Round(HeadCenter(b).Y)));
        Assert.Equal(new[] { 0.5f, 1f, 0.7f }, bots.Select(b => b.HeadRadius / 15f), (a, b) => Math.Abs(a - b) < 1e-4);
    }

    [Fact]
    public void Dead_bots_are_replaced_after_the_spawn_delay()
    {
        var mode = new PlacementDrillMode { CurrentDrill = PlacementDrill.HeadLine };
        var game = Start(mode);
        var bots = ClearBots(mode);
        PutHeadAt(bots[0], game.CrosshairPos);
        mode.OnClick(game);
        Assert.Equal(2, bots.Count(b => b.IsAlive));

        mode.Update(game, 0.5f);

        Assert.Equal(3, bots.Count);
        Assert.All(bots, b => Assert.True(b.IsAlive));
    }

    [Fact]
    public void A_net_zero_frame_while_counter_strafing_keeps_the_last_side_direction()
    {
        // Holding A and then D gives a frame with no side direction; the reversal on releasing A
        // must still be compared with A's direction.
        var movement = new MovementSystem(1920, 1080);
        SetField(movement, "_lastDirectionX", -1f);

        movement.Update(0.016f);

        Assert.Equal(-1f, Field<float>(movement, "_lastDirectionX"));
    }
}
