/*
 * Backs the keyboard device settings page: the firmware version, five game-mode switches and two
 * dialog flows. The switches write straight into KeyboardParam.gameModeFunctionEnableDisable and
 * send SET_GAME_MODE_FUNCTION_ENABLE_DISABLE for the current profile. Each dialog flow is driven
 * by a dialog-type property and a callback property: a command sets them, and the dialog result
 * comes back through the callback, which either picks the next dialog type or resets to the first
 * one. Device packets handled in SetValue and profile changes only raise PropertyChanged, because
 * the getters already read the shared KeyboardParam.
 */
using System;
using System.Reflection;
using System.Windows;
using PCWidget.Communication;
using static PCWidget.Communication.FwUpdaterDownloader;
using PCWidget.Model;
using PCWidget.Utility;
using PCWidget.View;

namespace PCWidget.ViewModel
{
    public class KeyboardDeviceSettingsViewModel : KeyboardViewModelBase, IFwUpdateViewModel
    {
        /// <summary>
        /// No profile properties are listed for this page. The switches below send their values to
        /// the device as soon as they change.
        /// </summary>
        public override string[][] TargetProfileProperties => Array.Empty<string[]>();

        public bool GameMode
        {
            get => KeyboardParam.gameModeFunctionEnableDisable.gameMode;
            set
            {
                // The log entry and the send happen only when SetProperty reports a change through
                // the ref into KeyboardParam. All five switches send the same command for the
                // current profile.
                if (SetProperty(ref KeyboardParam.gameModeFunctionEnableDisable.gameMode, value))
                {
                    Logger.Current.KeyboardSetting(Logger.TRIGGER_CHANGING, KeyboardSettingItem.disableSpecificKey, KeyboardParam, KeyboardCommunication.CurrentProfile);
                    KeyboardCommunication.Send(KEYBOARD_COMMAND.SET_GAME_MODE_FUNCTION_ENABLE_DISABLE, KeyboardCommunication.CurrentProfile);
                }
            }
        }

        public bool PerformanceMode
        {
            get => KeyboardParam.gameModeFunctionEnableDisable.professionalMode;
            set
            {
                // Also changed from the device side: SetValue raises this property after
                // NOTIFY_PROFESSIONAL_MODE_CHANGED.
                if (SetProperty(ref KeyboardParam.gameModeFunctionEnableDisable.professionalMode, value))
                {
                    Logger.Current.KeyboardSetting(Logger.TRIGGER_CHANGING, KeyboardSettingItem.ultraLowLatencyMode, KeyboardParam, KeyboardCommunication.CurrentProfile);
                    KeyboardCommunication.Send(KEYBOARD_COMMAND.SET_GAME_MODE_FUNCTION_ENABLE_DISABLE, KeyboardCommunication.CurrentProfile);
                }
            }
        }

        public bool DisabledAltTab
        {
            get => KeyboardParam.gameModeFunctionEnableDisable.disableAlt_TabKey;
            set
            {
                if (SetProperty(ref KeyboardParam.gameModeFunctionEnableDisable.disableAlt_TabKey, value))
                {
                    Logger.Current.KeyboardSetting(Logger.TRIGGER_CHANGING, KeyboardSettingItem.disableAltTab, KeyboardParam, KeyboardCommunication.CurrentProfile);
                    KeyboardCommunication.Send(KEYBOARD_COMMAND.SET_GAME_MODE_FUNCTION_ENABLE_DISABLE, KeyboardCommunication.CurrentProfile);
                }
            }
        }

        public bool DisabledAltF4
        {
            get => KeyboardParam.gameModeFunctionEnableDisable.disableAlt_F4Key;
            set
            {
                if (SetProperty(ref KeyboardParam.gameModeFunctionEnableDisable.disableAlt_F4Key, value))
                {
                    Logger.Current.KeyboardSetting(Logger.TRIGGER_CHANGING, KeyboardSettingItem.disableAltF4, KeyboardParam, KeyboardCommunication.CurrentProfile);
                    KeyboardCommunication.Send(KEYBOARD_COMMAND.SET_GAME_MODE_FUNCTION_ENABLE_DISABLE, KeyboardCommunication.CurrentProfile);
                }
            }
        }

