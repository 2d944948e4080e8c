using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PCWidget.Communication {
    internal static partial class MonitorDeviceConfig {
        /// <summary>
        /// Runs once, before the class is first used. Any throw here fails the type initialiser,
        /// and every later use of the class then throws TypeInitializationException. Examples are a
        /// duplicate key in one of the dictionary initialisers, or a code that does not fit in a
        /// byte.
        /// </summary>
        static MonitorDeviceConfig () {
            // Maps each setting name used in the capability tables below to its VCP code byte.
            // Keys match case-sensitively and must be unique. A code may sit under more than one
            // name: AUTO_SELECT and AUTO_INPUT_SWITCH both give VCP_CODE.AUTO_SELECT, so this map
            // cannot be turned round into a code-to-name lookup. Convert.ToByte throws
            // OverflowException for an enum value outside 0 to 255.
            Dictionary<string, byte> tmpReadOnlyDic = new Dictionary<string, byte>()
            {

                { "AUTO_PICTURE_MODE", System.Convert.ToByte(VCP_CODE.AUTO_PICTURE_MODE) },
                { "PRESET_MODES", System.Convert.ToByte(VCP_CODE.PRESET_MODES) },
                { "FRAME_RATE_COUNTER", System.Convert.ToByte(VCP_CODE.FRAME_RATE_COUNTER) },
                { "ADAPTIVE_SYNC_VRR", System.Convert.ToByte(VCP_CODE.ADAPTIVE_SYNC_VRR)},
                { "RESPONSE_TIME", System.Convert.ToByte(VCP_CODE.RESPONSE_TIME) },
                { "BLACK_EQUALIZER", System.Convert.ToByte(VCP_CODE.BLACK_EQUALIZER) },
                { "CROSS_HAIR", System.Convert.ToByte(VCP_CODE.CROSS_HAIR) },
                { "TIMER", System.Convert.ToByte(VCP_CODE.TIMER) },
                { "BRIGHTNESS", System.Convert.ToByte(VCP_CODE.BRIGHTNESS) },
                { "CONTRAST",System.Convert.ToByte(VCP_CODE.CONTRAST) },
                { "SHARPNESS", System.Convert.ToByte(VCP_CODE.SHARPNESS) },
                { "HUE", System.Convert.ToByte(VCP_CODE.HUE) },
                { "SATURATION", System.Convert.ToByte(VCP_CODE.SATURATION) },
                { "SATURATION_RED", System.Convert.ToByte(VCP_CODE.SATURATION_RED) },
                { "SATURATION_GREEN", System.Convert.ToByte(VCP_CODE.SATURATION_GREEN) },
                { "SATURATION_BLUE", System.Convert.ToByte(VCP_CODE.SATURATION_BLUE) },
                { "SATURATION_CYAN", System.Convert.ToByte(VCP_CODE.SATURATION_CYAN) },
                { "SATURATION_YELLOW", System.Convert.ToByte(VCP_CODE.SATURATION_YELLOW) },
                { "SATURATION_MAGENTA", System.Convert.ToByte(VCP_CODE.SATURATION_MAGENTA) },
                { "GAMMA", System.Convert.ToByte(VCP_CODE.GAMMA) },
                { "ASPECT_RATIO", System.Convert.ToByte(VCP_CODE.ASPECT_RATIO) },
                { "LOCAL_DIMMING",System.Convert.ToByte(VCP_CODE.LOCAL_DIMMING) },
                { "DYNAMIC_CONTRAST", System.Convert.ToByte(VCP_CODE.SATURATION_MODE) },
                { "COLOR_TEMPERATURE", System.Convert.ToByte(VCP_CODE.COLOR_TEMPERATURE) },
                { "COLOR_TEMPERATURE_R", System.Convert.ToByte(VCP_CODE.COLOR_TEMPERATURE_R) },
                { "COLOR_TEMPERATURE_G", System.Convert.ToByte(VCP_CODE.COLOR_TEMPERATURE_G) },
                { "COLOR_TEMPERATURE_B", System.Convert.ToByte(VCP_CODE.COLOR_TEMPERATURE_B) },
                { "AUDIO_MUTE", System.Convert.ToByte(VCP_CODE.AUDIO_MUTE) },
                { "VOLUME_SPEAKER", System.Convert.ToByte(VCP_CODE.VOLUME_SPEAKER) },
                { "VOLUME_HEADPHONE", System.Convert.ToByte(VCP_CODE.VOLUME_HEADPHONE) },
                { "KVM_SWITCH1", System.Convert.ToByte(VCP_CODE.KVM_SWITCH1)},
                { "KVM_SWITCH2", System.Convert.ToByte(VCP_CODE.KVM_SWITCH2) },
                { "USB_CHARGE", System.Convert.ToByte(VCP_CODE.USB_CHARGE) },
                { "DDC_CI", System.Convert.ToByte(VCP_CODE.DDC_CI) },
                { "POWER_SAVING", System.Convert.ToByte(VCP_CODE.POWER_SAVING) },
                { "TEXT_MAGNIFICATION", System.Convert.ToByte(VCP_CODE.TEXT_MAGNIFICATION) },
                { "SCREEN_READER", System.Convert.ToByte(VCP_CODE.SCREEN_READER) },
                { "FACTORY_RESET", System.Convert.ToByte(VCP_CODE.FACTORY_RESET) },
                { "AUTO_SELECT", System.Convert.ToByte(VCP_CODE.AUTO_SELECT) },
                { "AUTO_INPUT_SWITCH", System.Convert.ToByte(VCP_CODE.AUTO_SELECT) },
                { "INPUT_SOURCES", System.Convert.ToByte(VCP_CODE.INPUT_SOURCES) },
                { "DP_VERSION_NUMBER", System.Convert.ToByte(VCP_CODE.DP_VERSION_NUMBER) },
                { "CONTROL_FOR_HDMI", System.Convert.ToByte(VCP_CODE.CONTROL_FOR_HDMI) },
                { "SOFTWARE_VERSION", System.Convert.ToByte(VCP_CODE.SOFTWARE_VERSION) },
                { "POWER_LED", System.Convert.ToByte(VCP_CODE.POWER_LED) },
                { "REAR_LIGHTING", System.Convert.ToByte(VCP_CODE.REAR_LIGHTING) },
                { "LANGUAGE", System.Convert.ToByte(VCP_CODE.LANGUAGE) },
                { "OSD_TIMEOUT", System.Convert.ToByte(VCP_CODE.OSD_TIMEOUT) },
                { "TRANSPARENCY", System.Convert.ToByte(VCP_CODE.TRANSPARENCY) },
                { "SOFTWARE_UPDATE", System.Convert.ToByte(VCP_CODE.SOFTWARE_UPDATE) },
                { "MT9052_VERSION", System.Convert.ToByte(VCP_CODE.MT9052_VERSION) },
                { "MOTION_BLUR_REDUCTION_EFFECT", System.Convert.ToByte(VCP_CODE.MOTION_BLUR_REDUCTION_EFFECT) },
                { "MOTION_BLUR_REDUCTION_LATENCY", System.Convert.ToByte(VCP_CODE.MOTION_BLUR_REDUCTION_LATENCY) },
                { "MOTION_BLUR_REDUCTION_TOGGLE", System.Convert.ToByte(VCP_CODE.MOTION_BLUR_REDUCTION_TOGGLE) },
                { "TWENTYFOUR_POINT_FIVE_INCH_MODE", System.Convert.ToByte(VCP_CODE.TWENTYFOUR_POINT_FIVE_INCH_MODE) },
                { "LOW_LATENCY", System.Convert.ToByte(VCP_CODE.LOW_LATENCY) },
                { "GAMING_ASSIST_RESET", System.Convert.ToByte(VCP_CODE.GAMING_ASSIST_RESET) },
                { "BRIGHTNESS_STABILIZER", System.Convert.ToByte(VCP_CODE.BRIGHTNESS_STABILIZER) },
                { "PICTURE_ADJUSTMENT_RESET", System.Convert.ToByte(VCP_CODE.PICTURE_ADJUSTMENT_RESET) },
                { "SCREEN_SAVER",System.Convert.ToByte(VCP_CODE.MT9052_VERSION)},
                { "PIXEL_SHIFT",    System.Convert.ToByte(VCP_CODE.PIXEL_SHIFT) },
                { "PIXEL_REFRESH",    System.Convert.ToByte(VCP_CODE.KVM_SWITCH1) },
                { "PANEL_REFRESH",    System.Convert.ToByte(VCP_CODE.KVM_SWITCH2) },
                { "USB_SOFTWARE_UPDATE",    System.Convert.ToByte(VCP_CODE.USB_SOFTWARE_UPDATE) },
                { "OVER_CLOCK",    System.Convert.ToByte(VCP_CODE.OVER_CLOCK) },
                { "INCH24_5_RESOLUTION",    System.Convert.ToByte(VCP_CODE.INCH24_5_RESOLUTION) },
                { "ANTI_VRR_FLICKER",    System.Convert.ToByte(VCP_CODE.ANTI_VRR_FLICKER) },

            };
            // Readers get a read-only view. It wraps tmpReadOnlyDic without copying, and that
            // local is not kept past this constructor.
            VcpCodes = new ReadOnlyDictionary<string, byte>(tmpReadOnlyDic);

            // Display text of each preset, keyed first by preset byte and then by model. The same
            // preset can read differently per model: FPS_GAME is "FPS_GAME" on SDM_U27M90 but
            // "FPS_PRO" on SDM_27Q10S, CUSTOM1 is "GAME" on four models, and DISPLAY_HDR is
            // "STANDARD_HDR" only on SDM_27Q102. Inner dictionaries list only the models that
            // offer the preset. For example, SDM_27U9M2 has no FPS_GAME entry, so a lookup needs
            // TryGetValue or ContainsKey rather than the indexer. Every preset a model's
            // PRESET_MODES entry lists below has a text here for that model; a preset added to a
            // table needs its text here too. SDM_27Q10S and SDM_27Q10L always carry the same text.
            presetModeTextForProfile = new Dictionary<byte, Dictionary<CAPABILITY_STRING_MODEL, string>>()
            {
                {System.Convert.ToByte(PRESET_MODES.STANDARD), new Dictionary<CAPABILITY_STRING_MODEL, string>(){
                    {CAPABILITY_STRING_MODEL.SDM_U27M90, "STANDARD"},
                    {CAPABILITY_STRING_MODEL.SDM_F27M30, "STANDARD"},
                    {CAPABILITY_STRING_MODEL.SDM_27U9M2, "STANDARD"},
                    {CAPABILITY_STRING_MODEL.SDM_27Q10S, "STANDARD"},
                    {CAPABILITY_STRING_MODEL.SDM_27Q10L, "STANDARD"},
                    {CAPABILITY_STRING_MODEL.SDM_27Q102, "STANDARD"},
                }},
                {System.Convert.ToByte(PRESET_MODES.FPS_GAME), new Dictionary<CAPABILITY_STRING_MODEL, string>(){
                    {CAPABILITY_STRING_MODEL.SDM_U27M90, "FPS_GAME"},
                    {CAPABILITY_STRING_MODEL.SDM_F27M30, "FPS_GAME"},
                    {CAPABILITY_STRING_MODEL.SDM_27Q10S, "FPS_PRO"},
                    {CAPABILITY_STRING_MODEL.SDM_27Q10L, "FPS_PRO"},
                    {CAPABILITY_STRING_MODEL.SDM_27Q102, "FPS_PRO"},
                }},
                {System.Convert.ToByte(PRESET_MODES.CINEMA), new Dictionary<CAPABILITY_STRING_MODEL, string>(){
                    {CAPABILITY_STRING_MODEL.SDM_U27M90, "CINEMA"},
                    {CAPABILITY_STRING_MODEL.SDM_F27M30, "CINEMA"},
                    {CAPABILITY_STRING_MODEL.SDM_27U9M2, "CINEMA"},
                    {CAPABILITY_STRING_MODEL.SDM_27Q10S, "CINEMA"},
                    {CAPABILITY_STRING_MODEL.SDM_27Q10L, "CINEMA"},
                    {CAPABILITY_STRING_MODEL.SDM_27Q102, "CINEMA"},
                }},
                {System.Convert.ToByte(PRESET_MODES.CUSTOM1), new Dictionary<CAPABILITY_STRING_MODEL, string>(){
                    {CAPABILITY_STRING_MODEL.SDM_U27M90, "CUSTOM1"},
                    {CAPABILITY_STRING_MODEL.SDM_F27M30, "CUSTOM1"},
                    {CAPABILITY_STRING_MODEL.SDM_27U9M2, "GAME"},
                    {CAPABILITY_STRING_MODEL.SDM_27Q10S, "GAME"},
                    {CAPABILITY_STRING_MODEL.SDM_27Q10L, "GAME"},
                    {CAPABILITY_STRING_MODEL.SDM_27Q102, "GAME"},
                }},
                {System.Convert.ToByte(PRESET_MODES.CUSTOM2), new Dictionary<CAPABILITY_STRING_MODEL, string>(){
                    {CAPABILITY_STRING_MODEL.SDM_U27M90, "CUSTOM2"},
                    {CAPABILITY_STRING_MODEL.SDM_F27M30, "CUSTOM2"},
                }},
                {System.Convert.ToByte(PRESET_MODES.MOBA_RTS), new Dictionary<CAPABILITY_STRING_MODEL, string>(){
                    {CAPABILITY_STRING_MODEL.SDM_27U9M2, "MOBA_RTS"},
                    {CAPABILITY_STRING_MODEL.SDM_27Q10S, "MOBA_RTS"},
                    {CAPABILITY_STRING_MODEL.SDM_27Q10L, "MOBA_RTS"},
                    {CAPABILITY_STRING_MODEL.SDM_27Q102, "MOBA_RTS"},
                }},
                {System.Convert.ToByte(PRESET_MODES.FPS_PLUS), new Dictionary<CAPABILITY_STRING_MODEL, string>(){
                    {CAPABILITY_STRING_MODEL.SDM_27U9M2, "FPS"},
                    {CAPABILITY_STRING_MODEL.SDM_27Q10S, "FPS_PRO_PLUS"},
                    {CAPABILITY_STRING_MODEL.SDM_27Q10L, "FPS_PRO_PLUS"},
                    {CAPABILITY_STRING_MODEL.SDM_27Q102, "FPS_PRO_PLUS"},
                }},
                {System.Convert.ToByte(PRESET_MODES.RPG), new Dictionary<CAPABILITY_STRING_MODEL, string>()
                {
                    {CAPABILITY_STRING_MODEL.SDM_27U9M2, "RPG"},
                }},
                {System.Convert.ToByte(PRESET_MODES.SRGB), new Dictionary<CAPABILITY_STRING_MODEL, string>()
                {
                    {CAPABILITY_STRING_MODEL.SDM_27U9M2, "SRGB"},
                    {CAPABILITY_STRING_MODEL.SDM_27Q10S, "SRGB"},
                    {CAPABILITY_STRING_MODEL.SDM_27Q10L, "SRGB"},
                    {CAPABILITY_STRING_MODEL.SDM_27Q102, "SRGB"},
                }},
                {System.Convert.ToByte(PRESET_MODES.CUSTOM3), new Dictionary<CAPABILITY_STRING_MODEL, string>()
                {
                    {CAPABILITY_STRING_MODEL.SDM_27Q102, "CUSTOM"},
                }},
                {System.Convert.ToByte(PRESET_MODES.CINEMA_HDR), new Dictionary<CAPABILITY_STRING_MODEL, string>()
                {
                    {CAPABILITY_STRING_MODEL.SDM_27U9M2, "CINEMA_HDR"},
                    {CAPABILITY_STRING_MODEL.SDM_27Q10S, "CINEMA_HDR"},
                    {CAPABILITY_STRING_MODEL.SDM_27Q10L, "CINEMA_HDR"},
                    {CAPABILITY_STRING_MODEL.SDM_27Q102, "CINEMA_HDR"},
                }},
                {System.Convert.ToByte(PRESET_MODES.GAME_HDR), new Dictionary<CAPABILITY_STRING_MODEL, string>()
                {
                    {CAPABILITY_STRING_MODEL.SDM_27U9M2, "GAME_HDR"},
                    {CAPABILITY_STRING_MODEL.SDM_27Q10S, "GAME_HDR"},
                    {CAPABILITY_STRING_MODEL.SDM_27Q10L, "GAME_HDR"},
                    {CAPABILITY_STRING_MODEL.SDM_27Q102, "GAME_HDR"},
                }},
                {System.Convert.ToByte(PRESET_MODES.DISPLAY_HDR), new Dictionary<CAPABILITY_STRING_MODEL, string>()
                {
                    {CAPABILITY_STRING_MODEL.SDM_27U9M2, "DISPLAY_HDR"},
                    {CAPABILITY_STRING_MODEL.SDM_27Q10S, "DISPLAY_HDR"},
                    {CAPABILITY_STRING_MODEL.SDM_27Q10L, "DISPLAY_HDR"},
                    {CAPABILITY_STRING_MODEL.SDM_27Q102, "STANDARD_HDR"},
                }},
                {System.Convert.ToByte(PRESET_MODES.RPG_HDR), new Dictionary<CAPABILITY_STRING_MODEL, string>()
                {
                    {CAPABILITY_STRING_MODEL.SDM_27U9M2, "RPG_HDR"},
                    {CAPABILITY_STRING_MODEL.SDM_27Q10S, "RPG_HDR"},
                    {CAPABILITY_STRING_MODEL.SDM_27Q10L, "RPG_HDR"},
                    {CAPABILITY_STRING_MODEL.SDM_27Q102, "RPG_HDR"},
                }},
                {System.Convert.ToByte(PRESET_MODES.CUSTOM_HDR), new Dictionary<CAPABILITY_STRING_MODEL, string>()
                {
                    {CAPABILITY_STRING_MODEL.SDM_27Q102, "CUSTOM_HDR"},
                }},
            };

// Capabilities of SDM_U27M90. Each VCPInfo gives a VcpCodes name, the commands it accepts, and
// either a list of enum values or three numbers. Every name used in these tables is a VcpCodes
// key; keep it so when adding one. SOFTWARE_UPDATE appears twice: a GET-only entry with the status
// values and a SET-only entry with the target values. A lookup by name alone therefore finds two
// entries, and the command decides which one applies. Entries such as FACTORY_RESET are SET-only
// with a single EXCUTE value. MT9052_VERSION and SOFTWARE_VERSION are GET-only. BLACK_EQUALIZER is
// an enum list here and on SDM_F27M30 but three numbers (0, 10, 10) on the other models, so code
// reading it must handle both forms.
VCPInfo[] capabilityStringSDM_U27M90Info = {
            new VCPInfo( "ADAPTIVE_SYNC_VRR", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo( new List<Enum>{
                ADAPTIVE_SYNC_VRR.OFF,
                ADAPTIVE_SYNC_VRR.ON,
            })),
            new VCPInfo( "ASPECT_RATIO", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo( new List<Enum>{
                ASPECT_RATIO.SIXTEEN_BY_NINE,
                ASPECT_RATIO.AUTO_RESIZE,
                ASPECT_RATIO.FOUR_BY_THREE,
                ASPECT_RATIO.ORIGINAL
            })),
            new VCPInfo("AUDIO_MUTE", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                AUDIO_MUTE.OFF,
                AUDIO_MUTE.ON
            })),
            new VCPInfo("AUTO_PICTURE_MODE", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                AUTO_PICTURE_MODE.OFF,
                AUTO_PICTURE_MODE.ON
            })),
            new VCPInfo("AUTO_SELECT", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                AUTO_SELECT.OFF,
                AUTO_SELECT.ON
            })),
            new VCPInfo("BLACK_EQUALIZER", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                BLACK_EQUALIZER.ZERO,
                BLACK_EQUALIZER.ONE,
                BLACK_EQUALIZER.TWO,
                BLACK_EQUALIZER.THREE
            })),
            new VCPInfo("BRIGHTNESS", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 1)),
            new VCPInfo("COLOR_TEMPERATURE", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo( new List<Enum> {
                COLOR_TEMPERATURE.NEUTRAL,
                COLOR_TEMPERATURE.WARM,
                COLOR_TEMPERATURE.COOL,
                COLOR_TEMPERATURE.CUSTOM,
            })),
            new VCPInfo("COLOR_TEMPERATURE_B", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 1)),
            new VCPInfo("COLOR_TEMPERATURE_G", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 1)),
            new VCPInfo("COLOR_TEMPERATURE_R", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 1)),
            new VCPInfo("CONTRAST", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 1)),
            new VCPInfo("CONTROL_FOR_HDMI", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum> {
                CONTROL_FOR_HDMI.OFF,
                CONTROL_FOR_HDMI.ON,
            })),
            new VCPInfo("CROSS_HAIR", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo( new List<Enum> {
                CROSS_HAIR.OFF,
                CROSS_HAIR.CURSOR1,
                CROSS_HAIR.CURSOR2,
                CROSS_HAIR.CURSOR3,
                CROSS_HAIR.CURSOR4,
                CROSS_HAIR.CURSOR5,
                CROSS_HAIR.CURSOR6,
                CROSS_HAIR.CURSOR7,
                CROSS_HAIR.CURSOR8,
            })),
            new VCPInfo("DDC_CI", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum> {
                DDC_CI.OFF,
                DDC_CI.ON,
            })),
            new VCPInfo("DP_VERSION_NUMBER", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum> {
                DP_VERSION_NUMBER.__1point2,
                DP_VERSION_NUMBER.__1point4,
            })),
            new VCPInfo("POWER_SAVING", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum> {
                POWER_SAVING.OFF,
                POWER_SAVING.ON
            })),
            new VCPInfo("FACTORY_RESET", new List<MccsCommandType>{MccsCommandType.SET}, new SupportedParamInfo(new List<Enum> {
                FACTORY_RESET.EXCUTE,
            })),
            new VCPInfo("FRAME_RATE_COUNTER", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum> {
                FRAME_RATE_COUNTER.OFF,
                FRAME_RATE_COUNTER.ON
            })),
            new VCPInfo("GAMMA", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum> {
                GAMMA.ONE_POINT_EIGHT,
                GAMMA.TWO_POINT_ZERO,
                GAMMA.TWO_POINT_TWO,
                GAMMA.TWO_POINT_FOUR
            })),
            new VCPInfo("HUE", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 1)),
            new VCPInfo("INPUT_SOURCES", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                INPUT_SOURCES.HDMI1,
                INPUT_SOURCES.HDMI2,
                INPUT_SOURCES.DP,
                INPUT_SOURCES.USB_C,
            })),
            new VCPInfo("KVM_SWITCH1", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                KVM_SWITCH.HDMI_1_SYNC,
                KVM_SWITCH.HDMI_2_SYNC,
                KVM_SWITCH.DP_SYNC,
                KVM_SWITCH.USB_C_SYNC,
                KVM_SWITCH.SYNC_OFF,
            })),
            new VCPInfo("KVM_SWITCH2", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                KVM_SWITCH.HDMI_1_SYNC,
                KVM_SWITCH.HDMI_2_SYNC,
                KVM_SWITCH.DP_SYNC,
                KVM_SWITCH.USB_C_SYNC,
                KVM_SWITCH.SYNC_OFF
            })),
            new VCPInfo("LANGUAGE", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                LANGUAGE.ENGLISH,
                LANGUAGE.FRENCH,
                LANGUAGE.SPANISH,
                LANGUAGE.GERMAN,
                LANGUAGE.ITALIAN,
                LANGUAGE.POLISH,
                LANGUAGE.TURKISH,
                LANGUAGE.RUSSIAN,
                LANGUAGE.CHINESE_SIMPLIFIED,
                LANGUAGE.CHINESE_TRADITIONAL,
                LANGUAGE.JAPANESE,
                LANGUAGE.KOREAN
            })),
            new VCPInfo("LOCAL_DIMMING", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                LOCAL_DIMMING.OFF,
                LOCAL_DIMMING.LOW,
                LOCAL_DIMMING.HIGH
            })),
            new VCPInfo("MT9052_VERSION", new List<MccsCommandType>{ MccsCommandType.GET }, new SupportedParamInfo(0, 255, 1)),
            new VCPInfo("OSD_TIMEOUT", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(5, 100, 1)),
            new VCPInfo("POWER_LED", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                POWER_LED.OFF,
                POWER_LED.ON
            })),
            new VCPInfo("PRESET_MODES", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{ 
                PRESET_MODES.STANDARD,
                PRESET_MODES.FPS_GAME,
                PRESET_MODES.CINEMA,
                PRESET_MODES.CUSTOM1,
                PRESET_MODES.CUSTOM2
            })),
            new VCPInfo("REAR_LIGHTING", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{ 
                REAR_LIGHTING.BLACK,
                REAR_LIGHTING.BLUE_MAGENTA,
                REAR_LIGHTING.MAGENTA,
                REAR_LIGHTING.RED_MAGENTA,
                REAR_LIGHTING.RED,
                REAR_LIGHTING.ORANGE,
                REAR_LIGHTING.YELLOW,
                REAR_LIGHTING.GREEN_YELLOW,
                REAR_LIGHTING.GREEN,
                REAR_LIGHTING.GREEN_CYAN,
                REAR_LIGHTING.CYAN,
                REAR_LIGHTING.BLUE_CYAN,
                REAR_LIGHTING.BLUE,
                REAR_LIGHTING.WHITE
            })),
            new VCPInfo("RESPONSE_TIME", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                RESPONSE_TIME.STANDARD,
                RESPONSE_TIME.FAST,
                RESPONSE_TIME.FASTER
            })),
            new VCPInfo("SATURATION", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 1)),
            new VCPInfo("SHARPNESS", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 10)),
            new VCPInfo("SOFTWARE_VERSION", new List<MccsCommandType>{ MccsCommandType.GET }, new SupportedParamInfo(0, 255, 1)),
            new VCPInfo("SOFTWARE_UPDATE", new List<MccsCommandType>{ MccsCommandType.GET }, new SupportedParamInfo(new List<Enum>{
                SOFTWARE_UPDATE_STATUS.NOT_READY,
                SOFTWARE_UPDATE_STATUS.READY
            })),
            new VCPInfo("SOFTWARE_UPDATE", new List<MccsCommandType>{ MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                SOFTWARE_UPDATE_TARGET.MAIN_SOC,
                SOFTWARE_UPDATE_TARGET.MT9052,
                SOFTWARE_UPDATE_TARGET.USB_HUB
            })),
            new VCPInfo("SCREEN_READER", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                SCREEN_READER.OFF,
                SCREEN_READER.ON,
            })),
            new VCPInfo("TEXT_MAGNIFICATION", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                TEXT_MAGNIFICATION.OFF,
                TEXT_MAGNIFICATION.ON
            })),
            new VCPInfo("TIMER", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                TIMER.OFF,
                TIMER.TEN_MINUTES,
                TIMER.TWENTY_MINUTES,
                TIMER.THIRTY_MINUTES,
                TIMER.FORTY_MINUTES,
                TIMER.FIFTY_MINUTES,
                TIMER.SIXTY_MINUTES
            })),
            new VCPInfo("TRANSPARENCY", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 20)),
            new VCPInfo("USB_CHARGE", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum> { USB_CHARGE.OFF, USB_CHARGE.ON })),
            new VCPInfo("VOLUME_SPEAKER", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 1)),
            new VCPInfo("VOLUME_HEADPHONE", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 1)),
        };
