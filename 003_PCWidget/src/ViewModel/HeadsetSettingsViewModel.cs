/*
 * Exposes one connected headset's settings to the settings view and turns user changes into device
 * commands. Each editable property writes the new value into the shared HeadsetParam model, logs
 * the change and sends a SET HCI command through the main view model. Paired SetPropertyX methods
 * update the same state and raise notification without logging or sending. Read-only properties
 * derive battery, firmware-version and key-assignment text from the same HeadsetParam. Two dialog
 * flows are driven by swapping a dialog type and a result callback: assignable-key editing with
 * save/restore, and a firmware update gated on battery and connection checks.
 */
using System;
using System.Linq;
using PCWidget.Utility;
using System.Windows;
using PCWidget.Model;
using PCWidget.Properties;
using PCWidget.View;
using System.Globalization;

namespace PCWidget.ViewModel
{
    public class HeadsetSettingsViewModel : HeadsetSettingsViewModelBase, IFwUpdateViewModel, IFwUpdateViewModelBase, IUpdateViewModel
    {
        /// <summary>
        /// Static handles to the most recently constructed instance and its parameter model; the
        /// constructor overwrites both, so they always point at the last view model created.
        /// </summary>
        public static HeadsetSettingsViewModel Instance { get; private set; }

        public static HeadsetParam CurrentHeadsetParam { get; private set; }

        public Action<bool?, DialogCallbackParam, object> AssignButtonCallback
        {
            get => assignButtonCallback;
            set { SetProperty(ref assignButtonCallback, value); }
        }
        private Action<bool?, DialogCallbackParam, object> assignButtonCallback;
        private RelayCommand assignSettingButtonCommand;

        /// <summary>
        /// The command is created lazily on first access and reused. If the capability table has
        /// not been received yet, only the capability is requested, and the parameter request is
        /// chained to its arrival. Otherwise the parameters are requested directly.
        /// </summary>
        public RelayCommand AssignSettingButtonCommand => assignSettingButtonCommand ?? (assignSettingButtonCommand = new RelayCommand((object o) =>
        {
            if (headsetParam.assignableSettingsCapability.IsEmpty())
            {
                // One-shot handler: once the capability response lands, it asks for the current
                // parameters and then clears itself, so later capability updates do not trigger
                // repeated GET requests.
                headsetParam.assignableSettingsCapability.OnReceived = () =>
                {
                    mainViewModel.SendHciCommand(EVENT_TYPE.GET, EVENT_ID.ASSIGNABLE_SETTINGS_PARAM);
                    headsetParam.assignableSettingsCapability.OnReceived = null;
                };
                mainViewModel.SendHciCommand(EVENT_TYPE.GET, EVENT_ID.ASSIGNABLE_SETTINGS_CAPABILITY);
            }
            else
            {
                mainViewModel.SendHciCommand(EVENT_TYPE.GET, EVENT_ID.ASSIGNABLE_SETTINGS_PARAM);
            }
            // Snapshot the current assignment so a cancelled edit can be rolled back by
            // RestoreParam in onAssignButtonCallback.
            headsetParam.assignableSettingsParam.SaveParam();
            // Assigning the callback raises change notification through SetProperty; the dialog's
            // result later comes back through onAssignButtonCallback.
            AssignButtonCallback = new Action<bool?, DialogCallbackParam, object>(this.onAssignButtonCallback);
        }));

        /// <summary>
        /// Only an explicit true result commits; false and null both count as cancel. Commit sends
        /// the edited parameters with SET, and cancel restores the snapshot taken by the command.
        /// Either way the callback is cleared so the edit flow is disarmed.
        /// </summary>
        private void onAssignButtonCallback(bool? result, DialogCallbackParam callbackParam, object o)
        {
            if (result.HasValue && result.Value)
            {
                AssignButtonCallback = null;
                mainViewModel.SendHciCommand(EVENT_TYPE.SET, EVENT_ID.ASSIGNABLE_SETTINGS_PARAM);
            }
            else
            {
                AssignButtonCallback = null;
                headsetParam.assignableSettingsParam.RestoreParam();
            }
        }

