using System.Text.Json.Serialization;
using PCWidget.Utility;

namespace PCWidget.Communication;

[JsonConverter(typeof(CustomEnumConverter<KEYCODE_TYPE>))]
public enum KEYCODE_TYPE : byte
{
    /// <summary>
    /// 0xFF marks no type, and the real types run 0 to 2.
    /// </summary>
    EMPTY = 0xFF,

    MOUSE = 0x00,
    KEYBOARD = 0x01,
    CONSUMER = 0x02,

    // Names of the same types used by the button records
    SYSTEM = MOUSE,
    KEYBOARD_EXTENDED = KEYBOARD,
    CONSUMER_PAGE = CONSUMER,
}
