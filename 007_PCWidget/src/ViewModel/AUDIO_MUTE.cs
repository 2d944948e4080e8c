/*
 * A mute switch stored as uint and serialized via CustomEnumConverter; 0 means OFF.
 */
namespace PCWidget.ViewModel
{
    using System.Text.Json.Serialization;
    using PCWidget.Utility;

    [JsonConverter(typeof(CustomEnumConverter<AUDIO_MUTE>))]
    public enum AUDIO_MUTE : uint {
        OFF = 0x00,
        ON  = 0x01
    }
}
