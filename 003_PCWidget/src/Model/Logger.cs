/*
 * Collects usage and diagnostic records for the application and its headset, mouse, keyboard and
 * monitor devices. It stores them as single-line JSON in a log file under the user's roaming
 * application-data folder and uploads them in batches through EciaProtocol. Public methods turn UI
 * events and device parameters into an ActionLogContainer with an action dictionary and push it
 * into an Rx subject. A single worker, AppendThread, fills in machine and header fields, waits for
 * the protocol's gate event, filters the record and appends the line. A background SendTask, woken
 * by three events, cuts the file into batches of up to 100 records and sends them. Launch starts
 * the tick-count clocks and the keep-alive timer, Termination flushes and stops the worker, and
 * counters that outlive a run are kept in RegistryData.
 */
using PCWidget.Communication;
using PCWidget.Utility;
using PCWidget.ViewModel;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Threading;

namespace PCWidget.Model;

/// <summary>
/// Singleton recorder reached through Current. Public methods may be called from any thread. They
/// only build a record and enqueue it, so the file I/O, the WMI queries and the uploads all run on
/// the worker thread and on the send task, never on the caller's thread.
/// </summary>
public class Logger
{

    /// <summary>
    /// Trigger strings that callers pass into setting records. TRIGGER_CHANGING also changes
    /// behaviour: MdrSetting compares the trigger with it to decide which assignable-key text to
    /// request. VCPCode emits TRIGGER_OBTAINED for GET commands and TRIGGER_CHANGING for SET
    /// commands.
    /// </summary>
    public static readonly string TRIGGER_OBTAINED = "obtained";
    public static readonly string TRIGGER_CHANGING = "changing";
    public static readonly string TRIGGER_RECEIVED = "received";

    /// <summary>
    /// Live log file holding one JSON record per line. AppendThread appends to it under the
    /// semaphore, and SendTask rewrites it when it cuts a batch. Its line count is mirrored in
    /// logCount, so anything else that edits this file puts that counter out of step.
    /// </summary>
    private static readonly string LOG_PATH = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Sony\INZONE Hub\ActionLog.log");
    /// <summary>
    /// Batch file holding at most LOG_SEND_NUM lines that are waiting for upload. While it exists,
    /// SendTask's loop condition stays true and the batch is retried on every wake-up. It is
    /// deleted only after SendLogToServer reports success.
    /// </summary>
    private static readonly string TMP_PATH = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Sony\INZONE Hub\ActionLog.tmp");

    /// <summary>
    /// Header values that FillActionLogContainer copies unchanged into every record, alongside the
    /// machine fields read by Initialize.
    /// </summary>
    private static readonly string LOG_VERSION      = "1.5";
    private static readonly string LOCATION_TYPE    = "Country";
    private static readonly string NETWORK_TYPE     = "Unknown";
    private static readonly string UID_TYPE         = "Anonymous";
    private static readonly string SOFTWARE         = "INZONE Hub";
    private static readonly string SERVICE_ID       = "YOUR_SERVICE_ID";
    private static readonly string APPLICATION_ID   = "YOUR_APPLICATION_ID";
    private static readonly string VERSION_OF_SERVICE  = "1.6";

    /// <summary>
    /// Milliseconds that Termination waits for the protocol's gate event before flushing. If the
    /// wait runs out, Termination returns without completing the subject or waiting for the send
    /// task.
    /// </summary>
    private static readonly int TERMINATE_TIMEOUT_MSEC = 10000;
    /// <summary>
    /// Most records kept whenever a batch is cut: if LOG_PATH holds more lines than this, the
    /// oldest lines beyond it are dropped. When logCount reaches this value, a new batch is cut
    /// even while an unsent one exists, and the new batch replaces it.
    /// </summary>
    private static readonly int LOG_MAX = 1000;
    /// <summary>
    /// Size of each uploaded batch. It is also the record count at which SendTask starts sending on
    /// its own, without a forced request.
    /// </summary>
    private static readonly int LOG_SEND_NUM = 100;

    /// <summary>
    /// Machine description read once by Initialize on the worker thread. These fields are null
    /// until then. FillActionLogContainer copies them into each record, except cpu and memorySize,
    /// which go only into SystemInfo records.
    /// </summary>
    private  string manufacturer;
    private  string hardType;
    private  string hardModel;
    private  string os;
    private  string osVersion;
    private  string softwareVersion;
    private  string cpu;
    private  string memorySize;

    /// <summary>
    /// Queue between the public logging methods and the worker. Append pushes records into it. The
    /// ObserveOn subscription made in the constructor delivers them in order, one at a time, to
    /// AppendThread on a thread-pool thread.
    /// </summary>
    private Subject<ActionLogContainer> subject;
    /// <summary>
    /// Fires KeepAlive every 24 hours between Launch and Termination. A DispatcherTimer ticks on
    /// the dispatcher of the thread that created it, which is the thread that first touched
    /// Current.
    /// </summary>
    private DispatcherTimer timer;
    /// <summary>
    /// Long-running SendTask loop, started by the constructor. Termination waits on it after
    /// completing the subject, so the final forced flush can finish.
    /// </summary>
    private Task sendTask;

    /// <summary>
    /// Both fields hold GetTickCount64 values in milliseconds. launchTime, set by Launch, is the
    /// base for operating-time figures. displayScreenTime, set by Launch and DisplayedScreen, is
    /// the base for screen and dialog durations.
    /// </summary>
    private long launchTime;
    private long displayScreenTime;
    /// <summary>
    /// Screen id last passed to DisplayedScreen, after empty ids are replaced with "Blank". It is
    /// reported as the context of later DisplayedDialog records.
    /// </summary>
    private string currentScreenId;
    /// <summary>
    /// Lines currently in LOG_PATH. Initialize seeds it from the file, each successful append adds
    /// one, and each batch cut sets it to the number of lines left. SendTask compares it with
    /// LOG_SEND_NUM and LOG_MAX to decide when to cut a batch.
    /// </summary>
    private int logCount = 0;
    /// <summary>
    /// Set at the end of the first AppendThread run, whether Initialize succeeded or threw, so
    /// Initialize runs at most once. While it is false, the record being written requests a forced
    /// send.
    /// </summary>
    private bool initialized;

    /// <summary>
    /// Binary lock held around every append to LOG_PATH and every batch cut. AppendThread and
    /// SendTask share it, so a line is never appended while the file is being split and rewritten.
    /// </summary>
    private SemaphoreSlim semaphore = new SemaphoreSlim(1, 1);
    /// <summary>
    /// Plain send request. AppendThread sets it after ordinary writes and ConnectNetwork sets it to
    /// retry. SendTask resets it when it wakes, and it only triggers sending once the LOG_SEND_NUM
    /// threshold is reached or a batch file is pending.
    /// </summary>
    private ManualResetEvent sendRequest = new ManualResetEvent(false);
    /// <summary>
    /// Forced send request, set after the first record of a run and after Termination and KeepAlive
    /// records. It makes SendTask flush even a handful of records.
    /// </summary>
    private ManualResetEvent forceSendRequest = new ManualResetEvent(false);
    /// <summary>
    /// Set by the subject's completion callback once Termination completes the subject. It makes
    /// SendTask return.
    /// </summary>
    private ManualResetEvent terminateRequest = new ManualResetEvent(false);
    /// <summary>
    /// Supplies the gate event that AppendThread and Termination wait on, the enable flag and
    /// per-record filter checked before writing, and the upload that SendTask calls.
    /// </summary>
    public EciaServerProtocol EciaProtocol { get; } = new EciaServerProtocol();
    /// <summary>
    /// When false, AppendThread still runs Initialize and consumes queued records but writes and
    /// sends nothing, so those records are discarded rather than kept for later.
    /// </summary>
    public bool Enabled { get; set; } = true;

    private ServiceInfo headsetInfo;
    public ServiceInfo HeadsetInfo
    {
        get => headsetInfo;
        set
        {
            // If the selection pointed at the replaced headset entry, it moves to the new value.
            // Both fields start null, so while nothing is selected the first device entry assigned
            // becomes the selection. For example, setting the headset first selects it, and a
            // later mouse assignment leaves the headset selected. Assigning null to the selected
            // entry clears the selection.
            if (headsetInfo != value)
            {
                if (SelectedDeviceInfo == headsetInfo)
                {
                    SelectedDeviceInfo = value;
                }
                headsetInfo = value;
            }
        }
    }
    private ServiceInfo mouseInfo;
    public ServiceInfo MouseInfo
    {
        get => mouseInfo;
        set
        {
            // Same selection handoff as HeadsetInfo, applied to the mouse entry.
            if (mouseInfo != value)
            {
                if (SelectedDeviceInfo == mouseInfo)
                {
                    SelectedDeviceInfo = value;
                }
                mouseInfo = value;
            }
        }
    }
    private ServiceInfo keyboardInfo;
    public ServiceInfo KeyboardInfo
    {
        get => keyboardInfo;
        set
        {
            // Same selection handoff as HeadsetInfo, applied to the keyboard entry.
            if (keyboardInfo != value)
            {
                if (SelectedDeviceInfo == keyboardInfo)
                {
                    SelectedDeviceInfo = value;
                }
                keyboardInfo = value;
            }
        }
    }
    /// <summary>
    /// Device attached to records that are not tied to a device type: screens, dialogs, application
    /// settings, errors, keep-alive, system, GPU and display info. It may be null, in which case
    /// FillActionLogContainer substitutes an empty ServiceInfo.
    /// </summary>
    public ServiceInfo SelectedDeviceInfo { get; set; }

    /// <summary>
    /// Single shared instance. The constructor is private, so every caller logs through this
    /// object, its one subject and its one send task.
    /// </summary>
    public static Logger Current { get; } = new();
    public static string UserDefaultGeoName
    {
        get
        {
            // An 85-character buffer is passed together with its capacity. A positive return
            // counts as success. Zero or a negative return makes the property null, which the two
            // region properties then replace with the current region.
            var geoName = new StringBuilder(85);
            if (Win32API.GetUserDefaultGeoName(geoName, 85) > 0)
            {
                return geoName.ToString();
            }
            else
            {
                return null;
            }
        }
    }
    public static string ThreeLetterISORegionName
    {
        get
        {
            // Prefers the user's Windows geo setting. When that is missing or empty, the fallback
            // returned is RegionInfo.CurrentRegion's two-letter code.
            string geoName = UserDefaultGeoName;
            if (string.IsNullOrEmpty(geoName))
            {
                return RegionInfo.CurrentRegion.TwoLetterISORegionName;
            }
            try
            {
                // RegionInfo maps the geo name to a three-letter code. A name it rejects throws
                // ArgumentException, which is reported, and the raw geo name is returned. Once a
                // geo name exists, the result is that name or a code derived from it, never null.
                return new RegionInfo(geoName)?.ThreeLetterISORegionName ?? geoName;
            }
            catch (ArgumentException exception)
            {
                Current.Exception(exception);
                return geoName;
            }
        }
    }
    public static string TwoLetterISORegionName
    {
        get
        {
            // Returns the raw geo name when there is one, without passing it through RegionInfo.
            // Otherwise it returns the current region's two-letter code.
            return UserDefaultGeoName ?? RegionInfo.CurrentRegion.TwoLetterISORegionName;
        }
    }
    /// <summary>
    /// Modifier flags are tested in this order, which fixes the order of modifiers in keyboard
    /// assignment strings: left Ctrl, Shift, Alt and Win, then the right-hand ones. For example,
    /// right Ctrl with left Shift gives "keyboard_lShift_rCtrl".
    /// </summary>
    private KEYCODE_MODIFY[] modifyKeys = new[] {
        KEYCODE_MODIFY.L_CTRL,
        KEYCODE_MODIFY.L_SHIFT,
        KEYCODE_MODIFY.L_ALT,
        KEYCODE_MODIFY.L_WIN,
        KEYCODE_MODIFY.R_CTRL,
        KEYCODE_MODIFY.R_SHIFT,
        KEYCODE_MODIFY.R_ALT,
        KEYCODE_MODIFY.R_WIN,
    };

