/*
 * An on/off uint, matching the uint fields in MonitorParam; JSON goes through CustomEnumConverter,
 * and 0 is OFF.
 */
namespace PCWidget.ViewModel
{
    using System.Text.Json.Serialization;
    using PCWidget.Utility;

    [JsonConverter(typeof(CustomEnumConverter<AUTO_PICTURE_MODE>))]
    public enum AUTO_PICTURE_MODE : uint {
        OFF = 0x00,
        ON = 0x01
    }
}
