/*
 * Event argument types for device changes. The USB-based arguments add an ID, a port name and a
 * protocol on top of DeviceChangedEventArgsBase's menu type, icon and model names. The headset,
 * mouse and keyboard subclasses fix their menu type and, in most cases, the icon. Constructors
 * taking a demoModel fill the ID and port with empty strings. AudioEndpointChangedEventArgs and
 * DefaultDeviceChangedEventArgs only carry values.
 */
using System;
using static PCWidget.Communication.AudioDeviceEnumerator;

namespace PCWidget.Communication
{
    public class UsbDeviceChangedEventArgs : DeviceChangedEventArgsBase
    {
        public string ID { get; }
        public string PortName { get; }
        public COMMUNICATION_PROTOCOL CommunicationProtocol { get; }

        public UsbDeviceChangedEventArgs(string id, string port, COMMUNICATION_PROTOCOL? protocol, ViewModel.DeviceTabMenuType type, string iconName, string modelName, string modelName2nd)
            : base(type, iconName, modelName, modelName2nd)
        {
            ID = id;
            PortName = port;
            // A null protocol leaves CommunicationProtocol at the enum's default value.
            if (protocol != null)
            {
                CommunicationProtocol = (COMMUNICATION_PROTOCOL)protocol;
            }
        }
    }

    public class HciDeviceChangedEventArgs : UsbDeviceChangedEventArgs
    {
        public HOST_SELECT_SWITCH_TYPE HostSelectSwitchType { get; }
        public bool IsEnumCommandRequired { get; }

        public ViewModel.MODEL_ID ModelId { get; }

        /// <summary>
        /// deviceInfo may be null; in that case the base receives a null protocol and icon, and the
        /// three properties below keep their defaults.
        /// </summary>
        public HciDeviceChangedEventArgs(string id, string portName, SupportedDeviceInfo deviceInfo)
            : base(id, portName, deviceInfo?.CommunicationProtocol, ViewModel.DeviceTabMenuType.Headset, deviceInfo?.IconName, string.Empty, string.Empty)
        {
            if (deviceInfo != null)
            {
                this.HostSelectSwitchType = deviceInfo.HostSelectSwitchType;
                this.IsEnumCommandRequired = deviceInfo.IsEnumCommandRequired;
                this.ModelId = deviceInfo.ModelId.Value;
            }
        }

        /// <summary>
        /// The demoModel form always uses HEADSET_MASK and passes demoModel as the model name.
        /// </summary>
        public HciDeviceChangedEventArgs(string iconName, string demoModel)
            :base(string.Empty, string.Empty, COMMUNICATION_PROTOCOL.HEADSET_MASK, ViewModel.DeviceTabMenuType.Headset, iconName, demoModel, string.Empty)
        {            
        }
    }

    public class AudioEndpointChangedEventArgs :EventArgs
    {
        public string ID { get; }
        public AudioEndpointInfo[] AudioEndpoints { get; }

        /// <summary>
        /// Stores the ID together with the endpoint array passed in as-is; AudioControl.SetDevice
        /// takes an ID and an endpoint array of this same type.
        /// </summary>
        public AudioEndpointChangedEventArgs(string id, AudioEndpointInfo[] audioEndpoints)
        {
            ID = id;
            AudioEndpoints = audioEndpoints;
        }
    }

    /// <summary>
    /// AudioControl.DefaultDeviceChanged acts on this only when DataFlow is Render and Role is
    /// Console.
    /// </summary>
    public class DefaultDeviceChangedEventArgs : EventArgs
    {
        public NAudio.CoreAudioApi.DataFlow DataFlow { get; }
        public NAudio.CoreAudioApi.Role Role { get; }
        public string DeviceID { get; }

        public DefaultDeviceChangedEventArgs(NAudio.CoreAudioApi.DataFlow dataFlow, NAudio.CoreAudioApi.Role role, string deviceID)
        {
            DataFlow = dataFlow;
            Role = role;
            DeviceID = deviceID;
        }
    }

    public class MouseDeviceChangedEventArgs : UsbDeviceChangedEventArgs
    {
        /// <summary>
        /// Mouse arguments always use the Mouse menu type and the "MENU_MOUSE" icon.
        /// </summary>
        public MouseDeviceChangedEventArgs(string id, string port, COMMUNICATION_PROTOCOL protocol)
            : base(id, port, protocol,  ViewModel.DeviceTabMenuType.Mouse, "MENU_MOUSE", string.Empty, string.Empty)
        {
        }

        public MouseDeviceChangedEventArgs(string demoModel, COMMUNICATION_PROTOCOL protocol)
        : base(string.Empty, string.Empty, protocol, ViewModel.DeviceTabMenuType.Mouse, "MENU_MOUSE", demoModel, string.Empty)
        {
        }
    }

    public class KeyboardDeviceChangedEventArgs : UsbDeviceChangedEventArgs
    {
        public KeyboardDeviceChangedEventArgs(string id, string port, COMMUNICATION_PROTOCOL protocol)
            : base(id, port, protocol, ViewModel.DeviceTabMenuType.Keyboard, "MENU_KEYBORD", string.Empty, string.Empty)
        {
        }

        /// <summary>
        /// The demoModel form always uses KEYBOARD_MASK.
        /// </summary>
        public KeyboardDeviceChangedEventArgs(string demoModel)
            : base(string.Empty, string.Empty, COMMUNICATION_PROTOCOL.KEYBOARD_MASK, ViewModel.DeviceTabMenuType.Keyboard, "MENU_KEYBORD", demoModel, string.Empty)
        {
        }
    }

    public class KeyboardVolumeDeviceChangedEventArgs : UsbDeviceChangedEventArgs
    {
        /// <summary>
        /// Uses the Keyboard menu type like KeyboardDeviceChangedEventArgs, but with an empty icon
        /// name.
        /// </summary>
        public KeyboardVolumeDeviceChangedEventArgs(string id, string port, COMMUNICATION_PROTOCOL protocol)
            : base(id, port, protocol, ViewModel.DeviceTabMenuType.Keyboard, string.Empty, string.Empty, string.Empty)
        {
        }
    }
}
