/*
 * Declares the numeric codes shared by the monitor and device code: RESULT status codes, Windows
 * display topology flags, the VCP code byte for each monitor setting, and one enum per setting
 * giving the values that setting accepts. The setting enums are uint-based, so their members
 * convert directly into MonitorValueUnion, and most carry a CustomEnumConverter attribute for
 * System.Text.Json. What gets stored and compared is each member's value, not its declaration
 * order.
 */
using PCWidget.Utility;
using System.Text.Json.Serialization;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// Status codes run from 0x00 to 19 with no gaps. The first sixteen are written in hex and the
    /// rest in decimal, so OTA_STATUS, which is 17, is 0x11.
    /// </summary>
    internal enum RESULT
    {
        OK = 0x00,
        INVALID_HCI_FORMAT_HEADER = 0x01,
        INVALID_SRC_ID = 0x02,
        INVALID_DST_ID = 0x03,
        INVALID_EVENT_TYPE = 0x04,
        INVALID_EVENT_ID = 0x05,
        CHECK_SUM_ERROR = 0x06,
        ENUMERATION_ERROR = 0x07,
        TIMEOUT_ERROR = 0x08,
        RX_DEVICE_DISCONECTED = 0x09,
        START_ENUMERATION = 0x0A,
        TX_OTA_MODE = 0x0B,
        RX_OTA_MODE = 0x0C,
        INVALID_PACKET_TYPE = 0x0D,
        INVALID_OP_CODE = 0x0E,
        INVALID_OP_CODE_DATA = 0x0F,
        INVALID_EVENT_DATA = 16,
        OTA_STATUS = 17,
        BLUE_TOOTH_MODE = 18,
        IGNORE_EVENT_ID = 19
    }
}

namespace PCWidget.ViewModel
{
    /// <summary>
    /// Bit-flag values matching the Windows DISPLAYCONFIG_TOPOLOGY_ID constants. Each named
    /// topology is a single bit (1, 2, 4, 8), and FORCE_UINT32 is 0xFFFFFFFF, the largest uint.
    /// </summary>
    public enum DISPLAYCONFIG_TOPOLOGY_ID : uint
    {
        DISPLAYCONFIG_TOPOLOGY_INTERNAL = 0x00000001,
        DISPLAYCONFIG_TOPOLOGY_CLONE = 0x00000002,
        DISPLAYCONFIG_TOPOLOGY_EXTEND = 0x00000004,
        DISPLAYCONFIG_TOPOLOGY_EXTERNAL = 0x00000008,
        DISPLAYCONFIG_TOPOLOGY_FORCE_UINT32 = 0xFFFFFFFF,
    }
}

namespace PCWidget.ViewModel
{
    /// <summary>
    /// One byte per setting. Every value field in MonitorParam has a member here, while
    /// BLACK_SCREEN, SOFTWARE_UPDATE and MODEL_VARIATION have no MonitorParam field. Members are
    /// listed roughly in the order of MonitorParam's sections rather than by value. Several low
    /// codes match standard MCCS codes, such as brightness 0x10, contrast 0x12, input source 0x60
    /// and volume 0x62.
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
        GAMMA = 0x72,
        ASPECT_RATIO = 0x86,
        LOCAL_DIMMING = 0xE9,
        DYNAMIC_CONTRAST = 0xEA,
        COLOR_TEMPERATURE = 0x14,
        COLOR_TEMPERATURE_R = 0x16,
        COLOR_TEMPERATURE_G = 0x18,
        COLOR_TEMPERATURE_B = 0x1A,
        AUDIO_MUTE = 0x8D,
        VOLUME = 0x62,
        VOLUME_HEADPHONE = 0x64,
        KVM_SWITCH1 = 0xF0,
        KVM_SWITCH2 = 0xF8,
        USB_CHARGE = 0xD7,
        DDC_CI = 0xF3,
        ECO_MODE = 0xE7,
        TEXT_MAGNIFICATION = 0xF5,
        TALKBACK = 0xF1,
        FACTORY_RESET = 0x04,
        AUTO_SELECT = 0xEB,
        INPUT_SOURCES = 0x60,
        DP_VERSION_NUMBER = 0xED,
        CONTROL_FOR_HDMI = 0xEC,
        SOFTWARE_VERSION = 0xC9,
        POWER_LED = 0xF2,
        REAR_LIGHTING = 0x66,
        LANGUAGE = 0xCC,
        OSD_TIMEOUT = 0xEF,
        TRANSPARENCY = 0xEE,
        BLACK_SCREEN = 0xFA,
        SOFTWARE_UPDATE = 0xF6,
        MODEL_VARIATION = 0xF7,
        MT9052_VERSION = 0xFB
    }
}

