using PCWidget.ViewModel;

namespace PCWidget.Model
{
    /// <summary>
    /// モニターの基本設定のプロファイルを保持します。
    /// </summary>
    public class MonitorProfile
    {
        /// <summary>
        /// モデル名
        /// </summary>
        public MODEL_VARIATION ModelSeries { get; set; }

        /// <summary>
        /// 内蔵スピーカーの消音設定
        /// </summary>
        public bool Mute { get; set; }

        /// <summary>
        /// 内蔵スピーカーの音量設定
        /// </summary>
        public uint Volume { get; set; }

        /// <summary>
        /// ヘッドセットの音量設定
        /// </summary>
        public uint VolumeHeadphone { get; set; }

        /// <summary>
        /// KVM Switch 1の設定
        /// </summary>
        public KVM_SWITCH KvmSwitch1 { get; set; }

        /// <summary>
        /// KVM Switch 2の設定
        /// </summary>
        public KVM_SWITCH KvmSwitch2 { get; set; }

        /// <summary>
        /// USBの給電を行うかの設定
        /// </summary>
        public bool UsbCharge { get; set; }

        /// <summary>
        /// DDC/CI機能の無効化の設定
        /// </summary>
        public bool DdcCi { get; set; }

        /// <summary>
        /// 省電力モードの設定
        /// </summary>
        public bool EcoMode { get; set; }

        /// <summary>
        /// テキスト表示倍率の設定
        /// </summary>
        public bool TextMagnification { get; set; }

        /// <summary>
        /// トーキングの設定
        /// </summary>
        public bool Talkback { get; set; }

        /// <summary>
        /// 信号自動切換機能の設定
        /// </summary>
        public bool AutoSelect { get; set; }

        /// <summary>
        /// DisplayPortバージョン設定
        /// </summary>
        public DP_VERSION_NUMBER DpVersionNumber { get; set; }

        /// <summary>
        /// 外部機器制御機能の設定
        /// </summary>
        public bool ControlForHdmi { get; set; }

        /// <summary>
        /// 背面側電源LED発光の設定
        /// </summary>
        public bool PowerLed { get; set; }

        /// <summary>
        /// 背面側照明の設定
        /// </summary>
        public REAR_LIGHTING RearLighting { get; set; }

        /// <summary>
        /// 言語
        /// </summary>
        public LANGUAGE Language { get; set; }

        /// <summary>
        /// OSD表示時間設定
        /// </summary>
        public uint OsdTimeout { get; set; }

        /// <summary>
        /// OSD背景透過設定
        /// </summary>
        public uint Transparency { get; set; }

        /// <summary>
        /// ゲーム最適化の有効/無効設定
        /// </summary>
        public bool AutoPictureMode { get; set; }

        /// <summary>
        /// ゲーム最適化時の直前の押下状態
        /// </summary>
        public int PresetModesIndex { get; set; }

        /// <summary>
        /// フレームレートカウンター
        /// </summary>
        public bool FrameRateCounter { get; set; }

        /// <summary>
        /// 可変リフレッシュレートの設定
        /// </summary>
        public bool AdaptiveSyncVrr { get; set; }

        /// <summary>
        /// 応答速度設定
        /// </summary>
        public RESPONSE_TIME ResponseTime { get; set; }

        /// <summary>
        /// ブラックイコライザ設定
        /// </summary>
        public BLACK_EQUALIZER BlackEqualizer { get; set; }

        /// <summary>
        /// クロスヘア表示ON/OFF
        /// </summary>
        public bool CrossHairSwitch { get; set; }

        /// <summary>
        /// クロスヘア表示種類
        /// </summary>
        public int CrossHairIndex { get; set; }

        /// <summary>
        /// タイマー表示ON/OFF
        /// </summary>
        public bool TimerSwitch { get; set; }

        /// <summary>
        /// タイマー表示時間設定
        /// </summary>
        public int TimerIndex { get; set; }

        /// <summary>
        /// 輝度
        /// </summary>
        public uint Brightness { get; set; }

        /// <summary>
        /// コントラスト
        /// </summary>
        public uint Contrast { get; set; }

        /// <summary>
        /// シャープネス
        /// </summary>
        public uint Sharpness { get; set; }

        /// <summary>
        /// 色相
        /// </summary>
        public uint Hue { get; set; }

        /// <summary>
        /// 彩度
        /// </summary>
        public uint Saturation { get; set; }

        /// <summary>
        /// ガンマ設定
        /// </summary>
        public GAMMA Gamma { get; set; }

        /// <summary>
        /// アスペクト比設定
        /// </summary>
        public ASPECT_RATIO AspectRatio { get; set; }

        /// <summary>
        /// ローカルディミング設定
        /// </summary>
        public LOCAL_DIMMING LocalDimming { get; set; }

        /// <summary>
        /// 超解像度設定値
        /// </summary>
        public bool DynamicContrast { get; set; }

        /// <summary>
        /// カラー温度プリセット
        /// </summary>
        public int ColorTemperatureIndex { get; set; }

        /// <summary>
        /// カラー温度(R)
        /// </summary>
        public uint ColorTemperatureR { get; set; }

        /// <summary>
        /// カラー温度(G)
        /// </summary>
        public uint ColorTemperatureG { get; set; }

        /// <summary>
        /// カラー温度(B)
        /// </summary>
        public uint ColorTemperatureB { get; set; }
    }
}