// Capabilities of SDM_F27M30. This is the SDM_U27M90 table without LOCAL_DIMMING and
// REAR_LIGHTING, plus DYNAMIC_CONTRAST. Both models share the four-value GAMMA list, the USB_C
// input, the 4:3 aspect ratio, the KVM switches, USB_CHARGE and the split SOFTWARE_UPDATE pair.
VCPInfo[] capabilityStringSDM_F27M30Info = {
            new VCPInfo( "ADAPTIVE_SYNC_VRR", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo( new List<Enum>{
                ADAPTIVE_SYNC_VRR.OFF,
                ADAPTIVE_SYNC_VRR.ON,
            })),
            new VCPInfo( "ASPECT_RATIO", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo( new List<Enum>{
                ASPECT_RATIO.SIXTEEN_BY_NINE,
                ASPECT_RATIO.AUTO_RESIZE,
                ASPECT_RATIO.FOUR_BY_THREE,
                ASPECT_RATIO.ORIGINAL
            })),
            new VCPInfo("AUDIO_MUTE", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                AUDIO_MUTE.OFF,
                AUDIO_MUTE.ON
            })),
            new VCPInfo("AUTO_PICTURE_MODE", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                AUTO_PICTURE_MODE.OFF,
                AUTO_PICTURE_MODE.ON
            })),
            new VCPInfo("AUTO_SELECT", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                AUTO_SELECT.OFF,
                AUTO_SELECT.ON
            })),
            new VCPInfo("BLACK_EQUALIZER", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                BLACK_EQUALIZER.ZERO,
                BLACK_EQUALIZER.ONE,
                BLACK_EQUALIZER.TWO,
                BLACK_EQUALIZER.THREE
            })),
            new VCPInfo("BRIGHTNESS", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 1)),
            new VCPInfo("COLOR_TEMPERATURE", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo( new List<Enum> {
                COLOR_TEMPERATURE.NEUTRAL,
                COLOR_TEMPERATURE.WARM,
                COLOR_TEMPERATURE.COOL,
                COLOR_TEMPERATURE.CUSTOM,
            })),
            new VCPInfo("COLOR_TEMPERATURE_B", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 1)),
            new VCPInfo("COLOR_TEMPERATURE_G", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 1)),
            new VCPInfo("COLOR_TEMPERATURE_R", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 1)),
            new VCPInfo("CONTRAST", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 1)),
            new VCPInfo("CONTROL_FOR_HDMI", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum> {
                CONTROL_FOR_HDMI.OFF,
                CONTROL_FOR_HDMI.ON,
            })),
            new VCPInfo("CROSS_HAIR", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo( new List<Enum> {
                CROSS_HAIR.OFF,
                CROSS_HAIR.CURSOR1,
                CROSS_HAIR.CURSOR2,
                CROSS_HAIR.CURSOR3,
                CROSS_HAIR.CURSOR4,
                CROSS_HAIR.CURSOR5,
                CROSS_HAIR.CURSOR6,
                CROSS_HAIR.CURSOR7,
                CROSS_HAIR.CURSOR8,
            })),
            new VCPInfo("DDC_CI", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum> {
                DDC_CI.OFF,
                DDC_CI.ON,
            })),
            new VCPInfo("DP_VERSION_NUMBER", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum> {
                DP_VERSION_NUMBER.__1point2,
                DP_VERSION_NUMBER.__1point4,
            })),
            new VCPInfo("DYNAMIC_CONTRAST", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum> {
                DYNAMIC_CONTRAST.OFF,
                DYNAMIC_CONTRAST.ON,
            })),
            new VCPInfo("POWER_SAVING", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum> {
                POWER_SAVING.OFF,
                POWER_SAVING.ON
            })),
            new VCPInfo("FACTORY_RESET", new List<MccsCommandType>{MccsCommandType.SET}, new SupportedParamInfo(new List<Enum> {
                FACTORY_RESET.EXCUTE,
            })),
            new VCPInfo("FRAME_RATE_COUNTER", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum> {
                FRAME_RATE_COUNTER.OFF,
                FRAME_RATE_COUNTER.ON
            })),
            new VCPInfo("GAMMA", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum> {
                GAMMA.ONE_POINT_EIGHT,
                GAMMA.TWO_POINT_ZERO,
                GAMMA.TWO_POINT_TWO,
                GAMMA.TWO_POINT_FOUR
            })),
            new VCPInfo("HUE", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 1)),
            new VCPInfo("INPUT_SOURCES", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                INPUT_SOURCES.HDMI1,
                INPUT_SOURCES.HDMI2,
                INPUT_SOURCES.DP,
                INPUT_SOURCES.USB_C,
            })),
            new VCPInfo("KVM_SWITCH1", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                KVM_SWITCH.HDMI_1_SYNC,
                KVM_SWITCH.HDMI_2_SYNC,
                KVM_SWITCH.DP_SYNC,
                KVM_SWITCH.USB_C_SYNC,
                KVM_SWITCH.SYNC_OFF,
            })),
            new VCPInfo("KVM_SWITCH2", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                KVM_SWITCH.HDMI_1_SYNC,
                KVM_SWITCH.HDMI_2_SYNC,
                KVM_SWITCH.DP_SYNC,
                KVM_SWITCH.USB_C_SYNC,
                KVM_SWITCH.SYNC_OFF
            })),
            new VCPInfo("LANGUAGE", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                LANGUAGE.ENGLISH,
                LANGUAGE.FRENCH,
                LANGUAGE.SPANISH,
                LANGUAGE.GERMAN,
                LANGUAGE.ITALIAN,
                LANGUAGE.POLISH,
                LANGUAGE.TURKISH,
                LANGUAGE.RUSSIAN,
                LANGUAGE.CHINESE_SIMPLIFIED,
                LANGUAGE.CHINESE_TRADITIONAL,
                LANGUAGE.JAPANESE,
                LANGUAGE.KOREAN
            })),
            new VCPInfo("MT9052_VERSION", new List<MccsCommandType>{ MccsCommandType.GET }, new SupportedParamInfo(0, 255, 1)),
            new VCPInfo("OSD_TIMEOUT", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(5, 100, 1)),
            new VCPInfo("POWER_LED", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                POWER_LED.OFF,
                POWER_LED.ON
            })),
            new VCPInfo("PRESET_MODES", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{ 
                PRESET_MODES.STANDARD,
                PRESET_MODES.FPS_GAME,
                PRESET_MODES.CINEMA,
                PRESET_MODES.CUSTOM1,
                PRESET_MODES.CUSTOM2
            })),
            new VCPInfo("RESPONSE_TIME", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                RESPONSE_TIME.STANDARD,
                RESPONSE_TIME.FAST,
                RESPONSE_TIME.FASTER
            })),
            new VCPInfo("SATURATION", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 1)),
            new VCPInfo("SHARPNESS", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 10)),
            new VCPInfo("SOFTWARE_VERSION", new List<MccsCommandType>{ MccsCommandType.GET }, new SupportedParamInfo(0, 255, 1)),
            new VCPInfo("SOFTWARE_UPDATE", new List<MccsCommandType>{ MccsCommandType.GET }, new SupportedParamInfo(new List<Enum>{
                SOFTWARE_UPDATE_STATUS.NOT_READY,
                SOFTWARE_UPDATE_STATUS.READY
            })),
            new VCPInfo("SOFTWARE_UPDATE", new List<MccsCommandType>{ MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                SOFTWARE_UPDATE_TARGET.MAIN_SOC,
                SOFTWARE_UPDATE_TARGET.MT9052,
                SOFTWARE_UPDATE_TARGET.USB_HUB
            })),
            new VCPInfo("SCREEN_READER", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                SCREEN_READER.OFF,
                SCREEN_READER.ON,
            })),
            new VCPInfo("TEXT_MAGNIFICATION", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                TEXT_MAGNIFICATION.OFF,
                TEXT_MAGNIFICATION.ON
            })),
            new VCPInfo("TIMER", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                TIMER.OFF,
                TIMER.TEN_MINUTES,
                TIMER.TWENTY_MINUTES,
                TIMER.THIRTY_MINUTES,
                TIMER.FORTY_MINUTES,
                TIMER.FIFTY_MINUTES,
                TIMER.SIXTY_MINUTES
            })),
            new VCPInfo("TRANSPARENCY", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 20)),
            new VCPInfo("USB_CHARGE", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum> { USB_CHARGE.OFF, USB_CHARGE.ON })),
            new VCPInfo("VOLUME_SPEAKER", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 1)),
            new VCPInfo("VOLUME_HEADPHONE", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 1)),
        };
