/*
 * Connects the main view model to headsets that arrive through device-change events, and keeps the
 * headset tab, error pages and sound settings in step with the device's state. A headset change
 * closes any previous session, parses the device ID, and opens the HCI port to start enumeration,
 * or goes straight to the enumeration handler when no enumeration command is needed. When
 * enumeration finishes, HciEnumeration reads the model info, runs firmware and questionnaire
 * checks, and calls SetDeviceHeadset to show or hide features per model. Error events either retry
 * enumeration, show a Bluetooth-mode or update-not-completed page, or show the disconnected page.
 * Audio endpoint changes update a shared AudioControl and register the endpoints with the Discord
 * integration on a separate dispatcher.
 */
using System;
using System.Linq;
using System.IO.Ports;
using System.Windows;
using PCWidget.Communication;
using PCWidget.Model;
using PCWidget.View;
using Windows.UI.Notifications;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Toolkit.Uwp.Notifications;
using PCWidget.Utility;
using System.Threading;
using NAudio.CoreAudioApi;
using Windows.Media.MediaProperties;
using System.Windows.Threading;
using System.Text.Json;
using PCWidget.Properties;
using System.Net.Http;
using Microsoft.Win32;
using KeyboardMouseFwUpdateDll;
using static PCWidget.Communication.FwUpdaterDownloader;
using static PCWidget.ViewModel.SoundQualitySettingsViewModel;

namespace PCWidget.ViewModel
{
    public partial class MainViewModel : ViewModelBase
    {
        /// <summary>
        /// Find Device (Headset)
        /// </summary>
        private void FindDeviceHeadset()
        {
            // Set when at least one device kind has no debug model attached, which is the only
            // case that needs device notifications registered.
            bool isfind = false;

            // A new enumerator is created on each call, and only its Initialized handler is
            // attached unconditionally; each kind of device-change handler is attached only when
            // no debug model stands in for that kind of device.
            audioDeviceEnumerator = new AudioDeviceEnumerator();
            audioDeviceEnumerator.Initialized += AudioDeviceEnumerator_Initialized;

            if (headsetDebugModel == null)
            {
                audioDeviceEnumerator.HciDeviceChanged += HciDeviceChanged;
                audioDeviceEnumerator.AudioEndpointChanged += AudioEndpointChanged;
                isfind = true;
            }

            if (mouseDebugModel == null)
            {
                audioDeviceEnumerator.MouseDeviceChanged += MouseDeviceChanged;
                isfind = true;
            }

            if (keyboardDebugModel == null)
            {
                audioDeviceEnumerator.KeyboardDeviceChanged += KeyboardDeviceChanged;
                audioDeviceEnumerator.KeyboardVolumeDeviceChanged += KeyboardVolumeDeviceChanged;
                isfind = true;
            }

            // When every debug model is present, no handlers are attached and notifications are
            // never registered, so no change events are raised.
            if (isfind) audioDeviceEnumerator.RegisterDeviceNotification();
        }

        private void AudioDeviceEnumerator_Initialized(object sender, EventArgs e)
        {
            // Clears the tab marked as updating once the enumerator has finished its first pass.
            updatingTab = null;
        }

