/*
 * Byte levels 0 to 3, listed from highest to lowest, JSON-converted via CustomEnumConverter.
 */
using System.Text.Json.Serialization;
using PCWidget.Utility;

namespace PCWidget.Communication;

[JsonConverter(typeof(CustomEnumConverter<BLACK_EQUALIZER>))]
public enum BLACK_EQUALIZER : byte
{
    THREE = 0x03,
    TWO = 0x02,
    ONE = 0x01,
    ZERO = 0x00,
}