// Capabilities shared by SDM_27Q10S and SDM_27Q10L; both dictionary keys point at this one array.
// Compared with SDM_U27M90, the following apply. AUTO_INPUT_SWITCH stands in for AUTO_SELECT, with
// the same code byte. ASPECT_RATIO drops 4:3, INPUT_SOURCES drops USB_C, DP_VERSION_NUMBER adds
// 2.1, GAMMA has six values and LANGUAGE sixteen. AUDIO_MUTE, RESPONSE_TIME, LOCAL_DIMMING, the
// KVM switches, USB_CHARGE, MT9052_VERSION and SOFTWARE_UPDATE are absent. The six SATURATION_
// colour entries use (0, 40, 1). The entries from TWENTYFOUR_POINT_FIVE_INCH_MODE onward exist
// only on this model group and the SDM_27U9M2 and SDM_27Q102 tables.
VCPInfo[] capabilityStringSDM_27Q10S_27Q10L_Info = {
            new VCPInfo( "ADAPTIVE_SYNC_VRR", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo( new List<Enum>{
                ADAPTIVE_SYNC_VRR.OFF,
                ADAPTIVE_SYNC_VRR.ON,
            })),
            new VCPInfo( "ASPECT_RATIO", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo( new List<Enum>{
                ASPECT_RATIO.SIXTEEN_BY_NINE,
                ASPECT_RATIO.AUTO_RESIZE,
                ASPECT_RATIO.ORIGINAL
            })),
            new VCPInfo("AUTO_PICTURE_MODE", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                AUTO_PICTURE_MODE.OFF,
                AUTO_PICTURE_MODE.ON
            })),
            new VCPInfo("AUTO_INPUT_SWITCH", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                AUTO_INPUT_SWITCH.OFF,
                AUTO_INPUT_SWITCH.ON
            })),
            new VCPInfo("BLACK_EQUALIZER", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 10, 10)),
            new VCPInfo("BRIGHTNESS", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 1)),
            new VCPInfo("COLOR_TEMPERATURE", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo( new List<Enum> {
                COLOR_TEMPERATURE.NEUTRAL,
                COLOR_TEMPERATURE.WARM,
                COLOR_TEMPERATURE.COOL,
                COLOR_TEMPERATURE.CUSTOM,
            })),
            new VCPInfo("COLOR_TEMPERATURE_B", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 1)),
            new VCPInfo("COLOR_TEMPERATURE_G", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 1)),
            new VCPInfo("COLOR_TEMPERATURE_R", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 1)),
            new VCPInfo("CONTRAST", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 1)),
            new VCPInfo("CONTROL_FOR_HDMI", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum> {
                CONTROL_FOR_HDMI.OFF,
                CONTROL_FOR_HDMI.ON,
            })),
            new VCPInfo("CROSS_HAIR", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo( new List<Enum> {
                CROSS_HAIR.OFF,
                CROSS_HAIR.CURSOR1,
                CROSS_HAIR.CURSOR2,
                CROSS_HAIR.CURSOR3,
                CROSS_HAIR.CURSOR4,
                CROSS_HAIR.CURSOR5,
                CROSS_HAIR.CURSOR6,
                CROSS_HAIR.CURSOR7,
                CROSS_HAIR.CURSOR8,
            })),
            new VCPInfo("DDC_CI", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum> {
                DDC_CI.OFF,
                DDC_CI.ON,
            })),
            new VCPInfo("DP_VERSION_NUMBER", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum> {
                DP_VERSION_NUMBER.__1point2,
                DP_VERSION_NUMBER.__1point4,
                DP_VERSION_NUMBER.__2point1,
            })),
            new VCPInfo("POWER_SAVING", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum> {
                POWER_SAVING.OFF,
                POWER_SAVING.ON
            })),
            new VCPInfo("FACTORY_RESET", new List<MccsCommandType>{MccsCommandType.SET}, new SupportedParamInfo(new List<Enum> {
                FACTORY_RESET.EXCUTE,
            })),
            new VCPInfo("FRAME_RATE_COUNTER", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum> {
                FRAME_RATE_COUNTER.OFF,
                FRAME_RATE_COUNTER.ON
            })),
            new VCPInfo("GAMMA", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum> {
                GAMMA.ONE_POINT_EIGHT,
                GAMMA.TWO_POINT_ZERO,
                GAMMA.TWO_POINT_TWO,
                GAMMA.TWO_POINT_FOUR,
                GAMMA.TWO_POINT_SIX,
                GAMMA.S_CURVE
            })),
            new VCPInfo("HUE", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 1)),
            new VCPInfo("INPUT_SOURCES", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                INPUT_SOURCES.HDMI1,
                INPUT_SOURCES.HDMI2,
                INPUT_SOURCES.DP,
            })),
            new VCPInfo("LANGUAGE", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                LANGUAGE.ENGLISH,
                LANGUAGE.FRENCH,
                LANGUAGE.SPANISH,
                LANGUAGE.GERMAN,
                LANGUAGE.ITALIAN,
                LANGUAGE.PORTUGUESE,
                LANGUAGE.DUTCH,
                LANGUAGE.SWEDISH,
                LANGUAGE.FINNISH,
                LANGUAGE.POLISH,
                LANGUAGE.TURKISH,
                LANGUAGE.RUSSIAN,
                LANGUAGE.CHINESE_SIMPLIFIED,
                LANGUAGE.CHINESE_TRADITIONAL,
                LANGUAGE.JAPANESE,
                LANGUAGE.KOREAN
            })),
            new VCPInfo("OSD_TIMEOUT", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(5, 100, 1)),
            new VCPInfo("POWER_LED", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                POWER_LED.OFF,
                POWER_LED.ON
            })),
            new VCPInfo("PRESET_MODES", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{ 
                PRESET_MODES.FPS_PLUS,
                PRESET_MODES.FPS_GAME,
                PRESET_MODES.MOBA_RTS,
                PRESET_MODES.CINEMA,
                PRESET_MODES.CUSTOM1,
                PRESET_MODES.STANDARD,
                PRESET_MODES.SRGB,
                PRESET_MODES.DISPLAY_HDR,
                PRESET_MODES.CINEMA_HDR,
                PRESET_MODES.GAME_HDR,
                PRESET_MODES.RPG_HDR,
            })),
            new VCPInfo("SATURATION", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 1)),
            new VCPInfo("SATURATION_RED", new List<MccsCommandType>{MccsCommandType.GET,MccsCommandType.SET}, new SupportedParamInfo(0,40,1)),
            new VCPInfo("SATURATION_GREEN", new List<MccsCommandType>{MccsCommandType.GET,MccsCommandType.SET}, new SupportedParamInfo(0,40,1)),
            new VCPInfo("SATURATION_BLUE", new List<MccsCommandType>{MccsCommandType.GET,MccsCommandType.SET}, new SupportedParamInfo(0,40,1)),
            new VCPInfo("SATURATION_CYAN", new List<MccsCommandType>{MccsCommandType.GET,MccsCommandType.SET}, new SupportedParamInfo(0,40,1)),
            new VCPInfo("SATURATION_YELLOW", new List<MccsCommandType>{MccsCommandType.GET,MccsCommandType.SET}, new SupportedParamInfo(0,40,1)),
            new VCPInfo("SATURATION_MAGENTA", new List<MccsCommandType>{MccsCommandType.GET,MccsCommandType.SET}, new SupportedParamInfo(0,40,1)),
            new VCPInfo("SHARPNESS", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 10)),
            new VCPInfo("SOFTWARE_VERSION", new List<MccsCommandType>{ MccsCommandType.GET }, new SupportedParamInfo(0, 255, 1)),
            new VCPInfo("SCREEN_READER", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                SCREEN_READER.OFF,
                SCREEN_READER.ON,
            })),
            new VCPInfo("TEXT_MAGNIFICATION", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                TEXT_MAGNIFICATION.OFF,
                TEXT_MAGNIFICATION.ON
            })),
            new VCPInfo("TIMER", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                TIMER.OFF,
                TIMER.TEN_MINUTES,
                TIMER.TWENTY_MINUTES,
                TIMER.THIRTY_MINUTES,
                TIMER.FORTY_MINUTES,
                TIMER.FIFTY_MINUTES,
                TIMER.SIXTY_MINUTES
            })),
            new VCPInfo("TRANSPARENCY", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 20)),
            new VCPInfo("VOLUME_SPEAKER", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 1)),
            new VCPInfo("VOLUME_HEADPHONE", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 1)),
            new VCPInfo("TWENTYFOUR_POINT_FIVE_INCH_MODE", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                TWENTYFOUR_POINT_FIVE_INCH_MODE.OFF,
                TWENTYFOUR_POINT_FIVE_INCH_MODE.CENTER,
                TWENTYFOUR_POINT_FIVE_INCH_MODE.BOTTOM
            })),
            new VCPInfo("LOW_LATENCY", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                LOW_LATENCY.OFF,
                LOW_LATENCY.ON
            })),
            new VCPInfo("GAMING_ASSIST_RESET", new List<MccsCommandType>{MccsCommandType.SET}, new SupportedParamInfo(new List<Enum> {
                GAMING_ASSIST_RESET.EXCUTE,
            })),
            new VCPInfo("BRIGHTNESS_STABILIZER", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                BRIGHTNESS_STABILIZER.OFF,
                BRIGHTNESS_STABILIZER.MID,
                BRIGHTNESS_STABILIZER.HIGH
            })),
            new VCPInfo("PICTURE_ADJUSTMENT_RESET", new List<MccsCommandType>{MccsCommandType.SET}, new SupportedParamInfo(new List<Enum> {
                PICTURE_ADJUSTMENT_RESET.EXCUTE,
            })),
            new VCPInfo("SCREEN_SAVER", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                SCREEN_SAVER.OFF,
                SCREEN_SAVER.ON
            })),
            new VCPInfo("PIXEL_SHIFT", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                PIXEL_SHIFT.OFF,
                PIXEL_SHIFT.LOW,
                PIXEL_SHIFT.MID,
                PIXEL_SHIFT.HIGH
            })),
            new VCPInfo("PIXEL_REFRESH", new List<MccsCommandType>{ MccsCommandType.SET, }, new SupportedParamInfo(new List<Enum> {
                PIXEL_REFRESH.EXCUTE,
            })),
            new VCPInfo("PANEL_REFRESH", new List<MccsCommandType>{MccsCommandType.SET, }, new SupportedParamInfo(new List<Enum> {
                PANEL_REFRESH.EXCUTE,
            })),
            new VCPInfo("USB_SOFTWARE_UPDATE", new List<MccsCommandType>{MccsCommandType.SET, }, new SupportedParamInfo(new List<Enum> {
                USB_SOFTWARE_UPDATE.EXCUTE,
            })),

        };
