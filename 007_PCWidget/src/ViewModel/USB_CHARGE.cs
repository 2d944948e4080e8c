/*
 * A charging toggle as uint, serialized through CustomEnumConverter; 0 is OFF.
 */
namespace PCWidget.ViewModel
{
    using System.Text.Json.Serialization;
    using PCWidget.Utility;

    [JsonConverter(typeof(CustomEnumConverter<USB_CHARGE>))]
    public enum USB_CHARGE : uint
    {
        OFF = 0x00,
        ON = 0x01
    }
}
