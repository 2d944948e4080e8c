/*
 * Byte OFF/ON setting, 0 or 1, whose JSON form goes through CustomEnumConverter.
 */
using System.Text.Json.Serialization;
using PCWidget.Utility;

namespace PCWidget.Communication;

[JsonConverter(typeof(CustomEnumConverter<AUTO_PICTURE_MODE>))]
public enum AUTO_PICTURE_MODE : byte
{
    OFF = 0x00,
    ON = 0x01,
}