        /// <summary>
        /// Set Device for Display
        /// (Headset) 
        /// </summary>
        private void SetDeviceHeadset()
        {
            // The model ID comes from model info filled by enumeration or, for Bluetooth, from
            // HciEnumeration; it drives every visibility choice below.
            MODEL_ID hs_modelid = (MODEL_ID)hciCommunication.headsetParam.part1.modelInfo.modelID;
            bool isMicMuteButtonVisibileHS = true;
            // Model IDs with no case here leave every visibility flag at the value set for the
            // previous device, because there is no default branch.
            switch (hs_modelid)
            {
                case MODEL_ID.HDX_2959:
                    soundQualitySettingsViewModel.VolumeSettingsVisibility = Visibility.Visible;
                    soundQualitySettingsViewModel.NoiseCancelingVisibility = Visibility.Visible;
                    headsetSettingsViewModel.LEDAutoTurnOffVisibility = Visibility.Visible;
                    headsetSettingsViewModel.IsNoiseCancelingVisible = true;
                    headsetSettingsViewModel.BtControlVisible = true;
                    headsetSettingsViewModel.IsVPLangVisible = false;
                    headsetSettingsViewModel.IsDeviceInfoVisible = false;
                    headsetSettingsViewModel.IsVPLangToggleButtonVisible = false;
                    headsetSettingsViewModel.StartUpBlueToothModeVisible = true;
                    // Each model resets the cached mic-attached status before refreshing its text,
                    // so a value left from a previously connected headset is not shown; GH_H2 is
                    // the one case that skips this.
                    hciCommunication.headsetParam.part3.micAttachedStatus.micAttachedStatus = 0x00;
                    SetTextValueMicAttachedStatus();
                    HeadsetDevice?.RefleshStatusContents(hciCommunication.headsetParam.part3.btStatus);
                    break;
                case MODEL_ID.HDX_2960:
                    soundQualitySettingsViewModel.VolumeSettingsVisibility = Visibility.Visible;
                    soundQualitySettingsViewModel.NoiseCancelingVisibility = Visibility.Collapsed;
                    headsetSettingsViewModel.LEDAutoTurnOffVisibility = Visibility.Collapsed;
                    headsetSettingsViewModel.IsNoiseCancelingVisible = false;
                    headsetSettingsViewModel.BtControlVisible = true;
                    headsetSettingsViewModel.IsVPLangVisible = false;
                    headsetSettingsViewModel.IsDeviceInfoVisible = false;
                    headsetSettingsViewModel.IsVPLangToggleButtonVisible = false;
                    headsetSettingsViewModel.StartUpBlueToothModeVisible = true;
                    hciCommunication.headsetParam.part3.micAttachedStatus.micAttachedStatus = 0x00;
                    SetTextValueMicAttachedStatus();
                    HeadsetDevice?.RefleshStatusContents(hciCommunication.headsetParam.part3.btStatus);
                    break;
                case MODEL_ID.HDX_2961:
                case MODEL_ID.GH_IE:
                case MODEL_ID.GH_OB:
                    soundQualitySettingsViewModel.VolumeSettingsVisibility = Visibility.Collapsed;
                    soundQualitySettingsViewModel.NoiseCancelingVisibility = Visibility.Collapsed;
                    headsetSettingsViewModel.IsNoiseCancelingVisible = false;
                    headsetSettingsViewModel.LEDAutoTurnOffVisibility = Visibility.Collapsed;
                    headsetSettingsViewModel.BtControlVisible = false;
                    headsetSettingsViewModel.IsVPLangVisible = false;
                    headsetSettingsViewModel.IsDeviceInfoVisible = false;
                    headsetSettingsViewModel.IsVPLangToggleButtonVisible = false;
                    headsetSettingsViewModel.StartUpBlueToothModeVisible = false;
                    // These models also overwrite the cached battery, mic mute and Bluetooth
                    // status with 0xff, refresh their texts, and hide the system-settings menu
                    // item through isMicMuteButtonVisibileHS further down.
                    hciCommunication.headsetParam.part1.batteryInfo.batteryStatus = 0xff;
                    hciCommunication.headsetParam.part1.batteryInfo.remainingBattery = 0xff;

                    hciCommunication.headsetParam.part2.micVolume.micMute = 0xff;
                    hciCommunication.headsetParam.part3.btStatus.btStatus = 0xff;
                    hciCommunication.headsetParam.part3.micAttachedStatus.micAttachedStatus = 0x00;
                    isMicMuteButtonVisibileHS = false;
                    SetTextValueBatteryInfo();
                    SetTextValueMicVolume(false);
                    SetTextValueMicAttachedStatus();
                    HeadsetDevice?.RefleshStatusContents(hciCommunication.headsetParam.part3.btStatus);
                    break;
                case MODEL_ID.GH_M2:
                    soundQualitySettingsViewModel.VolumeSettingsVisibility = Visibility.Visible;
                    soundQualitySettingsViewModel.NoiseCancelingVisibility = Visibility.Collapsed;
                    headsetSettingsViewModel.LEDAutoTurnOffVisibility = Visibility.Collapsed;
                    headsetSettingsViewModel.IsNoiseCancelingVisible = false;
                    headsetSettingsViewModel.BtControlVisible = false;
                    headsetSettingsViewModel.IsVPLangVisible = true;
                    headsetSettingsViewModel.IsDeviceInfoVisible = false;
                    headsetSettingsViewModel.IsVPLangToggleButtonVisible = false;
                    headsetSettingsViewModel.StartUpBlueToothModeVisible = false;
                    
                    hciCommunication.headsetParam.part3.btStatus.btStatus = 0xff;
                    hciCommunication.headsetParam.part3.micAttachedStatus.micAttachedStatus = 0x00;

                    SetTextValueMicAttachedStatus();
                    HeadsetDevice?.RefleshStatusContents(hciCommunication.headsetParam.part3.btStatus);
                    break;
                case MODEL_ID.GTW:
                    soundQualitySettingsViewModel.VolumeSettingsVisibility = Visibility.Visible;
                    soundQualitySettingsViewModel.NoiseCancelingVisibility = Visibility.Visible;
                    headsetSettingsViewModel.LEDAutoTurnOffVisibility = Visibility.Collapsed;
                    headsetSettingsViewModel.IsNoiseCancelingVisible = true;
                    headsetSettingsViewModel.BtControlVisible = true;
                    headsetSettingsViewModel.IsVPLangVisible = true;
                    headsetSettingsViewModel.IsDeviceInfoVisible = true;
                    headsetSettingsViewModel.IsVPLangToggleButtonVisible = true;
                    headsetSettingsViewModel.StartUpBlueToothModeVisible = false;
                    hciCommunication.headsetParam.part3.btStatus.btStatus = 0xff;
                    HeadsetDevice?.RefleshStatusContents(hciCommunication.headsetParam.part3.btStatus);
                    hciCommunication.headsetParam.part3.micAttachedStatus.micAttachedStatus = 0x00;
                    SetTextValueMicAttachedStatus();
                    break;
                case MODEL_ID.GH_H2:
                    soundQualitySettingsViewModel.VolumeSettingsVisibility = Visibility.Visible;
                    soundQualitySettingsViewModel.NoiseCancelingVisibility = Visibility.Visible;
                    headsetSettingsViewModel.LEDAutoTurnOffVisibility = Visibility.Collapsed;
                    headsetSettingsViewModel.IsNoiseCancelingVisible = true;
                    headsetSettingsViewModel.BtControlVisible = true;
                    headsetSettingsViewModel.IsVPLangVisible = true;
                    headsetSettingsViewModel.IsDeviceInfoVisible = false;
                    headsetSettingsViewModel.IsVPLangToggleButtonVisible = true;
                    headsetSettingsViewModel.StartUpBlueToothModeVisible = true;
                    // Unlike the other models, GH_H2 passes the model info along with the
                    // Bluetooth status to the status refresh.
                    HeadsetDevice?.RefleshStatusContents(hciCommunication.headsetParam.part3.btStatus, hciCommunication.headsetParam.part1.modelInfo);
                    break;
            }
            // A zero model ID is the value OpenDeviceHeadset writes for a device still in its
            // update mode, so such a device shows connection quality just as HDX_2960 does.
            if ((byte)hs_modelid == 0 || hs_modelid == MODEL_ID.HDX_2960)
            {
                headsetSettingsViewModel.BlueToothConnectionQualityVisible = true;
            }
            else
            {
                headsetSettingsViewModel.BlueToothConnectionQualityVisible = false;
            }

            // GTW alone shows the impress, mic-mute and ESA controls and the incoming-permission
            // option, and it hides the auto-power-off combo box that every other model shows.
            if (MODEL_ID.GTW == hs_modelid)
            {
                soundQualitySettingsViewModel.ImpressVisibility = Visibility.Visible;
                soundQualitySettingsViewModel.MicMuteButtonVisible = true;
                headsetSettingsViewModel.ESAVisibility = Visibility.Visible;
                headsetSettingsViewModel.IsIncomingPermissionVisible = true;
                headsetSettingsViewModel.IsAutoPowerOffComboboxVisible = false;
            }
            else
            {
                soundQualitySettingsViewModel.ImpressVisibility = Visibility.Collapsed;
                soundQualitySettingsViewModel.MicMuteButtonVisible = false;
                headsetSettingsViewModel.ESAVisibility = Visibility.Collapsed;
                headsetSettingsViewModel.IsIncomingPermissionVisible = false;
                headsetSettingsViewModel.IsAutoPowerOffComboboxVisible = true;
            }
            // These properties are computed from the model rather than set, so change
            // notifications are raised explicitly to make bindings re-read them after the model
            // switch.
            headsetSettingsViewModel.RaisePropertyChanged(nameof(headsetSettingsViewModel.NoiseCancelSubTitle));
            headsetSettingsViewModel.RaisePropertyChanged(nameof(headsetSettingsViewModel.NoiseCancelGuideText));
            headsetSettingsViewModel.RaisePropertyChanged(nameof(headsetSettingsViewModel.IsFwVersionLeftRight));
            headsetSettingsViewModel.RaisePropertyChanged(nameof(headsetSettingsViewModel.IsFwVersionMono));
            soundQualitySettingsViewModel.RaisePropertyChanged(nameof(soundQualitySettingsViewModel.MicIsEnabled));
            soundQualitySettingsViewModel.RaisePropertyChanged(nameof(soundQualitySettingsViewModel.MicVolumeIsEnabled));

            // The tab's status area is rebuilt from the current cached parameters, so it reflects
            // the resets made in the switch above.
            HeadsetDeviceTab.MicDeviceStatus micDeviceStatus = new HeadsetDeviceTab.MicDeviceStatus(soundQualitySettingsViewModel.MicDeviceEnabled?.Value, hciCommunication.headsetParam.part2.micVolume.micMute, soundQualitySettingsViewModel.MicAttached);
            HeadsetDeviceTab.BatteryStatus batteryStatus = new HeadsetDeviceTab.BatteryStatus(hciCommunication.headsetParam);

            HeadsetDevice?.RefleshStatusContents(micDeviceStatus, batteryStatus);

            headsetErrorMessageViewModel.ErrorTitle = null; //HciEnumerationが呼ばれないケースがあるため、ここでもエラー表示を消去する。
            HeadsetDevice?.SetItemVisibility(MENU_TAB_TYPES.HEADSET_SOUND_SETTINGS, true, false);
            HeadsetDevice?.SetItemVisibility(MENU_TAB_TYPES.HEADSET_SYSTEM_SETTINGS, isMicMuteButtonVisibileHS, true);

            // AppSync and the selected device are updated only after all visibility is set; the
            // tab is then shown and the menu enabled.
            AppSyncData.HeadsetDeviceChanged(HeadsetDevice?.NameForAppSync);
            SetSelectedDevice();
            if (HeadsetDevice != null)
            {
                HeadsetDevice.IsDeviceStatusVisible = true;
                HeadsetDevice.IsMenuTabVisible = true;
            }
            MenuIsEnabled = true;

        }

