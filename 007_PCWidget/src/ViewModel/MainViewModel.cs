/*
 * Exposes the main window's state to WPF bindings, forwarding most properties to fields of a model
 * object through SetProperty. The device and headset tab lists are observable collections, and the
 * caption, device tab and activation commands are get-only properties. Public methods cover
 * sending HCI events, reading and changing monitor settings by monitor collection index, disabling
 * and enabling the UI around tasks, checking the headset firmware version, window activation and
 * the monitor UART link state.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using PCWidget.Communication;
using PCWidget.Property;
using PCWidget.Utility;
using PCWidget.View;
using PCWidget.Model;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Windows.Media.Imaging;
using System.Windows.Forms;

namespace PCWidget.ViewModel
{
    public partial class MainViewModel : ViewModelBase
    {
        /// <summary>
        /// Public field, not a property, so assigning it calls no SetProperty and raises no change
        /// notification for bound views.
        /// </summary>
        public int selectedMonitorIndex;

        #region Properties

        /// <summary>
        /// The caption-button commands are get-only, so they can be assigned only in the
        /// constructor or an initializer and cannot be replaced afterwards.
        /// </summary>
        public RelayCommand MinimizeWindowCommand { get; }
        public RelayCommand MaximizeWindowCommand { get; }
        public RelayCommand RestoreWindowCommand { get; }
        public RelayCommand CloseWindowCommand { get; }

        /// <summary>
        /// Created inline, so the collection exists before the constructor body runs and the
        /// instance is never replaced. Bound lists follow items being added and removed rather than
        /// a new collection.
        /// </summary>
        public ObservableCollection<DeviceTabItem> DeviceTabItems { get; } = new ObservableCollection<DeviceTabItem>();
        public ObservableCollection<HeadsetTabItem> HeadsetTabItems { get; } = new ObservableCollection<HeadsetTabItem>();
        public Thickness CaptionPanelMargin { get; }
        public Thickness CaptionButtonPadding { get; }

        public Visibility HeadsetMenuVisibility
        {
            get => Model.HeadsetMenuVisibility;
            // Passes the model's field by reference, so the value is stored in the model object
            // and this view model keeps no copy of it. The other model-backed properties below
            // work the same way.
            set => SetProperty(ref Model.HeadsetMenuVisibility, value);
        }

        public Visibility MonitorMenuVisibility
        {
            get => Model.MonitorMenuVisibility;
            set => SetProperty(ref Model.MonitorMenuVisibility, value);
        }

        public bool WindowIsEnabled
        {
            get => Model.WindowIsEnabled;
            set => SetProperty(ref Model.WindowIsEnabled, value);
        }

        public bool DeviceTabItemsIsEnabled
        {
            get => Model.DeviceTabItemsIsEnabled;
            set => SetProperty(ref Model.DeviceTabItemsIsEnabled, value);
        }

        public int SelectedDeviceIndex 
        {
            get => Model.SelectedDeviceIndex;
            set => SetProperty(ref Model.SelectedDeviceIndex, value);
        }

        public int SelectedMenuIndex
        {
            get => Model.SelectedMenuIndex;
            set => SetProperty(ref Model.SelectedMenuIndex, value);
        }

        public UIElement CurrentPage
        {
            get => Model.CurrentPage;
            set => SetProperty(ref Model.CurrentPage, value);
        }

        /// <summary>
        /// Bindings must use this property's own name. It wraps the model's RemainingBatteryBitmap
        /// field.
        /// </summary>
        public BitmapSource RemaingBatterySource 
        {
            get => Model.RemainingBatteryBitmap;
            set => SetProperty(ref Model.RemainingBatteryBitmap, value);
        }

        /// <summary>
        /// Getter only, so the view cannot write it and no SetProperty call here raises a
        /// notification for it.
        /// </summary>
        public BitmapSource MicMuteSource { get => Model.MicMuteBitmap; }

        public BitmapSource BluetoothStatusSource 
        {
            get => Model.BluetoothStatusBitmap;
            set => SetProperty(ref Model.BluetoothStatusBitmap, value);
        }

        public string BluetoothStatusText 
        {
            get => Model.BluetoothStatusText;
            set => SetProperty(ref Model.BluetoothStatusText, value);
        }

        public bool DemoMode 
        {
            get => Model.DemoMode;
            set => SetProperty(ref Model.DemoMode, value);
        }

        public string MonitorInputSource
        {
            get => Model.MonitorInputSource;
            set => SetProperty(ref Model.MonitorInputSource, value);
        }
        #endregion Properties

        #region DelegateCommand

        /// <summary>
        /// Gets the DeviceTabListBoxClickedCommand.
        /// </summary>
        public RelayCommand DeviceTabListBoxClickedCommand { get; }
        public RelayCommand ActivatedCommand { get; }

    #endregion DelegateCommand

        /// <summary>
        /// Receives a headset model string, a flag named for handling all monitors and the Windows
        /// Forms NotifyIcon, the tray icon.
        /// </summary>
        public MainViewModel(string headsetModel, bool isAllMonitor, NotifyIcon notifyIcon)
        {
            #region RelayCommand Configure

            #endregion
        }

        /// <summary>
        /// アプリケーションの終了.
        /// </summary>
        public void Quit()
        {
        }

        public void SendHciCommand(EVENT_TYPE eventType, EVENT_ID eventId)
        {
        }
        /// <summary>
        /// Overload that takes the events as a list of integers instead of one typed event type and
        /// id pair.
        /// </summary>
        public void SendHciCommand(IList<int> events)
        {
        }

        public void GetVCPCodePictureAdjustment(MonitorParamCollection monitorParamCollection, int monitorCollectionIndex)
        {
        }

        /// <summary>
        /// Returns false for every input and leaves itemValue as the caller passed it.
        /// </summary>
        public bool IsGrayoutItem(int monitorCollectionIndex, VCP_CODE vcpCode, ref uint itemValue)
        {
            return false;
        }

        public void TaskUiDisable()
        {
        }

        public void TaskUiEnable()
        {
        }

        /// <summary>
        /// ピクチャーモード設定関連のモニター設定をまとめて変更する.
        /// </summary>
        public void ChangePictureModeSettings(
            MonitorParamCollection monitorParamCollection, int monitorCollectionIndex)
        {
        }

        /// <summary>
        /// ピクチャーモード設定以外のモニター設定をまとめて変更する.
        /// </summary>
        public void ChangeMonitorSettings(
            MonitorParamCollection monitorParamCollection, int monitorCollectionIndex)
        {
        }

        /// <summary>
        /// An AutoResetEvent releases one waiting thread per Set call and then resets itself, so a
        /// caller on another thread can block on it.
        /// </summary>
        public void GetAllMonitorSettings(AutoResetEvent autoEvent)
        {
        }

        /// <summary>
        /// モニター設定中にピクチャーモード設定関連の値を再取得する.
        /// </summary>
        public void ReadPagePictureModeSettingsIsFalse(int monitorCollectionIndex)
        {
        }

        /// <summary>
        /// HEADSET FW Version 確認要求
        /// </summary>
        public void RunCheckHsFwCanUpdate()
        {
        }

        public void SetActivated(bool activate)
        {
        }
        /// <summary>
        /// モニターUARTの疎通状態をOFFに更新する.
        /// </summary>
        public void SetComCommunicateOff()
        {
        }
        /// <summary>
        /// モニターUARTの疎通状態をONに更新する.
        /// </summary>
        public void SetComCommunicateOn()
        {
        }
    }
}
