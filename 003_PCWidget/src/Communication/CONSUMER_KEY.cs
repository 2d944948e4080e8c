/*
 * Byte consumer key codes filling 0xB0 to 0xBF without gaps, JSON-converted via
 * CustomEnumConverter; the nine RESERVE_MS entries take 0xB7 through 0xBF.
 */
using System.Text.Json.Serialization;
using PCWidget.Utility;

namespace PCWidget.Communication;

[JsonConverter(typeof(CustomEnumConverter<CONSUMER_KEY>))]
public enum CONSUMER_KEY : byte
{
    PLAY_PAUSE = 0xB0,
    STOP = 0xB1,
    PRE_TRACK = 0xB2,
    NEXT_TRACK = 0xB3,
    MUTE = 0xB4,
    VOL_DEC = 0xB5,
    VOL_INC = 0xB6,
    RESERVE_MS_1 = 0xB7,
    RESERVE_MS_2 = 0xB8,
    RESERVE_MS_3 = 0xB9,
    RESERVE_MS_4 = 0xBA,
    RESERVE_MS_5 = 0xBB,
    RESERVE_MS_6 = 0xBC,
    RESERVE_MS_7 = 0xBD,
    RESERVE_MS_8 = 0xBE,
    RESERVE_MS_9 = 0xBF,
}
