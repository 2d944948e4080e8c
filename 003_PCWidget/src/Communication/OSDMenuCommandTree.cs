/*
 * Defines named arrays of VCP code strings grouped by settings section, and two methods that
 * combine those groups into page-level lists. MonitorDeviceCommunication passes these arrays to
 * MonitorDeviceConfig.GetSupportedVcpCodes and then reads the resulting codes one by one. The
 * fields are readonly references only, so overwriting an element would change every later read
 * that uses that group.
 */
using PCWidget.Model;

namespace PCWidget.Communication;

/// <summary>
/// 全体の提供
/// </summary>
public static class OSDMenuCommandTree
{
    /// <summary>
    /// Each call builds a new outer array, but the inner arrays are the shared static fields. The
    /// order is pictureModes, then gamingAssist, then pictureAdjustment, so
    /// GetPictureModeSettingPage reads in that order, provided GetSupportedVcpCodes keeps the
    /// order.
    /// </summary>
    public static string[][] GetPictureModeSettingPage() => [pictureModes, gamingAssist, pictureAdjustment];
    /// <summary>
    /// Seven groups make up the monitor menu page; version and update are not part of it, and
    /// version is read separately through GetVersion.
    /// </summary>
    public static string[][] GetMonitorSettingPageCommands() =>
        [input, usbHub, audio, perosonalize, osdMenu, others, panelSettings];

    /// <summary>
    /// ピクチャーモード設定
    /// </summary>
    public static readonly string[] pictureModes =
    {
        "AUTO_PICTURE_MODE",
        "PRESET_MODES",
    };

    /// <summary>
    /// ゲーミングアシスト機能設定
    /// </summary>
    public static readonly string[] gamingAssist =
    {
            "BLACK_EQUALIZER",
            "MOTION_BLUR_REDUCTION_EFFECT",
            "MOTION_BLUR_REDUCTION_LATENCY",
            "MOTION_BLUR_REDUCTION_TOGGLE",
            "RESPONSE_TIME",
            "ADAPTIVE_SYNC_VRR",
            "FRAME_RATE_COUNTER",
            "TWENTYFOUR_POINT_FIVE_INCH_MODE",
            "LOW_LATENCY",
            "CROSS_HAIR",
            "TIMER",
            "GAMING_ASSIST_RESET",
            "OVER_CLOCK",
            "INCH24_5_RESOLUTION",
            "ANTI_VRR_FLICKER",
    };

    /// <summary>
    /// 画質調整
    /// </summary>
    public static readonly string[] pictureAdjustment =
    {
                "BRIGHTNESS",
                "BRIGHTNESS_STABILIZER",
                "CONTRAST",
                "SHARPNESS",
                "GAMMA",
                "LOCAL_DIMMING",
                "HUE",
                "SATURATION",
                "SATURATION_RED",
                "SATURATION_GREEN",
                "SATURATION_BLUE",
                "SATURATION_CYAN",
                "SATURATION_YELLOW",
                "SATURATION_MAGENTA",
                "COLOR_TEMPERATURE",
                "COLOR_TEMPERATURE_R",
                "COLOR_TEMPERATURE_G",
                "COLOR_TEMPERATURE_B",
                "DYNAMIC_CONTRAST",
                "ASPECT_RATIO",
                "PICTURE_ADJUSTMENT_RESET",
    };

    /// <summary>
    /// 入力設定
    /// </summary>
    public static readonly string[] input =
    {
        "INPUT_SOURCES",
        "AUTO_INPUT_SWITCH",
        "AUTO_SELECT",
        "CONTROL_FOR_HDMI",
        "DP_VERSION_NUMBER",
    };

    /// <summary>
    /// USB Hub設定
    /// </summary>
    public static readonly string[] usbHub =
    {
        "KVM_SWITCH1",
        "KVM_SWITCH2",
        "USB_CHARGE",
    };

    /// <summary>
    /// オーディオ設定
    /// </summary>
    public static readonly string[] audio = [
        "VOLUME_SPEAKER",
        "VOLUME_HEADPHONE",
        "AUDIO_MUTE"
    ];

    /// <summary>
    /// パーソナライズ設定
    /// </summary>
    public static readonly string[] perosonalize = [
        "POWER_LED",
        "REAR_LIGHTING"
    ];


    /// <summary>
    /// OSDメニュー設定
    /// </summary>
    public static readonly string[] osdMenu = [
        "LANGUAGE",
        "TRANSPARENCY",
        "OSD_TIMEOUT",
    ];

    /// <summary>
    /// その他
    /// </summary>
    public static readonly string[] others = [
        "DDC_CI",
        "POWER_SAVING",
        "TEXT_MAGNIFICATION",
        "SCREEN_READER",
        "FACTORY_RESET",
    ];

    /// <summary>
    /// パネル
    /// </summary>
    public static readonly string[] panelSettings = [
        "SCREEN_SAVER",
        "PIXEL_SHIFT",
        "PIXEL_REFRESH",
        "PANEL_REFRESH",
    ];

    /// <summary>
    /// バージョン
    /// </summary>
    public static readonly string[] version =
    {
        "SOFTWARE_VERSION",
        "MT9052_VERSION"
    };

    /// <summary>
    /// ソフトウェアアップデート
    /// </summary>
    public static readonly string[] update =
    {
        "SOFTWARE_UPDATE",
        "USB_SOFTWARE_UPDATE"
    };
}