namespace PCWidget.ViewModel
{
    [JsonConverter(typeof(CustomEnumConverter<AUTO_PICTURE_MODE>))]
    public enum AUTO_PICTURE_MODE : uint
    {
        OFF,
        ON
    }
}

namespace PCWidget.ViewModel
{
    /// <summary>
    /// STANDARD to CUSTOM2 run from 0 to 4. UNSELECTED is 0xFFFF, outside that run, and fills both
    /// bytes that a MonitorValueUnion exposes.
    /// </summary>
    [JsonConverter(typeof(CustomEnumConverter<PRESET_MODES>))]
    public enum PRESET_MODES : uint
    {
        STANDARD,
        FPS_GAME,
        CINEMA,
        CUSTOM1,
        CUSTOM2,
        UNSELECTED = 0xFFFF
    }
}

namespace PCWidget.ViewModel
{
    [JsonConverter(typeof(CustomEnumConverter<FRAME_RATE_COUNTER>))]
    public enum FRAME_RATE_COUNTER : uint
    {
        OFF,
        ON
    }
}

namespace PCWidget.ViewModel
{
    [JsonConverter(typeof(CustomEnumConverter<ADAPTIVE_SYNC_VRR>))]
    public enum ADAPTIVE_SYNC_VRR : uint
    {
        OFF,
        ON
    }
}

namespace PCWidget.ViewModel
{
    [JsonConverter(typeof(CustomEnumConverter<RESPONSE_TIME>))]
    public enum RESPONSE_TIME : uint
    {
        STANDARD,
        FAST,
        FASTER
    }
}

namespace PCWidget.ViewModel
{
    /// <summary>
    /// Declared from highest to lowest; the stored number is the level itself, so TWO is 2.
    /// </summary>
    [JsonConverter(typeof(CustomEnumConverter<BLACK_EQUALIZER>))]
    public enum BLACK_EQUALIZER : uint
    {
        THREE = 3,
        TWO = 2,
        ONE = 1,
        ZERO = 0
    }
}

namespace PCWidget.ViewModel
{
    [JsonConverter(typeof(CustomEnumConverter<CROSS_HAIR>))]
    public enum CROSS_HAIR : uint
    {
        OFF,
        CURSOR1,
        CURSOR2,
        CURSOR3,
        CURSOR4,
        CURSOR5,
        CURSOR6,
        CURSOR7,
        CURSOR8
    }
}

namespace PCWidget.ViewModel
{
    /// <summary>
    /// OFF is 0, and the named durations run from 1 to 6 in declaration order.
    /// </summary>
    [JsonConverter(typeof(CustomEnumConverter<TIMER>))]
    public enum TIMER : uint
    {
        OFF,
        TEN_MINUTES = 1,
        TWENTY_MINUTES = 2,
        THIRTY_MINUTES = 3,
        FORTY_MINUTES = 4,
        FIFTY_MINUTES = 5,
        SIXTY_MINUTES = 6
    }
}