        public bool DisabledWin
        {
            get => KeyboardParam.gameModeFunctionEnableDisable.disableWinKey;
            set
            {
                if (SetProperty(ref KeyboardParam.gameModeFunctionEnableDisable.disableWinKey, value))
                {
                    Logger.Current.KeyboardSetting(Logger.TRIGGER_CHANGING, KeyboardSettingItem.disableWindowsKey, KeyboardParam, KeyboardCommunication.CurrentProfile);
                    KeyboardCommunication.Send(KEYBOARD_COMMAND.SET_GAME_MODE_FUNCTION_ENABLE_DISABLE, KeyboardCommunication.CurrentProfile);
                }
            }
        }

        /// <summary>
        /// Read from the communication object. SetValue raises its change after
        /// GET_DEVICE_INFORMATION.
        /// </summary>
        public string Version => KeyboardCommunication.Version;

        /// <summary>
        /// Page the next calibration dialog shows. OnCalibrationButtonCallback moves it through
        /// Start, Step1 and Step2.
        /// </summary>
        public Type CalibrationDialogType
        {
            get => calibrationDialogType;
            set => SetProperty(ref calibrationDialogType, value);
        }
        private Type calibrationDialogType = typeof(KeyboardCalibrationStart);

        /// <summary>
        /// Set to OnCalibrationButtonCallback to request a calibration dialog and cleared when its
        /// result arrives. The arguments are the dialog result, how the dialog was closed, and an
        /// extra value.
        /// </summary>
        public Action<bool?, DialogCallbackParam, object> CalibrationButtonCallback
        {
            get => calibrationButtonCallback;
            set => SetProperty(ref calibrationButtonCallback, value);
        }
        private Action<bool?, DialogCallbackParam, object> calibrationButtonCallback = null;

        /// <summary>
        /// Created once on first read and cached. Pressing it only assigns the callback, using the
        /// CalibrationDialogType left by the previous flow.
        /// </summary>
        public RelayCommand CalibrationCommand => calibrationCommand 
                                               ?? (calibrationCommand = new RelayCommand(_ =>
        {
            CalibrationButtonCallback = OnCalibrationButtonCallback;
        }));
        RelayCommand calibrationCommand = null;

        /// <summary>
        /// Next on Start gives Step1, and Next on Step1 gives Step2. Next on Step2 returns to Start
        /// without a new callback, which ends the chain. Any other close, such as Cancel or OK,
        /// resets to Start at once. Clearing the callback first makes the reassignment of the same
        /// method a real change.
        /// </summary>
        private void OnCalibrationButtonCallback(bool? result, DialogCallbackParam callbackParam, object o)
        {
            CalibrationButtonCallback = null;

            if (callbackParam != DialogCallbackParam.Next)
            {
                CalibrationDialogType = typeof(KeyboardCalibrationStart);
            }
            else
            {
                if (CalibrationDialogType == typeof(KeyboardCalibrationStart))
                {
                    CalibrationDialogType = typeof(KeyboardCalibrationStep1);
                    CalibrationButtonCallback = OnCalibrationButtonCallback;
                }
                else
                if (CalibrationDialogType == typeof(KeyboardCalibrationStep1))
                {
                    CalibrationDialogType = typeof(KeyboardCalibrationStep2);
                    CalibrationButtonCallback = OnCalibrationButtonCallback;
                }
                else
                {
                    CalibrationDialogType = typeof(KeyboardCalibrationStart);
                }
            }
        }

        private Visibility updateNoteBeforeUserControlVisibility = Visibility.Hidden;

        public KeyboardDeviceSettingsViewModel(MainViewModel mainViewModel, KeyboardCommunication communication)
            : base(mainViewModel, communication)
        {
            // Registers this instance with the keyboard firmware updater when it is constructed.
            FwUpdaterDownloader.Keyboard.KeyboardViewModel = this;
        }

        /// <summary>
        /// 通信パケットを機器設定のプロパティに反映する
        /// </summary>
        /// <param name="packet"></param>
        protected override void SetValue(KeyboardMousePacket packet)
        {
            // Base handling runs first. Afterwards, the two commands whose data back Version and
            // PerformanceMode raise change notifications so bound views re-read them.
            base.SetValue(packet);
            switch ((KEYBOARD_COMMAND)packet.CommandIndex)
            {
                case KEYBOARD_COMMAND.GET_DEVICE_INFORMATION:
                    RaisePropertyChanged("Version");
                    break;
                case KEYBOARD_COMMAND.NOTIFY_PROFESSIONAL_MODE_CHANGED:
                    RaisePropertyChanged("PerformanceMode");
                    break;
            }
        }

