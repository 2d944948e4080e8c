using System;

namespace PCWidget.Communication
{
    /// <summary>
    /// AudioEndpointInfoのイベント引数を定義するクラスです。
    /// </summary>
    public class AudioDeviceChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Endpoint情報を取得します。
        /// </summary>
        public AudioEndpointInfo[] AudioEndpoints { get; }
        /// <summary>
        /// InstanceIDを取得します。
        /// </summary>
        public string ID { get; }
        /// <summary>
        /// ポート名(DeviceName)を取得します。
        /// </summary>
        public string PortName { get; }
    }
}
