/*
 * Carries audio endpoints plus an ID and port name as event data, all set once in the constructor.
 */
using System;

namespace PCWidget.Communication
{
    public class AudioDeviceChangedEventArgs : EventArgs
    {
        public AudioEndpointInfo[] AudioEndpoints { get; }
        public string ID { get; }
        public string PortName { get; }

        public AudioDeviceChangedEventArgs(AudioEndpointInfo[] audioEndpoints, string id, string portName)
        {
            // The array is kept as given, not copied.
            AudioEndpoints = audioEndpoints;
            ID = id;
            PortName = portName;
        }
    }
}
