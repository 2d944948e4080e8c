/*
 * On-screen menu options as byte codes: toggles, TWENTYFOUR_POINT_FIVE_INCH_MODE, a timer, pixel
 * shift, and one-bit execute commands.
 */
using System.Text.Json.Serialization;
using PCWidget.Utility;

namespace PCWidget.Communication;

[JsonConverter(typeof(CustomEnumConverter<SCREEN_READER>))]
public enum SCREEN_READER : byte
{
    OFF = 0x00,
    ON = 0x01,
}
/// <summary>
/// SCREEN_SAVER has no JsonConverter attribute, so System.Text.Json uses its default enum handling
/// for it.
/// </summary>
public enum SCREEN_SAVER : byte
{
    OFF = 0x00,
    ON = 0x01,
}

[JsonConverter(typeof(CustomEnumConverter<TEXT_MAGNIFICATION>))]
public enum TEXT_MAGNIFICATION : byte
{
    OFF = 0x00,
    ON = 0x01,
}

[JsonConverter(typeof(CustomEnumConverter<TWENTYFOUR_POINT_FIVE_INCH_MODE>))]
public enum TWENTYFOUR_POINT_FIVE_INCH_MODE : byte
{
    OFF = 0x00,
    CENTER = 0x01,
    BOTTOM = 0x02,
}

public enum PANEL_REFRESH : byte
{
    /// <summary>
    /// EXCUTE is bit 0, value 1, and PICTURE_ADJUSTMENT_RESET and PIXEL_REFRESH follow the same
    /// pattern.
    /// </summary>
    EXCUTE = 1 << 0,
}

public enum PICTURE_ADJUSTMENT_RESET : byte
{
    EXCUTE = 1 << 0,
}

[JsonConverter(typeof(CustomEnumConverter<TIMER>))]
public enum TIMER : byte
{
    OFF = 0x00,
    /// <summary>
    /// Each step adds ten minutes: value n means n × 10 minutes, so 0x03 is thirty minutes.
    /// </summary>
    TEN_MINUTES = 0x01,
    TWENTY_MINUTES = 0x02,
    THIRTY_MINUTES = 0x03,
    FORTY_MINUTES = 0x04,
    FIFTY_MINUTES = 0x05,
    SIXTY_MINUTES = 0x06,
}

// Sync-Box2以前のMCCSリフレッシュコマンド
public enum PIXEL_REFRESH : byte
{
    EXCUTE = 1 << 0,
}

// Sync-Box2以前のMCCSピクセルシフトコマンド
public enum PIXEL_SHIFT : byte
{
    OFF = 0x00,
    LOW,
    MID,
    HIGH,
}