        /// <summary>
        /// The assignment text properties and the two validity flags have no backing fields and are
        /// computed on every read, so the view only refreshes them when this method raises their
        /// names. Each string must match a property name exactly.
        /// </summary>
        public void UpdateParamTableProperties()
        {
            RaisePropertyChanged("textAssignableParamPreset1");
            RaisePropertyChanged("textAssignableParamFunction1_1");
            RaisePropertyChanged("textAssignableParamFunction1_2");
            RaisePropertyChanged("textAssignableParamFunction1_3");
            RaisePropertyChanged("textAssignableParamFunction1_4");
            RaisePropertyChanged("textAssignableParamPreset2");
            RaisePropertyChanged("textAssignableParamFunction2_1");
            RaisePropertyChanged("textAssignableParamFunction2_2");
            RaisePropertyChanged("textAssignableParamFunction2_3");
            RaisePropertyChanged("textAssignableParamFunction2_4");
            RaisePropertyChanged("isAssignableParamLeftValid");
            RaisePropertyChanged("isAssignableParamRightValid");
        }
        /// <summary>
        /// Suffix 1 maps to the left-side key and suffix 2 to the right; the second number in the
        /// Function names selects single, double, triple tap or long press.
        /// </summary>
        public string textAssignableParamPreset1
        {
            get => headsetParam.assignableSettingsParam.GetTextCurrentPreset(KEY.LEFT_SIDE_KEY);
        }
        public string textAssignableParamPreset2
        {
            get => headsetParam.assignableSettingsParam.GetTextCurrentPreset(KEY.RIGHT_SIDE_KEY);
        }

        public string textAssignableParamFunction1_1
        {
            get => headsetParam.assignableSettingsParam.GetTextCurrentFunction(KEY.LEFT_SIDE_KEY, ACTION.SINGLE_TAP_CLICK);
        }
        public string textAssignableParamFunction1_2
        {
            get => headsetParam.assignableSettingsParam.GetTextCurrentFunction(KEY.LEFT_SIDE_KEY, ACTION.DOUBLE_TAP_CLICK);
        }
        public string textAssignableParamFunction1_3
        {
            get => headsetParam.assignableSettingsParam.GetTextCurrentFunction(KEY.LEFT_SIDE_KEY, ACTION.TRIPLE_TAP_CLICK);
        }
        public string textAssignableParamFunction1_4
        {
            get => headsetParam.assignableSettingsParam.GetTextCurrentFunction(KEY.LEFT_SIDE_KEY, ACTION.LONG_PRESS_DURING_ACTIVATION);
        }

        public string textAssignableParamFunction2_1
        {
            get => headsetParam.assignableSettingsParam.GetTextCurrentFunction(KEY.RIGHT_SIDE_KEY, ACTION.SINGLE_TAP_CLICK);
        }
        public string textAssignableParamFunction2_2
        {
            get => headsetParam.assignableSettingsParam.GetTextCurrentFunction(KEY.RIGHT_SIDE_KEY, ACTION.DOUBLE_TAP_CLICK);
        }
        public string textAssignableParamFunction2_3
        {
            get => headsetParam.assignableSettingsParam.GetTextCurrentFunction(KEY.RIGHT_SIDE_KEY, ACTION.TRIPLE_TAP_CLICK);
        }
        public string textAssignableParamFunction2_4
        {
            get => headsetParam.assignableSettingsParam.GetTextCurrentFunction(KEY.RIGHT_SIDE_KEY, ACTION.LONG_PRESS_DURING_ACTIVATION);
        }
        /// <summary>
        /// A side counts as valid only when its connection status byte equals 1; any other value
        /// disables that side's assignment.
        /// </summary>
        public bool isAssignableParamLeftValid
        {
            get => headsetParam._2GHzConnectStatus.connectionStatus == 1;
        }
        public bool isAssignableParamRightValid
        {
            get => headsetParam._2GHzConnectStatus.connectionStatusRight == 1;
        }

        //=========================
        // Battery
        //=========================

        public string StrRemainingBatteryLeft
        {
            get
            {
                // The percentage is shown only when the left side is connected (status 1), reports
                // battery status 0, and reports a level of at most 100. For example, a level of
                // 255 or status 1 yields "-". InvariantCulture keeps digit formatting independent
                // of the user's locale.
                if ((headsetParam._2GHzConnectStatus.connectionStatus == 1) &&
                    (headsetParam.part1.batteryInfo.batteryStatus == 0) &&
                    (headsetParam.part1.batteryInfo.remainingBattery <= 100))
                {
                    return string.Format(CultureInfo.InvariantCulture, StringResources.STR_BATTERY_LEVEL_L, headsetParam.part1.batteryInfo.remainingBattery);
                }
                else
                {
                    return "-";
                }
            }
        }

        public string StrRemainingBatteryRight
        {
            get
            {
                // Same three checks as the left side, applied to the right-side fields.
                if ((headsetParam._2GHzConnectStatus.connectionStatusRight == 1) &&
                    (headsetParam.part1.batteryInfo.batteryStatusRight == 0) &&
                    (headsetParam.part1.batteryInfo.remainingBatteryRight <= 100))
                {
                    return string.Format(CultureInfo.InvariantCulture, StringResources.STR_BATTERY_LEVEL_R, headsetParam.part1.batteryInfo.remainingBatteryRight);
                }
                else
                {
                    return "-";
                }
            }
        }

