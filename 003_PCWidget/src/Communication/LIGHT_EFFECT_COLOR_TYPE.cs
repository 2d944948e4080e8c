/*
 * Colour choice for a light effect as a byte, from NO_COLOR at 0 up through the single colours,
 * gradients and colour cycles.
 */
using System.Text.Json.Serialization;
using PCWidget.Utility;

namespace PCWidget.Communication;

[JsonConverter(typeof(CustomEnumConverter<LIGHT_EFFECT_COLOR_TYPE>))]
public enum LIGHT_EFFECT_COLOR_TYPE : byte
{
    NO_COLOR = 0,
    /// <summary>
    /// Numbering is implicit: SINGLE_COLOR_WHITE is 1, SINGLE_CUSTOM_COLOR is 8 and
    /// COLD_COLOR_CYCLE is 15, so reordering the members changes the bytes.
    /// </summary>
    SINGLE_COLOR_WHITE,
    SINGLE_COLOR_RED,
    SINGLE_COLOR_GREEN,
    SINGLE_COLOR_BLUE,
    SINGLE_COLOR_YELLOW,
    SINGLE_COLOR_PURPLE,
    SINGLE_COLOR_CYAN,
    SINGLE_CUSTOM_COLOR,
    SINGLE_COLOR_SPECTRUM_GRADIENT,
    SINGLE_COLOR_INZONE_GRADIENT,
    SEVEN_COLOR_CYCLE,
    SPECTRUM_COLOR_CYCLE,
    INZONE_PURPLE_COLOR_CYCLE,
    WARM_COLOR_CYCLE,
    COLD_COLOR_CYCLE,
}
