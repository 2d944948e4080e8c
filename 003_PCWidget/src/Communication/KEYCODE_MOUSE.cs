/*
 * Mouse button numbers 1 to 5 for a key assignment, unlike the bit masks in MOUSE_BUTTON; EMPTY
 * (0xFF) means no button.
 */
using System.Text.Json.Serialization;
using PCWidget.Utility;

namespace PCWidget.Communication;

[Flags]
[JsonConverter(typeof(CustomEnumConverter<KEYCODE_MOUSE>))]
public enum KEYCODE_MOUSE : ushort
{
    EMPTY = 0xFF,

    MOUSE_CLICK_LEFT = 1,
    MOUSE_CLICK_RIGHT = 2,
    MOUSE_CLICK_MID = 3,
    MOUSE_CLICK_BUTTON4 = 4,
    MOUSE_CLICK_BUTTON5 = 5,
}