        public string StrRemainingBatteryCase
        {
            get
            {
                // The case level has no connection or status check; any value above 100 is treated
                // as unavailable and shown as "-".
                if (headsetParam.part1.batteryInfo.remainingBatteryCase <= 100)
                    return string.Format(CultureInfo.InvariantCulture, StringResources.STR_BATTERY_LEVEL_CHARGING_CASE, headsetParam.part1.batteryInfo.remainingBatteryCase);
                else
                    return "-";
            }
        }

        //=========================
        // Headset Device Info
        //=========================

        private bool isDeviceInfoVisible;
        public bool IsDeviceInfoVisible
        {
            get => isDeviceInfoVisible;
            set => SetProperty(ref isDeviceInfoVisible, value);
        }

        //=========================
        // Power Off Settings
        //=========================

        private bool autoPowerOffSwitch = true;
        /// <summary>
        /// Table of selectable power-off times indexed by AutoPowerOffSettingIndex; it is filled in
        /// the constructor as 5, 15, 30, 60 and 180.
        /// </summary>
        private byte[] autoPowerOffTime;
        private bool autoPowerOffSettingIsEnabled = true;
        private int autoPowerOffSettingIndex = 0;
        private bool isAutoPowerOffComboboxVisible = true;

        /// <summary>
        /// The setter acts only on a real change. It updates the model through
        /// SetPropertyAutoPowerOffSwitch, then logs, then sends SET, so the command carries the
        /// already updated time.
        /// </summary>
        public bool AutoPowerOffSwitch
        {
            get { return autoPowerOffSwitch; }
            set
            {
                if (autoPowerOffSwitch != value)
                {
                    SetPropertyAutoPowerOffSwitch(value);
                    Logger.Current.MdrSetting(Logger.TRIGGER_CHANGING, MdrSettingItem.autoPowerOff, headsetParam);
                    mainViewModel.SendHciCommand(EVENT_TYPE.SET, EVENT_ID.AUTO_POWER_OFF_SETTING);
                }
            }
        }

        public bool AutoPowerOffSettingIsEnabled
        {
            get => autoPowerOffSettingIsEnabled;
            set { SetProperty(ref autoPowerOffSettingIsEnabled, value); }     // No event.
        }

        /// <summary>
        /// An index outside 0–4 throws in SetPropertyAutoPowerOffSettingIndex before anything is
        /// logged or sent.
        /// </summary>
        public int AutoPowerOffSettingIndex
        {
            get => autoPowerOffSettingIndex;
            set
            {
                if (autoPowerOffSettingIndex != value)
                {
                    SetPropertyAutoPowerOffSettingIndex(value);
                    Logger.Current.MdrSetting(Logger.TRIGGER_CHANGING, MdrSettingItem.autoPowerOff, headsetParam);
                    mainViewModel.SendHciCommand(EVENT_TYPE.SET, EVENT_ID.AUTO_POWER_OFF_SETTING);
                }
            }
        }

        public bool IsAutoPowerOffComboboxVisible
        {
            get { return isAutoPowerOffComboboxVisible; }
            set { SetProperty(ref isAutoPowerOffComboboxVisible, value); }     // No event.
        }

        //=========================
        // LED Settings
        //=========================

        public bool LedSetting
        {
            // The device byte is inverted: a stored nonzero value reads as false and zero reads as
            // true. The setter stores !value to match, so true writes 0.
            get => Convert.ToBoolean(headsetParam.part3.ledSetting.ledSetting) ? false : true;
            set
            {
                // SetProperty returns true only when the byte actually changed, so rewriting the
                // same value neither logs nor sends a command.
                if (SetProperty(ref headsetParam.part3.ledSetting.ledSetting, Convert.ToByte(!value)))
                {
                    Logger.Current.MdrSetting(Logger.TRIGGER_CHANGING, MdrSettingItem.ledAutoOff, headsetParam);
                    mainViewModel.SendHciCommand(EVENT_TYPE.SET, EVENT_ID.LED_SETTING);
                }
            }
        }

        //=========================
        // Noise Control
        //=========================