    /// <summary>
    /// Keyed by MccsCommand.VcpCodeEnumString. Category is the record category, and null means the
    /// code is logged as a status with the value "execute". Item is the item name. Type decides how
    /// the command's low byte is decoded: enums through monitorSettingValues, uint as a decimal
    /// number. Entries with a null Type are handled by the "execute" case in VCPCode before the
    /// Type-based default branch is reached.
    /// </summary>
    private static readonly Dictionary<string, VCPCodeInfo> vcpCodeTable = new Dictionary<string, VCPCodeInfo>
    {
        { "PRESET_MODES"                     , new VCPCodeInfo("pictureModes"    , "presetModes"                     , typeof(PRESET_MODES                     )) },
        { "AUTO_PICTURE_MODE"                , new VCPCodeInfo("pictureModes"    , "autoPictureModeHDMI"             , typeof(AUTO_PICTURE_MODE                )) },
        { "CROSS_HAIR"                       , new VCPCodeInfo("gamingAssist"    , "crosshair"                       , typeof(CROSS_HAIR                       )) },
        { "TIMER"                            , new VCPCodeInfo("gamingAssist"    , "timer"                           , typeof(TIMER                            )) },
        { "FRAME_RATE_COUNTER"               , new VCPCodeInfo("gamingAssist"    , "frameRateCounter"                , typeof(FRAME_RATE_COUNTER               )) },
        { "ADAPTIVE_SYNC_VRR"                , new VCPCodeInfo("gamingAssist"    , "adaptiveSyncVrr"                 , typeof(ADAPTIVE_SYNC_VRR                )) },
        { "ANTI_VRR_FLICKER"                 , new VCPCodeInfo("gamingAssist"    , "antiVrrFlicker"                  , typeof(ANTI_VRR_FLICKER                 )) },
        { "RESPONSE_TIME"                    , new VCPCodeInfo("gamingAssist"    , "responseTime"                    , typeof(RESPONSE_TIME                    )) },
        { "BLACK_EQUALIZER"                  , new VCPCodeInfo("gamingAssist"    , "blackEqualizer"                  , typeof(BLACK_EQUALIZER                  )) },
        { "MOTION_BLUR_REDUCTION_EFFECT"     , new VCPCodeInfo("gamingAssist"    , "motionBlurReductionEffect"       , typeof(MOTION_BLUR_REDUCTION_EFFECT     )) },
        { "MOTION_BLUR_REDUCTION_LATENCY"    , new VCPCodeInfo("gamingAssist"    , "motionBlurReductionLatency"      , typeof(MOTION_BLUR_REDUCTION_LATENCY    )) },
        { "MOTION_BLUR_REDUCTION_TOGGLE"     , new VCPCodeInfo("gamingAssist"    , "motionBlurReduction"             , typeof(MOTION_BLUR_REDUCTION_TOGGLE     )) },
        { "TWENTYFOUR_POINT_FIVE_INCH_MODE"  , new VCPCodeInfo("gamingAssist"    , "24.5InchMode"                    , typeof(TWENTYFOUR_POINT_FIVE_INCH_MODE  )) },
        { "INCH24_5_RESOLUTION"              , new VCPCodeInfo("gamingAssist"    , "24.5InchResolution"              , typeof(INCH24_5_RESOLUTION              )) },
        { "LOW_LATENCY"                      , new VCPCodeInfo("gamingAssist"    , "lowLatency"                      , typeof(LOW_LATENCY                      )) },
        { "OVER_CLOCK"                       , new VCPCodeInfo("gamingAssist"    , "overclock"                       , typeof(OVER_CLOCK                       )) },
        { "GAMING_ASSIST_RESET"              , new VCPCodeInfo(null              , "gamingAssistReset"               , null                                    ) },
        { "BRIGHTNESS"                       , new VCPCodeInfo("pictureAdjustment", "brightness"                     , typeof(uint                             )) },
        { "CONTRAST"                         , new VCPCodeInfo("pictureAdjustment", "contrast"                       , typeof(uint                             )) },
        { "SHARPNESS"                        , new VCPCodeInfo("pictureAdjustment", "sharpness"                      , typeof(uint                             )) },
        { "GAMMA"                            , new VCPCodeInfo("pictureAdjustment", "gamma"                          , typeof(GAMMA                            )) },
        { "LOCAL_DIMMING"                    , new VCPCodeInfo("pictureAdjustment", "localDimming"                   , typeof(LOCAL_DIMMING                    )) },
        { "HUE"                              , new VCPCodeInfo("pictureAdjustment", "hue"                            , typeof(uint                             )) },
        { "SATURATION"                       , new VCPCodeInfo("pictureAdjustment", "saturation"                     , typeof(uint                             )) },
        { "COLOR_TEMPERATURE"                , new VCPCodeInfo("pictureAdjustment", "colorTemperature"               , typeof(COLOR_TEMPERATURE                )) },
        { "COLOR_TEMPERATURE_R"              , new VCPCodeInfo("pictureAdjustment", "colorTemperatureCustomR"        , typeof(uint                             )) },
        { "COLOR_TEMPERATURE_G"              , new VCPCodeInfo("pictureAdjustment", "colorTemperatureCustomG"        , typeof(uint                             )) },
        { "COLOR_TEMPERATURE_B"              , new VCPCodeInfo("pictureAdjustment", "colorTemperatureCustomB"        , typeof(uint                             )) },
        { "DYNAMIC_CONTRAST"                 , new VCPCodeInfo("pictureAdjustment", "dynamicContrast"                , typeof(DYNAMIC_CONTRAST                 )) },
        { "ASPECT_RATIO"                     , new VCPCodeInfo("pictureAdjustment", "aspectRatio"                    , typeof(ASPECT_RATIO                     )) },
        { "SATURATION_RED"                   , new VCPCodeInfo("pictureAdjustment", "saturationAdvancedR"           , typeof(uint                             )) },
        { "SATURATION_GREEN"                 , new VCPCodeInfo("pictureAdjustment", "saturationAdvancedG"           , typeof(uint                             )) },
        { "SATURATION_BLUE"                  , new VCPCodeInfo("pictureAdjustment", "saturationAdvancedB"           , typeof(uint                             )) },
        { "SATURATION_CYAN"                  , new VCPCodeInfo("pictureAdjustment", "saturationAdvancedC"           , typeof(uint                             )) },
        { "SATURATION_MAGENTA"               , new VCPCodeInfo("pictureAdjustment", "saturationAdvancedM"           , typeof(uint                             )) },
        { "SATURATION_YELLOW"                , new VCPCodeInfo("pictureAdjustment", "saturationAdvancedY"           , typeof(uint                             )) },
        { "BRIGHTNESS_STABILIZER"            , new VCPCodeInfo("pictureAdjustment", "brightnessStabilizer"           , typeof(BRIGHTNESS_STABILIZER            )) },
        { "PICTURE_ADJUSTMENT_RESET"         , new VCPCodeInfo(null               , "pictureAdjustmentReset"             , null                                    ) },
        { "AUTO_SELECT"                      , new VCPCodeInfo("inputSources"     , "autoSelect"                         , typeof(AUTO_SELECT                      )) },
        { "AUTO_INPUT_SWITCH"                , new VCPCodeInfo("inputSources"     , "autoInputSwitch"                    , typeof(AUTO_INPUT_SWITCH                )) },
        { "INPUT_SOURCES"                    , new VCPCodeInfo("inputSources"     , "inputSources"                       , typeof(INPUT_SOURCES                    )) },
        { "CONTROL_FOR_HDMI"                 , new VCPCodeInfo("inputSources"     , "hdmiCec"                            , typeof(CONTROL_FOR_HDMI                 )) },
        { "DP_VERSION_NUMBER"                , new VCPCodeInfo("inputSources"     , "dpVersionNumber"                    , typeof(DP_VERSION_NUMBER                )) },
        { "KVM_SWITCH1"                      , new VCPCodeInfo("usbHub"           , "kvmSwitch1"                         , typeof(KVM_SWITCH                       )) },
        { "KVM_SWITCH2"                      , new VCPCodeInfo("usbHub"           , "kvmSwitch2"                         , typeof(KVM_SWITCH                       )) },
        { "USB_CHARGE"                       , new VCPCodeInfo("usbHub"           , "usbCharge"                          , typeof(USB_CHARGE                       )) },
        { "AUDIO_MUTE"                       , new VCPCodeInfo("audio"            , "audioMute"                          , typeof(AUDIO_MUTE                       )) },
        { "VOLUME_SPEAKER"                   , new VCPCodeInfo("audio"            , "audioSpeakerVolume"                 , typeof(uint                             )) },
        { "VOLUME_HEADPHONE"                 , new VCPCodeInfo("audio"            , "audioHeadphoneVolume"               , typeof(uint                             )) },
        { "POWER_LED"                        , new VCPCodeInfo("personalize"      , "powerLed"                           , typeof(POWER_LED                        )) },
        { "REAR_LIGHTING"                    , new VCPCodeInfo("personalize"      , "rearLighting"                       , typeof(REAR_LIGHTING                    )) },
        { "LANGUAGE"                         , new VCPCodeInfo("menu"             , "monitorLanguage"                    , typeof(LANGUAGE                         )) },
        { "TRANSPARENCY"                     , new VCPCodeInfo("menu"             , "transparency"                       , typeof(uint                             )) },
        { "OSD_TIMEOUT"                      , new VCPCodeInfo("menu"             , "osdTimeOut"                         , typeof(uint                             )) },
        { "DDC_CI"                           , new VCPCodeInfo("others"           , "ddcCi"                              , typeof(DDC_CI                           )) },
        { "POWER_SAVING"                     , new VCPCodeInfo("others"           , "powerSaving"                        , typeof(POWER_SAVING                     )) },
        { "TEXT_MAGNIFICATION"               , new VCPCodeInfo("others"           , "textMagnification"                  , typeof(TEXT_MAGNIFICATION               )) },
        { "SCREEN_READER"                    , new VCPCodeInfo("others"           , "screenReader"                       , typeof(SCREEN_READER                    )) },
        { "FACTORY_RESET"                    , new VCPCodeInfo(null               , "factoryReset"                       , null                                    ) },
        { "SCREEN_SAVER"                     , new VCPCodeInfo("panelSettings"    , "screenSaver"                        , typeof(SCREEN_SAVER                     )) },
        { "PIXEL_SHIFT"                      , new VCPCodeInfo("panelSettings"    , "pixelShift"                         , typeof(PIXEL_SHIFT                      )) },
        { "PIXEL_REFRESH"                    , new VCPCodeInfo(null               , "pixelRefresh"                       , null                                    ) },
        { "PANEL_REFRESH"                    , new VCPCodeInfo(null               , "panelRefresh"                       , null                                    ) }
    };
    /// <summary>
    /// Display text for monitor enum values. Keys are boxed enums of several types, and boxed enum
    /// equality compares the type as well as the number, so CROSS_HAIR.OFF and TIMER.OFF are
    /// distinct keys even if they share a value. VCPCode builds lookup keys with Enum.ToObject
    /// using the table's type, so the boxed types match. PRESET_MODES.DISPLAY_HDR is absent here
    /// and is named per model in VCPCode.
    /// </summary>
    private static readonly Dictionary<Object, string> monitorSettingValues = new Dictionary<Object, string>
    {
        { PRESET_MODES.STANDARD                                     , "Standard"                            },
        { PRESET_MODES.FPS_GAME                                     , "FPS Game"                            },
        { PRESET_MODES.CINEMA                                       , "Cinema"                              },
        { PRESET_MODES.CUSTOM1                                      , "Game1"                               },
        { PRESET_MODES.CUSTOM2                                      , "Game2"                               },
        { PRESET_MODES.CUSTOM3                                      , "Custom"                              },
        { PRESET_MODES.MOBA_RTS                                     , "MOBA/RTS"                            },
        { PRESET_MODES.FPS_PLUS                                     , "FPS+"                                },
        { PRESET_MODES.RPG                                          , "RPG"                                 },
        { PRESET_MODES.SRGB                                         , "sRGB"                                },
        { PRESET_MODES.RPG_HDR                                      , "RPG"                                 },
        { PRESET_MODES.CINEMA_HDR                                   , "Cinema"                              },
        { PRESET_MODES.GAME_HDR                                     , "Game"                                },
        { PRESET_MODES.CUSTOM_HDR                                   , "Custom"                              },
        { AUTO_PICTURE_MODE.ON                                      , "on"                                  },
        { AUTO_PICTURE_MODE.OFF                                     , "off"                                 },
        { CROSS_HAIR.OFF                                            , "Off"                                 },
        { CROSS_HAIR.CURSOR1                                        , "Cursor1"                             },
        { CROSS_HAIR.CURSOR2                                        , "Cursor2"                             },
        { CROSS_HAIR.CURSOR3                                        , "Cursor3"                             },
        { CROSS_HAIR.CURSOR4                                        , "Cursor4"                             },
        { CROSS_HAIR.CURSOR5                                        , "Cursor5"                             },
        { CROSS_HAIR.CURSOR6                                        , "Cursor6"                             },
        { CROSS_HAIR.CURSOR7                                        , "Cursor7"                             },
        { CROSS_HAIR.CURSOR8                                        , "Cursor8"                             },
        { TIMER.OFF                                                 , "0"                                   },
        { TIMER.TEN_MINUTES                                         , "10"                                  },
        { TIMER.TWENTY_MINUTES                                      , "20"                                  },
        { TIMER.THIRTY_MINUTES                                      , "30"                                  },
        { TIMER.FORTY_MINUTES                                       , "40"                                  },
        { TIMER.FIFTY_MINUTES                                       , "50"                                  },
        { TIMER.SIXTY_MINUTES                                       , "60"                                  },
        { FRAME_RATE_COUNTER.ON                                     , "on"                                  },
        { FRAME_RATE_COUNTER.OFF                                    , "off"                                 },
        { ADAPTIVE_SYNC_VRR.ON                                      , "on"                                  },
        { ADAPTIVE_SYNC_VRR.OFF                                     , "off"                                 },
        { ANTI_VRR_FLICKER.OFF                                      , "off"                                 },
        { ANTI_VRR_FLICKER.MID                                      , "mid"                                 },
        { ANTI_VRR_FLICKER.HIGH                                     , "high"                                },
        { ANTI_VRR_FLICKER.EXTREME                                  , "extreme"                             },
        {   RESPONSE_TIME.STANDARD                                  , "Standard"                            },
        {   RESPONSE_TIME.FAST                                      , "Fast"                                },
        {   RESPONSE_TIME.FASTER                                    , "Faster"                              },
        {   BLACK_EQUALIZER.ZERO                                    , "0"                                   },
        {   BLACK_EQUALIZER.ONE                                     , "1"                                   },
        {   BLACK_EQUALIZER.TWO                                     , "2"                                   },
        {   BLACK_EQUALIZER.THREE                                   , "3"                                   },
        {   MOTION_BLUR_REDUCTION_EFFECT.ZERO                       , "0"                                   },
        {   MOTION_BLUR_REDUCTION_EFFECT.ONE                        , "1"                                   },
        {   MOTION_BLUR_REDUCTION_EFFECT.TWO                        , "2"                                   },
        {   MOTION_BLUR_REDUCTION_LATENCY.ZERO                      , "0"                                   },
        {   MOTION_BLUR_REDUCTION_LATENCY.ONE                       , "1"                                   },
        {   MOTION_BLUR_REDUCTION_LATENCY.TWO                       , "2"                                   },
        {   MOTION_BLUR_REDUCTION_TOGGLE.OFF                        , "off"                                 },
        {   MOTION_BLUR_REDUCTION_TOGGLE.ON                         , "on"                                  },
        {   TWENTYFOUR_POINT_FIVE_INCH_MODE.OFF                     , "Off"                                 },
        {   TWENTYFOUR_POINT_FIVE_INCH_MODE.CENTER                  , "Center"                              },
        {   TWENTYFOUR_POINT_FIVE_INCH_MODE.BOTTOM                  , "Bottom"                              },
        {   INCH24_5_RESOLUTION.PIXEL_2368X1332_PIXELBYPIXEL        , "2368x1332 (pixel-by-pixel)"          },
        {   INCH24_5_RESOLUTION.PIXEL_1920X1080                     , "1920x1080"                           },
        {   LOW_LATENCY.OFF                                         , "off"                                 },
        {   LOW_LATENCY.ON                                          , "on"                                  },
        {   OVER_CLOCK.OFF                                          , "off"                                 },
        {   OVER_CLOCK.HZ_540                                       , "540Hz"                               },
        {   OVER_CLOCK.HZ_720                                       , "720Hz(DFR)"                          },
        {   GAMMA.ONE_POINT_EIGHT                                   , "1.8"                                 },
        {   GAMMA.TWO_POINT_ZERO                                    , "2.0"                                 },
        {   GAMMA.TWO_POINT_TWO                                     , "2.2"                                 },
        {   GAMMA.TWO_POINT_FOUR                                    , "2.4"                                 },
        {   GAMMA.TWO_POINT_SIX                                     , "2.6"                                 },
        {   GAMMA.S_CURVE                                           , "S-curve"                             },
        {   LOCAL_DIMMING.OFF                                       , "Off"                                 },
        {   LOCAL_DIMMING.LOW                                       , "Low"                                 },
        {   LOCAL_DIMMING.HIGH                                      , "High"                                },
        {   COLOR_TEMPERATURE.NEUTRAL                               , "Neutral"                             },
        {   COLOR_TEMPERATURE.WARM                                  , "Warm"                                },
        {   COLOR_TEMPERATURE.COOL                                  , "Cool"                                },
        {   COLOR_TEMPERATURE.CUSTOM                                , "Custom"                              },
        {   DYNAMIC_CONTRAST.ON                                     , "on"                                  },
        {   DYNAMIC_CONTRAST.OFF                                    , "off"                                 },
        {   ASPECT_RATIO.SIXTEEN_BY_NINE                            , "16:9"                                },
        {   ASPECT_RATIO.AUTO_RESIZE                                , "Auto Resize"                         },
        {   ASPECT_RATIO.FOUR_BY_THREE                              , "4:3"                                 },
        {   ASPECT_RATIO.ORIGINAL                                   , "Original"                            },
        {   BRIGHTNESS_STABILIZER.OFF                               , "off"                                 },
        {   BRIGHTNESS_STABILIZER.MID                               , "mid"                                 },
        {   BRIGHTNESS_STABILIZER.HIGH                              , "high"                                },
        {   AUTO_SELECT.ON                                          , "on"                                  },
        {   AUTO_SELECT.OFF                                         , "off"                                 },
        {   AUTO_INPUT_SWITCH.ON                                    , "on"                                  },
        {   AUTO_INPUT_SWITCH.OFF                                   , "off"                                 },
        {   INPUT_SOURCES.HDMI1                                     , "HDMI1"                               },
        {   INPUT_SOURCES.HDMI2                                     , "HDMI2"                               },
        {   INPUT_SOURCES.DP                                        , "DP"                                  },
        {   INPUT_SOURCES.USB_C                                     , "USB-C(DP Alt Mode)"                  },
        {   CONTROL_FOR_HDMI.ON                                     , "on"                                  },
        {   CONTROL_FOR_HDMI.OFF                                    , "off"                                 },
        {   DP_VERSION_NUMBER.__1point2                             , "1.2"                                 },
        {   DP_VERSION_NUMBER.__1point4                             , "1.4"                                 },
        {   DP_VERSION_NUMBER.__2point1                             , "2.1"                                 },
        {   KVM_SWITCH.HDMI_1_SYNC                                  , "HDMI1 Sync"                          },
        {   KVM_SWITCH.HDMI_2_SYNC                                  , "HDMI2 Sync"                          },
        {   KVM_SWITCH.DP_SYNC                                      , "DP Sync"                             },
        {   KVM_SWITCH.USB_C_SYNC                                   , "USB-C(DP Alt Mode)Sync"              },
        {   KVM_SWITCH.SYNC_OFF                                     , "Sync Off"                            },
        {   USB_CHARGE.ON                                           , "on"                                  },
        {   USB_CHARGE.OFF                                          , "off"                                 },
        {   AUDIO_MUTE.ON                                           , "on"                                  },
        {   AUDIO_MUTE.OFF                                          , "off"                                 },
        {   POWER_LED.ON                                            , "on"                                  },
        {   POWER_LED.OFF                                           , "off"                                 },
        {   REAR_LIGHTING.BLACK                                     , "Black (Off)"                         },
        {   REAR_LIGHTING.BLUE_MAGENTA                              , "Blue Magenta"                        },
        {   REAR_LIGHTING.MAGENTA                                   , "Magenta"                             },
        {   REAR_LIGHTING.RED_MAGENTA                               , "Red Magenta"                         },
        {   REAR_LIGHTING.RED                                       , "Red"                                 },
        {   REAR_LIGHTING.ORANGE                                    , "Orange"                              },
        {   REAR_LIGHTING.YELLOW                                    , "Yellow"                              },
        {   REAR_LIGHTING.GREEN_YELLOW                              , "Green Yellow"                        },
        {   REAR_LIGHTING.GREEN                                     , "Green"                               },
        {   REAR_LIGHTING.GREEN_CYAN                                , "Green Cyan"                          },
        {   REAR_LIGHTING.CYAN                                      , "Cyan"                                },
        {   REAR_LIGHTING.BLUE_CYAN                                 , "Blue Cyan"                           },
        {   REAR_LIGHTING.BLUE                                      , "Blue"                                },
        {   REAR_LIGHTING.WHITE                                     , "White"                               },
        {   LANGUAGE.ENGLISH                                        , "ENG"                                 },
        {   LANGUAGE.FRENCH                                         , "FRN"                                 },
        {   LANGUAGE.SPANISH                                        , "ESP"                                 },
        {   LANGUAGE.GERMAN                                         , "DEU"                                 },
        {   LANGUAGE.ITALIAN                                        , "ITA"                                 },
        {   LANGUAGE.POLISH                                         , "POL"                                 },
        {   LANGUAGE.TURKISH                                        , "TUR"                                 },
        {   LANGUAGE.RUSSIAN                                        , "RUS"                                 },
        {   LANGUAGE.CHINESE_SIMPLIFIED                             , "CHN(SIM)"                            },
        {   LANGUAGE.CHINESE_TRADITIONAL                            , "CHN(TRD)"                            },
        {   LANGUAGE.JAPANESE                                       , "JPN"                                 },
        {   LANGUAGE.KOREAN                                         , "KRN"                                 },
        {   LANGUAGE.PORTUGUESE                                     , "PRT"                                 },
        {   LANGUAGE.DUTCH                                          , "NLD"                                 },
        {   LANGUAGE.SWEDISH                                        , "SWE"                                 },
        {   LANGUAGE.FINNISH                                        , "FIN"                                 },
        {   DDC_CI.ON                                               , "on"                                  },
        {   DDC_CI.OFF                                              , "off"                                 },
        {   POWER_SAVING.ON                                         , "on"                                  },
        {   POWER_SAVING.OFF                                        , "off"                                 },
        {   TEXT_MAGNIFICATION.ON                                   , "on"                                  },
        {   TEXT_MAGNIFICATION.OFF                                  , "off"                                 },
        {   SCREEN_READER.ON                                        , "on"                                  },
        {   SCREEN_READER.OFF                                       , "off"                                 },
        {   SCREEN_SAVER.OFF                                        , "off"                                 },
        {   SCREEN_SAVER.ON                                         , "on"                                  },
        {   PIXEL_SHIFT.OFF                                         , "off"                                 },
        {   PIXEL_SHIFT.LOW                                         , "low"                                 },
        {   PIXEL_SHIFT.MID                                         , "mid"                                 },
        {   PIXEL_SHIFT.HIGH                                        , "high"                                },
    };
    /// <summary>
    /// Key and button names used in assignment strings. Pairs of enum types map to the same names
    /// (KEYCODE_MOUSE and MOUSE_BUTTON, KEYCODE_CONSUMER and CONSUMER_KEY), so mouse and keyboard
    /// records report identical text. A code with no entry gives null from GetValueOrDefault or is
    /// skipped when looked up with TryGetValue.
    /// </summary>
    private static readonly Dictionary<Object, string> keyCodes = new Dictionary<Object, string>
    {
        { STANDARD_KEY.A                   , "A"                       },
        { STANDARD_KEY.B                   , "B"                       },
        { STANDARD_KEY.C                   , "C"                       },
        { STANDARD_KEY.D                   , "D"                       },
        { STANDARD_KEY.E                   , "E"                       },
        { STANDARD_KEY.F                   , "F"                       },
        { STANDARD_KEY.G                   , "G"                       },
        { STANDARD_KEY.H                   , "H"                       },
        { STANDARD_KEY.I                   , "I"                       },
        { STANDARD_KEY.J                   , "J"                       },
        { STANDARD_KEY.K                   , "K"                       },
        { STANDARD_KEY.L                   , "L"                       },
        { STANDARD_KEY.M                   , "M"                       },
        { STANDARD_KEY.N                   , "N"                       },
        { STANDARD_KEY.O                   , "O"                       },
        { STANDARD_KEY.P                   , "P"                       },
        { STANDARD_KEY.Q                   , "Q"                       },
        { STANDARD_KEY.R                   , "R"                       },
        { STANDARD_KEY.S                   , "S"                       },
        { STANDARD_KEY.T                   , "T"                       },
        { STANDARD_KEY.U                   , "U"                       },
        { STANDARD_KEY.V                   , "V"                       },
        { STANDARD_KEY.W                   , "W"                       },
        { STANDARD_KEY.X                   , "X"                       },
        { STANDARD_KEY.Y                   , "Y"                       },
        { STANDARD_KEY.Z                   , "Z"                       },
        { STANDARD_KEY.ALPHANUMERIC_1      , "1"                       },
        { STANDARD_KEY.ALPHANUMERIC_2      , "2"                       },
        { STANDARD_KEY.ALPHANUMERIC_3      , "3"                       },
        { STANDARD_KEY.ALPHANUMERIC_4      , "4"                       },
        { STANDARD_KEY.ALPHANUMERIC_5      , "5"                       },
        { STANDARD_KEY.ALPHANUMERIC_6      , "6"                       },
        { STANDARD_KEY.ALPHANUMERIC_7      , "7"                       },
        { STANDARD_KEY.ALPHANUMERIC_8      , "8"                       },
        { STANDARD_KEY.ALPHANUMERIC_9      , "9"                       },
        { STANDARD_KEY.ALPHANUMERIC_0      , "0"                       },
        { STANDARD_KEY.ENTER               , "enter"                   },
        { STANDARD_KEY.ESC                 , "esc"                     },
        { STANDARD_KEY.BACKSPACE           , "backspace"               },
        { STANDARD_KEY.TAB                 , "tab"                     },
        { STANDARD_KEY.SPACE               , "space"                   },
        { STANDARD_KEY.MINUS               , "minus"                   },
        { STANDARD_KEY.EQUALS              , "equals"                  },
        { STANDARD_KEY.BRACKET_LEFT        , "bracketLeft"             },
        { STANDARD_KEY.BRACKET_RIGHT       , "bracketRight"            },
        { STANDARD_KEY.BACK_SLASH          , "backSlash"               },
        { STANDARD_KEY.SEMICOLON           , "semicolon"               },
        { STANDARD_KEY.QUOTE               , "quote"                   },
        { STANDARD_KEY.REVERSE_SINGLE_QUOTE, "reverseSingleQuote"      },
        { STANDARD_KEY.COMMA               , "comma"                   },
        { STANDARD_KEY.PERIOD              , "period"                  },
        { STANDARD_KEY.SLASH               , "slash"                   },
        { STANDARD_KEY.CAP                 , "caps"                    },
        { STANDARD_KEY.F1                  , "f1"                      },
        { STANDARD_KEY.F2                  , "f2"                      },
        { STANDARD_KEY.F3                  , "f3"                      },
        { STANDARD_KEY.F4                  , "f4"                      },
        { STANDARD_KEY.F5                  , "f5"                      },
        { STANDARD_KEY.F6                  , "f6"                      },
        { STANDARD_KEY.F7                  , "f7"                      },
        { STANDARD_KEY.F8                  , "f8"                      },
        { STANDARD_KEY.F9                  , "f9"                      },
        { STANDARD_KEY.F10                 , "f10"                     },
        { STANDARD_KEY.F11                 , "f11"                     },
        { STANDARD_KEY.F12                 , "f12"                     },
        { STANDARD_KEY.PRINT               , "print"                   },
        { STANDARD_KEY.SCROLL              , "scroll"                  },
        { STANDARD_KEY.PAUSE               , "pause"                   },
        { STANDARD_KEY.INSERT              , "insert"                  },
        { STANDARD_KEY.HOME                , "home"                    },
        { STANDARD_KEY.PGUP                , "pageUp"                  },
        { STANDARD_KEY.DEL                 , "delete"                  },
        { STANDARD_KEY.END                 , "end"                     },
        { STANDARD_KEY.PGDN                , "pageDown"                },
        { STANDARD_KEY.R_ARROW             , "rArrow"                  },
        { STANDARD_KEY.L_ARROW             , "lArrow"                  },
        { STANDARD_KEY.DN_ARROW            , "downArrow"               },
        { STANDARD_KEY.UP_ARROW            , "upArrow"                 },
        { STANDARD_KEY.NUM_LOCK            , "numLock"                 },
        { STANDARD_KEY.NUM_SLASH           , "numSlash"                },
        { STANDARD_KEY.NUM_ASTERISK        , "numAsterisk"             },
        { STANDARD_KEY.NUM_MINUS           , "numMinus"                },
        { STANDARD_KEY.NUM_PLUS            , "numPlus"                 },
        { STANDARD_KEY.NUM_ENTER           , "numEnter"                },
        { STANDARD_KEY.NUM_1               , "num1"                    },
        { STANDARD_KEY.NUM_2               , "num2"                    },
        { STANDARD_KEY.NUM_3               , "num3"                    },
        { STANDARD_KEY.NUM_4               , "num4"                    },
        { STANDARD_KEY.NUM_5               , "num5"                    },
        { STANDARD_KEY.NUM_6               , "num6"                    },
        { STANDARD_KEY.NUM_7               , "num7"                    },
        { STANDARD_KEY.NUM_8               , "num8"                    },
        { STANDARD_KEY.NUM_9               , "num9"                    },
        { STANDARD_KEY.NUM_0               , "num0"                    },
        { STANDARD_KEY.NUM_PERIOD          , "numPeriod"               },
        { STANDARD_KEY.MENU                , "menu"                    },
        { STANDARD_KEY.POWER               , "power"                   },
        { STANDARD_KEY.EQUAL               , "equal"                   },
        { STANDARD_KEY.F13                 , "f13"                     },
        { STANDARD_KEY.F14                 , "f14"                     },
        { STANDARD_KEY.F15                 , "f15"                     },
        { STANDARD_KEY.F16                 , "f16"                     },
        { STANDARD_KEY.F17                 , "f17"                     },
        { STANDARD_KEY.F18                 , "f18"                     },
        { STANDARD_KEY.F19                 , "f19"                     },
        { STANDARD_KEY.F20                 , "f20"                     },
        { STANDARD_KEY.F21                 , "f21"                     },
        { STANDARD_KEY.F22                 , "f22"                     },
        { STANDARD_KEY.F23                 , "f23"                     },
        { STANDARD_KEY.F24                 , "f24"                     },
        { STANDARD_KEY.L_CTRL              , "lCtrl"                   },
        { STANDARD_KEY.L_SHIFT             , "lShift"                  },
        { STANDARD_KEY.L_ALT               , "lAlt"                    },
        { STANDARD_KEY.L_WIN               , "lWin"                    },
        { STANDARD_KEY.R_CTRL              , "rCtrl"                   },
        { STANDARD_KEY.R_SHIFT             , "rShift"                  },
        { STANDARD_KEY.R_ALT               , "rAlt"                    },
        { STANDARD_KEY.R_WIN               , "rWin"                    },
        { STANDARD_KEY.RESERVE_1           , "k42"                     },
        { STANDARD_KEY.RESERVE_2           , "k45"                     },
        { STANDARD_KEY.RESERVE_22          , "k56"                     },
        { STANDARD_KEY.RESERVE_23          , "k133"                    },
        { STANDARD_KEY.RESERVE_24          , "k14"                     },
        { STANDARD_KEY.RESERVE_25          , "k132"                    },
        { STANDARD_KEY.RESERVE_26          , "k131"                    },

        { KEYCODE_MOUSE.MOUSE_CLICK_LEFT   , "mouse_lButton"           },
        { KEYCODE_MOUSE.MOUSE_CLICK_RIGHT  , "mouse_rButton"           },
        { KEYCODE_MOUSE.MOUSE_CLICK_MID    , "mouse_scrollButton"      },
        { KEYCODE_MOUSE.MOUSE_CLICK_BUTTON4, "mouse_button4"           },
        { KEYCODE_MOUSE.MOUSE_CLICK_BUTTON5, "mouse_button5"           },
        { MOUSE_BUTTON.MOUSE_LEFT_BUTTON_CLICK  , "mouse_lButton"      },
        { MOUSE_BUTTON.MOUSE_RIGHT_BUTTON_CLICK , "mouse_rButton"      },
        { MOUSE_BUTTON.MOUSE_MIDDLE_BUTTON_CLICK, "mouse_scrollButton" },
        { MOUSE_BUTTON.MOUSE_4TH_BUTTON_CLICK   , "mouse_button4"      },
        { MOUSE_BUTTON.MOUSE_5TH_BUTTON_CLICK   , "mouse_button5"      },

        { KEYCODE_CONSUMER.PLAY_PAUSE      , "media_playback/Pause"    },
        { KEYCODE_CONSUMER.STOP            , "media_stop"              },
        { KEYCODE_CONSUMER.PRE_TRACK       , "media_back"              },
        { KEYCODE_CONSUMER.NEXT_TRACK      , "media_skip"              },
        { KEYCODE_CONSUMER.MUTE            , "media_mute"              },
        { KEYCODE_CONSUMER.VOL_DEC         , "media_decreaseVolume"    },
        { KEYCODE_CONSUMER.VOL_INC         , "media_increaseVolume"    },
        { CONSUMER_KEY.PLAY_PAUSE          , "media_playback/Pause"    },
        { CONSUMER_KEY.STOP                , "media_stop"              },
        { CONSUMER_KEY.PRE_TRACK           , "media_back"              },
        { CONSUMER_KEY.NEXT_TRACK          , "media_skip"              },
        { CONSUMER_KEY.MUTE                , "media_mute"              },
        { CONSUMER_KEY.VOL_DEC             , "media_decreaseVolume"    },
        { CONSUMER_KEY.VOL_INC             , "media_increaseVolume"    },

        { SPECIAL_KEY.FN                   , "fn"                      },
        { SPECIAL_KEY.FN_LOCK              , "fnLock"                  },
        { SPECIAL_KEY.PERFORMANCE_MODE     , "performanceMode"         },
        { SPECIAL_KEY.PROFILE_CYCLE        , "profileCycle"            },
        { SPECIAL_KEY.LIGHTING_CONFIG_MODE , "lightingConfigMode"      },
        { SPECIAL_KEY.BACKLIGHT_BRIGHTNESS_DOWN, "backlightBrightnessDown" },
        { SPECIAL_KEY.BACKLIGHT_BRIGHTNESS_UP , "backlightBrightnessUp" },
        { SPECIAL_KEY.INZONEHUB_CONTROL1   , "inzonehubControl1"      },
        { SPECIAL_KEY.INZONEHUB_CONTROL2   , "inzonehubControl2"      },
        { SPECIAL_KEY.INZONEHUB_CONTROL3   , "inzonehubControl3"      },
        { SPECIAL_KEY.INZONEHUB_CONTROL4   , "inzonehubControl4"      },
        { SPECIAL_KEY.INZONEHUB_CONTROL5   , "inzonehubControl5"      },
        { SPECIAL_KEY.INZONEHUB_CONTROL6   , "inzonehubControl6"      },
        { SPECIAL_KEY.INZONEHUB_CONTROL7   , "inzonehubControl7"      },
        { SPECIAL_KEY.INZONEHUB_CONTROL8   , "inzonehubControl8"      },
        { SPECIAL_KEY.INZONEHUB_CONTROL9   , "inzonehubControl9"      },
    };
    /// <summary>
    /// Names for physical key positions, used as the first segment of per-key keyboard values. A
    /// location with no entry is skipped by every per-location KeyboardSetting overload, so it
    /// produces no record.
    /// </summary>
    private static readonly Dictionary<USB_KEY_LOCATION_TABLE, string> locations = new Dictionary<USB_KEY_LOCATION_TABLE, string>
    {
        { USB_KEY_LOCATION_TABLE.ESC                    , "esc"         },
        { USB_KEY_LOCATION_TABLE.F1                     , "f1"          },
        { USB_KEY_LOCATION_TABLE.F2                     , "f2"          },
        { USB_KEY_LOCATION_TABLE.F3                     , "f3"          },
        { USB_KEY_LOCATION_TABLE.F4                     , "f4"          },
        { USB_KEY_LOCATION_TABLE.F5                     , "f5"          },
        { USB_KEY_LOCATION_TABLE.F6                     , "f6"          },
        { USB_KEY_LOCATION_TABLE.F7                     , "f7"          },
        { USB_KEY_LOCATION_TABLE.F8                     , "f8"          },
        { USB_KEY_LOCATION_TABLE.F9                     , "f9"          },
        { USB_KEY_LOCATION_TABLE.F10                    , "f10"         },
        { USB_KEY_LOCATION_TABLE.F11                    , "f11"         },
        { USB_KEY_LOCATION_TABLE.F12                    , "f12"         },
        { USB_KEY_LOCATION_TABLE.RESERVED_1             , "jp1"         },
        { USB_KEY_LOCATION_TABLE.RESERVED_2             , "jp3_k131"    },
        { USB_KEY_LOCATION_TABLE.TILDE                  , "tilde"       },
        { USB_KEY_LOCATION_TABLE.NUM_1                  , "1"           },
        { USB_KEY_LOCATION_TABLE.NUM_2                  , "2"           },
        { USB_KEY_LOCATION_TABLE.NUM_3                  , "3"           },
        { USB_KEY_LOCATION_TABLE.NUM_4                  , "4"           },
        { USB_KEY_LOCATION_TABLE.NUM_5                  , "5"           },
        { USB_KEY_LOCATION_TABLE.NUM_6                  , "6"           },
        { USB_KEY_LOCATION_TABLE.NUM_7                  , "7"           },
        { USB_KEY_LOCATION_TABLE.NUM_8                  , "8"           },
        { USB_KEY_LOCATION_TABLE.NUM_9                  , "9"           },
        { USB_KEY_LOCATION_TABLE.NUM_0                  , "0"           },
        { USB_KEY_LOCATION_TABLE.MINUS                  , "minus"       },
        { USB_KEY_LOCATION_TABLE.PLUS                   , "plus"        },
        { USB_KEY_LOCATION_TABLE.BACKSPACE              , "backspace"   },
        { USB_KEY_LOCATION_TABLE.DELETE                 , "delete"      },
        { USB_KEY_LOCATION_TABLE.PAGE_UP                , "pageUp"      },
        { USB_KEY_LOCATION_TABLE.TAB                    , "tab"         },
        { USB_KEY_LOCATION_TABLE.RESERVED_3             , "jp3_k132"    },
        { USB_KEY_LOCATION_TABLE.Q                      , "Q"           },
        { USB_KEY_LOCATION_TABLE.W                      , "W"           },
        { USB_KEY_LOCATION_TABLE.E                      , "E"           },
        { USB_KEY_LOCATION_TABLE.R                      , "R"           },
        { USB_KEY_LOCATION_TABLE.T                      , "T"           },
        { USB_KEY_LOCATION_TABLE.Y                      , "Y"           },
        { USB_KEY_LOCATION_TABLE.U                      , "U"           },
        { USB_KEY_LOCATION_TABLE.I                      , "I"           },
        { USB_KEY_LOCATION_TABLE.O                      , "O"           },
        { USB_KEY_LOCATION_TABLE.P                      , "P"           },
        { USB_KEY_LOCATION_TABLE.BRACKET_LEFT           , "bracketLeft" },
        { USB_KEY_LOCATION_TABLE.BRACKET_RIGHT          , "bracketRight"},
        { USB_KEY_LOCATION_TABLE.BACK_SLASH             , "backSlash"   },
        { USB_KEY_LOCATION_TABLE.INSERT                 , "insert"      },
        { USB_KEY_LOCATION_TABLE.PAGE_DOWN              , "pageDown"    },
        { USB_KEY_LOCATION_TABLE.RESERVED_4             , "jp5"         },
        { USB_KEY_LOCATION_TABLE.CAP                    , "caps"        },
        { USB_KEY_LOCATION_TABLE.A                      , "A"           },
        { USB_KEY_LOCATION_TABLE.S                      , "S"           },
        { USB_KEY_LOCATION_TABLE.D                      , "D"           },
        { USB_KEY_LOCATION_TABLE.F                      , "F"           },
        { USB_KEY_LOCATION_TABLE.G                      , "G"           },
        { USB_KEY_LOCATION_TABLE.H                      , "H"           },
        { USB_KEY_LOCATION_TABLE.J                      , "J"           },
        { USB_KEY_LOCATION_TABLE.K                      , "K"           },
        { USB_KEY_LOCATION_TABLE.L                      , "L"           },
        { USB_KEY_LOCATION_TABLE.SEMICOLON              , "semicolon"   },
        { USB_KEY_LOCATION_TABLE.QUOTE                  , "quote"       },
        { USB_KEY_LOCATION_TABLE.ENTER                  , "enter"       },
        { USB_KEY_LOCATION_TABLE.SHIFT_L                , "lShift"      },
        { USB_KEY_LOCATION_TABLE.Z                      , "Z"           },
        { USB_KEY_LOCATION_TABLE.X                      , "X"           },
        { USB_KEY_LOCATION_TABLE.C                      , "C"           },
        { USB_KEY_LOCATION_TABLE.V                      , "V"           },
        { USB_KEY_LOCATION_TABLE.B                      , "B"           },
        { USB_KEY_LOCATION_TABLE.N                      , "N"           },
        { USB_KEY_LOCATION_TABLE.M                      , "M"           },
        { USB_KEY_LOCATION_TABLE.COMMA                  , "comma"       },
        { USB_KEY_LOCATION_TABLE.PERIOD                 , "period"      },
        { USB_KEY_LOCATION_TABLE.SLASH                  , "slash"       },
        { USB_KEY_LOCATION_TABLE.SHIFT_R                , "rShift"      },
        { USB_KEY_LOCATION_TABLE.ARROW_UP               , "upArrow"     },
        { USB_KEY_LOCATION_TABLE.CTRL_L                 , "lCtrl"       },
        { USB_KEY_LOCATION_TABLE.WIN_L                  , "lWin"        },
        { USB_KEY_LOCATION_TABLE.ALT_L                  , "lAlt"        },
        { USB_KEY_LOCATION_TABLE.SPACE                  , "space"       },
        { USB_KEY_LOCATION_TABLE.RESERVED_5             , "br"          },
        { USB_KEY_LOCATION_TABLE.ALT_R                  , "rAlt"        },
        { USB_KEY_LOCATION_TABLE.FN                     , "fn"          },
        { USB_KEY_LOCATION_TABLE.CTRL_R                 , "rCtrl"       },
        { USB_KEY_LOCATION_TABLE.ARROW_LEFT             , "lArrow"      },
        { USB_KEY_LOCATION_TABLE.ARROW_DOWN             , "downArrow"   },
        { USB_KEY_LOCATION_TABLE.ARROW_RIGHT            , "rArrow"      },
        { USB_KEY_LOCATION_TABLE.MUTE                   , "mute"        },
        { USB_KEY_LOCATION_TABLE.VOLUME_UP              , "volumeUp"    },
        { USB_KEY_LOCATION_TABLE.VOLUME_DOWN            , "volumeDown"  },
        { USB_KEY_LOCATION_TABLE.RESERVED_6             , "k42"         },
        { USB_KEY_LOCATION_TABLE.RESERVED_7             , "k45"         },
    };
    /// <summary>
    /// Effect names used as the first segment of keyboard lighting values. The lighting overloads
    /// look effects up with TryGetValue, so an effect missing here produces no record.
    /// </summary>
    private static readonly Dictionary<LIGHT_EFFECT, string> lightEffects = new Dictionary<LIGHT_EFFECT, string>
    {
        { LIGHT_EFFECT.NO_LIGHT_EFFECT                        , "None"           },
        { LIGHT_EFFECT.COLOR_CYCLE                         , "Cycle"          },
        { LIGHT_EFFECT.STATIC_COLOR_SINGLE_COLOR           , "Static"         },
        { LIGHT_EFFECT.COLOR_WAVE                          , "Wave"           },
        { LIGHT_EFFECT.BREATH                              , "Breath"         },
        { LIGHT_EFFECT.SNAKE                               , "Snake"          },
        { LIGHT_EFFECT.REACTIVE                            , "Reactive"       },
        { LIGHT_EFFECT.FOUNTAIN                            , "Fountain"       },
        { LIGHT_EFFECT.LASER                               , "Laser"          },
        { LIGHT_EFFECT.TRAFFIC                             , "Traffic"        },
        { LIGHT_EFFECT.RIPPLE                              , "Ripple"         },
        { LIGHT_EFFECT.INZONE_ORIGINAL_1                   , "INZONE1"        },
        { LIGHT_EFFECT.INZONE_ORIGINAL_2                   , "INZONE2"        },
        { LIGHT_EFFECT.PALETTE_CUSTOM_COLOR1               , "Custom1"        },
        { LIGHT_EFFECT.PALETTE_CUSTOM_COLOR2               , "Custom2"        },
    };

