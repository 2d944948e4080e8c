/*
 * An on/off switch stored as uint with CustomEnumConverter for JSON; zero is OFF.
 */
namespace PCWidget.ViewModel
{
    using System.Text.Json.Serialization;
    using PCWidget.Utility;

    [JsonConverter(typeof(CustomEnumConverter<CONTROL_FOR_HDMI>))]
    public enum CONTROL_FOR_HDMI : uint
    {
        OFF = 0x00,
        ON = 0x01
    }
}
