/*
 * Rear light colour as a byte index, numbered implicitly from BLACK at 0 to WHITE at 13.
 */
using System.Text.Json.Serialization;
using PCWidget.Utility;

namespace PCWidget.Communication;

[JsonConverter(typeof(CustomEnumConverter<REAR_LIGHTING>))]
public enum REAR_LIGHTING : byte
{
    BLACK = 0,
    BLUE_MAGENTA,
    MAGENTA,
    RED_MAGENTA,
    RED,
    ORANGE,
    YELLOW,
    GREEN_YELLOW,
    GREEN,
    GREEN_CYAN,
    CYAN,
    BLUE_CYAN,
    BLUE,
    WHITE,
}
