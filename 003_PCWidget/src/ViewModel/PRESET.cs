/*
 * Byte codes for preset functions, grouped by high nibble: 0x0_ ambient sound, 0x1_ volume, 0x2_
 * playback and track, 0x3_ voice and service entries, 0x39 and 0x4_ the variants named with a
 * Bluetooth Classic caution, 0x7_ chat mix and custom slots. NO_FUNCTION takes 0xFF, the highest
 * byte value, outside every group.
 */
namespace PCWidget.ViewModel
{
    /// <summary>
    /// PRESET
    /// </summary>
    public enum PRESET : byte
    {
        AMBIENT_SOUND_CONTROL = 0x00,
        VOLUME_CONTROL = 0x10,
        PLAYBACK_CONTROL = 0x20,
        TRACK_CONTROL = 0x21,
        VOICE_RECOGNITION = 0x30,
        GOOGLE_ASSISTANT = 0x31,      // = 49,
        AMAZON_ALEXA = 0x32,            // = 50,
        TENCENT_XIAOWEI = 0x33,         // = 51,
        OUTLOOK = 0x34,                 // = 52,
        AMBIENT_SOUND_CONTROL_QUICK_ACCESS = 0x35,          //= 53,
        QUICK_ACCESS = 0x36,                 // = 54,
        TENCENT_XIAOWEI_QQ_MUSIC = 0x37,     // = 55,
        TEAMS = 0x38,                  // = 56,

        /// <summary>
        /// Each caution variant pairs with a base entry above, but the offsets differ:
        /// GOOGLE_ASSISTANT 0x31 maps to 0x39 (+8) while AMAZON_ALEXA 0x32 maps to 0x40 (+14), so a
        /// variant cannot be computed from its base code.
        /// </summary>
        GOOGLE_ASSISTANT_WITH_AVAILABLE_ONLY_ON_BT_CLASSIC_CONNECTION_CAUTION = 0x39, // = 57,
        AMAZON_ALEXA_WITH_AVAILABLE_ONLY_ON_BT_CLASSIC_CONNECTION_CAUTION = 0x40, // = 64,
        TENCENT_XIAOWEI_WITH_AVAILABLE_ONLY_ON_BT_CLASSIC_CONNECTION_CAUTION = 0x41, // = 65,
        QUICK_ACCESS_WITH_AVAILABLE_ONLY_ON_BT_CLASSIC_CONNECTION_CAUTION = 0x42, // = 66,
        AMBIENT_SOUND_CONTROL_QUICK_ACCESS_WITH_QUICK_ACCESS_IS_AVAILABLE_ONLY_ON_BT_CLASSIC_CONNECTION_CAUTION = 0x43, // = 67,
        TENCENT_XIAOWEI_QQ_MUSIC_WITH_AVAILABLE_ONLY_ON_BT_CLASSIC_CONNECTION_CAUTION = 0x44, // = 68,

        CHAT_MIX = 0x70,
        CUSTOM1 = 0x71,
        CUSTOM2 = 0x72,
        NO_FUNCTION = 0xFF,
    }
}
