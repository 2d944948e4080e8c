using PCWidget.Communication;
using PCWidget.ViewModel;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using static System.Environment;

namespace PCWidget.Model
{
    /// <summary>
    /// アクションログの生成を行います。
    /// </summary>
    public partial class Logger
    {
        public static readonly string TRIGGER_OBTAINED = "obtained";
        public static readonly string TRIGGER_CHANGING = "changing";
        public static readonly string TRIGGER_RECEIVED = "received";

        /// <summary>
        /// インスタンスを取得します。
        /// </summary>
        public static Logger Current { get; } = new Logger();

        /// <summary>
        /// アクションログの送信プロトコル
        /// </summary>
        public PCWidget.Communication.EciaServerProtocol EciaProtocol { get;  } = new EciaServerProtocol();

        /// <summary>
        /// アクションログを送信予約できるかを設定します。
        /// </summary>
        public bool Enabled
        {
            get
            {
                return _enabled && (this.UUIDSalt != null);
            }
            set
            {
                _enabled = value;
            }
        }

        public static string TimeZone => (TimeZoneInfo.Local.BaseUtcOffset < TimeSpan.Zero ? "-" : string.Empty) + TimeZoneInfo.Local.BaseUtcOffset.ToString(@"hh\:mm");
        public static string UserDefaultGeoName { get; } = new RegionInfo(CultureInfo.GetCultureInfo(CultureInfo.CurrentCulture.Name).LCID).EnglishName;
        public static string ThreeLetterISORegionName { get; } = new RegionInfo(CultureInfo.GetCultureInfo(CultureInfo.CurrentCulture.Name).LCID).ThreeLetterISORegionName;
        public static string TwoLetterISORegionName { get; } = new RegionInfo(CultureInfo.GetCultureInfo(CultureInfo.CurrentCulture.Name).LCID).TwoLetterISORegionName;

        /// <summary>
        /// ログの生成を開始します。
        /// </summary>
        private Logger()
        { 
            this.UUIDSalt = "YOUR_UUID_SALT";
        }

        #region public method
        public static string ToCamelCase(string source)
        {
            if (string.IsNullOrEmpty(source)) { return source; }
            var head = source.Substring(0, 1);
            var tail = source.Substring(1);
            var result = $"{head.ToLowerInvariant()}{tail}";
            return result;
        }

        /// <summary>
        /// 現在の画面遷移を行ったことを記憶します。
        /// </summary>
        public void DisplayedScreen(string currentScreenId, string previousScreenId)
        {
            var log = Generate();
            log.actionTypeId = ActionTypeID.screen;
            log.actionTypeName = "displayedScreen";
            log.applicationId = "YOUR_APPLICATION_ID";
            log.action = new Dictionary<string, object>();
            log.action["targetId"] = currentScreenId;
            log.action["previousId"] = previousScreenId == currentScreenId ? string.Empty : previousScreenId;
            EciaProtocol.RegisterActionLog(log);
        }

        /// <summary>
        /// 現在のダイアログの表示を行ったことを記憶します。
        /// </summary>
        public void DisplayedDialog(string targetId)
        {
            var log = Generate();
            log.actionTypeId = ActionTypeID.screen;
            log.actionTypeName = "displayedDialog";
            log.applicationId = "YOUR_APPLICATION_ID";
            log.action = new Dictionary<string, object>();
            log.action["targetId"] = targetId;
            EciaProtocol.RegisterActionLog(log);
        }

        /// <summary>
        /// アプリケーションの設定を変更したことを記憶します。
        /// </summary>
        public void ApplicationSetting(string trigger, ApplicationSettingItem item, string value)
        {
            var log = Generate();
            log.actionTypeId = ActionTypeID.preference;
            log.actionTypeName = $"applicationSetting-{trigger}";
            log.applicationId = "YOUR_APPLICATION_ID";
            log.action = new Dictionary<string, object>();
            log.action["targetId"] = item.ToString();
            log.action["currentValue"] = value;
            log.action["previousValue"] = string.Empty;
            EciaProtocol.RegisterActionLog(log);
        }