        private bool OpenDeviceHeadset(HciDeviceChangedEventArgs e)
        {
            // Because && binds tighter than ||, the current page is cleared when no device is
            // selected and the settings view is not showing, or when the headset tab itself is
            // selected.
            if (SelectedDevice == null && CurrentPage != settingView || SelectedDevice?.DeviceTabMenuType == DeviceTabMenuType.Headset)
            {
                CurrentPage = null;
            }

            bool isOpened = true;

            // The enumeration message is shown first and stays visible until enumeration completes
            // or an error replaces it; RetryHsEnumeration relies on this title to tell that
            // enumeration is still in progress.
            headsetErrorMessageViewModel.ErrorTitle = HEADSET_ENUMERATION;
            headsetErrorMessageViewModel.ErrorContent = null;

            // The tab is added before any of the branches below, so HeadsetDevice already refers
            // to it when they hide its contents.
            AddDeviceTab(new Communication.HeadsetDeviceTab(e));

            // A host select switch in either PS5 position shows the slide-switch error instead of
            // opening a port; the method still returns true.
            if (e.HostSelectSwitchType == AudioDeviceEnumerator.HOST_SELECT_SWITCH_TYPE.PS5 ||
                e.HostSelectSwitchType == AudioDeviceEnumerator.HOST_SELECT_SWITCH_TYPE.PS5_MOBILE)
            {
                headsetErrorMessageViewModel.ErrorTitle = Properties.StringResources.STR_ERROR_TITLE_SLIDE_SWITCH_IS_PS5;
                headsetErrorMessageViewModel.ErrorContent = Properties.StringResources.STR_ERROR_SLIDE_SWITCH_IS_PS5;
                HeadsetDevice.IsDeviceStatusVisible = false;
                HeadsetDevice.IsMenuTabVisible = false;
                SetSelectedDevice();
            }
            else if (AudioDeviceEnumerator.IsOTA(e.ID))
            {
                headsetErrorMessageViewModel.ErrorTitle = HEADSET_UPDATE_NOT_COMPLETED;
                headsetErrorMessageViewModel.ErrorContent = null;
                HeadsetDevice.IsDeviceStatusVisible = false;
                HeadsetDevice.IsMenuTabVisible = false;
                hciCommunication.headsetParam.part1.modelInfo.modelID = 0;
                hciCommunication.headsetParam._2GHzConnectStatus.SetParam([0x01], MODEL_ID.HDX_2959);
                SetSelectedDevice();
            }
            else
            {
                bool success = true;

                // Only devices that need an enumeration command get the port opened; if OpenPort
                // throws, the exception is logged and the USB-port error is shown, and the method
                // returns false.
                if (e.IsEnumCommandRequired)
                {
                    try
                    {
                        hciCommunication.OpenPort(e);
                    }
                    catch (Exception exp)
                    {
                        Logger.Current.Exception(exp);
                        success = false;
                    }

                    if (success)
                    {
                        hciCommunication.StartEnumeration();
                    }
                    else
                    {
                        headsetErrorMessageViewModel.ErrorTitle = Properties.StringResources.STR_ERROR_TITLE_USB_PORT;
                        headsetErrorMessageViewModel.ErrorContent = Properties.StringResources.STR_ERROR_USB_PORT;
                        HeadsetDevice.IsDeviceStatusVisible = false;
                        HeadsetDevice.IsMenuTabVisible = false;
                        SetSelectedDevice();
                    }
                }
                else
                {
                    // Devices that need no enumeration command run the enumeration handlers
                    // directly, queued at background priority on the UI dispatcher, so they run
                    // after the tab and error state set above have been processed.
                    System.Windows.Application.Current.Dispatcher.InvokeAsync(() =>
                    {
                        HciEnumeration(null, null);
                        soundQualitySettingsViewModel.OnHciEnumeration(null, null);
                    }, DispatcherPriority.Background);

                }
                isOpened = success;
            }
            return isOpened;
        }


