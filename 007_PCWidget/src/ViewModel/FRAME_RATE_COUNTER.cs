/*
 * A uint counter toggle serialized via CustomEnumConverter; the zero default reads OFF.
 */
namespace PCWidget.ViewModel
{
    using System.Text.Json.Serialization;
    using PCWidget.Utility;

    [JsonConverter(typeof(CustomEnumConverter<FRAME_RATE_COUNTER>))]
    public enum FRAME_RATE_COUNTER : uint
    {
        OFF = 0x00,
        ON = 0x01
    }
}
