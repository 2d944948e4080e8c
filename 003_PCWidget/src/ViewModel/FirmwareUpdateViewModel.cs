/*
 * Backs the firmware update screen: bindable status, progress and note text, plus a cancel command
 * for headset, TWS headset, four monitor variants, mouse, dongle and keyboard. Setting CurrentMode
 * fills UpdateNote, UpdateNote2 and UpdateNote2Visibility for that device; the headset branch
 * reads the model ID from the HeadsetParam passed to the constructor. The cancel command follows
 * the same pattern for every device. It resets the matching FwUpdaterDownloader cancelEvent, asks
 * a Yes/No question, calls CancelUpdating only on a true answer, then sets the event again. Set
 * CurrentMode before the cancel command is used, since both the notes and the chosen downloader
 * depend on it.
 */
using PCWidget.Communication;
using PCWidget.Properties;
using PCWidget.View;
using PCWidget.Utility;
using System;
using PCWidget.Model;
using System.Windows;

namespace PCWidget.ViewModel
{
    public class FirmwareUpdateViewModel : ViewModelBase
    {
        /// <summary>
        /// Read only by the HEADSET branch of the CurrentMode setter, through
        /// part1.modelInfo.modelID.
        /// </summary>
        private HeadsetParam headsetParam { get; }

        /// <summary>
        /// Starts at the downloading text; no member here changes it after construction.
        /// </summary>
        private string currentStatus = StringResources.STR_FW_UPDATE_DOWNLOADING;
        public string CurrentStatus
        {
            get
            {
                return currentStatus;
            }
            set
            {
                SetProperty(ref currentStatus, value);
            }
        }

        private string currentProgress = StringResources.STR_FW_UPDATE_PROGRESS;
        public string CurrentProgress
        {
            get
            {
                return currentProgress;
            }
            set
            {
                SetProperty(ref currentProgress, value);
            }
        }

        private string updateNote = StringResources.STR_FW_UPDATE_NOTE;

        public string UpdateNote
        {
            get
            {
                return updateNote;
            }

            set
            {
                SetProperty(ref updateNote, value);
            }
        }

        /// <summary>
        /// Holds the unformatted template until CurrentMode formats it. Monitor modes never
        /// overwrite it; they hide it instead.
        /// </summary>
        private string updateNote2 = StringResources.STR_FW_UPDATE_NOTE_2;

        public string UpdateNote2
        {
            get
            {
                return updateNote2;
            }

            set
            {
                SetProperty(ref updateNote2, value);
            }
        }

        /// <summary>
        /// Stays collapsed until a non-monitor mode is set; monitor modes collapse it again.
        /// </summary>
        private Visibility updateNote2Visibility = Visibility.Collapsed;

        public Visibility UpdateNote2Visibility
        {
            get
            {
                return updateNote2Visibility;
            }

            set
            {
                SetProperty(ref updateNote2Visibility, value);
            }
        }

        /// <summary>
        /// Starts at 0; the setter neither clamps nor checks the value.
        /// </summary>
        private int updatingProgressValue = 0;
        public int UpdatingProgressValue
        {
            get
            {
                return updatingProgressValue;
            }

            set
            {
                SetProperty(ref updatingProgressValue, value);
            }
        }

        /// <summary>
        /// Starts true; nothing in this class changes it.
        /// </summary>
        private bool cancelButtonEnable = true;
        public bool CancelButtonEnable
        {
            get
            {
                return cancelButtonEnable;
            }

            set
            {
                SetProperty(ref cancelButtonEnable, value);
            }
        }

