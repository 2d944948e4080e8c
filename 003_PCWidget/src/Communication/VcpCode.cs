using System.Text.Json.Serialization;
using PCWidget.Utility;

namespace PCWidget.Communication
{
    /// <summary>
    /// The byte values are sparse; a value with no member here still casts to this type but has no
    /// name.
    /// </summary>
    [JsonConverter(typeof(CustomEnumConverter<USER_KEY_TYPE>))]
    public enum USER_KEY_TYPE : byte
    {
        STANDARD_KEY = 0x00,
        MODIFY_KEY = 0x01,          // value not fixed by the code (free slot)
        MOUSE_BUTTON = 0x02,
        CONSUMER_KEY = 0x03,
        COMBINE_KEY = 0x05,
        MACRO_KEY = 0x06,
        CUSTOM_FUNCTION = 0x04,     // value not fixed by the code (free slot)
        SPECIAL_KEY = 0x07,
        SHIFT_FUNCTION = 0x08,      // value not fixed by the code (free slot)
        CONSUMER_KEY_MEDIA_KEY = 0x09,  // value not fixed by the code (free slot)
        MEDIA_PLAYER = 0x0A,        // value not fixed by the code (free slot)
        MOUSE_MOVE = 0x0B,          // value not fixed by the code (free slot)
        DEVICE_CONTROL_FUNCTION = 0x0C, // value not fixed by the code (free slot)
        UNKNOWN = 0x0E,             // value not fixed by the code (free slot)
        NO_FUNCTION = 0x0F,
        DEFAULT_FUNCTION = 0xF0,
        /// <summary>
        /// Placeholder above every type, shown for a key whose setting is unchanged.
        /// </summary>
        MAX = 0xFF
    }

    /// <summary>
    /// Several members share a byte: SATURATION_MODE and DYNAMIC_CONTRAST are 0xEA, AUTO_SELECT and
    /// AUTO_INPUT_SWITCH are 0xEB, KVM_SWITCH1 and PIXEL_REFRESH are 0xF0, KVM_SWITCH2 and
    /// PANEL_REFRESH are 0xF8, MT9052_VERSION and SCREEN_SAVER are 0xFB. ToString() of such a value
    /// returns only one of the names, so a value taken from a byte cannot tell which feature was
    /// meant.
    /// </summary>
    public enum VCP_CODE : byte
    {
        AUTO_PICTURE_MODE = 0xE1,
        PRESET_MODES = 0xE0,
        FRAME_RATE_COUNTER = 0xE4,
        ADAPTIVE_SYNC_VRR = 0xE5,
        RESPONSE_TIME = 0xF9,
        BLACK_EQUALIZER = 0x92,
        CROSS_HAIR = 0xE2,
        TIMER = 0xE3,

        BRIGHTNESS = 0x10,
        CONTRAST = 0x12,
        SHARPNESS = 0x8C,
        HUE = 0x90,
        SATURATION = 0x8A,
        SATURATION_MODE = 0xEA,
        SATURATION_RED = 0x59,
        SATURATION_GREEN = 0x5B,
        SATURATION_BLUE = 0x5D,
        SATURATION_CYAN = 0x5C,
        SATURATION_YELLOW = 0x5E,
        SATURATION_MAGENTA = 0x5A,
        GAMMA = 0x72,

        ASPECT_RATIO = 0x86,

        LOCAL_DIMMING = 0xE9,
        DYNAMIC_CONTRAST = 0xEA,

        COLOR_TEMPERATURE = 0x14,
        COLOR_TEMPERATURE_R = 0x16,
        COLOR_TEMPERATURE_G = 0x18,
        COLOR_TEMPERATURE_B = 0x1A,

        AUDIO_MUTE = 0x8D,
        VOLUME_SPEAKER = 0x62,
        VOLUME_HEADPHONE = 0x64,

        /// <summary>
        /// PIXEL_REFRESH below has this same value 0xF0.
        /// </summary>
        KVM_SWITCH1 = 0xF0,
        KVM_SWITCH2 = 0xF8,

        USB_CHARGE=0xD7,

        DDC_CI = 0xF3,
        POWER_SAVING = 0xE7,
        TEXT_MAGNIFICATION = 0xF5,
        SCREEN_READER = 0xF1,

        FACTORY_RESET = 0x04,
        AUTO_SELECT = 0xEB,

        AUTO_INPUT_SWITCH = 0xEB,
        INPUT_SOURCES = 0x60,
        DP_VERSION_NUMBER = 0xED,
        CONTROL_FOR_HDMI = 0xEC,
        SOFTWARE_VERSION = 0xC9,
        POWER_LED = 0xF2,
        REAR_LIGHTING = 0x66,
        LANGUAGE = 0xCC,
        OSD_TIMEOUT = 0xEF,
        TRANSPARENCY = 0xEE,
        /// <summary>
        /// BLACK_SCREEN has no matching string in VCPCodeStrings, so it is never reached by parsing
        /// one of those names.
        /// </summary>
        BLACK_SCREEN = 0xFA,
        SOFTWARE_UPDATE = 0xF6,
        MT9052_VERSION = 0xFB,
        MOTION_BLUR_REDUCTION_EFFECT = 0xE8,
        MOTION_BLUR_REDUCTION_LATENCY = 0x50,
        MOTION_BLUR_REDUCTION_TOGGLE = 0xE6,
        TWENTYFOUR_POINT_FIVE_INCH_MODE = 0xFF,
        LOW_LATENCY = 0x4D,
        GAMING_ASSIST_RESET = 0x06,
        BRIGHTNESS_STABILIZER = 0x4E,
        PICTURE_ADJUSTMENT_RESET = 0x05,
        SCREEN_SAVER = 0xFB,
        PIXEL_SHIFT = 0xFD,
        PIXEL_REFRESH = 0xF0,
        PANEL_REFRESH = 0xF8,
        USB_SOFTWARE_UPDATE = 0xF4,
        OVER_CLOCK = 0xFE,
        INCH24_5_RESOLUTION = 0x51,
        ANTI_VRR_FLICKER = 0x4f
    }

    /// <summary>
    /// Values start at 1, so default(VOLUME_KNOB_DIRECTION), which is zero, is not a named
    /// direction.
    /// </summary>
    [JsonConverter(typeof(CustomEnumConverter<VOLUME_KNOB_DIRECTION>))]
    public enum VOLUME_KNOB_DIRECTION : byte
    {
        CLOCKWISE = 0x01,
        COUNTER_CLOCKWISE = 0x02
    }
}
