/*
 * Lighting settings stored as single bytes: the light effect, its speed, and the power LED on or
 * off.
 */
using System.Text.Json.Serialization;
using PCWidget.Utility;

namespace PCWidget.Communication;

[JsonConverter(typeof(CustomEnumConverter<LIGHT_EFFECT>))]
public enum LIGHT_EFFECT : byte
{
    NO_LIGHT_EFFECT = 0,
    /// <summary>
    /// Members after 0 count up by one, so COLOR_CYCLE is 1, RIPPLE is 10 and PALETTE_CUSTOM_COLOR2
    /// is 14; inserting a member renumbers every member after it.
    /// </summary>
    COLOR_CYCLE,
    STATIC_COLOR_SINGLE_COLOR,
    COLOR_WAVE,
    BREATH,
    SNAKE,
    REACTIVE,
    FOUNTAIN,
    LASER,
    TRAFFIC,
    RIPPLE,
    INZONE_ORIGINAL_1,
    INZONE_ORIGINAL_2,
    PALETTE_CUSTOM_COLOR1,
    PALETTE_CUSTOM_COLOR2,
}

[JsonConverter(typeof(CustomEnumConverter<LIGHT_EFFECT_SPEED>))]
public enum LIGHT_EFFECT_SPEED : byte
{
    NO_NEED = 0,
    /// <summary>
    /// LOW_SPEED is 1, counting up to HIGH_SPEED at 4; NO_NEED takes 0.
    /// </summary>
    LOW_SPEED,
    MIDDLE_SPEED,
    MIDDLE_HIGH_SPEED,
    HIGH_SPEED,
}
[JsonConverter(typeof(CustomEnumConverter<POWER_LED>))]
public enum POWER_LED : byte
{
    OFF = 0,
    ON,
}
