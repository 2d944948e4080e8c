/*
 * Tracks which devices from a fixed VID/PID table are attached, merging three Windows sources into
 * one list: Core Audio endpoints through NAudio, serial ports, and HID interfaces found through
 * WMI and WM_DEVICECHANGE messages. Every add or remove path climbs from an interface instance ID
 * to its parent device node, matches that node against supportedDevices, updates one
 * ConnectedDeviceInfo and recomputes its Ready flag. UpdateLastConnectedDevice then rebuilds the
 * per-category pick of the most recently touched ready device. It compares the new pick with the
 * previous one, raises the typed change events and persists the picks through RegistryData.
 * RegisterDeviceNotification needs the main window to exist, and no change events are raised until
 * its initial scan has finished.
 */
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Text;
using PCWidget.Model;
using PCWidget.Utility;
using PCWidget.ViewModel;
using NAudio.CoreAudioApi;
using NAudio.CoreAudioApi.Interfaces;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using System;

namespace PCWidget.Communication;

/// <summary>
/// Implements IMMNotificationClient so that NAudio reports endpoint state and default-device
/// changes here. Endpoint state changes are pushed onto the application dispatcher before they
/// touch the shared lists. Default-device changes are forwarded as they arrive.
/// </summary>
public class AudioDeviceEnumerator : IMMNotificationClient
{
    #region HOST_SELECT_SWITCH_TYPE

    /// <summary>
    /// Host select switch kind stored per table entry. Every mouse and keyboard entry uses NONE.
    /// </summary>
    public enum HOST_SELECT_SWITCH_TYPE
    {
        PC, // PC
        PS5, // PS5
        PS5_MOBILE, // PS5 and MOBILE
        NONE = 255 // Not support
    }

    #endregion

    #region SupportedDeviceInfo

    /// <summary>
    /// Immutable description of one supported VID/PID. The primary constructor parameters are
    /// copied into get-only properties, and the isPs5 parameter feeds HostSelectSwitchType.
    /// </summary>
    public class SupportedDeviceInfo(
        string id,
        Dictionary<COMMUNICATION_PROTOCOL, string> hidDevice,
        int needNumAudioEndpoints,
        int maxNumAudioEndpoints,
        COMMUNICATION_PROTOCOL protocol,
        HOST_SELECT_SWITCH_TYPE isPs5,
        bool isEnumCommandReq,
        bool isUpdAvailable,
        string icon,
        bool hasMic,
        bool asmIsNeeded,
        bool isDiscord,
        MODEL_ID? model = null)
    {
        /// <summary>
        /// "VID_xxxx&amp;PID_xxxx" text. AddDevice and GetCommunicationProtocolFromInstancePath
        /// look for it as a case-insensitive substring of an instance path. The IsXxx helpers
        /// compare it with ordinal ==, so a caller's casing must match the table exactly.
        /// </summary>
        public string ID { get; } = id;
        /// <summary>
        /// Maps a protocol to text that a HID instance ID must contain, for example "MI_02" or
        /// "MI_01&amp;COL04". It is null for entries that are found only through audio endpoints or
        /// serial ports. AddHid uses it to choose the TX path key, and UpdateReadyProperty uses it
        /// for hidReady.
        /// </summary>
        public Dictionary<COMMUNICATION_PROTOCOL, string> HidDevicePath { get; } = hidDevice;
        /// <summary>
        /// Minimum number of audio endpoints before a device counts as Ready. UpdateReadyProperty
        /// applies it only to the COM, HID and H3 protocols.
        /// </summary>
        public int NeedNumAudioEndpoints { get; } = needNumAudioEndpoints;
        public int MaxNumAudioEndpoints { get; } = maxNumAudioEndpoints;
        /// <summary>
        /// Chooses the readiness rule in UpdateReadyProperty and whether AddComPort or AddHid
        /// records a TX path. It is also the key under which a picked device is stored in
        /// lastConnectedDevices.
        /// </summary>
        public COMMUNICATION_PROTOCOL CommunicationProtocol { get; } = protocol;
        public HOST_SELECT_SWITCH_TYPE HostSelectSwitchType { get; } = isPs5;
        public bool IsEnumCommandRequired { get; } = isEnumCommandReq;
        public bool IsUpdateAvailable { get; } = isUpdAvailable;
        /// <summary>
        /// IsBuds identifies buds entries by comparing this text with "MENU_BUDS".
        /// </summary>
        public string IconName { get; } = icon;
        public bool HasMic { get; } = hasMic;
        public bool AsmIsNeeded { get; } = asmIsNeeded;
        public bool IsDiscordSupported { get; } = isDiscord;
        /// <summary>
        /// Null for the mouse and keyboard entries, so GetHeadsetModelId returns null for them.
        /// </summary>
        public MODEL_ID? ModelId { get; } = model;
    }

    #endregion

