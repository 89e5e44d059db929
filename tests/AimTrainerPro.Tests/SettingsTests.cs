/*
 * Checks that settings survive a save and reload and that a missing or corrupt file falls back to
 * defaults. Also checks that drawing the settings menu and switching display mode behave as
 * expected, and the sensitivity maths. Tests that write the settings file delete it in finally, so
 * the next test starts without one. The raylib calls depend on the hidden window that TestSetup
 * opens.
 */
using System.Reflection;
using AimTrainerPro.Core;
using AimTrainerPro.UI;
using Raylib_cs;
using Xunit;

namespace AimTrainerPro.Tests;

public class SettingsTests
{
    private static readonly string ConfigPath = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "AimTrainerPro", "settings.json");

    [Fact]
    public void Saved_settings_are_loaded_back_by_the_next_start()
    {
        // Confirms that LocalApplicationData resolves under the temporary folder TestSetup set up,
        // so Save cannot overwrite a real user's settings. The assert sits outside the try, so if
        // it fails nothing is written or deleted.
        Assert.StartsWith(Path.GetTempPath(), ConfigPath);
        try
        {
            var game = new Game();
            game.Settings.Sensitivity = 0.45f;
            game.Settings.Profile = GameProfile.Overwatch;
            game.Settings.HitmarkerSound = 3;
            game.Settings.DisplayMode = DisplayMode.BorderlessFullscreen;
            game.Settings.ReflexSpawnZone = "Long";
            game.Settings.Save();

            // A new Game loads its settings from the file, so each value below must have been
            // written by Save and read back.
            var loaded = new Game().Settings;

            Assert.Equal(0.45f, loaded.Sensitivity);
            Assert.Equal(GameProfile.Overwatch, loaded.Profile);
            Assert.Equal(3, loaded.HitmarkerSound);
            Assert.Equal(DisplayMode.BorderlessFullscreen, loaded.DisplayMode);
            Assert.Equal("Long", loaded.ReflexSpawnZone);
        }
        finally
        {
            File.Delete(ConfigPath);
        }
    }

    [Fact]
    public void Opening_settings_keeps_values_with_more_decimals_than_the_field_used_to_show()
    {
        var game = new Game();
        game.Settings.Sensitivity = 0.314f;
        game.Settings.DPI = 800.5f;

        // Draw runs inside a frame. The check is that showing these fields leaves the stored
        // values alone rather than rounding them to the digits the field displays.
        Raylib.BeginDrawing();
        SettingsMenu.Draw(game);
        Raylib.EndDrawing();

        Assert.Equal(0.314f, game.Settings.Sensitivity);
        Assert.Equal(800.5f, game.Settings.DPI);
    }

    [Fact]
    public void Going_back_to_windowed_from_borderless_brings_the_border_back()
    {
        // ApplyDisplayMode is private and static on Program, so it is found and called by
        // reflection. If either name changes, the null-forgiving lookups fail with a null
        // reference.
        var applyDisplayMode = typeof(Game).Assembly.GetType("AimTrainerPro.Program")!
            .GetMethod("ApplyDisplayMode", BindingFlags.NonPublic | BindingFlags.Static)!;

        applyDisplayMode.Invoke(null, new object[] { DisplayMode.BorderlessFullscreen });
        Assert.True(Raylib.IsWindowState(ConfigFlags.UndecoratedWindow));
        applyDisplayMode.Invoke(null, new object[] { DisplayMode.Windowed });

        // Switching to windowed after borderless must clear the undecorated flag again.
        Assert.False(Raylib.IsWindowState(ConfigFlags.UndecoratedWindow));
    }

    [Theory]
    [InlineData("{ \"Sensitivity\": ")]
    [InlineData("null")]
    [InlineData(null)]
    public void A_missing_or_corrupt_file_gives_the_defaults(string? content)
    {
        // The folder is created first so that WriteAllText has somewhere to write the file.
        Directory.CreateDirectory(Path.GetDirectoryName(ConfigPath)!);
        try
        {
            // The three cases are truncated JSON, the JSON literal null, and no file at all. Each
            // must give the defaults.
            if (content != null)
                File.WriteAllText(ConfigPath, content);

            var settings = Settings.Load();

            Assert.Equal(1.0f, settings.Sensitivity);
            Assert.Equal(GameProfile.Valorant, settings.Profile);
            Assert.Equal(3, settings.BotCount);
        }
        finally
        {
            File.Delete(ConfigPath);
        }
    }
}

public class SensitivityTests
{
    [Fact]
    public void Cm_per_360_follows_sensitivity_dpi_and_the_game_yaw()
    {
        // The expected values match 2.54 × 360 / (sensitivity × DPI × yaw), for example 360 / (1 ×
        // 800 × 0.07) ≈ 6.43 in ≈ 16.33 cm. A sensitivity of zero must give 0 rather than the
        // result of dividing by zero.
        Assert.Equal(16.33f, SensitivityConverter.CalculateCmPer360(1f, 800f, GameProfile.Valorant), 0.01f);
        Assert.Equal(25.98f, SensitivityConverter.CalculateCmPer360(2f, 800f, GameProfile.CS2), 0.01f);
        Assert.Equal(0f, SensitivityConverter.CalculateCmPer360(0f, 800f, GameProfile.Valorant));
    }

    [Fact]
    public void Profiles_use_their_own_yaw_with_CS2_and_Apex_sharing_the_source_yaw()
    {
        Assert.Equal(0.07f, SensitivityConverter.GetYawConstant(GameProfile.Valorant));
        Assert.Equal(0.022f, SensitivityConverter.GetYawConstant(GameProfile.CS2));
        Assert.Equal(0.022f, SensitivityConverter.GetYawConstant(GameProfile.Apex));
        Assert.Equal(0.0066f, SensitivityConverter.GetYawConstant(GameProfile.Overwatch));
        // The conversion keeps cm/360 the same by scaling with the ratio of the two yaws: 1 × 0.07
        // / 0.022 ≈ 3.18.
        Assert.Equal(3.18f, SensitivityConverter.ConvertSensitivity(1f, GameProfile.Valorant, GameProfile.CS2), 0.01f);
    }
}