        public bool NcEnable
        {
            get => Convert.ToBoolean(headsetParam.part2.ncToggleSetting.ncEnable);
            set
            {
                // Enabling is always allowed, but disabling is allowed only while both other modes
                // are enabled. Starting from all three on, one can be switched off; after that
                // neither remaining one can be. At most one of the three is ever off, provided
                // that held when the values were loaded.
                if (value || (AmbEnable && OffEnable))
                {
                    if (SetProperty(ref headsetParam.part2.ncToggleSetting.ncEnable, Convert.ToByte(value)))
                    {
                        Logger.Current.MdrSetting(Logger.TRIGGER_CHANGING, MdrSettingItem.togglebutton, headsetParam);
                        mainViewModel.SendHciCommand(EVENT_TYPE.SET, EVENT_ID.NC_TOGGLE_SETTING);
                    }
                }
            }
        }
        public bool AmbEnable
        {
            get => Convert.ToBoolean(headsetParam.part2.ncToggleSetting.ambEnable);
            set
            {
                // Same rule as NcEnable, checked against the noise-canceling and off flags.
                if (value || (NcEnable && OffEnable))
                {
                    if (SetProperty(ref headsetParam.part2.ncToggleSetting.ambEnable, Convert.ToByte(value)))
                    {
                        Logger.Current.MdrSetting(Logger.TRIGGER_CHANGING, MdrSettingItem.togglebutton, headsetParam);
                        mainViewModel.SendHciCommand(EVENT_TYPE.SET, EVENT_ID.NC_TOGGLE_SETTING);
                    }
                }
            }
        }

        public bool OffEnable
        {
            get => Convert.ToBoolean(headsetParam.part2.ncToggleSetting.offEnable);
            set
            {
                // Same rule as NcEnable, checked against the noise-canceling and ambient flags.
                if (value || (NcEnable && AmbEnable))
                {
                    if (SetProperty(ref headsetParam.part2.ncToggleSetting.offEnable, Convert.ToByte(value)))
                    {
                        Logger.Current.MdrSetting(Logger.TRIGGER_CHANGING, MdrSettingItem.togglebutton, headsetParam);
                        mainViewModel.SendHciCommand(EVENT_TYPE.SET, EVENT_ID.NC_TOGGLE_SETTING);
                    }
                }
            }
        }
        /// <summary>
        /// IsTWS selects between two wordings; the non-TWS guide text fills its placeholder with
        /// the ambient sound control label.
        /// </summary>
        public string NoiseCancelSubTitle => IsTWS ? Properties.StringResources.STR_AMBIENT_SOUND_CONTROL_OPERATION_SETTINGS : Properties.StringResources.STR_HEADSET_HW_BUTTON_SWITCHING_CONTROL;
        public string NoiseCancelGuideText => IsTWS ? Properties.StringResources.STR_HELP_AMBIENT_SOUND_CONTROL_OPERATION_SETTINGS : string.Format(Properties.StringResources.STR_HELP_HEADSET_HW_BUTTON_SWITCHING_CONTROL, Properties.StringResources.STR_AMBIENT_SOUND_CONTROL);

        private bool isNoiseCancelingVisible;
        public bool IsNoiseCancelingVisible
        {
            get => isNoiseCancelingVisible;
            set
            {
                SetProperty(ref isNoiseCancelingVisible, value);
            }
        }

        /// <summary>
        /// The enum is cast straight to and from the stored byte, so any byte the device reports
        /// appears as an NC_STARTUP_MODE value even if no named member matches.
        /// </summary>
        public NC_STARTUP_MODE NcStartupMode
        {
            get => (NC_STARTUP_MODE)headsetParam.part3.ncStartupMode.ncStartupMode;
            set
            {
                if (SetProperty(ref headsetParam.part3.ncStartupMode.ncStartupMode, (byte)value))
                {
                    Logger.Current.MdrSetting(Logger.TRIGGER_CHANGING, MdrSettingItem.modeAtStartUp, headsetParam);
                    mainViewModel.SendHciCommand(EVENT_TYPE.SET, EVENT_ID.NC_STARTUP_MODE);
                }
            }
        }
       
        private MODE_BT_SOUND btSound = MODE_BT_SOUND.SoundQuality;
        /// <summary>
        /// Same pattern as the other editable settings: change check, then SetPropertyBtSound, then
        /// log and SET.
        /// </summary>
        public MODE_BT_SOUND BtSound
        {
            get => btSound;
            set
            {
                if (btSound != value)
                {
                    SetPropertyBtSound(value);
                    Logger.Current.MdrSetting(Logger.TRIGGER_CHANGING, MdrSettingItem.btSoundQuality, headsetParam);
                    mainViewModel.SendHciCommand(EVENT_TYPE.SET, EVENT_ID.BT_SOUND_QUALITY);
                }
            }
        }

        //=========================
        // Touch Sensor
        //=========================

        public Tuple<string, string, string, string> TouchSensorHelpText =>
            new Tuple<string, string, string, string>(
                StringResources.STR_HELP_CHANGE_TOUCH_SENSOR_FUNCTION,
                StringResources.STR_HELP_DETAILS_HELP_GUIDE,
                StringResources.STR_HELP_LINK_HELP_GUIDE,
                "https://help.example/help/mdr/2977/h_zz/");

        //=========================
        // Incoming Call Permission
        //=========================

