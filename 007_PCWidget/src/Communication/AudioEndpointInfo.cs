using NAudio.CoreAudioApi;

namespace PCWidget.Communication
{
	/// <summary>
	/// サウンドデバイス情報を保持するクラスです。
	/// </summary>
	public class AudioEndpointInfo
	{
		/// <summary>
		/// デバイスのInstanceIDを取得します。
		/// </summary>
		public string InstanceID { get; }
		/// <summary>
		/// DeviceIDを取得します。
		/// </summary>
		public string DeviceID { get; }
        /// <summary>
        /// FriendlyNameを取得します。
        /// </summary>
        public string FriendlyName { get; }
        /// <summary>
        /// DataFlow
        /// </summary>
        public DataFlow DataFlow { get; }

    }
}
