/*
 * Button definition state; DEFAULT is 0xFF, so 0 means OFF rather than the default.
 */
using System.Text.Json.Serialization;
using PCWidget.Utility;

namespace PCWidget.Communication;

[JsonConverter(typeof(CustomEnumConverter<TYPE_DEFINITION>))]
public enum TYPE_DEFINITION : byte
{
    DEFAULT = 0xFF,
    OFF = 0x00,
    REDEFINED = 0x40,
}
