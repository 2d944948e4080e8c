/*
 * Non-sequential uint codes from 0x0F to 0x12, with DP lowest; zero matches no member.
 */
namespace PCWidget.ViewModel
{
    using System.Text.Json.Serialization;
    using PCWidget.Utility;

    [JsonConverter(typeof(CustomEnumConverter<INPUT_SOURCES>))]
    public enum INPUT_SOURCES : uint
    {
        HDMI1 = 0x11,
        HDMI2 = 0x12,
        DP    = 0x0F,
        USB_C = 0x10
    }
}