        private RelayCommand updateCancelCommand;
        public RelayCommand UpdateCancelCommand
        {
            get
            {
                // Created once on first read. TWS shares the headset downloader, both main modes
                // (UHD and FHD) use MonitorMain, and both sub modes use MonitorSub.
                return updateCancelCommand ?? (updateCancelCommand = new RelayCommand(_ =>
                {
                    switch (currentMode)
                    {
                        case UPDATE_VIEW_MODE.HEADSET:
                        case UPDATE_VIEW_MODE.TWS:
                            {
                                // cancelEvent is reset before the question and set again
                                // afterwards whatever the answer, so it is in the reset state only
                                // while the Yes/No dialog is open.
                                FwUpdaterDownloader.Headset.cancelEvent.Reset();
                                // Offers Yes and No with No as the default result.
                                // StandardDialogResult is read right after this call, so the code
                                // depends on the dialog having closed by then.
                                ShowMessageDialog(new StandardMessageDialogMessageArgs(StringResources.STR_UPDATE_CANCEL, "STR_UPDATE_CANCEL"), new object[]
                                   {
                                                MessageBoxButton.YesNo, MessageBoxImage.None, MessageBoxResult.No
                                   });

                                // Only an explicit true calls CancelUpdating; false or null just
                                // lets the event be set again.
                                if (StandardDialogResult == true)
                                {
                                    FwUpdaterDownloader.Headset.CancelUpdating();
                                }
                                FwUpdaterDownloader.Headset.cancelEvent.Set();
                            }
                            break;
                        case UPDATE_VIEW_MODE.MONITOR_UHD_MAIN:
                        case UPDATE_VIEW_MODE.MONITOR_UHD_SUB:
                        case UPDATE_VIEW_MODE.MONITOR_FHD_MAIN:
                        case UPDATE_VIEW_MODE.MONITOR_FHD_SUB:
                            {
                                // The two MAIN modes go to MonitorMain and the rest of this case
                                // group to MonitorSub; the same test picks the downloader for
                                // reset, cancel and set.
                                if(currentMode == UPDATE_VIEW_MODE.MONITOR_UHD_MAIN || currentMode == UPDATE_VIEW_MODE.MONITOR_FHD_MAIN)
                                {
                                    FwUpdaterDownloader.MonitorMain.cancelEvent.Reset();
                                }
                                else
                                {
                                    FwUpdaterDownloader.MonitorSub.cancelEvent.Reset();

                                }

                                ShowMessageDialog(new StandardMessageDialogMessageArgs(StringResources.STR_UPDATE_CANCEL, "STR_UPDATE_CANCEL"), new object[]
                                   {
                                                MessageBoxButton.YesNo, MessageBoxImage.None, MessageBoxResult.No
                                   });

                                if (StandardDialogResult == true)
                                {
                                    if (currentMode == UPDATE_VIEW_MODE.MONITOR_UHD_MAIN || currentMode == UPDATE_VIEW_MODE.MONITOR_FHD_MAIN)
                                    {
                                        FwUpdaterDownloader.MonitorMain.CancelUpdating();
                                    }
                                    else
                                    {
                                        FwUpdaterDownloader.MonitorSub.CancelUpdating();
                                    }
                                }

                                if (currentMode == UPDATE_VIEW_MODE.MONITOR_UHD_MAIN || currentMode == UPDATE_VIEW_MODE.MONITOR_FHD_MAIN)
                                {
                                    FwUpdaterDownloader.MonitorMain.cancelEvent.Set();
                                }
                                else
                                {
                                    FwUpdaterDownloader.MonitorSub.cancelEvent.Set();

                                }
                            }

                            break;
                        // Mouse, dongle and keyboard repeat the headset pattern, each against its
                        // own downloader.
                        case UPDATE_VIEW_MODE.MOUSE_MOUSE:
                            {
                                FwUpdaterDownloader.MouseMouse.cancelEvent.Reset();
                                ShowMessageDialog(new StandardMessageDialogMessageArgs(StringResources.STR_UPDATE_CANCEL, "STR_UPDATE_CANCEL"), new object[]
                                   {
                                                MessageBoxButton.YesNo, MessageBoxImage.None, MessageBoxResult.No
                                   });

                                if (StandardDialogResult == true)
                                {
                                    FwUpdaterDownloader.MouseMouse.CancelUpdating();
                                }
                                FwUpdaterDownloader.MouseMouse.cancelEvent.Set();
                            }


                            break;

                        case UPDATE_VIEW_MODE.MOUSE_DONGLE:
                            {
                                FwUpdaterDownloader.MouseDongle.cancelEvent.Reset();
                                ShowMessageDialog(new StandardMessageDialogMessageArgs(StringResources.STR_UPDATE_CANCEL, "STR_UPDATE_CANCEL"), new object[]
                                   {
                                                MessageBoxButton.YesNo, MessageBoxImage.None, MessageBoxResult.No
                                   }); 
                                if (StandardDialogResult == true)
                                {
                                    FwUpdaterDownloader.MouseDongle.CancelUpdating();
                                }
                                FwUpdaterDownloader.MouseDongle.cancelEvent.Set();
                            }
                            break;

                        case UPDATE_VIEW_MODE.KEYBOARD:
                            {
                                FwUpdaterDownloader.Keyboard.cancelEvent.Reset();
                                ShowMessageDialog(new StandardMessageDialogMessageArgs(StringResources.STR_UPDATE_CANCEL, "STR_UPDATE_CANCEL"), new object[]
                                   {
                                                MessageBoxButton.YesNo, MessageBoxImage.None, MessageBoxResult.No
                                   });

                                if (StandardDialogResult == true)
                                {
                                    FwUpdaterDownloader.Keyboard.CancelUpdating();
                                }
                                FwUpdaterDownloader.Keyboard.cancelEvent.Set();
                            }
                            break;
                    }
                }));
            }
        }