        private void CloseDeviceHeadset()
        {
            // The disconnect is logged while HeadsetInfo still holds the device; it is cleared
            // only afterwards.
            Logger.Current.DisconnectDevice(Logger.Current.HeadsetInfo);
            Logger.Current.HeadsetInfo = null;
            hciCommunication.ClosePort();

            HeadsetParam hd = hciCommunication.headsetParam;
            // The 2.4 GHz connection status is reset with two zero bytes, interpreted for the
            // model that was connected, and the cached firmware versions are cleared so the next
            // device starts without them.
            hd._2GHzConnectStatus.SetParam(new byte[2], (MODEL_ID)hd.part1.modelInfo.modelID);

            hd.fwVersion.Clear();

            // Subscribers are told that both the RX and TX sides are gone in a single event.
            deviceDisconnected?.Invoke(this, DEVICE_TYPE.HeadsetRX | DEVICE_TYPE.HeadsetTX);

            // The default-device handler is detached before audioControl is dropped; this handler
            // was attached when AudioEndpointChanged created the control.
            if (audioDeviceEnumerator != null && audioControl != null)
            {
                audioDeviceEnumerator.DefaultDeviceChanged -= audioControl.DefaultDeviceChanged;
            }

            soundQualitySettingsViewModel.AudioControl = null;

            audioControl = null;

            RemoveDeviceTab(HeadsetDevice);
        }

