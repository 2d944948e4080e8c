/*
 * Audio option enums with explicit numbers. Each is bound to CustomEnumConverter for
 * System.Text.Json, so its JSON form comes from that converter.
 */
using System.Text.Json.Serialization;
using PCWidget.Communication;
using PCWidget.Utility;

namespace PCWidget.Model
{
    [JsonConverter(typeof(CustomEnumConverter<DRC>))]
    public enum DRC
    {
        OFF = 0,
        LOW = 1,
        HIGH = 2
    }

    [JsonConverter(typeof(CustomEnumConverter<EQ_PRESET>))]
    public enum EQ_PRESET
    {
        /// <summary>
        /// CUSTOM is 0, the value an unset EQ_PRESET holds.
        /// </summary>
        CUSTOM = 0,
        FLAT = 1,
        BASS_BOOST = 2,
        MUSIC_VIDEO = 3,
        FPS1 = 4,
        FPS2 = 5,
        FPS3 = 6,
        IMMERSION_FLAT = 7
    }

    [JsonConverter(typeof(CustomEnumConverter<EQ_AXIS>))]
    public enum EQ_AXIS
    {
        STANDARD = 0,
        IMMERSIVE = 1
    }
}
