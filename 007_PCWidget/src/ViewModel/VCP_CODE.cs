using System;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// One-byte VCP codes, each with its decimal value in the trailing comment. Declaration order
    /// is not numeric. C# allows duplicate values, so check a new code against this list.
    /// </summary>
    public enum VCP_CODE : byte
    {
        #region VCP MONITOR
        AUTO_PICTURE_MODE = 0xE1,   // 225  Auto Picture Mode
        PRESET_MODES = 0xE0,    // 224  Preset Modes

        FRAME_RATE_COUNTER = 0xE4,    // 228  Frame Rate Counter
        ADAPTIVE_SYNC_VRR = 0xE5,    // 229  Adaptive-Sync (VRR)
        RESPONSE_TIME = 0xF9,    // 249  Response Time
        BLACK_EQUALIZER = 0x92,    // 146  Black Equalizer
        CROSS_HAIR = 0xE2,    // 226  Cross Hair
        TIMER = 0xE3,    // 227  Timer

        BRIGHTNESS = 0x10,    // 16   Brightness
        CONTRAST = 0x12,    // 18   Contrast
        SHARPNESS = 0x8C,    // 140  Sharpness
        HUE = 0x90,    // 144  Hue
        SATURATION = 0x8A,    // 138  Saturation
        GAMMA = 0x72,    // 114  Gamma(2,4)
        ASPECT_RATIO = 0x86,    // 134  Aspect Ratio

        LOCAL_DIMMING = 0xE9,    // 233  Local dimming
        DYNAMIC_CONTRAST = 0xEA,    // 234  Dynamic Contrast

        /// <summary>
        /// The colour-temperature codes step by 2: 0x14, 0x16, 0x18, 0x1A.
        /// </summary>
        COLOR_TEMPERATURE = 0x14,    // 20   ColorTemperature
        COLOR_TEMPERATURE_R = 0x16,    // 22   ColorTemperatureR
        COLOR_TEMPERATURE_G = 0x18,    // 24   ColorTemperatureG
        COLOR_TEMPERATURE_B = 0x1A,    // 26   ColorTemperatureB(Custom Color at Custom)

        AUDIO_MUTE = 0x8D,    // 141  Main Speaker Volume control (Mute)
        VOLUME = 0x62,    // 98   Headphone Volume control
        VOLUME_HEADPHONE = 0x64,    // 100  Volume control mix

        KVM_SWITCH1 = 0xF0,    // 240  USB-B selection
        KVM_SWITCH2 = 0xF8,    // 248  Infomation Display / Always OFF
        USB_CHARGE = 0xD7,    // 215  USB Charge Power (ECO Mode linked OFF only)

        DDC_CI = 0xF3,    // 243  DDC/CI Setting   
        ECO_MODE = 0xE7,    // 231  ECO Mode
        TEXT_MAGNIFICATION = 0xF5,    // 245  Text Magnification (Low blue light linked)
        TALKBACK = 0xF1,    // 241  Talkback Setting 
        /// <summary>
        /// A one-shot code: per its note, the monitor reports 0x00 once the reset has run.
        /// </summary>
        FACTORY_RESET = 0x04,    // Factory Reset(One time only, return 0x00)

        AUTO_SELECT = 0xEB,    // 235  Auto select
        INPUT_SOURCES = 0x60,    // 96   Input sources(try to use as a monitering state notification)
        DP_VERSION_NUMBER = 0xED,    // 237  Input Source DP setting
        CONTROL_FOR_HDMI = 0xEC,    // 236  Input Source HDMI setting

        SOFTWARE_VERSION = 0xC9,    // 201  Software Version
        POWER_LED = 0xF2,    // 242  Power LED
        REAR_LIGHTING = 0x66,    // 102  Rear Lighting
        LANGUAGE = 0xCC,    // 204  Languages
        OSD_TIMEOUT = 0xEF,    // 239  OSD Keep Time
        TRANSPARENCY = 0xEE,    // 238  Transparency

        BLACK_SCREEN = 0xFA,    // 250  Status when black screen

        MODEL_VARIATION = 0xF7,    // 247  Model Variation

        MT9052_VERSION = 0xFB     // 251  MT9052 Version
        #endregion
    }
}
