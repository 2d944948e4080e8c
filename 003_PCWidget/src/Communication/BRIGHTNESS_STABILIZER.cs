/*
 * Three byte levels, OFF 0, MID 1, HIGH 2, JSON-converted via CustomEnumConverter.
 */
using System.Text.Json.Serialization;
using PCWidget.Utility;

namespace PCWidget.Communication;

[JsonConverter(typeof(CustomEnumConverter<BRIGHTNESS_STABILIZER>))]
public enum BRIGHTNESS_STABILIZER : byte
{
    OFF = 0x00,
    MID = 0x01,
    HIGH = 0x02,
}
