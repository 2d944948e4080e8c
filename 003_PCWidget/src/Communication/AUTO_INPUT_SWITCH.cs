/*
 * Byte OFF/ON setting, 0 or 1, whose JSON form goes through CustomEnumConverter.
 */
using System.Text.Json.Serialization;
using PCWidget.Utility;

namespace PCWidget.Communication;

[JsonConverter(typeof(CustomEnumConverter<AUTO_INPUT_SWITCH>))]
public enum AUTO_INPUT_SWITCH : byte
{
    OFF = 0x00,
    ON = 0x01,
}