        private void AudioEndpointChanged(object sender, AudioEndpointChangedEventArgs e)
        {

            // The latest endpoint event is kept so that HciEnumeration can later read its
            // endpoints, and it returns early until one has arrived.
            currentAudioEndpoint = e;

            if (currentAudioEndpoint.AudioEndpoints != null)
            {
                // An existing AudioControl is pointed at the new endpoints. Its callback pushes
                // the game, mic and chat GUIDs and the current surround setting to the APO
                // communication on the UI thread, and null-conditionals pass null GUIDs when the
                // callback receives no control.
                if (audioControl != null)
                {
                    audioControl.SetDevice(currentAudioEndpoint.AudioEndpoints, currentAudioEndpoint.ID, (ac) =>
                    {
                        System.Windows.Application.Current.Dispatcher.InvokeAsync(() =>
                        {
                            HeadsetSettingsViewModelBase.apoCommunication.SetDevice(ac?.GameGuid, ac?.MicGuid, ac?.ChatGuid, e.ID, soundQualitySettingsViewModel.Surround);
                        });
                    });
                }
                else
                {
                    // On first use, a new AudioControl is created. Its callback hands the control
                    // to the sound quality view model and subscribes it to default-device changes
                    // on the UI thread; CloseDeviceHeadset later undoes both steps.
                    audioControl = new AudioControl(currentAudioEndpoint.AudioEndpoints, currentAudioEndpoint.ID, (ac) =>
                    {
                        System.Windows.Application.Current.Dispatcher.InvokeAsync(() =>
                        {
                            soundQualitySettingsViewModel.AudioControl = ac;
                            audioDeviceEnumerator.DefaultDeviceChanged += soundQualitySettingsViewModel.AudioControl.DefaultDeviceChanged;
                        });
                    });
                }

                ShowSoundSetting(e.AudioEndpoints);

                // Discord registration runs on its own dispatcher, because AddDiscordDevice may
                // block while it waits for the device stack.
                discordCommunicationDispatcher.InvokeAsync(() => {
                    AddDiscordDevice(e.AudioEndpoints, e.ID);

                });
            }
        }

        private void AddDiscordDevice(AudioEndpointInfo[] audioEndpoints, string id)
        {

            // stackChanging acts as a gate: WaitOne waits until no other change is in progress,
            // Reset closes the gate for others, and the Set at the end opens it again.
            DiscordCommunication.Current.stackChanging.WaitOne();
            DiscordCommunication.Current.stackChanging.Reset();

            foreach (AudioEndpointInfo endpoint in audioEndpoints)
            {
                string deviceType = DiscordCommunication.DeviceTypeOutput;
                string deviceName = endpoint.DeviceFriendlyName;

                bool result = true;
                // Endpoints are added only when the device ID is reported as Discord-supported;
                // otherwise result stays true and every endpoint is skipped.
                if (AudioDeviceEnumerator.IsDiscordSupported(id))
                {
                    result = false;
                }

                // Any text before the first occurrence of the searched marker is cut off. For
                // example, a friendly name of the form "Prefix (Marker Model - Chat)" becomes
                // "Marker Model - Chat)", and a name without the marker is kept whole.
                int index = deviceName.IndexOf("INZONE");

                if (index >= 0) deviceName = deviceName.Substring(index);

                // Game endpoints are skipped and the " - Chat" suffix is removed, so the chat
                // endpoints are listed under the bare device name; capture endpoints are
                // registered as input and all others as output.
                if (!deviceName.Contains(" - Game") && result == false)
                {

                    deviceName = deviceName.Replace(" - Chat", string.Empty);

                    if (endpoint.DataFlow == DataFlow.Capture)
                    {
                        deviceType = DiscordCommunication.DeviceTypeInput;
                    }

                    DiscordCommunication.Current.AddStackDevice(deviceType, endpoint.DeviceID, null, null, deviceName, null);
                }
            }
            DiscordCommunication.Current.stackChanging.Set();
        }

