/*
 * Three levels declared with HIGH first; values run 2, 1, 0, so the default is OFF.
 */
namespace PCWidget.ViewModel
{
    using System.Text.Json.Serialization;
    using PCWidget.Utility;

    [JsonConverter(typeof(CustomEnumConverter<LOCAL_DIMMING>))]
    public enum LOCAL_DIMMING : uint
    {
        HIGH = 0x02,
        LOW = 0x01,
        OFF = 0x00
    }
}
