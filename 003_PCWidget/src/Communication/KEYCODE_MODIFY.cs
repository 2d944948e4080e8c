/*
 * Bit mask of modifier keys with one bit per key, from L_CTRL at bit 0 to R_WIN at bit 7; for
 * example, L_CTRL | L_SHIFT is 1 | 2 = 3.
 */
using System.Text.Json.Serialization;
using PCWidget.Utility;

namespace PCWidget.Communication;

[Flags]
[JsonConverter(typeof(CustomEnumConverter<KEYCODE_MODIFY>))]
public enum KEYCODE_MODIFY
{
    KEY_RELEASED = 0x00,
    /// <summary>
    /// EMPTY (0xFF) has the same bit pattern as all eight modifier bits set at once.
    /// </summary>
    EMPTY = 0xFF,

    L_CTRL = 1 << 0,
    L_SHIFT = 1 << 1,
    L_ALT = 1 << 2,
    L_WIN = 1 << 3,
    R_CTRL = 1 << 4,
    R_SHIFT = 1 << 5,
    R_ALT = 1 << 6,
    R_WIN = 1 << 7,
}
