using System.Numerics;
using System.Reflection;
using System.Runtime.CompilerServices;
using AimTrainerPro.Core;
using AimTrainerPro.Entities;
using AimTrainerPro.Modes;
using Raylib_cs;

// raylib keeps one window and its input state per process, so tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace AimTrainerPro.Tests;

public static class TestSetup
{
    /// <summary>
    /// Runs before any test: settings.json is redirected to a temporary folder so the real user's
    /// file is never touched, and one hidden window is opened because Game.SetState needs one.
    /// </summary>
    [ModuleInitializer]
    public static void Init()
    {
        string dataHome = Path.Combine(Path.GetTempPath(), $"aimtrainer-tests-{Environment.ProcessId}");
        // GetFolderPath gives an empty path for a folder that does not exist.
        Directory.CreateDirectory(dataHome);
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataHome);
        Raylib.SetTraceLogLevel(TraceLogLevel.Warning);
        Raylib.SetConfigFlags(ConfigFlags.HiddenWindow);
        Raylib.InitWindow(320, 180, "tests");
    }

    /// <summary>
    /// Starts a drill the way Program does: a 1920x1080 Game, Playing, then the mode's Init.
    /// </summary>
    public static Game Start(IGameMode mode)
    {
        var game = new Game(1920, 1080);
        game.SetState(GameState.Playing);
        mode.Init(game);
        return game;
    }

    public static T Field<T>(object owner, string name) =>
        (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(owner)!;

    public static void SetField(object owner, string name, object value) =>
        owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance)!.SetValue(owner, value);

    /// <summary>
    /// Puts the crosshair where a mouse movement would have brought it.
    /// </summary>
    public static void Aim(Game game, Vector2 pos) => typeof(Game).GetProperty(nameof(Game.CrosshairPos))!.SetValue(game, pos);

    public static Vector2 HeadCenter(Bot bot) => new(bot.Position.X, bot.Position.Y - bot.BodyHeight / 2 - bot.HeadRadius);

    public static void PutHeadAt(Bot bot, Vector2 point) =>
        bot.Position = new Vector2(point.X, point.Y + bot.BodyHeight / 2 + bot.HeadRadius);

    /// <summary>
    /// Moves every bot far from the crosshair, so a click lands only where a test puts a bot.
    /// </summary>
    public static List<Bot> ClearBots(IGameMode mode)
    {
        var bots = Field<List<Bot>>(mode, "_bots");
        foreach (var bot in bots)
            bot.Position = new Vector2(100, 1000);
        return bots;
    }
}
