/*
 * Represents one named sound profile: an ID, a display name, an equalizer preset, nine band gains,
 * a surround flag and a dynamic range compression mode, each exposed as an observable property.
 * Most setters notify only when the value changes; DynamicRangeCompression notifies on every
 * assignment. The copy constructor copies each public property through reflection. ToString
 * returns ProfileName, so any control that renders the object as text shows the profile name.
 */
using PCWidget.Utility;
using System.Runtime.Serialization.Json;
using System.Text.Json;

namespace PCWidget.Model
{
    /// <summary>
    /// サウンドプロファイルです。
    /// </summary>
    public class SoundProfile : ObservableObject
    {
        /// <summary>
        /// プロファイルIDを取得/設定します。
        /// </summary>
        public string ProfileID
        {
            get
            {
                return _ProfileID;
            }
            set
            {
                // Comparing before assigning suppresses repeated notifications; for example,
                // setting "default" on a new profile raises no change.
                if (_ProfileID != value) { _ProfileID = value; Notify(); }
            }
        }
        /// <summary>
        /// New profiles start with the ID "default". The copy constructor copies ProfileID as well,
        /// so a copy carries its source's ID.
        /// </summary>
        private string _ProfileID = "default";

        /// <summary>
        /// プロファイル名を取得/設定します。
        /// </summary>
        public string ProfileName
        {
            get
            {
                return _ProfileName;
            }
            set
            {
                if (_ProfileName != value) { _ProfileName = value; Notify(); }
            }
        }
        /// <summary>
        /// Starts empty, so a fresh profile's ToString returns an empty string until a name is
        /// assigned.
        /// </summary>
        private string _ProfileName = "";

        /// <summary>
        /// イコライザプリセットを取得/設定します。
        /// </summary>
        public EQ_PRESET EQPreset
        {
            get
            {
                    return _EQPreset;
            }
            set
            {
                if (_EQPreset != value) { _EQPreset = value; Notify(); }
            }
        }
        /// <summary>
        /// Defaults to EQ_PRESET.Game, while the band gains below each start at 0 whatever the
        /// preset is.
        /// </summary>
        private EQ_PRESET _EQPreset = EQ_PRESET.Game;

        /// <summary>
        /// 31.5Hzのゲインの値を取得/設定します。(-6～6)
        /// </summary>
        public int EQGain_31_5Hz
        {
            get
            {
                return _EQGain_31_5Hz;
            }
            set
            {
                // Any int is stored and notified; the -6 to 6 range in the summary is not checked
                // here.
                if (_EQGain_31_5Hz != value) { _EQGain_31_5Hz = value; Notify(); }
            }
        }
        private int _EQGain_31_5Hz = 0;

        /// <summary>
        /// 63Hzのゲインの値を取得/設定します。(-6～6)
        /// </summary>
        public int EQGain_63Hz
        {
            get
            {
                return _EQGain_63Hz;
            }
            set
            {
                if (_EQGain_63Hz != value) { _EQGain_63Hz = value; Notify(); }
            }
        }
        private int _EQGain_63Hz = 0;

        /// <summary>
        /// 125Hzのゲインの値を取得/設定します。(-6～6)
        /// </summary>
        public int EQGain_125Hz
        {
            get
            {
                return _EQGain_125Hz;
            }
            set
            {
                if (_EQGain_125Hz != value) { _EQGain_125Hz = value; Notify(); }
            }
        }
        private int _EQGain_125Hz = 0;

        /// <summary>
        /// 250Hzのゲインの値を取得/設定します。(-6～6)
        /// </summary>
        public int EQGain_250Hz
        {
            get
            {
                return _EQGain_250Hz;
            }
            set
            {
                if (_EQGain_250Hz != value) { _EQGain_250Hz = value; Notify(); }
            }
        }
        private int _EQGain_250Hz = 0;

        /// <summary>
        /// 500Hzのゲインの値を取得/設定します。(-6～6)
        /// </summary>
        public int EQGain_500Hz
        {
            get
            {
                return _EQGain_500Hz;
            }
            set
            {
                if (_EQGain_500Hz != value) { _EQGain_500Hz = value; Notify(); }
            }
        }
        private int _EQGain_500Hz = 0;

