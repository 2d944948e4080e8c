/*
 * Monitor settings are grouped into nested classes, one per VCP code block noted above each, with
 * every value stored as a raw uint. Each nested constructor sets all of its fields to 0, and the
 * outer class creates one instance of every group as a public field, so a new MonitorParam is
 * fully populated and all zero. Nothing here converts or validates values. When a field is read as
 * the similarly named enum, 0 may not be a named member, as with INPUT_SOURCES, KVM_SWITCH,
 * LANGUAGE and COLOR_TEMPERATURE.
 */
namespace PCWidget.ViewModel
{
    public class MonitorParam
    {
        #region 0x00 - 0x0F

        // VCP Code : 0x00
        public class PictureMode
        {
            /// <summary>
            /// Read as PRESET_MODES, the initial 0 in presetModes is STANDARD; only 0xFFFF means
            /// UNSELECTED.
            /// </summary>
            public uint autoPictureMode;
            public uint presetModes;

            #region コンストラクタ

            /// <summary>
            /// Zeroing matches the default a new uint field already has; the other group
            /// constructors follow the same pattern.
            /// </summary>
            public PictureMode()
            {
                autoPictureMode = 0x00000000;
                presetModes = 0x00000000;

                return;
            }
            #endregion
        }

        //VCP Code : 0x01
        public class GamingAssist
        {
            public uint frameRateCounter;
            public uint adaptiveSyncVrr;
            public uint responseTime;

            public uint blackEqualizer;

            /// <summary>
            /// A starting value of 0 reads as OFF in both CROSS_HAIR and TIMER.
            /// </summary>
            public uint crossHair;
            public uint timer;

            #region コンストラクタ

            public GamingAssist()
            {
                frameRateCounter = 0x00000000;
                adaptiveSyncVrr = 0x00000000;
                responseTime = 0x00000000;

                blackEqualizer = 0x00000000;

                crossHair = 0x00000000;
                timer = 0x00000000;

                return;
            }
            #endregion
        }

        // VCP Code : 0x02
        public class PictureAdjustment
        {
            public uint brightness;
            public uint contrast;
            public uint sharpness;
            public uint hue;
            public uint saturation;
            /// <summary>
            /// Read as their enums, gamma 0 is __1point8 and aspectRatio 0 is __16by9, not
            /// AUTO_RESIZE.
            /// </summary>
            public uint gamma;
            public uint aspectRatio;

            public uint localDimmming;
            public uint dynamicContrast;

            /// <summary>
            /// Starts at 0, which no COLOR_TEMPERATURE member uses; NEUTRAL is the lowest at 2.
            /// </summary>
            public uint colorTemperature;
            public uint colorTemperatureR;
            public uint colorTemperatureG;
            public uint colorTemperatureB;

            #region コンストラクタ

            public PictureAdjustment()
            {
                brightness = 0x00000000;
                contrast = 0x00000000;
                sharpness = 0x00000000;
                hue = 0x00000000;
                saturation = 0x00000000;
                gamma = 0x00000000;
                aspectRatio = 0x00000000;

                localDimmming = 0x00000000;
                dynamicContrast = 0x00000000;

                colorTemperature = 0x00000000;
                colorTemperatureR = 0x00000000;
                colorTemperatureG = 0x00000000;
                colorTemperatureB = 0x00000000;

                return;
            }
            #endregion
        }

        // VCP Code : 0x03
        public class Audio
        {
            /// <summary>
            /// A starting value of 0 reads as AUDIO_MUTE.OFF.
            /// </summary>
            public uint mute;
            public uint volume;
            public uint volumeHeadphone;

            #region コンストラクタ

            public Audio()
            {
                mute = 0x00000000;
                volume = 0x00000000;
                volumeHeadphone = 0x00000000;

                return;
            }
            #endregion
        }

        // VCP Code : 0x04
        public class UsbHub
        {
            /// <summary>
            /// KVM_SWITCH values run from 1 to 5, so both switches start outside the named range.
            /// </summary>
            public uint kvmSwitch1;
            public uint kvmSwitch2;
            public uint usbCharge;

            #region コンストラクタ

            public UsbHub()
            {
                kvmSwitch1 = 0x00000000;
                kvmSwitch2 = 0x00000000;
                usbCharge = 0x00000000;

                return;
            }
            #endregion
        }

        // VCP Code : 0x05
        public class Others
        {
            public uint ddcCi;
            public uint ecoMode;
            public uint textMagnification;
            public uint talkback;
            /// <summary>
            /// FACTORY_RESET names only EXCUTE = 1, while this field starts at 0.
            /// </summary>
            public uint factoryRest;

            #region コンストラクタ

            public Others()
            {
                ddcCi = 0x00000000;
                ecoMode = 0x00000000;
                textMagnification = 0x00000000;
                talkback = 0x00000000;
                factoryRest = 0x00000000;

                return;
            }
            #endregion
        }
        #endregion

        #region 0x10 - 0x1F

        // VCP Code : 0x10
        public class InputSources
        {
            public uint autoSelect;
            /// <summary>
            /// Starts at 0, below the INPUT_SOURCES codes 0x0F to 0x12; dpVersionNumber 0 is
            /// likewise unnamed in DP_VERSION_NUMBER.
            /// </summary>
            public uint inputSources;
            public uint dpVersionNumber;
            public uint controlForHdmi;

            #region コンストラクタ

            public InputSources()
            {
                autoSelect = 0x00000000;
                inputSources = 0x00000000;
                dpVersionNumber = 0x00000000;
                controlForHdmi = 0x00000000;

                return;
            }
            #endregion
        }
        #endregion

        #region 0xC0 - 0xCF
        /// <summary>
        /// Two version words with no matching enum; both start at 0.
        /// </summary>
        public class Software
        {
            public uint softwareVersion;
            public uint MT9052Version;

            #region コンストラクタ

            public Software()
            {
                softwareVersion = 0x00000000;
                MT9052Version = 0x00000000;

                return;
            }
            #endregion
        }
        #endregion

        #region 0xE0 - 0xEF
        public class Personalize
        {
            /// <summary>
            /// Both start at 0, which reads as POWER_LED.OFF and REAR_LIGHTING.BLACK.
            /// </summary>
            public uint powerLed;
            public uint rearLighting;

            #region コンストラクタ

            public Personalize()
            {
                powerLed = 0x00000000;
                rearLighting = 0x00000000;

                return;
            }
            #endregion
        }
        #endregion

        #region 0xF0 - 0xFF
        public class Osd
        {
            /// <summary>
            /// language 0 is unnamed in LANGUAGE, whose lowest code is CHINESE_TRADITIONAL = 1.
            /// </summary>
            public uint language;
            public uint osdTimeout;
            public uint transparency;

            #region コンストラクタ

            public Osd()
            {
                language = 0x00000000;
                osdTimeout = 0x00000000;
                transparency = 0x00000000;

                return;
            }
            #endregion
        }
        #endregion

        /// <summary>
        /// Each group is created together with the outer object; these fields are public and
        /// writable, so a caller may swap in another group instance.
        /// </summary>
        public PictureMode pictureMode = new PictureMode();
        public GamingAssist gamingAssist = new GamingAssist();
        public PictureAdjustment pictureAdjustment = new PictureAdjustment();
        public Audio audio = new Audio();
        public UsbHub usbHub = new UsbHub();
        public Others others = new Others();

        public InputSources inputSources = new InputSources();

        public Software software = new Software();

        public Personalize personalize = new Personalize();

        public Osd osd = new Osd();
    }
}
