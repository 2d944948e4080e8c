/*
 * A two-state uint with a JSON converter attached; a zero-initialized field reads OFF.
 */
namespace PCWidget.ViewModel
{
    using System.Text.Json.Serialization;
    using PCWidget.Utility;

    [JsonConverter(typeof(CustomEnumConverter<TEXT_MAGNIFICATION>))]
    public enum TEXT_MAGNIFICATION : uint
    {
        OFF = 0x00,
        ON = 0x01
    }
}
