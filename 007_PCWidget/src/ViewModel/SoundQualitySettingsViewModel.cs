/*
 * Backs the headset sound settings page. It covers an equalizer preset with ten per-band gains
 * from 31.5 Hz to 16 kHz, surround, dynamic range compression, the noise-cancel setting, ambient
 * and headphone volumes, mix balance, microphone options and sound profile selection. Most
 * settings are auto properties. MicVolume is a ReactiveProperty whose Value carries the volume and
 * raises its own notifications, and MicTestButtonCaption is a read-only reactive string. The
 * constructor receives the main view model, headset parameters and an APO file communication
 * object. BE aliases the APO back-end type.
 */
using PCWidget.Communication;
using PCWidget.Model;
using PCWidget.Property;
using PCWidget.Utility;
using Reactive.Bindings;
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using BE = PCWidget.Property.ApoBackEnd;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// ViewModel of sound settings.
    /// </summary>
    public partial class SoundQualitySettingsViewModel : ViewModelBase
    {
        #region Properties
        public AudioControl AudioControl { get; set; }
        public SoundProfileCollection SoundProfiles { get; }

        /// <summary>
        /// Static, so every instance sees the same current profile.
        /// </summary>
        public static SoundProfile CurrentSoundProfile { get; }

        public SoundProfile SoundProfile { get; set; }
        public int EQPresetIndex { get; set; }

        public PresetItem EQPresetItem { get; set; }

        /// <summary>
        /// Ten int gains, one per band. Int allows negative cut values as well as boosts, and no
        /// range is enforced here.
        /// </summary>
        public int EQGain_31_5Hz { get; set; }
        public int EQGain_63Hz { get; set; }
        public int EQGain_125Hz { get; set; }
        public int EQGain_250Hz { get; set; }
        public int EQGain_500Hz { get; set; }
        public int EQGain_1kHz { get; set; }
        public int EQGain_2kHz { get; set; }
        public int EQGain_4kHz { get; set; }
        public int EQGain_8kHz { get; set; }
        public int EQGain_16kHz { get; set; }
        public Visibility SettingsVisibility { get; set; }

        public Visibility SettingsModelGhHVisibility { get; set; }

        /// <summary>
        /// Evaluated through AudioControl on every read, so AudioControl must be assigned first.
        /// Reading this while AudioControl is null throws NullReferenceException.
        /// </summary>
        public Visibility MicVisibility => AudioControl.MicIsEnabled;
        public bool Surround { get; set; }
        public DRC DynamicRangeCompression { get; set; }

        public NC_SETTING NcSetting { get; set; }

        public bool AmbVolValueIsEnabled { get; set; }
        /// <summary>
        /// byte, so ambient volume is limited to 0 through 255 by the type itself. The same holds
        /// for the headphone volume, mix balance and sidetone values.
        /// </summary>
        public byte AmbVolValue { get; set; }

        public bool VoiceFocusIsEnabled { get; set; }

        public bool VoiceFocus { get; set; }

        public byte HpVolValue { get; set; }

        public byte MixBalance { get; set; }

        /// <summary>
        /// Read from the model, separate from AudioControl's MicIsEnabled used by MicVisibility
        /// above.
        /// </summary>
        public bool MicIsEnabled { get => Model.MicIsEnabled; }
        /// <summary>
        /// Created inline, so it is never null and starts at 0 until a value is pushed into it.
        /// </summary>
        public ReactiveProperty<int> MicVolume { get; } = new ReactiveProperty<int>();
        public bool AutoGainControl { get; set; }

        public ReadOnlyReactivePropertySlim<string> MicTestButtonCaption { get; }
        public RelayCommand MicTestCommand { get; }

        public byte SidetoneVolValue { get; set; }

        public int SoundProfileIndex { get; set; }

        public bool Personalized { get; set; }

        /// <summary>
        /// The profile edit, HRTF and EQ overwrite callbacks share one signature, taking the
        /// dialog's nullable result and a DialogCallbackParam.
        /// </summary>
        public Action<bool?, DialogCallbackParam> SoundProfileEditButtonCallback { get; set; }
        public RelayCommand SoundProfileEditCommand { get; }
        public RelayCommand HRTFSettingButtonCommand { get; }
        public Type HRTFDialogType { get; set; }
        public Action<bool?, DialogCallbackParam> HRTFButtonCallback { get; set; }
        public Action<bool?, DialogCallbackParam> EQOverwriteDialogCallback { get; set; }
        #endregion

        #region Constructor
        public SoundQualitySettingsViewModel(
            MainViewModel viewModel,
            HeadsetParam hsParam,
            ApoFileCommunication apoParam)
        {
        }
        #endregion
    }
}