        public Tuple<string, string, string, string> IncomingPermissionHelpText =>
            new Tuple<string, string, string, string>(
                StringResources.STR_HELP_BLUETOOTH_INCOMING_PERMISSION,
                StringResources.STR_HELP_DETAILS_HELP_GUIDE,
                StringResources.STR_HELP_LINK_HELP_GUIDE,
                "https://help.example/help/mdr/2977/h_zz/");

        private bool isIncomingPermissionChecked = false;
        /// <summary>
        /// Same change, log and send pattern; the model byte is written as 1 or 0 by
        /// SetPropertyIncomingPermission.
        /// </summary>
        public bool IsIncomingPermissionChecked
        {
            get => isIncomingPermissionChecked;
            set
            {
                if (isIncomingPermissionChecked != value)
                {
                    SetPropertyIncomingPermission(value);
                    Logger.Current.MdrSetting(Logger.TRIGGER_CHANGING, MdrSettingItem.incomingCallStatus, headsetParam);
                    mainViewModel.SendHciCommand(EVENT_TYPE.SET, EVENT_ID.INCOMING_PERMISSION_SETTING);
                }
            }
        }

        private bool isIncomingPermissionVisible;
        public bool IsIncomingPermissionVisible
        {
            get => isIncomingPermissionVisible;
            set
            {
                SetProperty(ref isIncomingPermissionVisible, value);
            }
        }

        /// <summary>
        /// Updates the backing field, the model byte and the binding without logging or sending, so
        /// it can mirror a device-reported value without echoing a SET back.
        /// </summary>
        public void SetPropertyIncomingPermission(bool permission)
        {
            isIncomingPermissionChecked = permission;
            headsetParam.part3.incomingPermissionSetting.incomingPermissionSetting = (byte)((permission) ? 1 : 0);
            RaisePropertyChanged("IsIncomingPermissionChecked");
        }

        //=========================
        // BT ON/OFF Startup Mode
        //=========================

        private bool startUpBlueToothModeVisible;
        public bool StartUpBlueToothModeVisible
        {
            get => startUpBlueToothModeVisible;
            set { SetProperty(ref startUpBlueToothModeVisible, value); }
        }

        private MODE_BT_STARTUP btStartup;
        /// <summary>
        /// A change goes through SetPropertyBtStartup, which stores the enum as a byte in the model
        /// before the SET command is sent.
        /// </summary>
        public MODE_BT_STARTUP BtStartup
        {
            get => btStartup;
            set
            {
                if (btStartup != value)
                {
                    SetPropertyBtStartup(value);
                    Logger.Current.MdrSetting(Logger.TRIGGER_CHANGING, MdrSettingItem.powerOnBtMode, headsetParam);
                    mainViewModel.SendHciCommand(EVENT_TYPE.SET, EVENT_ID.BT_STARTUP_MODE);
                }
            }
        }

        //=========================
        // Voice Guidance Language
        //=========================

        private VP_LANG vpLang;
        /// <summary>
        /// A change goes through SetPropertyVpLang, which writes the language byte into the model
        /// before logging and sending.
        /// </summary>
        public VP_LANG VpLang
        {
            get => vpLang;
            set
            {
                if (vpLang != value)
                {
                    SetPropertyVpLang(value);
                    Logger.Current.MdrSetting(Logger.TRIGGER_CHANGING, MdrSettingItem.vpLanguage, headsetParam);
                    mainViewModel.SendHciCommand(EVENT_TYPE.SET, EVENT_ID.VP_LANGUAGE_SETTING);
                }
            }
        }

        private bool isVPLangVisible;
        public bool IsVPLangVisible
        {
            get => isVPLangVisible;
            set { SetProperty(ref isVPLangVisible, value); }
        }
        private bool isVPLangToggleButtonVisible;
        public bool IsVPLangToggleButtonVisible
        {
            get => isVPLangToggleButtonVisible;
            set { SetProperty(ref isVPLangToggleButtonVisible, value); }
        }
        //=========================
        // Voice Guide Settings
        //=========================

        private bool isGuidunceSettingChecked = true;
        /// <summary>
        /// A change goes through SetPropertyGaidanceSettting, which stores 1 or 0 before the
        /// GUIDANCE_SETTING command is sent.
        /// </summary>
        public bool IsGuidunceSettingChecked
        {
            get => isGuidunceSettingChecked;
            set
            {
                if (isGuidunceSettingChecked != value)
                {
                    SetPropertyGaidanceSettting(value);
                    Logger.Current.MdrSetting(Logger.TRIGGER_CHANGING, MdrSettingItem.guidance, headsetParam);
                    mainViewModel.SendHciCommand(EVENT_TYPE.SET, EVENT_ID.GUIDANCE_SETTING);
                }
            }
        }

