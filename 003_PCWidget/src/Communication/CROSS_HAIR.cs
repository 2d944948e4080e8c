/*
 * Byte crosshair choice: OFF at 0, then CURSOR1 to CURSOR8, each name's digit equal to its value;
 * JSON via CustomEnumConverter.
 */
using System.Text.Json.Serialization;
using PCWidget.Utility;

namespace PCWidget.Communication;

[JsonConverter(typeof(CustomEnumConverter<CROSS_HAIR>))]
public enum CROSS_HAIR : byte
{
    OFF = 0x00,
    CURSOR1 = 0x01,
    CURSOR2 = 0x02,
    CURSOR3 = 0x03,
    CURSOR4 = 0x04,
    CURSOR5 = 0x05,
    CURSOR6 = 0x06,
    CURSOR7 = 0x07,
    CURSOR8 = 0x08,
}
