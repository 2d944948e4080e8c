/*
 * Drives the prompt shown when a device firmware update did not complete, offering to run it again
 * for a headset, the main or sub monitor firmware, the mouse dongle or mouse, or the keyboard.
 * Setting CurrentMode picks the note text and the target device. The button command then prepares
 * the main view model and SystemDialogViewModel for that device and hands out a dialog type plus a
 * callback. When that callback gets a true result it logs and starts the update: headset and mouse
 * go through the injected delegates, monitors and keyboard through FwUpdaterDownloader.
 * CurrentMode has to be set before the command runs, since every branch switches on it.
 */
using System;
using System.Windows;

using System.Runtime.InteropServices;
using System.Windows.Input;
using PCWidget.Utility;


using PCWidget.View;

using static PCWidget.Communication.FwUpdaterDownloader;
using PCWidget.Communication;
using PCWidget.Properties;
using PCWidget.Model;
using System.Drawing.Drawing2D;

namespace PCWidget.ViewModel
{
    public class FirmwareUpdateNotCompletedViewModel : ViewModelBase
    {
        /// <summary>
        /// Collaborators captured once by the constructor and read by the command and the callback;
        /// no member of this class assigns them again.
        /// </summary>
        private MainViewModel mainViewModel;
        /// <summary>
        /// Called only for a confirmed headset update; a false return selects the
        /// FwUpdateTWSDisconnected dialog type and its handler.
        /// </summary>
        private Func<bool> headsetUpdateCheck;
        /// <summary>
        /// Read by the HEADSET branches of the command and of the CurrentMode setter, cast to
        /// MODEL_ID to choose the TWS path and the number placed in the note.
        /// </summary>
        private HeadsetParam.ModelInfo modelInfo;
        /// <summary>
        /// Invoked with true for the dongle and false for the mouse, matching the flag the command
        /// passes to SetMouseServiceID for the same mode.
        /// </summary>
        private Action<bool> mouseUpdateCheck;
        private MouseCommunication mouseCommunication;

        /// <summary>
        /// Separate from FirmwareUpdateViewModel.UPDATE_VIEW_MODE; the command maps each value to
        /// that enum case by case rather than by number, and the monitor values are split further
        /// by monitor model.
        /// </summary>
        public enum UPDATE_VIEW_MODE
        {
            HEADSET,
            MONITOR_MAIN,
            MONITOR_SUB,
            MOUSE_DONGLE,
            MOUSE_MOUSE,
            KEYBOARD
        }

        /// <summary>
        /// Returns true whatever the mode or model.
        /// </summary>
        public bool IsVisibleUpdate
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Paired with FirmwareUpdateButtonCallback: the command and both handlers always assign
        /// the two together. Starts as SoftwareUpdate and is put back to it at the end of each
        /// handler.
        /// </summary>
        private Type firmwareUpdateDialogType = typeof(SoftwareUpdate);
        public Type FirmwareUpdateDialogType
        {
            get
            {
                return firmwareUpdateDialogType;
            }

            set
            {
                SetProperty(ref firmwareUpdateDialogType, value);
            }
        }

        /// <summary>
        /// Derived from currentMode alone; the CurrentMode setter raises a change for this property
        /// whenever the mode actually changes. Example: MONITOR_SUB yields DEVICE_TYPE.All, while
        /// HEADSET yields the RX and TX flags combined with bitwise OR.
        /// </summary>
        public DEVICE_TYPE FirmwareUpdateDialogTargetDevice
        {
            get
            {
                switch(currentMode)
                {
                    case UPDATE_VIEW_MODE.HEADSET:
                        return DEVICE_TYPE.HeadsetRX | DEVICE_TYPE.HeadsetTX;
                    case UPDATE_VIEW_MODE.MONITOR_MAIN:
                    case UPDATE_VIEW_MODE.MONITOR_SUB:
                        return DEVICE_TYPE.All;
                    case UPDATE_VIEW_MODE.MOUSE_DONGLE:
                    case UPDATE_VIEW_MODE.MOUSE_MOUSE:
                        return DEVICE_TYPE.Mouse;
                    case UPDATE_VIEW_MODE.KEYBOARD:
                        return DEVICE_TYPE.Keyboard;
                }
                // Reached only for a currentMode outside the six named members, such as a value
                // cast from an integer.
                return DEVICE_TYPE.None;
            }
        }

