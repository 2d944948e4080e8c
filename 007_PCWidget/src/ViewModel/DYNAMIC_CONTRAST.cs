/*
 * A two-state uint serialized via CustomEnumConverter; the zero default is OFF.
 */
namespace PCWidget.ViewModel
{
    using System.Text.Json.Serialization;
    using PCWidget.Utility;

    [JsonConverter(typeof(CustomEnumConverter<DYNAMIC_CONTRAST>))]
    public enum DYNAMIC_CONTRAST : uint
    {
        OFF = 0x00,
        ON = 0x01
    }
}
