/*
 * Local dimming level as a byte, rising from OFF at 0 to HIGH at 2.
 */
using System.Text.Json.Serialization;
using PCWidget.Utility;

namespace PCWidget.Communication;

[JsonConverter(typeof(CustomEnumConverter<LOCAL_DIMMING>))]
public enum LOCAL_DIMMING : byte
{
    HIGH = 2,
    LOW = 1,
    OFF = 0,
}