    /// <summary>
    /// Static table of every recognised device. Lookups use FirstOrDefault, so the first match
    /// wins. All IDs have the same length and are distinct, so no ID contains another, and order
    /// only matters if a path contains two different IDs. Several entries share a ModelId and
    /// differ only in PID and protocol, so the same product can appear under different table rows.
    /// </summary>
    private static readonly SupportedDeviceInfo[] supportedDevices =
    [
        new(
            "VID_054C&PID_0E53", // headset H3 bluetooth wired
            null,
            needNumAudioEndpoints: 1, // chat audio
            maxNumAudioEndpoints: 3, // chat audio, game audio, streamer audio
            COMMUNICATION_PROTOCOL.COM,
            HOST_SELECT_SWITCH_TYPE.PC,
            isEnumCommandReq: true,
            isUpdAvailable: true,
            icon: "MENU_HEADSET",
            hasMic: true,
            asmIsNeeded: false,
            isDiscord: true,
            MODEL_ID.GH_M2
        ),
        new(
            "VID_054C&PID_0E4C", // headset H3 ps5 bluetooth wired
            null,
            needNumAudioEndpoints: 0,
            maxNumAudioEndpoints: 2,
            COMMUNICATION_PROTOCOL.PS5,
            HOST_SELECT_SWITCH_TYPE.PS5,
            isEnumCommandReq: true,
            isUpdAvailable: true,
            icon: "MENU_HEADSET",
            hasMic: true,
            asmIsNeeded: false,
            isDiscord: true,
            MODEL_ID.GH_M2
        ),
        new(
            "VID_054C&PID_0E61", // headset H3 OTA Dummy device , Playstation Acoustic Device 2 Voice Logger(Microphone)
            null,
            needNumAudioEndpoints: 0,
            maxNumAudioEndpoints: 0,
            COMMUNICATION_PROTOCOL.OTA,
            HOST_SELECT_SWITCH_TYPE.PC,
            isEnumCommandReq: true,
            isUpdAvailable: true,
            icon: "MENU_HEADSET",
            hasMic: false,
            asmIsNeeded: false,
            isDiscord: false,
            MODEL_ID.GH_M2
        ),

        // Headset HD Dongle
        new(
            "VID_054C&PID_0DFD", // Coconut
            hidDevice: null,
            needNumAudioEndpoints: 1, // chat audio
            maxNumAudioEndpoints: 2, // chat audio, game audio
            COMMUNICATION_PROTOCOL.H3,
            HOST_SELECT_SWITCH_TYPE.PC,
            isEnumCommandReq: false, // didn't use DD for communications to HS
            isUpdAvailable: false,
            icon: "MENU_HEADSET",
            hasMic: true,
            asmIsNeeded: true,
            isDiscord: true,
            MODEL_ID.GH_H2
        ),
        new(
            "VID_054C&PID_0E47", // Pear
            hidDevice: null,
            needNumAudioEndpoints: 1, // chat audio
            maxNumAudioEndpoints: 1, // chat audio
            COMMUNICATION_PROTOCOL.H3,
            HOST_SELECT_SWITCH_TYPE.PC,
            isEnumCommandReq: false, // didn't use DD for communications to HS
            isUpdAvailable: false,
            icon: "MENU_HEADSET",
            hasMic: false,
            asmIsNeeded: true,
            isDiscord: true,
            MODEL_ID.GH_H2
        ),

        // HaloHalo
        new(
            "VID_054C&PID_0EC0",
            hidDevice: null,
            needNumAudioEndpoints: 0,
            maxNumAudioEndpoints: 2, // CHAT, GAME
            COMMUNICATION_PROTOCOL.PS5,
            HOST_SELECT_SWITCH_TYPE.PS5,
            isEnumCommandReq: true,
            isUpdAvailable: true,
            icon: "MENU_HEADSET",
            hasMic: true,
            asmIsNeeded: false,
            isDiscord: false,
            MODEL_ID.HDX_2959 // HDX_2959 and HDX_2960
        ),
        new(
            "VID_054C&PID_0EBF",
            hidDevice: new()
            {
                { COMMUNICATION_PROTOCOL.HID, "MI_05&COL03" }, // COMMUNICATION_PROTOCOL.HID not used
            },
            needNumAudioEndpoints: 1, // chat audio
            maxNumAudioEndpoints: 3, // chat audio, game audio, streamer audio
            COMMUNICATION_PROTOCOL.HID,
            HOST_SELECT_SWITCH_TYPE.PC,
            isEnumCommandReq: true,
            isUpdAvailable: true,
            icon: "MENU_HEADSET",
            hasMic: true,
            asmIsNeeded: false,
            isDiscord: false,
            MODEL_ID.HDX_2959 // HDX_2959 and HDX_2960
        ),
        // Buds HaloHalo
        new(
            "VID_054C&PID_0EC3",
            hidDevice: null,
            needNumAudioEndpoints: 0,
            maxNumAudioEndpoints: 2, // CHAT, GAME
            COMMUNICATION_PROTOCOL.PS5,
            HOST_SELECT_SWITCH_TYPE.PS5_MOBILE,
            isEnumCommandReq: true,
            isUpdAvailable: true,
            icon: "MENU_BUDS",
            hasMic: true,
            asmIsNeeded: false,
            isDiscord: false,
            MODEL_ID.HDX_2961
        ),
        new(
            "VID_054C&PID_0EC2",
            hidDevice: new()
            {
                { COMMUNICATION_PROTOCOL.HID, "MI_05&COL03" }, // COMMUNICATION_PROTOCOL.HID not used
            },
            needNumAudioEndpoints: 1, // chat audio
            maxNumAudioEndpoints: 3, // chat audio, game audio, streamer audio
            COMMUNICATION_PROTOCOL.HID,
            HOST_SELECT_SWITCH_TYPE.PC,
            isEnumCommandReq: true,
            isUpdAvailable: true,
            icon: "MENU_BUDS",
            hasMic: true,
            asmIsNeeded: false,
            isDiscord: false,
            MODEL_ID.HDX_2961
        ),
        // HaloHaloWireless
        new(
            "VID_054C&PID_0FA9",
            hidDevice: null,
            needNumAudioEndpoints: 0,
            maxNumAudioEndpoints: 2, // CHAT, GAME
            COMMUNICATION_PROTOCOL.PS5,
            HOST_SELECT_SWITCH_TYPE.PS5_MOBILE,
            isEnumCommandReq: true,
            isUpdAvailable: true,
            icon: "MENU_HEADSET",
            hasMic: true,
            asmIsNeeded: false,
            isDiscord: false,
            MODEL_ID.HDX_2960 // HDX_2959 and HDX_2960
        ),
        new(
            "VID_054C&PID_0FA8",
            hidDevice: new()
            {
                { COMMUNICATION_PROTOCOL.HID, "MI_05&COL03" }, // COMMUNICATION_PROTOCOL.HID not used
            },
            needNumAudioEndpoints: 1, // chat audio
            maxNumAudioEndpoints: 3, // chat audio, game audio, streamer audio
            COMMUNICATION_PROTOCOL.HID,
            HOST_SELECT_SWITCH_TYPE.PC,
            isEnumCommandReq: true,
            isUpdAvailable: true,
            icon: "MENU_HEADSET",
            hasMic: true,
            asmIsNeeded: false,
            isDiscord: false,
            MODEL_ID.HDX_2960 // HDX_2959 and HDX_2960
        ),

        // Gemini Headset
        new(
            "VID_054C&PID_0F80",
            hidDevice: null,
            needNumAudioEndpoints: 1, // mono or stereo chat audio
            maxNumAudioEndpoints: 1, // chat audio
            COMMUNICATION_PROTOCOL.H3,
            HOST_SELECT_SWITCH_TYPE.PC,
            isEnumCommandReq: false,
            isUpdAvailable: false,
            icon: "MENU_IE",
            hasMic: false,
            asmIsNeeded: true,
            isDiscord: false,
            MODEL_ID.GH_IE
        ),
        new(
            "VID_054C&PID_0F81",
            hidDevice: null,
            needNumAudioEndpoints: 1, // stereo chat audio
            maxNumAudioEndpoints: 2, // chat audio + streamer audio
            COMMUNICATION_PROTOCOL.H3,
            HOST_SELECT_SWITCH_TYPE.PC,
            isEnumCommandReq: false,
            isUpdAvailable: false,
            icon: "MENU_IE",
            hasMic: true,
            asmIsNeeded: true,
            isDiscord: false,
            MODEL_ID.GH_IE
        ),
        //OB headset
        new(
            "VID_054C&PID_0FC1",
            hidDevice: null,
            needNumAudioEndpoints: 1, // mono chat audio
            maxNumAudioEndpoints: 1, // chat audio
            COMMUNICATION_PROTOCOL.H3, //PS5 not used
            HOST_SELECT_SWITCH_TYPE.PC,
            isEnumCommandReq: false, //PS5 not used
            isUpdAvailable: false,
            icon: "MENU_HEADSET",
            hasMic: false,
            asmIsNeeded: true,
            isDiscord: false,
            MODEL_ID.GH_OB
        ),
        new(
            "VID_054C&PID_0FC0",
            hidDevice: null,
            needNumAudioEndpoints: 1, // stereo chat audio
            maxNumAudioEndpoints: 2, // chat audio + streamer audio
            COMMUNICATION_PROTOCOL.H3,
            HOST_SELECT_SWITCH_TYPE.PC,
            isEnumCommandReq: false,
            isUpdAvailable: false,
            icon: "MENU_HEADSET",
            hasMic: true,
            asmIsNeeded: true,
            isDiscord: false,
            MODEL_ID.GH_OB
        ),

        // Fang mouse
        new(
            "VID_054C&PID_0FAE",
            hidDevice: new()
            {
                { COMMUNICATION_PROTOCOL.MOUSE_MOUSE, "MI_02" }, // mouse
            },
            needNumAudioEndpoints: 0,
            maxNumAudioEndpoints: 0,
            COMMUNICATION_PROTOCOL.MOUSE_MOUSE,
            HOST_SELECT_SWITCH_TYPE.NONE,
            isEnumCommandReq: true,
            isUpdAvailable: true,
            icon: "MENU_MOUSE",
            hasMic: false,
            asmIsNeeded: false,
            isDiscord: false
        ),
        new(
            "VID_054C&PID_0FAF",
            hidDevice: new()
            {
                { COMMUNICATION_PROTOCOL.MOUSE_DONGLE, "MI_02" }, // dongle
            },
            needNumAudioEndpoints: 0,
            maxNumAudioEndpoints: 0,
            COMMUNICATION_PROTOCOL.MOUSE_DONGLE,
            HOST_SELECT_SWITCH_TYPE.NONE,
            isEnumCommandReq: true,
            isUpdAvailable: true,
            icon: "MENU_MOUSE",
            hasMic: false,
            asmIsNeeded: false,
            isDiscord: false
        ),
        // Fang boot loader mode
        new(
            "VID_054C&PID_0FB1",
            hidDevice: new()
            {
                { COMMUNICATION_PROTOCOL.MOUSE_MOUSE_BOOTLOADER, "VID_054C&PID_0FB1" },
            },
            needNumAudioEndpoints: 0,
            maxNumAudioEndpoints: 0,
            COMMUNICATION_PROTOCOL.MOUSE_MOUSE_BOOTLOADER,
            HOST_SELECT_SWITCH_TYPE.NONE,
            isEnumCommandReq: false,
            isUpdAvailable: true,
            icon: "MENU_MOUSE",
            hasMic: false,
            asmIsNeeded: false,
            isDiscord: false
        ),
        new(
            "VID_054C&PID_0FB2",
            hidDevice: new()
            {
                { COMMUNICATION_PROTOCOL.MOUSE_DONGLE_BOOTLOADER, "VID_054C&PID_0FB2" },
            },
            needNumAudioEndpoints: 0,
            maxNumAudioEndpoints: 0,
            COMMUNICATION_PROTOCOL.MOUSE_DONGLE_BOOTLOADER,
            HOST_SELECT_SWITCH_TYPE.NONE,
            isEnumCommandReq: false,
            isUpdAvailable: true,
            icon: "MENU_MOUSE",
            hasMic: false,
            asmIsNeeded: false,
            isDiscord: false
        ),

        // Crux keyboard
        new(
            "VID_054C&PID_0FB0",
            hidDevice: new()
            {
                { COMMUNICATION_PROTOCOL.KEYBOARD, "MI_02" }, // keyboard
                { COMMUNICATION_PROTOCOL.KEYBOARD_VOLUME, "MI_01&COL04" }, // volume control
            },
            needNumAudioEndpoints: 0,
            maxNumAudioEndpoints: 0,
            COMMUNICATION_PROTOCOL.KEYBOARD,
            HOST_SELECT_SWITCH_TYPE.NONE,
            isEnumCommandReq: true,
            isUpdAvailable: true,
            icon: "MENU_KEYBORD",
            hasMic: false,
            asmIsNeeded: false,
            isDiscord: false
        ),
        // Crux boot loader mode
        new(
            "VID_054C&PID_0FB3",
            hidDevice: new()
            {
                { COMMUNICATION_PROTOCOL.KEYBOARD_BOOTLOADER, "VID_054C&PID_0FB3" },
            },
            needNumAudioEndpoints: 0,
            maxNumAudioEndpoints: 0,
            COMMUNICATION_PROTOCOL.KEYBOARD_BOOTLOADER,
            HOST_SELECT_SWITCH_TYPE.NONE,
            isEnumCommandReq: false,
            isUpdAvailable: true,
            icon: "MENU_KEYBORD",
            hasMic: false,
            asmIsNeeded: false,
            isDiscord: false
        )
    ];

