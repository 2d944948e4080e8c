/*
 * Describes which monitor models this program knows and what each one can do over the monitor
 * control (MCCS/VCP) protocol, using fixed static tables that are never changed after start-up.
 * ConvertToModelValue turns a model string into a CAPABILITY_STRING_MODEL. That enum then keys
 * SupportedModelVCPInfoDictionary and the preset-text table. The query methods filter the chosen
 * model's VCPInfo entries by code name, command type or parameter, and AnalizeMCCSCommand checks a
 * whole MccsCommand against the same entries. A model missing from the dictionary gets false,
 * empty or zero answers from the query methods, while AnalizeMCCSCommand throws for it.
 */
using PCWidget.ViewModel;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PCWidget.Communication
{
    internal static partial class MonitorDeviceConfig
    {
        public static readonly int MAX_MONITORS = 10;
        /// <summary>
        /// Maps each VCP code name to its protocol byte, and the ReadOnlyDictionary wrapper stops
        /// callers from adding or removing names. The map only works from name to byte. Several
        /// names share one byte (0x02, 0x0C, 0xE8 and 0xA9 each appear twice), so a byte alone does
        /// not identify one name. Every VcpCode used in the per-model VCPInfo arrays below must be
        /// a key here, or the VcpCodes indexer inside AnalizeMCCSCommand throws
        /// KeyNotFoundException.
        /// </summary>
        public static readonly ReadOnlyDictionary<string, byte> VcpCodes = new ReadOnlyDictionary<string, byte>(new Dictionary<string, byte>()
        {
            { "IMAGE_SKEW_MODES", 0x23 },
            { "ACOUSTIC_NOISE_LEVEL", 0x2A },
            { "INPUT_SELECT", 0x60 },
            { "AUDIO_VOLUME_INCREMENT", 0x8C },
            { "DVI_BLACK_LEVEL_US", 0x91 },
            { "PICTURE_BOOST", 0x92 },
            { "BRIGHTNESS_CONTRAST_ENHANCEMENT", 0x93 },
            { "PICTURE_SHARPNESS_VCP", 0x94 },
            { "HDR_TONE_MAPPING", 0x95 },
            { "PICTURE_SHARPNESS_DP", 0x9B },
            { "TIMING_MESSAGE_OR_COMMAND", 0xA7 },
            { "DISPLAYPORT_FAST_LINK_TRAINING_STATUS", 0xA9 },
            { "SDR_RISE_TIME_FROM_RTINGS", 0xB1 },
            { "BLACK_EQUALIZER", 0xBB },
            { "BLACK_EQUALIZER_ON_GRAY_COLOR", 0xBC },
            { "SIGNAL_SOURCE", 0xCA },
            { "DISPLAY_RESPONSE_TIME", 0xCE },
            { "DISPLAY_PORT_RECEIVE_CAPABILITIES", 0xCF },
            { "DISPLAY_RESET", 0xD6 },
            { "RESET_MONITOR", 0xDE },
            { "RESET_VCP", 0xDF },
            { "HDR_DISPLAY_MODES", 0xDC },
            { "RESET_COLOUR_TEMPERATURE", 0xE9 },
            { "BACKUP_PICTURE_MODE", 0xEB },
            { "DISPLAYPORT_LINK_RATE", 0xEC },
            { "DISPLAYPORT_LINK_BW_LANE_COUNT", 0xED },
            { "DISPLAYPORT_LINK_TRAINING_RESULT", 0xEE },
            { "CAPABILITIES_REQUEST", 0xF0 },
            { "OSD", 0xF1 },
            { "SWITCH_AUTO_SELECT", 0xF2 },
            { "BACKLIGHT_BRIGHTNESS", 0xF3 },
            { "CONTROL_ON_OFF", 0xF4 },
            { "SPEAKER_PRIORITY_MODE", 0xF5 },
            { "AMBIENT_LIGHT_SENSOR_MODE", 0xF7 },
            { "POWER_SAVING_SETTING", 0xF8 },
            { "KVM_SET", 0xFA },
            { "GAMING_ADD_ON_FUNCTION", 0xFB },
            { "GAMING_ADD_ON_FUNCTION_STATUS", 0xFC },
            { "SYSTEM_POWER_SAVE", 0xFE },
            { "TEN_POINTS_COLOR_ADJUSTMENT", 0xFF },
            { "REGISTER_ACCESS", 0x01 },
            { "MT9052_VERSION", 0xAA },
            { "LOAD_COLOR_SETUP", 0x02 },
            { "SAVE_CLEAR_COLOR_SETUP", 0x0C },
            { "PICTURE_BRIGHTNESS", 0x10 },
            { "PICTURE_CONTRAST", 0x12 },
            { "SELECT_LUT_SIZE", 0x73 },
            { "LUT_SIZE", 0x74 },
            { "SINGLE_POINT_LUT_OPERATION", 0x75 },
            { "BLOCK_LUT_OPERATION", 0x76 },
            { "LUT_PROTOCOL_CLASS", 0x77 },
            { "LUT_SIGNATURE_RESPONSE", 0xC9 },
            { "COLOR_TEMPERATURE_INCREMENT", 0x0B },
            { "COLOR_TEMPERATURE_REQUEST", 0x0C },
            { "COLOR_TEMPERATURE_REQUEST_NATIVE", 0x0C2 },
            { "NEW_CONTROL_VALUE", 0x02 },
            { "FACTORY_RESET_OSD", 0xE8 },
            { "FACTORY_LANGUAGE", 0xE8 },
            { "HORIZONTAL_MOIRE", 0x56 },
            { "VERTICAL_MOIRE", 0x57 },
            { "MOIRE_ON_OFF", 0x58 },
            { "ADAPTIVE_SYNC_VRR", 0xE3 },
            { "UNIFORMITY_GUIDE_EFFECT", 0x85 },
            { "TWENTYFOUR_POINT_FIVE_INCH_MODE", 0x86 },
            { "VIDEO_GAMMA", 0x72 },
            { "FUSION_UI_VERSION", 0xA9 },
            { "LOGOTYPE_READ_WRITE", 0xAB },
            { "OVERDRIVE_LEVEL", 0xA0 },
            { "HDR_VIDEO_GAMMA_VALUE", 0x87 },
        });
        /// <summary>
        /// Matching is exact and case-sensitive. Any string not listed, including an empty string
        /// or null, falls to the default branch and throws ArgumentException rather than returning
        /// a fallback model.
        /// </summary>
        public static CAPABILITY_STRING_MODEL ConvertToModelValue(string modelString)
        {
            switch (modelString)
            {
                // Both labels fall through to the same return, so "UHD" and "SDM-U27M90" give the
                // same enum value.
                case "UHD":
                case "SDM-U27M90":
                    return CAPABILITY_STRING_MODEL.SDM_U27M90;
                case "SDM-F27M30":
                    return CAPABILITY_STRING_MODEL.SDM_F27M30;
                case "SDM-27U9M2":
                    return CAPABILITY_STRING_MODEL.SDM_27U9M2;
                case "SDM-27Q10S":
                    return CAPABILITY_STRING_MODEL.SDM_27Q10S;
                case "SDM-27Q10L":
                    return CAPABILITY_STRING_MODEL.SDM_27Q10L;
                case "SDM-27Q102":
                    return CAPABILITY_STRING_MODEL.SDM_27Q102;
                default:
                    throw new ArgumentException("modelString is not supported");
            }
        }
        /// <summary>
        /// Two-level table: preset byte first, then model, giving the text shown for that preset.
        /// The two models accepted by IsGrayoutPictureAdjustmentWithNotGamePreset have an entry
        /// under every byte listed. The other four models appear only under 0x01, 0x02, 0x08, 0x09,
        /// 0x0F (three of them), 0x13, 0x15, 0x16, 0x19, 0x1A and 0x1B. One byte can give different
        /// text per model; under 0x13, for example, the first two models read "CAD-CAM" and the
        /// others "ProGraphic". Within any one model, no text is used twice.
        /// </summary>
        private static readonly Dictionary<byte, Dictionary<CAPABILITY_STRING_MODEL, string>> presetModeTextForProfile = new Dictionary<byte, Dictionary<CAPABILITY_STRING_MODEL, string>>
        {
            {
                0x0001,
                new Dictionary<CAPABILITY_STRING_MODEL, string>
                {
                    { CAPABILITY_STRING_MODEL.SDM_U27M90, "DCI-P3" },
                    { CAPABILITY_STRING_MODEL.SDM_F27M30, "DCI-P3" },
                    { CAPABILITY_STRING_MODEL.SDM_27U9M2, "DCI-P3" },
                    { CAPABILITY_STRING_MODEL.SDM_27Q10S, "DCI-P3" },
                    { CAPABILITY_STRING_MODEL.SDM_27Q10L, "DCI-P3" },
                    { CAPABILITY_STRING_MODEL.SDM_27Q102, "DCI-P3" }
                }
            },
            {
                0x0002,
                new Dictionary<CAPABILITY_STRING_MODEL, string>
                {
                    { CAPABILITY_STRING_MODEL.SDM_U27M90, "NTSC" },
                    { CAPABILITY_STRING_MODEL.SDM_F27M30, "NTSC" },
                    { CAPABILITY_STRING_MODEL.SDM_27U9M2, "NTSC" },
                    { CAPABILITY_STRING_MODEL.SDM_27Q10S, "NTSC" },
                    { CAPABILITY_STRING_MODEL.SDM_27Q10L, "NTSC" },
                    { CAPABILITY_STRING_MODEL.SDM_27Q102, "NTSC" }
                }
            },
            {
                0x0003,
                new Dictionary<CAPABILITY_STRING_MODEL, string>
                {
                    { CAPABILITY_STRING_MODEL.SDM_U27M90, "Movie" },
                    { CAPABILITY_STRING_MODEL.SDM_F27M30, "Movie" },
                }
            },
            {
                0x0004,
                new Dictionary<CAPABILITY_STRING_MODEL, string>
                {
                    { CAPABILITY_STRING_MODEL.SDM_U27M90, "Programming" },
                    { CAPABILITY_STRING_MODEL.SDM_F27M30, "Programming" },
                }
            },
            {
                0x0005,
                new Dictionary<CAPABILITY_STRING_MODEL, string>
                {
                    { CAPABILITY_STRING_MODEL.SDM_U27M90, "LIGHTNING" },
                    { CAPABILITY_STRING_MODEL.SDM_F27M30, "LIGHTNING" },
                }
            },
            {
                0x0008,
                new Dictionary<CAPABILITY_STRING_MODEL, string>
                {
                    { CAPABILITY_STRING_MODEL.SDM_U27M90, "Adobe RGB" },
                    { CAPABILITY_STRING_MODEL.SDM_F27M30, "Adobe RGB" },
                    { CAPABILITY_STRING_MODEL.SDM_27U9M2, "Adobe" },
                    { CAPABILITY_STRING_MODEL.SDM_27Q10S, "Adobe" },
                    { CAPABILITY_STRING_MODEL.SDM_27Q10L, "Adobe" },
                    { CAPABILITY_STRING_MODEL.SDM_27Q102, "Adobe" }
                }
            },
            {
                0x0009,
                new Dictionary<CAPABILITY_STRING_MODEL, string>
                {
                    { CAPABILITY_STRING_MODEL.SDM_U27M90, "sRGB" },
                    { CAPABILITY_STRING_MODEL.SDM_F27M30, "sRGB" },
                    { CAPABILITY_STRING_MODEL.SDM_27U9M2, "sRGB" },
                    { CAPABILITY_STRING_MODEL.SDM_27Q10S, "sRGB" },
                    { CAPABILITY_STRING_MODEL.SDM_27Q10L, "sRGB" },
                    { CAPABILITY_STRING_MODEL.SDM_27Q102, "sRGB" }
                }
            },
            {
                0x000B,
                new Dictionary<CAPABILITY_STRING_MODEL, string>
                {
                    { CAPABILITY_STRING_MODEL.SDM_U27M90, "THX-cinema" },
                    { CAPABILITY_STRING_MODEL.SDM_F27M30, "THX-cinema" },
                }
            },
            {
                0x000C,
                new Dictionary<CAPABILITY_STRING_MODEL, string>
                {
                    { CAPABILITY_STRING_MODEL.SDM_U27M90, "THX-game" },
                    { CAPABILITY_STRING_MODEL.SDM_F27M30, "THX-game" },
                }
            },
            {
                0x000D,
                new Dictionary<CAPABILITY_STRING_MODEL, string>
                {
                    { CAPABILITY_STRING_MODEL.SDM_U27M90, "SOLARIZED" },
                    { CAPABILITY_STRING_MODEL.SDM_F27M30, "SOLARIZED" },
                }
            },
            {
                0x000E,
                new Dictionary<CAPABILITY_STRING_MODEL, string>
                {
                    { CAPABILITY_STRING_MODEL.SDM_U27M90, "CONTRAST_ENHANCE" },
                    { CAPABILITY_STRING_MODEL.SDM_F27M30, "CONTRAST_ENHANCE" },
                }
            },
            {
                0x000F,
                new Dictionary<CAPABILITY_STRING_MODEL, string>
                {
                    { CAPABILITY_STRING_MODEL.SDM_U27M90, "Display-P3" },
                    { CAPABILITY_STRING_MODEL.SDM_F27M30, "Display-P3" },
                    { CAPABILITY_STRING_MODEL.SDM_27Q10S, "Display-P3" },
                    { CAPABILITY_STRING_MODEL.SDM_27Q10L, "Display-P3" },
                    { CAPABILITY_STRING_MODEL.SDM_27Q102, "Display-P3" }
                }
            },
            {
                0x0011,
                new Dictionary<CAPABILITY_STRING_MODEL, string>
                {
                    { CAPABILITY_STRING_MODEL.SDM_U27M90, "TV" },
                    { CAPABILITY_STRING_MODEL.SDM_F27M30, "TV" },
                }
            },
            {
                0x0013,
                new Dictionary<CAPABILITY_STRING_MODEL, string>
                {
                    { CAPABILITY_STRING_MODEL.SDM_U27M90, "CAD-CAM" },
                    { CAPABILITY_STRING_MODEL.SDM_F27M30, "CAD-CAM" },
                    { CAPABILITY_STRING_MODEL.SDM_27U9M2, "ProGraphic" },
                    { CAPABILITY_STRING_MODEL.SDM_27Q10S, "ProGraphic" },
                    { CAPABILITY_STRING_MODEL.SDM_27Q10L, "ProGraphic" },
                    { CAPABILITY_STRING_MODEL.SDM_27Q102, "ProGraphic" }
                }
            },
            {
                0x0014,
                new Dictionary<CAPABILITY_STRING_MODEL, string>
                {
                    { CAPABILITY_STRING_MODEL.SDM_U27M90, "STANDARD" },
                    { CAPABILITY_STRING_MODEL.SDM_F27M30, "STANDARD" },
                }
            },
            {
                0x0015,
                new Dictionary<CAPABILITY_STRING_MODEL, string>
                {
                    { CAPABILITY_STRING_MODEL.SDM_U27M90, "B.Light" },
                    { CAPABILITY_STRING_MODEL.SDM_F27M30, "B.Light" },
                    { CAPABILITY_STRING_MODEL.SDM_27U9M2, "B.Light" },
                    { CAPABILITY_STRING_MODEL.SDM_27Q10S, "B.Light" },
                    { CAPABILITY_STRING_MODEL.SDM_27Q10L, "B.Light" },
                    { CAPABILITY_STRING_MODEL.SDM_27Q102, "B.Light" }
                }
            },
            {
                0x0016,
                new Dictionary<CAPABILITY_STRING_MODEL, string>
                {
                    { CAPABILITY_STRING_MODEL.SDM_U27M90, "DIM" },
                    { CAPABILITY_STRING_MODEL.SDM_F27M30, "DIM" },
                    { CAPABILITY_STRING_MODEL.SDM_27U9M2, "DIM" },
                    { CAPABILITY_STRING_MODEL.SDM_27Q10S, "DIM" },
                    { CAPABILITY_STRING_MODEL.SDM_27Q10L, "DIM" },
                    { CAPABILITY_STRING_MODEL.SDM_27Q102, "DIM" }
                }
            },
            {
                0x0017,
                new Dictionary<CAPABILITY_STRING_MODEL, string>
                {
                    { CAPABILITY_STRING_MODEL.SDM_U27M90, "Multi Screen" },
                    { CAPABILITY_STRING_MODEL.SDM_F27M30, "Multi Screen" },
                }
            },
            {
                0x0018,
                new Dictionary<CAPABILITY_STRING_MODEL, string>
                {
                    { CAPABILITY_STRING_MODEL.SDM_U27M90, "DARKROOM" },
                    { CAPABILITY_STRING_MODEL.SDM_F27M30, "DARKROOM" },
                }
            },
            {
                0x0019,
                new Dictionary<CAPABILITY_STRING_MODEL, string>
                {
                    { CAPABILITY_STRING_MODEL.SDM_U27M90, "LOW_BLUE_LIGHT" },
                    { CAPABILITY_STRING_MODEL.SDM_F27M30, "LOW_BLUE_LIGHT" },
                    { CAPABILITY_STRING_MODEL.SDM_27U9M2, "LOW_BLUE_LIGHT" },
                    { CAPABILITY_STRING_MODEL.SDM_27Q10S, "LOW_BLUE_LIGHT" },
                    { CAPABILITY_STRING_MODEL.SDM_27Q10L, "LOW_BLUE_LIGHT" },
                    { CAPABILITY_STRING_MODEL.SDM_27Q102, "LOW_BLUE_LIGHT" }
                }
            },
            {
                0x001A,
                new Dictionary<CAPABILITY_STRING_MODEL, string>
                {
                    { CAPABILITY_STRING_MODEL.SDM_U27M90, "BR_M1" },
                    { CAPABILITY_STRING_MODEL.SDM_F27M30, "BR_M1" },
                    { CAPABILITY_STRING_MODEL.SDM_27U9M2, "BR_M1" },
                    { CAPABILITY_STRING_MODEL.SDM_27Q10S, "BR_M1" },
                    { CAPABILITY_STRING_MODEL.SDM_27Q10L, "BR_M1" },
                    { CAPABILITY_STRING_MODEL.SDM_27Q102, "BR_M1" }
                }
            },
            {
                0x001B,
                new Dictionary<CAPABILITY_STRING_MODEL, string>
                {
                    { CAPABILITY_STRING_MODEL.SDM_U27M90, "User Define" },
                    { CAPABILITY_STRING_MODEL.SDM_F27M30, "User Define" },
                    { CAPABILITY_STRING_MODEL.SDM_27U9M2, "User Define" },
                    { CAPABILITY_STRING_MODEL.SDM_27Q10S, "User Define" },
                    { CAPABILITY_STRING_MODEL.SDM_27Q10L, "User Define" },
                    { CAPABILITY_STRING_MODEL.SDM_27Q102, "User Define" }
                }
            }
        };
        /// <summary>
        /// Uses two plain indexer lookups, so an unlisted preset byte, or a model with no text
        /// under that byte, throws KeyNotFoundException. For example, 0x16 gives "DIM" for every
        /// model, while 0x03 with the SDM_27Q102 model throws.
        /// </summary>
        public static string ConvertToPresetModeTextForProfile(CAPABILITY_STRING_MODEL model, byte presetValue)
        {
            return presetModeTextForProfile[presetValue][model];
        }
        public static byte ConvertToPresetModeValueForProfile(CAPABILITY_STRING_MODEL model, string presetText)
        {
            // Scans every preset and keeps those where this model has an entry whose text equals
            // presetText exactly (ordinal and case-sensitive). It returns the first matching key,
            // and First throws InvalidOperationException when nothing matches. Each model's texts
            // are distinct, so at most one key can match: "User Define" gives 0x1B for any model.
            // That makes this method the inverse of ConvertToPresetModeTextForProfile for every
            // pair in the table.
            return presetModeTextForProfile
                .Where(x => x.Value.TryGetValue(model, out string? text) && text == presetText)
                .Select(y => y.Key)
                .First();
        }
        /// <summary>
        /// Capability list for one model. Each VCPInfo names a key of VcpCodes, lists the
        /// MccsCommandType values allowed for it, and optionally carries a LookUpTable or
        /// Continuous parameter descriptor that the checks below read through ParamInfo. Entries
        /// allowing only GetVcpCodeValue are dropped by any query filtered on
        /// NonContinuousSetVcpCodeValue.
        /// </summary>
        private static readonly VCPInfo[] SDM_U27M90Info = new VCPInfo[]
        {
            new VCPInfo("VIDEO_GAMMA", new MccsCommandType[]{ MccsCommandType.GetVcpCodeValue, MccsCommandType.NonContinuousSetVcpCodeValue }, new LookUpTable(3, new byte[]{ 0x00, 0x01, 0x03 },new byte[]{ 0x00, 0x01, 0x03 })),
            new VCPInfo("FUSION_UI_VERSION", new MccsCommandType[]{ MccsCommandType.GetVcpCodeValue }, new Continuous(255, 255, 1)),
            new VCPInfo("LOGOTYPE_READ_WRITE", new MccsCommandType[]{ MccsCommandType.GetVcpCodeValue, MccsCommandType.NonContinuousSetVcpCodeValue }, new LookUpTable(3, new byte[]{ 0x00, 0x01, 0x03 },new byte[]{ 0x00, 0x01, 0x03 })),
            new VCPInfo("OVERDRIVE_LEVEL", new MccsCommandType[]{ MccsCommandType.GetVcpCodeValue, MccsCommandType.NonContinuousSetVcpCodeValue }, new Continuous(0, 3, 1)),
            new VCPInfo("UNIFORMITY_GUIDE_EFFECT", new MccsCommandType[]{ MccsCommandType.GetVcpCodeValue, MccsCommandType.NonContinuousSetVcpCodeValue }, new Continuous(0, 8, 1)),
            new VCPInfo("TWENTYFOUR_POINT_FIVE_INCH_MODE", new MccsCommandType[]{ MccsCommandType.GetVcpCodeValue, MccsCommandType.NonContinuousSetVcpCodeValue }, new Continuous(0, 2, 1)),
            new VCPInfo("HDR_VIDEO_GAMMA_VALUE", new MccsCommandType[]{ MccsCommandType.GetVcpCodeValue }, new LookUpTable(2, new byte[]{ 0x00, 0x01 }, new byte[]{ 0x00, 0x01 })),
        };
        /// <summary>
        /// Has the same entries as the previous array but is a separate instance, so either model's
        /// capabilities can be edited without touching the other's.
        /// </summary>
        private static readonly VCPInfo[] SDM_F27M30Info = new VCPInfo[]
        {
            new VCPInfo("VIDEO_GAMMA", new MccsCommandType[]{ MccsCommandType.GetVcpCodeValue, MccsCommandType.NonContinuousSetVcpCodeValue }, new LookUpTable(3, new byte[]{ 0x00, 0x01, 0x03 },new byte[]{ 0x00, 0x01, 0x03 })),
            new VCPInfo("FUSION_UI_VERSION", new MccsCommandType[]{ MccsCommandType.GetVcpCodeValue }, new Continuous(255, 255, 1)),
            new VCPInfo("LOGOTYPE_READ_WRITE", new MccsCommandType[]{ MccsCommandType.GetVcpCodeValue, MccsCommandType.NonContinuousSetVcpCodeValue }, new LookUpTable(3, new byte[]{ 0x00, 0x01, 0x03 },new byte[]{ 0x00, 0x01, 0x03 })),
            new VCPInfo("OVERDRIVE_LEVEL", new MccsCommandType[]{ MccsCommandType.GetVcpCodeValue, MccsCommandType.NonContinuousSetVcpCodeValue }, new Continuous(0, 3, 1)),
            new VCPInfo("UNIFORMITY_GUIDE_EFFECT", new MccsCommandType[]{ MccsCommandType.GetVcpCodeValue, MccsCommandType.NonContinuousSetVcpCodeValue }, new Continuous(0, 8, 1)),
            new VCPInfo("TWENTYFOUR_POINT_FIVE_INCH_MODE", new MccsCommandType[]{ MccsCommandType.GetVcpCodeValue, MccsCommandType.NonContinuousSetVcpCodeValue }, new Continuous(0, 2, 1)),
            new VCPInfo("HDR_VIDEO_GAMMA_VALUE", new MccsCommandType[]{ MccsCommandType.GetVcpCodeValue }, new LookUpTable(2, new byte[]{ 0x00, 0x01 }, new byte[]{ 0x00, 0x01 })),
        };
        /// <summary>
        /// One array shared by two dictionary keys, so any change here applies to both models. The
        /// two entries built without a descriptor argument allow reads only.
        /// </summary>
        private static readonly VCPInfo[] SDM_27Q10S_27Q10L_Info = new VCPInfo[]
        {
            new VCPInfo("VIDEO_GAMMA", new MccsCommandType[]{ MccsCommandType.GetVcpCodeValue, MccsCommandType.NonContinuousSetVcpCodeValue }, new LookUpTable(3, new byte[]{ 0x00, 0x01, 0x03 },new byte[]{ 0x00, 0x01, 0x03 })),
            new VCPInfo("LOGOTYPE_READ_WRITE", new MccsCommandType[]{ MccsCommandType.GetVcpCodeValue }),
            new VCPInfo("FUSION_UI_VERSION", new MccsCommandType[]{ MccsCommandType.GetVcpCodeValue }),
            new VCPInfo("UNIFORMITY_GUIDE_EFFECT", new MccsCommandType[]{ MccsCommandType.GetVcpCodeValue, MccsCommandType.NonContinuousSetVcpCodeValue }, new Continuous(0, 8, 1)),
        };
        /// <summary>
        /// Unlike the shared array above, this model can also set overdrive level and the
        /// twenty-four-point-five-inch mode, and can read the HDR gamma value.
        /// </summary>
        private static readonly VCPInfo[] SDM_27U9M2Info = new VCPInfo[]
        {
            new VCPInfo("VIDEO_GAMMA", new MccsCommandType[]{ MccsCommandType.GetVcpCodeValue, MccsCommandType.NonContinuousSetVcpCodeValue }, new LookUpTable(3, new byte[]{ 0x00, 0x01, 0x03 },new byte[]{ 0x00, 0x01, 0x03 })),
            new VCPInfo("LOGOTYPE_READ_WRITE", new MccsCommandType[]{ MccsCommandType.GetVcpCodeValue }),
            new VCPInfo("FUSION_UI_VERSION", new MccsCommandType[]{ MccsCommandType.GetVcpCodeValue }),
            new VCPInfo("OVERDRIVE_LEVEL", new MccsCommandType[]{ MccsCommandType.GetVcpCodeValue, MccsCommandType.NonContinuousSetVcpCodeValue }, new Continuous(0, 3, 1)),
            new VCPInfo("UNIFORMITY_GUIDE_EFFECT", new MccsCommandType[]{ MccsCommandType.GetVcpCodeValue, MccsCommandType.NonContinuousSetVcpCodeValue }, new Continuous(0, 8, 1)),
            new VCPInfo("TWENTYFOUR_POINT_FIVE_INCH_MODE", new MccsCommandType[]{ MccsCommandType.GetVcpCodeValue, MccsCommandType.NonContinuousSetVcpCodeValue }, new Continuous(0, 2, 1)),
            new VCPInfo("HDR_VIDEO_GAMMA_VALUE", new MccsCommandType[]{ MccsCommandType.GetVcpCodeValue }, new LookUpTable(2, new byte[]{ 0x00, 0x01 }, new byte[]{ 0x00, 0x01 })),
        };
        /// <summary>
        /// Only the gamma entry is listed, so every other code is reported as unsupported for this
        /// model.
        /// </summary>
        private static readonly VCPInfo[] SDM_27Q102Info = new VCPInfo[]
        {
            new VCPInfo("VIDEO_GAMMA", new MccsCommandType[]{ MccsCommandType.GetVcpCodeValue, MccsCommandType.NonContinuousSetVcpCodeValue }, new LookUpTable(3, new byte[]{ 0x00, 0x01, 0x03 },new byte[]{ 0x00, 0x01, 0x03 })),
        };
        private static readonly VCPInfo[] OtherMonitorInfo = new VCPInfo[]
        {
            new VCPInfo("VIDEO_GAMMA", new MccsCommandType[]{ MccsCommandType.GetVcpCodeValue, MccsCommandType.NonContinuousSetVcpCodeValue }, new LookUpTable(3, new byte[]{ 0x00, 0x01, 0x03 },new byte[]{ 0x00, 0x01, 0x03 })),
            new VCPInfo("LOGOTYPE_READ_WRITE", new MccsCommandType[]{ MccsCommandType.GetVcpCodeValue, MccsCommandType.NonContinuousSetVcpCodeValue }, new LookUpTable(3, new byte[]{ 0x00, 0x01, 0x03 },new byte[]{ 0x00, 0x01, 0x03 })),
            new VCPInfo("OVERDRIVE_LEVEL", new MccsCommandType[]{ MccsCommandType.GetVcpCodeValue, MccsCommandType.NonContinuousSetVcpCodeValue }, new Continuous(0, 3, 1)),
            new VCPInfo("UNIFORMITY_GUIDE_EFFECT", new MccsCommandType[]{ MccsCommandType.GetVcpCodeValue, MccsCommandType.NonContinuousSetVcpCodeValue }, new Continuous(0, 8, 1)),
            new VCPInfo("TWENTYFOUR_POINT_FIVE_INCH_MODE", new MccsCommandType[]{ MccsCommandType.GetVcpCodeValue, MccsCommandType.NonContinuousSetVcpCodeValue }, new Continuous(0, 2, 1)),
            new VCPInfo("HDR_VIDEO_GAMMA_VALUE", new MccsCommandType[]{ MccsCommandType.GetVcpCodeValue }, new LookUpTable(2, new byte[]{ 0x00, 0x01 }, new byte[]{ 0x00, 0x01 })),
        };
        /// <summary>
        /// Central lookup used by every capability query and by AnalizeMCCSCommand. Only these six
        /// enum values are keys, and two of them point to the same shared array.
        /// </summary>
        private static readonly Dictionary<CAPABILITY_STRING_MODEL, VCPInfo[]> SupportedModelVCPInfoDictionary = new Dictionary<CAPABILITY_STRING_MODEL, VCPInfo[]>
        {
            { CAPABILITY_STRING_MODEL.SDM_U27M90, SDM_U27M90Info },
            { CAPABILITY_STRING_MODEL.SDM_F27M30, SDM_F27M30Info },
            { CAPABILITY_STRING_MODEL.SDM_27U9M2, SDM_27U9M2Info },
            { CAPABILITY_STRING_MODEL.SDM_27Q10S, SDM_27Q10S_27Q10L_Info },
            { CAPABILITY_STRING_MODEL.SDM_27Q10L, SDM_27Q10S_27Q10L_Info },
            { CAPABILITY_STRING_MODEL.SDM_27Q102, SDM_27Q102Info },
        };
        /// <summary>
        /// Returns true only for SDM_U27M90 and SDM_F27M30. A null model fails the pattern and
        /// returns false.
        /// </summary>
        public static bool IsGrayoutPictureAdjustmentWithNotGamePreset(CAPABILITY_STRING_MODEL? model)
        {
            if (model is CAPABILITY_STRING_MODEL.SDM_U27M90 or CAPABILITY_STRING_MODEL.SDM_F27M30)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Uses the same two-model rule as IsGrayoutPictureAdjustmentWithNotGamePreset and also
        /// returns false for null.
        /// </summary>
        public static bool IsGrayoutAspectRatioOriginalWithHDR(CAPABILITY_STRING_MODEL? model)
        {
            if (model is CAPABILITY_STRING_MODEL.SDM_U27M90 or CAPABILITY_STRING_MODEL.SDM_F27M30)
            {
                return true;
            }
            return false;
        }
        // ゲームプリセットの個数が２つである機種かどうか
        public static bool IsSupportBothSDRAndHDRPresets(MonitorDeviceTab? monitor)
        {
            // With a null monitor, the null-conditional access yields a null Model, the pattern
            // does not match, and the method returns false.
            if (monitor?.Model
                is CAPABILITY_STRING_MODEL.SDM_27U9M2
                or CAPABILITY_STRING_MODEL.SDM_27Q10S
                or CAPABILITY_STRING_MODEL.SDM_27Q10L
                or CAPABILITY_STRING_MODEL.SDM_27Q102)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// The parameter is not nullable, so every call names a model; only the same two models as
        /// the gray-out checks return true.
        /// </summary>
        public static bool IsHdrPresetFixedValue(CAPABILITY_STRING_MODEL model)
        {
            if (model is CAPABILITY_STRING_MODEL.SDM_U27M90 or CAPABILITY_STRING_MODEL.SDM_F27M30)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns whether a confirmation should be shown for a power-saving change, and hands back
        /// the message to use through msg. Which message is chosen, and which directions of change
        /// need one, depend on the model.
        /// </summary>
        public static bool IsShowPowerSavingChangingMessage(
            MonitorDeviceTab? monitor,
            POWER_SAVING currentVal,
            POWER_SAVING setVal,
            out StandardMessageDialogMessageArgs? msg
            )
        {
            switch (monitor?.Model)
            {
                // msg is filled in even when the return value is false, so callers must test the
                // result before using msg. Only an ON to OFF change returns true here.
                case CAPABILITY_STRING_MODEL.SDM_U27M90:
                    msg = new StandardMessageDialogMessageArgs(Properties.StringResources.STR_M_POWER_SAVING_CONFIRM4, "STR_M_POWER_SAVING_CONFIRM4");
                    return currentVal == POWER_SAVING.ON && setVal == POWER_SAVING.OFF;
                // Same rule as the previous model, but with a different confirmation string.
                case CAPABILITY_STRING_MODEL.SDM_F27M30:
                    msg = new StandardMessageDialogMessageArgs(Properties.StringResources.STR_M_POWER_SAVING_CONFIRM3, "STR_M_POWER_SAVING_CONFIRM3");
                    return currentVal == POWER_SAVING.ON && setVal == POWER_SAVING.OFF;
                // These four models need a confirmation in both directions, each with its own
                // message. Any other pair of values, such as OFF to OFF, returns false with a null
                // msg.
                case CAPABILITY_STRING_MODEL.SDM_27U9M2:
                case CAPABILITY_STRING_MODEL.SDM_27Q10S:
                case CAPABILITY_STRING_MODEL.SDM_27Q10L:
                case CAPABILITY_STRING_MODEL.SDM_27Q102:
                    if (currentVal == POWER_SAVING.ON && setVal == POWER_SAVING.OFF)
                    {
                        msg = new StandardMessageDialogMessageArgs(Properties.StringResources.STR_M_POWER_SAVING_CONFIRM6, "STR_M_POWER_SAVING_CONFIRM6");
                        return true;
                    }
                    else if (currentVal == POWER_SAVING.OFF && setVal == POWER_SAVING.ON)
                    {
                        msg = new StandardMessageDialogMessageArgs(Properties.StringResources.STR_M_POWER_SAVING_CONFIRM5, "STR_M_POWER_SAVING_CONFIRM5");
                        return true;
                    }
                    msg = null;
                    return false;
            }
            // Reached for models not listed above and for a null monitor; no message is produced.
            msg = null;
            return false;
        }
        /// <summary>
        /// True only for the four models with two game presets, the same set that
        /// IsSupportBothSDRAndHDRPresets accepts. A null monitor returns false.
        /// </summary>
        public static bool IsBlackEqulizerPercentageValue(MonitorDeviceTab? monitor)
        {
            if (monitor?.Model is CAPABILITY_STRING_MODEL.SDM_27U9M2 or CAPABILITY_STRING_MODEL.SDM_27Q10S or CAPABILITY_STRING_MODEL.SDM_27Q10L or CAPABILITY_STRING_MODEL.SDM_27Q102)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Maps an aspect-ratio value to the one that applies on the four models handled by
        /// IsSupportBothSDRAndHDRPresets. Each value moves one step only, because the switch tests
        /// the input and then breaks. ORIGINAL becomes AUTO_RESIZE (not SIXTEEN_BY_NINE), and
        /// AUTO_RESIZE becomes SIXTEEN_BY_NINE. Other values, other models and a null monitor
        /// return the input unchanged.
        /// </summary>
        public static ASPECT_RATIO ConvertAspectRatioValue(MonitorDeviceTab monitor, ASPECT_RATIO currentValue)
        {
            switch (currentValue)
            {
                case ASPECT_RATIO.ORIGINAL:
                    if (monitor?.Model is CAPABILITY_STRING_MODEL.SDM_27U9M2 or CAPABILITY_STRING_MODEL.SDM_27Q10S or CAPABILITY_STRING_MODEL.SDM_27Q10L or CAPABILITY_STRING_MODEL.SDM_27Q102)
                    {
                        currentValue = ASPECT_RATIO.AUTO_RESIZE;
                    }
                    break;
                case ASPECT_RATIO.AUTO_RESIZE:
                    if (monitor?.Model is CAPABILITY_STRING_MODEL.SDM_27U9M2 or CAPABILITY_STRING_MODEL.SDM_27Q10S or CAPABILITY_STRING_MODEL.SDM_27Q10L or CAPABILITY_STRING_MODEL.SDM_27Q102)
                    {
                        currentValue = ASPECT_RATIO.SIXTEEN_BY_NINE;
                    }
                    break;
            }
            return currentValue;
        }
        /// <summary>
        /// Returns the gaming-assist setting names for this model that follow a preset-mode change.
        /// A new array is built on each call.
        /// </summary>
        public static string[] GetGameAssistAfterPresetmodeChanged(MonitorDeviceTab monitor)
        {
            switch (monitor.Model)
            {
                case CAPABILITY_STRING_MODEL.SDM_U27M90:
                case CAPABILITY_STRING_MODEL.SDM_F27M30:
                    // These two models, and any model not matched below, get an empty array, so
                    // callers can loop over the result without a null check.
                    return [];
                case CAPABILITY_STRING_MODEL.SDM_27U9M2:
                    return ["BLACK_EQUALIZER", "MOTION_BLUR_REDUCTION_EFFECT", "MOTION_BLUR_REDUCTION_LATENCY", "RESPONSE_TIME"];
                case CAPABILITY_STRING_MODEL.SDM_27Q10S:
                case CAPABILITY_STRING_MODEL.SDM_27Q10L:
                    return ["BLACK_EQUALIZER", "LOW_LATENCY"];
                case CAPABILITY_STRING_MODEL.SDM_27Q102:
                    return ["BLACK_EQUALIZER", "MOTION_BLUR_REDUCTION_TOGGLE", "LOW_LATENCY"];
            }
            return [];
        }
        /// <summary>
        /// Only two codes have a default defined here, and every other code counts as default. Only
        /// the low byte is compared. For example, ADAPTIVE_SYNC_VRR with low byte 0x01 gives true
        /// and with 0x00 gives false, while TWENTYFOUR_POINT_FIVE_INCH_MODE is default only at
        /// 0x00.
        /// </summary>
        public static bool IsGamingAssistDefaultValue(MccsCommand command)
        {
            switch (command.VcpCodeEnumString)
            {
                case "ADAPTIVE_SYNC_VRR":
                    return command.Value.LowByte == 0x01;
                case "TWENTYFOUR_POINT_FIVE_INCH_MODE":
                    return command.Value.LowByte == 0x00;
            }
            return true;
        }
        public static bool IsAnySupportedVcpCommands(string[] VcpCommands, CAPABILITY_STRING_MODEL? model)
        {
            // The cast is reached only after the null check, because the && short-circuits.
            // Intersect then reports true if any requested name is among the model's entry names.
            if (model is not null && SupportedModelVCPInfoDictionary.TryGetValue((CAPABILITY_STRING_MODEL)model, out VCPInfo[]? vCPInfos))
            {
                return VcpCommands.Intersect(vCPInfos.Select(i => i.VcpCode)).Any();
            }
            return false;
        }
        public static bool IsSupportedVcpCode(string vcp, CAPABILITY_STRING_MODEL? model)
        {
            // Compares the name against each entry of the model. A null or unknown model gives
            // false without searching.
            return model is not null && SupportedModelVCPInfoDictionary.TryGetValue((CAPABILITY_STRING_MODEL)model, out VCPInfo[]? vCPInfos) && vCPInfos.Any(i => i.VcpCode == vcp);
        }
        public static bool IsSupportedVcpParameter(object param, CAPABILITY_STRING_MODEL? model)
        {
            // Checks the value against all entries of the model at once, not against one code, so
            // a match under any code counts.
            if (model is not null && SupportedModelVCPInfoDictionary.TryGetValue((CAPABILITY_STRING_MODEL)model, out VCPInfo[]? vCPInfos))
            {
                if (param is Enum enumValue)
                {
                    // For an enum, true if any entry that has a SupportedParams list contains it;
                    // entries without a list are skipped.
                    return vCPInfos.Any(i => i.ParamInfo.SupportedParams is not null && i.ParamInfo.SupportedParams.Contains(enumValue));
                }
                else if (param is byte byteValue)
                {
                    // For a byte, true if it lies within any entry's MinValue..MaxValue, with both
                    // ends included. A boxed int or other numeric type is not a byte, so it
                    // matches neither branch and returns false even when in range.
                    return vCPInfos.Any(i => i.ParamInfo.MinValue <= byteValue && byteValue <= i.ParamInfo.MaxValue);
                }
            }
            return false;
        }
        /// <summary>
        /// Collects the enum parameters allowed for one code on one model. The result is empty when
        /// the model is null or unknown, or when no entry has that code.
        /// </summary>
        public static List<Enum> GetSupportedVcpParameter(string vcp, CAPABILITY_STRING_MODEL? model)
        {
            List<Enum> result = [];
            if (model is not null && SupportedModelVCPInfoDictionary.TryGetValue((CAPABILITY_STRING_MODEL)model, out VCPInfo[]? vCPInfos))
            {
                foreach (VCPInfo info in vCPInfos.Where((i) => i.VcpCode == vcp))
                {
                    // Builds a new list that appends this entry's SupportedParams, so two entries
                    // with the same code add both their lists in order.
                    result = [.. result, .. info.ParamInfo.SupportedParams];
                }
            }
            return result;
        }
        /// <summary>
        /// Returns every code name listed for the model, in table order, whatever command types
        /// they allow. An unknown model gives an empty array instead of null.
        /// </summary>
        public static string[] GetSupportedVcpCodes(CAPABILITY_STRING_MODEL model)
        {
            IEnumerable<string>? result = null;
            if (SupportedModelVCPInfoDictionary.TryGetValue(model, out VCPInfo[]? infos))
            {
                result = infos.Select(s => s.VcpCode);
            }
            if (result is null)
            {
                return [];
            }
            // The spread runs the deferred Select into a new array.
            return [.. result];
        }
        /// <summary>
        /// Flattens the given groups of names in order and keeps only those the model supports for
        /// cType. Intersect also drops duplicates and keeps the order in which a name is first
        /// seen. For example, groups ["OVERDRIVE_LEVEL","VIDEO_GAMMA"] and ["VIDEO_GAMMA"] with
        /// NonContinuousSetVcpCodeValue on SDM_27Q102 give just ["VIDEO_GAMMA"].
        /// </summary>
        public static string[] GetSupportedVcpCodes(CAPABILITY_STRING_MODEL model, MccsCommandType cType, params string[][] vcpCodes)
        {
            IEnumerable<string> filterVcpCodes = [];
            foreach (string[] vcp in vcpCodes)
            {
                filterVcpCodes = [.. filterVcpCodes, .. vcp];
            }
            return [.. filterVcpCodes.Intersect(GetSupportedVcpCodes(model, cType))];
        }
        /// <summary>
        /// Keeps entries whose SupportedCommandType contains cType, so asking for GetVcpCodeValue
        /// also returns codes that can be set, as long as they can be read too.
        /// </summary>
        public static string[] GetSupportedVcpCodes(CAPABILITY_STRING_MODEL model, MccsCommandType cType)
        {
            List<string>? result = null;
            if (SupportedModelVCPInfoDictionary.TryGetValue(model, out VCPInfo[]? infos))
            {
                result = infos.Where(i => i.SupportedCommandType.Contains(cType)).Select(s => s.VcpCode).ToList();
            }
            if (result is null)
            {
                return [];
            }
            return [.. result];
        }
        /// <summary>
        /// Uses the first entry with the code name. It returns 0 for an unknown model or code, so
        /// callers cannot tell that case from a real maximum of 0.
        /// </summary>
        public static int GetSupportedMaxValue(string vcp, CAPABILITY_STRING_MODEL model)
        {
            if (SupportedModelVCPInfoDictionary.TryGetValue(model, out VCPInfo[]? infos))
            {
                VCPInfo? info = infos.FirstOrDefault(i => i.VcpCode == vcp);
                if (info == null)
                {
                    return 0;
                }
                return info.ParamInfo.MaxValue;
            }
            return 0;
        }
        /// <summary>
        /// Same lookup as GetSupportedMaxValue. A zero result can also mean the model or code is
        /// not listed.
        /// </summary>
        public static int GetSupportedMinValue(string vcp, CAPABILITY_STRING_MODEL model)
        {
            if (SupportedModelVCPInfoDictionary.TryGetValue(model, out VCPInfo[]? infos))
            {
                VCPInfo? info = infos.FirstOrDefault(i => i.VcpCode == vcp);
                if (info == null)
                {
                    return 0;
                }
                return info.ParamInfo.MinValue;
            }
            return 0;
        }
        /// <summary>
        /// Same lookup again, reading Step. A result of 0 here can mean "not listed", so callers
        /// that divide by or loop on the step need to check for it first.
        /// </summary>
        public static int GetSupportedStepValue(string vcp, CAPABILITY_STRING_MODEL model)
        {
            if (SupportedModelVCPInfoDictionary.TryGetValue(model, out VCPInfo[]? infos))
            {
                VCPInfo? info = infos.FirstOrDefault(i => i.VcpCode == vcp);
                if (info == null)
                {
                    return 0;
                }
                return info.ParamInfo.Step;
            }
            return 0;
        }
        /// <summary>
        /// Either returns true or throws; it never returns false. An unknown model throws
        /// NotSupportedException, and a command that matches no entry throws ArgumentException.
        /// </summary>
        public static bool AnalizeMCCSCommand(MccsCommand command)
        {
            if (!SupportedModelVCPInfoDictionary.TryGetValue(command.TargetDevice.Model, out VCPInfo[]? info))
            {
                throw new NotSupportedException($"Not supported command ({command.TargetDevice.Model})");
            }
            // Checks three things in turn. The entry's name must map through VcpCodes to the
            // command's byte; because names share bytes, a command sent with 0xA9 matches the
            // FUSION_UI_VERSION entry. The entry must allow the command type. The low byte must
            // then equal one of the entry's enum values (converted with Convert.ToByte) or, when
            // there is no list, lie inside MinValue..MaxValue. The high byte is never checked.
            if (info.Where((x) => VcpCodes[x.VcpCode] == command.VcpCode)
                .Where((x) => x.SupportedCommandType.Contains(command.CommandType))
                .Any((info) => info.ParamInfo.SupportedParams is not null ?
                    info.ParamInfo.SupportedParams.Any((x) => Convert.ToByte(x) == command.Value.LowByte) :
                    info.ParamInfo.MinValue <= command.Value.LowByte && command.Value.LowByte <= info.ParamInfo.MaxValue))
            {
                return true;
            }
            // The value is printed in hex so the rejected byte can be compared directly with the
            // tables above.
            throw new ArgumentException($"Not supported command ({command.CommandType} {command.VcpCodeEnumString} {command.Value:X})");
        }
        /// <summary>
        /// Turns the main firmware version word into text. The high byte picks a letter prefix, and
        /// the low byte is written in decimal, padded to three digits, with invariant formatting.
        /// For example, HighByte 0x30 with LowByte 5 becomes "M005". Any other high byte gives
        /// IGNORE_VERSION_STRING.
        /// </summary>
        public static string GetMainVersionString(MonitorValueUnion mainVersion)
        {
            string ver;
            if (mainVersion.HighByte == 0x30)   // 0x30:M
            {
                ver = FormattableString.Invariant($"M{mainVersion.LowByte:000}");
            }
            else if (mainVersion.HighByte == 0x10)  // 0x10:E
            {
                ver = FormattableString.Invariant($"E{mainVersion.LowByte:000}");
            }
            else if (mainVersion.HighByte == 0x20)  // 0x20:F
            {
                ver = FormattableString.Invariant($"F{mainVersion.LowByte:000}");
            }
            else
            {
                ver = IGNORE_VERSION_STRING;
            }
            // The built text is passed as the argument of the STR_VERSION resource format, again
            // using invariant culture so digits never depend on the user's locale.
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, Properties.StringResources.STR_VERSION, ver);
        }
        /// <summary>
        /// Placeholder used when the main version's high byte is not recognised. It is read only
        /// inside GetMainVersionString, which runs after static initialization, so its position
        /// below that method does not matter.
        /// </summary>
        public static readonly string IGNORE_VERSION_STRING = "--";
        /// <summary>
        /// Builds the sub-version text from the MT9052_VERSION parameter, but only when the model
        /// lists that code. Otherwise it passes no value into the format.
        /// </summary>
        public static string GetSubVersionString(MonitorDeviceTab monitorDevice)
        {
            MonitorValueUnion? subVersion = null;
            if (IsSupportedVcpCode("MT9052_VERSION", monitorDevice.Model))
            {
                subVersion = monitorDevice.Params["MT9052_VERSION"];
            }
            // The high byte is written as is and the low byte is padded to two digits, so HighByte
            // 1 with LowByte 3 gives "103". When subVersion is null, both halves interpolate to
            // empty strings, and STR_VERSION gets an empty argument.
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, Properties.StringResources.STR_VERSION, FormattableString.Invariant($"{subVersion?.HighByte}{subVersion?.LowByte:00}"));
        }
    }
}