        private void HciDeviceChanged(object sender, HciDeviceChangedEventArgs e)
        {
            // All three notification flags are re-armed, so the battery, update and
            // default-sound-device notifications can be shown again for the newly connected
            // device.
            headsetBatteryToastNotification = true;
            headsetUpdateNotification = true;
            headsetDefaultSoundDeviceNotification = true;
            // The previous session is always closed first, even when the event reports that no
            // device is present.
            CloseDeviceHeadset();
            currentHsDevice = e;
            // Only port names starting with "COM" are kept as the COM port; any other name, or a
            // null name, clears it.
            if (e.PortName?.StartsWith("COM") ?? false)
            {
                Headset.ComPortName = e.PortName;
            }
            else
            {
                Headset.ComPortName = null;
            }
            if (e.ID != null && e.ID != "")
            {
                // The ID is split on "_" and "&", so an ID such as "VID_1234&PID_ABCD" yields four
                // parts, with VID 0x1234 and PID 0xABCD parsed as hexadecimal. Any other number of
                // parts leaves VID and PID unchanged.
                string[] strVidPid = Regex.Split(e.ID, "_|&", RegexOptions.IgnoreCase);

                if (strVidPid.Length == 4)
                {
                    Headset.VID = Convert.ToUInt16(strVidPid[1], 16);
                    Headset.PID = Convert.ToUInt16(strVidPid[3], 16);
                }

                Headset.InstanceID = e.PortName;
                soundQualitySettingsViewModel.ID = e.ID;
                MenuIsEnabled = true;
                OpenDeviceHeadset(e);
            }
            else
            {//EventClass.PROCESSEDが呼ばれず動作確認ダイアログ表示中に切断された場合の対策
                // An empty or null ID is treated as a disconnect: the pending update check time is
                // cleared, and AppSync is told on the UI thread that no headset is present.
                hsUpdateCheckTime = null;
                System.Windows.Application.Current?.Dispatcher?.Invoke(() =>
                {
                    AppSyncData.HeadsetDeviceChanged(null);
                });
            }
        }

        private void HciDataReceived(object sender, HciDataEventArgs e)
        {
            // Only event packets are handled; any other packet type is ignored.
            HciEventPacket hciEvent = e.Packet as HciEventPacket;

            if (hciEvent is not null)
            {
                // The cached display texts are refreshed for every event before the wait handles
                // below are released.
                SetTextValue(hciEvent.EventID, hciEvent.EventType);

                // Each wait handle releases a caller waiting for the reply to a request it sent,
                // so a missing case here would leave that caller to wait until it times out.
                switch (hciEvent.EventID)
                {
                    case EVENT_ID.WEARING_STATUS_DETECTOR_STATUS:
                        hsESAModeInOutNtfyWaiting.Set();
                        break;
                    case EVENT_ID.WEARING_STATUS_DETECTOR_PARAM:
                        hsESADetectionParamNtfyWaiting.Set();
                        break;
                    case EVENT_ID.WEARING_STATUS_DETECTOR_EXTENDED_PARAM:
                        hsESADetectionExParamNtfyWaiting.Set();
                        break;
                    case EVENT_ID.IMPRESS_INFO:
                        hsImpressInfoRetWaiting.Set();
                        break;
                    case EVENT_ID.IMPRESS_DATA:
                        // Impress data can arrive over several events, and the waiter is released
                        // only once the collected data reaches the announced length. For example,
                        // with a dataLength of 300, three events that each add 100 entries release
                        // it on the third.
                        if (hciCommunication.headsetParam.impressData.data.Count >= hciCommunication.headsetParam.impressInfo.dataLength)
                        {
                            hsImpressDataRetWaiting.Set();
                        }
                        break;
                    case EVENT_ID.MIC_VOLUME:
                        // Mic volume events of type NTFY_ACTIVE neither release the waiter nor
                        // refresh the mic volume text.
                        if (hciEvent.EventType != EVENT_TYPE.NTFY_ACTIVE)
                        {
                            hsMicVolumeResponseWaiting.Set();

                            SetTextValueMicVolume(true);
                        }
                        break;
                }
            }
        }