    private static readonly JsonSerializerOptions jsonOptions = new()
    {
        AllowTrailingCommas = true,
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
        Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
        NumberHandling = JsonNumberHandling.AllowReadingFromString,
        PropertyNameCaseInsensitive = true,
        ReadCommentHandling = JsonCommentHandling.Skip,
        WriteIndented = false,
    };

    /// <summary>
    /// Maps a model name to the GetTickCount64 value recorded by ConnectDevice. A value of 0, or no
    /// entry, means there is no open connection, and UpdateConnectingTime then adds nothing.
    /// </summary>
    private Dictionary<string, long> connectTimes = new();

    /// <summary>
    /// One immutable row of vcpCodeTable: record category, item name and decode type.
    /// </summary>
    private class VCPCodeInfo
    {
        public string Category { get; }
        public string Item { get; }
        public Type Type { get; }
        public VCPCodeInfo(string category, string item, Type type)
        {
            this.Category = category;
            this.Item = item;
            this.Type = type;
        }
    }

    private Logger()
    {
        subject = new Subject<ActionLogContainer>();
        // ObserveOn with Scheduler.Default delivers records one at a time, in Append order, on a
        // pool thread, so AppendThread never runs concurrently with itself. The completion
        // callback runs after every queued record and sets terminateRequest, which ends SendTask.
        subject.ObserveOn(Scheduler.Default).Subscribe(AppendThread, () => terminateRequest.Set());

        // The 24-hour interval only matters between Launch, which starts the timer, and
        // Termination, which stops it.
        timer = new DispatcherTimer
        {
            Interval = new TimeSpan(24, 0, 0)
        };
        timer.Tick += (s, e) => KeepAlive();

        // The send loop starts at once and sleeps until one of its three events is set, so it does
        // nothing before the first record is written.
        sendTask = Task.Run(SendTask);
    }

