/*
 * Pixel widths and heights of the on-screen key switches, one per key shape; Standard is 36 in
 * both, which makes a square key.
 */
namespace PCWidget.Communication;

// UI規定サイズ(XAML記載単位：ピクセル) 
// ※WPFで指定できる最小単位(1/96.0インチ = 約0.26461超ピクセル)より少し大きく調整したサイズ
public enum KEY_SWITCH_SCALE_WIDTH_TYPE
{
    Standard =  36,
    Tab = 56,
    Caps = 72,
    Shift_Left = 86,
    Shift_Left_JP = 76,
    Shift_Left_UK = 46,
    /// <summary>
    /// Several widths share a value (Caps and Shift_Right are both 72; Ctrl_Left, Win and Alt_Left
    /// are all 48), so Enum.ToString on such a number may return any of the names that share it.
    /// </summary>
    Shift_Right = 72,
    Shift_Right_UK = 64,
    Ctrl_Left = 48,
    Win = 48,
    Alt_Left = 48,
    BackSpace = 76,
    BackSlash = 56,
    Enter = 86,
    Image_Enter = 56,
    Space = 270,
    Space_JP = 178,
    Volume = 42,
}

public enum KEY_SWITCH_SCALE_HEIGHT_TYPE
{
    Standard =  36,
    Volume = 42,
    Image_Enter = 80,
}
