/*
 * Three ordered levels serialized through CustomEnumConverter; the default value 0 is OFF.
 */
namespace PCWidget.Model
{
    using System.Text.Json.Serialization;
    using PCWidget.Utility;

    [JsonConverter(typeof(CustomEnumConverter<DRC>))]
    public enum DRC
    {
        OFF = 0x00,
        LOW = 0x01,
        HIGH = 0x02
    };
}