// Capabilities of SDM_27U9M2. It follows the SDM_27Q10S table, plus AUDIO_MUTE, LOCAL_DIMMING,
// RESPONSE_TIME and the two MOTION_BLUR_REDUCTION entries, whose values are listed from TWO down
// to ZERO. It lacks LOW_LATENCY, BRIGHTNESS_STABILIZER, SCREEN_SAVER, PIXEL_SHIFT, PIXEL_REFRESH
// and PANEL_REFRESH. Its presets include RPG and leave out FPS_GAME, matching the preset text
// table, where FPS_PLUS reads "FPS" for this model.
VCPInfo[] capabilityStringSDM_27U9M2Info = {
            new VCPInfo( "ADAPTIVE_SYNC_VRR", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo( new List<Enum>{
                ADAPTIVE_SYNC_VRR.OFF,
                ADAPTIVE_SYNC_VRR.ON,
            })),
            new VCPInfo( "ASPECT_RATIO", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo( new List<Enum>{
                ASPECT_RATIO.SIXTEEN_BY_NINE,
                ASPECT_RATIO.AUTO_RESIZE,
                ASPECT_RATIO.ORIGINAL
            })),
            new VCPInfo("AUDIO_MUTE", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                AUDIO_MUTE.OFF,
                AUDIO_MUTE.ON
            })),
            new VCPInfo("AUTO_PICTURE_MODE", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                AUTO_PICTURE_MODE.OFF,
                AUTO_PICTURE_MODE.ON
            })),
            new VCPInfo("AUTO_INPUT_SWITCH", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                AUTO_INPUT_SWITCH.OFF,
                AUTO_INPUT_SWITCH.ON
            })),
            new VCPInfo("BLACK_EQUALIZER", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 10, 10)),
            new VCPInfo("BRIGHTNESS", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 1)),
            new VCPInfo("COLOR_TEMPERATURE", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo( new List<Enum> {
                COLOR_TEMPERATURE.NEUTRAL,
                COLOR_TEMPERATURE.WARM,
                COLOR_TEMPERATURE.COOL,
                COLOR_TEMPERATURE.CUSTOM,
            })),
            new VCPInfo("COLOR_TEMPERATURE_B", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 1)),
            new VCPInfo("COLOR_TEMPERATURE_G", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 1)),
            new VCPInfo("COLOR_TEMPERATURE_R", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 1)),
            new VCPInfo("CONTRAST", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 1)),
            new VCPInfo("CONTROL_FOR_HDMI", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum> {
                CONTROL_FOR_HDMI.OFF,
                CONTROL_FOR_HDMI.ON,
            })),
            new VCPInfo("CROSS_HAIR", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo( new List<Enum> {
                CROSS_HAIR.OFF,
                CROSS_HAIR.CURSOR1,
                CROSS_HAIR.CURSOR2,
                CROSS_HAIR.CURSOR3,
                CROSS_HAIR.CURSOR4,
                CROSS_HAIR.CURSOR5,
                CROSS_HAIR.CURSOR6,
                CROSS_HAIR.CURSOR7,
                CROSS_HAIR.CURSOR8,
            })),
            new VCPInfo("DDC_CI", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum> {
                DDC_CI.OFF,
                DDC_CI.ON,
            })),
            new VCPInfo("DP_VERSION_NUMBER", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum> {
                DP_VERSION_NUMBER.__1point2,
                DP_VERSION_NUMBER.__1point4,
                DP_VERSION_NUMBER.__2point1,
            })),
            new VCPInfo("POWER_SAVING", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum> {
                POWER_SAVING.OFF,
                POWER_SAVING.ON
            })),
            new VCPInfo("FACTORY_RESET", new List<MccsCommandType>{MccsCommandType.SET}, new SupportedParamInfo(new List<Enum> {
                FACTORY_RESET.EXCUTE,
            })),
            new VCPInfo("FRAME_RATE_COUNTER", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum> {
                FRAME_RATE_COUNTER.OFF,
                FRAME_RATE_COUNTER.ON
            })),
            new VCPInfo("GAMMA", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum> {
                GAMMA.ONE_POINT_EIGHT,
                GAMMA.TWO_POINT_ZERO,
                GAMMA.TWO_POINT_TWO,
                GAMMA.TWO_POINT_FOUR,
                GAMMA.TWO_POINT_SIX,
                GAMMA.S_CURVE
            })),
            new VCPInfo("HUE", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 1)),
            new VCPInfo("INPUT_SOURCES", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                INPUT_SOURCES.HDMI1,
                INPUT_SOURCES.HDMI2,
                INPUT_SOURCES.DP,
            })),
            new VCPInfo("LANGUAGE", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                LANGUAGE.ENGLISH,
                LANGUAGE.FRENCH,
                LANGUAGE.SPANISH,
                LANGUAGE.GERMAN,
                LANGUAGE.ITALIAN,
                LANGUAGE.PORTUGUESE,
                LANGUAGE.DUTCH,
                LANGUAGE.SWEDISH,
                LANGUAGE.FINNISH,
                LANGUAGE.POLISH,
                LANGUAGE.TURKISH,
                LANGUAGE.RUSSIAN,
                LANGUAGE.CHINESE_SIMPLIFIED,
                LANGUAGE.CHINESE_TRADITIONAL,
                LANGUAGE.JAPANESE,
                LANGUAGE.KOREAN
            })),
            new VCPInfo("LOCAL_DIMMING", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                LOCAL_DIMMING.OFF,
                LOCAL_DIMMING.LOW,
                LOCAL_DIMMING.HIGH
            })),
            new VCPInfo("OSD_TIMEOUT", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(5, 100, 1)),
            new VCPInfo("POWER_LED", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                POWER_LED.OFF,
                POWER_LED.ON
            })),
            new VCPInfo("PRESET_MODES", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{ 
                PRESET_MODES.FPS_PLUS,
                PRESET_MODES.MOBA_RTS,
                PRESET_MODES.RPG,
                PRESET_MODES.CINEMA,
                PRESET_MODES.CUSTOM1,
                PRESET_MODES.STANDARD,
                PRESET_MODES.SRGB,
                PRESET_MODES.DISPLAY_HDR,
                PRESET_MODES.CINEMA_HDR,
                PRESET_MODES.GAME_HDR,
                PRESET_MODES.RPG_HDR,
            })),
            new VCPInfo("RESPONSE_TIME", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                RESPONSE_TIME.STANDARD,
                RESPONSE_TIME.FAST,
                RESPONSE_TIME.FASTER
            })),
            new VCPInfo("SATURATION", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 1)),
            new VCPInfo("SATURATION_RED", new List<MccsCommandType>{MccsCommandType.GET,MccsCommandType.SET}, new SupportedParamInfo(0,40,1)),
            new VCPInfo("SATURATION_GREEN", new List<MccsCommandType>{MccsCommandType.GET,MccsCommandType.SET}, new SupportedParamInfo(0,40,1)),
            new VCPInfo("SATURATION_BLUE", new List<MccsCommandType>{MccsCommandType.GET,MccsCommandType.SET}, new SupportedParamInfo(0,40,1)),
            new VCPInfo("SATURATION_CYAN", new List<MccsCommandType>{MccsCommandType.GET,MccsCommandType.SET}, new SupportedParamInfo(0,40,1)),
            new VCPInfo("SATURATION_YELLOW", new List<MccsCommandType>{MccsCommandType.GET,MccsCommandType.SET}, new SupportedParamInfo(0,40,1)),
            new VCPInfo("SATURATION_MAGENTA", new List<MccsCommandType>{MccsCommandType.GET,MccsCommandType.SET}, new SupportedParamInfo(0,40,1)),
            new VCPInfo("SHARPNESS", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 10)),
            new VCPInfo("SOFTWARE_VERSION", new List<MccsCommandType>{ MccsCommandType.GET }, new SupportedParamInfo(0, 255, 1)),
            new VCPInfo("SCREEN_READER", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                SCREEN_READER.OFF,
                SCREEN_READER.ON,
            })),
            new VCPInfo("TEXT_MAGNIFICATION", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                TEXT_MAGNIFICATION.OFF,
                TEXT_MAGNIFICATION.ON
            })),
            new VCPInfo("TIMER", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                TIMER.OFF,
                TIMER.TEN_MINUTES,
                TIMER.TWENTY_MINUTES,
                TIMER.THIRTY_MINUTES,
                TIMER.FORTY_MINUTES,
                TIMER.FIFTY_MINUTES,
                TIMER.SIXTY_MINUTES
            })),
            new VCPInfo("TRANSPARENCY", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 20)),
            new VCPInfo("VOLUME_SPEAKER", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 1)),
            new VCPInfo("VOLUME_HEADPHONE", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 1)),
            new VCPInfo("MOTION_BLUR_REDUCTION_EFFECT", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                MOTION_BLUR_REDUCTION_EFFECT.TWO,
                MOTION_BLUR_REDUCTION_EFFECT.ONE,
                MOTION_BLUR_REDUCTION_EFFECT.ZERO,
            })),
            new VCPInfo("MOTION_BLUR_REDUCTION_LATENCY", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                MOTION_BLUR_REDUCTION_LATENCY.TWO,
                MOTION_BLUR_REDUCTION_LATENCY.ONE,
                MOTION_BLUR_REDUCTION_LATENCY.ZERO,
            })),
            new VCPInfo("TWENTYFOUR_POINT_FIVE_INCH_MODE", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                TWENTYFOUR_POINT_FIVE_INCH_MODE.OFF,
                TWENTYFOUR_POINT_FIVE_INCH_MODE.CENTER,
                TWENTYFOUR_POINT_FIVE_INCH_MODE.BOTTOM
            })),
            new VCPInfo("GAMING_ASSIST_RESET", new List<MccsCommandType>{MccsCommandType.SET}, new SupportedParamInfo(new List<Enum> {
                GAMING_ASSIST_RESET.EXCUTE,
            })),
            new VCPInfo("PICTURE_ADJUSTMENT_RESET", new List<MccsCommandType>{MccsCommandType.SET}, new SupportedParamInfo(new List<Enum> {
                PICTURE_ADJUSTMENT_RESET.EXCUTE,
            })),
            new VCPInfo("USB_SOFTWARE_UPDATE", new List<MccsCommandType>{MccsCommandType.SET, }, new SupportedParamInfo(new List<Enum> {
                USB_SOFTWARE_UPDATE.EXCUTE,
            })),

        };
