/*
 * Carries the state of a firmware update screen: status and progress text, two notes, the
 * visibility of the second note, a numeric progress value, whether cancel is allowed, and which
 * device is targeted. Every setter goes through SetProperty so bindings update. All but the
 * progress value first write a log line. The class holds no update logic of its own; whoever
 * drives the update pushes these values in as it advances.
 */
using LOG = PCWidget.Utility.LogWrapper;

using PCWidget.Utility;
using System.Windows;
#pragma warning disable CS1591, CS1591
namespace PCWidget.ViewModel
{
    //-------------------------------------------------------------------------
    // Firmware Updateのビューモデル
    //-------------------------------------------------------------------------
    public class FirmwareUpdateViewModel : ViewModelBase
    {
        #region Types
        //-------------------------------------------------------------------------
        // Types
        //-------------------------------------------------------------------------
        public enum UPDATE_VIEW_MODE
        {
            /// <summary>
            /// HEADSET is 0 and the enum's default; MONITOR_MAIN is 1 and MONITOR_SUB is 2.
            /// </summary>
            HEADSET = 0,
            MONITOR_MAIN,
            MONITOR_SUB,
        }
        #endregion

        #region Fields
        //-------------------------------------------------------------------------
        // Fields
        //-------------------------------------------------------------------------
        private string _currentStatus = "";
        private string _currentProgress = "";
        private string _updateNote = "";
        private string _updateNote2 = "";
        /// <summary>
        /// Hidden, not Collapsed: the second note keeps its layout space while invisible, so
        /// revealing it does not shift the rest of the screen.
        /// </summary>
        Visibility _note2Visibility = Visibility.Hidden;

        /// <summary>
        /// Backs UpdatingProgressValue and starts at 0; its setter skips logging, so frequent
        /// progress changes add no log lines.
        /// </summary>
        private int _updateingProgressValue = 0;
        /// <summary>
        /// Cancel starts enabled and stays so until CancelButtonEnable is set false.
        /// </summary>
        private bool _cancelButtonEnable = true;
        private UPDATE_VIEW_MODE _updateMode = UPDATE_VIEW_MODE.HEADSET;
        #endregion

        #region Properties
        //-------------------------------------------------------------------------
        // Properties
        //-------------------------------------------------------------------------
        public string CurrentStatus
        {
            get { return _currentStatus; }
            set
            {
                // Logged before SetProperty, so the log records every assignment, including ones
                // equal to the current value.
                LOG.Info($"value={value}");

                SetProperty(ref _currentStatus, value);
            }
        }

        public string CurrentProgress
        {
            get { return _currentProgress; }
            set
            {
                LOG.Info($"value={value}");

                SetProperty(ref _currentProgress, value);
            }
        }

        public string UpdateNote
        {
            get { return _updateNote; }
            set
            {
                LOG.Info($"value={value}");

                SetProperty(ref _updateNote, value);
            }
        }

        public string UpdateNote2
        {
            get { return _updateNote2; }
            set
            {
                LOG.Info($"value={value}");

                SetProperty(ref _updateNote2, value);
            }
        }

        public Visibility UpdateNote2Visibility
        {
            get { return _note2Visibility; }
            set
            {
                LOG.Info($"value={value}");

                SetProperty(ref _note2Visibility, value);
            }
        }

        public int UpdatingProgressValue
        {
            get { return _updateingProgressValue; }
            set
            {
                // Nothing here clamps the value; it is passed through as given.
                SetProperty(ref _updateingProgressValue, value);
            }
        }
        
        public bool CancelButtonEnable
        {
            get { return _cancelButtonEnable; }
            set
            {
                LOG.Info($"value={value}");

                SetProperty(ref _cancelButtonEnable, value);
            }
        }
        #endregion

        #region Command
        //-------------------------------------------------------------------------
        // Command
        //-------------------------------------------------------------------------
        public Utility.RelayCommand UpdateCancelCommand { get; } = null;

        #endregion

        #region Internal
        //-------------------------------------------------------------------------
        // Internal
        //-------------------------------------------------------------------------
        public UPDATE_VIEW_MODE CurrentMode
        {
            // Logs without the value, unlike the other setters.
            get { return _updateMode; }
            set
            {
                LOG.Info();

                SetProperty(ref _updateMode, value);
            }
        }
        #endregion

        #region Constructor
        public FirmwareUpdateViewModel()
        {
            LOG.Info();
        }
        #endregion
    }
}
