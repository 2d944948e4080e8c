/*
 * Picture preset codes, plus the motion blur reduction toggle, effect and latency levels, all as
 * bytes.
 */
using System.Text.Json.Serialization;
using PCWidget.Utility;

namespace PCWidget.Communication;

[JsonConverter(typeof(CustomEnumConverter<PRESET_MODES>))]
public enum PRESET_MODES : byte
{
    /// <summary>
    /// Each preset carries a MonitorPresetMode attribute whose DynamicRange splits the SDR presets
    /// (0x00 to 0x0b) from the HDR ones (0x11 to 0x15); a new preset has no range unless this
    /// attribute is added.
    /// </summary>
    [MonitorPresetMode(DynamicRange = MonitorDynamicRange.SDR)] STANDARD = 0,
    [MonitorPresetMode(DynamicRange = MonitorDynamicRange.SDR)] FPS_GAME = 1,
    [MonitorPresetMode(DynamicRange = MonitorDynamicRange.SDR)] CINEMA = 2,
    [MonitorPresetMode(DynamicRange = MonitorDynamicRange.SDR)] CUSTOM1 = 3,
    [MonitorPresetMode(DynamicRange = MonitorDynamicRange.SDR)] CUSTOM2 = 4,
    /// <summary>
    /// Codes are neither in declaration order nor contiguous: CUSTOM3 (0x0b) is declared before
    /// MOBA_RTS (0x05), and 0x06, 0x07 and 0x0c to 0x10 have no preset.
    /// </summary>
    [MonitorPresetMode(DynamicRange = MonitorDynamicRange.SDR)] CUSTOM3 = 0x0b,
    [MonitorPresetMode(DynamicRange = MonitorDynamicRange.SDR)] MOBA_RTS = 0x05,
    [MonitorPresetMode(DynamicRange = MonitorDynamicRange.SDR)] FPS_PLUS = 0x08,
    [MonitorPresetMode(DynamicRange = MonitorDynamicRange.SDR)] RPG = 0x09,
    [MonitorPresetMode(DynamicRange = MonitorDynamicRange.SDR)] SRGB = 0x0a,
    [MonitorPresetMode(DynamicRange = MonitorDynamicRange.HDR)] CINEMA_HDR = 0x11,
    [MonitorPresetMode(DynamicRange = MonitorDynamicRange.HDR)] GAME_HDR = 0x12,
    [MonitorPresetMode(DynamicRange = MonitorDynamicRange.HDR)] DISPLAY_HDR = 0x13,
    [MonitorPresetMode(DynamicRange = MonitorDynamicRange.HDR)] RPG_HDR = 0x14,
    [MonitorPresetMode(DynamicRange = MonitorDynamicRange.HDR)] CUSTOM_HDR = 0x15,

    /// <summary>
    /// UNSELECTED has no MonitorPresetMode attribute, so looking up its attribute finds none.
    /// </summary>
    UNSELECTED = 0xFF,
}

[JsonConverter(typeof(CustomEnumConverter<MOTION_BLUR_REDUCTION_TOGGLE>))]
public enum MOTION_BLUR_REDUCTION_TOGGLE : byte
{
    /// <summary>
    /// OFF is 16, so ON follows implicitly as 17, not 1.
    /// </summary>
    OFF = 16,
    ON,
}

[JsonConverter(typeof(CustomEnumConverter<MOTION_BLUR_REDUCTION_EFFECT>))]
public enum MOTION_BLUR_REDUCTION_EFFECT : byte
{
    ZERO = 0,
    ONE = 1,
    TWO = 2,
}

[JsonConverter(typeof(CustomEnumConverter<MOTION_BLUR_REDUCTION_LATENCY>))]
public enum MOTION_BLUR_REDUCTION_LATENCY : byte
{
    ZERO = 0,
    ONE = 1,
    TWO = 2,
}
