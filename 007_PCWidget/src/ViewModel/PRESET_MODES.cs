/*
 * Five presets valued 0 to 4, plus UNSELECTED at 0xFFFF; a zero value means STANDARD, not
 * unselected.
 */
namespace PCWidget.ViewModel
{
    using System.Text.Json.Serialization;
    using PCWidget.Utility;

    [JsonConverter(typeof(CustomEnumConverter<PRESET_MODES>))]
    public enum PRESET_MODES : uint
    {
        STANDARD = 0x00,
        FPS_GAME = 0x01,
        CINEMA = 0x02,
        CUSTOM1 = 0x03,
        CUSTOM2 = 0x04,
        UNSELECTED = 0xFFFF
    }
}