        /// <summary>
        /// ヘッドセットの設定を変更したことを記憶します。
        /// </summary>
        public void MdrSetting(string trigger, MdrSettingItem item, string value)
        {
            DebugLogger.Current.WriteLine($"MdrSetting(" +
                $"trigger = {trigger}" +
                $", item = {item}" +
                $", value = {value}" +
                $")");

            var log = Generate();
            log.actionTypeId = ActionTypeID.preference;
            log.actionTypeName = $"mdrSetting-{trigger}";
            log.applicationId = "YOUR_APPLICATION_ID";
            log.action = new Dictionary<string, object>();
            log.action["targetId"] = item.ToString().ToLower() + "Setting";
            log.action["currentValue"] = value;
            log.action["previousValue"] = string.Empty;
            EciaProtocol.RegisterActionLog(log);
        }

        /// <summary>
        /// ヘッドセットの設定を変更したことを記憶します。
        /// </summary>
        public void MdrSetting(string trigger, MdrSettingItem item, HeadsetParam param)
        {
            DebugLogger.Current.WriteLine($"MdrSetting(" +
                $"trigger = {trigger}" +
                $", item = {item}" +
                $", param = {param.name}" +
                $")");

            var log = Generate();
            log.actionTypeId = ActionTypeID.preference;
            log.actionTypeName = $"mdrSetting-{trigger}";
            log.applicationId = "YOUR_APPLICATION_ID";
            log.action = new Dictionary<string, object>();
            log.action["targetId"] = item.ToString().ToLower() + "Setting";
            log.action["currentValue"] = param.name;
            log.action["previousValue"] = string.Empty;
            EciaProtocol.RegisterActionLog(log);
        }

        /// <summary>
        /// モニターの設定を変更したことを記憶します。
        /// </summary>
        public void MonitorSetting(string category, string trigger, string item, string value)
        {
            var log = Generate();
            log.actionTypeId = ActionTypeID.preference;
            log.actionTypeName = $"monitorSetting-{trigger}";
            log.applicationId = "YOUR_APPLICATION_ID";
            log.action = new Dictionary<string, object>();
            log.action["targetId"] = item;
            log.action["currentValue"] = value;
            log.action["previousValue"] = string.Empty;
            EciaProtocol.RegisterActionLog(log);
        }

        /// <summary>
        /// アプリケーションが起動したことを記憶します。
        /// </summary>
        public void Launch()
        {
            var log = Generate();
            log.actionTypeId = ActionTypeID.alive;
            log.actionTypeName = "launch";
            log.applicationId = "YOUR_APPLICATION_ID";
            EciaProtocol.RegisterActionLog(log);
        }

        /// <summary>
        /// アプリケーションが終了したことを記憶します。
        /// </summary>
        public void Termination()
        {
            var log = Generate();
            log.actionTypeId = ActionTypeID.alive;
            log.actionTypeName = "termination";
            log.applicationId = "YOUR_APPLICATION_ID";
            log.action = new Dictionary<string, object>();
            log.action["uptime"] = (int)((Stopwatch.GetTimestamp() - STARTUP) / (Stopwatch.Frequency / 1000)) / 1000;
            log.action["cpuUsage"] = CPUUsage;
            log.action["intelliSense"] = false;
            EciaProtocol.RegisterActionLog(log);
        }

        public void KeepAlive()
        {
            var log = Generate();
            log.actionTypeId = ActionTypeID.alive;
            log.actionTypeName = "keepAlive";
            log.applicationId = "YOUR_APPLICATION_ID";
            log.action = new Dictionary<string, object>();
            log.action["uptime"] = (int)((Stopwatch.GetTimestamp() - STARTUP) / (Stopwatch.Frequency / 1000)) / 1000;
            log.action["cpuUsage"] = CPUUsage;
            log.action["intelliSense"] = false;
            EciaProtocol.RegisterActionLog(log);
        }

