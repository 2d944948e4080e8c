using PCWidget.Communication;
using PCWidget.Model;
using PCWidget.Properties;
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// Base class for ViewModel for Monitor.
    /// </summary>
    public abstract class MonitorViewModelBase : ViewModelBase
    {
        /// <summary>
        /// Main view model.
        /// </summary>
        protected MainViewModel mainViewModel;

        /// <summary>
        /// Monitor communication.
        /// </summary>
        protected MonitorDeviceCommunication monitorDeviceCommunication;

        /// <summary>
        /// Messages to display.
        /// </summary>
        private static Subject<ErrorMessageDialogArgs> showMessageSubject;

        /// <summary>
        /// Minimum interval between messages (milliseconds).
        /// </summary>
        private const int MESSAGE_INTERVAL = 300;

        /// <summary>
        /// Notify change of all properties.
        /// </summary>
        public abstract void RaisePropertyChangedAll();

        /// <summary>
        /// Notify change of the property for the setting code.
        /// </summary>
        /// <param name="vcp">Setting code.</param>
        protected abstract void ChangePropertyValue(string vcp);

        /// <summary>
        /// Selected monitor.
        /// </summary>
        public MonitorDeviceTab SelectedMonitorDevice
        {
            get
            {
                return mainViewModel.SelectedMonitorDevice;
            }
        }

        /// <summary>
        /// Setting values of the selected monitor.
        /// </summary>
        protected Dictionary<string, MonitorValueUnion> SelectedMonitorDeviceParam
        {
            get
            {
                return SelectedMonitorDevice?.Params;
            }
        }

        static MonitorViewModelBase()
        {
            // One subject is shared by every monitor view model, so the throttle applies across
            // all of them.
            showMessageSubject = new Subject<ErrorMessageDialogArgs>();
            // Throttle keeps only the last message received within a 300 ms quiet period, e.g.
            // three failures 100 ms apart show one dialog, for the third failure only.
            showMessageSubject
                .Throttle(TimeSpan.FromMilliseconds(MESSAGE_INTERVAL))
                .Subscribe(x => x.ViewModel.ShowMessageDialog(x.Message, x.Args));
        }

        /// <summary>
        /// Signaled when a setting value has been returned.
        /// </summary>
        public ManualResetEventSlim ImportResetEvent = new ManualResetEventSlim(false);

        /// <summary>
        /// Initialize.
        /// </summary>
        /// <param name="viewModel">Main view model.</param>
        /// <param name="monitorCommunication">Monitor communication.</param>
        protected MonitorViewModelBase(MainViewModel viewModel, MonitorDeviceCommunication monitorCommunication)
        {
            mainViewModel = viewModel;
            monitorDeviceCommunication = monitorCommunication;
        }

        /// <summary>
        /// Set property and send the value to the monitor.
        /// </summary>
        /// <typeparam name="T">Value type.</typeparam>
        /// <param name="vcp">Setting code.</param>
        /// <param name="oldValue">Current value.</param>
        /// <param name="newValue">New value.</param>
        /// <param name="callback">Callback.</param>
        /// <param name="propertyName">Property name.</param>
        protected void SetMonitorProperty<T>(string vcp, ref T oldValue, T newValue, Action<MccsCommandResult, MccsCommand> callback = null, [CallerMemberName] string propertyName = null)
        {
            SetProperty(ref oldValue, newValue, propertyName);
            // The local property changes before the monitor answers; SetValueCallback later
            // re-raises the property so the view shows the monitor's actual value, even on
            // failure.
            SetFeature(vcp, newValue, callback, propertyName);
        }

        /// <summary>
        /// Send the value to the monitor forcibly.
        /// </summary>
        /// <param name="vcpCode">Setting code.</param>
        /// <param name="newValue">New value.</param>
        /// <param name="callback">Callback.</param>
        /// <param name="propertyName">Property name.</param>
        protected void SetFeatureForce(string vcpCode, object newValue, Action<MccsCommandResult, MccsCommand> callback = null, [CallerMemberName] string propertyName = null)
        {
            // Convert.ToUInt16 throws for values outside 0 to 65535 or values that cannot be
            // converted, before anything is sent.
            monitorDeviceCommunication.SetFeatureForce(vcpCode, SelectedMonitorDevice, Convert.ToUInt16(newValue), SetValueCallback, new InternalCallbackArgs(propertyName, callback));
        }

        /// <summary>
        /// Send the value to the monitor.
        /// </summary>
        /// <param name="vcpCode">Setting code.</param>
        /// <param name="newValue">New value.</param>
        /// <param name="callback">Callback.</param>
        /// <param name="propertyName">Property name.</param>
        protected void SetFeature(string vcpCode, object newValue, Action<MccsCommandResult, MccsCommand> callback = null, [CallerMemberName] string propertyName = null)
        {
            monitorDeviceCommunication.SetFeature(vcpCode, SelectedMonitorDevice, Convert.ToUInt16(newValue), SetValueCallback, new InternalCallbackArgs(propertyName, callback));
        }

        /// <summary>
        /// Store display messages.
        /// </summary>
        private class ErrorMessageDialogArgs
        {
            public ErrorMessageDialogArgs()
            {
            }
            /// <summary>
            /// View model.
            /// </summary>
            public ViewModelBase ViewModel { get; }
            /// <summary>
            /// Message.
            /// </summary>
            public StandardMessageDialogMessageArgs Message { get; }
            /// <summary>
            /// Parameters.
            /// </summary>
            public object[] Args { get; }

            public ErrorMessageDialogArgs(ViewModelBase vm, StandardMessageDialogMessageArgs msg, object[] args) : this()
            {
                this.ViewModel = vm;
                this.Message = msg;
                this.Args = args;
            }
        }

        /// <summary>
        /// Arguments passed with a setting command.
        /// </summary>
        protected class InternalCallbackArgs
        {
            /// <summary>
            /// Property name.
            /// </summary>
            public string PropertyName { get; }
            /// <summary>
            /// Callback.
            /// </summary>
            public Action<MccsCommandResult, MccsCommand> Callback { get; }
            /// <summary>
            /// Whether a profile was being imported.
            /// </summary>
            public bool IsImporting { get; }

            public InternalCallbackArgs(string propertyName, Action<MccsCommandResult, MccsCommand> callback)
            {
                PropertyName = propertyName;
                Callback = callback;
                // The import flag is captured when the command is created, not when the reply
                // arrives, so replies to commands issued during an import stay silent even if the
                // import has finished.
                IsImporting = MonitorProfileCollection.Current.IsImpoting;
            }
        }

        /// <summary>
        /// Behavior when returned as a callback when importing profile.
        /// </summary>
        /// <param name="result">Setting value return</param>
        /// <param name="command">Setting contents</param>
        private void SetValueCallback(MccsCommandResult result, MccsCommand command)
        {
            // The event is set on every reply, whatever its result, before the UI work is queued,
            // so an import waiting on it can send the next value without waiting for the
            // dispatcher.
            ImportResetEvent.Set();

            // Replies may arrive off the UI thread, so property notifications and dialogs are
            // marshalled to the dispatcher.
            Application.Current.Dispatcher.InvokeAsync(() =>
            {
                if (command.ExParam is InternalCallbackArgs args)
                {
                    // Every result re-raises the property so the bound control is refreshed from
                    // the stored value; only gray-out and communication errors also show a
                    // message, and only outside an import.
                    switch (result)
                    {
                        case MccsCommandResult.Success:
                        case MccsCommandResult.NotChangeValue:
                            ChangePropertyValue(command.VcpCodeEnumString);
                            break;
                        case MccsCommandResult.Grayout:
                            ChangePropertyValue(command.VcpCodeEnumString);
                            if (args.IsImporting == false)
                            {
                                Task.Run(() =>
                                {
                                    var grayOutMessage = GetGrayOutMassage(command.VcpCodeEnumString, command.Value.LowByte);
                                    Application.Current.Dispatcher.InvokeAsync(() => showMessageSubject.OnNext(new ErrorMessageDialogArgs(this, grayOutMessage, [MessageBoxButton.OK, MessageBoxImage.Error])));
                                });
                            }
                            break;
                        case MccsCommandResult.CommunicationError:
                            ChangePropertyValue(command.VcpCodeEnumString);
                            if (args.IsImporting == false)
                            {
                                showMessageSubject.OnNext(new ErrorMessageDialogArgs(this, new StandardMessageDialogMessageArgs(StringResources.STR_M_CHANGE_ERROR, "STR_M_CHANGE_ERROR"), [MessageBoxButton.OK, MessageBoxImage.Error]));
                            }
                            break;
                        case MccsCommandResult.Canceled:
                        default:
                            ChangePropertyValue(command.VcpCodeEnumString);
                            break;
                    }
                    // The caller's callback runs after the property refresh and any message have
                    // been queued, whatever the result; a gray-out message follows once its text
                    // is known.
                    args.Callback?.Invoke(result, command);
                }
            });
        }

        /// <summary>
        /// Gray-out error message obtainment.
        /// </summary>
        /// <param name="vcpCode">Setting code.</param>
        /// <param name="setLowByte">MCCS LowByte of the set value.</param>
        /// <returns>MCCS Commands Error messages corresponding to the specified code.</returns>
        private StandardMessageDialogMessageArgs GetGrayOutMassage(string vcpCode, byte setLowByte)
        {
            StandardMessageDialogMessageArgs msg;
            // Models other than the two listed always get the generic message, and none of the
            // per-setting rules below apply to them.
            switch (SelectedMonitorDevice?.Model)
            {
                case CAPABILITY_STRING_MODEL.SDM_U27M90:
                case CAPABILITY_STRING_MODEL.SDM_F27M30:
                    {
                        msg = new StandardMessageDialogMessageArgs(StringResources.STR_M_PICTURE_ADJUSTMENT_NG3, "STR_M_PICTURE_ADJUSTMENT_NG3");
                        break;
                    }
                default:
                    {
                        return new StandardMessageDialogMessageArgs(StringResources.STR_M_CHANGE_ERROR2, "STR_M_CHANGE_ERROR2");
                    }
            }

            switch (vcpCode)
            {
                case "AUTO_PICTURE_MODE":
                case "TEXT_MAGNIFICATION":
                case "SCREEN_READER":
                    {
                        msg = new StandardMessageDialogMessageArgs(StringResources.STR_M_CHANGE_ERROR, "STR_M_CHANGE_ERROR");
                        break;
                    }
                case "COLOR_TEMPERATURE":
                case "CONTRAST":
                case "GAMMA":
                case "SHARPNESS":
                case "HUE":
                case "SATURATION":
                case "COLOR_TEMPERATURE_R":
                case "COLOR_TEMPERATURE_G":
                case "COLOR_TEMPERATURE_B":
                    {
                        if (MonitorDeviceConfig.IsGrayoutPictureAdjustmentWithNotGamePreset(SelectedMonitorDevice?.Model))
                        {
                            // This blocks the calling worker thread until the monitor answers
                            // the preset query; the UI thread is not held while waiting.
                            using (var autoResetEvent = new AutoResetEvent(false))
                            {
                                monitorDeviceCommunication.GetFeature("PRESET_MODES", SelectedMonitorDevice, (r, c) =>
                                {
                                    var ret = Enum.ToObject(typeof(PRESET_MODES), c.Value.LowByte);
                                    // At CUSTOM2 (the fifth preset) or below the generic change error is shown; above
                                    // it the model-specific picture adjustment message is kept.
                                    if (ret is PRESET_MODES mode && mode <= PRESET_MODES.CUSTOM2)
                                    {
                                        msg = new StandardMessageDialogMessageArgs(StringResources.STR_M_CHANGE_ERROR, "STR_M_CHANGE_ERROR");
                                    }
                                    autoResetEvent.Set();
                                });
                                autoResetEvent.WaitOne();
                            }
                        }
                        break;
                    }
                case "ASPECT_RATIO":
                    {
                        if (MonitorDeviceConfig.IsGrayoutAspectRatioOriginalWithHDR(SelectedMonitorDevice?.Model))
                        {
                            // On models with this rule, the generic error replaces the model
                            // message only when ORIGINAL was requested while ADAPTIVE_SYNC_VRR is
                            // ON; a missing VRR value keeps the model message.
                            if (setLowByte == Convert.ToByte(ASPECT_RATIO.ORIGINAL, System.Globalization.CultureInfo.InvariantCulture)
                                && (SelectedMonitorDeviceParam?.TryGetValue("ADAPTIVE_SYNC_VRR", out var currentValue) ?? false)
                                && currentValue.LowByte == Convert.ToByte(ADAPTIVE_SYNC_VRR.ON, System.Globalization.CultureInfo.InvariantCulture))
                            {
                                msg = new StandardMessageDialogMessageArgs(StringResources.STR_M_CHANGE_ERROR, "STR_M_CHANGE_ERROR");
                            }
                        }
                        else
                        {
                            msg = new StandardMessageDialogMessageArgs(StringResources.STR_M_CHANGE_ERROR, "STR_M_CHANGE_ERROR");
                        }
                        break;
                    }
                case "KVM_SWITCH1":
                    {
                        msg = new StandardMessageDialogMessageArgs(StringResources.STR_M_CHANGE_ERROR, "STR_M_CHANGE_ERROR");
                        break;
                    }
                case "KVM_SWITCH2":
                    {
                        msg = new StandardMessageDialogMessageArgs(StringResources.STR_M_CHANGE_ERROR, "STR_M_CHANGE_ERROR");
                        break;
                    }
            }
            return msg;
        }

    }
}
