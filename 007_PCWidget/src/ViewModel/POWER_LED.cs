/*
 * An LED on/off uint serialized through CustomEnumConverter; zero is OFF.
 */
namespace PCWidget.ViewModel
{
    using System.Text.Json.Serialization;
    using PCWidget.Utility;

    [JsonConverter(typeof(CustomEnumConverter<POWER_LED>))]
    public enum POWER_LED : uint
    {
        OFF = 0x00,
        ON = 0x01
    }
}
