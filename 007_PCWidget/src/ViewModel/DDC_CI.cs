/*
 * A uint switch serialized through CustomEnumConverter; 0 reads OFF and 1 reads ON.
 */
namespace PCWidget.ViewModel
{
    using System.Text.Json.Serialization;
    using PCWidget.Utility;

    [JsonConverter(typeof(CustomEnumConverter<DDC_CI>))]
    public enum DDC_CI : uint
    {
        OFF = 0x00,
        ON = 0x01
    }
}
