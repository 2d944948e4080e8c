using System.Text.Json.Serialization;
using PCWidget.Utility;

namespace PCWidget.Communication;

[JsonConverter(typeof(CustomEnumConverter<USB_KEY_LOCATION_TABLE>))]
// キーボードのUSBロケーションテーブル
// ※ペアリングIDによって、US配列と異なるJP配列のキーの物理的な位置のコード値が異なる
public enum USB_KEY_LOCATION_TABLE : byte
{
    /// <summary>
    /// Values number physical positions row by row from ESC at 0. They are not STANDARD_KEY codes,
    /// so convert between the two rather than cast.
    /// </summary>
    ESC = 0X00,
    F1 = 0X01,
    F2 = 0X02,
    F3 = 0X03,
    F4 = 0X04,
    F5 = 0X05,
    F6 = 0X06,
    F7 = 0X07,
    F8 = 0X08,
    F9 = 0X09,
    F10 = 0X0A,
    F11 = 0X0B,
    F12 = 0X0C,
    RESERVED_1 = 0X0D,
    RESERVED_2 = 0X0E,
    TILDE = 0X0F,
    NUM_1 = 0X10,
    NUM_2 = 0X11,
    NUM_3 = 0X12,
    NUM_4 = 0X13,
    NUM_5 = 0X14,
    NUM_6 = 0X15,
    NUM_7 = 0X16,
    NUM_8 = 0X17,
    NUM_9 = 0X18,
    NUM_0 = 0X19,
    MINUS = 0X1A,
    PLUS = 0X1B,     //JP配列の場合：キー位置はUS配列と異なる
    BACKSPACE = 0X1C,
    DELETE = 0X1D,
    PAGE_UP = 0X1E,
    RESERVED_3 = 0X1F,
    /// <summary>
    /// Each row continues from the previous one, so TAB 0x20 follows the reserved 0x1F.
    /// </summary>
    TAB = 0X20,
    Q = 0X21,
    W = 0X22,
    E = 0X23,
    R = 0X24,
    T = 0X25,
    Y = 0X26,
    U = 0X27,
    I = 0X28,
    O = 0X29,
    P = 0X2A,
    BRACKET_LEFT = 0X2B,
    BRACKET_RIGHT = 0X2C,
    BACK_SLASH = 0X2D,
    INSERT = 0X2E,
    PAGE_DOWN = 0X2F,
    RESERVED_4 = 0X30,
    CAP = 0X31,
    A = 0X32,
    S = 0X33,
    D = 0X34,
    F = 0X35,
    G = 0X36,
    H = 0X37,
    J = 0X38,
    K = 0X39,
    L = 0X3A,
    SEMICOLON = 0X3B,
    QUOTE = 0X3C,
    ENTER = 0X3D,
    SHIFT_L = 0X3E,
    Z = 0X3F,
    X = 0X40,
    C = 0X41,
    V = 0X42,
    B = 0X43,
    N = 0X44,
    M = 0X45,
    COMMA = 0X46,
    PERIOD = 0X47,
    SLASH = 0X48,
    SHIFT_R = 0X49,
    ARROW_UP = 0X4A,
    CTRL_L = 0X4B,
    WIN_L = 0X4C,
    ALT_L = 0X4D,
    SPACE = 0X4E,
    RESERVED_5 = 0X4F,
    ALT_R = 0X50,
    FN = 0X51,
    CTRL_R = 0X52,
    ARROW_LEFT = 0X53,
    ARROW_DOWN = 0X54,
    ARROW_RIGHT = 0X55,
    MUTE = 0X56,
    VOLUME_UP = 0X57,
    VOLUME_DOWN = 0X58,
    RESERVED_6 = 0X59,
    RESERVED_7 = 0X5A,

    // Locations that no key of this keyboard has: palette entries (MainLayout.MouseShortcuts.cs, MainLayout.IrregularKeys.cs)
    // and list items (INZONE_HUB_CONTROL_*) that are no physical key, the light mode key, and
    // UNDEFINED for a key not yet chosen.
    INZONE_HUB_CONTROL_1 = 0X5B,
    INZONE_HUB_CONTROL_2 = 0X5C,
    LIGHT_MODE = 0X5D,
    SCROLL_LOCK = 0X5E,
    R_WIN = 0X5F,
    KEY_APPSM = 0X60,
    UNDEFINED = 0XFF,
}

public enum MULTI_LANGUAGE : byte
{
    /// <summary>
    /// This is a layout index starting at 0 for US, distinct from the LANGUAGE enum's codes.
    /// </summary>
    US = 0,
    JP = 1,
    UK = 2,
    FR = 3,
    NOR = 4,
    DE = 5,
    /// <summary>
    /// No layout reported; the value is not fixed by the code.
    /// </summary>
    无 = 0xFF,
}