        /// <summary>
        /// Its signature matches the two private handlers below. It is null once a handler has run,
        /// until the command assigns it again.
        /// </summary>
        private Action<bool?, DialogCallbackParam, object> firmwareUpdateButtonCallback;
        public Action<bool?, DialogCallbackParam, object>  FirmwareUpdateButtonCallback
        {
            get
            {
                return firmwareUpdateButtonCallback;
            }

            set
            {
                SetProperty(ref firmwareUpdateButtonCallback, value);
            }
        }
        private RelayCommand firmwareUpdateButtonCommand;
        public RelayCommand FirmwareUpdateButtonCommand
        {
            get
            {
                // Created lazily on first read and cached, so every reader gets the same command
                // instance.
                return firmwareUpdateButtonCommand ?? (firmwareUpdateButtonCommand = new RelayCommand(_ =>
                {
                    switch (currentMode)
                    {
                        case UPDATE_VIEW_MODE.HEADSET:
                            {
                                // In every branch the service ID is set on the main view model
                                // before the mode is passed to SystemDialogViewModel.
                                mainViewModel.SetHeadsetServiceID();
                                MODEL_ID model = (MODEL_ID)modelInfo.modelID;
                                SystemDialogViewModel.Model = model;
                                // GTW goes to the TWS mode of the update screen; every other
                                // headset model, including unlisted ones, gets HEADSET.
                                if (model == MODEL_ID.GTW) //for TWS type
                                {
                                    SystemDialogViewModel.UpdateMode = FirmwareUpdateViewModel.UPDATE_VIEW_MODE.TWS;
                                }
                                else
                                {
                                    SystemDialogViewModel.UpdateMode = FirmwareUpdateViewModel.UPDATE_VIEW_MODE.HEADSET;
                                }
                            }
                            break;
                        case UPDATE_VIEW_MODE.MONITOR_MAIN:
                            {
                                mainViewModel.SetMonitorServiceID(true);
                                // Only SDM_U27M90 and SDM_F27M30 are handled; for any other model
                                // UpdateMode keeps whatever value it last held.
                                switch (mainViewModel.SelectedMonitorDevice.Model)
                                {
                                    case CAPABILITY_STRING_MODEL.SDM_U27M90:
                                        SystemDialogViewModel.UpdateMode = FirmwareUpdateViewModel.UPDATE_VIEW_MODE.MONITOR_UHD_MAIN; //2;
                                        break;
                                    case CAPABILITY_STRING_MODEL.SDM_F27M30:
                                        SystemDialogViewModel.UpdateMode = FirmwareUpdateViewModel.UPDATE_VIEW_MODE.MONITOR_FHD_MAIN; //4;
                                        break;
                                }                            
                            }
                            break;
                        case UPDATE_VIEW_MODE.MONITOR_SUB:
                            {
                                // Here false selects the sub firmware, the counterpart of the true
                                // passed for MONITOR_MAIN.
                                mainViewModel.SetMonitorServiceID(false);
                                switch (mainViewModel.SelectedMonitorDevice.Model)
                                {
                                    case CAPABILITY_STRING_MODEL.SDM_U27M90:
                                        SystemDialogViewModel.UpdateMode = FirmwareUpdateViewModel.UPDATE_VIEW_MODE.MONITOR_UHD_SUB; //3;
                                        break;
                                    case CAPABILITY_STRING_MODEL.SDM_F27M30:
                                        SystemDialogViewModel.UpdateMode = FirmwareUpdateViewModel.UPDATE_VIEW_MODE.MONITOR_FHD_SUB; // 5;
                                        break;
                                }
                            }
                            break;
                        case UPDATE_VIEW_MODE.MOUSE_DONGLE:
                            {
                                mainViewModel.SetMouseServiceID(true);
                                SystemDialogViewModel.UpdateMode = FirmwareUpdateViewModel.UPDATE_VIEW_MODE.MOUSE_DONGLE;
                            }
                            break;
                        case UPDATE_VIEW_MODE.MOUSE_MOUSE:
                            {
                                mainViewModel.SetMouseServiceID(false);
                                SystemDialogViewModel.UpdateMode = FirmwareUpdateViewModel.UPDATE_VIEW_MODE.MOUSE_MOUSE;
                            }
                            break;
                        case UPDATE_VIEW_MODE.KEYBOARD:
                            {
                                mainViewModel.SetKeyboardServiceID();
                                SystemDialogViewModel.UpdateMode = FirmwareUpdateViewModel.UPDATE_VIEW_MODE.KEYBOARD;
                            }
                            break;
                    }
                    // Assigned after the mode-specific setup, so by the time the dialog type and
                    // callback change, SystemDialogViewModel already holds the model and mode.
                    FirmwareUpdateDialogType = typeof(SoftwareUpdate);
                    FirmwareUpdateButtonCallback = OnFirmwareUpdateButtonClickCallback;
                }));
            }
        }

