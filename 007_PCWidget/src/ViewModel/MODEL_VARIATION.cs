/*
 * Three values from 1 to 3; zero names no member, so an unset field reads as unnamed.
 */
namespace PCWidget.ViewModel
{
    using System.Text.Json.Serialization;
    using PCWidget.Utility;

    [JsonConverter(typeof(CustomEnumConverter<MODEL_VARIATION>))]
    public enum MODEL_VARIATION : uint
    {
        UHD = 0x01,
        QHD = 0x02,
        FHD = 0x03
    }
}
