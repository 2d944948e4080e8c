/*
 * Holds what a view shows when a firmware update did not complete: a note text and whether the
 * headset or the monitor is the target. Both setters log before calling SetProperty. The owner
 * supplies a dialog type and a callback that takes the dialog's bool? result and
 * DialogCallbackParam.
 */
using LOG = PCWidget.Utility.LogWrapper;

using System;
using PCWidget.Utility;

namespace PCWidget.ViewModel
{
    public class FirmwareUpdateNotCompletedViewModel : ViewModelBase
    {
        public enum UPDATE_VIEW_MODE
        {
            /// <summary>
            /// HEADSET is 0, so it is also the enum's default value; MONITOR is 1.
            /// </summary>
            HEADSET = 0,
            MONITOR,
        }
        
        private UPDATE_VIEW_MODE _updateMode = UPDATE_VIEW_MODE.HEADSET;

        public System.Type FirmwareUpdateDialogType { get; set; }
        public Action<bool?, DialogCallbackParam> FirmwareUpdateButtonCallback { get; set; } = null;
        public Utility.RelayCommand FirmwareUpdeteButtonCommand { get; } = null;
        
        private string updateNotCompletedNote = "";
        public string UpdateNotCompletedNote
        {
            get { return updateNotCompletedNote; }
            set
            {
                LOG.Info($"value={value}");
                SetProperty(ref updateNotCompletedNote, value);
            }
        }

        public UPDATE_VIEW_MODE CurrentMode
        {
            get { return _updateMode; }
            set
            {
                LOG.Info();
                SetProperty(ref _updateMode, value);
            }
        }

        public FirmwareUpdateNotCompletedViewModel():base()
        {
            LOG.Info();
        }
    }
}
