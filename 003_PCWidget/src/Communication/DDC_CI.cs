/*
 * Byte OFF/ON setting, 0 or 1, JSON-converted by CustomEnumConverter.
 */
using System.Text.Json.Serialization;
using PCWidget.Utility;

namespace PCWidget.Communication;

[JsonConverter(typeof(CustomEnumConverter<DDC_CI>))]
public enum DDC_CI : byte
{
    OFF = 0x00,
    ON = 0x01,
}