        /// <summary>
        /// Acts only when result is exactly true; false and null go straight to the reset at the
        /// end. Each branch logs an execute status first and then starts the action for its device.
        /// </summary>
        private void OnFirmwareUpdateButtonClickCallback(bool? result, DialogCallbackParam callbackParam, object o)
        {
            if (result == true)
            {
                switch (currentMode)
                {
                    case UPDATE_VIEW_MODE.HEADSET:
                        {
                            Logger.Current.MdrStatus(MdrStatusItem.fwUpdate, "execute");

                            // No RunUpdate is called for the headset here; headsetUpdateCheck is
                            // the only action, and a false return swaps in the TWS-disconnected
                            // dialog type and handler.
                            if (headsetUpdateCheck.Invoke() == false)
                            {
                                FirmwareUpdateDialogType = typeof(FwUpdateTWSDisconnected);
                                FirmwareUpdateButtonCallback = OnFwUpdateTWSDisconnectedCallback;
                            }                                                        
                        }
                            break;
                        case UPDATE_VIEW_MODE.MONITOR_MAIN:
                            {
                                Logger.Current.MonitorStatus("softwareUpGrade", "execute", mainViewModel.SelectedMonitorDevice.ServiceInfo);
                                // Main and sub monitor use separate FwUpdaterDownloader instances
                                // but write the same log entry.
                                FwUpdaterDownloader.MonitorMain.RunUpdate();
                            }
                            break;
                        case UPDATE_VIEW_MODE.MONITOR_SUB:
                            {
                                Logger.Current.MonitorStatus("softwareUpGrade", "execute", mainViewModel.SelectedMonitorDevice.ServiceInfo);
                                FwUpdaterDownloader.MonitorSub.RunUpdate();
                            }
                            break;
                        case UPDATE_VIEW_MODE.MOUSE_DONGLE:
                            {
                                Logger.Current.MouseStatus(MouseStatusItem.fwUpdateDongle, "execute");
                                // Both mouse modes go through mouseUpdateCheck instead of
                                // FwUpdaterDownloader; true stands for the dongle.
                                mouseUpdateCheck.Invoke(true);
                            }
                            break;
                        case UPDATE_VIEW_MODE.MOUSE_MOUSE:
                            {
                                Logger.Current.MouseStatus(MouseStatusItem.fwUpdateMouse, "execute");
                                mouseUpdateCheck.Invoke(false);
                            }
                            break;
                        case UPDATE_VIEW_MODE.KEYBOARD:
                            {
                                Logger.Current.KeyboardStatus(KeyboardStatusItem.fwUpdate, "execute");
                                FwUpdaterDownloader.Keyboard.RunUpdate();
                            }
                            break;
                }                
            }

            // Runs after the switch for every result, restoring the SoftwareUpdate type and
            // clearing the callback.
            FirmwareUpdateDialogType = typeof(SoftwareUpdate);
            FirmwareUpdateButtonCallback = null;
        }

        /// <summary>
        /// Ignores all its arguments; it only restores the default dialog type and clears the
        /// callback.
        /// </summary>
        private void OnFwUpdateTWSDisconnectedCallback(bool? result, DialogCallbackParam callbackParam, object o)
        {
            FirmwareUpdateDialogType = typeof(SoftwareUpdate);
            FirmwareUpdateButtonCallback = null;
        }

