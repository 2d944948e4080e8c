/*
 * Fourteen colours valued 0 to 13 with no gaps; BLACK is 0 and the default, WHITE (0x0D) is last,
 * and any value above 13 names no member.
 */
namespace PCWidget.ViewModel
{
    using System.Text.Json.Serialization;
    using PCWidget.Utility;

    [JsonConverter(typeof(CustomEnumConverter<REAR_LIGHTING>))]
    public enum REAR_LIGHTING : uint
    {
        BLACK = 0x00,
        BLUE_MAGENTA = 0x01,
        MAGENTA = 0x02,
        RED_MAGENTA = 0x03,
        RED = 0x04,
        ORANGE = 0x05,
        YELLOW = 0x06,
        GREEN_YELLOW = 0x07,
        GREEN = 0x08,
        GREEN_CYAN = 0x09,
        CYAN = 0x0A,
        BLUE_CYAN = 0x0B,
        BLUE = 0x0C,
        WHITE = 0x0D
    }
}
