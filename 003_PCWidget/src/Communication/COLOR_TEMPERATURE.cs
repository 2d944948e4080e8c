/*
 * Byte colour temperature presets with non-contiguous values and no zero member, JSON-converted
 * via CustomEnumConverter.
 */
using System.Text.Json.Serialization;
using PCWidget.Utility;

namespace PCWidget.Communication;

[JsonConverter(typeof(CustomEnumConverter<COLOR_TEMPERATURE>))]
public enum COLOR_TEMPERATURE : byte
{
    NEUTRAL = 0x02,
    WARM = 0x03,
    COOL = 0x0A,
    CUSTOM = 0x0B,
}