    /// <summary>
    /// Reads the machine description through WMI, queues one GpuInfo record per video controller,
    /// and seeds logCount from the existing file. AppendThread is its only caller, so it runs on
    /// the worker thread before the first record is filled. An exception from any WMI query
    /// propagates to AppendThread's catch and leaves the later fields unset.
    /// </summary>
    private void Initialize()
    {
        softwareVersion = Assembly.GetExecutingAssembly()?.GetName()?.Version?.ToString();

        // Default used when PCSystemTypeEx is missing, is not a ushort, is not a defined member,
        // or equals Maximum.
        hardType = Enum.GetName(PCSystemTypeEx.Unspecified);

        using (var clazz_computer = new ManagementClass("Win32_ComputerSystem"))
        using (var instances = clazz_computer.GetInstances())
        using (var computer = instances.OfType<ManagementObject>().FirstOrDefault())
        {
            // WMI returns this property boxed as a ushort. Any other shape, or null, keeps the
            // default hardware type.
            object value = computer["PCSystemTypeEx"];
            if (value is ushort pcSystemTypeEx)
            {
                var pcSystemType = (PCSystemTypeEx)pcSystemTypeEx;
                if (Enum.IsDefined(pcSystemType) && pcSystemType != PCSystemTypeEx.Maximum)
                {
                    hardType = Enum.GetName(pcSystemType);
                }
            }
            // The as-casts give null for a missing or non-string property instead of throwing.
            manufacturer = computer["Manufacturer"] as string;
            hardModel = computer["Model"] as string;
        }

        using (var clazz_os = new ManagementClass("Win32_OperatingSystem"))
        using (var instances = clazz_os.GetInstances())
        using (var os = instances.OfType<ManagementObject>().FirstOrDefault())
        {
            this.os = os["Caption"] as string;
            osVersion = os["Version"] as string;
        }

        // Module capacities in bytes, summed across every Win32_PhysicalMemory instance. Instances
        // whose Capacity is not a UInt64 are skipped.
        ulong capacity = 0;
        using (var clazz_pm = new ManagementClass("Win32_PhysicalMemory"))
        using (var instances = clazz_pm.GetInstances())
        {
            foreach (ManagementObject pm in instances)
            using (pm)
            {
                object value = pm["Capacity"];
                if (value is UInt64 cap)
                {
                    capacity += cap;
                }
            }
        }
        // Multiplying bytes by 2^-30 gives gibibytes as a double, formatted with the invariant
        // culture. Two modules of 8589934592 bytes total 17179869184 and give "16GB". A total that
        // is not a whole number prints its fraction, for example "7.5GB".
        memorySize = string.Format(CultureInfo.InvariantCulture, "{0}GB", capacity * Math.Pow(2, -30));

        using (var searcher = new ManagementClass("Win32_Processor"))
        using (var instances = searcher.GetInstances())
        using (var processor = instances.OfType<ManagementObject>().FirstOrDefault())
        {
            cpu = processor["Name"] as string;
        }

        // Each controller name becomes its own GpuInfo record. Append is called here from inside
        // AppendThread, so these records queue behind the one being processed and are written
        // after it, when initialized is already true.
        using (ManagementClass searcher = new ManagementClass("WIn32_VideoController"))
        using (ManagementObjectCollection instances = searcher.GetInstances())
        {
            foreach (ManagementObject processor in instances)
            using (processor)
            {
                string name = processor["Name"] as string;
                if (name != null)
                {
                    GpuInfo(name);
                }
            }
        }

        try
        {
            if (File.Exists(LOG_PATH))
            {
                // Counting the existing lines makes records left over from an earlier run count
                // toward the send thresholds. If reading fails, logCount stays 0 until new appends
                // raise it.
                logCount = File.ReadLines(LOG_PATH).Count();
            }
        }
        catch (Exception exception)
        {
            Current.Exception(exception);
        }
    }

