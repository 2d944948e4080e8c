using NAudio.CoreAudioApi;
using System;

namespace PCWidget.Communication
{
    /// <summary>
    /// DefaultDeviceChangedのイベント引数を定義するクラスです。
    /// </summary>
    public class DefaultDeviceChangedEventArgs : EventArgs
    {
        /// <summary>
        /// 通信路のタイプを取得します。
        /// </summary>
        public DataFlow DataFlow { get; }
        /// <summary>
        /// 切替わったデバイスのRoleを取得します。
        /// </summary>
        public Role Role { get; }
        /// <summary>
        /// 切替わったデバイスのIDを取得します。
        /// </summary>
        public string DeviceID { get; }
    }
}
