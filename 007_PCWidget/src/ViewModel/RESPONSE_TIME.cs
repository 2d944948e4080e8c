/*
 * Three speeds valued 0 to 2; STANDARD is 0 and therefore the default.
 */
namespace PCWidget.ViewModel
{
    using System.Text.Json.Serialization;
    using PCWidget.Utility;

    [JsonConverter(typeof(CustomEnumConverter<RESPONSE_TIME>))]
    public enum RESPONSE_TIME : uint
    {
        STANDARD = 0x00,
        FAST = 0x01,
        FASTER = 0x02
    }
}