        private void HciEnumeration(object sender, HciDataEventArgs e)
        {
            // This handler runs after a port enumeration and also from the dispatcher in
            // OpenDeviceHeadset. It does nothing until a device event, an endpoint event and the
            // headset tab are all present.
            if (currentHsDevice == null || currentAudioEndpoint == null || HeadsetDevice == null)
            {
                return;
            }

            // A successful enumeration resets the retry counter used by RetryHsEnumeration.
            hsEnumRetryCount = 0;

            var hsInfo = hciCommunication.headsetParam.part1.modelInfo;

            //Headsetのバージョンチェック
            if (!string.IsNullOrEmpty(currentHsDevice.PortName) || AudioDeviceEnumerator.IsUpdateAvailable(currentHsDevice.ID))
            {
                // On the USB or update-capable path, any non-zero modelStatus turns on demo mode,
                // and a demo-mode device is checked for firmware updates only when its model ID is
                // 5.
                DemoMode = hsInfo.modelStatus != 0x00;

                //USB（非アップデートモード）か、アップデートデバイスなら、バージョンチェックを行う。
                if (!DemoMode || hsInfo.modelID == 5)
                {
                    RunCheckHsFwCanUpdate(false);
                }
            }
            else
            {
                //Bluetooth
                hsInfo.modelID = (byte)currentHsDevice.ModelId;

                SetHeadsetModel();

                Logger.Current.ConnectDevice(Logger.Current.HeadsetInfo);

            }

            HeadsetDevice.Text = hsInfo.DeviceName1st;
            HeadsetDevice.Text2nd = hsInfo.DeviceName2nd;
            // The questionnaire name swaps the "HDX-" prefix for "YY", so "HDX-100" becomes
            // "YY100".
            HeadsetDevice.NameForQuestionaire = hsInfo.ModelName.Replace("HDX-", "YY");

            CheckQuestionnaire();
            settingViewModel.CheckShowProductResistDialog(hsInfo.ModelName, true, DEVICE_TYPE.HeadsetRX | DEVICE_TYPE.HeadsetTX);

            // The low-battery check runs once per connection, because HciDeviceChanged and the RX
            // disconnect handler re-arm this flag and it is cleared here.
            if (headsetBatteryToastNotification)
            {
                headsetBatteryToastNotification = false;

                //電池残量20％未満の通知
                NotifyChangingCaseLowBattery();
            }

            ShowSoundSetting(currentAudioEndpoint.AudioEndpoints);

            // Model-specific visibility is applied last, after the device names and sound settings
            // have been set.
            SetDeviceHeadset();
        }

        private void HciError(object sender, HciErrorEventArgs e)
        {
            string x;

            // Each communication result is mapped to a message line that is logged under one error
            // code; results not listed here are logged as a generic error.
            switch (e.Result)
            {
                case Communication.RESULT.INVALID_HCI_FORMAT_HEADER:
                    x = "Invalid HCI Format Header\r\n";
                    break;
                case Communication.RESULT.INVALID_SRC_ID:
                    x = "Invalid Source ID\r\n";
                    break;
                case Communication.RESULT.INVALID_DST_ID:
                    x = "Invalid Destination ID\r\n";
                    break;
                case Communication.RESULT.INVALID_EVENT_TYPE:
                    x = "Invalid Event Type\r\n";
                    break;
                case Communication.RESULT.INVALID_EVENT_ID:
                    x = "Invalid Event ID\r\n";
                    break;
                case Communication.RESULT.CHECK_SUM_ERROR:
                    x = "Check Sum Error\r\n";
                    break;
                case Communication.RESULT.ENUMERATION_ERROR:
                    x = "Enumeration Error\r\n";
                    break;
                case Communication.RESULT.TIMEOUT_ERROR:
                    x = "Timeout Error\r\n";
                    break;
                case Communication.RESULT.INVALID_PACKET_TYPE:
                    x = "Invalid Packet Type\r\n";
                    break;
                case Communication.RESULT.INVALID_OP_CODE:
                    x = "Invalid OP Code\r\n";
                    break;
                case Communication.RESULT.INVALID_OP_CODE_DATA:
                    x = "Invalid OP Code Data\r\n";
                    break;
                case Communication.RESULT.INVALID_EVENT_DATA:
                    x = "Invalid Event Data\r\n";
                    break;
                default:
                    x = "Error\r\n";
                    break;
            }

            Logger.Current.Error(x, ErrorCode.HciCommunicationError);
        }