// Capabilities of SDM_27Q102. This is the SDM_27Q10S table with two more presets, CUSTOM3 and
// CUSTOM_HDR, both texts defined only for this model. It also adds OVER_CLOCK,
// INCH24_5_RESOLUTION, ANTI_VRR_FLICKER and MOTION_BLUR_REDUCTION_TOGGLE. INCH24_5_RESOLUTION and
// TWENTYFOUR_POINT_FIVE_INCH_MODE are separate VcpCodes entries and do not stand in for each
// other.
VCPInfo[] capabilityStringSDM_27Q102Info = {
            new VCPInfo( "ADAPTIVE_SYNC_VRR", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo( new List<Enum>{
                ADAPTIVE_SYNC_VRR.OFF,
                ADAPTIVE_SYNC_VRR.ON,
            })),
            new VCPInfo( "ASPECT_RATIO", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo( new List<Enum>{
                ASPECT_RATIO.SIXTEEN_BY_NINE,
                ASPECT_RATIO.AUTO_RESIZE,
                ASPECT_RATIO.ORIGINAL
            })),
            new VCPInfo("AUTO_PICTURE_MODE", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                AUTO_PICTURE_MODE.OFF,
                AUTO_PICTURE_MODE.ON
            })),
            new VCPInfo("AUTO_INPUT_SWITCH", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                AUTO_INPUT_SWITCH.OFF,
                AUTO_INPUT_SWITCH.ON
            })),
            new VCPInfo("BLACK_EQUALIZER", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 10, 10)),
            new VCPInfo("BRIGHTNESS", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 1)),
            new VCPInfo("COLOR_TEMPERATURE", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo( new List<Enum> {
                COLOR_TEMPERATURE.NEUTRAL,
                COLOR_TEMPERATURE.WARM,
                COLOR_TEMPERATURE.COOL,
                COLOR_TEMPERATURE.CUSTOM,
            })),
            new VCPInfo("COLOR_TEMPERATURE_B", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 1)),
            new VCPInfo("COLOR_TEMPERATURE_G", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 1)),
            new VCPInfo("COLOR_TEMPERATURE_R", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 1)),
            new VCPInfo("CONTRAST", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 1)),
            new VCPInfo("CONTROL_FOR_HDMI", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum> {
                CONTROL_FOR_HDMI.OFF,
                CONTROL_FOR_HDMI.ON,
            })),
            new VCPInfo("CROSS_HAIR", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo( new List<Enum> {
                CROSS_HAIR.OFF,
                CROSS_HAIR.CURSOR1,
                CROSS_HAIR.CURSOR2,
                CROSS_HAIR.CURSOR3,
                CROSS_HAIR.CURSOR4,
                CROSS_HAIR.CURSOR5,
                CROSS_HAIR.CURSOR6,
                CROSS_HAIR.CURSOR7,
                CROSS_HAIR.CURSOR8,
            })),
            new VCPInfo("DDC_CI", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum> {
                DDC_CI.OFF,
                DDC_CI.ON,
            })),
            new VCPInfo("DP_VERSION_NUMBER", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum> {
                DP_VERSION_NUMBER.__1point2,
                DP_VERSION_NUMBER.__1point4,
                DP_VERSION_NUMBER.__2point1
            })),
            new VCPInfo("POWER_SAVING", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum> {
                POWER_SAVING.OFF,
                POWER_SAVING.ON
            })),
            new VCPInfo("FACTORY_RESET", new List<MccsCommandType>{MccsCommandType.SET}, new SupportedParamInfo(new List<Enum> {
                FACTORY_RESET.EXCUTE,
            })),
            new VCPInfo("FRAME_RATE_COUNTER", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum> {
                FRAME_RATE_COUNTER.OFF,
                FRAME_RATE_COUNTER.ON
            })),
            new VCPInfo("GAMMA", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum> {
                GAMMA.ONE_POINT_EIGHT,
                GAMMA.TWO_POINT_ZERO,
                GAMMA.TWO_POINT_TWO,
                GAMMA.TWO_POINT_FOUR,
                GAMMA.TWO_POINT_SIX,
                GAMMA.S_CURVE
            })),
            new VCPInfo("HUE", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 1)),
            new VCPInfo("INPUT_SOURCES", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                INPUT_SOURCES.HDMI1,
                INPUT_SOURCES.HDMI2,
                INPUT_SOURCES.DP,
            })),
            new VCPInfo("LANGUAGE", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                LANGUAGE.ENGLISH,
                LANGUAGE.FRENCH,
                LANGUAGE.SPANISH,
                LANGUAGE.GERMAN,
                LANGUAGE.ITALIAN,
                LANGUAGE.PORTUGUESE,
                LANGUAGE.DUTCH,
                LANGUAGE.SWEDISH,
                LANGUAGE.FINNISH,
                LANGUAGE.POLISH,
                LANGUAGE.TURKISH,
                LANGUAGE.RUSSIAN,
                LANGUAGE.CHINESE_SIMPLIFIED,
                LANGUAGE.CHINESE_TRADITIONAL,
                LANGUAGE.JAPANESE,
                LANGUAGE.KOREAN
            })),
            new VCPInfo("OSD_TIMEOUT", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(5, 100, 1)),
            new VCPInfo("POWER_LED", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                POWER_LED.OFF,
                POWER_LED.ON
            })),
            new VCPInfo("PRESET_MODES", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{ 
                PRESET_MODES.FPS_PLUS,
                PRESET_MODES.FPS_GAME,
                PRESET_MODES.MOBA_RTS,
                PRESET_MODES.CINEMA,
                PRESET_MODES.CUSTOM1,
                PRESET_MODES.CUSTOM3,
                PRESET_MODES.STANDARD,
                PRESET_MODES.SRGB,
                PRESET_MODES.DISPLAY_HDR,
                PRESET_MODES.CINEMA_HDR,
                PRESET_MODES.GAME_HDR,
                PRESET_MODES.CUSTOM_HDR,
                PRESET_MODES.RPG_HDR,
            })),
            new VCPInfo("SATURATION", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 1)),
            new VCPInfo("SATURATION_RED", new List<MccsCommandType>{MccsCommandType.GET,MccsCommandType.SET}, new SupportedParamInfo(0,40,1)),
            new VCPInfo("SATURATION_GREEN", new List<MccsCommandType>{MccsCommandType.GET,MccsCommandType.SET}, new SupportedParamInfo(0,40,1)),
            new VCPInfo("SATURATION_BLUE", new List<MccsCommandType>{MccsCommandType.GET,MccsCommandType.SET}, new SupportedParamInfo(0,40,1)),
            new VCPInfo("SATURATION_CYAN", new List<MccsCommandType>{MccsCommandType.GET,MccsCommandType.SET}, new SupportedParamInfo(0,40,1)),
            new VCPInfo("SATURATION_YELLOW", new List<MccsCommandType>{MccsCommandType.GET,MccsCommandType.SET}, new SupportedParamInfo(0,40,1)),
            new VCPInfo("SATURATION_MAGENTA", new List<MccsCommandType>{MccsCommandType.GET,MccsCommandType.SET}, new SupportedParamInfo(0,40,1)),
            new VCPInfo("SHARPNESS", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 10)),
            new VCPInfo("SOFTWARE_VERSION", new List<MccsCommandType>{ MccsCommandType.GET }, new SupportedParamInfo(0, 255, 1)),
            new VCPInfo("SCREEN_READER", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                SCREEN_READER.OFF,
                SCREEN_READER.ON,
            })),
            new VCPInfo("TEXT_MAGNIFICATION", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                TEXT_MAGNIFICATION.OFF,
                TEXT_MAGNIFICATION.ON
            })),
            new VCPInfo("TIMER", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                TIMER.OFF,
                TIMER.TEN_MINUTES,
                TIMER.TWENTY_MINUTES,
                TIMER.THIRTY_MINUTES,
                TIMER.FORTY_MINUTES,
                TIMER.FIFTY_MINUTES,
                TIMER.SIXTY_MINUTES
            })),
            new VCPInfo("TRANSPARENCY", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 20)),
            new VCPInfo("VOLUME_SPEAKER", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 1)),
            new VCPInfo("VOLUME_HEADPHONE", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 1)),
            new VCPInfo("TWENTYFOUR_POINT_FIVE_INCH_MODE", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                TWENTYFOUR_POINT_FIVE_INCH_MODE.OFF,
                TWENTYFOUR_POINT_FIVE_INCH_MODE.CENTER,
                TWENTYFOUR_POINT_FIVE_INCH_MODE.BOTTOM
            })),
            new VCPInfo("LOW_LATENCY", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                LOW_LATENCY.OFF,
                LOW_LATENCY.ON
            })),
            new VCPInfo("GAMING_ASSIST_RESET", new List<MccsCommandType>{MccsCommandType.SET}, new SupportedParamInfo(new List<Enum> {
                GAMING_ASSIST_RESET.EXCUTE,
            })),
            new VCPInfo("BRIGHTNESS_STABILIZER", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                BRIGHTNESS_STABILIZER.OFF,
                BRIGHTNESS_STABILIZER.MID,
                BRIGHTNESS_STABILIZER.HIGH
            })),
            new VCPInfo("PICTURE_ADJUSTMENT_RESET", new List<MccsCommandType>{MccsCommandType.SET}, new SupportedParamInfo(new List<Enum> {
                PICTURE_ADJUSTMENT_RESET.EXCUTE,
            })),
            new VCPInfo("SCREEN_SAVER", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                SCREEN_SAVER.OFF,
                SCREEN_SAVER.ON
            })),
            new VCPInfo("PIXEL_SHIFT", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                PIXEL_SHIFT.OFF,
                PIXEL_SHIFT.LOW,
                PIXEL_SHIFT.MID,
                PIXEL_SHIFT.HIGH
            })),
            new VCPInfo("PIXEL_REFRESH", new List<MccsCommandType>{ MccsCommandType.SET, }, new SupportedParamInfo(new List<Enum> {
                PIXEL_REFRESH.EXCUTE,
            })),
            new VCPInfo("PANEL_REFRESH", new List<MccsCommandType>{MccsCommandType.SET, }, new SupportedParamInfo(new List<Enum> {
                PANEL_REFRESH.EXCUTE,
            })),
            new VCPInfo("USB_SOFTWARE_UPDATE", new List<MccsCommandType>{MccsCommandType.SET, }, new SupportedParamInfo(new List<Enum> {
                USB_SOFTWARE_UPDATE.EXCUTE,
            })),
            new VCPInfo("OVER_CLOCK", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                OVER_CLOCK.OFF,
                OVER_CLOCK.HZ_540,
                OVER_CLOCK.HZ_720
            })),
            new VCPInfo("INCH24_5_RESOLUTION", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                INCH24_5_RESOLUTION.PIXEL_2368X1332_PIXELBYPIXEL,
                INCH24_5_RESOLUTION.PIXEL_1920X1080
            })),
            new VCPInfo("ANTI_VRR_FLICKER", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                ANTI_VRR_FLICKER.OFF,
                ANTI_VRR_FLICKER.MID,
                ANTI_VRR_FLICKER.HIGH,
                ANTI_VRR_FLICKER.EXTREME
            })),
            new VCPInfo("MOTION_BLUR_REDUCTION_TOGGLE", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                MOTION_BLUR_REDUCTION_TOGGLE.OFF,
                MOTION_BLUR_REDUCTION_TOGGLE.ON
            })),
        };
