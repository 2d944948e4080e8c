/*
 * Byte OFF/ON setting, 0 or 1, JSON-converted by CustomEnumConverter.
 */
using System.Text.Json.Serialization;
using PCWidget.Utility;

namespace PCWidget.Communication;

[JsonConverter(typeof(CustomEnumConverter<CONTROL_FOR_HDMI>))]
public enum CONTROL_FOR_HDMI : byte
{
    OFF = 0x00,
    ON = 0x01,
}
