/*
 * Holds the cached value of every monitor setting as 32-bit numbers with byte-level access.
 * MonitorValueUnion wraps one uint and splits its low 16 bits into HighByte and LowByte.
 * MonitorParam groups one instance per setting into nested section classes, and each field starts
 * from a default enum member or number. The fields are public and mutable, so callers read and
 * overwrite them in place.
 */
using System;
using System.Text.Json.Serialization;
using PCWidget.Utility;
using System.Globalization;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// A uint viewed as two bytes. Enum members enter through their underlying value, so
    /// TIMER.TEN_MINUTES stores 1 and PRESET_MODES.UNSELECTED stores 0xFFFF, which reads as
    /// HighByte 0xFF and LowByte 0xFF.
    /// </summary>
    public sealed class MonitorValueUnion
    {
        private const int bitShift = 8;

        public uint Field;

        // 상위 바이트 읽기
        public byte HighByte
        {
            // Masking before the shift keeps the result within 0 to 255, so Convert.ToByte cannot
            // overflow; Field 0x1234 reads as 0x12.
            get { return Convert.ToByte((Field & 0xFF00) >> bitShift, CultureInfo.InvariantCulture); }
            // Rebuilds Field from the new high byte and the current low byte, so any bits above
            // the low 16 are dropped: Field 0x12345 with HighByte set to 0x01 becomes 0x145.
            set { Field = Convert.ToUInt32((value << bitShift) + LowByte, CultureInfo.InvariantCulture); }
        }

        // 하위 바이트 읽기
        public byte LowByte
        {
            get { return Convert.ToByte(Field & 0xFF, CultureInfo.InvariantCulture); }
            // Keeps the current high byte and replaces the low one. Like the HighByte setter, it
            // clears any bits above bit 15, so Field 0x10203 with LowByte set to 0x04 becomes
            // 0x204.
            set { Field = Convert.ToUInt32((HighByte << bitShift) + value, CultureInfo.InvariantCulture); }
        }

        private MonitorValueUnion() { }
        public MonitorValueUnion(uint val) : this()
        {
            Field = val;
        }

        /// <summary>
        /// Takes the enum's numeric value, not its name, so INPUT_SOURCES.HDMI1 becomes 17.
        /// </summary>
        public MonitorValueUnion(Enum enumValue) : this(Convert.ToUInt32(enumValue, CultureInfo.InvariantCulture)) { }

        public override string ToString()
        {
            // Prints the whole 32-bit number in invariant culture, so 0xFFFF prints as 65535.
            return Field.ToString(CultureInfo.InvariantCulture);
        }

    }

    /// <summary>
    /// Current monitor state with one field per section; the constructor allocates every section,
    /// so none is null on a new instance.
    /// </summary>
    public class MonitorParam
    {
        public PictureMode pictureMode;
        public GamingAssist gamingAssist;
        public PictureAdjustment pictureAdjustment;
        public Audio audio;
        public UsbHub usbHub;
        public Others others;
        public InputSources inputSources;
        public Software software;
        public Personalize personalize;
        public Osd osd;

        public MonitorParam()
        {
            pictureMode = new PictureMode();
            gamingAssist = new GamingAssist();
            pictureAdjustment = new PictureAdjustment();
            audio = new Audio();
            usbHub = new UsbHub();
            others = new Others();
            inputSources = new InputSources();
            software = new Software();
            personalize = new Personalize();
            osd = new Osd();
        }

        public class PictureMode
        {
            public MonitorValueUnion autoPictureMode = new MonitorValueUnion(AUTO_PICTURE_MODE.OFF);
            public MonitorValueUnion presetModes = new MonitorValueUnion(PRESET_MODES.STANDARD);
        }

        public class GamingAssist
        {
            public MonitorValueUnion frameRateCounter = new MonitorValueUnion(FRAME_RATE_COUNTER.ON);
            public MonitorValueUnion adaptiveSyncVrr = new MonitorValueUnion(ADAPTIVE_SYNC_VRR.ON);
            public MonitorValueUnion responseTime = new MonitorValueUnion(RESPONSE_TIME.FAST);
            public MonitorValueUnion blackEqualizer = new MonitorValueUnion(BLACK_EQUALIZER.TWO);
            public MonitorValueUnion crossHair = new MonitorValueUnion(CROSS_HAIR.CURSOR1);
            public MonitorValueUnion timer = new MonitorValueUnion(TIMER.TEN_MINUTES);
        }

        public class PictureAdjustment
        {
            /// <summary>
            /// These numeric settings start at 50 and store the number itself, not an enum value.
            /// </summary>
            public MonitorValueUnion brightness = new MonitorValueUnion(50);
            public MonitorValueUnion contrast = new MonitorValueUnion(50);
            public MonitorValueUnion sharpness = new MonitorValueUnion(50);
            public MonitorValueUnion hue = new MonitorValueUnion(50);
            public MonitorValueUnion saturation = new MonitorValueUnion(50);
            public MonitorValueUnion gamma = new MonitorValueUnion(GAMMA.TWO_POINT_TWO);
            public MonitorValueUnion aspectRatio = new MonitorValueUnion(ASPECT_RATIO.AUTO_RESIZE);
            public MonitorValueUnion localDimmming = new MonitorValueUnion(LOCAL_DIMMING.LOW);
            public MonitorValueUnion dynamicContrast = new MonitorValueUnion(DYNAMIC_CONTRAST.OFF);
            public MonitorValueUnion colorTemperature = new MonitorValueUnion(COLOR_TEMPERATURE.NEUTRAL);
            public MonitorValueUnion colorTemperatureR = new MonitorValueUnion(50);
            public MonitorValueUnion colorTemperatureG = new MonitorValueUnion(50);
            public MonitorValueUnion colorTemperatureB = new MonitorValueUnion(50);
        }

        public class Audio
        {
            public MonitorValueUnion mute = new MonitorValueUnion(AUDIO_MUTE.OFF);
            /// <summary>
            /// Both volumes start at 38, stored as the number itself.
            /// </summary>
            public MonitorValueUnion volume = new MonitorValueUnion(38);
            public MonitorValueUnion volumeHeadphone = new MonitorValueUnion(38);
        }

        public class UsbHub
        {
            public MonitorValueUnion kvmSwitch1 = new MonitorValueUnion(KVM_SWITCH.HDMI_1_SYNC);
            public MonitorValueUnion kvmSwitch2 = new MonitorValueUnion(KVM_SWITCH.HDMI_1_SYNC);
            public MonitorValueUnion usbCharge = new MonitorValueUnion(USB_CHARGE.ON);
        }

        public class Others
        {
            public MonitorValueUnion ddcCi = new MonitorValueUnion(DDC_CI.ON);
            public MonitorValueUnion ecoMode = new MonitorValueUnion(ECO_MODE.ON);
            public MonitorValueUnion textMagnification = new MonitorValueUnion(TEXT_MAGNIFICATION.ON);
            public MonitorValueUnion talkback = new MonitorValueUnion(TALKBACK.ON);
            /// <summary>
            /// FACTORY_RESET has only EXCUTE, valued 1, so this field can hold no other named
            /// value.
            /// </summary>
            public MonitorValueUnion factoryRest = new MonitorValueUnion(FACTORY_RESET.EXCUTE);
        }

        public class InputSources
        {
            public MonitorValueUnion autoSelect = new MonitorValueUnion(AUTO_SELECT.OFF);
            public MonitorValueUnion inputSources = new MonitorValueUnion(INPUT_SOURCES.HDMI1);
            public MonitorValueUnion dpVersionNumber = new MonitorValueUnion(DP_VERSION_NUMBER.__1point4);
            public MonitorValueUnion controlForHdmi = new MonitorValueUnion(CONTROL_FOR_HDMI.OFF);
        }

        public class Software
        {
            /// <summary>
            /// Both statuses start as NOT_AVAILABLE, the zero member, because they are not
            /// initialized here; the version fields below start at 0.
            /// </summary>
            public UpdateAvailableStatus softwareUpdateStatus;
            public UpdateAvailableStatus MT9052UpdateStatus;
            public MonitorValueUnion softwareVersion = new MonitorValueUnion(0);
            public MonitorValueUnion MT9052Version = new MonitorValueUnion(0);
        }

        public class Personalize
        {
            public MonitorValueUnion powerLed = new MonitorValueUnion(POWER_LED.OFF);
            public MonitorValueUnion rearLighting = new MonitorValueUnion(REAR_LIGHTING.BLACK);
        }

        public class Osd
        {
            public MonitorValueUnion language = new MonitorValueUnion(LANGUAGE.ENGLISH);
            public MonitorValueUnion osdTimeout = new MonitorValueUnion(5);
            public MonitorValueUnion transparency = new MonitorValueUnion(0);
        }

        public enum UpdateAvailableStatus
        {
            NOT_AVAILABLE,
            NEWER_AVAILABLE
        }
    }
}