        //=========================
        // Bluetooth Control Settings
        //=========================

        private bool btControlVisible;
        public bool BtControlVisible
        {
            get => btControlVisible;
            set => SetProperty(ref btControlVisible, value);
        }

        // ----------------
        // ----------------
        // Bluetooth Connection Quality
        private bool blueToothConnectionQualityVisible;
        public bool BlueToothConnectionQualityVisible
        {
            get => blueToothConnectionQualityVisible;
            set => SetProperty(ref blueToothConnectionQualityVisible, value);
        }

        //=========================
        // Firmware update
        //=========================

        //=========================
        // Visible found update button
        private bool isVisibleUpdate;
        // Visibleの変更
        public bool IsVisibleUpdate
        {
            get => isVisibleUpdate;
            set => SetProperty(ref isVisibleUpdate, value);
        }

        /// <summary>
        /// UpdateTime is re-raised here because it depends on the model ID, which may have been
        /// learned after the view first bound to it.
        /// </summary>
        public void UpdateNewerAvailable(object p = null)
        {
            IsVisibleUpdate = true;
            RaisePropertyChanged(nameof(UpdateTime));
        }
        public void UpdateDisable(object p = null)
        {
            IsVisibleUpdate = false;
        }

        // ============ ============
        // 左右独立機器対応

        //Rx
        public string FwVersionRx => headsetParam.fwVersion.RxVersion;
        //Left Rx
        public string FwVersionRxLeft => (headsetParam._2GHzConnectStatus.connectionStatus == 1) ?
               headsetParam.fwVersion.RxVersion : "--.---.---";
        //Right Rx
        public string FwVersionRxRight => (headsetParam._2GHzConnectStatus.connectionStatusRight == 1) ?
            headsetParam.fwVersion.RxVersionRight : "--.---.---";

        //Tx
        public string FwVersionTx => headsetParam.fwVersion.TxVersion;

        /// <summary>
        /// These two flags are exact complements: GTW shows separate left and right versions, and
        /// every other model shows a single version.
        /// </summary>
        public bool IsFwVersionMono => headsetParam.part1.modelInfo.modelID != (byte)MODEL_ID.GTW;
        public bool IsFwVersionLeftRight => headsetParam.part1.modelInfo.modelID == (byte)MODEL_ID.GTW;

        // ============ ============
        // 左右独立機器対応 LEDAutoTurn OFF
        private Visibility ledAutoTurnOffVisibility;
        public Visibility LEDAutoTurnOffVisibility
        {
            get => ledAutoTurnOffVisibility;
            set => SetProperty(ref ledAutoTurnOffVisibility, value);
        }

        // ============ ============
        private Visibility esaVisibility = Visibility.Collapsed;
        public Visibility ESAVisibility
        {
            get => esaVisibility;
            set => SetProperty(ref esaVisibility, value);
        }

        // ============ ============
        public int UpdateTime
        {
            get
            {
                // Value shown with the update notice, chosen by model ID. For example, GTW gives
                // 20, GH_H2 gives 10, and any unlisted model, including HDX_2961, gives 0.
                return (MODEL_ID)headsetParam.part1.modelInfo.modelID switch
                {
                    MODEL_ID.HDX_2959 => 30,
                    MODEL_ID.HDX_2960 => 30,
                    MODEL_ID.GH_M2 => 5,
                    MODEL_ID.GTW => 20,
                    MODEL_ID.GH_H2 => 10,
                    _ => 0,
                };
            }
        }

        //=========================
        // DIALOG切り替え
        private Type firmwareUpdateDialogType = typeof(SoftwareUpdate);
        public Type FirmwareUpdateDialogType
        {
            get => firmwareUpdateDialogType;
            set => SetProperty(ref firmwareUpdateDialogType, value);
        }

        public Action<bool?, DialogCallbackParam, object> FirmwareUpdateButtonCallback
        {
            get => firmwareUpdateButtonCallback;
            set { SetProperty(ref firmwareUpdateButtonCallback, value); }
        }
        private Action<bool?, DialogCallbackParam, object> firmwareUpdateButtonCallback;
        private RelayCommand firmwareUpdateButtonCommand;

        public RelayCommand FirmwareUpdateButtonCommand =>
            firmwareUpdateButtonCommand ?? (firmwareUpdateButtonCommand = new RelayCommand(OnFirmwareUpdateButtonClick));

