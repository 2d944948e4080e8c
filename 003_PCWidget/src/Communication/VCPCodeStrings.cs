/*
 * String keys for monitor VCP settings, kept as compile-time constants so they can serve as switch
 * labels, attribute arguments and dictionary keys. Each value spells exactly the name of a
 * VCP_CODE member, so Enum.Parse<VCP_CODE> succeeds on any of them and nameof(VCP_CODE.X) gives
 * the same text. VCP_CODE also has SATURATION_MODE and BLACK_SCREEN, which have no string here.
 */
namespace PCWidget.Communication
{
    public static class VCPCodeStrings
    {
        public const string AdaptiveSyncVrr = "ADAPTIVE_SYNC_VRR";
        public const string AspectRatio = "ASPECT_RATIO";
        public const string AudioMute = "AUDIO_MUTE";
        /// <summary>
        /// AUTO_INPUT_SWITCH and AUTO_SELECT parse to the same byte, 0xEB, so turning that byte
        /// back into a name cannot tell them apart. The same holds for DYNAMIC_CONTRAST and
        /// SATURATION_MODE (0xEA), KVM_SWITCH1 and PIXEL_REFRESH (0xF0), KVM_SWITCH2 and
        /// PANEL_REFRESH (0xF8), and MT9052_VERSION and SCREEN_SAVER (0xFB).
        /// </summary>
        public const string AutoInputSwitch = "AUTO_INPUT_SWITCH";
        public const string AutoPictureMode = "AUTO_PICTURE_MODE";
        public const string AutoSelect = "AUTO_SELECT";
        public const string BlackEqualizer = "BLACK_EQUALIZER";
        public const string Brightness = "BRIGHTNESS";
        public const string BrightnessStabilizer = "BRIGHTNESS_STABILIZER";
        public const string ColorTemperature = "COLOR_TEMPERATURE";
        /// <summary>
        /// The R, G and B variants map to VCP_CODE bytes 0x16, 0x18 and 0x1A, two apart and just
        /// after COLOR_TEMPERATURE at 0x14.
        /// </summary>
        public const string ColorTemperatureR = "COLOR_TEMPERATURE_R";
        public const string ColorTemperatureG = "COLOR_TEMPERATURE_G";
        public const string ColorTemperatureB = "COLOR_TEMPERATURE_B";
        public const string Contrast = "CONTRAST";
        public const string ControlForHdmi = "CONTROL_FOR_HDMI";
        public const string CrossHair = "CROSS_HAIR";
        public const string DdcCi = "DDC_CI";
        public const string DpVersionNumber = "DP_VERSION_NUMBER";
        public const string DynamicContrast = "DYNAMIC_CONTRAST";
        public const string FactoryReset = "FACTORY_RESET";
        public const string FrameRateCounter = "FRAME_RATE_COUNTER";
        public const string GamingAssistReset = "GAMING_ASSIST_RESET";
        public const string Gamma = "GAMMA";
        public const string Hue = "HUE";
        public const string InputSources = "INPUT_SOURCES";
        public const string KvmSwitch1 = "KVM_SWITCH1";
        public const string KvmSwitch2 = "KVM_SWITCH2";
        public const string Language = "LANGUAGE";
        public const string LocalDimming = "LOCAL_DIMMING";
        public const string LowLatency = "LOW_LATENCY";
        public const string MotionBlurReductionEffect = "MOTION_BLUR_REDUCTION_EFFECT";
        public const string MotionBlurReductionLatency = "MOTION_BLUR_REDUCTION_LATENCY";
        public const string MotionBlurReductionToggle = "MOTION_BLUR_REDUCTION_TOGGLE";
        public const string Mt9052Version = "MT9052_VERSION";
        public const string OsdTimeout = "OSD_TIMEOUT";
        public const string PanelRefresh = "PANEL_REFRESH";
        public const string PixelShift = "PIXEL_SHIFT";
        public const string PixelRefresh = "PIXEL_REFRESH";
        public const string PictureAdjustmentReset = "PICTURE_ADJUSTMENT_RESET";
        public const string PowerSaving = "POWER_SAVING";
        public const string PowerLed = "POWER_LED";
        public const string PresetModes = "PRESET_MODES";
        public const string RearLighting = "REAR_LIGHTING";
        public const string ResponseTime = "RESPONSE_TIME";
        public const string Saturation = "SATURATION";
        /// <summary>
        /// The six color-axis saturation keys map to the contiguous bytes 0x59 to 0x5E, but not in
        /// the order listed: red 0x59, magenta 0x5A, green 0x5B, cyan 0x5C, blue 0x5D, yellow 0x5E.
        /// </summary>
        public const string SaturationRed = "SATURATION_RED";
        public const string SaturationGreen = "SATURATION_GREEN";
        public const string SaturationBlue = "SATURATION_BLUE";
        public const string SaturationCyan = "SATURATION_CYAN";
        public const string SaturationYellow = "SATURATION_YELLOW";
        public const string SaturationMagenta = "SATURATION_MAGENTA";
        public const string ScreenReader = "SCREEN_READER";
        public const string ScreenSaver = "SCREEN_SAVER";
        public const string Sharpness = "SHARPNESS";
        public const string SoftwareVersion = "SOFTWARE_VERSION";
        public const string SoftwareUpdate = "SOFTWARE_UPDATE";
        public const string TextMagnification = "TEXT_MAGNIFICATION";
        public const string Timer = "TIMER";
        public const string Transparency = "TRANSPARENCY";
        public const string TwentyfourPointFiveInchMode = "TWENTYFOUR_POINT_FIVE_INCH_MODE";
        public const string UsbCharge = "USB_CHARGE";
        public const string UsbSoftwareUpdate = "USB_SOFTWARE_UPDATE";
        public const string VolumeHeadphone = "VOLUME_HEADPHONE";
        public const string VolumeSpeaker = "VOLUME_SPEAKER";
        public const string OverClock = "OVER_CLOCK";
        /// <summary>
        /// Inch24_5Resolution and TwentyfourPointFiveInchMode are separate keys that map to
        /// separate bytes, 0x51 and 0xFF.
        /// </summary>
        public const string Inch24_5Resolution = "INCH24_5_RESOLUTION";
        public const string Anti_VRR_Flicker = "ANTI_VRR_FLICKER";
    }
}
