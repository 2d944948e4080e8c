/*
 * Handles the headset, monitor, mouse and keyboard sides of the main view model. Headset commands
 * are packed into ints, queued, and later sent without duplicates. Headset events update the pages
 * through the dispatcher. Monitor enumeration runs as passes of StartMonitorOpen, DeviceArrival
 * and FinishMonitorOpen: arrivals collect in openingMonitors, and the finished list is compared
 * with connectedMonitorDevices while headSetAndMonitorExclusive is held. A mouse or keyboard
 * change always closes the old port and tab before a new one is opened. The device's
 * profile-completed event then makes the tab's menus visible, and timeouts switch the tab to its
 * error page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using NAudio.CoreAudioApi;
using PCWidget.Communication;
using PCWidget.Model;
using PCWidget.Properties;
using PCWidget.Utility;
using PCWidget.View;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// Headset commands and status, monitor, mouse and keyboard devices of the main view model.
    /// </summary>
    public partial class MainViewModel : ViewModelBase
    {
        /// <summary>
        /// Monitors reported by the running enumeration pass, applied at FinishMonitorOpen.
        /// </summary>
        private readonly List<MonitorDeviceChangedArgs> openingMonitors = new List<MonitorDeviceChangedArgs>();

        private PictureModeSettingsView_SDMU27M90 pictureModeSettingsView_SDMU27M90 = new PictureModeSettingsView_SDMU27M90();
        private PictureModeSettingsView_SDMF27M30 pictureModeSettingsView_SDMF27M30 = new PictureModeSettingsView_SDMF27M30();
        private PictureModeSettingsView_SDM27U9M2 pictureModeSettingsView_SDM27U9M2 = new PictureModeSettingsView_SDM27U9M2();
        private PictureModeSettingsView_SDM27Q10S_SDM27Q10L pictureModeSettingsView_SDM27Q10S_SDM27Q10L = new PictureModeSettingsView_SDM27Q10S_SDM27Q10L();
        private PictureModeSettingsView_SDM27Q102 pictureModeSettingsView_SDM27Q102 = new PictureModeSettingsView_SDM27Q102();

        #region headset
        /// <summary>
        /// Queues a command; commands of one send interval go out together, each once.
        /// </summary>
        public void SendHciCommand(EVENT_TYPE eventType, EVENT_ID eventId)
        {
            // Event type goes in the high byte and event ID in the low byte; for example, type 2
            // and ID 5 become 0x0205. Both are assumed to fit in a byte, since the decoder masks
            // each part with 0xFF.
            hciQueue.OnNext(((int)eventType << 8) | (int)eventId);
        }

        /// <summary>
        /// Sends the queued commands; each entry holds the event type in its high byte and the
        /// event ID in its low byte.
        /// </summary>
        public void SendHciCommand(IList<int> events)
        {
            // Distinct drops repeated packed values, so a command queued several times within one
            // interval is sent only once.
            foreach (var e in events.Distinct())
            {
                // Unpacks the value built by the queuing overload: 0x0205 >> 8 gives 2 for the
                // type, and 0x0205 & 0xFF gives 5 for the ID.
                hciCommunication.SendSelecttedCommand((EVENT_TYPE)((e >> 8) & 0xFF), (EVENT_ID)(e & 0xFF));
            }
        }

        /// <summary>
        /// Shows what a received headset event changed.
        /// </summary>
        private void SetTextValue(EVENT_ID eventId, EVENT_TYPE eventType)
        {
            // The update is queued on the UI dispatcher and this method returns without waiting
            // for it. If there is no current Application or dispatcher, the event is dropped.
            Application.Current?.Dispatcher?.InvokeAsync(() =>
            {
                switch (eventId)
                {
                    // A 2.4 GHz connect-status change and a battery report both refresh the same
                    // battery status on the tab.
                    case EVENT_ID._2GHZ_CONNECT_STATUS:
                    case EVENT_ID.BATTERY_INFO:
                        SetTextValueBatteryInfo();
                        break;
                    case EVENT_ID.BT_STATUS:
                        HeadsetDevice?.RefleshStatusContents(hciCommunication.headsetParam.part3.btStatus);
                        break;
                    case EVENT_ID.MIC_ATTACHED_STATUS:
                        SetTextValueMicAttachedStatus();
                        break;
                    // A capability change and a parameter change both rebuild the
                    // assignable-settings table from the shared parameters.
                    case EVENT_ID.ASSIGNABLE_SETTINGS_CAPABILITY:
                    case EVENT_ID.ASSIGNABLE_SETTINGS_PARAM:
                        headsetSettingsViewModel.UpdateParamTableProperties();
                        break;
                    default:
                        // The settings and sound pages read their values from the shared
                        // parameters, so all of their bindings are refreshed.
                        headsetSettingsViewModel.RaisePropertyChanged(string.Empty);
                        soundQualitySettingsViewModel.RaisePropertyChanged(string.Empty);
                        break;
                }
            });
        }

        /// <summary>
        /// Builds the battery status from the whole shared parameter block rather than from the
        /// event's data.
        /// </summary>
        private void SetTextValueBatteryInfo()
        {
            HeadsetDevice?.RefleshStatusContents(new HeadsetDeviceTab.BatteryStatus(hciCommunication.headsetParam));
        }

        /// <summary>
        /// Refreshes the mic bindings of the sound page, then rebuilds the tab's mic status from
        /// the same three values that SetTextValueMicAttachedStatus uses.
        /// </summary>
        private void SetTextValueMicVolume(bool isResponse)
        {
            soundQualitySettingsViewModel.RaisePropertyChanged(nameof(soundQualitySettingsViewModel.MicIsEnabled));
            soundQualitySettingsViewModel.RaisePropertyChanged(nameof(soundQualitySettingsViewModel.MicVolumeIsEnabled));
            soundQualitySettingsViewModel.RaisePropertyChanged(nameof(soundQualitySettingsViewModel.MicMuteButtonImage));
            // MicDeviceEnabled may be null, so a null enabled value is passed on to the status as
            // it is.
            HeadsetDevice?.RefleshStatusContents(new HeadsetDeviceTab.MicDeviceStatus(soundQualitySettingsViewModel.MicDeviceEnabled?.Value, hciCommunication.headsetParam.part2.micVolume.micMute, soundQualitySettingsViewModel.MicAttached));
        }

        private void SetTextValueMicAttachedStatus()
        {
            soundQualitySettingsViewModel.RaisePropertyChanged(nameof(soundQualitySettingsViewModel.MicAttached));
            soundQualitySettingsViewModel.RaisePropertyChanged(nameof(soundQualitySettingsViewModel.MicMuteButtonImage));
            HeadsetDevice?.RefleshStatusContents(new HeadsetDeviceTab.MicDeviceStatus(soundQualitySettingsViewModel.MicDeviceEnabled?.Value, hciCommunication.headsetParam.part2.micVolume.micMute, soundQualitySettingsViewModel.MicAttached));
        }

        /// <summary>
        /// Earbuds whose charging case has less than 20 % left show a toast.
        /// </summary>
        private void NotifyChangingCaseLowBattery()
        {
            // Reads the shared parameter block once so that both checks use the same snapshot
            // reference.
            var param = hciCommunication.headsetParam;
            // Only one model ID is checked. A case level of 19 shows the toast and 20 does not.
            // Nothing here stops a later call from showing it again.
            if ((MODEL_ID)param.part1.modelInfo.modelID == MODEL_ID.GTW
                && param.part1.batteryInfo.remainingBatteryCase < 20)
            {
                updateNotification.ShowNotification(ToastNotificationBase.NotificationType.NOTIFY_CHANGING_CASE_LOW_BATTERY);
            }
        }

        /// <summary>
        /// A toast asks to choose the headset as sound device when none of its output endpoints is
        /// the default one; once per connection.
        /// </summary>
        private void ShowSoundSetting(AudioEndpointInfo[] audioEndpoints)
        {
            // The flag limits the check to once: a cleared flag, or a null or empty endpoint list,
            // returns at once and leaves the flag as it was.
            if (!headsetDefaultSoundDeviceNotification || audioEndpoints == null || audioEndpoints.Length == 0)
            {
                return;
            }
            try
            {
                using var enumerator = new MMDeviceEnumerator();
                // With no default playback device, the method returns before the flag is cleared,
                // so a later call can check again.
                if (!enumerator.HasDefaultAudioEndpoint(DataFlow.Render, Role.Multimedia))
                {
                    return;
                }
                using var device = enumerator.GetDefaultAudioEndpoint(DataFlow.Render, Role.Multimedia);
                // The flag is cleared as soon as a default device is known, whether or not the
                // toast is shown.
                headsetDefaultSoundDeviceNotification = false;
                // Only the headset's render endpoints are compared with the default device's ID,
                // so a matching capture endpoint does not count.
                if (!audioEndpoints.Any(x => x.DataFlow == DataFlow.Render && x.DeviceID == device.ID))
                {
                    updateNotification.ShowNotification(ToastNotificationBase.NotificationType.NOTIFY_SOUNDSETTING);
                }
            }
            catch (Exception ex)
            {
                // Core Audio errors are logged and not rethrown. The flag stays cleared if the
                // failure came after it was reset.
                Logger.Current.Exception(ex);
            }
        }

        /// <summary>
        /// A Bluetooth headset answers no enumeration; its log entry comes from the model alone.
        /// </summary>
        private void SetHeadsetModel()
        {
            // The log entry combines the model name with the receiver firmware version from the
            // shared parameters.
            var modelInfo = hciCommunication.headsetParam.part1.modelInfo;
            Logger.Current.HeadsetInfo = new ServiceInfo
            {
                targetDeviceModelName = modelInfo.ModelName,
                targetDeviceSoftwareVersion = hciCommunication.headsetParam.fwVersion.RxVersion,
            };
            // The service ID is set after HeadsetInfo has been assigned.
            SetHeadsetServiceID();
        }

        /// <summary>
        /// Stops the headset link, for example while firmware is written.
        /// </summary>
        public void SetComCommunicateOff()
        {
            // Closes only the port. The headset tab and currentHsDevice stay as they are, so
            // SetComCommunicateOn can reopen the same device.
            hciCommunication.ClosePort();
        }

        /// <summary>
        /// Opens the headset link again and enumerates the headset.
        /// </summary>
        public void SetComCommunicateOn()
        {
            // Nothing is reopened when there is no device, it has no ID, it needs no enumeration
            // command, or its tab is gone.
            if (currentHsDevice == null || string.IsNullOrEmpty(currentHsDevice.ID) || !currentHsDevice.IsEnumCommandRequired || HeadsetDevice == null)
            {
                return;
            }
            try
            {
                // The port must be open before enumeration starts, because enumeration sends its
                // commands through that port.
                hciCommunication.OpenPort(currentHsDevice);
                hciCommunication.StartEnumeration();
            }
            catch (Exception ex)
            {
                // A failure to open or enumerate is only logged, and the caller is not told.
                Logger.Current.Exception(ex);
            }
        }
        #endregion

        #region monitor
        /// <summary>
        /// Monitor events arrive once per enumeration pass, in the order StartMonitorOpen,
        /// DeviceArrival for each monitor, then FinishMonitorOpen. RaiseEvent marks the known
        /// monitors as disconnected ahead of a pass.
        /// </summary>
        private void MonitorDeviceEnumerator_MonitorDeviceChanged(object sender, MonitorDeviceChangedArgs e)
        {
            switch (e.Status)
            {
                case MonitorDeviceChangedStatus.RaiseEvent:
                    // The monitors may be gone; no command goes out until the next pass confirms
                    // them.
                    lock (openingMonitors)
                    {
                        // Every known tab is marked disconnected. ApplyMonitorDevices sets the
                        // tabs it finds again back to connected.
                        connectedMonitorDevices.ForEach(x => x.IsConnected = false);
                    }
                    break;
                // Leftovers from an earlier pass that did not finish are discarded.
                case MonitorDeviceChangedStatus.StartMonitorOpen:
                    lock (openingMonitors)
                    {
                        openingMonitors.Clear();
                    }
                    break;
                // Each arrival is kept until the pass finishes; nothing is applied yet.
                case MonitorDeviceChangedStatus.DeviceArrival:
                    lock (openingMonitors)
                    {
                        openingMonitors.Add(e);
                    }
                    break;
                // The pass list is copied and cleared under the lock, so a new pass can start
                // filling it while the copy is applied.
                case MonitorDeviceChangedStatus.FinishMonitorOpen:
                    List<MonitorDeviceChangedArgs> found;
                    lock (openingMonitors)
                    {
                        found = openingMonitors.ToList();
                        openingMonitors.Clear();
                    }
                    // The copied list is applied through ChangeDeviceTabCritical.
                    ChangeDeviceTabCritical(() => ApplyMonitorDevices(found));
                    break;
            }
        }

        /// <summary>
        /// Keeps the tabs of monitors found again, removes the others and adds new ones.
        /// </summary>
        private void ApplyMonitorDevices(List<MonitorDeviceChangedArgs> found)
        {
            // Declared outside the try block because it is still needed after the mutex has been
            // released.
            List<MonitorDeviceTab> added;
            // The mutex is held through all tab changes and released in finally, even if a step
            // throws.
            headSetAndMonitorExclusive.WaitOne();
            try
            {
                // A tab matches a found monitor only when Handle, Index and Model all match. A
                // monitor with the same handle and index but a different model therefore replaces
                // its old tab.
                var removed = connectedMonitorDevices
                    .Where(tab => !found.Any(a => a.Handle == tab.Handle && a.Index == tab.Index && a.Model == tab.Model))
                    .ToList();
                // Found monitors without a matching tab get new tabs built from their event data.
                added = found
                    .Where(a => !connectedMonitorDevices.Any(tab => a.Handle == tab.Handle && a.Index == tab.Index && a.Model == tab.Model))
                    .Select(a => new MonitorDeviceTab(a))
                    .ToList();

                // Each removed tab is marked disconnected, taken out of the list and logged as
                // disconnected.
                foreach (var tab in removed)
                {
                    tab.IsConnected = false;
                    connectedMonitorDevices.Remove(tab);
                    Logger.Current.DisconnectDevice(tab.ServiceInfo);
                }
                // Tabs that remain are set back to connected, which undoes the RaiseEvent step.
                // New tabs are appended only after this.
                connectedMonitorDevices.ForEach(x => x.IsConnected = true);
                connectedMonitorDevices.AddRange(added);

                // Tab views change only when the lists are non-empty.
                if (removed.Count > 0)
                {
                    RemoveDeviceTab(removed);
                }
                if (added.Count > 0)
                {
                    AddDeviceTab(added);
                }
                // AppSyncData gets a copy of the list, so later changes to connectedMonitorDevices
                // do not reach it.
                AppSyncData.MonitorDeviceChanged(connectedMonitorDevices.ToList());

                // New monitors are opened only after the list and the tabs have been updated, and
                // still while the mutex is held.
                foreach (var tab in added)
                {
                    OpenMonitorDevice(tab);
                }
            }
            finally
            {
                headSetAndMonitorExclusive.ReleaseMutex();
            }

            // The splash window closes after the first applied pass, even when no monitor was
            // found.
            if (IsFirstLaunch)
            {
                IsFirstLaunch = false;
                ((App)Application.Current)?.CloseSplashWindow();
            }
            // The questionnaire check runs only when a new monitor appeared, and only after the
            // mutex has been released.
            if (added.Count > 0)
            {
                CheckQuestionnaire();
            }
        }

        /// <summary>
        /// Reads the versions and the input source of a new monitor, then checks its firmware.
        /// </summary>
        private void OpenMonitorDevice(MonitorDeviceTab tab)
        {
            // The tab's second text line is used as the model name for the log entry.
            tab.ServiceInfo.targetDeviceModelName = tab.Text2nd;
            // The connect entry is logged and the update check retried only once the version reply
            // arrives. The software version is filled in only if the reply put SOFTWARE_VERSION
            // into Params.
            monitorDeviceCommunication.GetVersion(tab, (r, c) =>
            {
                if (tab.Params.ContainsKey("SOFTWARE_VERSION"))
                {
                    tab.ServiceInfo.targetDeviceSoftwareVersion = MonitorDeviceConfig.GetMainVersionString(tab.Params["SOFTWARE_VERSION"]);
                }
                Logger.Current.ConnectDevice(tab.ServiceInfo);
                RetryCheckUpdate();
            });
            // The input source is requested only for monitors whose Params hold INPUT_SOURCES.
            // This request is sent without waiting for the version reply.
            if (tab.Params.ContainsKey("INPUT_SOURCES"))
            {
                monitorDeviceCommunication.GetFeature("INPUT_SOURCES", tab, (r, c) =>
                {
                    // The tab status is refreshed on the UI dispatcher once the input source has
                    // been read.
                    Application.Current?.Dispatcher?.InvokeAsync(() => tab.RefleshStatusContents());
                });
            }
        }

        private void MonitorDeviceEnumerator_HdrStatusChanged(object sender, EventArgs e)
        {
            // The HDR change is passed to AppSyncData on the UI dispatcher.
            Application.Current?.Dispatcher?.InvokeAsync(new Action(AppSyncData.MonitorHdrStatusChanged));
        }

        private void ShowPictureModeSettingsView(MonitorDeviceTab monitor)
        {
            if (monitor == null)
            {
                return;
            }
            // The view is chosen by model. Any model not listed gets the default view.
            FrameworkElement view = monitor.Model switch
            {
                CAPABILITY_STRING_MODEL.SDM_F27M30 => pictureModeSettingsView_SDMF27M30,
                CAPABILITY_STRING_MODEL.SDM_27U9M2 => pictureModeSettingsView_SDM27U9M2,
                CAPABILITY_STRING_MODEL.SDM_27Q10S or CAPABILITY_STRING_MODEL.SDM_27Q10L => pictureModeSettingsView_SDM27Q10S_SDM27Q10L,
                CAPABILITY_STRING_MODEL.SDM_27Q102 => pictureModeSettingsView_SDM27Q102,
                _ => pictureModeSettingsView_SDMU27M90,
            };
            // All the picture-mode views share the same view model, so the chosen view is bound to
            // it each time it is shown.
            view.DataContext = pictureModeSettingsViewModel;
            CurrentPage = view;
            // Reads follow a fixed order: if the page has not been read, the whole page is read;
            // if it has but the adjustment has not, only the adjustment is read; if both have been
            // read, only the bindings are refreshed.
            if (!monitor.ReadPagePictureModeSettings)
            {
                pictureModeSettingsViewModel.GetPictureModeSettingPageSelectedMonitorDevice();
            }
            else if (!monitor.ReadPictureAdjustmentSettings)
            {
                pictureModeSettingsViewModel.GetPictureAdjustment(monitor);
            }
            else
            {
                pictureModeSettingsViewModel.RaisePropertyChangedAll();
            }
        }

        private void ShowMonitorSettingsView(MonitorDeviceTab monitor)
        {
            if (monitor == null)
            {
                return;
            }
            // The settings view is bound to its view model again each time it is shown.
            monitorSettingsView.DataContext = monitorSettingsViewModel;
            CurrentPage = monitorSettingsView;
            // If the page has not been read yet, it is read first; otherwise only the bindings are
            // refreshed.
            if (!monitor.ReadPageMonitorSettings)
            {
                // The UI stays disabled until the page reply arrives. It is enabled again in the
                // callback whatever the result was.
                TaskUiDisableAsync(nameof(ShowMonitorSettingsView));
                monitorDeviceCommunication.GetMonitorSettingPage(monitor, (r, c) =>
                {
                    Application.Current?.Dispatcher?.InvokeAsync(new Action(monitorSettingsViewModel.RaisePropertyChangedAll));
                    TaskUiEnableAsync(nameof(ShowMonitorSettingsView));
                });
            }
            else
            {
                monitorSettingsViewModel.RaisePropertyChangedAll();
            }
        }

        /// <summary>
        /// Forgets what was read from every monitor and reads the page shown again, since the
        /// monitor's own menu may have changed it.
        /// </summary>
        public void GetAllMonitorSettings()
        {
            // The flags are reset on a copy of the list, so the loop does not run over the live
            // collection.
            foreach (var monitor in connectedMonitorDevices.ToList())
            {
                monitor.ReadPagePictureModeSettings = false;
                monitor.ReadPageMonitorSettings = false;
                monitor.ReadPictureAdjustmentSettings = false;
            }
            // The current page is shown again, and so read again, only while a monitor menu is
            // selected and no firmware update is running. Any other page is read again the next
            // time it is shown.
            if (SelectedMenuItem?.Parent is MonitorDeviceTab && !IsFwUpdating)
            {
                ShowMenuPage(SelectedMenuItem);
            }
        }

        /// <summary>
        /// Reads the input source again after it was switched, for the page and the tab.
        /// </summary>
        public void PollingInputSource()
        {
            // The monitor is captured first, so the callback refreshes the same monitor even if
            // the selection changes in the meantime.
            var monitor = SelectedMonitorDevice;
            if (monitor == null)
            {
                return;
            }
            monitorDeviceCommunication.GetFeature("INPUT_SOURCES", monitor, (r, c) =>
            {
                Application.Current?.Dispatcher?.InvokeAsync(() =>
                {
                    monitorSettingsViewModel.UpdateInputSource();
                    monitor.RefleshStatusContents();
                });
            });
        }

        /// <summary>
        /// Sets the update target of the selected monitor, reads its update status and signals when it is in.
        /// </summary>
        public void PrepairMonitorUpdate(bool isMain, AutoResetEvent ar)
        {
            // Without a selected monitor the event is set at once, so a caller waiting on it is
            // not blocked.
            var monitor = SelectedMonitorDevice;
            if (monitor == null)
            {
                ar.Set();
                return;
            }
            // For example, isMain true selects MAIN_SOC. The target is written first, the update
            // status is read after that write's callback, and the event is set after the read's
            // callback.
            monitorDeviceCommunication.SetFeatureForce("SOFTWARE_UPDATE", monitor, isMain ? SOFTWARE_UPDATE_TARGET.MAIN_SOC : SOFTWARE_UPDATE_TARGET.MT9052,
                (r1, c1) => monitorDeviceCommunication.GetFeature("SOFTWARE_UPDATE", monitor, (r, c) => ar.Set()));
        }
        #endregion

        #region mouse
        /// <summary>
        /// The mouse or keyboard tab whose device came up in its boot loader: its page is the
        /// not-completed update page, which offers the update again.
        /// </summary>
        private DeviceTabItemBase updateNotCompletedTab;

        /// <summary>
        /// Sets the mouse update-notification flag, then closes any previous mouse and its tab
        /// before anything is opened. An empty ID means the mouse is gone, so AppSyncData is told
        /// there is no mouse.
        /// </summary>
        private void MouseDeviceChanged(object sender, MouseDeviceChangedEventArgs e)
        {
            mouseUpdateNotification = true;
            CloseDeviceMouse();
            if (!string.IsNullOrEmpty(e.ID))
            {
                OpenDeviceMouse(e);
            }
            else
            {
                AppSyncData.MouseDeviceChanged(null);
            }
        }

        private void OpenDeviceMouse(MouseDeviceChangedEventArgs e)
        {
            // Error text left from a previous mouse is cleared before the new tab is shown.
            mouseErrorMessageViewModel.ErrorTitle = null;
            mouseErrorMessageViewModel.ErrorContent = null;
            // The tab is added before the port is opened, so an open failure can show its error
            // page on this tab.
            var tab = new MouseDeviceTab(e);
            AddDeviceTab(tab);
            // Whether the device is in its boot loader is checked before the port is opened.
            bool isOta = mouseCommunication.IsOTA(e);
            try
            {
                // The boot loader is opened too: the update reads its protocol and product ID.
                mouseCommunication.OpenPort(e);
                mouseCommunication.StartAllGetCommand();
            }
            catch (Exception ex)
            {
                Logger.Current.Exception(ex);
                // The port error replaces the menus, and no read commands are started.
                ShowDeviceError(tab, mouseErrorMessageViewModel, StringResources.STR_ERROR_TITLE_USB_PORT, StringResources.STR_ERROR_USB_PORT);
                return;
            }
            if (isOta)
            {
                // The MOUSE_MOUSE_BOOTLOADER protocol selects the mouse update view; any other
                // boot-loader protocol selects the dongle view.
                firmwareUpdateNotCompletedViewModel.CurrentMode = e.CommunicationProtocol == COMMUNICATION_PROTOCOL.MOUSE_MOUSE_BOOTLOADER
                    ? FirmwareUpdateNotCompletedViewModel.UPDATE_VIEW_MODE.MOUSE_MOUSE : FirmwareUpdateNotCompletedViewModel.UPDATE_VIEW_MODE.MOUSE_DONGLE;
                updateNotCompletedTab = tab;
                // Null texts hide the menus and status; the tab then shows the not-completed
                // update page.
                ShowDeviceError(tab, mouseErrorMessageViewModel, null, null);
            }
        }

        private void CloseDeviceMouse()
        {
            // The port is always closed. The disconnect log, the event and the tab removal happen
            // only when a mouse tab exists.
            mouseCommunication.ClosePort();
            if (MouseDevice != null)
            {
                Logger.Current.DisconnectDevice(Logger.Current.MouseInfo);
                Logger.Current.MouseInfo = null;
                deviceDisconnected?.Invoke(this, DEVICE_TYPE.Mouse);
                RemoveDeviceTab(MouseDevice);
            }
        }
        #endregion

        #region keyboard
        private void KeyboardDeviceChanged(object sender, KeyboardDeviceChangedEventArgs e)
        {
            // Same order as for the mouse: set the flag, close the old device, then open the new
            // one or tell AppSyncData there is none.
            keyboardUpdateNotification = true;
            CloseDeviceKeyboard();
            if (!string.IsNullOrEmpty(e.ID))
            {
                OpenDeviceKeyboard(e);
            }
            else
            {
                AppSyncData.KeyboardDeviceChanged(null);
            }
        }

        private void OpenDeviceKeyboard(KeyboardDeviceChangedEventArgs e)
        {
            // Error text left from a previous keyboard is cleared before the new tab is shown.
            keyboardErrorMessageViewModel.ErrorTitle = null;
            keyboardErrorMessageViewModel.ErrorContent = null;
            // The tab is added before the port is opened, so an open failure can show its error
            // page on this tab.
            var tab = new KeyboardDeviceTab(e);
            AddDeviceTab(tab);
            try
            {
                // The boot loader is opened too: the update reads its product ID.
                keyboardCommunication.OpenPort(e);
                keyboardCommunication.StartAllGetCommand();
            }
            catch (Exception ex)
            {
                Logger.Current.Exception(ex);
                // On a port error the tab shows the USB port message, and no read commands are
                // started.
                ShowDeviceError(tab, keyboardErrorMessageViewModel, StringResources.STR_ERROR_TITLE_USB_PORT, StringResources.STR_ERROR_USB_PORT);
                return;
            }
            // Only the KEYBOARD_BOOTLOADER protocol leads to the not-completed update page.
            if (e.CommunicationProtocol == COMMUNICATION_PROTOCOL.KEYBOARD_BOOTLOADER)
            {
                firmwareUpdateNotCompletedViewModel.CurrentMode = FirmwareUpdateNotCompletedViewModel.UPDATE_VIEW_MODE.KEYBOARD;
                updateNotCompletedTab = tab;
                ShowDeviceError(tab, keyboardErrorMessageViewModel, null, null);
            }
        }

        private void CloseDeviceKeyboard()
        {
            // The port is always closed. The log entries, the event and the tab removal happen
            // only when a keyboard tab exists.
            keyboardCommunication.ClosePort();
            if (KeyboardDevice != null)
            {
                Logger.Current.DisconnectDevice(Logger.Current.KeyboardInfo);
                Logger.Current.KeyboardInfo = null;
                deviceDisconnected?.Invoke(this, DEVICE_TYPE.Keyboard);
                RemoveDeviceTab(KeyboardDevice);
            }
        }

        private void KeyboardVolumeDeviceChanged(object sender, KeyboardVolumeDeviceChangedEventArgs e)
        {
            // The knob port is closed and reopened for each change. It has no tab, so a failure is
            // only logged.
            keyboardVolumeCommunication.ClosePort();
            if (!string.IsNullOrEmpty(e.ID))
            {
                try
                {
                    keyboardVolumeCommunication.OpenPort(e);
                }
                catch (Exception ex)
                {
                    Logger.Current.Exception(ex);
                }
            }
        }

        /// <summary>
        /// The knob set to the INZONE volume steps the volume of the headset's output; set to the
        /// INZONE chat (up/down codes CONTROL3/CONTROL4), that of its chat output.
        /// </summary>
        private void VolumeDataReceived(object sender, VolumeKnobDataEventArgs e)
        {
            // CONTROL3 and CONTROL4 select the chat output; any other code selects the main
            // output.
            bool isChat = e.Volume is SPECIAL_KEY.INZONEHUB_CONTROL3 or SPECIAL_KEY.INZONEHUB_CONTROL4;
            // Takes the first render endpoint whose friendly name contains " - Chat" exactly when
            // isChat is true. For example, CONTROL3 picks a name containing " - Chat", and
            // CONTROL1 picks one without it.
            var output = currentAudioEndpoint?.AudioEndpoints?.FirstOrDefault(x => x.DataFlow == DataFlow.Render && x.DeviceFriendlyName.Contains(" - Chat") == isChat);
            // The knob is ignored when no matching endpoint exists or there is no headset tab.
            if (output == null || HeadsetDevice == null)
            {
                return;
            }
            try
            {
                using var enumerator = new MMDeviceEnumerator();
                using var device = enumerator.GetDevice(output.DeviceID);
                // CONTROL1 and CONTROL3 step the volume up, and CONTROL2 and CONTROL4 step it
                // down. Any other code opens the device but changes nothing.
                switch (e.Volume)
                {
                    case SPECIAL_KEY.INZONEHUB_CONTROL1:
                    case SPECIAL_KEY.INZONEHUB_CONTROL3:
                        device.AudioEndpointVolume.VolumeStepUp();
                        break;
                    case SPECIAL_KEY.INZONEHUB_CONTROL2:
                    case SPECIAL_KEY.INZONEHUB_CONTROL4:
                        device.AudioEndpointVolume.VolumeStepDown();
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.Current.Exception(ex);
            }
        }
        #endregion

        #region mouse and keyboard
        /// <summary>
        /// The tab's menus open once the first profile has been read from the device.
        /// </summary>
        private void HidGetProfileCompleted(object sender, HidGetProfileCompletedArgs e)
        {
            // The sender's identity decides which device completed its profile. The work runs on
            // the UI dispatcher because it changes tabs.
            Application.Current?.Dispatcher?.InvokeAsync(() =>
            {
                if (ReferenceEquals(sender, mouseCommunication) && MouseDevice is MouseDeviceTab mouse)
                {
                    // The menus open before the battery status is shown and before AppSyncData is
                    // given the tab's name.
                    OpenDeviceMenus(mouse, mouseCommunication.ModelName, mouseCommunication.ProfileModelString2nd, DEVICE_TYPE.Mouse);
                    mouse.RefleshStatusContents(mouseCommunication.MouseParam.batteryInfo, mouseCommunication.MouseParam.chargeStatus);
                    AppSyncData.MouseDeviceChanged(mouse.NameForAppSync);
                }
                else if (ReferenceEquals(sender, keyboardCommunication) && KeyboardDevice is KeyboardDeviceTab keyboard)
                {
                    OpenDeviceMenus(keyboard, keyboardCommunication.ModelName, keyboardCommunication.ProfileModelString2nd, DEVICE_TYPE.Keyboard);
                    AppSyncData.KeyboardDeviceChanged(keyboard.NameForAppSync);
                }
            });
        }

        private void OpenDeviceMenus(DeviceTabItemBase tab, string modelName, string modelName2nd, DEVICE_TYPE type)
        {
            // Returns when any menu is already visible, so later profile reads do not rename the
            // tab or repeat the checks.
            if (tab.MenuTabItems.Any(x => x.IsVisible))
            {
                return;
            }
            tab.Text = modelName;
            tab.Text2nd = modelName2nd;
            tab.NameForQuestionaire = modelName;
            foreach (var menu in tab.MenuTabItems)
            {
                menu.IsVisible = true;
            }
            tab.IsMenuTabVisible = true;
            tab.IsDeviceStatusVisible = true;
            // The selection, questionnaire, update and registration checks run only on the first
            // opening of the menus.
            SetSelectedDevice();
            CheckQuestionnaire();
            RetryCheckUpdate();
            settingViewModel.CheckShowProductResistDialog(modelName, true, type);
        }

        /// <summary>
        /// Mouse packets may carry the battery or charge state shown on the tab.
        /// </summary>
        private void HidDataReceived(object sender, HidDataEventArgs e)
        {
            // Only mouse packets are handled here; packets from any other sender are ignored.
            if (ReferenceEquals(sender, mouseCommunication))
            {
                Application.Current?.Dispatcher?.InvokeAsync(() =>
                    MouseDevice?.RefleshStatusContents(mouseCommunication.MouseParam.batteryInfo, mouseCommunication.MouseParam.chargeStatus));
            }
        }

        /// <summary>
        /// A device that stops answering shows its error page.
        /// </summary>
        private void HidError(object sender, HidErrorEventArgs e)
        {
            // Only timeouts lead to the error page; every other result is ignored here.
            if (e.Result != Communication.RESULT.TIMEOUT_ERROR)
            {
                return;
            }
            Application.Current?.Dispatcher?.InvokeAsync(() =>
            {
                // The sender picks the tab and its message, and only a tab that still exists is
                // switched to its error page.
                if (ReferenceEquals(sender, mouseCommunication) && MouseDevice != null)
                {
                    ShowDeviceError(MouseDevice, mouseErrorMessageViewModel, StringResources.STR_TITLE_ERROR_NOT_CONNECTED_MOUSE, StringResources.STR_ERROR_NOT_CONNECTED_MOUSE);
                }
                else if (ReferenceEquals(sender, keyboardCommunication) && KeyboardDevice != null)
                {
                    ShowDeviceError(KeyboardDevice, keyboardErrorMessageViewModel, StringResources.STR_DEVICE_IS_NOT_CONNECTED, StringResources.STR_ERROR_NOT_CONNECTED_DEVICE);
                }
            });
        }

        /// <summary>
        /// Null title and content leave the error page without text, which is how the boot-loader
        /// case shows its update page.
        /// </summary>
        private void ShowDeviceError(DeviceTabItemBase tab, HeadsetErrorMessageViewModel errorViewModel, string title, string content)
        {
            errorViewModel.ErrorTitle = title;
            errorViewModel.ErrorContent = content;
            // Hiding the menus and the status makes the tab show its error page; SetSelectedDevice
            // then updates the selection.
            tab.IsMenuTabVisible = false;
            tab.IsDeviceStatusVisible = false;
            SetSelectedDevice();
        }

        /// <summary>
        /// App Sync switched the profile of the device; a help popup of the old profile closes.
        /// </summary>
        public void NotifyProfileChanged(DEVICE_TYPE deviceType)
        {
            // The popup is closed whatever the device type.
            ClosePopUpWindow();
        }

        /// <summary>
        /// Clears the unsaved state of the keyboard (true) or mouse (false) pages, so App Sync can
        /// switch their profile without asking.
        /// </summary>
        public void ResetSaveButtonEnabled(bool isKeyboard)
        {
            // Clears the save flag of every settings page of the chosen device, four for the
            // keyboard and three for the mouse.
            if (isKeyboard)
            {
                keyboardKeySettingViewModel.IsProfileSaveButtonEnabled = false;
                keyboardActuationSettingsViewModel.IsProfileSaveButtonEnabled = false;
                keyboardIlluminationSettingsViewModel.IsProfileSaveButtonEnabled = false;
                keyboardDeviceSettingsViewModel.IsProfileSaveButtonEnabled = false;
            }
            else
            {
                mouseKeySettingViewModel.IsProfileSaveButtonEnabled = false;
                mouseFunctionSettingsViewModel.IsProfileSaveButtonEnabled = false;
                mouseDeviceSettingsViewModel.IsProfileSaveButtonEnabled = false;
            }
        }
        #endregion
    }
}
