/*
 * Function codes as a byte, grouped by high nibble; NO_FUNCTION 0x00 is also the default of an
 * unset value.
 */
namespace PCWidget.ViewModel
{
    public enum FUNCTION : byte
    {
        NO_FUNCTION = 0x00,
        /// <summary>
        /// 0x01 to 0x04 are noise-canceling and ambient sound toggles and their combinations with
        /// off.
        /// </summary>
        NOISE_CANCELING_AMBIENT_SOUND_OFF = 0x01,
        NOISE_CANCELING_AMBIENT_SOUND = 0x02,
        NOISE_CANCELING_OFF = 0x03,
        AMBIENT_SOUND_OFF = 0x04,
        /// <summary>
        /// 0x10 and 0x11 are quick attention and the noise-canceling optimizer.
        /// </summary>
        QUICK_ATTENTION = 0x10,
        NOISE_CANCELING_OPTIMIZER = 0x11,
        /// <summary>
        /// 0x20 to 0x24 are playback and volume codes; 0x25 to 0x2F have no member.
        /// </summary>
        PLAY_PAUSE = 0x20,
        NEXT_TRACK = 0x21,
        PREVIOUS_TRACK = 0x22,
        VOLUME_UP = 0x23,
        VOLUME_DOWN = 0x24,
        /// <summary>
        /// 0x30 to 0x39 are voice recognition and assistant start or cancel codes.
        /// </summary>
        VOICE_RECOGNITION = 0x30,
        GET_YOUR_NOTIFICATION_GOOGLE_ASSISTANT = 0x31,
        TALK_TO_YOUR_GOOGLE_ASSISTANT = 0x32,
        STOP_YOUR_GOOGLE_ASSISTANT = 0x33,
        VOICE_INPUT_CANCEL_AMAZON_ALEXA = 0x34,
        TALK_TO_YOUR_TENCENT_XIAOWEI = 0x35,
        CANCEL_VOICE_RECOGNITION = 0x36,
        VOICE_INPUT_AMAZON_ALEXA = 0x37,
        CANCEL_AMAZON_ALEXA = 0x38,
        CANCEL_TENCENT_XIAOWEI = 0x39,
        /// <summary>
        /// 0x40 to 0x48 are launch, one-touch and quick-access codes.
        /// </summary>
        LAUNCH_MLP = 0x40,
        TALK_TO_YOUR_MLP = 0x41,
        SPOTIFY_ONE_TOUCH = 0x42,
        QUICK_ACCESS1 = 0x43,
        QUICK_ACCESS2 = 0x44,
        TALK_TO_YOUR_TENCENT_XIAOWEI_CANCEL = 0x45,
        QQ_MUSIC_ONE_TOUCH = 0x46,
        TEMAS = 0x47,
        TEAMS_VOICE_SKILLS = 0x48,
        /// <summary>
        /// 0x50 to 0x56 are combinations that include sound source separation modes.
        /// </summary>
        NOISE_CANCELING_NOISE_CANCELING_SOUND_SOURCE_SEPARATION_AMBIENT_SOUND_OFF = 0x50,
        NOISE_CANCELING_NOISE_CANCELING_SOUND_SOURCE_SEPARATION_AMBIENT_SOUND = 0x51,
        NOISE_CANCELING_NOISE_CANCELING_SOUND_SOURCE_SEPARATION_OFF = 0x52,
        NOISE_CANCELING_SOUND_SOURCE_SEPARATION_AMBIENT_SOUND_OFF = 0x53,
        NOISE_CANCELING_NOISE_CANCELING_SOUND_SOURCE_SEPARATION = 0x54,
        NOISE_CANCELING_SOUND_SOURCE_SEPARATION_AMBIENT_SOUND = 0x55,
        NOISE_CANCELING_SOUND_SOURCE_SEPARATION_OFF = 0x56,
        /// <summary>
        /// 0x70 to 0x72 are mic mute and the game or chat level steps.
        /// </summary>
        MIC_MUTE = 0x70,
        GAME_UP = 0x71,
        CHAT_UP = 0x72
    }
}