namespace PCWidget.ViewModel
{
    /// <summary>
    /// Values descend from TWO_POINT_FOUR (3) to ONE_POINT_EIGHT (0); MonitorParam defaults to
    /// TWO_POINT_TWO, stored as 2.
    /// </summary>
    [JsonConverter(typeof(CustomEnumConverter<GAMMA>))]
    public enum GAMMA : uint
    {
        TWO_POINT_FOUR = 3,
        TWO_POINT_TWO = 2,
        TWO_POINT_ZERO = 1,
        ONE_POINT_EIGHT = 0
    }
}

namespace PCWidget.ViewModel
{
    [JsonConverter(typeof(CustomEnumConverter<LOCAL_DIMMING>))]
    public enum LOCAL_DIMMING : uint
    {
        HIGH = 2,
        LOW = 1,
        OFF = 0
    }
}

namespace PCWidget.ViewModel
{
    [JsonConverter(typeof(CustomEnumConverter<DYNAMIC_CONTRAST>))]
    public enum DYNAMIC_CONTRAST : uint
    {
        OFF,
        ON
    }
}

namespace PCWidget.ViewModel
{
    /// <summary>
    /// Values are not contiguous (2, 3, 10, 11), so they cannot serve as indexes into a list;
    /// MonitorParam starts at NEUTRAL, which is 2.
    /// </summary>
    [JsonConverter(typeof(CustomEnumConverter<COLOR_TEMPERATURE>))]
    public enum COLOR_TEMPERATURE : uint
    {
        NEUTRAL = 2,
        WARM = 3,
        COOL = 10,
        CUSTOM = 11
    }
}

namespace PCWidget.ViewModel
{
    /// <summary>
    /// AUTO_RESIZE is declared first but is 1, while SIXTEEN_BY_NINE holds 0.
    /// </summary>
    [JsonConverter(typeof(CustomEnumConverter<ASPECT_RATIO>))]
    public enum ASPECT_RATIO : uint
    {
        AUTO_RESIZE = 1,
        SIXTEEN_BY_NINE = 0,
        FOUR_BY_THREE = 2,
        ORIGINAL = 3
    }
}

namespace PCWidget.ViewModel
{
    [JsonConverter(typeof(CustomEnumConverter<AUDIO_MUTE>))]
    public enum AUDIO_MUTE : uint
    {
        OFF,
        ON
    }
}

namespace PCWidget.ViewModel
{
    /// <summary>
    /// Starts at 1 with no zero member, so default(KVM_SWITCH) or a stored 0 matches no name.
    /// </summary>
    [JsonConverter(typeof(CustomEnumConverter<KVM_SWITCH>))]
    public enum KVM_SWITCH : uint
    {
        HDMI_1_SYNC = 1,
        HDMI_2_SYNC = 2,
        DP_SYNC = 3,
        USB_C_SYNC = 4,
        SYNC_OFF = 5
    }
}

namespace PCWidget.ViewModel
{
    [JsonConverter(typeof(CustomEnumConverter<USB_CHARGE>))]
    public enum USB_CHARGE : uint
    {
        OFF,
        ON
    }
}

namespace PCWidget.ViewModel
{
    [JsonConverter(typeof(CustomEnumConverter<DDC_CI>))]
    public enum DDC_CI : uint
    {
        OFF,
        ON
    }
}

namespace PCWidget.ViewModel
{
    [JsonConverter(typeof(CustomEnumConverter<ECO_MODE>))]
    public enum ECO_MODE : uint
    {
        OFF,
        ON
    }
}

namespace PCWidget.ViewModel
{
    [JsonConverter(typeof(CustomEnumConverter<TEXT_MAGNIFICATION>))]
    public enum TEXT_MAGNIFICATION : uint
    {
        OFF,
        ON
    }
}

namespace PCWidget.ViewModel
{
    [JsonConverter(typeof(CustomEnumConverter<TALKBACK>))]
    public enum TALKBACK : uint
    {
        OFF,
        ON
    }
}

