/*
 * Firmware update view model contract that adds a dialog Type, a button command, a completion
 * dialog and a callback taking bool?, DialogCallbackParam and an object.
 */
using System;
using PCWidget.Utility;

namespace PCWidget.ViewModel
{
    public interface IFwUpdateViewModelBase : IUpdateViewModel
    {
        Action<bool?, DialogCallbackParam, object> FirmwareUpdateButtonCallback { get; set; }
        Type FirmwareUpdateDialogType { get; set; }
        RelayCommand FirmwareUpdateButtonCommand { get; }
        
        public void ShowUpdateCompleteDialog();
    }
}