        /// <summary>
        /// The order of values differs from FirmwareUpdateNotCompletedViewModel.UPDATE_VIEW_MODE,
        /// where MOUSE_DONGLE comes before MOUSE_MOUSE, so values must be mapped between the two by
        /// name and not by numeric cast.
        /// </summary>
        public enum UPDATE_VIEW_MODE
        {
            HEADSET,
            TWS,
            MONITOR_UHD_MAIN,
            MONITOR_UHD_SUB,
            MONITOR_FHD_MAIN,
            MONITOR_FHD_SUB,
            MOUSE_MOUSE,
            MOUSE_DONGLE,
            KEYBOARD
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
                // There is no equality check here: every assignment recomputes the notes, even for
                // the same mode.
                currentMode = value;
                switch (currentMode)
                {
                    case UPDATE_VIEW_MODE.HEADSET:
                        {
                            // For HEADSET, UpdateNote goes back to the plain note and UpdateNote2
                            // gets a number per model, for example GH_M2 gives 5 and GTW gives 20.
                            // An unlisted model keeps the previous UpdateNote2 text but still
                            // makes it visible.
                            UpdateNote = StringResources.STR_FW_UPDATE_NOTE;
                            switch ((MODEL_ID)headsetParam.part1.modelInfo.modelID)
                            {
                                case MODEL_ID.HDX_2959:
                                case MODEL_ID.HDX_2960:
                                    {
                                        UpdateNote2 = string.Format(StringResources.STR_FW_UPDATE_NOTE_2, 30);
                                    }
                                    break;
                                case MODEL_ID.GH_M2:
                                    {
                                        UpdateNote2 = string.Format(StringResources.STR_FW_UPDATE_NOTE_2, 5);
                                    }
                                    break;
                                case MODEL_ID.GTW:
                                    {
                                        UpdateNote2 = string.Format(StringResources.STR_FW_UPDATE_NOTE_2, 20);
                                    }
                                    break;
                                case MODEL_ID.GH_H2:
                                    {
                                        UpdateNote2 = string.Format(StringResources.STR_FW_UPDATE_NOTE_2, 10);
                                    }
                                    break;
                            }
                            UpdateNote2Visibility = Visibility.Visible;
                        }
                        break;
                    case UPDATE_VIEW_MODE.TWS:
                        {
                            UpdateNote = StringResources.STR_FW_UPDATE_NOTE_TWS;
                            // TWS always uses 20 and does not read the model ID.
                            UpdateNote2 = String.Format(StringResources.STR_FW_UPDATE_NOTE_2, 20);
                            UpdateNote2Visibility = Visibility.Visible;
                        }
                        break;
                    case UPDATE_VIEW_MODE.MONITOR_UHD_MAIN:
                        {
                            // Monitor modes put all their text into UpdateNote and hide the second
                            // note. Each variant has its own resource and number: UHD main 20, UHD
                            // sub 10, FHD main 15, FHD sub 10.
                            UpdateNote = string.Format(StringResources.STR_M_UPDATE_MAIN_NOTE2, 20);
                            UpdateNote2Visibility = Visibility.Collapsed;
                        }
                        break;
                    case UPDATE_VIEW_MODE.MONITOR_UHD_SUB:
                        {
                            UpdateNote = string.Format(StringResources.STR_M_UPDATE_SUB_NOTE2, 10);
                            UpdateNote2Visibility = Visibility.Collapsed;
                        }
                        break;
                    case UPDATE_VIEW_MODE.MONITOR_FHD_MAIN:
                        {
                            UpdateNote = string.Format(StringResources.STR_M_UPDATE_F27M30_MAIN_NOTE2, 15);
                            UpdateNote2Visibility = Visibility.Collapsed;
                        }
                        break;
                    case UPDATE_VIEW_MODE.MONITOR_FHD_SUB:
                        {
                            UpdateNote = string.Format(StringResources.STR_M_UPDATE_F27M30_SUB_NOTE2, 10);
                            UpdateNote2Visibility = Visibility.Collapsed;
                        }
                        break;
                    case UPDATE_VIEW_MODE.MOUSE_MOUSE:
                        {
                            // Mouse and dongle differ only in UpdateNote; both format the second
                            // note with 2.
                            UpdateNote = StringResources.STR_FW_UPDATE_NOTE_MOUSE_MAIN;
                            UpdateNote2 = string.Format(StringResources.STR_FW_UPDATE_NOTE_2_MOUSE, 2);
                            UpdateNote2Visibility = Visibility.Visible;
                        }
                        break;
                    case UPDATE_VIEW_MODE.MOUSE_DONGLE:
                        {
                            UpdateNote = StringResources.STR_FW_UPDATE_NOTE_MOUSE_DONGLE;
                            UpdateNote2 = string.Format(StringResources.STR_FW_UPDATE_NOTE_2_MOUSE, 2);
                            UpdateNote2Visibility = Visibility.Visible;
                        }
                        break;
                    case UPDATE_VIEW_MODE.KEYBOARD:
                        {
                            // The keyboard uses its own pair of resources, with 2 in the second
                            // note.
                            UpdateNote = StringResources.STR_FW_UPDATE_NOTE_KEYBOARD;
                            UpdateNote2 = string.Format(StringResources.STR_FW_UPDATE_NOTE_2_KEYBOARD, 2);
                            UpdateNote2Visibility = Visibility.Visible;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// The HeadsetParam is stored as given and is dereferenced only when CurrentMode is set to
        /// HEADSET.
        /// </summary>
        public FirmwareUpdateViewModel(HeadsetParam headsetParam)
        {
            this.headsetParam = headsetParam;
        }
    }
}