namespace PCWidget.ViewModel
{
    /// <summary>
    /// A single member with no JsonConverter attribute, unlike the setting enums around it.
    /// </summary>
    public enum FACTORY_RESET : uint
    {
        EXCUTE = 0x01
    }
}

namespace PCWidget.ViewModel
{
    [JsonConverter(typeof(CustomEnumConverter<AUTO_SELECT>))]
    public enum AUTO_SELECT : uint
    {
        OFF,
        ON
    }
}

namespace PCWidget.ViewModel
{
    /// <summary>
    /// Values run from 15 to 18 but are declared out of order: DP is 15, USB_C 16, HDMI1 17 and
    /// HDMI2 18.
    /// </summary>
    [JsonConverter(typeof(CustomEnumConverter<INPUT_SOURCES>))]
    public enum INPUT_SOURCES : uint
    {
        HDMI1 = 17,
        HDMI2 = 18,
        DP = 15,
        USB_C = 16
    }
}

namespace PCWidget.ViewModel
{
    /// <summary>
    /// Only two members, valued 1 and 2; MonitorParam defaults to the one valued 2.
    /// </summary>
    [JsonConverter(typeof(CustomEnumConverter<DP_VERSION_NUMBER>))]
    public enum DP_VERSION_NUMBER : uint
    {
        __1point4 = 0x02,
        __1point2 = 0x01
    }
}

namespace PCWidget.ViewModel
{
    [JsonConverter(typeof(CustomEnumConverter<CONTROL_FOR_HDMI>))]
    public enum CONTROL_FOR_HDMI : uint
    {
        OFF,
        ON
    }
}

namespace PCWidget.ViewModel
{
    [JsonConverter(typeof(CustomEnumConverter<POWER_LED>))]
    public enum POWER_LED : uint
    {
        OFF,
        ON
    }
}

namespace PCWidget.ViewModel
{
    /// <summary>
    /// Fourteen colours, numbered 0 (BLACK) to 13 (WHITE) in declaration order.
    /// </summary>
    [JsonConverter(typeof(CustomEnumConverter<REAR_LIGHTING>))]
    public enum REAR_LIGHTING : uint
    {
        BLACK,
        BLUE_MAGENTA,
        MAGENTA,
        RED_MAGENTA,
        RED,
        ORANGE,
        YELLOW,
        GREEN_YELLOW,
        GREEN,
        GREEN_CYAN,
        CYAN,
        BLUE_CYAN,
        BLUE,
        WHITE
    }
}

namespace PCWidget.ViewModel
{
    /// <summary>
    /// Values are scattered between 1 and 13, plus 30, and are out of order; the default, ENGLISH,
    /// is 2.
    /// </summary>
    [JsonConverter(typeof(CustomEnumConverter<LANGUAGE>))]
    public enum LANGUAGE : uint
    {
        ENGLISH = 2,
        FRENCH = 3,
        SPANISH = 10,
        GERMAN = 4,
        ITALIAN = 5,
        POLISH = 30,
        TURKISH = 12,
        RUSSIAN = 9,
        CHINESE_SIMPLIFIED = 13,
        CHINESE_TRADITIONAL = 1,
        JAPANESE = 6,
        KOREAN = 7
    }
}

namespace PCWidget.ViewModel
{
    /// <summary>
    /// BLACK_SCREEN has a VCP code but no converter attribute and no MonitorParam field.
    /// </summary>
    public enum BLACK_SCREEN : uint
    {
        NORMAL,
        BLACK
    }
}

namespace PCWidget.ViewModel
{
    /// <summary>
    /// Starts at 1 with no zero member; no MonitorParam field holds it, though VCP_CODE has
    /// MODEL_VARIATION.
    /// </summary>
    [JsonConverter(typeof(CustomEnumConverter<MODEL_VARIATION>))]
    public enum MODEL_VARIATION : uint
    {
        UHD = 1,
        QHD = 2,
        FHD = 3
    }
}
