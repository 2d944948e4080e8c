using PCWidget.Communication;
using PCWidget.Utility;

namespace PCWidget.Model;

/// <summary>
/// モニタープロファイル
/// </summary>
public class MonitorProfile : MonitorProfileBase
{
    #region Profile Functions

    /// <summary>
    /// 画面縦横比
    /// </summary>
    [MonitorProfileAttribute("ASPECT_RATIO")]
    public ASPECT_RATIO AspectRatio { get; set; }

    /// <summary>
    /// 自動画像補正
    /// </summary>
    [MonitorProfileAttribute("AUTO_PICTURE_MODE")]
    public bool AutoPictureMode { get; set; }

    /// <summary>
    /// 画像プリセット
    /// </summary>
    [MonitorProfileAttribute(
        "PRESET_MODES",
        CompatibilityOption = MonitorProfileCompatibilityOption.OnlyPxPy)]
    public PRESET_MODES PresetModeValue { get; set; }

    /// <summary>
    /// 画像プリセット
    /// </summary>
    [MonitorProfileAttribute(
        "PRESET_MODES",
        CompatibilityOption = MonitorProfileCompatibilityOption.IgnorePxPy)]
    public PRESET_MODES PresetModeValue2 { get; set; }

    /// <summary>
    /// フレームレートカウンター
    /// </summary>
    [MonitorProfileAttribute("FRAME_RATE_COUNTER")]
    public bool FrameRateCounter { get; set; }

    /// <summary>
    /// 応答速度
    /// </summary>
    [MonitorProfileAttribute("RESPONSE_TIME")]
    public RESPONSE_TIME ResponseTime { get; set; }

    /// <summary>
    /// 黒補正
    /// </summary>
    [MonitorProfileAttribute(
        "BLACK_EQUALIZER",
        CompatibilityOption = MonitorProfileCompatibilityOption.OnlyPxPy)]
    public BLACK_EQUALIZER BlackEqualizer { get; set; }

    /// <summary>
    /// 黒補正
    /// </summary>
    [MonitorProfileAttribute(
        "BLACK_EQUALIZER",
        CompatibilityOption = MonitorProfileCompatibilityOption.IgnorePxPy)]
    public uint BlackEqualizer2 { get; set; }

    /// <summary>
    /// 照準
    /// </summary>
    [MonitorProfileAttribute("CROSS_HAIR")]
    public CROSS_HAIR CrossHairValue { get; set; }

    /// <summary>
    /// 照準
    /// </summary>
    [MonitorProfileAttribute("CROSS_HAIR")]
    public bool CrossHairSwitch { get; set; }

    /// <summary>
    /// タイマー
    /// </summary>
    [MonitorProfileAttribute("TIMER")]
    public TIMER TimerValue { get; set; }

    /// <summary>
    /// タイマー
    /// </summary>
    [MonitorProfileAttribute("TIMER")]
    public bool TimerSwitch { get; set; }

    /// <summary>
    /// 明るさ
    /// </summary>
    [MonitorProfileAttribute("BRIGHTNESS")]
    public uint Brightness { get; set; }

    /// <summary>
    /// コントラスト
    /// </summary>
    [MonitorProfileAttribute("CONTRAST")]
    public uint Contrast { get; set; }

    /// <summary>
    /// シャープネス
    /// </summary>
    [MonitorProfileAttribute("SHARPNESS")]
    public uint Sharpness { get; set; }

    /// <summary>
    /// 色相
    /// </summary>
    [MonitorProfileAttribute("HUE")]
    public uint Hue { get; set; }

    /// <summary>
    /// 彩度
    /// </summary>
    [MonitorProfileAttribute("SATURATION")]
    public uint Saturation { get; set; }

    /// <summary>
    /// ガンマ
    /// </summary>
    [MonitorProfileAttribute(
        "GAMMA",
        CompatibilityOption = MonitorProfileCompatibilityOption.OnlyPxPy)]
    public GAMMA Gamma { get; set; }

    /// <summary>
    /// ガンマ
    /// </summary>
    [MonitorProfileAttribute(
        "GAMMA",
        CompatibilityOption = MonitorProfileCompatibilityOption.IgnorePxPy)]
    public GAMMA Gamma2 { get; set; }

