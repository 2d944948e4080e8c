/*
 * Values are sparse (2, 3, 10, 11), so zero matches no member and Enum.GetName returns null for
 * it.
 */
namespace PCWidget.ViewModel
{
    using System.Text.Json.Serialization;
    using PCWidget.Utility;

    [JsonConverter(typeof(CustomEnumConverter<COLOR_TEMPERATURE>))]
    public enum COLOR_TEMPERATURE : uint {
        NEUTRAL = 0X02,
        WARM    = 0x03,
        COOL    = 0x0A,
        CUSTOM  = 0x0B
    }
}