        /// <summary>
        /// 1KHzのゲインの値を取得/設定します。(-6～6)
        /// </summary>
        public int EQGain_1kHz
        {
            get
            {
                return _EQGain_1kHz;
            }
            set
            {
                if (_EQGain_1kHz != value) { _EQGain_1kHz = value; Notify(); }
            }
        }
        private int _EQGain_1kHz = 0;

        /// <summary>
        /// 2KHzのゲインの値を取得/設定します。(-6～6)
        /// </summary>
        public int EQGain_2kHz
        {
            get
            {
                return _EQGain_2kHz;
            }
            set
            {
                if (_EQGain_2kHz != value) { _EQGain_2kHz = value; Notify(); }
            }
        }
        private int _EQGain_2kHz = 0;

        /// <summary>
        /// 4KHzのゲインの値を取得/設定します。(-6～6)
        /// </summary>
        public int EQGain_4kHz
        {
            get
            {
                return _EQGain_4kHz;
            }
            set
            {
                if (_EQGain_4kHz != value) { _EQGain_4kHz = value; Notify(); }
            }
        }
        private int _EQGain_4kHz = 0;

        /// <summary>
        /// 8KHzのゲインの値を取得/設定します。(-6～6)
        /// </summary>
        public int EQGain_8kHz
        {
            get
            {
                return _EQGain_8kHz;
            }
            set
            {
                if (_EQGain_8kHz != value) { _EQGain_8kHz = value; Notify(); }
            }
        }
        private int _EQGain_8kHz = 0;

        /// <summary>
        /// 16KHzのゲインの値を取得/設定します。(-6～6)
        /// </summary>
        public int EQGain_16kHz
        {
            get
            {
                return _EQGain_16kHz;
            }
            set
            {
                if (_EQGain_16kHz != value) { _EQGain_16kHz = value; Notify(); }
            }
        }
        private int _EQGain_16kHz = 0;

        /// <summary>
        /// サラウンド効果のON/OFFを設定します。
        /// </summary>
        public bool Surround
        {
            get
            {
                return _Surround;
            }
            set
            {
                // The change check means toggling to the current state raises no notification.
                if (_Surround != value) { _Surround = value; Notify(); }
            }
        }
        private bool _Surround = false;

        /// <summary>
        /// ダイナミックレンジ圧縮の値を取得/設定します。
        /// </summary>
        public DRC DynamicRangeCompression
        {
            get
            {
                return _DynamicRangeCompression;
            }
            set
            {
                    // There is no equality check here, so bindings receive a change notification
                    // even when the same mode is assigned again.
                    _DynamicRangeCompression = value;
                    Notify();
            }
        }
        /// <summary>
        /// New profiles start with compression Off.
        /// </summary>
        private DRC _DynamicRangeCompression = DRC.Off;

        /// <summary>
        /// 指定した値で初期化を行います。
        /// カレントの設定値は初期化しません。
        /// </summary>
        public SoundProfile()
        {
        }

        /// <summary>
        /// 指定した値で初期化を行います。
        /// </summary>
        /// <param name="profile">初期化対象の値</param>
        public SoundProfile(SoundProfile profile)
        {
            // Each public property is read from profile and assigned through its own setter, so
            // the change checks and Notify run as for a normal assignment. For example, a source
            // with EQGain_1kHz = 3 raises a notification for that property, while gains still at 0
            // raise none.
            foreach (var pi in typeof(SoundProfile).GetProperties())
            {
                // The properties declared here are strings, enums, ints and a bool, so this
                // shallow copy leaves no mutable state shared with the source.
                pi.SetValue(this, pi.GetValue(profile));
            }
        }

        /// <summary>
        /// このインスタンスを表す文字列を返します。
        /// </summary>
        /// <returns>このインスタンスを表す文字列</returns>
        public override string ToString()
        {
            // Two profiles with the same ProfileName render identically, even if their ProfileIDs
            // differ.
            return ProfileName;
        }
    }
}
