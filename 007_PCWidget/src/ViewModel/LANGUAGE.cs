/*
 * Twelve languages with scattered codes between 0x01 and 0x1E; declaration order differs from
 * value order, and zero or any unlisted code names no member.
 */
namespace PCWidget.ViewModel
{
    using System.Text.Json.Serialization;
    using PCWidget.Utility;

    [JsonConverter(typeof(CustomEnumConverter<LANGUAGE>))]
    public enum LANGUAGE : uint
    {
        ENGLISH = 0x02,
        FRENCH = 0x03,
        SPANISH = 0x0A,
        GERMAN = 0x04,
        ITALIAN = 0x05,
        POLISH = 0x1E,
        TURKISH = 0x0C,
        RUSSIAN = 0x09,
        CHINESE_SIMPLIFIED = 0x0D,
        CHINESE_TRADITIONAL = 0x01,
        JAPANESE = 0x06,
        KOREAN = 0x07
    }
}