    public static string DummyPort { get; set; }

    /// <summary>
    /// Created in RegisterDeviceNotification and disposed and nulled in
    /// UnregisterDeviceNotification. AddAudioEndpoint and OnDeviceStateChanged call GetDevice on
    /// it, so they depend on registration having run. A call after unregistering throws, and the
    /// surrounding catch only logs it.
    /// </summary>
    private MMDeviceEnumerator enumerator;
    /// <summary>
    /// Main window HwndSource whose hook routes WM_DEVICECHANGE messages to WndProc. It is kept so
    /// the hook can be removed again.
    /// </summary>
    private System.Windows.Interop.HwndSource source;
    /// <summary>
    /// Prevents a second registration. It also stays false during the initial scan, so the
    /// UpdateLastConnectedDevice calls made by each add do nothing, and the first real pick happens
    /// once, with registry preferences.
    /// </summary>
    private bool initialized;
    /// <summary>
    /// Ordered by recency. AddDevice moves a device to the end whenever a non-audio source touches
    /// it, and the picking code takes LastOrDefault, so the newest ready device wins a category.
    /// </summary>
    private List<ConnectedDeviceInfo> connectedDevices = [];
    /// <summary>
    /// Devices whose endpoints, paths or HIDs changed since the last UpdateLastConnectedDevice
    /// call. Entries may repeat, because the Except calls that read it also remove duplicates. The
    /// list is cleared at the end of every update, including updates made before initialization.
    /// </summary>
    private List<ConnectedDeviceInfo> stateChangedDevices = [];
    /// <summary>
    /// Current pick per protocol key. It is rebuilt from scratch on every update and compared with
    /// a snapshot of the previous version to decide which events to raise.
    /// </summary>
    private Dictionary<COMMUNICATION_PROTOCOL, ConnectedDeviceInfo> lastConnectedDevices = [];

    #region Private Subclasses

    /// <summary>
    /// One physical device, keyed by the parent instance ID left after interface levels
    /// ("&amp;MI_") are climbed past. It collects audio endpoints, HID instance IDs and TX paths
    /// from all three sources.
    /// </summary>
    private class ConnectedDeviceInfo
    {
        /// <summary>
        /// ID takes the first VID/PID pair in the path, keeping the path's casing, for example
        /// "VID_054C&amp;PID_0E53" from "USB\VID_054C&amp;PID_0E53\6&amp;1A2B". AddDevice
        /// constructs this only after the path has matched a table ID, so the regex finds a match
        /// there. Otherwise ID would stay null.
        /// </summary>
        public ConnectedDeviceInfo(string parentInstanceID, COMMUNICATION_PROTOCOL registryStoredProtocol)
        {
            ParentInstanceID = parentInstanceID;
            var match = Regex.Match(ParentInstanceID, @"VID_[0-9A-F]{4}&PID_[0-9A-F]{4}", RegexOptions.IgnoreCase);
            if (match.Success)
            {
                ID = match.Value;
            }
            RegistryStoredProtocol = registryStoredProtocol;
        }

        public string ParentInstanceID { get; }
        public string ID { get; }
        /// <summary>
        /// Value stored in and compared with the registry. It returns the TX path registered under
        /// the protocol given at construction, or the parent instance ID if that path is absent.
        /// For example, a COM-protocol headset on port COM5 yields "COM5", while an H3 dongle with
        /// no TX path yields its parent instance ID.
        /// </summary>
        public string RegistryStoredDeviceInfo
        {
            get
            {
                if (RegistryStoredProtocol == null) { return ParentInstanceID; }
                if (!TXCommunicationPath.TryGetValue(RegistryStoredProtocol.Value, out var info)) { return ParentInstanceID; }
                return info;
            }
        }
        /// <summary>
        /// Set only by UpdateReadyProperty. Only devices with Ready set can be chosen by
        /// UpdateLastConnectedDevice or AddLastConnectedDevice.
        /// </summary>
        public bool Ready { get; set; }
        public List<AudioEndpointInfo> AudioEndpoints { get; } = [];
        /// <summary>
        /// Protocol mapped to the channel used to talk to the device: a serial port name from
        /// AddComPort or a HID instance ID from AddHid. One device can hold several keys, for
        /// example KEYBOARD and KEYBOARD_VOLUME.
        /// </summary>
        public Dictionary<COMMUNICATION_PROTOCOL, string> TXCommunicationPath { get; set; } = [];
        /// <summary>
        /// Every HID instance ID seen under this parent, including ones that match no path. This is
        /// why the PS5 and OTA readiness rule can count any HID at all.
        /// </summary>
        public List<string> HidDevices { get; } = [];
        /// <summary>
        /// Set in the constructor from the table entry's CommunicationProtocol, and used only by
        /// RegistryStoredDeviceInfo.
        /// </summary>
        public COMMUNICATION_PROTOCOL? RegistryStoredProtocol;
    }

    #endregion

    #region Events

    /// <summary>
    /// Raised for the headset protocols when the picked device changes. It carries the ID, the TX
    /// path under the device's protocol (or null) and the table entry.
    /// </summary>
    public event EventHandler<HciDeviceChangedEventArgs> HciDeviceChanged;
    /// <summary>
    /// Forwarded straight from the NAudio callback without going through the dispatcher.
    /// </summary>
    public event EventHandler<DefaultDeviceChangedEventArgs> DefaultDeviceChanged;
    public event EventHandler<AudioEndpointChangedEventArgs> AudioEndpointChanged;
    public event EventHandler<MouseDeviceChangedEventArgs> MouseDeviceChanged;
    public event EventHandler<KeyboardDeviceChangedEventArgs> KeyboardDeviceChanged;
    public event EventHandler<KeyboardVolumeDeviceChangedEventArgs> KeyboardVolumeDeviceChanged;
    /// <summary>
    /// Raised once per successful registration, after the initial scan and the first pick have
    /// raised their events.
    /// </summary>
    public event EventHandler<EventArgs> Initialized;

    #endregion

    #region Public Methods

