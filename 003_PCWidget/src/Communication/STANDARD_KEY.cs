/*
 * Keyboard key codes as bytes, matching the USB HID keyboard usage values for letters, digits,
 * punctuation, function keys, the keypad and the modifiers, with RESERVE_ names holding further
 * codes. Bytes that fall in a gap have no member name when cast.
 */
using System.Text.Json.Serialization;
using PCWidget.Utility;

namespace PCWidget.Communication;

[JsonConverter(typeof(CustomEnumConverter<STANDARD_KEY>))]
public enum STANDARD_KEY : byte
{
    /// <summary>
    /// 0x00 is RELEASE, and 0x01 to 0x03 have no member.
    /// </summary>
    RELEASE = 0X00,
    /// <summary>
    /// Letters run in order from 0x04, so a letter's code is 0x04 plus its position in the
    /// alphabet: Z is 0x04 + 25 = 0x1D.
    /// </summary>
    A = 0X04,
    B = 0X05,
    C = 0X06,
    D = 0X07,
    E = 0X08,
    F = 0X09,
    G = 0X0A,
    H = 0X0B,
    I = 0X0C,
    J = 0X0D,
    K = 0X0E,
    L = 0X0F,
    M = 0X10,
    N = 0X11,
    O = 0X12,
    P = 0X13,
    Q = 0X14,
    R = 0X15,
    S = 0X16,
    T = 0X17,
    U = 0X18,
    V = 0X19,
    W = 0X1A,
    X = 0X1B,
    Y = 0X1C,
    Z = 0X1D,
    /// <summary>
    /// Digits 1 to 9 take 0x1E to 0x26, and 0 comes last at 0x27.
    /// </summary>
    ALPHANUMERIC_1 = 0X1E,  // 1 and !
    ALPHANUMERIC_2 = 0X1F,  // 2 and @
    ALPHANUMERIC_3 = 0X20,  // 3 and #
    ALPHANUMERIC_4 = 0X21,  // 4 and $
    ALPHANUMERIC_5 = 0X22,  // 5 and %
    ALPHANUMERIC_6 = 0X23,  // 6 and ^
    ALPHANUMERIC_7 = 0X24,  // 7 and &
    ALPHANUMERIC_8 = 0X25,  // 8 and *
    ALPHANUMERIC_9 = 0X26,  // 9 and (
    ALPHANUMERIC_0 = 0X27,  // 0 and )
    ENTER = 0X28,
    ESC = 0X29,
    BACKSPACE = 0X2A,
    TAB = 0X2B,
    SPACE = 0X2C,
    MINUS = 0X2D,           // - and _
    EQUALS = 0X2E,          // = and +
    BRACKET_LEFT = 0X2F,    // [ and {
    BRACKET_RIGHT = 0X30,   // ] and }
    BACK_SLASH = 0X31,      // \ and |
    RESERVE_1 = 0X32,
    SEMICOLON = 0X33,       // ; and :
    QUOTE = 0X34,           // ' and "
    REVERSE_SINGLE_QUOTE = 0X35,//` and ~
    COMMA = 0X36,           // , and <
    PERIOD = 0X37,          // . and >
    SLASH = 0X38,           // / and ?
    CAP = 0X39,
    /// <summary>
    /// F1 to F12 run from 0x3A to 0x45, while F13 to F24 start apart at 0x68, so F24 is 0x68 + 11 =
    /// 0x73.
    /// </summary>
    F1 = 0X3A,
    F2 = 0X3B,
    F3 = 0X3C,
    F4 = 0X3D,
    F5 = 0X3E,
    F6 = 0X3F,
    F7 = 0X40,
    F8 = 0X41,
    F9 = 0X42,
    F10 = 0X43,
    F11 = 0X44,
    F12 = 0X45,
    PRINT = 0X46,
    SCROLL = 0X47,
    PAUSE = 0X48,
    INSERT = 0X49,
    HOME = 0X4A,
    PGUP = 0X4B,
    DEL = 0X4C,
    END = 0X4D,
    PGDN = 0X4E,
    /// <summary>
    /// The arrows run right, left, down, up, starting at 0x4F.
    /// </summary>
    R_ARROW = 0X4F,
    L_ARROW = 0X50,
    DN_ARROW = 0X51,
    UP_ARROW = 0X52,
    NUM_LOCK = 0X53,
    NUM_SLASH = 0X54,
    NUM_ASTERISK = 0X55,
    NUM_MINUS = 0X56,
    NUM_PLUS = 0X57,
    NUM_ENTER = 0X58,
    /// <summary>
    /// Keypad digits follow the main row's pattern: 1 to 9 at 0x59 to 0x61, then 0 at 0x62.
    /// </summary>
    NUM_1 = 0X59,
    NUM_2 = 0X5A,
    NUM_3 = 0X5B,
    NUM_4 = 0X5C,
    NUM_5 = 0X5D,
    NUM_6 = 0X5E,
    NUM_7 = 0X5F,
    NUM_8 = 0X60,
    NUM_9 = 0X61,
    NUM_0 = 0X62,
    NUM_PERIOD = 0X63,
    RESERVE_2 = 0X64,
    MENU = 0X65,
    POWER = 0X66,
    EQUAL = 0X67,
    F13 = 0X68,
    F14 = 0X69,
    F15 = 0X6A,
    F16 = 0X6B,
    F17 = 0X6C,
    F18 = 0X6D,
    F19 = 0X6E,
    F20 = 0X6F,
    F21 = 0X70,
    F22 = 0X71,
    F23 = 0X72,
    F24 = 0X73,
    RESERVE_3 = 0X74,
    RESERVE_4 = 0X75,
    RESERVE_5 = 0X76,
    RESERVE_6 = 0X77,
    RESERVE_7 = 0X78,
    RESERVE_8 = 0X79,
    RESERVE_9 = 0X7A,
    RESERVE_10 = 0X7B,
    RESERVE_11 = 0X7C,
    RESERVE_12 = 0X7D,
    RESERVE_13 = 0X7E,
    RESERVE_14 = 0X7F,
    RESERVE_15 = 0X80,
    RESERVE_16 = 0X81,
    RESERVE_17 = 0X82,
    RESERVE_18 = 0X83,
    RESERVE_19 = 0X84,
    RESERVE_20 = 0X85,
    RESERVE_21 = 0X86,
    RESERVE_22 = 0X87,
    RESERVE_23 = 0X88,
    RESERVE_24 = 0X89,
    RESERVE_25 = 0X8A,
    RESERVE_26 = 0X8B,