        /// <summary>
        /// Prepares the shared dialog state before the update dialog runs. It sets the service ID
        /// and model, and chooses TWS mode for GTW and HEADSET mode for every other model. It then
        /// arms OnFirmwareUpdateButtonClickCallback to receive the dialog result.
        /// </summary>
        private void OnFirmwareUpdateButtonClick(object parameter)
        {
            mainViewModel.SetHeadsetServiceID();
            byte modelId = headsetParam.part1.modelInfo.modelID;
            SystemDialogViewModel.Model = (MODEL_ID)modelId;
            switch (modelId)
            {
                case (byte)MODEL_ID.GTW:
                    SystemDialogViewModel.UpdateMode = FirmwareUpdateViewModel.UPDATE_VIEW_MODE.TWS;
                    break;
                default:
                    SystemDialogViewModel.UpdateMode = FirmwareUpdateViewModel.UPDATE_VIEW_MODE.HEADSET;
                    break;
            }

            FirmwareUpdateButtonCallback = new Action<bool?, DialogCallbackParam, object>(OnFirmwareUpdateButtonClickCallback);
        }
        /// <summary>
        /// On confirm, HeadsetUpdate decides the next step. A false return means a side is not
        /// connected, so the disconnected dialog type is swapped in with its own callback.
        /// Otherwise, including the low-battery case where an error was already shown, the state
        /// resets to the default SoftwareUpdate dialog with no callback. Cancel or null resets the
        /// same way.
        /// </summary>
        private void OnFirmwareUpdateButtonClickCallback(bool? result, DialogCallbackParam callbackParam, object o)
        {
            if (result.HasValue && result.Value)
            {
                if (!HeadsetUpdate())
                {
                    FirmwareUpdateDialogType = typeof(FwUpdateTWSDisconnected);
                    FirmwareUpdateButtonCallback = new Action<bool?, DialogCallbackParam, object>(OnFwUpdateTWSDisconnectedCallback);
                }
                else
                {
                    FirmwareUpdateDialogType = typeof(SoftwareUpdate);
                    FirmwareUpdateButtonCallback = null;
                }
            }
            else
            {
                // Nothing to do here
                FirmwareUpdateDialogType = typeof(SoftwareUpdate);
                FirmwareUpdateButtonCallback = null;
            }
        }
        /// <summary>
        /// Any result from the disconnected notice resets to the default dialog type and disarms
        /// the callback, ending the flow.
        /// </summary>
        private void OnFwUpdateTWSDisconnectedCallback(bool? result, DialogCallbackParam callbackParam, object o)
        {
            FirmwareUpdateDialogType = typeof(SoftwareUpdate);
            FirmwareUpdateButtonCallback = null;
        }

        /// <summary>
        /// Reuses the same dialog slot for the completion notice; its callback restores the default
        /// dialog type afterwards.
        /// </summary>
        public void ShowUpdateCompleteDialog()
        {
            FirmwareUpdateDialogType = typeof(SoftwareUpdateCompleted);
            FirmwareUpdateButtonCallback = new Action<bool?, DialogCallbackParam, object>(OnFirmwareUpdatedCallback);
        }
        private void OnFirmwareUpdatedCallback(bool? result, DialogCallbackParam callbackParam, object o)
        {
            FirmwareUpdateDialogType = typeof(SoftwareUpdate);
            FirmwareUpdateButtonCallback = null;
        }

        // -------------
        // Setters

        public void SetPropertyAutoPowerOffSwitch(bool value)
        {
            // Switching on restores a real time, switching off writes 0. When the combo box is
            // visible, the chosen index picks the time; when it is hidden there is no choice, so
            // entry 1 of the table (15) is used. For example, switch on with the combo box hidden
            // and index 3 stores 15, not 60.
            autoPowerOffSwitch = value;
            if (value)
            {
                if (IsAutoPowerOffComboboxVisible)
                    headsetParam.part3.autoPowerOffSetting.autoPowerOffTime
                        = autoPowerOffTime[autoPowerOffSettingIndex];
                else
                    headsetParam.part3.autoPowerOffSetting.autoPowerOffTime
                     = autoPowerOffTime[1];   // 15 min
            }
            else
            {
                headsetParam.part3.autoPowerOffSetting.autoPowerOffTime = 0;
            }
            // The combo box is enabled only while the switch is on.
            AutoPowerOffSettingIsEnabled = value;
            RaisePropertyChanged("AutoPowerOffSwitch");
        }

        /// <summary>
        /// Throws if value is outside 0–4. Both the active time and lastSettingTime receive the
        /// same table entry, so index 2 writes 30 to both.
        /// </summary>
        public void SetPropertyAutoPowerOffSettingIndex(int value)
        {
            autoPowerOffSettingIndex = value;
            headsetParam.part3.autoPowerOffSetting.autoPowerOffTime = autoPowerOffTime[value];
            headsetParam.part3.autoPowerOffSetting.lastSettingTime = autoPowerOffTime[value];
            RaisePropertyChanged("AutoPowerOffSettingIndex");
        }