    /// <summary>
    /// ローカルディミング
    /// </summary>
    [MonitorProfileAttribute("LOCAL_DIMMING")]
    public LOCAL_DIMMING LocalDimming { get; set; }

    /// <summary>
    /// ダイナミックコントラスト
    /// </summary>
    [MonitorProfileAttribute("DYNAMIC_CONTRAST")]
    public bool DynamicContrast { get; set; }

    /// <summary>
    /// 色温度
    /// </summary>
    [MonitorProfileAttribute("COLOR_TEMPERATURE")]
    public COLOR_TEMPERATURE ColorTemperatureValue { get; set; }

    /// <summary>
    /// 色温度利得(赤)
    /// </summary>
    [MonitorProfileAttribute("COLOR_TEMPERATURE_R")]
    public uint ColorTemperatureR { get; set; }

    /// <summary>
    /// 色温度利得(緑)
    /// </summary>
    [MonitorProfileAttribute("COLOR_TEMPERATURE_G")]
    public uint ColorTemperatureG { get; set; }

    /// <summary>
    /// 色温度利得(青)
    /// </summary>
    [MonitorProfileAttribute("COLOR_TEMPERATURE_B")]
    public uint ColorTemperatureB { get; set; }

    /// <summary>
    /// 動きブレ軽減(検知感度)
    /// </summary>
    [MonitorProfileAttribute("MOTION_BLUR_REDUCTION_EFFECT")]
    public MOTION_BLUR_REDUCTION_EFFECT MotionBlurReductionEffect { get; set; }

    /// <summary>
    /// 動きブレ軽減(洗練)
    /// </summary>
    [MonitorProfileAttribute("MOTION_BLUR_REDUCTION_LATENCY")]
    public MOTION_BLUR_REDUCTION_LATENCY MotionBlurReductionLatency { get; set; }

    /// <summary>
    /// 彩度(赤)
    /// </summary>
    [MonitorProfileAttribute("SATURATION_RED")]
    public uint SaturationRed { get; set; }

    /// <summary>
    /// 彩度(緑)
    /// </summary>
    [MonitorProfileAttribute("SATURATION_GREEN")]
    public uint SaturationGreen { get; set; }

    /// <summary>
    /// 彩度(青)
    /// </summary>
    [MonitorProfileAttribute("SATURATION_BLUE")]
    public uint SaturationBlue { get; set; }

    /// <summary>
    /// 彩度(水色)
    /// </summary>
    [MonitorProfileAttribute("SATURATION_CYAN")]
    public uint SaturationCyan { get; set; }

    /// <summary>
    /// 彩度(黄色)
    /// </summary>
    [MonitorProfileAttribute("SATURATION_YELLOW")]
    public uint SaturationYellow { get; set; }

    /// <summary>
    /// 彩度(赤紫色)
    /// </summary>
    [MonitorProfileAttribute("SATURATION_MAGENTA")]
    public uint SaturationMagenta { get; set; }

    /// <summary>
    /// 一定輝度維持
    /// </summary>
    [MonitorProfileAttribute("BRIGHTNESS_STABILIZER")]
    public BRIGHTNESS_STABILIZER BrightnessStabilizer { get; set; }

    /// <summary>
    /// 低遅延
    /// </summary>
    [MonitorProfileAttribute("LOW_LATENCY")]
    public bool LowLatency { get; set; }

    /// <summary>
    /// 可変リフレッシュレート
    /// </summary>
    [MonitorProfileAttribute(
        "ADAPTIVE_SYNC_VRR",
        CompatibilityOption = MonitorProfileCompatibilityOption.OnlyPxPy)]
    public bool AdaptiveSyncVrr { get; set; }

    /// <summary>
    /// 180Hz(24.5インチモード)
    /// </summary>
    [MonitorProfileAttribute("TWENTYFOUR_POINT_FIVE_INCH_MODE")]
    public TWENTYFOUR_POINT_FIVE_INCH_MODE TwentyFourPointFiveInchMode { get; set; }
    #endregion Profile Functions

}