// Reduced set for monitors that are none of the listed models. It has no PRESET_MODES, so the
// preset text table never applies. It has no SET-only entries, and only SOFTWARE_VERSION is
// GET-only. Unlike the model tables, its SATURATION_ colour entries use (0, 100, 1).
VCPInfo[] capabilityStringOtherMonitorInfo = {
            new VCPInfo("BRIGHTNESS", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 1)),
            new VCPInfo("CONTRAST", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 1)),
            new VCPInfo("SHARPNESS", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 10)),
            new VCPInfo("GAMMA", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum> {
                GAMMA.ONE_POINT_EIGHT,
                GAMMA.TWO_POINT_ZERO,
                GAMMA.TWO_POINT_TWO,
                GAMMA.TWO_POINT_FOUR,
                GAMMA.TWO_POINT_SIX,
                GAMMA.S_CURVE
            })),
            new VCPInfo("HUE", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 1)),
            new VCPInfo("SATURATION", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 1)),
            new VCPInfo("SATURATION_RED", new List<MccsCommandType>{MccsCommandType.GET,MccsCommandType.SET}, new SupportedParamInfo(0,100,1)),
            new VCPInfo("SATURATION_GREEN", new List<MccsCommandType>{MccsCommandType.GET,MccsCommandType.SET}, new SupportedParamInfo(0,100,1)),
            new VCPInfo("SATURATION_BLUE", new List<MccsCommandType>{MccsCommandType.GET,MccsCommandType.SET}, new SupportedParamInfo(0,100,1)),
            new VCPInfo("SATURATION_CYAN", new List<MccsCommandType>{MccsCommandType.GET,MccsCommandType.SET}, new SupportedParamInfo(0,100,1)),
            new VCPInfo("SATURATION_YELLOW", new List<MccsCommandType>{MccsCommandType.GET,MccsCommandType.SET}, new SupportedParamInfo(0,100,1)),
            new VCPInfo("SATURATION_MAGENTA", new List<MccsCommandType>{MccsCommandType.GET,MccsCommandType.SET}, new SupportedParamInfo(0,100,1)),
            new VCPInfo("COLOR_TEMPERATURE", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo( new List<Enum> {
                COLOR_TEMPERATURE.NEUTRAL,
                COLOR_TEMPERATURE.WARM,
                COLOR_TEMPERATURE.COOL,
                COLOR_TEMPERATURE.CUSTOM,
            })),
            new VCPInfo("COLOR_TEMPERATURE_B", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 1)),
            new VCPInfo("COLOR_TEMPERATURE_G", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 1)),
            new VCPInfo("COLOR_TEMPERATURE_R", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 1)),
            new VCPInfo( "ASPECT_RATIO", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo( new List<Enum>{
                ASPECT_RATIO.SIXTEEN_BY_NINE,
                ASPECT_RATIO.AUTO_RESIZE,
                ASPECT_RATIO.ORIGINAL
            })),
            new VCPInfo("INPUT_SOURCES", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                INPUT_SOURCES.HDMI1,
                INPUT_SOURCES.HDMI2,
                INPUT_SOURCES.DP,
            })),
            new VCPInfo("VOLUME_SPEAKER", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 1)),
            new VCPInfo("VOLUME_HEADPHONE", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(0, 100, 1)),
            new VCPInfo("LANGUAGE", new List<MccsCommandType>{ MccsCommandType.GET, MccsCommandType.SET }, new SupportedParamInfo(new List<Enum>{
                LANGUAGE.ENGLISH,
                LANGUAGE.FRENCH,
                LANGUAGE.SPANISH,
                LANGUAGE.GERMAN,
                LANGUAGE.ITALIAN,
                LANGUAGE.PORTUGUESE,
                LANGUAGE.DUTCH,
                LANGUAGE.SWEDISH,
                LANGUAGE.FINNISH,
                LANGUAGE.POLISH,
                LANGUAGE.TURKISH,
                LANGUAGE.RUSSIAN,
                LANGUAGE.CHINESE_SIMPLIFIED,
                LANGUAGE.CHINESE_TRADITIONAL,
                LANGUAGE.JAPANESE,
                LANGUAGE.KOREAN
            })),
            new VCPInfo("SOFTWARE_VERSION", new List<MccsCommandType>{ MccsCommandType.GET }, new SupportedParamInfo(0, 255, 1))
        };

        // The static members receive these arrays themselves, not copies. Anything that changes an
        // element is seen through every reference, including both 27Q10 keys below.
        SDM_U27M90Info = capabilityStringSDM_U27M90Info;
        SDM_F27M30Info = capabilityStringSDM_F27M30Info;
        SDM_27Q10S_27Q10L_Info = capabilityStringSDM_27Q10S_27Q10L_Info;
        SDM_27U9M2Info = capabilityStringSDM_27U9M2Info;
        SDM_27Q102Info = capabilityStringSDM_27Q102Info;
        // OtherMonitorInfo is not added to the dictionary below, so a lookup by model there never
        // returns it.
        OtherMonitorInfo = capabilityStringOtherMonitorInfo;


        // This must stay after the assignments above, because it reads those static members;
        // placed earlier, it would store nulls. Keys must be distinct, or the initialiser throws.
        // A model not listed here is missing from the dictionary, so use TryGetValue rather than
        // the indexer.
        SupportedModelVCPInfoDictionary = new Dictionary<CAPABILITY_STRING_MODEL, VCPInfo[]> {
            {CAPABILITY_STRING_MODEL.SDM_U27M90, SDM_U27M90Info},
            {CAPABILITY_STRING_MODEL.SDM_F27M30, SDM_F27M30Info},
            {CAPABILITY_STRING_MODEL.SDM_27U9M2, SDM_27U9M2Info},
            {CAPABILITY_STRING_MODEL.SDM_27Q10S, SDM_27Q10S_27Q10L_Info},
            {CAPABILITY_STRING_MODEL.SDM_27Q10L, SDM_27Q10S_27Q10L_Info},
            {CAPABILITY_STRING_MODEL.SDM_27Q102, SDM_27Q102Info},
        };

        }
    }
}