        /// <summary>
        /// ディスプレイ接続を行ったことを記憶します。
        /// </summary>
        public void DisplayInfo(string modelName, int resolutionX, int resolutionY)
        {
            var log = Generate();
            log.actionTypeId = ActionTypeID.displayInfo;
            log.actionTypeName = "displayInfo";
            log.applicationId = "YOUR_APPLICATION_ID";
            log.action = new Dictionary<string, object>();
            log.action["displayInfo-vendorName"] = "Sony";
            log.action["displayInfo-modelName"] = modelName;
            log.action["displayInfo-manufacturerId"] = string.Empty;
            log.action["displayInfo-modelId"] = "0";
            log.action["displayInfo-resolutionX"] = resolutionX.ToString();
            log.action["displayInfo-resolutionY"] = resolutionY.ToString();
            log.action["displayInfo-displaySynchronous"] = "DefaultSettings";
            log.action["displayInfo-brightness"] = "15000brightness";
            EciaProtocol.RegisterActionLog(log);
        }

        public void DisplayInfo()
        {
            var log = Generate();
            log.actionTypeId = ActionTypeID.displayInfo;
            log.actionTypeName = "displayInfo";
            log.applicationId = "";
            log.action = new Dictionary<string, object>();
            log.action["displayInfo-vendorName"] = "Sony";
            log.action["displayInfo-modelName"] = "PEGA-HMD";
            log.action["displayInfo-manufacturerId"] = string.Empty;
            log.action["displayInfo-modelId"] = "0";
            log.action["displayInfo-resolutionX"] = "3840";
            log.action["displayInfo-resolutionY"] = "2160";
            log.action["displayInfo-displaySynchronous"] = "DefaultSettings";
            log.action["displayInfo-brightness"] = "15000brightness";
            EciaProtocol.RegisterActionLog(log);
        }

        public void SystemInfo()
        {
            var log = Generate();
            log.actionTypeId = ActionTypeID.systemInfo;
            log.actionTypeName = "systemInfo";
            log.action = new Dictionary<string, object>();
            log.action["term"] = $"{Environment.OSVersion.VersionString} ({Environment.OSVersion.Version.ToString()})";
            EciaProtocol.RegisterActionLog(log);
        }

        /// <summary>
        /// ディスプレイ接続を行ったことを記憶します。
        /// </summary>
        public void ConnectDevice(string color, string model, string version)
        {
            var log = Generate();
            log.actionTypeId = ActionTypeID.connectDevice;
            log.actionTypeName = "connectDevice";
            log.applicationId = "YOUR_APPLICATION_ID";
            log.serviceInfo = new ServiceInfo()
            {
                targetDeviceColor = color,
                targetDeviceModelName = model,
                targetDeviceSoftwareVersion = version
            };
            EciaProtocol.RegisterActionLog(log);
        }

        /// <summary>
        /// ディスプレイ接続切断を行ったことを記憶します。
        /// </summary>
        public void DisconnectDevice()
        {
            var log = Generate();
            log.actionTypeId = ActionTypeID.disconnectDevice;
            log.actionTypeName = "disconnectDevice";
            log.applicationId = "YOUR_APPLICATION_ID";
            EciaProtocol.RegisterActionLog(log);
        }

        /// <summary>
        /// エラーを記憶します。
        /// </summary>
        public void Error(string errorMessage, ErrorCode errorCode)
        {
            var log = Generate();
            log.actionTypeId = ActionTypeID.error;
            log.actionTypeName = "error";
            log.applicationId = "YOUR_APPLICATION_ID";
            log.action = new Dictionary<string, object>();
            log.action["description"] = errorMessage;
            log.action["code"] = ((int)errorCode).ToString();
            EciaProtocol.RegisterActionLog(log);
        }

        /// <summary>
        /// 例外を記録します。
        /// </summary>
        public void Exception(System.Exception exception
            , [CallerFilePath] string file = null
            , [CallerLineNumber] int line = 0
            , [CallerMemberName] string member = null)
        {
        }

        /// <summary>
        /// 例外を記録します。
        /// </summary>
        public void Win32Error(
            string errorMessage,
            int errorCode
            , [CallerFilePath] string file = null
            , [CallerLineNumber] int line = 0)
        {
#if RELEASE
            var log = Generate();
            log.actionTypeId = ActionTypeID.error;
            log.actionTypeName = "error";
            log.applicationId = "YOUR_APPLICATION_ID";
            log.action = new Dictionary<string, object>();
            log.action["description"] = $"file:{file} L:{line} {errorMessage}";
            log.action["code"] = $"0x{(uint)errorCode:X8}"; // 例： 0x8000FFFF
            _ = EciaProtocol.RegisterActionLog(log);
#endif
        }

