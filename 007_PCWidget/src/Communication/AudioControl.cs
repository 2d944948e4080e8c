/*
 * Keeps audio state for the UI as observable properties: whether a microphone is present, the
 * level shown on the mic bar, whether a mic test is running, and two GUID strings. Every setter
 * raises a change notification through ObservableObject's Notify. The object owns one ASMControl,
 * created along with it and released in Dispose. StartMicTest and StopMicTest set MicTesting to
 * true or false. OutputWavFile is a static switch shared by every instance and defaults to off.
 */
using NAudio.CoreAudioApi;
using PCWidget.Model;
using PCWidget.Utility;
using PCWidget.ViewModel;
using System;

namespace PCWidget.Communication
{
    /// <summary>
    /// オーディオデバイスのハンドリングを行います。
    /// </summary>
    public class AudioControl : ObservableObject, IDisposable
    {
        /// <summary>
        /// MasterMixまたはCustomMixクラスのインスタンスを取得/設定します。
        /// </summary>
        public ASMControl ASMControl { get; } = new ASMControl();

        /// <summary>
        /// マイクが接続されているかを取得します。
        /// </summary>
        public bool HasMic
        {
            get { return _HasMic; }
            // The value is compared before it is assigned, so Notify fires only when mic presence
            // actually changes. The other setters in this class notify on every assignment, even
            // when the value is the same.
            private set { if (_HasMic != value) { _HasMic = value; Notify(); } }
        }
        private bool _HasMic = false;

        /// <summary>
        /// テストの音or入力した声を、SonyPcwWidget用音声ミキサのデータ取得して、wavファイルに出力するかを設定します。
        /// 環境依存ですが、何らかの原因で録音データがワラワラ落ちていて録音音源のチェックをするのが面倒なので、DEBUGビルドでの実機デバッグ時に特別に非同期で有効にして確認します。
        /// </summary>
        public static bool OutputWavFile { get; set; } = false; // デバッグ時のみ使用するためデフォルトOFF

        /// <summary>
        /// マイクのバーに表示する値を取得/設定します。
        /// </summary>
        public int MicVolume
        {
            // The backing field is a double, but it is only assigned from the int setter, so the
            // cast back loses nothing; for example, setting 42 stores 42.0 and reads back 42.
            get { return (int)_MicVolume; }
            set
            {
                _MicVolume = value;
                Notify();
            }
        }
        private double _MicVolume = 0;

        /// <summary>
        /// マイクテスト中を取得します。
        /// </summary>
        public bool MicTesting
        {
            get { return _MicTesting; }
            private set
            {
                _MicTesting = value;
                Notify();
            }
        }
        private bool _MicTesting = false;

		/// <summary>
		/// ゲームチャットGUIDを取得します。
		/// </summary>
		public string GameGuid
		{
			get { return _GameGuid; }
			private set
			{
				_GameGuid = value;
				Notify();
			}
		}
		private string _GameGuid;

		/// <summary>
		/// マイクGUIDを取得します。
		/// </summary>
		public string MicGuid
		{
			get { return _MicGuid; }
			private set
			{
				_MicGuid = value;
				Notify();
			}
		}
		private string _MicGuid;

		#region construct / destruct
		/// <summary>
		/// PCWidgetSoundMixerの初期化を行います。
		/// </summary>
		/// <param name="endpoints">列挙されたデバイスの配列</param>
		public AudioControl(AudioEndpointInfo[] endpoints)
        {

        }

        /// <summary>
        /// ASMControlを解放します。
        /// </summary>
        public void Dispose()
        {
			// The property is get-only, so this releases the same ASMControl instance that existed
			// for the whole life of this object.
			ASMControl.Release();
        }
        #endregion

        /// <summary>
        /// ローカルマイクのモニタリングを開始します。
        /// </summary>
        public void StartMicTest()
        {
            MicTesting = true;
        }

        /// <summary>
        /// ローカルマイクのモニタリングを終了します。
        /// </summary>
        public void StopMicTest()
        {
            MicTesting = false;
        }

        /// <summary>
        /// サウンドデバイスの切り替わりを通知されるイベントです。
        /// </summary>
        /// <param name="sender">通知元</param>
        /// <param name="e">イベントの引数</param>
        public void DefaultDeviceChanged(object sender, DefaultDeviceChangedEventArgs e)
        {
        }
    }
}
