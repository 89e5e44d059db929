/*
 * Maps each game profile to a yaw constant, the degrees turned per mouse count at sensitivity 1.
 * It uses that constant to turn counts into angles, to compute centimetres per full turn and to
 * convert sensitivities between profiles.
 */
using System.Numerics;

namespace AimTrainerPro.Core;

public enum GameProfile
{
    Valorant,
    CS2,
    Apex,
    Overwatch
}

public static class SensitivityConverter
{
    // Game constants for aim yaw 
    private const float VALORANT_YAW = 0.07f;
    
    // Source engine yaw, also used for CS2 and Apex
    private const float SOURCE_YAW = 0.022f;
    
    private const float OVERWATCH_YAW = 0.0066f;
    
    public static float GetYawConstant(GameProfile profile)
    {
        return profile switch
        {
            GameProfile.Valorant => VALORANT_YAW,
            GameProfile.CS2 => SOURCE_YAW,
            GameProfile.Apex => SOURCE_YAW,
            GameProfile.Overwatch => OVERWATCH_YAW,
            _ => SOURCE_YAW
        };
    }

    public static float MouseDeltaToAngle(float mouseDelta, float sensitivity, GameProfile profile)
    {
        float yaw = GetYawConstant(profile);
        return mouseDelta * sensitivity * yaw;
    }

    public static float CalculateCmPer360(float sensitivity, float dpi, GameProfile profile)
    {
        float yaw = GetYawConstant(profile);
        float degreesPerCount = sensitivity * yaw;
        if (degreesPerCount <= 1e-05f)
        {
            return 0f;
        }
        // Example: Valorant, sensitivity 1, 800 DPI gives 360 / 0.07 ≈ 5143 counts, / 800 ≈ 6.43
        // inches, × 2.54 ≈ 16.3 cm.
        return 360f / degreesPerCount / dpi * 2.54f;
    }

    public static float ConvertSensitivity(float sens, GameProfile from, GameProfile to)
    {
        float fromYaw = GetYawConstant(from);
        float toYaw = GetYawConstant(to);
        // Keeps degrees per count equal: 1.0 in Valorant becomes 1 × 0.07 / 0.022 ≈ 3.18 for CS2.
        return sens * fromYaw / toYaw;
    }
}
