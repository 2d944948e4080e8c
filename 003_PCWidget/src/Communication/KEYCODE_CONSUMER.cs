/*
 * Consumer-control codes for media and volume keys, stored as 16-bit values that all fit in one
 * byte; EMPTY (0xFF) means no key.
 */
using System.Text.Json.Serialization;
using PCWidget.Utility;

namespace PCWidget.Communication;

[Flags]
[JsonConverter(typeof(CustomEnumConverter<KEYCODE_CONSUMER>))]
public enum KEYCODE_CONSUMER : ushort
{
    EMPTY = 0xFF,

    PLAY_PAUSE = 0xCD,
    STOP = 0xB7,
    PRE_TRACK = 0xB6,
    NEXT_TRACK = 0xB5,
    MUTE = 0xE2,
    VOL_DEC = 0xEA,
    VOL_INC = 0xE9,
}