        #region VCP Codes
        //
        // 1分に一度、ヘッドセット上の状態をレポートする
        //
        public void MdrStatus(MdrStatusItem item, string value)
        {
            var log = Generate();
            log.actionTypeId = ActionTypeID.status;
            log.actionTypeName = "mdrStatus";
            log.action = new Dictionary<string, object>();
            log.action["targetType"] = item.ToString().ToLower() + "Setting";
            log.action["value"] = value;
            EciaProtocol.RegisterActionLog(log);
        }

        //
        // 1分に一度、モニター上の状態をレポートする
        //
        public void MonitorStatus(string item, string value)
        {
            var log = Generate();
            log.actionTypeId = ActionTypeID.status;
            log.actionTypeName = "monitorStatus";
            log.action = new Dictionary<string, object>();
            log.action["targetType"] = item.ToLower();
            log.action["value"] = value;
            EciaProtocol.RegisterActionLog(log);
        }

        /// <summary>
        /// モニターの設定値を取得、変更したことを記憶します。
        /// </summary>
        public void VCPCode(string trigger, VCP_CODE vcpCode, uint uintValue)
        {
            var info = GetVCPCodeInfo(vcpCode);
            if (info != null)
            {
                var action = new Dictionary<string, object>();
                action["category"] = info.Category;
                action["item"] = info.Item;

                if (info.Type == typeof(PCWidget.ViewModel.GAMMA))
                {
                    var value = (PCWidget.ViewModel.GAMMA)uintValue;
                    if (value == GAMMA.USER)
                    {
                        // Fix format. SMX logger.
                        action["value"] = "gammaUser";
                    }
                    else
                    {
                        action["value"] = value.ToString();
                    }
                }
                else if (info.Type == typeof(PCWidget.ViewModel.COLOR_TEMPERATURE))
                {
                    action["value"] = ((PCWidget.ViewModel.COLOR_TEMPERATURE)uintValue).ToString();
                }
                else
                {
                    action["value"] = uintValue.ToString();
                }

                var log = Generate();
                log.actionTypeId = ActionTypeID.preference;
                log.actionTypeName = $"monitorSetting-{trigger}";
                log.applicationId = "YOUR_APPLICATION_ID";
                log.action = new Dictionary<string, object>();

                log.action["targetId"] = action["item"];
                log.action["currentValue"] = action["value"];

                EciaProtocol.RegisterActionLog(log);
            }
        }
        #endregion

        /// <summary>
        /// アプリケーションの設定値を取得、変更したことを記憶します。
        /// </summary>
        public void ApplicationStatus(ApplicationStatusItem item, string value)
        {
            var log = Generate();
            log.actionTypeId = ActionTypeID.status;
            log.actionTypeName = "applicationStatus";
            log.applicationId = "YOUR_APPLICATION_ID";
            log.action = new Dictionary<string, object>();
            log.action["targetId"] = ToCamelCase(item.ToString()) + "Setting";
            log.action["value"] = value;
            EciaProtocol.RegisterActionLog(log);
        }
        #endregion

        /// <summary>
        /// アクションログを生成します。
        /// </summary>
        /// <returns></returns>
        private ActionLogContainer Generate()
        {
            return new ActionLogContainer()
            {
                timeZone = TimeZone,
                locationType = "domain",
                location = "jp",
                networkType = "Lan",
                uidType = "eciaMD5",
                manufacturer = "Sony",
                hardType = "PC",
                os = "Windows",
                softwareVersion = Constants.ASSEMBLY_VERSION,
                serviceId = "YOUR_SERVICE_ID",
                versionOfService = "1.0",
            };
        }

