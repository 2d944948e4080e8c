/*
 * Backs the mouse device settings screen with four profile-enable toggles, profile names, the
 * mouse and dongle firmware versions, and the firmware update controls. Each toggle mirrors one
 * bit of MouseParam.profileEnable.Bitmap. A GET_PROFILE_ENABLE packet copies the bits into the
 * toggle fields, and a user toggle writes its bit back, logs it and sends SET_PROFILE_ENABLE, but
 * the last enabled profile cannot be switched off. Firmware updates work through the
 * FirmwareUpdateDialogType and FirmwareUpdateButtonCallback properties: the command arms a
 * SoftwareUpdate dialog with a one-shot callback, and on confirmation MouseUpdate checks the
 * connection protocol and battery before starting the dongle or mouse updater.
 */
using PCWidget.Communication;
using PCWidget.Model;
using PCWidget.Utility;
using PCWidget.View;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// Registers itself with both firmware downloaders in the constructor, so it holds shared state
    /// with them beyond its own fields.
    /// </summary>
    public class MouseDeviceSettingsViewModel : MouseViewModelBase, IFwUpdateViewModelBase, IUpdateViewModel
    {
        private Action<bool?, DialogCallbackParam, object> firmwareUpdateButtonCallback;
        private Type firmwareUpdateDialogType;
        private COMMUNICATION_PROTOCOL dialogTarget;
        private RelayCommand firmwareUpdateButtonCommand;
        private bool isVisibleMouseUpdate;
        private bool isVisibleDongleUpdate;
        /// <summary>
        /// An empty array, so this view model names no profile properties to the base class.
        /// </summary>
        public override string[][] TargetProfileProperties { get; } = Array.Empty<string[]>();

        /// <summary>
        /// Each name is computed on every read, so it is null when Profiles has no entry for that
        /// profile or the entry has no name; callers raise PropertyChanged for all four names
        /// whenever the underlying data may have changed.
        /// </summary>
        public string Profile1Name => Profiles.FirstOrDefault(p => p.Profile == PROFILE.ONE)?.ProfileName?.ProfileName;
        public string Profile2Name => Profiles.FirstOrDefault(p => p.Profile == PROFILE.TWO)?.ProfileName?.ProfileName;
        public string Profile3Name => Profiles.FirstOrDefault(p => p.Profile == PROFILE.THREE)?.ProfileName?.ProfileName;
        public string Profile4Name => Profiles.FirstOrDefault(p => p.Profile == PROFILE.FOUR)?.ProfileName?.ProfileName;

        /// <summary>
        /// All four toggles start true and show as enabled until a GET_PROFILE_ENABLE packet
        /// reports the real bitmap.
        /// </summary>
        private bool profile1Enabled = true;
        public bool Profile1Enabled
        {
            get => profile1Enabled;
            // CallerMemberName passes "Profile1Enabled" into SetProfileEnabled, which uses that
            // name to pick the bitmap bit and the log item; the same pattern holds for the other
            // three setters.
            set => SetProfileEnabled(ref profile1Enabled, value);
        }

        private bool profile2Enabled = true;
        public bool Profile2Enabled
        {
            get => profile2Enabled;
            set => SetProfileEnabled(ref profile2Enabled, value);
        }

        private bool profile3Enabled = true;
        public bool Profile3Enabled
        {
            get => profile3Enabled;
            set => SetProfileEnabled(ref profile3Enabled, value);
        }

        private bool profile4Enabled = true;
        public bool Profile4Enabled
        {
            get => profile4Enabled;
            set => SetProfileEnabled(ref profile4Enabled, value);
        }
        public string MouseVersion => MouseCommunication.MouseVersion;
        public string DongleVersion => MouseCommunication.DongleVersion;
        public bool IsMouseVersionVisible => true;
        /// <summary>
        /// The mouse version is always shown, while the dongle version is shown only when the
        /// current protocol is MOUSE_DONGLE.
        /// </summary>
        public bool IsDongleVersionVisible => MouseCommunication.Protocol == COMMUNICATION_PROTOCOL.MOUSE_DONGLE;

        // Firmware update
        public Action<bool?, DialogCallbackParam, object> FirmwareUpdateButtonCallback
        {
            get => firmwareUpdateButtonCallback;
            set => SetProperty(ref firmwareUpdateButtonCallback, value);
        }
        public Type FirmwareUpdateDialogType
        {
            get => firmwareUpdateDialogType;
            set => SetProperty(ref firmwareUpdateDialogType, value);
        }

        public COMMUNICATION_PROTOCOL DialogTarget
        {
            get => dialogTarget;
            set => SetProperty(ref dialogTarget, value);
        }

        public RelayCommand FirmwareUpdateButtonCommand
        {
            // Created lazily on first read and reused after that. For a MOUSE_DONGLE or
            // MOUSE_MOUSE parameter it passes the device Pid to the matching downloader and sets
            // the update mode. Any other protocol value skips the switch but still becomes
            // DialogTarget, and a non-protocol parameter leaves DialogTarget as it was. The dialog
            // type and callback are assigned in every case.
            get => firmwareUpdateButtonCommand ??= new RelayCommand(p =>
            {
                if (p is COMMUNICATION_PROTOCOL target)
                {
                    switch (target)
                    {
                        case COMMUNICATION_PROTOCOL.MOUSE_DONGLE:
                            FwUpdaterDownloader.MouseDongle.SetMouseServiceID(MouseParam.Pid);
                            SystemDialogViewModel.UpdateMode = FirmwareUpdateViewModel.UPDATE_VIEW_MODE.MOUSE_DONGLE;
                            break;

                        case COMMUNICATION_PROTOCOL.MOUSE_MOUSE:
                            FwUpdaterDownloader.MouseMouse.SetMouseServiceID(MouseParam.Pid);
                            SystemDialogViewModel.UpdateMode = FirmwareUpdateViewModel.UPDATE_VIEW_MODE.MOUSE_MOUSE;
                            break;
                    }

                    DialogTarget = target;
                }

                FirmwareUpdateDialogType = typeof(SoftwareUpdate);
                FirmwareUpdateButtonCallback = OnFirmwareUpdateButtonClickCallback;
            });
        }

        /// <summary>
        /// Clears the callback first, so each armed dialog acts only once. Only a true result whose
        /// extra parameter is a protocol starts an update: MOUSE_DONGLE runs MouseUpdate(true) and
        /// MOUSE_MOUSE runs MouseUpdate(false). A false or null result changes nothing further.
        /// </summary>
        private void OnFirmwareUpdateButtonClickCallback(bool? result, DialogCallbackParam callbackParam, object exParam)
        {
            FirmwareUpdateDialogType = typeof(SoftwareUpdate);
            FirmwareUpdateButtonCallback = null;
            
            if (result.HasValue && result.Value && exParam is COMMUNICATION_PROTOCOL c)
            {
                switch (c)
                {
                    case COMMUNICATION_PROTOCOL.MOUSE_DONGLE:
                        Logger.Current.MouseStatus(MouseStatusItem.fwUpdateDongle, "execute");
                        MouseUpdate(true);
                        break;

                    case COMMUNICATION_PROTOCOL.MOUSE_MOUSE:
                        Logger.Current.MouseStatus(MouseStatusItem.fwUpdateMouse, "execute");
                        MouseUpdate(false);
                        break;
                }
            }
        }

        public bool IsVisibleMouseUpdate
        {
            get => isVisibleMouseUpdate;
            set => SetProperty(ref isVisibleMouseUpdate, value);
        }

        public bool IsVisibleDongleUpdate
        {
            get => isVisibleDongleUpdate;
            set => SetProperty(ref isVisibleDongleUpdate, value);
        }

        /// <summary>
        /// Both downloaders get a reference to this instance, and each new instance replaces the
        /// one they held before.
        /// </summary>
        public MouseDeviceSettingsViewModel(MainViewModel mainViewModel, MouseCommunication mouseCommunication) : base(mainViewModel, mouseCommunication)
        {
            FwUpdaterDownloader.MouseDongle.MouseViewModel = this;
            FwUpdaterDownloader.MouseMouse.MouseViewModel = this;
        }
        /// <summary>
        /// The base class handles the packet first; then only three commands refresh this view's
        /// state.
        /// </summary>
        protected override void SetValue(KeyboardMousePacket packet)
        {
            base.SetValue(packet);

            switch ((MOUSE_COMMAND)packet.CommandIndex)
            {
                case MOUSE_COMMAND.GET_PROFILE_ENABLE:
                    // Writes the backing fields directly instead of going through the setters, so
                    // reading the device state sends nothing back to it. For example, a bitmap
                    // holding only PROFILE1 and PROFILE3 gives true, false, true, false.
                    // Convert.ToBoolean is true for any nonzero masked value.
                    profile1Enabled = Convert.ToBoolean((MouseParam.profileEnable.Bitmap) & (PROFILE_ENABLE.PROFILE1));
                    RaisePropertyChanged(nameof(Profile1Enabled));

                    profile2Enabled = Convert.ToBoolean((MouseParam.profileEnable.Bitmap) & (PROFILE_ENABLE.PROFILE2));
                    RaisePropertyChanged(nameof(Profile2Enabled));

                    profile3Enabled = Convert.ToBoolean((MouseParam.profileEnable.Bitmap) & (PROFILE_ENABLE.PROFILE3));
                    RaisePropertyChanged(nameof(Profile3Enabled));

                    profile4Enabled = Convert.ToBoolean((MouseParam.profileEnable.Bitmap) & (PROFILE_ENABLE.PROFILE4));
                    RaisePropertyChanged(nameof(Profile4Enabled));
                    break;

                // The version getters read straight from MouseCommunication, so notifying is
                // enough to refresh them.
                case MOUSE_COMMAND.GET_DEVICE_INFOMATION:
                    RaisePropertyChanged(nameof(MouseVersion));
                    RaisePropertyChanged(nameof(DongleVersion));
                    RaisePropertyChanged(nameof(IsDongleVersionVisible));
                    RaisePropertyChanged(nameof(IsMouseVersionVisible));
                    break;

                case MOUSE_COMMAND.SET_PROFILE_NAME:
                    RaisePropertyChanged(nameof(Profile1Name));
                    RaisePropertyChanged(nameof(Profile2Name));
                    RaisePropertyChanged(nameof(Profile3Name));
                    RaisePropertyChanged(nameof(Profile4Name));
                    break;
            }
        }

        /// <summary>
        /// The profile name getters search Profiles, so they are re-announced once a profile read
        /// finishes.
        /// </summary>
        protected override void HidGetProfileCompleted(object sender, HidGetProfileCompletedArgs e)
        {
            base.HidGetProfileCompleted(sender, e);
            RaisePropertyChanged(nameof(Profile1Name));
            RaisePropertyChanged(nameof(Profile2Name));
            RaisePropertyChanged(nameof(Profile3Name));
            RaisePropertyChanged(nameof(Profile4Name));
        }

        /// <summary>
        /// Adding, removing or replacing profiles can change which entry each name getter finds.
        /// </summary>
        protected override void Profiles_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.Profiles_CollectionChanged(sender, e);
            RaisePropertyChanged(nameof(Profile1Name));
            RaisePropertyChanged(nameof(Profile2Name));
            RaisePropertyChanged(nameof(Profile3Name));
            RaisePropertyChanged(nameof(Profile4Name));
        }

        /// <summary>
        /// Returns true only when the toggle both passes the last-profile check and actually
        /// changes value. A caller name outside the four cases leaves the bitmap and tran
        /// untouched, so a change there is sent but not logged.
        /// </summary>
        private bool SetProfileEnabled(ref bool field, bool value, [CallerMemberName] string caller = null)
        {
            var result = true; // このプロパティが変更可能か
            MouseSettingItem? tran = null;
            switch (caller)
            {
                case nameof(Profile1Enabled):

                    // The other three values are read from the current properties at this moment
                    // and passed as a new list. The bitmap is updated in place through ref before
                    // SetProperty runs, even when the value is unchanged.
                    result = SetProfileEnabled(ref MouseParam.profileEnable.Bitmap, value, PROFILE_ENABLE.PROFILE1, new()
                    {
                        Profile2Enabled,
                        Profile3Enabled,
                        Profile4Enabled
                    });
                    tran = MouseSettingItem.profileUsedForDevSwith1;
                    break;

                case nameof(Profile2Enabled):
                    result = SetProfileEnabled(ref MouseParam.profileEnable.Bitmap, value, PROFILE_ENABLE.PROFILE2, new()
                    {
                        Profile1Enabled,
                        Profile3Enabled,
                        Profile4Enabled
                    });
                    tran = MouseSettingItem.profileUsedForDevSwith2;
                    break;

                case nameof(Profile3Enabled):
                    result = SetProfileEnabled(ref MouseParam.profileEnable.Bitmap, value, PROFILE_ENABLE.PROFILE3, new()
                    {
                        Profile1Enabled,
                        Profile2Enabled,
                        Profile4Enabled
                    });
                    tran = MouseSettingItem.profileUsedForDevSwith3;
                    break;

                case nameof(Profile4Enabled):
                    result = SetProfileEnabled(ref MouseParam.profileEnable.Bitmap, value, PROFILE_ENABLE.PROFILE4, new()
                    {
                        Profile1Enabled,
                        Profile2Enabled,
                        Profile3Enabled
                    });
                    tran = MouseSettingItem.profileUsedForDevSwith4;
                    break;
            }

            // Short-circuits when the change is refused: SetProperty is not called, so the field
            // keeps its old value and no PropertyChanged is raised.
            var isChanged = result && SetProperty(ref field, value, caller);
            if (isChanged)
            {
                if (tran.HasValue)
                {
                    // Logged after the bitmap has been updated, so the logged MouseParam already
                    // holds the new state.
                    Logger.Current.MouseSetting(Logger.TRIGGER_CHANGING, tran.Value, MouseParam);
                }

                // profileUsedForDevSwithのプロパティをMouseからDeviceにコピーする
                MouseCommunication.Send(MOUSE_COMMAND.SET_PROFILE_ENABLE);
            }

            // The update is sent only when the value actually changed, so setting a toggle to its
            // current value produces no traffic.
            return isChanged;


            // Setting the bit always succeeds. Clearing it succeeds unless all the other profiles
            // are off. Example: the bitmap holds PROFILE1|PROFILE2, and clearing PROFILE2 with
            // others [true, false, false] leaves PROFILE1 and returns true. With others [false,
            // false, false] the bitmap is left as it was and the function returns false.
            static bool SetProfileEnabled(ref PROFILE_ENABLE current, bool value, PROFILE_ENABLE targetProfileEnabled, List<bool> otherEnabled)
            {
                var result = true;
                if (value)
                {
                    current |= targetProfileEnabled;
                }
                else
                {
                    // 全部無効にしようとしている場合は変更前に戻す
                    if (otherEnabled.All(o => !o))
                    {
                        result = false;
                    }
                    else
                    {
                        current &= ~targetProfileEnabled;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// The parameter true stands for the dongle and false for the mouse. A null or non-bool
        /// parameter is ignored.
        /// </summary>
        public void UpdateDisable(object p = null)
        {
            if (p is bool b)
            {
                if (b)
                {
                    IsVisibleDongleUpdate = false;
                }
                else
                {
                    IsVisibleMouseUpdate = false;
                }
            }
        }

        /// <summary>
        /// Uses the same mapping as UpdateDisable, with true for the dongle and false for the
        /// mouse, but makes the update control visible.
        /// </summary>
        public void UpdateNewerAvailable(object p = null)
        {
            if (p is bool b)
            {
                if (b)
                {
                    IsVisibleDongleUpdate = true;
                }
                else
                {
                    IsVisibleMouseUpdate = true;
                }
            }
        }

        /// <summary>
        /// Switches the bound dialog to the completion view, with a callback that restores the
        /// default.
        /// </summary>
        public void ShowUpdateCompleteDialog()
        {
            FirmwareUpdateDialogType = typeof(SoftwareUpdateCompleted);
            FirmwareUpdateButtonCallback = OnFirmwareUpdatedCallback;
        }

        /// <summary>
        /// Runs whatever the dialog result is: it restores the default SoftwareUpdate dialog type
        /// and disarms the callback.
        /// </summary>
        private void OnFirmwareUpdatedCallback(bool? result, DialogCallbackParam callbackParam, object o)
        {
            FirmwareUpdateDialogType = typeof(SoftwareUpdate);
            FirmwareUpdateButtonCallback = null;
        }

        /// <summary>
        /// For the dongle, a MOUSE_DONGLE connection needs a nonzero battery byte, while
        /// MOUSE_DONGLE_BOOTLOADER starts the update without a battery check. For the mouse, either
        /// MOUSE_MOUSE or MOUSE_MOUSE_BOOTLOADER starts the update. Any other protocol only shows
        /// an error message.
        /// </summary>
        public void MouseUpdate(bool isDongle)
        {
            if (isDongle)
            {
                switch (MouseCommunication.Protocol)
                {
                    case COMMUNICATION_PROTOCOL.MOUSE_DONGLE:
                        // The value is cast to a byte, so only a value of 0 is rejected here; 1
                        // already passes.
                        if ((Byte)MouseParam.batteryInfo.Battery < 1)
                        {
                            ShowMessageDialog(new StandardMessageDialogMessageArgs(Properties.StringResources.STR_UPDATE_ERROR_MOUSE_LOW_BATTERY, nameof(Properties.StringResources.STR_UPDATE_ERROR_MOUSE_LOW_BATTERY)), MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK);
                        }
                        else
                        {
                            FwUpdaterDownloader.MouseDongle.RunUpdate();
                        }
                        break;

                    case COMMUNICATION_PROTOCOL.MOUSE_DONGLE_BOOTLOADER:
                        FwUpdaterDownloader.MouseDongle.RunUpdate();
                        break;

                    default:
                        ShowMessageDialog(new StandardMessageDialogMessageArgs(Properties.StringResources.STR_UPDATE_ERROR_CONNECTION, nameof(Properties.StringResources.STR_UPDATE_ERROR_CONNECTION)), MessageBoxButton.OK, MessageBoxImage.None);
                        break;
                }
            }
            else
            {
                switch (MouseCommunication.Protocol)
                {
                    case COMMUNICATION_PROTOCOL.MOUSE_MOUSE:
                    case COMMUNICATION_PROTOCOL.MOUSE_MOUSE_BOOTLOADER:
                        FwUpdaterDownloader.MouseMouse.RunUpdate();
                        break;

                    default:
                        ShowMessageDialog(new StandardMessageDialogMessageArgs(Properties.StringResources.STR_UPDATE_ERROR_MOUSE_NOT_WIRED, nameof(Properties.StringResources.STR_UPDATE_ERROR_MOUSE_NOT_WIRED)), MessageBoxButton.OK, MessageBoxImage.None);
                        break;
                }
            }
        }

        /// <summary>
        /// Reports every pair of values as equal, whatever the property or values are.
        /// </summary>
        protected override bool IsPropertyEqual(System.Reflection.PropertyInfo property, object propertyValue1, object propertyValue2) => true;
    }
}