        public void SetPropertyBtSound(MODE_BT_SOUND value)
        {
            btSound = value;
            headsetParam.part3.btSoundQuality.btSoundQuality = (byte)value;
            RaisePropertyChanged("BtSound");
        }

        public void SetPropertyBtStartup(MODE_BT_STARTUP value)
        {
            btStartup = value;
            headsetParam.part3.btStartupMode.btStartupMode = (byte)value;
            RaisePropertyChanged("BtStartup");
        }

        public void SetPropertyVpLang(VP_LANG value)
        {
            vpLang = value;
            headsetParam.part3.vpLanguageSetting.vpLanguageSetting = (byte)value;
            RaisePropertyChanged("VpLang");
        }

        public void SetPropertyGaidanceSettting(bool value)
        {
            isGuidunceSettingChecked = value;
            headsetParam.part3.guidanceSetting.guidanceSetting = (byte)((value) ? 1 : 0);
            RaisePropertyChanged("IsGuidunceSettingChecked");
        }

        public HeadsetSettingsViewModel(MainViewModel viewModel, HeadsetParam param)
            : base(viewModel, param, true)
        {
            // Init
            autoPowerOffTime = new byte[] { 5, 15, 30, 60, 180 };
            // Registers this instance with the updater and publishes it through the static
            // Instance and CurrentHeadsetParam, replacing any earlier instance.
            Communication.FwUpdaterDownloader.Headset.HeadsetViewModel = this;
            CurrentHeadsetParam = param;
            Instance = this;
        }

        /// <summary>
        /// Returns false only when a side required by the model is not connected, which the caller
        /// turns into the disconnected dialog. A failed battery check shows its own error dialog
        /// and returns true, so the caller does not also show the disconnected dialog. The update
        /// is started only after both checks pass.
        /// </summary>
        public bool HeadsetUpdate()
        {
            bool ret;
            BATTERY_STATUS st_inq = (BATTERY_STATUS)headsetParam.part1.batteryInfo.batteryStatus;
            HeadsetParam.BatteryInfo batteryInfo = headsetParam.part1.batteryInfo;
            string msg = null;
            string rsc_name = null;

            switch ((MODEL_ID)headsetParam.part1.modelInfo.modelID)
            {
                case MODEL_ID.HDX_2959:
                case MODEL_ID.HDX_2960:
                case MODEL_ID.HDX_2961:
                case MODEL_ID.GH_M2:
                    // Passes when charging or at 50 or more. For example, 49 and not charging
                    // fails, while 49 and charging passes.
                    ret = (st_inq == BATTERY_STATUS.CHARGING) || (batteryInfo.remainingBattery >= 50);
                    msg = StringResources.STR_UPDATE_ERROR_BATTERY;
                    rsc_name = "STR_UPDATE_ERROR_BATTERY";
                    break;
                case MODEL_ID.GTW:
                    // Both sides must pass separately. For example, left charging at 20 passes,
                    // but right at 40 and not charging fails, so the whole check fails.
                    bool cond = (batteryInfo.batteryStatus == (byte)BATTERY_STATUS.CHARGING) || (batteryInfo.remainingBattery >= 50);
                    bool condRight = (batteryInfo.batteryStatusRight == (byte)BATTERY_STATUS.CHARGING) || (batteryInfo.remainingBatteryRight >= 50);
                    ret = cond && condRight;
                    msg = StringResources.STR_MSG_UPDATE_ERROR_LOW_BATTERY;
                    rsc_name = "STR_MSG_UPDATE_ERROR_LOW_BATTERY";
                    break;
                case MODEL_ID.GH_H2:
                    // This model ignores charging state and needs at least 51, so exactly 50
                    // fails.
                    ret = batteryInfo.remainingBattery >= 51;
                    msg = StringResources.STR_MSG_UPDATE_ERROR_LOW_BATTERY;
                    rsc_name = "STR_MSG_UPDATE_ERROR_LOW_BATTERY";
                    break;
                default:
                    ret = true;
                    break;
            }

            if (!ret)
            {
                ShowMessageDialog(new StandardMessageDialogMessageArgs(msg, rsc_name),
                              MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK);
                return true;
            }


            // GetParam returns the connection status entries that apply to the model; any entry
            // other than 1 counts as disconnected, and the update is not started.
            if (headsetParam._2GHzConnectStatus.GetParam((MODEL_ID)headsetParam.part1.modelInfo.modelID).Any(x => x != 1))
            {
                return false;
            }

            Logger.Current.MdrStatus(MdrStatusItem.fwUpdate, "execute");

            // Logging happens before the update is started, so the status entry is written even if
            // RunUpdate fails.
            Communication.FwUpdaterDownloader.Headset.RunUpdate();
            return true;
        }
    }
}
