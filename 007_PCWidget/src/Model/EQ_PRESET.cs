/*
 * Presets serialized through CustomEnumConverter; CUSTOM is 0, so an unset value reads CUSTOM, not
 * FLAT.
 */
namespace PCWidget.Model
{
    using System.Text.Json.Serialization;
    using PCWidget.Utility;

    [JsonConverter(typeof(CustomEnumConverter<EQ_PRESET>))]
    public enum EQ_PRESET
    {
        CUSTOM = 0x00,
        FLAT = 0x01,
        BASS_BOOST = 0x02,
        MUSIC_VIDEO = 0x03
    };
}
