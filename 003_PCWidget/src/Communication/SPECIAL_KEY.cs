/*
 * Byte codes for special keys: FN stands alone at 0xa4, and the rest count up from 0xf0.
 */
using System.Text.Json.Serialization;
using PCWidget.Utility;

namespace PCWidget.Communication;

[JsonConverter(typeof(CustomEnumConverter<SPECIAL_KEY>))]
public enum SPECIAL_KEY : byte
{
    FN = 0xa4,
    /// <summary>
    /// The following members count up by one, ending with INZONEHUB_CONTROL9 at 0xFE; a second new
    /// member after it would exceed the byte range of 0xFF and fail to compile.
    /// </summary>
    FN_LOCK = 0xf0,
    PERFORMANCE_MODE,
    PROFILE_CYCLE,
    LIGHTING_CONFIG_MODE,
    BACKLIGHT_BRIGHTNESS_DOWN,
    BACKLIGHT_BRIGHTNESS_UP,
    INZONEHUB_CONTROL1,
    INZONEHUB_CONTROL2,
    INZONEHUB_CONTROL3,
    INZONEHUB_CONTROL4,
    INZONEHUB_CONTROL5,
    INZONEHUB_CONTROL6,
    INZONEHUB_CONTROL7,
    INZONEHUB_CONTROL8,
    INZONEHUB_CONTROL9,
}
