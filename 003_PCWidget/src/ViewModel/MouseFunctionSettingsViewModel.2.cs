/*
 * Defines a change-notifying view model with a PropertyChanged event for bindings. Its
 * parameterless constructor does no setup, so a new instance starts with default state.
 */
using System.ComponentModel;
using System.Windows;
using PCWidget.Common;
using PCWidget.Communication;
using PCWidget.Device;
using PCWidget.Logic;
using PCWidget.Model;
using PCWidget.Utility;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// マウスの機能ページの ViewModel
    /// </summary>
    public class MouseFunctionSettingsViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public MouseFunctionSettingsViewModel()
        {
        }
    }
}