    /// <summary>
    /// Captures the fields that depend on call time, on the caller's thread, before the record is
    /// queued: offset, timestamps, region, language, device and action type. Constant and machine
    /// fields are added later on the worker by FillActionLogContainer.
    /// </summary>
    private ActionLogContainer CreateActionLogContainer(ActionTypeID actionType, ServiceInfo deviceInfo)
    {
        // Clears cached time-zone data so a time-zone change made while the application runs shows
        // up in DateTimeOffset.Now and in the offset.
        TimeZoneInfo.ClearCachedData();
        var now = DateTimeOffset.Now;
        var timeSpan = now.Offset;
        // TimeSpan custom formats print no sign, so one is added as a literal: +09:00 gives
        // "+0900" and -05:30 gives "-0530". localTime is the local wall time with milliseconds in
        // the invariant culture, and timeStamp is Unix milliseconds.
        return new ActionLogContainer
        {
            timeZone = timeSpan.ToString(timeSpan < TimeSpan.Zero ? @"'-'hhmm" : @"'+'hhmm"),
            timeStamp = now.ToUnixTimeMilliseconds(),
            localTime = now.ToString(@"yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture),
            location = ThreeLetterISORegionName,
            languageCode = CultureInfo.CurrentCulture.ThreeLetterISOLanguageName,
            serviceInfo = deviceInfo,
            actionTypeId = actionType,
        };
    }

    // ログの共通部分を挿入
    private void FillActionLogContainer(ActionLogContainer log)
    {
        // Runs on the worker after Initialize, so the machine fields copied below are already
        // read. Each record gets a fresh GUID as logId, even if the same object were filled twice.
        log.logVersion = LOG_VERSION;
        log.logId = Guid.NewGuid().ToString();
        log.locationType = LOCATION_TYPE;
        log.networkType = NETWORK_TYPE;
        log.uidType = UID_TYPE;
        log.manufacturer = manufacturer;
        log.hardType = hardType;
        log.hardModel = hardModel;
        log.os = os;
        log.osVersion = osVersion;
        log.software = SOFTWARE;
        log.softwareVersion = softwareVersion;
        log.serviceId = SERVICE_ID;
        log.applicationId = APPLICATION_ID;
        log.versionOfService = VERSION_OF_SERVICE;
        // actionTypeName is the ActionTypeID member name, for example "KeepAlive", so the text
        // always matches actionTypeId.
        log.actionTypeName = Enum.GetName(log.actionTypeId);
        log.clientId = RegistryData.UUID;
        // Records created with a null device, such as Launch or any record sent while nothing is
        // selected, get an empty ServiceInfo so the field is always present.
        if (log.serviceInfo == null)
        {
            log.serviceInfo = new ServiceInfo();
        }
        // SystemInfo() queues an empty record, and cpu and memorySize are attached here instead.
        // Those values exist only after Initialize has run on this thread, which the caller's
        // thread cannot rely on.
        if (log.actionTypeId == ActionTypeID.SystemInfo)
        {
            log.action = new Dictionary<string, object>
            {
                ["cpu"] = cpu,
                ["memorySize"] = memorySize
            };
        }
    }

    /// <summary>
    /// Only enqueues. The caller returns at once, and all file and network work happens later on
    /// the worker and the send task.
    /// </summary>
    private void Append(ActionLogContainer log)
    {
        subject.OnNext(log);
    }

    /// <summary>
    /// Worker step for one record: lazy Initialize, fill, wait at the protocol gate, filter, append
    /// one line, then signal SendTask. Any exception is caught so the worker keeps processing later
    /// records.
    /// </summary>
    private void AppendThread(ActionLogContainer log)
    {
        try
        {
            if (!initialized)
            {
                Initialize();
            }
            FillActionLogContainer(log);
            // Blocks the worker until the protocol's event is set. Until then, later records wait
            // in the ObserveOn queue and are written once the gate opens.
            EciaProtocol.manualResetEvent.WaitOne();
            // Three conditions must all hold for the record to be written: the local Enabled
            // switch, the protocol's log-function flag and its per-record filter. A record
            // rejected here is neither stored nor sent.
            if (Enabled && EciaProtocol.IsLogFunctionEnable && EciaProtocol.FilterLog(log))
            {
                // Serializing before taking the semaphore keeps the locked section short. The
                // appended newline makes each record exactly one line of LOG_PATH.
                var text = JsonSerializer.Serialize(log, jsonOptions) + Environment.NewLine;
                semaphore.Wait();
                try
                {
                    // Creates the folder on the first write. The call has no effect when the
                    // folder already exists.
                    Directory.CreateDirectory(Path.GetDirectoryName(LOG_PATH));
                    File.AppendAllText(LOG_PATH, text, Encoding.UTF8);
                    // Counted only after a successful append, so logCount keeps matching the
                    // number of lines in the file.
                    ++logCount;
                }
                finally
                {
                    semaphore.Release();
                }
                // The first written record of a run, and Termination and KeepAlive records,
                // request a forced send, which uploads even fewer than LOG_SEND_NUM records. Any
                // other record only wakes SendTask to check the threshold.
                if (!initialized || log.actionTypeId == ActionTypeID.Termination || log.actionTypeId == ActionTypeID.KeepAlive)
                {
                    forceSendRequest.Set();
                }
                else
                {
                    sendRequest.Set();
                }
            }
        }
        catch (Exception exception)
        {
            Current.Exception(exception);
        }
        // Set even when Initialize or the write threw, so Initialize is never retried and later
        // records carry whatever fields were read.
        initialized = true;
    }

    /// <summary>
    /// Send loop running on a pool thread. It wakes on one of three events, then keeps cutting and
    /// uploading batches until nothing qualifies or an upload fails. It returns only on the
    /// terminate signal.
    /// </summary>
    private void SendTask()
    {
        // WaitAny returns the lowest index among the signaled handles, so a forced request is
        // served before a plain one, and both are served before termination, even when all three
        // are set.
        var handles = new WaitHandle[] { forceSendRequest, sendRequest, terminateRequest };
        bool forced = false;
        while (true)
        {
            switch (WaitHandle.WaitAny(handles))
            {
                case 0:
                    // A forced wake-up also clears the plain request, because the forced pass
                    // covers it. forced stays true across wake-ups until the file and the batch
                    // are both empty.
                    forceSendRequest.Reset();
                    sendRequest.Reset();
                    forced = true;
                    break;
                case 1:
                    sendRequest.Reset();
                    break;
                case 2:
                // Termination, or any unexpected index, ends the loop. Records still below the
                // threshold remain in LOG_PATH, and the next run counts them in Initialize.
                default:
                    return;
            }
            try
            {
                // && binds tighter than ||, so the loop runs while at least LOG_SEND_NUM records
                // are waiting, or records are waiting under a forced request, or a batch file
                // exists. Unforced with 150 records: one batch of 100 is sent, 50 remain, and the
                // loop exits. Forced with 30: all 30 go in one batch.
                while (logCount >= LOG_SEND_NUM || (logCount > 0 && forced || File.Exists(TMP_PATH)))
                {
                    // ログ件数が上限を超えていたら送信用のファイルに移動
                    if (logCount >= LOG_MAX || !File.Exists(TMP_PATH))
                    {
                        semaphore.Wait();
                        try
                        {
                            var logs = File.ReadAllLines(LOG_PATH);
                            File.WriteAllLines(TMP_PATH, logs.TakeLast(LOG_MAX).Take(LOG_SEND_NUM));
                            File.WriteAllLines(LOG_PATH, logs.TakeLast(LOG_MAX).Skip(LOG_SEND_NUM));
                            logCount = logs.TakeLast(LOG_MAX).Skip(LOG_SEND_NUM).Count();
                        }
                        finally
                        {
                            semaphore.Release();
                        }
                    }
                    // 送信処理
                    if (File.Exists(TMP_PATH))
                    {
                        // Blocks this thread until the upload finishes. A result of 0 means
                        // success. Any other value leaves the loop with TMP_PATH kept, so the same
                        // batch is retried on the next wake-up, for example after ConnectNetwork.
                        var result = EciaProtocol.SendLogToServer(TMP_PATH).Result;
                        if ((int)result != 0)
                        {
                            break;
                        }
                        // The batch is deleted only after a successful upload, so a failed or
                        // interrupted send never loses it.
                        File.Delete(TMP_PATH);
                    }
                    // 強制送信が要求されなくなったらフラグをクリア
                    if (!File.Exists(TMP_PATH) && logCount == 0)
                    {
                        forced = false;
                    }
                }
            }
            catch (Exception exception)
            {
                // File or upload errors end this pass. The outer loop then waits for the next
                // signal and retries, since a pending batch file keeps the loop condition true.
                Current.Exception(exception);
            }
        }
    }

    /// <summary>
    /// Closes the open connection period for a device's model. It adds the elapsed milliseconds to
    /// the registry total and returns both figures as an action dictionary. It returns null when
    /// the model name is null or no connection is open.
    /// </summary>
    private Dictionary<string, object> UpdateConnectingTime(ServiceInfo serviceInfo)
    {
        var key = serviceInfo?.targetDeviceModelName;
        if (key != null)
        {
            long current = connectTimes.GetValueOrDefault(key);
            if (current != 0)
            {
                // Elapsed time since ConnectDevice. A connection at tick 1000000 ending at tick
                // 4600000 adds 3600000 ms, so a stored total of 10000000 becomes 13600000.
                long connectTime = (long)Win32API.GetTickCount64() - current;
                long total = RegistryData.GetTotalConnectingTime(key) + connectTime;
                RegistryData.SetTotalConnectingTime(key, total);
                // Resets the start time, so a second call for the same model adds nothing. This
                // happens when Termination runs after DisconnectDevice.
                connectTimes[key] = 0;
                return new Dictionary<string, object>
                {
                    ["totalConnectingTime"] = total,
                    ["connectingTime"] = connectTime
                };
            }
        }
        return null;
    }

    /// <summary>
    /// Turns one mouse button's assignment for a profile into text. OFF gives "noAssignment".
    /// DEFAULT is resolved through the default table. REDEFINED is decoded as it stands. Anything
    /// else, including a missing entry, gives null, so no record is written.
    /// </summary>
    private string MouseButtonAssign(MouseParam param, PROFILE profile, BUTTONS button)
    {
        var info = param.buttonsKeyInfo.GetValueOrDefault(profile)?.GetValueOrDefault(button);
        if (info?.TypeDifinition is TYPE_DEFINITION.OFF)
        {
            return "noAssignment";
        }
        else if (info?.TypeDifinition is TYPE_DEFINITION.DEFAULT)
        {
            // A DEFAULT entry is replaced with the profile's default entry for that button, which
            // is then decoded by key type like a REDEFINED one. If no default entry exists, the
            // result is null.
            info = param.defaultButtonInfo.GetValueOrDefault(profile)?.GetValueOrDefault(button);
        }
        else if (info?.TypeDifinition is not TYPE_DEFINITION.REDEFINED)
        {
            // A missing entry reaches this branch too, because a null TypeDifinition does not
            // match REDEFINED.
            return null;
        }
        if (info != null)
        {
            switch (info.KeyType)
            {
                case KEYCODE_TYPE.MOUSE:
                    // KeyCode1 is read as a KEYCODE_MOUSE. A code with no name in keyCodes gives
                    // null.
                    return keyCodes.GetValueOrDefault((KEYCODE_MOUSE)info.KeyCode1);
                case KEYCODE_TYPE.KEYBOARD:
                    var assign = new StringBuilder("keyboard");
                    // KeyCode1 carries the modifier flags and KeyCode2 the main key. Ctrl and
                    // Shift held with A give "keyboard_lCtrl_lShift_A", because ToCamelCase turns
                    // "L_SHIFT" into "lShift".
                    var modifies = (KEYCODE_MODIFY)info.KeyCode1;
                    foreach (var bits in modifyKeys)
                    {
                        if (modifies.HasFlag(bits))
                        {
                            assign.Append('_');
                            assign.Append(ToCamelCase(bits.ToString()));
                        }
                    }
                    // The main key is appended only when its 16-bit code is a defined STANDARD_KEY and
                    // has a name in keyCodes. Otherwise the string ends after the modifiers, for
                    // example "keyboard_lCtrl".
                    if (Enum.IsDefined((STANDARD_KEY)info.KeyCode2))
                    {
                        if (keyCodes.TryGetValue((STANDARD_KEY)info.KeyCode2, out string keyCode))
                        {
                            assign.Append('_');
                            assign.Append(keyCode);
                        }
                    }
                    return assign.ToString();
                case KEYCODE_TYPE.CONSUMER:
                    // The two bytes form one 16-bit consumer code, with KeyCode2 as the high byte:
                    // KeyCode2 0x01 and KeyCode1 0x02 give 0x0102. A code with no name in keyCodes
                    // gives null.
                    return keyCodes.GetValueOrDefault((KEYCODE_CONSUMER)(ushort)(info.KeyCode2 << 8 | info.KeyCode1));
            }
        }
        return null;
    }

    /// <summary>
    /// Turns one keyboard key setting into text. It is compared with the default first, then
    /// decoded by key type. A null setting, an unnamed standard key or an unlisted key type gives
    /// null, and the caller then writes no record.
    /// </summary>
    private string KeyboardKeyAssignment(KeyboardParam.KeySettingInfoElementValue info, KeyboardParam.KeySettingInfoElementValue defaultInfo)
    {
        if (info != null)
        {
            // Uses the element's Equals. When the setting matches the default entry, the result is
            // "Default" whatever its key type.
            if (info.Equals(defaultInfo))
            {
                return "Default";
            }
            switch (info.KeyType)
            {
                case USER_KEY_TYPE.CONSUMER_KEY:
                    // Consumer and mouse codes are returned without a "keyboard_" prefix, for
                    // example "media_mute" or "mouse_lButton".
                    return keyCodes.GetValueOrDefault((CONSUMER_KEY)info.KeyCode1);
                case USER_KEY_TYPE.MOUSE_BUTTON:
                    return keyCodes.GetValueOrDefault((MOUSE_BUTTON)info.KeyCode1);
                case USER_KEY_TYPE.SPECIAL_KEY:
                    return "keyboard_" + keyCodes.GetValueOrDefault((SPECIAL_KEY)info.KeyCode1);
                case USER_KEY_TYPE.STANDARD_KEY:
                    // A standard key that has no name falls through to the final return null.
                    if (keyCodes.TryGetValue((STANDARD_KEY)info.KeyCode1, out string standardKey))
                    {
                        return "keyboard_" + standardKey;
                    }
                    break;
                case USER_KEY_TYPE.COMBINE_KEY:
                    // Up to three standard keys are joined in KeyCode1 to KeyCode3 order, and
                    // codes with no name are skipped. Ctrl then C, with an unnamed third code,
                    // gives "shortcut_lCtrl_C". If no code has a name, the result is the bare
                    // "shortcut".
                    var shortcut = new StringBuilder("shortcut");
                    if (keyCodes.TryGetValue((STANDARD_KEY)info.KeyCode1, out string combineKey1))
                    {
                        shortcut.Append('_');
                        shortcut.Append(combineKey1);
                    }
                    if (keyCodes.TryGetValue((STANDARD_KEY)info.KeyCode2, out string combineKey2))
                    {
                        shortcut.Append('_');
                        shortcut.Append(combineKey2);
                    }
                    if (keyCodes.TryGetValue((STANDARD_KEY)info.KeyCode3, out string combineKey3))
                    {
                        shortcut.Append('_');
                        shortcut.Append(combineKey3);
                    }
                    return shortcut.ToString();
                case USER_KEY_TYPE.MACRO_KEY:
                    // Macro numbers are zero-based in KeyCode1 and shown one-based, so 0 gives
                    // "macro1".
                    return $"macro{info.KeyCode1 + 1}";
                case USER_KEY_TYPE.NO_FUNCTION:
                    return "noAssignment";
                case USER_KEY_TYPE.DEFAULT_FUNCTION:
                    return "Default";
            }
        }
        return null;
    }

    /// <summary>
    /// Converts an enum-style name to lower camel case. With underscores, "L_CTRL" becomes "lCtrl"
    /// and "NOISE_CANCELING" becomes "noiseCanceling". With mixed case and no underscore, only the
    /// first letter is lowered: "PowerSave" becomes "powerSave". Single-case text is lowered: "OFF"
    /// becomes "off". Null or empty input is returned unchanged.
    /// </summary>
    public static string ToCamelCase(string source)
    {
        if (!string.IsNullOrEmpty(source))
        {
            if (source.Contains('_'))
            {
                // Empty pieces from doubled underscores are discarded. Each piece is capitalized
                // on its first character and lowered on the rest, using the invariant culture.
                var result = source.Split('_', StringSplitOptions.RemoveEmptyEntries)
                    .Select(s => char.ToUpper(s[0], CultureInfo.InvariantCulture) + s.Substring(1).ToLower(CultureInfo.InvariantCulture))
                    .ToArray();
                // A string made only of underscores splits into nothing and falls through to
                // return the source unchanged.
                if (result.Length > 0)
                {
                    // The whole first piece is lowered, so a leading piece like "DP" becomes "dp",
                    // not "dP".
                    result[0] = result[0].ToLower(CultureInfo.InvariantCulture);
                    return string.Join(null, result);
                }
            }
            else if (source.Any(c => char.IsUpper(c)) && source.Any(c => char.IsLower(c)))
            {
                return char.ToLower(source[0], CultureInfo.InvariantCulture) + source.Substring(1);
            }
            else
            {
                return source.ToLower(CultureInfo.InvariantCulture);
            }
        }
        return source;
    }

    #region Common

    /// <summary>
    /// Records a screen change. Empty ids become "Blank". The per-screen view count is kept in the
    /// registry, and duration is how long the previous screen was shown, measured from the last
    /// DisplayedScreen or Launch.
    /// </summary>
    public void DisplayedScreen(string currentScreenId, string previousScreenId)
    {
        if (string.IsNullOrEmpty(previousScreenId))
        {
            previousScreenId = "Blank";
        }
        if (string.IsNullOrEmpty(currentScreenId))
        {
            currentScreenId = "Blank";
        }
        this.currentScreenId = currentScreenId;
        // The persistent count is read, incremented and written back, so it includes views from
        // earlier runs.
        int totalViews = RegistryData.GetTotalViews(currentScreenId) + 1;
        RegistryData.SetTotalViews(currentScreenId, totalViews);
        // The old start time is kept before being replaced, so duration is the previous screen's
        // display time. This call then starts the timing for the new screen.
        long temp = displayScreenTime;
        displayScreenTime = (long)Win32API.GetTickCount64();
        var log = CreateActionLogContainer(ActionTypeID.DisplayedScreen, SelectedDeviceInfo);
        // Window width and height are the main window's WPF size properties. They are null when
        // there is no application or main window.
        log.action = new Dictionary<string, object>
        {
            ["totalViews"] = totalViews,
            ["duration"] = displayScreenTime - temp,
            ["currentScreenId"] = currentScreenId,
            ["previousScreenId"] = previousScreenId,
            ["resolutionX"] = System.Windows.Application.Current?.MainWindow?.Width,
            ["resolutionY"] = System.Windows.Application.Current?.MainWindow?.Height,
        };
        Append(log);
    }

    /// <summary>
    /// Records a dialog opened over the current screen. duration is measured from when that screen
    /// was shown, and displayScreenTime is left unchanged, so later dialogs and the next screen
    /// still use the screen's start time.
    /// </summary>
    public void DisplayedDialog(string targetId)
    {
        int totalViews = RegistryData.GetTotalViews(targetId) + 1;
        RegistryData.SetTotalViews(targetId, totalViews);
        var log = CreateActionLogContainer(ActionTypeID.DisplayedDialog, SelectedDeviceInfo);
        log.action = new Dictionary<string, object>
        {
            ["totalViews"] = totalViews,
            ["duration"] = (long)Win32API.GetTickCount64() - displayScreenTime,
            ["currentScreenId"] = currentScreenId,
            ["targetId"] = targetId,
        };
        Append(log);
    }

    /// <summary>
    /// The category is the item masked with CategoryMask, so the item's bits carry its category.
    /// Enum.GetName gives null for a combination without a member name.
    /// </summary>
    public void ApplicationSetting(string trigger, ApplicationSettingItem item, string value)
    {
        var log = CreateActionLogContainer(ActionTypeID.ApplicationSetting, SelectedDeviceInfo);
        log.action = new Dictionary<string, object>
        {
            ["category"] = Enum.GetName(item & ApplicationSettingItem.CategoryMask),
            ["trigger"] = trigger,
            ["item"] = Enum.GetName(item),
            ["value"] = value,
        };
        Append(log);
    }

    #endregion

    #region Headset

    /// <summary>
    /// Base headset record, tied to HeadsetInfo rather than the selected device. Category comes
    /// from the item masked with CategoryMask, as in ApplicationSetting.
    /// </summary>
    public void MdrSetting(string trigger, MdrSettingItem item, string value)
    {
        var log = CreateActionLogContainer(ActionTypeID.MdrSetting, HeadsetInfo);
        log.action = new Dictionary<string, object>
        {
            ["category"] = Enum.GetName(item & MdrSettingItem.CategoryMask),
            ["trigger"] = trigger,
            ["item"] = Enum.GetName(item),
            ["value"] = value,
        };
        Append(log);
    }

    /// <summary>
    /// Derives the text value for one headset item from the parameter blocks and logs it through
    /// the string overload. Items not handled here, and cases that leave value null, write nothing.
    /// </summary>
    public void MdrSetting(string trigger, MdrSettingItem item, HeadsetParam param)
    {
        string value = null;
        switch (item)
        {
            case MdrSettingItem.noiseCanceling:
                // The numeric setting is cast to its enum, and the member name is camel-cased. An
                // undefined number gives a null name and no record.
                value = ToCamelCase(Enum.GetName((NC_SETTING)param.part2.ambSetting.ncSetting));
                break;
            case MdrSettingItem.outSideLevel:
                value = param.part2.ambSetting.ambVolValue.ToString();
                break;
            case MdrSettingItem.voiceFocus:
                // voiceFocus treats any nonzero value as on.
                value = param.part2.ambSetting.voiceFocus == 0 ? "off" : "on";
                break;
            // Concatenates the enabled toggle states in Nc, Amb, Off order and lowers the first
            // character unless it is the A of "Amb". NC with Off gives "ncOff", ambient with Off
            // gives "AmbOff", all three give "ncAmbOff", and none gives no record.
            case MdrSettingItem.togglebutton:
                var toggle = new StringBuilder();
                if (param.part2.ncToggleSetting.ncEnable != 0)
                {
                    toggle.Append("Nc");
                }
                if (param.part2.ncToggleSetting.ambEnable != 0)
                {
                    toggle.Append("Amb");
                }
                if (param.part2.ncToggleSetting.offEnable != 0)
                {
                    toggle.Append("Off");
                }
                if (toggle.Length > 0)
                {
                    if (toggle[0] != 'A')
                    {
                        toggle[0] = char.ToLower(toggle[0], CultureInfo.InvariantCulture);
                    }
                    value = toggle.ToString();
                }
                break;
            case MdrSettingItem.modeAtStartUp:
                var mode = (NC_STARTUP_MODE)param.part3.ncStartupMode.ncStartupMode;
                // The power-off mode is reported as "last time". Other modes are reported as their
                // lowered enum name, and an undefined value gives no record.
                value = mode == NC_STARTUP_MODE.MODE_AT_POWER_OFF
                    ? "last time"
                    : Enum.GetName(mode)?.ToLower(CultureInfo.InvariantCulture);
                break;
            case MdrSettingItem.hpVolume:
                value = param.part1.headphoneVolumeSetting.hpVolValue.ToString();
                break;
            case MdrSettingItem.chatBalance:
                // Maps the 0 to 100 balance to a signed scale centred on 50 in tenths: 70 gives
                // "2", 35 gives "-1.5" and 50 gives "0".
                value = ((param.part1.gameChatMixBalance.mixBalance - 50) / 10d).ToString();
                break;
            case MdrSettingItem.sideTone:
                value = param.part1.sidetoneVolume.sidetoneVolValue.ToString();
                break;
            case MdrSettingItem.autoPowerOff:
                value = param.part3.autoPowerOffSetting.autoPowerOffTime.ToString();
                break;
            case MdrSettingItem.ledAutoOff:
                // ledSetting 0 is reported as "on" and any other value as "off".
                value = param.part3.ledSetting.ledSetting == 0 ? "on" : "off";
                break;
            case MdrSettingItem.btSoundQuality:
                value = ToCamelCase(Enum.GetName((MODE_BT_SOUND)param.part3.btSoundQuality.btSoundQuality));
                break;
            case MdrSettingItem.powerOnBtMode:
                value = ToCamelCase(Enum.GetName((MODE_BT_STARTUP)param.part3.btStartupMode.btStartupMode));
                break;
            case MdrSettingItem.micMuteStatus:
                // Only 0 and 1 have names. Any other byte is logged as "ignore" rather than
                // dropped.
                switch (param.part2.micVolume.micMute)
                {
                    case 0x00:
                        value = "UnMute";
                        break;
                    case 0x01:
                        value = "Mute";
                        break;
                    default:
                        value = "ignore";
                        break;
                }
                break;
            case MdrSettingItem.guidance:
                value = Enum.GetName((GUIDANCE_SETTING)param.part3.guidanceSetting.guidanceSetting)?.ToLower(CultureInfo.InvariantCulture);
                break;
            case MdrSettingItem.vpLanguage:
                value = Enum.GetName((VP_LANG)param.part3.vpLanguageSetting.vpLanguageSetting);
                break;
            case MdrSettingItem.incomingCallStatus:
                value = Enum.GetName((INCOMING_PERMISSION)param.part3.incomingPermissionSetting.incomingPermissionSetting)?.ToLower(CultureInfo.InvariantCulture);
                break;
            case MdrSettingItem.impressDataAvailabilityLeft:
            case MdrSettingItem.impressDataAvailabilityRight:
                // Both the left and right items read the same impressInfo.dataAvailability field.
                // Values outside the three known ones are logged as "ignore".
                switch ((DATA_AVAILABILITY)param.impressInfo.dataAvailability)
                {
                    case DATA_AVAILABILITY.NO_DATA:
                        value = "No Data";
                        break;
                    case DATA_AVAILABILITY.GOOD_DATA:
                        value = "Good Data";
                        break;
                    case DATA_AVAILABILITY.POOR_DATA:
                        value = "Poor Data";
                        break;
                    default:
                        value = "ignore";
                        break;
                }
                break;
            case MdrSettingItem.presetLeft:
                // The assignable-key helpers receive true only when the trigger is
                // TRIGGER_CHANGING. That flag selects which text the helper returns for the key's
                // preset or function.
                value = param.assignableSettingsParam.GetTextCurrentPresetForECIA(KEY.LEFT_SIDE_KEY, trigger.Equals(TRIGGER_CHANGING));
                break;
            case MdrSettingItem.singleLeft:
                value = param.assignableSettingsParam.GetTextCurrentFunctionForECIA(KEY.LEFT_SIDE_KEY, ACTION.SINGLE_TAP_CLICK, trigger.Equals(TRIGGER_CHANGING));
                break;
            case MdrSettingItem.doubleLeft:
                value = param.assignableSettingsParam.GetTextCurrentFunctionForECIA(KEY.LEFT_SIDE_KEY, ACTION.DOUBLE_TAP_CLICK, trigger.Equals(TRIGGER_CHANGING));
                break;
            case MdrSettingItem.tripleLeft:
                value = param.assignableSettingsParam.GetTextCurrentFunctionForECIA(KEY.LEFT_SIDE_KEY, ACTION.TRIPLE_TAP_CLICK, trigger.Equals(TRIGGER_CHANGING));
                break;
            case MdrSettingItem.longLeft:
                value = param.assignableSettingsParam.GetTextCurrentFunctionForECIA(KEY.LEFT_SIDE_KEY, ACTION.LONG_PRESS_DURING_ACTIVATION, trigger.Equals(TRIGGER_CHANGING));
                break;
            case MdrSettingItem.presetRight:
                value = param.assignableSettingsParam.GetTextCurrentPresetForECIA(KEY.RIGHT_SIDE_KEY, trigger.Equals(TRIGGER_CHANGING));
                break;
            case MdrSettingItem.singleRight:
                value = param.assignableSettingsParam.GetTextCurrentFunctionForECIA(KEY.RIGHT_SIDE_KEY, ACTION.SINGLE_TAP_CLICK, trigger.Equals(TRIGGER_CHANGING));
                break;
            case MdrSettingItem.doubleRight:
                value = param.assignableSettingsParam.GetTextCurrentFunctionForECIA(KEY.RIGHT_SIDE_KEY, ACTION.DOUBLE_TAP_CLICK, trigger.Equals(TRIGGER_CHANGING));
                break;
            case MdrSettingItem.tripleRight:
                value = param.assignableSettingsParam.GetTextCurrentFunctionForECIA(KEY.RIGHT_SIDE_KEY, ACTION.TRIPLE_TAP_CLICK, trigger.Equals(TRIGGER_CHANGING));
                break;
            case MdrSettingItem.longRight:
                value = param.assignableSettingsParam.GetTextCurrentFunctionForECIA(KEY.RIGHT_SIDE_KEY, ACTION.LONG_PRESS_DURING_ACTIVATION, trigger.Equals(TRIGGER_CHANGING));
                break;
        }
        // A null value means nothing could be derived, so nothing is logged.
        if (value != null)
        {
            MdrSetting(trigger, item, value);
        }
    }

    #endregion

    #region Monitor

    /// <summary>
    /// Monitor records carry the device passed in, because several monitors can be attached.
    /// Category and item text are supplied by the caller, usually from vcpCodeTable through
    /// VCPCode.
    /// </summary>
    public void MonitorSetting(string category, string trigger, string item, string value, ServiceInfo serviceInfo)
    {
        var log = CreateActionLogContainer(ActionTypeID.MonitorSetting, serviceInfo);
        log.action = new Dictionary<string, object>
        {
            ["category"] = category,
            ["trigger"] = trigger,
            ["item"] = item,
            ["value"] = value,
        };
        Append(log);
    }

    #endregion

    #region MDR/Monitor Common

    /// <summary>
    /// Starts a run. The two tick values that later durations are measured from are set here, then
    /// the Launch record is logged with the persistent operating total, and the keep-alive timer is
    /// started.
    /// </summary>
    public void Launch()
    {
        // Both bases share one tick value, so the first screen's duration counts from launch.
        this.displayScreenTime = this.launchTime = (long)Win32API.GetTickCount64();
        var log = CreateActionLogContainer(ActionTypeID.Launch, null);
        log.action = new Dictionary<string, object>
        {
            ["totalOperatingTime"] = RegistryData.TotalOperatingTime,
        };
        Append(log);
        timer.Start();
    }

    /// <summary>
    /// Ends a run. It stops the keep-alive timer, folds open device connections into their registry
    /// totals, updates the persistent operating time, logs a Termination record that requests a
    /// forced send, and then shuts the worker and send task down if the protocol gate opens in
    /// time.
    /// </summary>
    public void Termination()
    {
        this.timer.Stop();
        // The returned action dictionaries are discarded. These calls only add each still-open
        // connection's time to the registry totals.
        UpdateConnectingTime(HeadsetInfo);
        UpdateConnectingTime(MouseInfo);
        UpdateConnectingTime(KeyboardInfo);
        // This run's operating time is added to the stored total before the record is built, so
        // the record carries the updated total.
        long operatingTime = (long)Win32API.GetTickCount64() - launchTime;
        long totalOperatingTime = RegistryData.TotalOperatingTime + operatingTime;
        RegistryData.TotalOperatingTime = totalOperatingTime;
        var log = CreateActionLogContainer(ActionTypeID.Termination, SelectedDeviceInfo);
        log.action = new Dictionary<string, object>
        {
            ["totalOperatingTime"] = totalOperatingTime,
            ["operatingTime"] = operatingTime,
        };
        Append(log);
        // Waits up to TERMINATE_TIMEOUT_MSEC for the gate that AppendThread also waits on. If the
        // gate opens, completing the subject lets queued records finish, then sets
        // terminateRequest, and Wait blocks until the forced flush and SendTask's exit are done.
        if (EciaProtocol.manualResetEvent.WaitOne(TERMINATE_TIMEOUT_MSEC))
        {
            subject.OnCompleted();
            sendTask.Wait();
        }
    }

    /// <summary>
    /// Daily heartbeat called by the timer. Its record carries the run's operating time so far and,
    /// like Termination, requests a forced send.
    /// </summary>
    public void KeepAlive()
    {
        var log = CreateActionLogContainer(ActionTypeID.KeepAlive, SelectedDeviceInfo);
        log.action = new Dictionary<string, object>
        {
            ["operatingTime"] = (long)Win32API.GetTickCount64() - launchTime,
        };
        Append(log);
    }

    /// <summary>
    /// Logs one monitor's model name and the pixel size of its screen bounds.
    /// </summary>
    public void DisplayInfo(string modelName, int resolutionX, int resolutionY)
    {
        var log = CreateActionLogContainer(ActionTypeID.DisplayInfo, SelectedDeviceInfo);
        log.action = new Dictionary<string, object>
        {
            ["modelName"] = modelName,
            ["resolutionX"] = resolutionX,
            ["resolutionY"] = resolutionY,
        };
        Append(log);
    }

    /// <summary>
    /// Matches each active monitor attached to each screen with its friendly name from WMI and logs
    /// one DisplayInfo record per monitor. When no WMI name matches, the device string from
    /// EnumDisplayDevices is used.
    /// </summary>
    public void DisplayInfo()
    {
        var display = new Win32API.DISPLAY_DEVICE();
        // The structure's size must be set in cb before it is passed to EnumDisplayDevices. The
        // same structure is reused for every call below.
        display.cb = (uint)Marshal.SizeOf(display);
        var models = new Dictionary<string, string>();
        // Captures what lies between a leading \\?\ and a trailing #{...} in a device interface
        // path. Because .+ is greedy, the capture runs up to the last #{.
        var regex = new Regex(@"\\\\\?\\(.+)#\{.+\}");
        try
        {
            // WmiMonitorID lives in the root\WMI namespace. A failure here leaves the name map
            // empty, and every monitor falls back to its device string.
            using (var searcher = new ManagementClass(@"root\WMI", "WmiMonitorID", null))
            using (var monitors = searcher.GetInstances())
            {
                foreach (var monitor in monitors.OfType<ManagementObject>())
                using (monitor)
                {
                    try
                    {
                        if (monitor["InstanceName"] is string name)
                        {
                            // Keeps InstanceName up to its first underscore, turns backslashes
                            // into # and adds a trailing #, so "A\B\C_0" becomes "A#B#C#". That is
                            // the same shape as the regex capture plus #, which is the lookup key
                            // used below.
                            name = new string(name.TakeWhile(c => c != '_').ToArray()).Replace('\\', '#') + '#';
                            if (monitor["UserFriendlyName"] is ushort[] uints)
                            {
                                // UserFriendlyName is an array of UTF-16 code units padded with
                                // zeros. Each unit is cast to a char and the zeros are dropped.
                                string model = new string(uints.Select(u => (char)u).Where(c => c != '\0').ToArray());
                                // Add throws on a repeated key. The inner catch handles that per
                                // monitor, so the first name for a key is kept and the loop
                                // continues.
                                models.Add(name, model);
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        Logger.Current.Exception(exception);
                    }
                }
            }
        }
        catch (Exception exception)
        {
            Logger.Current.Exception(exception);
        }
        foreach (var screen in Screen.AllScreens)
        {
            uint iDevNum = 0;
            // Enumerates the monitors attached to this screen's adapter, one index at a time,
            // until the call returns false. The last argument 1 makes DeviceID come back in the
            // \\?\...#{...} form the regex expects.
            while (Win32API.EnumDisplayDevices(screen.DeviceName, iDevNum, ref display, 1))
            {
                // Only entries whose lowest StateFlags bit is set are logged.
                if ((display.StateFlags & 1u) != 0)
                {
                    var match = regex.Match(display.DeviceID).Groups[1];
                    if (match.Success)
                    {
                        // The capture plus # is looked up among the WMI names. When there is no
                        // match, the adapter's DeviceString is logged instead.
                        string name = models.GetValueOrDefault(match.Value + '#') ?? display.DeviceString;
                        DisplayInfo(name, screen.Bounds.Width, screen.Bounds.Height);
                    }
                }
                ++iDevNum;
            }
        }
    }

    /// <summary>
    /// The record is queued empty. FillActionLogContainer adds cpu and memory size on the worker
    /// after Initialize.
    /// </summary>
    public void SystemInfo()
    {
        var log = CreateActionLogContainer(ActionTypeID.SystemInfo, SelectedDeviceInfo);
        Append(log);
    }

    /// <summary>
    /// Starts timing the device under its model name and increments its persistent connect count.
    /// The record carries the stored connecting total, which does not include the connection being
    /// opened, since that time is added only when it ends.
    /// </summary>
    public void ConnectDevice(ServiceInfo serviceInfo)
    {
        var key = serviceInfo.targetDeviceModelName;
        connectTimes[key] = (long)Win32API.GetTickCount64();
        var totalConnectingTime = RegistryData.GetTotalConnectingTime(key);
        int totalConnectCount = RegistryData.GetTotalConnectCount(key) + 1;
        RegistryData.SetTotalConnectCount(key, totalConnectCount);
        var log = CreateActionLogContainer(ActionTypeID.ConnectDevice, serviceInfo);
        log.action = new Dictionary<string, object>
        {
            ["totalConnectingTime"] = totalConnectingTime,
            ["totalConnectCount"] = totalConnectCount,
        };
        Append(log);
    }

    /// <summary>
    /// Closes the connection period opened by ConnectDevice and logs the elapsed and total times.
    /// No record is written if no open connection was found for the model name.
    /// </summary>
    public void DisconnectDevice(ServiceInfo serviceInfo)
    {
        var action = UpdateConnectingTime(serviceInfo);
        if (action != null)
        {
            var log = CreateActionLogContainer(ActionTypeID.DisconnectDevice, serviceInfo);
            log.action = action;
            Append(log);
        }
    }

    /// <summary>
    /// All error records go through here, tied to the selected device. errorCode is stored as the
    /// enum value.
    /// </summary>
    public void Error(string errorMessage, ErrorCode errorCode)
    {
        var log = CreateActionLogContainer(ActionTypeID.Error, SelectedDeviceInfo);
        log.action = new Dictionary<string, object>
        {
            ["errorMessage"] = errorMessage,
            ["errorCode"] = errorCode,
        };
        Append(log);
    }

    /// <summary>
    /// Reports a caught exception with the caller's file, line and member, supplied by the compiler
    /// attributes. With HResult 5 the message reads like "Foo.cs(42): Load catch
    /// System.IO.IOException (0x00000005)".
    /// </summary>
    public void Exception(Exception exception,
        [System.Runtime.CompilerServices.CallerFilePath] string file = null,
        [System.Runtime.CompilerServices.CallerLineNumber] int line = 0,
        [System.Runtime.CompilerServices.CallerMemberName] string member = null)
    {
        var frames = new StackTrace().GetFrames();
        // Frame 0 is this method. If any caller frame belongs to a Logger method, the report is
        // dropped. Exceptions caught inside the logging path, such as in Initialize, AppendThread
        // or SendTask, therefore never queue another record and cannot feed back into themselves.
        if (frames.Skip(1).Any(x => x.GetMethod().DeclaringType == typeof(Logger)))
        {
            return;
        }
        string message = string.Format("{0}({1}): {2} catch {3} (0x{4:X8})",
            Path.GetFileName(file), line, member, exception.GetType().FullName, exception.HResult);
        Error(message, ErrorCode.Exception);
    }

    /// <summary>
    /// Same message format as Exception, with the Win32 code shown as eight hex digits and
    /// ErrorCode.Win32Error as the code. Unlike Exception, it does no stack check.
    /// </summary>
    public void Win32Error(string errorMessage, int errorCode,
        [System.Runtime.CompilerServices.CallerFilePath] string file = null,
        [System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
    {
        string message = string.Format("{0}({1}): {2} (0x{3:X8})",
            Path.GetFileName(file), line, errorMessage, errorCode);
        Error(message, ErrorCode.Win32Error);
    }

    /// <summary>
    /// Headset status records carry no category or trigger, only the item name and value, and are
    /// tied to HeadsetInfo.
    /// </summary>
    public void MdrStatus(MdrStatusItem item, string value)
    {
        var log = CreateActionLogContainer(ActionTypeID.MdrStatus, HeadsetInfo);
        log.action = new Dictionary<string, object>
        {
            ["item"] = Enum.GetName(item),
            ["value"] = value,
        };
        Append(log);
    }

    /// <summary>
    /// Monitor status records, used by VCPCode for codes without a category, such as reset and
    /// refresh commands.
    /// </summary>
    public void MonitorStatus(string item, string value, ServiceInfo serviceInfo)
    {
        var log = CreateActionLogContainer(ActionTypeID.MonitorStatus, serviceInfo);
        log.action = new Dictionary<string, object>
        {
            ["item"] = item,
            ["value"] = value,
        };
        Append(log);
    }

    #endregion

    #region Monitor

    /// <summary>
    /// Logs one monitor control command. Codes missing from vcpCodeTable are ignored. The command's
    /// low byte is decoded by code and sometimes by model, and the result is logged as a setting
    /// (GET or SET only) or as a status. An empty or null decoded value writes nothing.
    /// </summary>
    public void VCPCode(MccsCommand command)
    {
        if (vcpCodeTable.TryGetValue(command.VcpCodeEnumString, out var info))
        {
            string value = null;
            switch (command.VcpCodeEnumString)
            {
                // string value

                case "PRESET_MODES":
                    // Enum.ToObject yields a boxed PRESET_MODES of the table's type. Some modes
                    // are named through the shared table, and others depend on the monitor model.
                    // A model missing from a case's inner switch leaves value null, so no record
                    // is written.
                    if (Enum.ToObject(info.Type, command.Value.LowByte) is PRESET_MODES mode)
                    {
                        switch (mode)
                        {
                            case PRESET_MODES.STANDARD    : value = monitorSettingValues[mode]; break;
                            // The same mode number is named differently per model. FPS_GAME gives
                            // "FPS Game", "FPS" or "FPS Pro" depending on which model group the
                            // monitor belongs to.
                            case PRESET_MODES.FPS_GAME    : switch (command.TargetDevice.Model)
                                                            {
                                                                case CAPABILITY_STRING_MODEL.SDM_U27M90:
                                                                case CAPABILITY_STRING_MODEL.SDM_F27M30: value = "FPS Game"; break;
                                                                case CAPABILITY_STRING_MODEL.SDM_27U9M2: value = "FPS"     ; break;
                                                                case CAPABILITY_STRING_MODEL.SDM_27Q10S:
                                                                case CAPABILITY_STRING_MODEL.SDM_27Q10L:
                                                                case CAPABILITY_STRING_MODEL.SDM_27Q102: value = "FPS Pro" ; break;
                                                            }break;
                            case PRESET_MODES.CINEMA      : value = monitorSettingValues[mode]; break;
                            case PRESET_MODES.CUSTOM1     : switch (command.TargetDevice.Model)
                                                            {
                                                                case CAPABILITY_STRING_MODEL.SDM_U27M90:
                                                                case CAPABILITY_STRING_MODEL.SDM_F27M30: value = "Game1";    break;
                                                                case CAPABILITY_STRING_MODEL.SDM_27U9M2:
                                                                case CAPABILITY_STRING_MODEL.SDM_27Q10S:
                                                                case CAPABILITY_STRING_MODEL.SDM_27Q10L:
                                                                case CAPABILITY_STRING_MODEL.SDM_27Q102: value = "Game"   ; break;
                                                            }break;
                            case PRESET_MODES.CUSTOM2     : value = monitorSettingValues[mode]; break;
                            case PRESET_MODES.MOBA_RTS    : value = monitorSettingValues[mode]; break;
                            case PRESET_MODES.FPS_PLUS    : switch (command.TargetDevice.Model)
                                                            {
                                                                case CAPABILITY_STRING_MODEL.SDM_U27M90:
                                                                case CAPABILITY_STRING_MODEL.SDM_F27M30: value = "FPS Pro+"; break;
                                                                case CAPABILITY_STRING_MODEL.SDM_27U9M2: value = "FPS"     ; break;
                                                                case CAPABILITY_STRING_MODEL.SDM_27Q10S:
                                                                case CAPABILITY_STRING_MODEL.SDM_27Q10L:
                                                                case CAPABILITY_STRING_MODEL.SDM_27Q102: value = "FPS Pro+"; break;
                                                            }break;
                            case PRESET_MODES.RPG         : value = monitorSettingValues[mode]; break;
                            case PRESET_MODES.SRGB        : value = monitorSettingValues[mode]; break;
                            case PRESET_MODES.CUSTOM3     : value = monitorSettingValues[mode]; break;
                            case PRESET_MODES.CINEMA_HDR  : value = monitorSettingValues[mode]; break;
                            case PRESET_MODES.GAME_HDR    : value = monitorSettingValues[mode]; break;
                            // DISPLAY_HDR has no entry in monitorSettingValues and is named here
                            // for the listed models only. One model reports it as "Standard".
                            case PRESET_MODES.DISPLAY_HDR : switch (command.TargetDevice.Model)
                                                            {
                                                                case CAPABILITY_STRING_MODEL.SDM_27U9M2 :
                                                                case CAPABILITY_STRING_MODEL.SDM_27Q10S :
                                                                case CAPABILITY_STRING_MODEL.SDM_27Q10L : value = "DisplayHDR"; break;
                                                                case CAPABILITY_STRING_MODEL.SDM_27Q102 : value = "Standard"   ; break;
                                                            }break;
                            case PRESET_MODES.RPG_HDR     : value = monitorSettingValues[mode]; break;
                            case PRESET_MODES.CUSTOM_HDR  : value = monitorSettingValues[mode]; break;
                        }
                    }
                    break;
                case "ASPECT_RATIO":
                    // The raw value is first converted to the device's own aspect-ratio meaning,
                    // and the converted member is then looked up by indexer.
                    if (Enum.ToObject(info.Type, command.Value.LowByte) is ASPECT_RATIO mode2)
                    {
                        var device_mode = MonitorDeviceConfig.ConvertAspectRatioValue(command.TargetDevice, mode2);
                        value = monitorSettingValues[device_mode];
                    }
                    break;
                case "GAMING_ASSIST_RESET"      :
                case "PICTURE_ADJUSTMENT_RESET" :
                case "FACTORY_RESET"            :
                case "PIXEL_REFRESH"            :
                // Reset and refresh codes have a null Category and a null Type. Any command for
                // them is logged as the status "execute", whatever its value or command type.
                case "PANEL_REFRESH"            : value = "execute"; break;

                case "BLACK_EQUALIZER":
                    // Two model groups report black equalizer differently. The first uses the
                    // table text "0" to "3". The listed newer models report the member's byte
                    // value times ten, so a byte value of 2 gives "20". Other models log nothing.
                    if (Enum.ToObject(info.Type, command.Value.LowByte) is BLACK_EQUALIZER beq)
                    {
                        switch (command.TargetDevice.Model)
                        {
                            // [U27M90P, F27M30C]
                            case CAPABILITY_STRING_MODEL.SDM_U27M90:
                            case CAPABILITY_STRING_MODEL.SDM_F27M30: value = monitorSettingValues[beq]; break;
                            // BEQ: [27U9M2, 27Q10S, 27Q10L, 27Q102]
                            case CAPABILITY_STRING_MODEL.SDM_27U9M2:
                            case CAPABILITY_STRING_MODEL.SDM_27Q10S:
                            case CAPABILITY_STRING_MODEL.SDM_27Q10L:
                            case CAPABILITY_STRING_MODEL.SDM_27Q102: value = ((byte)beq * 10).ToString(); break;
                        }
                    }
                    break;

                // other
                default                         :
                    // Remaining enum codes go through monitorSettingValues. A value with no entry
                    // gives null and is skipped.
                    if (info.Type.IsEnum)
                    {
                        value = monitorSettingValues.GetValueOrDefault(Enum.ToObject(info.Type, command.Value.LowByte));
                    }
                    else if (info.Type == typeof(uint))
                    {
                        // Plain numeric codes log only the low byte, in decimal.
                        value = command.Value.LowByte.ToString();
                    }
                    break;
            }
            if (!string.IsNullOrEmpty(value))
            {
                // Codes with a category are settings, and they need a trigger taken from the
                // command type. Codes without a category are statuses and are logged regardless of
                // command type.
                if (info.Category != null)
                {
                    var trigger = string.Empty;
                    switch (command.CommandType)
                    {
                        case MccsCommandType.GET: trigger = TRIGGER_OBTAINED; break;
                        case MccsCommandType.SET: trigger = TRIGGER_CHANGING; break;
                    }
                    // Command types other than GET and SET leave the trigger empty, so their
                    // setting values are not logged.
                    if (!string.IsNullOrEmpty(trigger))
                    {
                        MonitorSetting(info.Category, trigger, info.Item, value, command.TargetDevice.ServiceInfo);
                    }
                }
                else
                {
                    MonitorStatus(info.Item, value, command.TargetDevice.ServiceInfo);
                }
            }
        }
    }

    #endregion

    #region Application

    /// <summary>
    /// Application status record with the item name and value, tied to the selected device.
    /// </summary>
    public void ApplicationStatus(ApplicationStatusItem item, string value)
    {
        var log = CreateActionLogContainer(ActionTypeID.ApplicationStatus, SelectedDeviceInfo);
        log.action = new Dictionary<string, object>
        {
            ["item"] = Enum.GetName(item),
            ["value"] = value,
        };
        Append(log);
    }

    /// <summary>
    /// Called by Initialize once per video controller, from the worker thread. The records
    /// therefore queue behind whichever record triggered Initialize.
    /// </summary>
    public void GpuInfo(string gpu)
    {
        var log = CreateActionLogContainer(ActionTypeID.GpuInfo, SelectedDeviceInfo);
        log.action = new Dictionary<string, object>
        {
            ["gpu"] = gpu,
        };
        Append(log);
    }

    #endregion

    #region Mouse

    /// <summary>
    /// Base mouse record, tied to MouseInfo. The item name has leading underscores stripped, so
    /// "_4ButtonAssign" is logged as "4ButtonAssign".
    /// </summary>
    public void MouseSetting(string trigger, MouseSettingItem item, string value)
    {
        var log = CreateActionLogContainer(ActionTypeID.MouseSetting, MouseInfo);
        log.action = new Dictionary<string, object>
        {
            ["category"] = Enum.GetName(item & MouseSettingItem.CategoryMask),
            ["trigger"] = trigger,
            ["item"] = Enum.GetName(item).TrimStart('_'),
            ["value"] = value,
        };
        Append(log);
    }

    /// <summary>
    /// Derives the value for one mouse item from the parameter snapshot and logs it through the
    /// string overload. Per-profile items read the given profile and are prefixed with its number.
    /// Items not handled here, or values that cannot be derived, write nothing.
    /// </summary>
    public void MouseSetting(string trigger, MouseSettingItem item, MouseParam param, PROFILE profile = default)
    {
        string value = null;
        switch (item)
        {
            case MouseSettingItem.profileStatus:
                // Reports the device's active profile as "Profile" followed by its number,
                // ignoring the profile argument.
                value = $"Profile{(int)param.Profile}";
                break;
            case MouseSettingItem.illuminationColorRGB:
            case MouseSettingItem.dpi:
            case MouseSettingItem.pollingRate:
            case MouseSettingItem.lod:
            case MouseSettingItem.motionSync:
            case MouseSettingItem.angleSnap:
                // If the profile has no function entry, value stays null and nothing is logged.
                if (param.profileFunction.TryGetValue(profile, out var element))
                {
                    switch (item)
                    {
                        case MouseSettingItem.illuminationColorRGB:
                            // The first colour's components are joined with underscores, for
                            // example "255_0_128".
                            value = $"{element.Color1Red}_{element.Color1Green}_{element.Color1Blue}";
                            break;
                        case MouseSettingItem.dpi:
                            value = element.Dpi.ToString();
                            break;
                        case MouseSettingItem.pollingRate:
                            // The polling rate doubles from 500 with each step of ReportRate: a
                            // byte value of 0 gives 500, 1 gives 1000, and 3 gives 4000.
                            value = (500 << (byte)element.ReportRate).ToString();
                            break;
                        case MouseSettingItem.lod:
                            // Only the three listed LOD levels have text. Any other value leaves
                            // value null and no record.
                            value = element.Lod switch
                            {
                                LOD.TWO => "2",
                                LOD.ONE => "1",
                                LOD.ZERO_POINT_SEVEN => "0.7",
                                _ => null
                            };
                            break;
                        case MouseSettingItem.motionSync:
                            value = element.MotionSync == MOTION_SYNC_SWITCH.OFF ? "off" : "on";
                            break;
                        case MouseSettingItem.angleSnap:
                            value = element.SensorSnap == SENSOR_SNAP_SWITCH.DISABLE ? "off" : "on";
                            break;
                    }
                    if (value != null)
                    {
                        // The profile number is prefixed to every per-profile value, so a dpi of
                        // 800 in profile 2 becomes "Profile2_800".
                        value = $"Profile{(int)profile}_{value}";
                    }
                }
                break;
            case MouseSettingItem.profileUsedForDevSwith1:
                // Each of the four items reports whether its profile's bit is set in the enable
                // bitmap.
                value = param.profileEnable.Bitmap.HasFlag(PROFILE_ENABLE.PROFILE1) ? "enable" : "disable";
                break;
            case MouseSettingItem.profileUsedForDevSwith2:
                value = param.profileEnable.Bitmap.HasFlag(PROFILE_ENABLE.PROFILE2) ? "enable" : "disable";
                break;
            case MouseSettingItem.profileUsedForDevSwith3:
                value = param.profileEnable.Bitmap.HasFlag(PROFILE_ENABLE.PROFILE3) ? "enable" : "disable";
                break;
            case MouseSettingItem.profileUsedForDevSwith4:
                value = param.profileEnable.Bitmap.HasFlag(PROFILE_ENABLE.PROFILE4) ? "enable" : "disable";
                break;
            case MouseSettingItem.lButtonAssign:
                // Button assignments are resolved for the given profile by MouseButtonAssign and
                // are not prefixed with the profile number.
                value = MouseButtonAssign(param, profile, BUTTONS.LEFT_BUTTON);
                break;
            case MouseSettingItem.rButtonAssign:
                value = MouseButtonAssign(param, profile, BUTTONS.RIGHT_BUTTON);
                break;
            case MouseSettingItem.wheelButtonAssign:
                value = MouseButtonAssign(param, profile, BUTTONS.MIDDLE_BUTTON);
                break;
            case MouseSettingItem._4ButtonAssign:
                value = MouseButtonAssign(param, profile, BUTTONS.SIDE_BUTTON1);
                break;
            case MouseSettingItem._5ButtonAssign:
                value = MouseButtonAssign(param, profile, BUTTONS.SIDE_BUTTON2);
                break;
        }
        if (value != null)
        {
            MouseSetting(trigger, item, value);
        }
    }

    public void MouseStatus(MouseStatusItem item, string value)
    {
        var log = CreateActionLogContainer(ActionTypeID.MouseStatus, MouseInfo);
        log.action = new Dictionary<string, object>
        {
            ["item"] = Enum.GetName(item),
            ["value"] = value,
        };
        Append(log);
    }

    #endregion

    #region Keyboard

    /// <summary>
    /// Base keyboard record, tied to KeyboardInfo. Every other keyboard overload ends by calling
    /// this one with the finished value.
    /// </summary>
    public void KeyboardSetting(string trigger, KeyboardSettingItem item, string value)
    {
        var log = CreateActionLogContainer(ActionTypeID.KeyboardSetting, KeyboardInfo);
        log.action = new Dictionary<string, object>
        {
            ["category"] = Enum.GetName(item & KeyboardSettingItem.CategoryMask),
            ["trigger"] = trigger,
            ["item"] = Enum.GetName(item),
            ["value"] = value,
        };
        Append(log);
    }

    public void KeyboardSetting(string trigger, KeyboardParam param, PROFILE profile, MACRO_KEY macro)
    {
        // Looks up the macro for the profile. If it is missing, nothing is logged.
        var keyInfo = param.macroKeyInfo.GetValueOrDefault(profile)?.GetValueOrDefault(macro);
        if (keyInfo != null)
        {
            // The zero-based macro slot is shown one-based and followed by its action count: slot
            // 0 with 5 actions gives "macro1_5".
            KeyboardSetting(trigger, KeyboardSettingItem.macro, $"macro{(byte)macro + 1}_{keyInfo.MacroKeyActionsNumber}");
        }
    }

    /// <summary>
    /// Logs one key's colour for a palette effect as effect, key, red, green and blue, for example
    /// "Custom1_esc_255_0_0". Missing names or a missing colour write nothing.
    /// </summary>
    public void KeyboardSetting(string trigger, KeyboardParam param, PROFILE profile, LIGHT_EFFECT effect, USB_KEY_LOCATION_TABLE location)
    {
        string value = null;
        if (lightEffects.TryGetValue(effect, out string effectString) &&
            locations.TryGetValue(location, out string locationString))
        {
            var color = param.paletteCustomColorSetting.GetValueOrDefault(profile)?.GetValueOrDefault(effect)?.GetValueOrDefault(location);
            if (color != null)
            {
                value = $"{effectString}_{locationString}_{color.ColorRed}_{color.ColorGreen}_{color.ColorBlue}";
            }
        }
        if (value != null)
        {
            KeyboardSetting(trigger, KeyboardSettingItem.illuminationColorRGB, value);
        }
    }

    /// <summary>
    /// Dispatches a lighting item for one effect. Colour for the two palette effects is logged per
    /// key by looping over locations. Everything else reads the profile's lighting entry for the
    /// effect and is formatted by the lighting-info overload.
    /// </summary>
    public void KeyboardSetting(string trigger, KeyboardSettingItem item, KeyboardParam param, PROFILE profile, LIGHT_EFFECT effect)
    {
        if (item == KeyboardSettingItem.illuminationColorRGB)
        {
            if (effect == LIGHT_EFFECT.PALETTE_CUSTOM_COLOR1 || effect == LIGHT_EFFECT.PALETTE_CUSTOM_COLOR2)
            {
                if (lightEffects.TryGetValue(effect, out string effectString))
                {
                    // Every underlying value from ESC to RESERVED_7 is tried, including numbers
                    // with no member. Those fail the locations lookup in the per-key overload and
                    // produce no record.
                    for (USB_KEY_LOCATION_TABLE location = USB_KEY_LOCATION_TABLE.ESC; location <= USB_KEY_LOCATION_TABLE.RESERVED_7; ++location)
                    {
                        if (KeyboardUtility.IsValidKeyLocation(location, param.deviceInformation.MultiLanguage))
                        {
                            // Locations are kept only if they are valid for the device's
                            // MultiLanguage layout. Byte values 86 to 88 are skipped here.
                            if (86 > (byte)location || (byte)location > 88)
                            {
                                KeyboardSetting(trigger, param, profile, effect, location);
                            }
                        }
                    }
                }
            }
            else
            {
                KeyboardSetting(trigger, item, param.allLightingEffectInformation.GetValueOrDefault(profile)?.GetValueOrDefault(effect), effect);
            }
        }
        else
        {
            KeyboardSetting(trigger, item, param.allLightingEffectInformation.GetValueOrDefault(profile)?.GetValueOrDefault(effect), effect);
        }
    }

    /// <summary>
    /// Formats one effect's lighting item as effect name plus a detail. A missing entry, an effect
    /// with no name, or an item this effect does not support writes nothing.
    /// </summary>
    public void KeyboardSetting(string trigger, KeyboardSettingItem item, KeyboardParam.LightingEffectInformationElementBase info, LIGHT_EFFECT effect)
    {
        string value = null;
        if (info != null && lightEffects.TryGetValue(effect, out string effectString))
        {
            switch (item)
            {
                case KeyboardSettingItem.illuminationPreset:
                    value = effectString;
                    break;
                case KeyboardSettingItem.illuminationColorRGB:
                    switch (effect)
                    {
                        case LIGHT_EFFECT.STATIC_COLOR_SINGLE_COLOR:
                        case LIGHT_EFFECT.BREATH:
                        case LIGHT_EFFECT.REACTIVE:
                        case LIGHT_EFFECT.LASER:
                        case LIGHT_EFFECT.RIPPLE:
                            // Fixed colour types become fixed RGB text, and the custom type uses
                            // its stored components. Gradients and cycles use their own names. For
                            // example, Static with SINGLE_COLOR_RED gives "Static_255_0_0".
                            string color = info.LightEffectColorType switch
                            {
                                LIGHT_EFFECT_COLOR_TYPE.NO_COLOR => "0_0_0",
                                LIGHT_EFFECT_COLOR_TYPE.SINGLE_COLOR_WHITE => "255_255_255",
                                LIGHT_EFFECT_COLOR_TYPE.SINGLE_COLOR_RED => "255_0_0",
                                LIGHT_EFFECT_COLOR_TYPE.SINGLE_COLOR_GREEN => "0_255_0",
                                LIGHT_EFFECT_COLOR_TYPE.SINGLE_COLOR_BLUE => "0_0_255",
                                LIGHT_EFFECT_COLOR_TYPE.SINGLE_COLOR_YELLOW => "255_255_0",
                                LIGHT_EFFECT_COLOR_TYPE.SINGLE_COLOR_PURPLE => "255_0_255",
                                LIGHT_EFFECT_COLOR_TYPE.SINGLE_COLOR_CYAN => "0_255_255",
                                LIGHT_EFFECT_COLOR_TYPE.SINGLE_CUSTOM_COLOR => $"{info.SingleCustomRedValue}_{info.SingleCustomGreenValue}_{info.SingleCustomBlueValue}",
                                LIGHT_EFFECT_COLOR_TYPE.SINGLE_COLOR_SPECTRUM_GRADIENT => "spectrumGradient",
                                LIGHT_EFFECT_COLOR_TYPE.SINGLE_COLOR_INZONE_GRADIENT => "inzoneGradient",
                                LIGHT_EFFECT_COLOR_TYPE.SEVEN_COLOR_CYCLE => "sevenColorCycle",
                                LIGHT_EFFECT_COLOR_TYPE.SPECTRUM_COLOR_CYCLE => "spectrumColorCycle",
                                LIGHT_EFFECT_COLOR_TYPE.INZONE_PURPLE_COLOR_CYCLE => "inzonePurpleColorCycle",
                                LIGHT_EFFECT_COLOR_TYPE.WARM_COLOR_CYCLE => "warmColorCycle",
                                LIGHT_EFFECT_COLOR_TYPE.COLD_COLOR_CYCLE => "coldColorCycle",
                                _ => null
                            };
                            value = $"{effectString}_{color}";
                            break;
                    }
                    break;
                case KeyboardSettingItem.illuminationBrightness:
                    // Brightness is logged for every named effect except NO_LIGHT_EFFECT, as the
                    // effect name plus the level number.
                    if (effect != LIGHT_EFFECT.NO_LIGHT_EFFECT)
                    {
                        value = $"{effectString}_{(int)info.BrightnessLevel}";
                    }
                    break;
                case KeyboardSettingItem.illuminationSpeed:
                    // Speed is logged only for the listed animated effects. STATIC, REACTIVE and
                    // the palette effects produce nothing for this item.
                    switch (effect)
                    {
                        case LIGHT_EFFECT.COLOR_CYCLE:
                        case LIGHT_EFFECT.COLOR_WAVE:
                        case LIGHT_EFFECT.BREATH:
                        case LIGHT_EFFECT.SNAKE:
                        case LIGHT_EFFECT.FOUNTAIN:
                        case LIGHT_EFFECT.LASER:
                        case LIGHT_EFFECT.TRAFFIC:
                        case LIGHT_EFFECT.RIPPLE:
                        case LIGHT_EFFECT.INZONE_ORIGINAL_1:
                        case LIGHT_EFFECT.INZONE_ORIGINAL_2:
                            value = $"{effectString}_{(int)info.LightEffectSpeed}";
                            break;
                    }
                    break;
            }
        }
        if (value != null)
        {
            KeyboardSetting(trigger, item, value);
        }
    }

    /// <summary>
    /// Formats one per-key item for the given profile and location. The location name is the first
    /// segment. If the location or the needed data is missing, nothing is logged.
    /// </summary>
    public void KeyboardSetting(string trigger, KeyboardSettingItem item, KeyboardParam param, PROFILE profile, USB_KEY_LOCATION_TABLE location, bool fn = false)
    {
        string value = null;
        if (locations.TryGetValue(location, out string locationString))
        {
            switch (item)
            {
                case KeyboardSettingItem.actuationPoint:
                    var point = param.keyTriggerPoint.GetValueOrDefault(profile)?.GetValueOrDefault(location);
                    if (point != null)
                    {
                        // Stored points are in tenths and shown with one decimal in the invariant
                        // culture, so 15 at the esc key gives "esc_1.5".
                        value = string.Format(CultureInfo.InvariantCulture, "{0}_{1:F1}", locationString, point.TriggerPoint / 10d);
                    }
                    break;
                case KeyboardSettingItem.rapidTrigger:
                    {
                        var breakPoint = param.keyRapidTriggerBreakPoint.GetValueOrDefault(profile)?.GetValueOrDefault(location);
                        var makePoint = param.keyRapidTriggerMakePoint.GetValueOrDefault(profile)?.GetValueOrDefault(location);
                        if (breakPoint != null || makePoint != null)
                        {
                            // Rapid trigger counts as on if either the break point or the make
                            // point is enabled. A key with neither entry writes nothing.
                            bool enable = breakPoint?.Enabled == true || makePoint?.Enabled == true;
                            value = locationString + (enable ? "_on" : "_off");
                        }
                    }
                    break;
                case KeyboardSettingItem.rpReLink:
                    {
                        var breakPoint = param.keyRapidTriggerBreakPoint.GetValueOrDefault(profile)?.GetValueOrDefault(location);
                        var makePoint = param.keyRapidTriggerMakePoint.GetValueOrDefault(profile)?.GetValueOrDefault(location);
                        if (breakPoint != null || makePoint != null)
                        {
                            // Re-link counts as on if either point is linked, with the same
                            // missing-entry rule as rapid trigger.
                            bool enable = breakPoint?.PointLinked == true || makePoint?.PointLinked == true;
                            value = locationString + (enable ? "_on" : "_off");
                        }
                    }
                    break;
                case KeyboardSettingItem.resetPoint:
                    {
                        var breakPoint = param.keyRapidTriggerBreakPoint.GetValueOrDefault(profile)?.GetValueOrDefault(location);
                        if (breakPoint != null)
                        {
                            value = string.Format(CultureInfo.InvariantCulture, "{0}_{1:F1}", locationString, breakPoint.Distance / 10d);
                        }
                    }
                    break;
                case KeyboardSettingItem.restartPoint:
                    {
                        var makePoint = param.keyRapidTriggerMakePoint.GetValueOrDefault(profile)?.GetValueOrDefault(location);
                        if (makePoint != null)
                        {
                            value = string.Format(CultureInfo.InvariantCulture, "{0}_{1:F1}", locationString, makePoint.Distance / 10d);
                        }
                    }
                    break;
                case KeyboardSettingItem.keyAssignment:
                    // The Fn layer is read from the Fn tables and prefixed with "Fn_". A key whose
                    // Fn assignment equals the default gives "Fn_f1_Default". A standard remap of
                    // A to B on the base layer gives "A_keyboard_B".
                    if (fn)
                    {
                        var key = param.keyWithFnKeySettingInfo.GetValueOrDefault(profile)?.GetValueOrDefault(location);
                        var other = param.defaultKeyWithFnKeySettingInfo.GetValueOrDefault(profile)?.GetValueOrDefault(location);
                        value = KeyboardKeyAssignment(key, other);
                        if (value != null)
                        {
                            value = "Fn_" + locationString + "_" + value;
                        }
                    }
                    else
                    {
                        var key = param.keySettingInfo.GetValueOrDefault(profile)?.GetValueOrDefault(location);
                        var other = param.defaultKeySettingInfo.GetValueOrDefault(profile)?.GetValueOrDefault(location);
                        value = KeyboardKeyAssignment(key, other);
                        if (value != null)
                        {
                            value = locationString + "_" + value;
                        }
                    }
                    break;
            }
        }
        if (value != null)
        {
            KeyboardSetting(trigger, item, value);
        }
    }

    /// <summary>
    /// Entry point for keyboard items. Per-key items loop over every location, lighting items loop
    /// over every effect, and simple game-mode flags and the volume dial are logged directly. A
    /// single call can therefore write many records, one per key or effect that has data.
    /// </summary>
    public void KeyboardSetting(string trigger, KeyboardSettingItem item, KeyboardParam param, PROFILE profile = default, bool fn = false)
    {
        string value = null;
        switch (item)
        {
            case KeyboardSettingItem.profileStatus:
                // Reports the device's active profile number, ignoring the profile argument.
                value = $"Profile{(int)param.Profile}";
                break;
            case KeyboardSettingItem.actuationPoint:
            case KeyboardSettingItem.rapidTrigger:
            case KeyboardSettingItem.rpReLink:
            case KeyboardSettingItem.resetPoint:
            case KeyboardSettingItem.restartPoint:
            case KeyboardSettingItem.keyAssignment:
                // Uses the same location range, layout check and 86 to 88 exclusion as the palette
                // colour loop, then formats each key through the per-location overload.
                for (USB_KEY_LOCATION_TABLE location = USB_KEY_LOCATION_TABLE.ESC; location <= USB_KEY_LOCATION_TABLE.RESERVED_7; ++location)
                {
                    if (KeyboardUtility.IsValidKeyLocation(location, param.deviceInformation.MultiLanguage))
                    {
                        if (86 > (byte)location || (byte)location > 88)
                        {
                            KeyboardSetting(trigger, item, param, profile, location, fn);
                        }
                    }
                }
                break;
            case KeyboardSettingItem.disableSpecificKey:
                value = param.gameModeFunctionEnableDisable.gameMode ? "on" : "off";
                break;
            case KeyboardSettingItem.disableAltTab:
                value = param.gameModeFunctionEnableDisable.disableAlt_TabKey ? "enable" : "disable";
                break;
            case KeyboardSettingItem.disableAltF4:
                value = param.gameModeFunctionEnableDisable.disableAlt_F4Key ? "enable" : "disable";
                break;
            case KeyboardSettingItem.disableWindowsKey:
                value = param.gameModeFunctionEnableDisable.disableWinKey ? "enable" : "disable";
                break;
            case KeyboardSettingItem.ultraLowLatencyMode:
                value = param.gameModeFunctionEnableDisable.professionalMode ? "on" : "off";
                break;
            case KeyboardSettingItem.illuminationColorRGB:
            case KeyboardSettingItem.illuminationBrightness:
            case KeyboardSettingItem.illuminationSpeed:
                // Tries every LIGHT_EFFECT member. Each supported effect writes its own record, or
                // one record per key for the two palette effects.
                foreach (var effect in Enum.GetValues<LIGHT_EFFECT>())
                {
                    KeyboardSetting(trigger, item, param, profile, effect);
                }
                break;
            case KeyboardSettingItem.volumeDialSettings:
                // Reads the profile's assignments for the two volume keys. Both must be present
                // and of the same key type before the pair is recognized.
                var volumeUp = param.keySettingInfo.GetValueOrDefault(profile)?.GetValueOrDefault(USB_KEY_LOCATION_TABLE.VOLUME_UP);
                var volumeDown = param.keySettingInfo.GetValueOrDefault(profile)?.GetValueOrDefault(USB_KEY_LOCATION_TABLE.VOLUME_DOWN);
                if (volumeUp != null && volumeUp.KeyType == USER_KEY_TYPE.CONSUMER_KEY
                && volumeDown != null && volumeDown.KeyType == USER_KEY_TYPE.CONSUMER_KEY)
                {
                    // Only these exact consumer code pairs for up and down are recognized. Any
                    // other pair, mixed types or missing keys leave value null, so nothing is
                    // logged.
                    if (volumeUp.KeyCode1 == 182 && volumeDown.KeyCode1 == 181)
                    {
                        value = "osVol";
                    }
                }
                else if (volumeUp != null && volumeUp.KeyType == USER_KEY_TYPE.SPECIAL_KEY
                && volumeDown != null && volumeDown.KeyType == USER_KEY_TYPE.SPECIAL_KEY)
                {
                    // Two special-key code pairs are recognized, each reported under its own name.
                    if (volumeUp.KeyCode1 == 246 && volumeDown.KeyCode1 == 247)
                    {
                        value = "hsVol";
                    }
                    else if (volumeUp.KeyCode1 == 248 && volumeDown.KeyCode1 == 249)
                    {
                        value = "HsGamechat";
                    }
                }
                break;
        }
        if (value != null)
        {
            KeyboardSetting(trigger, item, value);
        }
    }

    /// <summary>
    /// Keyboard status record with the item name and value, tied to KeyboardInfo.
    /// </summary>
    public void KeyboardStatus(KeyboardStatusItem item, string value)
    {
        var log = CreateActionLogContainer(ActionTypeID.KeyboardStatus, KeyboardInfo);
        log.action = new Dictionary<string, object>
        {
            ["item"] = Enum.GetName(item),
            ["value"] = value,
        };
        Append(log);
    }

    #endregion

    /// <summary>
    /// Wakes SendTask with a plain request. A pending batch file keeps its loop condition true, so
    /// a batch that failed to upload is retried, and a backlog of at least LOG_SEND_NUM records is
    /// sent.
    /// </summary>
    public void ConnectNetwork()
    {
        sendRequest.Set();
    }

}
