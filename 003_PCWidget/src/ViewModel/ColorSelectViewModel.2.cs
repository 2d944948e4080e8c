/*
 * Makes the colour selection view model a change-notifying object by declaring the PropertyChanged
 * event that data bindings can subscribe to.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using PCWidget.Utility;
using PCWidget.Model;
using PCWidget.View;
using PCWidget.Logic;
using PCWidget.Device;
using PCWidget.Properties;
using Microsoft.Win32;

namespace PCWidget.ViewModel
{
    public class ColorSelectViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
