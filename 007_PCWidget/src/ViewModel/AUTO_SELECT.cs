/*
 * A two-state uint with a JSON converter attached; a zero value is OFF.
 */
namespace PCWidget.ViewModel
{
    using System.Text.Json.Serialization;
    using PCWidget.Utility;

    [JsonConverter(typeof(CustomEnumConverter<AUTO_SELECT>))]
    public enum AUTO_SELECT : uint
    {
        OFF = 0x00,
        ON = 0x01
    }
}