    /// <summary>
    /// Registration runs in a fixed order: the audio callback, the window hook and the HID
    /// notification first, then a scan of the active audio endpoints, serial ports and HID devices.
    /// After that, initialized is set and the first pick is made with the registry values as
    /// preferences. The scan order matters because each non-audio add moves a device to the end of
    /// connectedDevices. As a result, devices seen last in the scan count as most recent unless a
    /// registry preference overrides them.
    /// </summary>
    public void RegisterDeviceNotification()
    {
        if (!initialized)
        {
            // Without a main window there is no handle for WM_DEVICECHANGE. Returning leaves
            // initialized false, so a later call can retry.
            if (App.Current is null || App.Current.MainWindow is null)
                return;

            enumerator = new MMDeviceEnumerator();
            // Registered before the initial enumeration, so an endpoint that changes during the
            // scan still queues an update. A duplicate add is dropped by the endpoint ID check in
            // AddAudioEndpoint.
            enumerator.RegisterEndpointNotificationCallback(this);

            var handle = new System.Windows.Interop.WindowInteropHelper(App.Current.MainWindow).Handle;
            source = System.Windows.Interop.HwndSource.FromHwnd(handle);
            source.AddHook(WndProc);
            // WndProc accepts only device-interface messages whose class is GUID_DEVINTERFACE_HID,
            // plus port messages.
            DeviceNotification.RegisterHidDeviceNotification(handle);

            var audioDevices = enumerator.EnumerateAudioEndPoints(DataFlow.All, DeviceState.Active);
            foreach (var audioDevice in audioDevices)
            {
                AddAudioEndpoint(audioDevice);
                // AddAudioEndpoint copies the strings it needs from the device, so each MMDevice
                // can be disposed straight away.
                audioDevice.Dispose();
            }

            foreach (var comPort in SerialPort.GetPortNames())
            {
                AddComPort(comPort);
            }
            foreach (var hidInstanceID in GetHidDevices())
            {
                AddHid(hidInstanceID);
            }

            // Set only after the scan, so the per-add updates above did nothing except clear
            // stateChangedDevices.
            initialized = true;

            // Passes the three stored values as preferences. Any of them may be null; the
            // comparison in UpdateLastConnectedDevice treats null as no match.
            UpdateLastConnectedDevice(new List<string> { RegistryData.LastConnectedHeadset, RegistryData.LastConnectedMouse, RegistryData.LastConnectedKeyboard }, true);

            Initialized?.Invoke(this, new EventArgs());
        }
    }

