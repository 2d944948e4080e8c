/*
 * An immutable description of one audio endpoint, set once in the constructor.
 * AudioControl.SetDevice filters these by DataFlow, checks FriendlyName for "Chat" and extracts
 * GUIDs from DeviceID.
 */
using NAudio.CoreAudioApi;

namespace PCWidget.Communication
{
    public class AudioEndpointInfo
    {
        public string InstanceID { get; }
        public string DeviceID { get; }
        public string FriendlyName { get; }
        public string DeviceFriendlyName { get; }
        public DataFlow DataFlow { get; }

        public AudioEndpointInfo(string instanceID, string deviceID, string friendlyName, string deviceFriendlyName, DataFlow dataFlow)
        {
            InstanceID = instanceID;
            DeviceID = deviceID;
            FriendlyName = friendlyName;
            DeviceFriendlyName = deviceFriendlyName;
            DataFlow = dataFlow;
        }
    }
}
