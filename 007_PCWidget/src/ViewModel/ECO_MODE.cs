/*
 * An on/off uint with a JSON converter; a zero-initialized value means OFF.
 */
namespace PCWidget.ViewModel
{
    using System.Text.Json.Serialization;
    using PCWidget.Utility;

    [JsonConverter(typeof(CustomEnumConverter<ECO_MODE>))]
    public enum ECO_MODE : uint
    {
        OFF = 0x00,
        ON = 0x01
    }
}
