/*
 * Plain settings object whose properties and initial values form the JSON file stored under the
 * local application data folder. Load deserializes with default System.Text.Json options, so
 * missing keys keep these initial values and enums are stored as numbers. A missing, unreadable or
 * invalid file, or a JSON null, yields defaults. Save creates the folder and writes indented JSON,
 * ignoring any failure without reporting it.
 */
using System.Text.Json.Serialization;
using System.Text.Json;

namespace AimTrainerPro.Core;

public enum DisplayMode
{
    Windowed,
    Fullscreen,
    BorderlessFullscreen
}

public class Settings
{
    // Sens 
    public GameProfile Profile { get; set; } = GameProfile.Valorant;
    public float Sensitivity { get; set; } = 1.0f;
    public float DPI { get; set; } = 800f;
    
    // Crosshair 
    public int CrosshairSize { get; set; } = 10;
    public int CrosshairGap { get; set; } = 4;
    public int CrosshairThickness { get; set; } = 2;
    public int CrosshairDotSize { get; set; } = 2;
    public bool CrosshairDot { get; set; }
    public bool CrosshairOutline { get; set; } = true;
    /// <summary>
    /// Red defaults to 0, so the default crosshair colour is 0, 255, 255 at full alpha.
    /// </summary>
    public byte CrosshairR { get; set; }
    public byte CrosshairG { get; set; } = 255;
    public byte CrosshairB { get; set; } = 255;
    public byte CrosshairA { get; set; } = 255;
    
    // Display 
    public DisplayMode DisplayMode { get; set; } = DisplayMode.Windowed;
    
    // Range mode 
    public int BotCount { get; set; } = 3;
    public float BotSpawnDelay { get; set; } = 0.5f;
    public float BotSpeed { get; set; } = 200f;
    public bool InfiniteAmmo { get; set; } = true;
    
    // Microtracking settings
    public int TargetColor { get; set; } = 0; // 0=Red, 1=Green, 2=Blue, 3=White
    
    // UI toggles 
    public bool ShowWASDOverlay { get; set; } = true;
    public bool ShowAccuracyFeedback { get; set; } = true;
    public bool DynamicCrosshair { get; set; } = true;
    
    // Reflex drill settings 
    public float ReflexTimeLimit { get; set; } = 0.6f; // Window to click new target
    public int ReflexTargetSize { get; set; } = 20;
    public string ReflexSpawnZone { get; set; } = "Medium"; // Zone label
    
    // Placement drill settings 
    public bool ShowAlignmentFeedback { get; set; } = true;
    public bool ShowHeadHeightGuide { get; set; } = false;
    
    // Hitbox settings 
    public bool HeadOnlyMode { get; set; } = false;
    public bool ArmorEnabled { get; set; } = false;
    
    // UI feedback settings 
    public bool ShowMissFeedback { get; set; } = true;
    
    // Hitmarker sound: 0=Thump, 1=Click, 2=Blip, 3=Ding, 4=Pop
    public int HitmarkerSound { get; set; } = 0;
    
    /// <summary>
    /// Computed once per process; every Load and Save uses this same path.
    /// </summary>
    private static readonly string ConfigPath = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
        "AimTrainerPro", "settings.json"
    );
    
    public static Settings Load()
    {
        try
        {
            if (File.Exists(ConfigPath))
            {
                string json = File.ReadAllText(ConfigPath);
                return JsonSerializer.Deserialize<Settings>(json) ?? new Settings();
            }
        }
        catch { }
        
        // Reached when the file does not exist, or when reading or parsing threw.
        return new Settings();
    }
    
    public void Save()
    {
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigPath)!);
            // Serializes every public property of this instance, so renaming one changes its key,
            // and an older file's value for it is then ignored on Load.
            string json = JsonSerializer.Serialize(this, new JsonSerializerOptions { WriteIndented = true });
            File.WriteAllText(ConfigPath, json);
        }
        catch { }
    }
}
