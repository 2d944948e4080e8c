using System.Text.Json.Serialization;
using PCWidget.Utility;

namespace PCWidget.Communication;

/// <summary>
/// Byte OFF/ON setting, 0 or 1, whose JSON form goes through CustomEnumConverter.
/// </summary>
[JsonConverter(typeof(CustomEnumConverter<FRAME_RATE_COUNTER>))]
public enum FRAME_RATE_COUNTER : byte
{
    OFF = 0x00,
    ON = 0x01,
}