    /// <summary>
    /// No member covers 0x8C to 0x8F, 0x92 to 0xBF, or 0xD0 to 0xDF.
    /// </summary>
    RESERVE_27 = 0x90,
    RESERVE_28 = 0x91,
    RESERVE_29 = 0XC0,
    RESERVE_30 = 0XC1,
    RESERVE_31 = 0XC2,
    RESERVE_32 = 0XC3,
    RESERVE_33 = 0XC4,
    RESERVE_34 = 0XC5,
    RESERVE_35 = 0XC6,
    RESERVE_36 = 0XC7,
    RESERVE_37 = 0XC8,
    RESERVE_38 = 0XC9,
    RESERVE_39 = 0XCA,
    RESERVE_40 = 0XCB,
    RESERVE_41 = 0XCC,
    RESERVE_42 = 0XCD,
    RESERVE_43 = 0XCE,
    RESERVE_44 = 0XCF,
    /// <summary>
    /// The eight modifiers from 0xE0 to 0xE7 follow KEYCODE_MODIFY's bit order: code 0xE0 + n pairs
    /// with bit 1 &lt;&lt; n, so R_SHIFT (0xE5) matches 0x20.
    /// </summary>
    L_CTRL = 0XE0,
    L_SHIFT = 0XE1,
    L_ALT = 0XE2,
    L_WIN = 0XE3,
    R_CTRL = 0XE4,
    R_SHIFT = 0XE5,
    R_ALT = 0XE6,
    R_WIN = 0XE7,
    /// <summary>
    /// 0xE8 has no member, and neither does any code from 0xF0 up.
    /// </summary>
    RESERVE_45 = 0XE9,
    RESERVE_46 = 0XEA,
    RESERVE_47 = 0XEB,
    RESERVE_48 = 0XEC,
    RESERVE_49 = 0XED,
    RESERVE_50 = 0XEE,
    RESERVE_51 = 0XEF,
}
