/*
 * Receives Windows Core Audio endpoint notifications through NAudio's IMMNotificationClient, whose
 * five callbacks are the methods here, and declares events for audio device changes and default
 * device changes. Two private nested classes describe a connected device (its audio endpoints, HID
 * device paths, serial port name and a ready flag) and a supported device profile (expected
 * endpoint count and whether it uses a COM port or HID).
 */
using Microsoft.Win32;
using NAudio.CoreAudioApi;
using NAudio.CoreAudioApi.Interfaces;
using PCWidget.Features.Record;
using PCWidget.Innzone.Communication;
using PCWidget.Innzone.Features.Audio;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Text.Json;
using System.Windows.Interop;
using static System.Net.Mime.MediaTypeNames;

namespace PCWidget.Communication
{
    public class AudioDeviceEnumerator : IMMNotificationClient
    {
        #region AudioDevice
        //  接続デバイスの情報
        private class ConnectedDeviceInfo
        {
            List<AudioEndpointInfo> _audioEndpoints = new List<AudioEndpointInfo>();
            public List<AudioEndpointInfo> AudioEndpoints => _audioEndpoints;
            public string InstanceID { get; }
            public string ID { get; }
            public string PortName { get; set; }
            List<string> _hidDevices = new List<string>();
            public List<string> HidDevices => _hidDevices;
            public bool Ready { get; set; }
        }

        //  対象デバイスの情報
        private class SupportedDeviceInfo
        {
            public string ID { get; }
            public int NumAudioEndpoints { get; }
            public bool UseComPort { get; }
            public bool UseHid { get; }
        }
        #endregion
        public event EventHandler<AudioDeviceChangedEventArgs> AudioDeviceChanged;
        public event EventHandler<DefaultDeviceChangedEventArgs> DefaultDeviceChanged;

        public void RegisterDeviceNotification()
        {
        }
        public void UnregisterDeviceNotification()
        {

        }

        /// <summary>
        /// Core Audio calls this and the other callbacks only after the object is registered with a
        /// device enumerator, and the calls arrive on a system thread, not the UI thread.
        /// </summary>
        public void OnDeviceStateChanged(string deviceID, DeviceState newState)
        {
        }

        public void OnDeviceAdded(string deviceID)
        {
        }

        public void OnDeviceRemoved(string deviceID)
        {
        }

        /// <summary>
        /// flow says whether a render or capture default changed, and role says which default
        /// changed: console, multimedia or communications.
        /// </summary>
        public void OnDefaultDeviceChanged(DataFlow flow, Role role, string defaultDeviceID)
        {
        }

        public void OnPropertyValueChanged(string deviceID, PropertyKey key)
        {
        }
    }
}