        /// <summary>
        /// Holds the unformatted resource text until the CurrentMode setter replaces it with a
        /// formatted version.
        /// </summary>
        private string updateNotCompletedNote = StringResources.STR_FIRMWARE_UPDATE_NOTE_NOT_COMPLETED;
        public string UpdateNotCompletedNote
        {
            get
            {
                return updateNotCompletedNote;
            }

            set
            {
                SetProperty(ref updateNotCompletedNote, value);
            }
        }

        private UPDATE_VIEW_MODE currentMode;
        public UPDATE_VIEW_MODE CurrentMode
        {
            get
            {
                return currentMode;
            }
            set
            {        
                // The equality guard limits only the change notification; the note below is
                // recomputed on every set, even when the mode is unchanged.
                if (currentMode != value)
                {
                    currentMode = value;
                    RaisePropertyChanged(nameof(FirmwareUpdateDialogTargetDevice));
                }

                switch (currentMode)
                {
                    case UPDATE_VIEW_MODE.HEADSET:
                        {
                            // Each listed headset model puts its own number into the format
                            // placeholder, for example HDX_2959 gives 30 and GH_H2 gives 10. An
                            // unlisted model leaves the previous note in place.
                            MODEL_ID model = (MODEL_ID)modelInfo.modelID;
                            switch (model)
                            {
                                case MODEL_ID.HDX_2959:
                                case MODEL_ID.HDX_2960:
                                    {
                                        UpdateNotCompletedNote = string.Format(StringResources.STR_FIRMWARE_UPDATE_NOTE_NOT_COMPLETED, 30);
                                    }
                                    break;
                                case MODEL_ID.GH_M2:
                                    {
                                        UpdateNotCompletedNote = string.Format(StringResources.STR_FIRMWARE_UPDATE_NOTE_NOT_COMPLETED, 5);
                                    }
                                    break;
                                case MODEL_ID.GTW:
                                    {
                                        UpdateNotCompletedNote = string.Format(StringResources.STR_FIRMWARE_UPDATE_NOTE_NOT_COMPLETED, 20);
                                    }
                                    break;
                                case MODEL_ID.GH_H2:
                                    {
                                        UpdateNotCompletedNote = string.Format(StringResources.STR_FIRMWARE_UPDATE_NOTE_NOT_COMPLETED, 10);
                                    }
                                    break;
                            }
                        }
                        break;
                    case UPDATE_VIEW_MODE.MONITOR_MAIN:
                    case UPDATE_VIEW_MODE.MONITOR_SUB:
                        {
                            // The monitor text takes no argument and is the same for main and sub.
                            UpdateNotCompletedNote = StringResources.STR_M_FIRMWARE_UPDATE_NOTE_NOT_COMPLETED;
                        }
                        break;
                    case UPDATE_VIEW_MODE.MOUSE_DONGLE:
                    case UPDATE_VIEW_MODE.MOUSE_MOUSE:
                        {
                            // Mouse and keyboard each use their own resource string, both
                            // formatted with 2.
                            UpdateNotCompletedNote = string.Format(StringResources.STR_FIRMWARE_UPDATE_NOTE_NOT_COMPLETED_MOUSE, 2);
                        }
                        break;
                    case UPDATE_VIEW_MODE.KEYBOARD:
                        {
                            UpdateNotCompletedNote = string.Format(StringResources.STR_FIRMWARE_UPDATE_NOTE_NOT_COMPLETED_KEYBOARD, 2);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Stores the dependencies without checks; a null delegate fails only when the command or
        /// callback reaches the branch that invokes it.
        /// </summary>
        public FirmwareUpdateNotCompletedViewModel(MainViewModel mainViewModel, Func<bool> headsetUpdateCheck, HeadsetParam.ModelInfo modelInfo, Action<bool> mouseUpdateCheck, MouseCommunication mouseCommunication)
        {
            this.mainViewModel = mainViewModel;
            this.headsetUpdateCheck = headsetUpdateCheck;
            this.modelInfo = modelInfo;
            this.mouseUpdateCheck = mouseUpdateCheck;
            this.mouseCommunication = mouseCommunication;
        }
    }
}
