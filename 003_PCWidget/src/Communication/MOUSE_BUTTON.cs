/*
 * Mouse button state as a bit mask with one bit per button; left and right held together give 1 |
 * 2 = 3, which has no member name.
 */
using System.Text.Json.Serialization;
using PCWidget.Utility;

namespace PCWidget.Communication;

[JsonConverter(typeof(CustomEnumConverter<MOUSE_BUTTON>))]
public enum MOUSE_BUTTON : byte
{
    MOUSE_ALL_BUTTON_RELEASED = 0,
    MOUSE_LEFT_BUTTON_CLICK = (1 << 0),
    MOUSE_RIGHT_BUTTON_CLICK = (1 << 1),
    MOUSE_MIDDLE_BUTTON_CLICK = (1 << 2),
    MOUSE_4TH_BUTTON_CLICK = (1 << 3),
    MOUSE_5TH_BUTTON_CLICK = (1 << 4),
}