        protected override void OnCurrentProfileChanged()
        {
            // The five switch getters read KeyboardParam directly, so after a profile change they
            // only need to be announced again.
            base.OnCurrentProfileChanged();
            RaisePropertyChanged("GameMode");
            RaisePropertyChanged("PerformanceMode");
            RaisePropertyChanged("DisabledAltTab");
            RaisePropertyChanged("DisabledAltF4");
            RaisePropertyChanged("DisabledWin");
        }

        public Visibility UpdateNoteBeforeUserControlVisibility
        {
            get => updateNoteBeforeUserControlVisibility;
            set => SetProperty(ref updateNoteBeforeUserControlVisibility, value);
        }

        public Type FirmwareUpdateDialogType
        {
            get => firmwareUpdateDialogType;
            set => SetProperty(ref firmwareUpdateDialogType, value);
        }
        private Type firmwareUpdateDialogType = typeof(SoftwareUpdate);

        public Action<bool?, DialogCallbackParam, object> FirmwareUpdateButtonCallback
        {
            get => firmwareUpdateButtonCallback;
            set => SetProperty(ref firmwareUpdateButtonCallback, value);
        }
        private Action<bool?, DialogCallbackParam, object> firmwareUpdateButtonCallback = null;

        /// <summary>
        /// Cached on first read. The product ID goes to the updater before the dialog is requested,
        /// and SystemDialogViewModel is put in keyboard update mode.
        /// </summary>
        public RelayCommand FirmwareUpdateButtonCommand => firmwareUpdateButtonCommand
                                                        ?? (firmwareUpdateButtonCommand = new RelayCommand(_ =>
        {
            // キーボードのサービスへProductIDを送信
            FwUpdaterDownloader.Keyboard.SetKeyboardServiceID(KeyboardParam.Pid);

            SystemDialogViewModel.UpdateMode = FirmwareUpdateViewModel.UPDATE_VIEW_MODE.KEYBOARD;
            FirmwareUpdateDialogType = typeof(SoftwareUpdate);
            FirmwareUpdateButtonCallback = OnFirmwareUpdateButtonClickCallback;
        }));
        RelayCommand firmwareUpdateButtonCommand = null;

        /// <summary>
        /// Callback when Firmware Update button is clicked
        /// </summary>
        /// <param name="result"></param>
        /// <param name="callbackParam"></param>
        /// <param name="arg3"></param>
        private void OnFirmwareUpdateButtonClickCallback(bool? result, DialogCallbackParam callbackParam, object arg3)
        {
            // Only an explicit true result logs and runs the update; false or null just closes. In
            // either case the dialog type and callback return to their idle state.
            if (result != null && result.Value)
            {
                Logger.Current.KeyboardStatus(KeyboardStatusItem.fwUpdate, "execute");
                FwUpdaterDownloader.Keyboard.RunUpdate();
            }

            FirmwareUpdateDialogType = typeof(SoftwareUpdate);
            FirmwareUpdateButtonCallback = null;
        }

        /// <summary>
        /// Set by UpdateNewerAvailable and cleared by UpdateDisable, which are IFwUpdateViewModel
        /// members.
        /// </summary>
        public bool IsVisibleUpdate
        {
            get => isVisibleUpdate;
            set => SetProperty(ref isVisibleUpdate, value);
        }
        private bool isVisibleUpdate = false;

        public void UpdateDisable(object p = null)
        {
            IsVisibleUpdate = false;
        }

        public void UpdateNewerAvailable(object p = null)
        {
            IsVisibleUpdate = true;
        }

        public void ShowUpdateCompleteDialog()
        {
            // Reuses the firmware dialog slot to show the completion page. Its callback resets the
            // slot to SoftwareUpdate whatever the result.
            FirmwareUpdateDialogType = typeof(SoftwareUpdateCompleted);
            FirmwareUpdateButtonCallback = OnFirmwareUpdatedCallback;
        }

        private void OnFirmwareUpdatedCallback(bool? result, DialogCallbackParam callbackParam, object o)
        {
            FirmwareUpdateDialogType = typeof(SoftwareUpdate);
            FirmwareUpdateButtonCallback = null;
        }

        protected override bool IsPropertyEqual(PropertyInfo property, object propertyValue1, object propertyValue2)
        {
            // Every pair is reported equal, whatever the values.
            return true;
        }
    }
}