        private void HciHeadsetError(object sender, HciErrorEventArgs e)
        {
            switch (e.Result)
            {
                // On an RX disconnect, the notifications are re-armed and the logged device info
                // and firmware versions are cleared, but the tab stays and only RX is reported as
                // disconnected. This differs from CloseDeviceHeadset, which removes the tab and
                // reports both sides.
                case Communication.RESULT.RX_DEVICE_DISCONECTED:
                    headsetBatteryToastNotification = true;
                    headsetUpdateNotification = true;
                    Logger.Current.DisconnectDevice(Logger.Current.HeadsetInfo);
                    Logger.Current.HeadsetInfo = null;
                    hciCommunication.headsetParam.fwVersion.Clear();
                    ShowHsDisconnectedPage();
                    deviceDisconnected?.Invoke(this, DEVICE_TYPE.HeadsetRX);
                    break;
                // The device asks for another enumeration pass: the page is reset under the same
                // rule as OpenDeviceHeadset, and the enumeration message is shown again before the
                // second enumeration starts.
                case Communication.RESULT.START_ENUMERATION:
                    if (SelectedDevice == null && CurrentPage != settingView || SelectedDevice?.DeviceTabMenuType == DeviceTabMenuType.Headset)
                    {
                        CurrentPage = null;
                    }
                    headsetErrorMessageViewModel.ErrorTitle = HEADSET_ENUMERATION;
                    headsetErrorMessageViewModel.ErrorContent = null;
                    hciCommunication.StartEnumerationSecond();
                    break;
                case Communication.RESULT.TX_OTA_MODE:
                case Communication.RESULT.RX_OTA_MODE:
                case Communication.RESULT.OTA_STATUS:
                    headsetErrorMessageViewModel.ErrorTitle = HEADSET_UPDATE_NOT_COMPLETED;
                    headsetErrorMessageViewModel.ErrorContent = null;
                    HeadsetDevice.IsMenuTabVisible = false;
                    HeadsetDevice.IsDeviceStatusVisible = false;
                    SetSelectedDevice();
                    break;
                // Malformed packets during enumeration lead to a retry rather than an error page.
                case Communication.RESULT.INVALID_HCI_FORMAT_HEADER:
                case Communication.RESULT.INVALID_PACKET_TYPE:
                case Communication.RESULT.INVALID_OP_CODE:
                case Communication.RESULT.INVALID_OP_CODE_DATA:
                case Communication.RESULT.INVALID_EVENT_DATA:
                    RetryHsEnumeration();
                    break;
                // Bluetooth mode, along with every other listed protocol and timeout failure, is
                // reported as a switch to Bluetooth and shows the Bluetooth-mode error page.
                case Communication.RESULT.BLUE_TOOTH_MODE:
                case Communication.RESULT.INVALID_SRC_ID:
                case Communication.RESULT.INVALID_DST_ID:
                case Communication.RESULT.INVALID_EVENT_TYPE:
                case Communication.RESULT.INVALID_EVENT_ID:
                case Communication.RESULT.CHECK_SUM_ERROR:
                case Communication.RESULT.ENUMERATION_ERROR:
                case Communication.RESULT.TIMEOUT_ERROR:
                    connectionDestinationModeChanged?.Invoke(this, CONNECTION_DESTINATION_MODE.BT);
                    headsetErrorMessageViewModel.ErrorTitle = Properties.StringResources.STR_ERROR_TITLE_MODE_IS_BLUETOOTH;
                    headsetErrorMessageViewModel.ErrorContent = Properties.StringResources.STR_ERROR_MODE_IS_BLUETOOTH;
                    HeadsetDevice.IsMenuTabVisible = false;
                    HeadsetDevice.IsDeviceStatusVisible = false;
                    SetSelectedDevice();
                    break;
            }
        }

        private void RetryHsEnumeration()
        {
            // Retries happen only while the enumeration message is still showing, so an error that
            // arrives after enumeration has finished or failed is ignored.
            if (headsetErrorMessageViewModel.ErrorTitle == HEADSET_ENUMERATION)
            {
                if (hsEnumRetryCount < HS_ENUM_RETRY_MAX)
                {
                    // Each retry turns COM communication off and back on. After HS_ENUM_RETRY_MAX
                    // retries, the counter is reset and the disconnected page is shown; a
                    // successful HciEnumeration also resets the counter.
                    ++hsEnumRetryCount;
                    SetComCommunicateOff();
                    SetComCommunicateOn();
                }
                else
                {
                    hsEnumRetryCount = 0;
                    ShowHsDisconnectedPage();
                }
            }
        }

        private void ShowHsDisconnectedPage()
        {
            // Unlike the other error paths, the null check lets this one run after the headset tab
            // has already been removed.
            headsetErrorMessageViewModel.ErrorTitle = HEADSET_RX_DISCONNECTED;
            if (HeadsetDevice != null)
            {
                HeadsetDevice.IsMenuTabVisible = false;
                HeadsetDevice.IsDeviceStatusVisible = false;
            }
            SetSelectedDevice();

        }

    }
}
