/*
 * USB charging switch as a byte: OFF is 0 and ON is 1.
 */
using System.Text.Json.Serialization;
using PCWidget.Utility;

namespace PCWidget.Communication;

[JsonConverter(typeof(CustomEnumConverter<USB_CHARGE>))]
// Sync-Box1とSync-Box2の差分
public enum USB_CHARGE : byte
{
    OFF = 0x00,
    ON = 0x01,
}
