/*
 * Names the bot range variants: static, strafing, pop-up and elimination.
 */
using System.Numerics;
using Raylib_cs;
using AimTrainerPro.Core;
using AimTrainerPro.Entities;

namespace AimTrainerPro.Modes;

public enum BotRangeSubMode
{
    StaticBots,
    StrafingBots,
    PopUpBots,
    Elimination 
}