    /// <summary>
    /// Undoes registration. It clears the device lists without raising any removal events, so
    /// subscribers keep their last values. The source and the enumerator are null-checked, so
    /// calling this without a prior registration skips those steps.
    /// </summary>
    public void UnregisterDeviceNotification()
    {
        DeviceNotification.UnRegisterHidDeviceNotification();
        if (source != null)
        {
            source.RemoveHook(WndProc);
            source = null;
        }
        if (enumerator != null)
        {
            enumerator.UnregisterEndpointNotificationCallback(this);
            enumerator.Dispose();
            enumerator = null;
        }
        connectedDevices.Clear();
        lastConnectedDevices.Clear();
        initialized = false;
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Finds the hardware behind an endpoint through its topology: connector 0 gives the ID of the
    /// connected device, and that device's InstanceId is the interface path, for example one ending
    /// in "&amp;MI_00". AddDevice climbs from there to the parent device. Each endpoint ID is
    /// stored once per device. Any exception, such as an endpoint with no connector, is logged and
    /// the endpoint is ignored.
    /// </summary>
    private void AddAudioEndpoint(MMDevice device)
    {
        try
        {
            var connectorDeviceID = device.DeviceTopology.GetConnector(0).ConnectedToDeviceId;
            using var endpoint = enumerator.GetDevice(connectorDeviceID);
            var instancePath = endpoint.InstanceId;
            var friendlyName = device.FriendlyName;
            var dataFlow = device.DataFlow;
            var deviceID = device.ID;
            // Capture endpoints whose friendly name contains a "... - Game" device name are never
            // recorded, so they cannot count towards the endpoint total.
            if (IsContainsIncorrectFriendlyName(dataFlow, friendlyName)) { return; }
            // isAudioEndpointChanged is true, so this device keeps its place in the recency order
            // and only audio events are raised unless the pick itself changes.
            AddDevice(instancePath, isAudioEndpointChanged: true, action: (connectedDevice, supportedDevice) =>
            {
                if (!connectedDevice.AudioEndpoints.Any(x => x.DeviceID.Equals(deviceID, StringComparison.OrdinalIgnoreCase)))
                {
                    stateChangedDevices.Add(connectedDevice);
                    connectedDevice.AudioEndpoints.Add(new AudioEndpointInfo(instancePath, deviceID, friendlyName, friendlyName, dataFlow));
                    UpdateReadyProperty(connectedDevice, supportedDevice);
                }
            });
        }
        catch (Exception ex)
        {
            Logger.Current.Exception(ex);
        }
    }

    /// <summary>
    /// Maps the port name to its Plug and Play instance ID through WMI. Only the COM protocol and
    /// the three bootloader protocols record the port as a TX path. For any other matched device,
    /// AddDevice still creates or reorders the ConnectedDeviceInfo, even if nothing is added. If
    /// WMI finds no entity, the null instance ID throws inside AddDevice, and the catch logs it.
    /// </summary>
    private void AddComPort(string portName)
    {
        try
        {
            var instanceID = GetInstanceIDFromPortName(portName);
            AddDevice(instanceID, isAudioEndpointChanged: false, action: (connectedDevice, supportedDevice) =>
            {
                // Add CommunicationPath for COM and Mouse Bootloader devices
                bool add = supportedDevice.CommunicationProtocol switch
                {
                    COMMUNICATION_PROTOCOL.COM or
                    COMMUNICATION_PROTOCOL.MOUSE_DONGLE_BOOTLOADER or
                    COMMUNICATION_PROTOCOL.MOUSE_MOUSE_BOOTLOADER or
                    COMMUNICATION_PROTOCOL.KEYBOARD_BOOTLOADER => true,
                    _ => false,
                };
                if (add)
                {
                    stateChangedDevices.Add(connectedDevice);
                    connectedDevice.TXCommunicationPath.AddOrUpdate(supportedDevice.CommunicationProtocol, portName);
                    UpdateReadyProperty(connectedDevice, supportedDevice);
                }
            });
        }
        catch (Exception ex)
        {
            Logger.Current.Exception(ex);
        }
    }

    /// <summary>
    /// Records each HID instance under its parent once. For the protocols listed, it then looks for
    /// the HidDevicePath entry whose text the instance contains and stores the instance under that
    /// entry's key. The key can differ from the device's main protocol. For example, a keyboard HID
    /// whose ID contains "MI_01&amp;COL04" is stored under KEYBOARD_VOLUME, not KEYBOARD.
    /// </summary>
    private void AddHid(string instanceID)
    {
        AddDevice(instanceID, isAudioEndpointChanged: false,
            action: (connectedDevice, supportedDevice) =>
            {
                if (!connectedDevice.HidDevices.Any(x => x.Equals(instanceID, StringComparison.OrdinalIgnoreCase)))
                {
                    connectedDevice.HidDevices.Add(instanceID);

                    switch (supportedDevice.CommunicationProtocol)
                    {
                        case COMMUNICATION_PROTOCOL.HID:
                        case COMMUNICATION_PROTOCOL.MOUSE_DONGLE:
                        case COMMUNICATION_PROTOCOL.MOUSE_MOUSE:
                        case COMMUNICATION_PROTOCOL.MOUSE_DONGLE_BOOTLOADER:
                        case COMMUNICATION_PROTOCOL.MOUSE_MOUSE_BOOTLOADER:
                        case COMMUNICATION_PROTOCOL.KEYBOARD:
                        case COMMUNICATION_PROTOCOL.KEYBOARD_BOOTLOADER:
                            // FirstOrDefault over the dictionary returns a default pair with a
                            // null Value when nothing matches, which the IsNullOrEmpty check below
                            // rejects.
                            var pair = supportedDevice.HidDevicePath.FirstOrDefault(x => instanceID.Contains(x.Value, StringComparison.OrdinalIgnoreCase));
                            if (!string.IsNullOrEmpty(pair.Value))
                            {
                                // The device is marked as changed only when a TX path was stored.
                                // A HID that adds nothing but an entry in HidDevices is not
                                // marked, although readiness is still recomputed.
                                stateChangedDevices.Add(connectedDevice);
                                connectedDevice.TXCommunicationPath.AddOrUpdate(pair.Key, instanceID);
                            }
                            break;
                    }

                    // Runs for every newly seen HID, so the PS5 and OTA entries, which are not in
                    // the switch above, become Ready on their first HID.
                    UpdateReadyProperty(connectedDevice, supportedDevice);
                }
            });
    }

    /// <summary>
    /// Central resolver shared by all three add paths. An instance ID containing "&amp;MI_" belongs
    /// to one interface of a composite USB device, so it climbs parent by parent until no
    /// "&amp;MI_" remains. This way the audio, serial and HID interfaces of one device all end up
    /// on the same ConnectedDeviceInfo. If any step cannot find a parent, the input is dropped. An
    /// ID without "&amp;MI_" is used as its own parent.
    /// </summary>
    private void AddDevice(in string instanceID, bool isAudioEndpointChanged, Action<ConnectedDeviceInfo, SupportedDeviceInfo> action)
    {
        // headset's USB sound card device's instanceID is "xxx&MI_00"
        // gemini's USB sound card device's instanceID is "xxx&MI_02"
        // target device's instanceID is "xxx&MI_03"
        string parentInstanceID;
        if (instanceID.Contains(@"&MI_"))
        {
            parentInstanceID = GetParentInstanceID(instanceID);
            while (parentInstanceID != null && parentInstanceID.Contains(@"&MI_"))
            {
                parentInstanceID = GetParentInstanceID(parentInstanceID);
            }
            if (parentInstanceID == null) { return; }
        }
        else
        {
            parentInstanceID = instanceID;
        }
        // The first table entry whose ID appears anywhere in the parent path. A device with no
        // table entry is ignored before any list changes.
        var supportedDevice = supportedDevices.FirstOrDefault(x => parentInstanceID.Contains(x.ID, StringComparison.OrdinalIgnoreCase));
        if (supportedDevice == null) { return; }
        var connectedDevice = connectedDevices.FirstOrDefault(x => x.ParentInstanceID.Equals(parentInstanceID, StringComparison.OrdinalIgnoreCase));
        if (connectedDevice != null)
        {
            // Moving an existing device to the end marks it as the most recent for the picking
            // code. Audio-only changes skip this so that adding a second endpoint does not steal
            // the pick from another device.
            if (!isAudioEndpointChanged)
            {
                // No need to change the lastConnectedDevice due to additional audio endpoints
                connectedDevices.Remove(connectedDevice);
                connectedDevices.Add(connectedDevice);
            }
        }
        else
        {
            connectedDevice = new ConnectedDeviceInfo(parentInstanceID, supportedDevice.CommunicationProtocol);
            connectedDevices.Add(connectedDevice);
        }
        // The action runs after the device is in the list and before the update, so the change it
        // records is included in the events raised next.
        action(connectedDevice, supportedDevice);
        UpdateLastConnectedDevice(null, isAudioEndpointChanged);
    }

    /// <summary>
    /// Only the endpoint ID is known here, so every connected device is searched, and the one that
    /// held it gets its readiness recomputed. For example, a COM-protocol headset that loses its
    /// only chat endpoint drops below NeedNumAudioEndpoints of 1 and stops being Ready.
    /// </summary>
    private void RemoveAudioEndpoint(string deviceID)
    {
        foreach (var connectedDeviceInfo in connectedDevices)
        {
            var endpoint = connectedDeviceInfo.AudioEndpoints.FirstOrDefault(x => x.DeviceID.Equals(deviceID, StringComparison.OrdinalIgnoreCase));
            if (endpoint != null)
            {
                stateChangedDevices.Add(connectedDeviceInfo);
                connectedDeviceInfo.AudioEndpoints.Remove(endpoint);
                // The table entry is found by exact VID/PID match on the ID extracted in the
                // constructor. If there is no match, the lookup returns null and
                // UpdateReadyProperty returns without changing Ready.
                UpdateReadyProperty(connectedDeviceInfo, supportedDevices.FirstOrDefault(x => connectedDeviceInfo.ID.Equals(x.ID, StringComparison.OrdinalIgnoreCase)));
            }
        }
        RemoveDevice(isAudioEndpointChanged: true);
    }

    /// <summary>
    /// Matches the port name case-insensitively against every TX path value and removes the first
    /// matching key on each device. It is called synchronously from WndProc.
    /// </summary>
    private void RemoveComPort(string portName)
    {
        foreach (var connectedDeviceInfo in connectedDevices)
        {
            var pair = connectedDeviceInfo.TXCommunicationPath.FirstOrDefault(t => t.Value.Equals(portName, StringComparison.OrdinalIgnoreCase));
            if (!string.IsNullOrEmpty(pair.Value))
            {
                stateChangedDevices.Add(connectedDeviceInfo);
                connectedDeviceInfo.TXCommunicationPath.Remove(pair.Key);
                UpdateReadyProperty(connectedDeviceInfo, supportedDevices.FirstOrDefault(x => connectedDeviceInfo.ID.Equals(x.ID, StringComparison.OrdinalIgnoreCase)));
            }
        }
        RemoveDevice(isAudioEndpointChanged: false);
    }

    /// <summary>
    /// Removes the HID instance and any TX path that points at it, so unplugging the volume
    /// collection clears KEYBOARD_VOLUME while the other keys stay.
    /// </summary>
    private void RemoveHid(string instanceID)
    {
        foreach (var connectedDeviceInfo in connectedDevices)
        {
            var hid = connectedDeviceInfo.HidDevices.FirstOrDefault(x => x.Equals(instanceID, StringComparison.OrdinalIgnoreCase));
            if (hid != null)
            {
                stateChangedDevices.Add(connectedDeviceInfo);
                connectedDeviceInfo.HidDevices.Remove(hid);
                var pair = connectedDeviceInfo.TXCommunicationPath.FirstOrDefault(t => t.Value.Equals(instanceID, StringComparison.OrdinalIgnoreCase));
                if (!string.IsNullOrEmpty(pair.Value))
                {
                    connectedDeviceInfo.TXCommunicationPath.Remove(pair.Key);
                }
                UpdateReadyProperty(connectedDeviceInfo, supportedDevices.FirstOrDefault(x => connectedDeviceInfo.ID.Equals(x.ID, StringComparison.OrdinalIgnoreCase)));
            }
        }
        RemoveDevice(isAudioEndpointChanged: false);
    }

    /// <summary>
    /// Prunes every device that no longer has any endpoint, TX path or HID. Partly removed devices
    /// stay in the list with Ready recomputed. For example, a COM-protocol headset whose port
    /// disappears keeps its audio endpoints but is no longer Ready, so the next pick passes over
    /// it.
    /// </summary>
    private void RemoveDevice(bool isAudioEndpointChanged)
    {
        connectedDevices.RemoveAll(x => x.AudioEndpoints.Count == 0 && x.TXCommunicationPath.Count == 0 && x.HidDevices.Count == 0);
        UpdateLastConnectedDevice(null, isAudioEndpointChanged);
    }

    /// <summary>
    /// Readiness depends on the main protocol. COM needs enough endpoints and a TX path. HID needs
    /// enough endpoints and a matching HID. H3 needs only enough endpoints. PS5 and OTA need any
    /// HID. Mouse and keyboard need a matching HID, and bootloaders need a TX path. For example,
    /// PID_0EBF becomes Ready once it has one audio endpoint and a HID whose ID contains
    /// "MI_05&amp;COL03". Every main protocol used in the table has a case below.
    /// </summary>
    private void UpdateReadyProperty(ConnectedDeviceInfo connectedDeviceInfo, SupportedDeviceInfo supportedDeviceInfo)
    {
        if (connectedDeviceInfo is null) return;
        if (supportedDeviceInfo is null) return;

        bool hasRequiredAudioEndpoints = supportedDeviceInfo.NeedNumAudioEndpoints <= connectedDeviceInfo.AudioEndpoints.Count;
        // The HID must match the path registered under the device's own main protocol. A
        // keyboard's volume collection ("MI_01&COL04") alone therefore does not make the keyboard
        // Ready, because only the "MI_02" path counts.
        bool hidReady = connectedDeviceInfo.HidDevices.Any(x => supportedDeviceInfo.HidDevicePath != null && supportedDeviceInfo.HidDevicePath.TryGetValue(supportedDeviceInfo.CommunicationProtocol, out var instanceID) && x.Contains(instanceID, StringComparison.OrdinalIgnoreCase));
        // For bootloader devices this can come from either AddComPort (a port name) or AddHid (a
        // HID instance), because both store under the bootloader protocol key.
        bool txReady = connectedDeviceInfo.TXCommunicationPath.TryGetValue(supportedDeviceInfo.CommunicationProtocol, out var portName) && !string.IsNullOrEmpty(portName);
        switch (supportedDeviceInfo.CommunicationProtocol)
        {
            case COMMUNICATION_PROTOCOL.COM:
                connectedDeviceInfo.Ready = hasRequiredAudioEndpoints && txReady;
                break;
            case COMMUNICATION_PROTOCOL.HID:
                connectedDeviceInfo.Ready = hasRequiredAudioEndpoints && hidReady;
                break;
            case COMMUNICATION_PROTOCOL.H3:
                connectedDeviceInfo.Ready = hasRequiredAudioEndpoints;
                break;
            case COMMUNICATION_PROTOCOL.OTA:
            case COMMUNICATION_PROTOCOL.PS5:
                connectedDeviceInfo.Ready = 0 < (connectedDeviceInfo.HidDevices.Count);
                break;
            case COMMUNICATION_PROTOCOL.MOUSE_DONGLE:
            case COMMUNICATION_PROTOCOL.MOUSE_MOUSE:
            case COMMUNICATION_PROTOCOL.KEYBOARD:
                connectedDeviceInfo.Ready = hidReady;
                break;
            case COMMUNICATION_PROTOCOL.MOUSE_MOUSE_BOOTLOADER:
            case COMMUNICATION_PROTOCOL.MOUSE_DONGLE_BOOTLOADER:
            case COMMUNICATION_PROTOCOL.KEYBOARD_BOOTLOADER:
                connectedDeviceInfo.Ready = txReady;
                break;
        }
    }

    /// <summary>
    /// Rebuilds lastConnectedDevices on every call. It takes a snapshot and clears the map, then
    /// applies registry preferences and fills each category with the most recent ready device. It
    /// then compares old and new entries, raising events for removed picks, new picks and other
    /// changed devices. Before initialization it only clears stateChangedDevices.
    /// </summary>
    private void UpdateLastConnectedDevice(List<string>? preferredDevices = null, bool isAudioEndpointChanged = false)
    {
        if (initialized)
        {
            // The snapshot holds key/value pairs whose values are ConnectedDeviceInfo references.
            // The Except calls below therefore compare by protocol plus object identity. If mouse
            // A is replaced by mouse B under the same key, the result is one removal (A) and one
            // update (B).
            var prevLastConnectedDevices = lastConnectedDevices.ToList();
            lastConnectedDevices.Clear();
            if (preferredDevices != null)
            {
                foreach (var preferredDevice in preferredDevices)
                {
                    // The protocol can be derived only when the stored text contains a table ID. A
                    // stored port name such as "COM5" gives null. The matched device is then still
                    // moved to the end below, so the category fill picks it through LastOrDefault.
                    var communicationProtocol = GetCommunicationProtocolFromInstancePath(preferredDevice);
                    // A preference applies only to a Ready device whose RegistryStoredDeviceInfo
                    // equals the stored text, ignoring case. A null stored value matches nothing.
                    var device = connectedDevices.LastOrDefault(x => x.Ready && (preferredDevice?.Equals(x.RegistryStoredDeviceInfo, StringComparison.OrdinalIgnoreCase) ?? false));
                    if (device != null)
                    {
                        connectedDevices.Remove(device);
                        connectedDevices.Add(device);
                        if (communicationProtocol != null)
                        {
                            switch (communicationProtocol)
                            {
                                case COMMUNICATION_PROTOCOL.COM:
                                case COMMUNICATION_PROTOCOL.HID:
                                case COMMUNICATION_PROTOCOL.OTA:
                                case COMMUNICATION_PROTOCOL.H3:
                                case COMMUNICATION_PROTOCOL.PS5:
                                case COMMUNICATION_PROTOCOL.MOUSE_MOUSE:
                                case COMMUNICATION_PROTOCOL.MOUSE_MOUSE_BOOTLOADER:
                                case COMMUNICATION_PROTOCOL.MOUSE_DONGLE_BOOTLOADER:
                                case COMMUNICATION_PROTOCOL.KEYBOARD:
                                case COMMUNICATION_PROTOCOL.KEYBOARD_BOOTLOADER:
                                    // add the preferred device to the lastConnectedDevices list
                                    lastConnectedDevices.Add(communicationProtocol.Value, device);
                                    break;
                                case COMMUNICATION_PROTOCOL.MOUSE_DONGLE:
                                    if (lastConnectedDevices.TryGetValue(COMMUNICATION_PROTOCOL.MOUSE_MOUSE, out var connectedDeviceInfo))
                                    {
                                        // the preferred device has been added to the lastConnectedDevices list
                                        lastConnectedDevices.Add(COMMUNICATION_PROTOCOL.MOUSE_MOUSE, connectedDeviceInfo);
                                    }
                                    else
                                    {
                                        lastConnectedDevices.Add(communicationProtocol.Value, device);
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
            // A key belongs to a mask when all of its bits lie inside the mask, as tested by
            // HasFlag in AddLastConnectedDevice. For example, a key of 0x0100 fits inside 0xFF00
            // but not 0xFF. Each category is filled only if no key chosen so far already fits its
            // mask.
            const COMMUNICATION_PROTOCOL HEADSET_MASK = (COMMUNICATION_PROTOCOL)0xFF;
            AddLastConnectedDevice(HEADSET_MASK);
            // First looks only for a ready MOUSE_MOUSE device. If none exists, nothing is added
            // here, and the wider mask on the next call lets any other mouse protocol inside it
            // take the slot.
            AddLastConnectedDevice(COMMUNICATION_PROTOCOL.MOUSE_MASK, COMMUNICATION_PROTOCOL.MOUSE_MOUSE);
            const COMMUNICATION_PROTOCOL MOUSE_ANY_MASK = (COMMUNICATION_PROTOCOL)0xFF00;
            AddLastConnectedDevice(MOUSE_ANY_MASK);
            const COMMUNICATION_PROTOCOL KEYBOARD_MASK = (COMMUNICATION_PROTOCOL)0x50000;
            AddLastConnectedDevice(KEYBOARD_MASK);
            var updatedDevices = lastConnectedDevices.Except(prevLastConnectedDevices).ToList();
            var removedDevices = prevLastConnectedDevices.Except(lastConnectedDevices).ToList();
            // A single flag for all three loops below. When any pick changed, every other changed
            // device is also reported through the connection-change branch of
            // RaiseDeviceChangedEvent.
            bool isConnectedDeviceChanged = updatedDevices.Any() || removedDevices.Any();
            // Removals are raised before updates, so a subscriber sees the slot cleared (device
            // null) before the replacement arrives.
            foreach (var device in removedDevices.ToList())
            {
                RaiseDeviceChangedEvent(device.Key, null, isConnectedDeviceChanged, isAudioEndpointChanged);
            }
            foreach (var device in updatedDevices.ToList())
            {
                RaiseDeviceChangedEvent(device.Key, device.Value, isConnectedDeviceChanged, isAudioEndpointChanged);
            }
            // Devices that changed but whose pick did not, such as a picked headset gaining a
            // second audio endpoint, still get an event. With only isAudioEndpointChanged set,
            // that becomes an AudioEndpointChanged event if the device is still picked. Every
            // device in connectedDevices has a table entry, so the protocol lookup below returns a
            // value.
            foreach (var hbInfo in stateChangedDevices.Except(updatedDevices.Select(d => d.Value)).Except(removedDevices.Select(a => a.Value)).ToList())
            {
                COMMUNICATION_PROTOCOL? mask = GetCommunicationProtocolFromID(hbInfo.ID);
                RaiseDeviceChangedEvent(mask.Value, hbInfo, isConnectedDeviceChanged, isAudioEndpointChanged);
            }
        }
        stateChangedDevices.Clear();
    }

    /// <summary>
    /// Fills one slot only when no existing key fits the mask. It takes the last, and so most
    /// recent, ready device whose table protocol equals prefferedProtocol, or fits the mask when no
    /// preferred protocol is given. The chosen device is stored under its own table protocol, not
    /// under the mask.
    /// </summary>
    private void AddLastConnectedDevice(COMMUNICATION_PROTOCOL protocolMask, COMMUNICATION_PROTOCOL? prefferedProtocol = null)
    {
        if (!lastConnectedDevices.Any(l => protocolMask.HasFlag(l.Key)))
        {
            ConnectedDeviceInfo device = null;
            if (prefferedProtocol.HasValue)
            {
                device = connectedDevices.LastOrDefault(x => x.Ready && GetCommunicationProtocolFromID(x.ID) == prefferedProtocol);
            }
            else
            {
                device = connectedDevices.LastOrDefault(x => x.Ready && GetCommunicationProtocolFromID(x.ID) is COMMUNICATION_PROTOCOL communicationProtocol && protocolMask.HasFlag(communicationProtocol));
            }
            if (device != null)
            {
                lastConnectedDevices.Add(GetCommunicationProtocolFromID(device.ID)!.Value, device);
            }
        }
    }

    /// <summary>
    /// Turns one slot change into events, grouped by protocol family. A null device means the slot
    /// was emptied, so the arguments carry null values and the registry is left as it is. Headset
    /// changes are saved unless the device is the OTA entry. Mouse and keyboard changes save their
    /// TX path. Bootloader changes raise events without writing to the registry.
    /// </summary>
    private void RaiseDeviceChangedEvent(COMMUNICATION_PROTOCOL protocol, ConnectedDeviceInfo? device, bool isConnectedDeviceChanged, bool isAudioEndpointChanged)
    {
        switch (protocol)
        {
            case COMMUNICATION_PROTOCOL.COM:
            case COMMUNICATION_PROTOCOL.HID:
            case COMMUNICATION_PROTOCOL.H3:
            case COMMUNICATION_PROTOCOL.PS5:
            case COMMUNICATION_PROTOCOL.OTA:
                if (isConnectedDeviceChanged)
                {
                    if (device != null && !IsOTA(device.ID))
                    {
                        RegistryData.LastConnectedHeadset = device.RegistryStoredDeviceInfo;
                    }
                    var hsInfo = supportedDevices.FirstOrDefault(s => s.ID.Equals(device?.ID, StringComparison.OrdinalIgnoreCase));
                    HciDeviceChangedEventArgs args = new(device?.ID,
                        device?.TXCommunicationPath.TryGetValue(protocol, out var comName) ?? false ? comName : null,
                        hsInfo);
                    HciDeviceChanged?.Invoke(this, args);
                    AudioEndpointChanged?.Invoke(this, new AudioEndpointChangedEventArgs(device?.ID, device?.AudioEndpoints?.ToArray()));
                }
                else if (isAudioEndpointChanged)
                {
                    // An audio-only change is reported only for the device that is currently
                    // picked, so endpoint changes on background devices stay silent.
                    if (lastConnectedDevices.ContainsValue(device))
                    {
                        AudioEndpointChanged?.Invoke(this, new AudioEndpointChangedEventArgs(device?.ID, device?.AudioEndpoints?.ToArray()));
                    }
                }
                break;

            case COMMUNICATION_PROTOCOL.MOUSE_MOUSE:
            case COMMUNICATION_PROTOCOL.MOUSE_DONGLE:
                if (isConnectedDeviceChanged)
                {
                    if (device != null)
                    {
                        // Indexes the TX path under the device's protocol directly. For a device
                        // picked here, that key comes from AddHid storing the HID that made it
                        // Ready.
                        RegistryData.LastConnectedMouse = device.TXCommunicationPath[protocol];
                    }
                    MouseDeviceChanged?.Invoke(this, new MouseDeviceChangedEventArgs(device?.ID, device?.TXCommunicationPath[protocol], protocol));
                }
                break;
            case COMMUNICATION_PROTOCOL.KEYBOARD:
                if (isConnectedDeviceChanged)
                {
                    if (device != null)
                    {
                        RegistryData.LastConnectedKeyboard = device.TXCommunicationPath[protocol];
                    }
                    KeyboardDeviceChanged?.Invoke(this, new KeyboardDeviceChangedEventArgs(device?.ID, device?.TXCommunicationPath[protocol], protocol));
                    // Sent together with the keyboard change. The path is null when the volume
                    // collection has not arrived or has been removed.
                    KeyboardVolumeDeviceChanged?.Invoke(this, new KeyboardVolumeDeviceChangedEventArgs(device?.ID, device?.TXCommunicationPath.TryGetValue(COMMUNICATION_PROTOCOL.KEYBOARD_VOLUME, out var portName) ?? false ? portName : null, protocol));
                }
                break;
            case COMMUNICATION_PROTOCOL.MOUSE_MOUSE_BOOTLOADER:
            case COMMUNICATION_PROTOCOL.MOUSE_DONGLE_BOOTLOADER:
                if (isConnectedDeviceChanged)
                {
                    MouseDeviceChanged?.Invoke(this, new MouseDeviceChangedEventArgs(device?.ID, device?.TXCommunicationPath[protocol], protocol));
                }
                break;
            case COMMUNICATION_PROTOCOL.KEYBOARD_BOOTLOADER:
                if (isConnectedDeviceChanged)
                {
                    KeyboardDeviceChanged?.Invoke(this, new KeyboardDeviceChangedEventArgs(device?.ID, device?.TXCommunicationPath[protocol], protocol));
                }
                break;
        }
    }

    /// <summary>
    /// Finds the Plug and Play entity in the given class whose Name contains the port in
    /// parentheses. For example, portName "COM5" matches a name such as "USB Serial Device (COM5)".
    /// Backslashes and quotes are escaped for the WQL string literal. It returns the first
    /// PNPDeviceID found, or null on non-Windows systems or when nothing matches.
    /// </summary>
    private static string GetInstanceIDFromPortName(string portName)
    {
        if (portName != null && OperatingSystem.IsWindows())
        {
            var escapedPortName = portName.Replace(@"\", @"\\").Replace("\"", "\\\"");
            using ManagementObjectSearcher searcher = new(@"root\CIMV2",
                @$"SELECT * FROM Win32_PnPEntity WHERE ClassGuid=""{{4d36e978-e325-11ce-bfc1-08002be10318}}"" AND Name LIKE ""%({escapedPortName})%""");
            using ManagementObjectCollection collection = searcher.Get();
            foreach (ManagementObject entity in collection)
            {
                using (entity)
                {
                    if (entity.Properties["PNPDeviceID"].Value is string deviceId)
                    {
                        return deviceId;
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Uses the configuration manager calls in sequence: locate the node, get its parent, get the
    /// ID length, then read the ID. The reported size excludes the terminating character, hence the
    /// +1 in both the buffer and the call. Any failed step returns null, which stops the climb in
    /// AddDevice.
    /// </summary>
    private static string GetParentInstanceID(string instanceID)
    {
        if (instanceID != null && Win32API.CM_Locate_DevNode(out uint current, instanceID, 0) == (uint)Win32API.ConfigRet.CR_SUCCESS)
        {
            if (Win32API.CM_Get_Parent(out uint parent, current, 0) == (uint)Win32API.ConfigRet.CR_SUCCESS)
            {
                if (Win32API.CM_Get_Device_ID_Size(out uint size, parent, 0) == (uint)Win32API.ConfigRet.CR_SUCCESS)
                {
                    StringBuilder parentID = new((int)size + 1);
                    if (Win32API.CM_Get_Device_ID(parent, parentID, size + 1, 0) == (uint)Win32API.ConfigRet.CR_SUCCESS)
                    {
                        return parentID.ToString();
                    }
                }
            }
        }

        return null;
    }
    /// <summary>
    /// A lazy iterator, so the WMI query runs only when the caller enumerates, and the searcher and
    /// collection are disposed when enumeration ends. The doubled backslash in LIKE is the WQL
    /// escape for one, so it selects IDs starting with "HID\".
    /// </summary>
    private IEnumerable<string> GetHidDevices()
    {
        if (OperatingSystem.IsWindows())
        {
            using ManagementObjectSearcher searcher = new(@"root\CIMV2",
                @"SELECT * FROM Win32_PnPEntity WHERE PNPDeviceID LIKE ""HID\\%""");
            using ManagementObjectCollection collection = searcher.Get();
            foreach (ManagementObject entity in collection)
            {
                using (entity)
                {
                    if (entity.Properties["PNPDeviceID"].Value is string deviceId)
                    {
                        yield return deviceId;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds the endpoint name text expected for a model. With isChat false, GH_M2 gives
    /// "&lt;name&gt; - Game". The two HDX models share one combined name, "&lt;name A&gt; /
    /// &lt;name B&gt; - Game", for either of them. HDX_2961, GH_IE and GH_OB give the bare model
    /// name whatever isChat is. Other models return HeadsetModels.Ignore.
    /// </summary>
    private string GetSoundDeviceName(MODEL_ID modelId, bool isChat)
    {
        switch (modelId)
        {
            case MODEL_ID.HDX_2959:
            case MODEL_ID.HDX_2960:
                return FormattableString.Invariant($"{HeadsetParam.ModelInfo.GetDeviceName1st(MODEL_ID.HDX_2959)} / {HeadsetParam.ModelInfo.GetDeviceName1st(MODEL_ID.HDX_2960)} - {(isChat ? "Chat" : "Game")}");
            case MODEL_ID.HDX_2961:
            case MODEL_ID.GH_IE:
            case MODEL_ID.GH_OB:
                return HeadsetParam.ModelInfo.GetDeviceName1st(modelId);
            case MODEL_ID.GH_M2:
            case MODEL_ID.GH_H2:
            case MODEL_ID.GTW:
                return FormattableString.Invariant($"{HeadsetParam.ModelInfo.GetDeviceName1st(modelId)} - {(isChat ? "Chat" : "Game")}");
            default:
                return HeadsetModels.Ignore;
        }
    }

    /// <summary>
    /// Only capture endpoints are tested. A match against the Game-variant name of any of the five
    /// listed models makes AddAudioEndpoint discard the endpoint.
    /// </summary>
    private bool IsContainsIncorrectFriendlyName(DataFlow dataFlow, string friendlyName)
    {
        // Get the headset friendly name to take a advantage of the windows mixer.
        // It allow us to deactivate unwanted audio endpoint
        if (dataFlow == DataFlow.Capture)
        {
            if (friendlyName.Contains(GetSoundDeviceName(MODEL_ID.GH_M2, false))
                || friendlyName.Contains(GetSoundDeviceName(MODEL_ID.HDX_2959, false))
                || friendlyName.Contains(GetSoundDeviceName(MODEL_ID.HDX_2960, false))
                || friendlyName.Contains(GetSoundDeviceName(MODEL_ID.GH_H2, false))
                || friendlyName.Contains(GetSoundDeviceName(MODEL_ID.GTW, false)))
                return true;
        }
        return false;
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Substring match, so a full instance path or interface path works. A null path or one with no
    /// table ID gives null.
    /// </summary>
    public static COMMUNICATION_PROTOCOL? GetCommunicationProtocolFromInstancePath(string instancePath)
    {
        return supportedDevices.FirstOrDefault(s => instancePath?.Contains(s.ID, StringComparison.OrdinalIgnoreCase) ?? false)?.CommunicationProtocol;
    }

    /// <summary>
    /// Whole-ID match, ignoring case, against the VID/PID text held in ConnectedDeviceInfo.ID.
    /// </summary>
    public static COMMUNICATION_PROTOCOL? GetCommunicationProtocolFromID(string id)
    {
        return supportedDevices.FirstOrDefault(s => string.Equals(s.ID, id, StringComparison.OrdinalIgnoreCase))?.CommunicationProtocol;
    }

    /// <summary>
    /// This and the Is/Has helpers below compare IDs with case-sensitive ==. They return false for
    /// an unknown ID, and for a known one whose flag is false.
    /// </summary>
    public static bool IsUpdateAvailable(string id)
    {
        var item = supportedDevices.FirstOrDefault(d => d.ID == id && d.IsUpdateAvailable == true);
        return item != null;
    }

    public static bool IsOTA(string id)
    {
        var item = supportedDevices.FirstOrDefault(d => d.ID == id && d.CommunicationProtocol == COMMUNICATION_PROTOCOL.OTA);
        return item != null;
    }

    /// <summary>
    /// True for the two buds entries, PID_0EC3 and PID_0EC2, the only ones with the MENU_BUDS icon.
    /// </summary>
    public static bool IsBuds(string id)
    {
        var item = supportedDevices.FirstOrDefault(d => d.ID == id && d.IconName == "MENU_BUDS");
        return item != null;
    }

    public static bool HasMic(string id)
    {
        var item = supportedDevices.FirstOrDefault(d => d.ID == id && d.HasMic);
        return item != null;
    }

    public static bool IsAsmNeeded(string id)
    {
        var item = supportedDevices.FirstOrDefault(d => d.ID == id && d.AsmIsNeeded);
        return item != null;
    }

    public static bool IsDiscordSupported(string id)
    {
        var item = supportedDevices.FirstOrDefault(d => d.ID == id && d.IsDiscordSupported);
        return item != null;
    }

    /// <summary>
    /// Returns null both for unknown IDs and for mouse and keyboard entries, which have no model.
    /// </summary>
    public static MODEL_ID? GetHeadsetModelId(string id)
    {
        return supportedDevices.FirstOrDefault(d => string.Equals(d.ID, id, StringComparison.OrdinalIgnoreCase))?.ModelId;
    }

    #endregion

    #region Overrides

    /// <summary>
    /// Handles only the arrival and removal-complete messages. It reads the common header to learn
    /// the broadcast type, then reads lParam again as the port or interface structure. Arrivals are
    /// queued on the dispatcher with InvokeAsync, while removals run immediately. It always returns
    /// zero and never sets handled, so other hooks still receive the message.
    /// </summary>
    private nint WndProc(nint hwnd, int msg, nint wParam, nint lParam, ref bool handled)
    {
        if (msg == Win32API.WM_DEVICECHANGE)
        {
            int check = (int)wParam;
            if (check == Win32API.DBT_DEVICEARRIVAL || check == Win32API.DBT_DEVICEREMOVECOMPLETE)
            {
                Win32API.DEV_BROADCAST_HDR hdr = Marshal.PtrToStructure<Win32API.DEV_BROADCAST_HDR>(lParam);
                if (hdr.deviceType == Win32API.DBT_DEVTYP_PORT)
                {
                    Win32API.DEV_BROADCAST_PORT port = Marshal.PtrToStructure<Win32API.DEV_BROADCAST_PORT>(lParam);
                    if (check == Win32API.DBT_DEVICEARRIVAL)
                    {
                        App.Current?.Dispatcher?.InvokeAsync(() => { AddComPort(port.name); });
                    }
                    else
                    {
                        RemoveComPort(port.name);
                    }
                }
                else if (hdr.deviceType == Win32API.DBT_DEVTYP_DEVICEINTERFACE)
                {
                    Win32API.DEV_BROADCAST_DEVICEINTERFACE port = Marshal.PtrToStructure<Win32API.DEV_BROADCAST_DEVICEINTERFACE>(lParam);
                    if (port.classGuid == Win32API.GUID_DEVINTERFACE_HID)
                    {
                        // Converts the interface path to an instance ID. For example,
                        // "\\?\HID#VID_054C&PID_0FAE&MI_02#7&1a&0&0000#{...}" captures
                        // "HID#VID_054C&PID_0FAE&MI_02#7&1a&0&0000". After each '#' is replaced
                        // with '\', that becomes "HID\VID_054C&PID_0FAE&MI_02\7&1a&0&0000", the
                        // same form GetHidDevices returns.
                        var m = Regex.Match(port.name, @"(HID[^{]+)#\{", RegexOptions.IgnoreCase);
                        if (m.Success && m.Groups.Count >= 2)
                        {
                            var instanceID = m.Groups[1].Value.Replace('#', '\\');
                            if (check == Win32API.DBT_DEVICEARRIVAL)
                            {
                                App.Current?.Dispatcher?.InvokeAsync(() => { AddHid(instanceID); });
                            }
                            else
                            {
                                RemoveHid(instanceID);
                            }
                        }
                    }
                }
            }
        }
        return IntPtr.Zero;
    }

    /// <summary>
    /// Any state that includes the Active bit counts as an arrival. Every other state, such as
    /// disabled or unplugged, removes the endpoint. All work runs on the dispatcher through
    /// BeginInvoke, and the add path logs any exception, such as a device that can no longer be
    /// resolved.
    /// </summary>
    public void OnDeviceStateChanged(string deviceID, DeviceState newState)
    {
        App.Current?.Dispatcher?.BeginInvoke(() =>
        {
            if ((newState & DeviceState.Active) == DeviceState.Active)
            {
                try
                {
                    var device = enumerator.GetDevice(deviceID);
                    AddAudioEndpoint(device);
                    device.Dispose();
                }
                catch (Exception ex)
                {
                    Logger.Current.Exception(ex);
                }
            }
            else
            {
                RemoveAudioEndpoint(deviceID);
            }
        });
    }

    /// <summary>
    /// Arrival and loss of endpoints are handled through OnDeviceStateChanged, so these callbacks
    /// do nothing.
    /// </summary>
    public void OnDeviceAdded(string deviceID) { }

    public void OnDeviceRemoved(string deviceID) { }

    /// <summary>
    /// Passes the flow, role and new default ID straight to subscribers on the thread that
    /// delivered the callback.
    /// </summary>
    public void OnDefaultDeviceChanged(DataFlow flow, NAudio.CoreAudioApi.Role role, string defaultDeviceID)
    {
        DefaultDeviceChangedEventArgs args = new(flow, role, defaultDeviceID);
        DefaultDeviceChanged?.Invoke(this, args);
    }

    public void OnPropertyValueChanged(string deviceID, PropertyKey key) { }

    #endregion
}