        private VCPCodeInfo GetVCPCodeInfo(VCP_CODE vcpCode)
        {
            VCPCodeInfo info = null;
            switch (vcpCode)
            {
                case VCP_CODE.MONITOR_SETUP_HDMI_RANGE2_AUTO:
                    info = new VCPCodeInfo("monitorSetting", "controlForHdmiSetting", typeof(bool));
                    break;
                case VCP_CODE.MONITOR_SETUP_LED_INDICATOR:
                    info = new VCPCodeInfo("monitorSetting", "powerLedSetting", typeof(bool));
                    break;
                case VCP_CODE.ON_SCREEN_DISPLAY_LANGUAGE:
                    info = new VCPCodeInfo("monitorSetting", "languageSetting", typeof(ViewModel.LANGUAGE));
                    break;
                case VCP_CODE.ON_SCREEN_DISPLAY_TIMEOUT:
                    info = new VCPCodeInfo("monitorSetting", "osdTimeoutSetting", typeof(uint));
                    break;
                case VCP_CODE.ON_SCREEN_DISPLAY_TRANSPARENCY:
                    info = new VCPCodeInfo("monitorSetting", "transparencySetting", typeof(uint));
                    break;
                case VCP_CODE.BRIGHTNESS:
                    info = new VCPCodeInfo("monitorSetting", "brightnessSetting", typeof(uint));
                    break;
                case VCP_CODE.CONTRAST:
                    info = new VCPCodeInfo("monitorSetting", "contrastSetting", typeof(uint));
                    break;
                case VCP_CODE.GAIN_BLUE:
                    info = new VCPCodeInfo("monitorSetting", "gainBlueSetting", typeof(uint));
                    break;
                case VCP_CODE.GAIN_GREEN:
                    info = new VCPCodeInfo("monitorSetting", "gainGreenSetting", typeof(uint));
                    break;
                case VCP_CODE.GAIN_RED:
                    info = new VCPCodeInfo("monitorSetting", "gainRedSetting", typeof(uint));
                    break;
                case VCP_CODE.SHARPNESS:
                    info = new VCPCodeInfo("monitorSetting", "sharpnessSetting", typeof(uint));
                    break;
                case VCP_CODE.HUE:
                    info = new VCPCodeInfo("monitorSetting", "hueSetting", typeof(uint));
                    break;
                case VCP_CODE.COLOR_SATURATION:
                    info = new VCPCodeInfo("monitorSetting", "saturationSetting", typeof(uint));
                    break;
                case VCP_CODE.GAMMA:
                    info = new VCPCodeInfo("monitorSetting", "gammaSetting", typeof(ViewModel.GAMMA));
                    break;
                case VCP_CODE.ASPECT_RATIO:
                    info = new VCPCodeInfo("monitorSetting", "aspectRatioSetting", typeof(ViewModel.ASPECT_RATIO));
                    break;
                case VCP_CODE.LOCAL_DIMMING:
                    info = new VCPCodeInfo("monitorSetting", "localDimmingSetting", typeof(ViewModel.LOCAL_DIMMING));
                    break;
                case VCP_CODE.DYNAMIC_CONTRAST:
                    info = new VCPCodeInfo("monitorSetting", "dynamicContrastSetting", typeof(bool));
                    break;
                case VCP_CODE.SELECT_COLOR_PRESET:
                    info = new VCPCodeInfo("monitorSetting", "colorTemperatureSetting", typeof(ViewModel.COLOR_TEMPERATURE));
                    break;
                case VCP_CODE.SELECT_COLOR_TEMPERATURE_R:
                    info = new VCPCodeInfo("monitorSetting", "userColorIndexRedSetting", typeof(uint));
                    break;
                case VCP_CODE.SELECT_COLOR_TEMPERATURE_G:
                    info = new VCPCodeInfo("monitorSetting", "userColorIndexGreenSetting", typeof(uint));
                    break;
                case VCP_CODE.SELECT_COLOR_TEMPERATURE_B:
                    info = new VCPCodeInfo("monitorSetting", "userColorIndexBlueSetting", typeof(uint));
                    break;
                case VCP_CODE.AUTO_SELECT_INPUT:
                    info = new VCPCodeInfo("monitorSetting", "autoSelectSetting", typeof(bool));
                    break;
                case VCP_CODE.DISPLAYPORT_VERSION_NUMBER:
                    info = new VCPCodeInfo("monitorSetting", "dpVersionNumberSetting", typeof(ViewModel.DP_VERSION_NUMBER));
                    break;
                case VCP_CODE.USB_CHARGE:
                    info = new VCPCodeInfo("monitorSetting", "usbChargeSetting", typeof(bool));
                    break;
                case VCP_CODE.USB_SELECT_KVM:
                    info = new VCPCodeInfo("monitorSetting", "kvmSwitchSetting", typeof(uint));
                    break;
                case VCP_CODE.ECO_MODE:
                    info = new VCPCodeInfo("monitorSetting", "ecoModeSetting", typeof(PCWidget.ViewModel.ECO_MODE));
                    break;
                case VCP_CODE.TALKBACK:
                    info = new VCPCodeInfo("monitorSetting", "talkbackSetting", typeof(bool));
                    break;
                case VCP_CODE.TEXT_MAGNIFICATION:
                    info = new VCPCodeInfo("monitorSetting", "textMagnificationSetting", typeof(bool));
                    break;
                case VCP_CODE.RESPONSE_TIME:
                    info = new VCPCodeInfo("monitorSetting", "responseTimeSetting", typeof(ViewModel.RESPONSE_TIME));
                    break;
                case VCP_CODE.BLACK_EQUALIZER:
                    info = new VCPCodeInfo("monitorSetting", "blackEqualizerSetting", typeof(ViewModel.BLACK_EQUALIZER));
                    break;
                case VCP_CODE.CROSSHAIR_SWITCH:
                    info = new VCPCodeInfo("monitorSetting", "crossHairSwitchSetting", typeof(bool));
                    break;
                case VCP_CODE.CROSSHAIR_INDEX:
                    info = new VCPCodeInfo("monitorSetting", "crossHairIndexSetting", typeof(int));
                    break;
                case VCP_CODE.TIMER_SWITCH:
                    info = new VCPCodeInfo("monitorSetting", "timerSwitchSetting", typeof(bool));
                    break;
                case VCP_CODE.TIMER_INDEX:
                    info = new VCPCodeInfo("monitorSetting", "timerIndexSetting", typeof(bool));
                    break;
                case VCP_CODE.REAR_LIGHTING:
                    info = new VCPCodeInfo("monitorSetting", "rearLightingSetting", typeof(PCWidget.ViewModel.REAR_LIGHTING));
                    break;
                case VCP_CODE.FRAME_RATE_COUNTER:
                    info = new VCPCodeInfo("monitorSetting", "frameRateCounterSetting", typeof(PCWidget.ViewModel.FRAME_RATE_COUNTER));
                    break;
                case VCP_CODE.ADAPTIVE_SYNC_VRR:
                    info = new VCPCodeInfo("monitorSetting", "adaptiveSyncVrrSetting", typeof(bool));
                    break;
                case VCP_CODE.SOUND_VOLUME:
                    info = new VCPCodeInfo("monitorSetting", "volumeSetting", typeof(uint));
                    break;
                case VCP_CODE.SOUND_VOLUME_HEADPHONE:
                    info = new VCPCodeInfo("monitorSetting", "volumeHeadphoneSetting", typeof(uint));
                    break;
                case VCP_CODE.SOUND_MUTE:
                    info = new VCPCodeInfo("monitorSetting", "muteSetting", typeof(bool));
                    break;
            }
            return info;
        }

        #region クラス変数
        /// <summary>
        /// 機能の有効性
        /// </summary>
        private bool _enabled = true;
        /// <summary>
        /// 起動時のタイムスタンプ
        /// </summary>
        private long STARTUP = Stopwatch.GetTimestamp();

        /// <summary>
        /// for debug
        /// </summary>
        private int CPUUsage = 0;
        #endregion

        private class VCPCodeInfo
        {
            public VCPCodeInfo(string category, string item, Type type)
            {
                Category = category;
                Item = item;
                Type = type;
            }

            public string Category { get; }
            public string Item { get; }
            public Type Type { get; }
        }
    }
}
