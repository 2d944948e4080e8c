/*
 * A uint toggle serialized via CustomEnumConverter; zero reads OFF and one reads ON.
 */
namespace PCWidget.ViewModel
{
    using System.Text.Json.Serialization;
    using PCWidget.Utility;

    [JsonConverter(typeof(CustomEnumConverter<TALKBACK>))]
    public enum TALKBACK : uint
    {
        OFF = 0x00,
        ON = 0x01
    }
}
