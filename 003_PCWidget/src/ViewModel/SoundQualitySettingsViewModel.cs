/*
 * Backs the headset's sound settings screen. It holds the selected sound profile, the equalizer
 * preset, ten band gains and axis, surround, dynamic range compression and HRTF/Impress state. It
 * also exposes headset parameters such as noise canceling, volumes, chat mix, mic mute and
 * sidetone. Sound-processing changes flow from property setters into apoCommunication (parameters
 * plus generated YAML files) and into SoundProfiles, which Save writes only when no bulk profile
 * or preset change is running. Headset changes are written into the shared headsetParam structure
 * and then sent with mainViewModel.SendHciCommand. OnHciEnumeration reapplies everything with
 * isDeviceChanging set, and multi-step dialogs advance by assigning a dialog type plus a callback
 * property that each step replaces.
 */
using PCWidget.Communication;
using PCWidget.Model;
using PCWidget.Properties;
using PCWidget.Utility;
using PCWidget.View;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// Uses headsetParam, mainViewModel, apoCommunication, esaCommunication, the ESA dialog
    /// properties and SetImpressAsync/SetImpressSync from the base class; the constructor replaces
    /// apoCommunication with an ImpressApoFileCommunication.
    /// </summary>
    public class SoundQualitySettingsViewModel : HeadsetSettingsViewModelBase
    {
        /// <summary>
        /// The ncSetting value that enables the ambient volume and voice focus controls, checked
        /// both in NcSetting and in the constructor.
        /// </summary>
        private const byte NCSETTING_KIND_AMB = 2;
        /// <summary>
        /// The two bytes written to micMute; MicIsEnabled and MicMuteButtonImage only compare
        /// against MUTE, so any other byte counts as unmuted.
        /// </summary>
        private const byte UNMUTE = 0;
        private const byte MUTE = 1;
        /// <summary>
        /// Per-attempt wait and retry count for the mic mute write: the loop runs RETRY_COUNT + 1 =
        /// 4 times, so an unanswered headset holds the command for about 4 × 2000 ms = 8 s before
        /// rolling back.
        /// </summary>
        private const int HEADSET_MIC_VOLUME_RESPONSE_TIMEOUT_MSEC = 2000;
        private const int HEADSET_MIC_VOLUME_RETRY_COUNT = 3;

        /// <summary>
        /// Relative prefix for every preset icon URI; the static PresetItem objects below are
        /// shared by all instances and each one appears twice in EQPresetItems.
        /// </summary>
        private static readonly string iconFolderDir = "../../Resources/";
        /// <summary>
        /// Custom is the only preset whose gains and axis are reloaded from the SoundProfile rather
        /// than taken from a fixed curve in the EQPresetItem setter.
        /// </summary>
        private static readonly PresetItem custom = new PresetItem {
            PresetName = StringResources.STR_EQ_PRESET_CUSTOM,
            Description = StringResources.STR_EQ_PRESET_DESCRIPTION_CUSTOM,
            NormalIcon = new BitmapImage(new Uri($"{iconFolderDir}EQ_TAB_CUSTOM_NORMAL.png", UriKind.Relative)),
            HoverIcon = new BitmapImage(new Uri($"{iconFolderDir}EQ_TAB_CUSTOM_NORMAL_HOVER.png", UriKind.Relative)),
            SelectedIcon = new BitmapImage(new Uri($"{iconFolderDir}EQ_TAB_CUSTOM_SELECTED.png", UriKind.Relative)),
            SelectedHoverIcon = new BitmapImage(new Uri($"{iconFolderDir}EQ_TAB_CUSTOM_SELECTED_HOVER.png", UriKind.Relative)),
            EQPreset = EQ_PRESET.CUSTOM,
        };
        private static readonly PresetItem flat = new PresetItem {
            PresetName = StringResources.STR_EQ_PRESET_FLAT,
            Description = StringResources.STR_EQ_PRESET_DESCRIPTION_FLAT,
            NormalIcon = new BitmapImage(new Uri($"{iconFolderDir}EQ_TAB_FLAT_NORMAL.png", UriKind.Relative)),
            HoverIcon = new BitmapImage(new Uri($"{iconFolderDir}EQ_TAB_FLAT_NORMAL_HOVER.png", UriKind.Relative)),
            SelectedIcon = new BitmapImage(new Uri($"{iconFolderDir}EQ_TAB_FLAT_SELECTED.png", UriKind.Relative)),
            SelectedHoverIcon = new BitmapImage(new Uri($"{iconFolderDir}EQ_TAB_FLAT_SELECTED_HOVER.png", UriKind.Relative)),
            EQPreset = EQ_PRESET.FLAT,
        };
        private static readonly PresetItem bassBoost = new PresetItem {
            PresetName = StringResources.STR_EQ_PRESET_BASS_BOOST,
            Description = StringResources.STR_EQ_PRESET_DESCRIPTION_BASS_BOOST,
            NormalIcon = new BitmapImage(new Uri($"{iconFolderDir}EQ_TAB_BASS_NORMAL.png", UriKind.Relative)),
            HoverIcon = new BitmapImage(new Uri($"{iconFolderDir}EQ_TAB_BASS_NORMAL_HOVER.png", UriKind.Relative)),
            SelectedIcon = new BitmapImage(new Uri($"{iconFolderDir}EQ_TAB_BASS_SELECTED.png", UriKind.Relative)),
            SelectedHoverIcon = new BitmapImage(new Uri($"{iconFolderDir}EQ_TAB_BASS_SELECTED_HOVER.png", UriKind.Relative)),
            EQPreset = EQ_PRESET.BASS_BOOST,
        };
        private static readonly PresetItem musicVideo = new PresetItem {
            PresetName = StringResources.STR_EQ_PRESET_MUSIC_VIDEO,
            Description = StringResources.STR_EQ_PRESET_DESCRIPTION_MUSIC_VIDEO,
            NormalIcon = new BitmapImage(new Uri($"{iconFolderDir}EQ_TAB_MUSIC_NORMAL.png", UriKind.Relative)),
            HoverIcon = new BitmapImage(new Uri($"{iconFolderDir}EQ_TAB_MUSIC_NORMAL_HOVER.png", UriKind.Relative)),
            SelectedIcon = new BitmapImage(new Uri($"{iconFolderDir}EQ_TAB_MUSIC_SELECTED.png", UriKind.Relative)),
            SelectedHoverIcon = new BitmapImage(new Uri($"{iconFolderDir}EQ_TAB_MUSIC_SELECTED_HOVER.png", UriKind.Relative)),
            EQPreset = EQ_PRESET.MUSIC_VIDEO,
        };
        /// <summary>
        /// The three FPS presets share one icon set and differ only in name, description, EQPreset
        /// value and gain curve.
        /// </summary>
        private static readonly PresetItem fps1 = new PresetItem {
            PresetName = StringResources.STR_EQ_PRESET_FPS1,
            Description = StringResources.STR_EQ_PRESET_DESCRIPTION_FPS1,
            NormalIcon = new BitmapImage(new Uri($"{iconFolderDir}EQ_TAB_FPS_NORMAL.png", UriKind.Relative)),
            HoverIcon = new BitmapImage(new Uri($"{iconFolderDir}EQ_TAB_FPS_NORMAL_HOVER.png", UriKind.Relative)),
            SelectedIcon = new BitmapImage(new Uri($"{iconFolderDir}EQ_TAB_FPS_SELECTED.png", UriKind.Relative)),
            SelectedHoverIcon = new BitmapImage(new Uri($"{iconFolderDir}EQ_TAB_FPS_SELECTED_HOVER.png", UriKind.Relative)),
            EQPreset = EQ_PRESET.FPS1,
        };
        private static readonly PresetItem fps2 = new PresetItem {
            PresetName = StringResources.STR_EQ_PRESET_FPS2,
            Description = StringResources.STR_EQ_PRESET_DESCRIPTION_FPS2,
            NormalIcon = new BitmapImage(new Uri($"{iconFolderDir}EQ_TAB_FPS_NORMAL.png", UriKind.Relative)),
            HoverIcon = new BitmapImage(new Uri($"{iconFolderDir}EQ_TAB_FPS_NORMAL_HOVER.png", UriKind.Relative)),
            SelectedIcon = new BitmapImage(new Uri($"{iconFolderDir}EQ_TAB_FPS_SELECTED.png", UriKind.Relative)),
            SelectedHoverIcon = new BitmapImage(new Uri($"{iconFolderDir}EQ_TAB_FPS_SELECTED_HOVER.png", UriKind.Relative)),
            EQPreset = EQ_PRESET.FPS2,
        };
        private static readonly PresetItem fps3 = new PresetItem {
            PresetName = StringResources.STR_EQ_PRESET_FPS3,
            Description = StringResources.STR_EQ_PRESET_DESCRIPTION_FPS3,
            NormalIcon = new BitmapImage(new Uri($"{iconFolderDir}EQ_TAB_FPS_NORMAL.png", UriKind.Relative)),
            HoverIcon = new BitmapImage(new Uri($"{iconFolderDir}EQ_TAB_FPS_NORMAL_HOVER.png", UriKind.Relative)),
            SelectedIcon = new BitmapImage(new Uri($"{iconFolderDir}EQ_TAB_FPS_SELECTED.png", UriKind.Relative)),
            SelectedHoverIcon = new BitmapImage(new Uri($"{iconFolderDir}EQ_TAB_FPS_SELECTED_HOVER.png", UriKind.Relative)),
            EQPreset = EQ_PRESET.FPS3,
        };
        /// <summary>
        /// Uses the PM_TAB_RPG icons, is logged as "RPGAdventure", and is the only preset that
        /// switches EQAxis to IMMERSIVE.
        /// </summary>
        private static readonly PresetItem immersionFlat = new PresetItem {
            PresetName = StringResources.STR_EQ_PRESET_IMMERSION_FLAT,
            Description = StringResources.STR_EQ_PRESET_DESCRIPTION_IMMERSION_FLAT,
            NormalIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_RPG_NORMAL.png", UriKind.Relative)),
            HoverIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_RPG_NORMAL_HOVER.png", UriKind.Relative)),
            SelectedIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_RPG_SELECTED.png", UriKind.Relative)),
            SelectedHoverIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_RPG_SELECTED_HOVER.png", UriKind.Relative)),
            EQPreset = EQ_PRESET.IMMERSION_FLAT,
        };

        /// <summary>
        /// Set last in the constructor; until then EQPresetIndex, EQAxis, Surround and
        /// DynamicRangeCompression store values without logging or writing to the APO, unless
        /// isDeviceChanging is set.
        /// </summary>
        private bool initialized;

        /// <summary>
        /// True only while OnHciEnumeration runs; it makes the reapplying setters act even when the
        /// value is unchanged and switches log triggers to TRIGGER_OBTAINED.
        /// </summary>
        public bool isDeviceChanging;
        /// <summary>
        /// isProfileChanging and isPresetChanging turn Save into a no-op while the SoundProfile or
        /// EQPresetItem setter applies several values, so each batch is written once at its end.
        /// </summary>
        private bool isProfileChanging;
        private bool isPresetChanging;
        /// <summary>
        /// Set around SetImpressSync in the HRTF-downloaded handler so
        /// ApoCommunication_ImpressBaFileChanged skips its own virtualizer rewrite during that
        /// update.
        /// </summary>
        private bool isHRTFChanging;

        /// <summary>
        /// Device identifier used by AudioDeviceEnumerator.IsAsmNeeded to route sidetone writes and
        /// passed to apoCommunication.SetDevice.
        /// </summary>
        public string ID;
        public AudioControl AudioControl
        {
            get => audioControl;
            // Assigning null stores null but leaves the mic properties bound to the previous
            // control; each non-null assignment builds new reactive properties and subscriptions.
            set
            {
                audioControl = value;
                if (audioControl != null)
                {
                    // The mic volume box follows the control both ways, and the mic counts as
                    // enabled while the control has one.
                    MicVolume = audioControl.ToReactivePropertyAsSynchronized(x => x.MicVolume);
                    MicDeviceEnabled = audioControl.ObserveProperty(x => x.HasMic).ToReadOnlyReactiveProperty();
                    MicVisibility = MicDeviceEnabled.Select(x => x ? Visibility.Visible : Visibility.Collapsed).ToReadOnlyReactiveProperty();
                    // Pairwise pairs each new volume with the previous one, so OnMicVolumeChanged
                    // can tell a rise from a fall.
                    MicVolume.Pairwise().Subscribe(OnMicVolumePairChanged);
                    // Before a control is set the mic counts as disabled, so the first pair starts
                    // from false and the button image and the status icon show the control's state.
                    MicDeviceEnabled.StartWith(false).Pairwise().Subscribe(OnMicDeviceEnabledChanged);
                    // These three properties have private setters that raise nothing, so these
                    // calls let bindings pick up the newly created instances.
                    RaisePropertyChanged(nameof(MicVolume));
                    RaisePropertyChanged(nameof(MicDeviceEnabled));
                    RaisePropertyChanged(nameof(MicVisibility));
                }
            }
        }

        public SoundProfileCollection SoundProfiles { get; }

        /// <summary>
        /// Static copy of the last profile assigned to any instance, updated on every assignment
        /// even when the value is unchanged.
        /// </summary>
        public static SoundProfile CurrentSoundProfile { get; private set; }

        public SoundProfile SoundProfile
        {
            get => soundProfile;
            set
            {
                CurrentSoundProfile = value;
                // Reapplies the profile on change or during enumeration. EQPresetIndex is first
                // reset to -1 so ChangePreset, which picks the matching entry nearest the current
                // index, lands on the first copy: for FLAT, entries 0 and 8 are 1 and 9 away from
                // -1, so 0 wins. Nested setters cannot save because isProfileChanging is set; one
                // Save follows.
                if (SetProperty(ref soundProfile, value) || this.isDeviceChanging)
                {
                    isProfileChanging = true;
                    EQPresetIndex = -1;

                    if (soundProfile != null)
                    {
                        // The choice is persisted in the registry only once an audio control
                        // exists, so the constructor's default pick of SoundProfiles[0] is not
                        // stored there.
                        if (AudioControl != null)
                        {
                            RegistryData.SelectedSoundProfileID = soundProfile.ProfileID;
                        }
                        // ChangePreset only moves EQPresetIndex; the gain curve itself is applied
                        // by the EQPresetItem setter.
                        ChangePreset(soundProfile.EQPreset);
                        // These two setters act here only after construction or during
                        // enumeration, per the conditions in their own setters.
                        Surround = soundProfile.Surround;
                        DynamicRangeCompression = soundProfile.DynamicRangeCompression;
                    }
                    isProfileChanging = false;
                    Save();
                }
            }
        }

        public int EQPresetIndex
        {
            get => eQPresetIndex;
            set
            {
                // Only logs and stores the index. EQPresetItems holds every preset twice, so both
                // indices are folded modulo the number of EQ_PRESET members before comparing; with
                // N members, indices 1 and N+1 fold to the same value and write no log entry. -1
                // means no selection and also logs nothing, since ElementAtOrDefault(-1) is null
                // and no case matches.
                int numOfPreset = Enum.GetValues(typeof(EQ_PRESET)).Length;
                int oldIndex = eQPresetIndex >= 0 ? eQPresetIndex % numOfPreset : -1;
                int newIndex = value >= 0 ? value % numOfPreset : -1;
                if (initialized && oldIndex != newIndex)
                {
                    // Values read from the device during enumeration are logged as obtained,
                    // everything else as a user change; the other setters use the same rule.
                    string trigger = isDeviceChanging ? Logger.TRIGGER_OBTAINED : Logger.TRIGGER_CHANGING;
                    switch (EQPresetItems.ElementAtOrDefault(newIndex)?.EQPreset)
                    {
                        case EQ_PRESET.CUSTOM:
                            Logger.Current.MdrSetting(trigger, MdrSettingItem.eqPreset, "Custom");
                            break;
                        case EQ_PRESET.BASS_BOOST:
                            Logger.Current.MdrSetting(trigger, MdrSettingItem.eqPreset, "Bass Boost");
                            break;
                        case EQ_PRESET.MUSIC_VIDEO:
                            Logger.Current.MdrSetting(trigger, MdrSettingItem.eqPreset, "Music/Video");
                            break;
                        case EQ_PRESET.FLAT:
                            Logger.Current.MdrSetting(trigger, MdrSettingItem.eqPreset, "Flat");
                            break;
                        case EQ_PRESET.FPS1:
                            Logger.Current.MdrSetting(trigger, MdrSettingItem.eqPreset, "FPS-1");
                            break;
                        case EQ_PRESET.FPS2:
                            Logger.Current.MdrSetting(trigger, MdrSettingItem.eqPreset, "FPS-2");
                            break;
                        case EQ_PRESET.FPS3:
                            Logger.Current.MdrSetting(trigger, MdrSettingItem.eqPreset, "FPS-3");
                            break;
                        case EQ_PRESET.IMMERSION_FLAT:
                            Logger.Current.MdrSetting(trigger, MdrSettingItem.eqPreset, "RPGAdventure");
                            break;
                    }
                }
                SetProperty(ref eQPresetIndex, value);
            }
        }

        public PresetItem EQPresetItem
        {
            get => eQPresetItem;
            set
            {
                // Nothing happens for null, an unchanged item, or when no profile is selected.
                // Otherwise the preset is stored in the profile and all ten bands are set.
                // isPresetChanging lets SetEQ accept each band directly instead of treating it as
                // a manual edit and keeps the band setters from saving. Each band setter still
                // sends its value to the APO, and Save runs once after the switch.
                if (SetProperty(ref eQPresetItem, value) && value != null && SoundProfile != null)
                {
                    isPresetChanging = true;
                    SoundProfile.EQPreset = value.EQPreset;
                    // Each fixed preset overwrites all ten gains and the axis, while CUSTOM
                    // reloads them from the profile. The APO equalizer is switched off only for
                    // FLAT and IMMERSION_FLAT, whose gains are all zero.
                    switch (value.EQPreset)
                    {
                        case EQ_PRESET.CUSTOM:
                            // eQPresetItem is already Custom here, so each band setter also writes
                            // its value back to the profile, which leaves the stored curve as it
                            // was.
                            EQGain_31_5Hz = soundProfile.EQGain_31_5Hz;
                            EQGain_63Hz = soundProfile.EQGain_63Hz;
                            EQGain_125Hz = soundProfile.EQGain_125Hz;
                            EQGain_250Hz = soundProfile.EQGain_250Hz;
                            EQGain_500Hz = soundProfile.EQGain_500Hz;
                            EQGain_1kHz = soundProfile.EQGain_1kHz;
                            EQGain_2kHz = soundProfile.EQGain_2kHz;
                            EQGain_4kHz = soundProfile.EQGain_4kHz;
                            EQGain_8kHz = soundProfile.EQGain_8kHz;
                            EQGain_16kHz = soundProfile.EQGain_16kHz;
                            EQAxis = SoundProfile.EQAxis;
                            apoCommunication.EqEnable = true;
                            break;
                        case EQ_PRESET.BASS_BOOST:
                            // Raises only the three lowest bands (+12, +12, +8); every other band
                            // is 0.
                            EQGain_31_5Hz = 12;
                            EQGain_63Hz = 12;
                            EQGain_125Hz = 8;
                            EQGain_250Hz = 0;
                            EQGain_500Hz = 0;
                            EQGain_1kHz = 0;
                            EQGain_2kHz = 0;
                            EQGain_4kHz = 0;
                            EQGain_8kHz = 0;
                            EQGain_16kHz = 0;
                            EQAxis = EQ_AXIS.STANDARD;
                            apoCommunication.EqEnable = true;
                            break;
                        case EQ_PRESET.MUSIC_VIDEO:
                            EQGain_31_5Hz = 3;
                            EQGain_63Hz = 2;
                            EQGain_125Hz = 2;
                            EQGain_250Hz = 1;
                            EQGain_500Hz = 0;
                            EQGain_1kHz = -1;
                            EQGain_2kHz = -2;
                            EQGain_4kHz = -2;
                            // The two highest bands are cut the most in this curve, by 9 each.
                            EQGain_8kHz = -9;
                            EQGain_16kHz = -9;
                            EQAxis = EQ_AXIS.STANDARD;
                            apoCommunication.EqEnable = true;
                            break;
                        case EQ_PRESET.FLAT:
                            EQGain_31_5Hz = 0;
                            EQGain_63Hz = 0;
                            EQGain_125Hz = 0;
                            EQGain_250Hz = 0;
                            EQGain_500Hz = 0;
                            EQGain_1kHz = 0;
                            EQGain_2kHz = 0;
                            EQGain_4kHz = 0;
                            EQGain_8kHz = 0;
                            EQGain_16kHz = 0;
                            EQAxis = EQ_AXIS.STANDARD;
                            apoCommunication.EqEnable = false;
                            break;
                        case EQ_PRESET.FPS1:
                            EQGain_31_5Hz = -6;
                            EQGain_63Hz = -2;
                            EQGain_125Hz = 2;
                            EQGain_250Hz = 3;
                            EQGain_500Hz = 2;
                            EQGain_1kHz = 0;
                            EQGain_2kHz = 2;
                            EQGain_4kHz = 3;
                            EQGain_8kHz = 1;
                            EQGain_16kHz = -2;
                            EQAxis = EQ_AXIS.STANDARD;
                            apoCommunication.EqEnable = true;
                            break;
                        case EQ_PRESET.FPS2:
                            EQGain_31_5Hz = -6;
                            EQGain_63Hz = -3;
                            EQGain_125Hz = -1;
                            EQGain_250Hz = 0;
                            EQGain_500Hz = 1;
                            EQGain_1kHz = 2;
                            EQGain_2kHz = 3;
                            EQGain_4kHz = 1;
                            EQGain_8kHz = -1;
                            EQGain_16kHz = -3;
                            EQAxis = EQ_AXIS.STANDARD;
                            apoCommunication.EqEnable = true;
                            break;
                        case EQ_PRESET.FPS3:
                            EQGain_31_5Hz = -6;
                            EQGain_63Hz = -1;
                            EQGain_125Hz = 1;
                            EQGain_250Hz = 2;
                            EQGain_500Hz = 1;
                            EQGain_1kHz = 0;
                            EQGain_2kHz = -1;
                            EQGain_4kHz = -5;
                            EQGain_8kHz = -9;
                            EQGain_16kHz = -9;
                            EQAxis = EQ_AXIS.STANDARD;
                            apoCommunication.EqEnable = true;
                            break;
                        case EQ_PRESET.IMMERSION_FLAT:
                            EQGain_31_5Hz = 0;
                            EQGain_63Hz = 0;
                            EQGain_125Hz = 0;
                            EQGain_250Hz = 0;
                            EQGain_500Hz = 0;
                            EQGain_1kHz = 0;
                            EQGain_2kHz = 0;
                            EQGain_4kHz = 0;
                            EQGain_8kHz = 0;
                            EQGain_16kHz = 0;
                            // For this preset EQAxis turns on ModeEqEnable while EqEnable is
                            // turned off.
                            EQAxis = EQ_AXIS.IMMERSIVE;
                            apoCommunication.EqEnable = false;
                            break;
                    }
                    isPresetChanging = false;
                    Save();
                }
            }
        }

        public EQ_AXIS EQAxis
        {
            get => eqAxis;
            set
            {
                // The condition groups as (changed && initialized) || isDeviceChanging. The axis
                // is stored in the profile only under Custom, since fixed presets set it
                // themselves. ModeEqEnable is true only for IMMERSIVE.
                if (SetProperty(ref eqAxis, value) && initialized || isDeviceChanging)
                {
                    // Dereferences EQPresetItem, so an item must already be selected whenever this
                    // setter acts.
                    if (EQPresetItem.EQPreset == EQ_PRESET.CUSTOM)
                    {
                        SoundProfile.EQAxis = value;
                    }
                    apoCommunication.ModeEqEnable = value == EQ_AXIS.IMMERSIVE;
                    Save();

                    string trigger = isDeviceChanging ? Logger.TRIGGER_OBTAINED : Logger.TRIGGER_CHANGING;
                    // The callback is cleared before the switch and set again afterwards, so the
                    // last assignment is a change from null. A fresh delegate to the same method
                    // on the same object compares equal to the old one, so without the reset an
                    // equality check would report no change.
                    AnimationPngCallback = null;
                    switch (value)
                    {
                        case EQ_AXIS.STANDARD:
                            PngBinary = Resources.STANDARD_ANIME_FULL;
                            Logger.Current.MdrSetting(trigger, MdrSettingItem.eqAxis, "Standard");
                            break;
                        case EQ_AXIS.IMMERSIVE:
                            PngBinary = Resources.IMMERSIVE_ANIME_FULL;
                            Logger.Current.MdrSetting(trigger, MdrSettingItem.eqAxis, "Immersive");
                            break;
                        default:
                            // Any other axis value clears the animation data and is not logged.
                            PngBinary = null;
                            break;
                    }
                    AnimationPngCallback = new EventHandler(AnimationPngCallbackFunc);
                }
            }
        }

        public byte[] PngBinary 
        {
            get => pngBinary;
            set => SetProperty(ref pngBinary, value);
        }
        public EventHandler AnimationPngCallback
        {
            get => animationPngCallback;
            set => SetProperty(ref animationPngCallback, value);
        }

        public int EQGain_31_5Hz
        {
            get => eqGain_31_5Hz;
            set
            {
                // All ten band setters follow this pattern. SetEQ decides whether the edit is
                // accepted and may convert the preset to Custom. Once accepted, the value is kept
                // in the profile only under Custom, sent to the APO for its band, and saved unless
                // a bulk change is running.
                if (SetEQ(ref eqGain_31_5Hz, value))
                {
                    // After a Custom conversion inside SetEQ, EQPresetItem can still be the fixed
                    // preset here; in that case SetEQ has already written this band into the
                    // profile.
                    if (EQPresetItem.EQPreset == EQ_PRESET.CUSTOM)
                    {
                        SoundProfile.EQGain_31_5Hz = value;
                    }
                    apoCommunication.SetEqParameter(ApoFileCommunication.EqFcNum.fc31_5, value);
                    Save();
                }
            }
        }

        public int EQGain_63Hz
        {
            get => eqGain_63Hz;
            set
            {
                // Same flow as EQGain_31_5Hz, for the 63 Hz band.
                if (SetEQ(ref eqGain_63Hz, value))
                {
                    if (EQPresetItem.EQPreset == EQ_PRESET.CUSTOM)
                    {
                        SoundProfile.EQGain_63Hz = value;
                    }
                    apoCommunication.SetEqParameter(ApoFileCommunication.EqFcNum.fc63, value);
                    Save();
                }
            }
        }

        public int EQGain_125Hz
        {
            get => eqGain_125Hz;
            set
            {
                // Same flow as EQGain_31_5Hz, for the 125 Hz band.
                if (SetEQ(ref eqGain_125Hz, value))
                {
                    if (EQPresetItem.EQPreset == EQ_PRESET.CUSTOM)
                    {
                        SoundProfile.EQGain_125Hz = value;
                    }
                    apoCommunication.SetEqParameter(ApoFileCommunication.EqFcNum.fc125, value);
                    Save();
                }
            }
        }

        public int EQGain_250Hz
        {
            get => eqGain_250Hz;
            set
            {
                // Same flow as EQGain_31_5Hz, for the 250 Hz band.
                if (SetEQ(ref eqGain_250Hz, value))
                {
                    if (EQPresetItem.EQPreset == EQ_PRESET.CUSTOM)
                    {
                        SoundProfile.EQGain_250Hz = value;
                    }
                    apoCommunication.SetEqParameter(ApoFileCommunication.EqFcNum.fc250, value);
                    Save();
                }
            }
        }

        public int EQGain_500Hz
        {
            get => eqGain_500Hz;
            set
            {
                // Same flow as EQGain_31_5Hz, for the 500 Hz band.
                if (SetEQ(ref eqGain_500Hz, value))
                {
                    if (EQPresetItem.EQPreset == EQ_PRESET.CUSTOM)
                    {
                        SoundProfile.EQGain_500Hz = value;
                    }
                    apoCommunication.SetEqParameter(ApoFileCommunication.EqFcNum.fc500, value);
                    Save();
                }
            }
        }

        public int EQGain_1kHz
        {
            get => eqGain_1kHz;
            set
            {
                // Same flow as EQGain_31_5Hz, for the 1 kHz band.
                if (SetEQ(ref eqGain_1kHz, value))
                {
                    if (EQPresetItem.EQPreset == EQ_PRESET.CUSTOM)
                    {
                        SoundProfile.EQGain_1kHz = value;
                    }
                    apoCommunication.SetEqParameter(ApoFileCommunication.EqFcNum.fc1000, value);
                    Save();
                }
            }
        }

        public int EQGain_2kHz
        {
            get => eqGain_2kHz;
            set
            {
                // Same flow as EQGain_31_5Hz, for the 2 kHz band.
                if (SetEQ(ref eqGain_2kHz, value))
                {
                    if (EQPresetItem.EQPreset == EQ_PRESET.CUSTOM)
                    {
                        SoundProfile.EQGain_2kHz = value;
                    }
                    apoCommunication.SetEqParameter(ApoFileCommunication.EqFcNum.fc2000, value);
                    Save();
                }
            }
        }

        public int EQGain_4kHz
        {
            get => eqGain_4kHz;
            set
            {
                // Same flow as EQGain_31_5Hz, for the 4 kHz band.
                if (SetEQ(ref eqGain_4kHz, value))
                {
                    if (EQPresetItem.EQPreset == EQ_PRESET.CUSTOM)
                    {
                        SoundProfile.EQGain_4kHz = value;
                    }
                    apoCommunication.SetEqParameter(ApoFileCommunication.EqFcNum.fc4000, value);
                    Save();
                }
            }
        }

        public int EQGain_8kHz
        {
            get => eqGain_8kHz;
            set
            {
                // Same flow as EQGain_31_5Hz, for the 8 kHz band.
                if (SetEQ(ref eqGain_8kHz, value))
                {
                    if (EQPresetItem.EQPreset == EQ_PRESET.CUSTOM)
                    {
                        SoundProfile.EQGain_8kHz = value;
                    }
                    apoCommunication.SetEqParameter(ApoFileCommunication.EqFcNum.fc8000, value);
                    Save();
                }
            }
        }

        public int EQGain_16kHz
        {
            get => eqGain_16kHz;
            set
            {
                // Same flow as EQGain_31_5Hz, for the 16 kHz band.
                if (SetEQ(ref eqGain_16kHz, value))
                {
                    if (EQPresetItem.EQPreset == EQ_PRESET.CUSTOM)
                    {
                        SoundProfile.EQGain_16kHz = value;
                    }
                    apoCommunication.SetEqParameter(ApoFileCommunication.EqFcNum.fc16000, value);
                    Save();
                }
            }
        }

        public Visibility VolumeSettingsVisibility 
        {
            get => volumeSettingsVisibility;
            set => SetProperty(ref volumeSettingsVisibility, value); 
        }

        public Visibility NoiseCancelingVisibility
        {
            get => noiseCancelingVisibility;
            set => SetProperty(ref noiseCancelingVisibility, value);
        }

        /// <summary>
        /// Derived from MicDeviceEnabled and null until an AudioControl is assigned.
        /// </summary>
        public ReadOnlyReactiveProperty<Visibility> MicVisibility { get; private set; }

        public bool MicMuteButtonVisible
        {
            get => micMuteButtonVisible;
            set => SetProperty(ref micMuteButtonVisible, value);
        }

        public RelayCommand MicMuteButtonCommand
        {
            get
            {
                // Created once and cached. The parameter picks the new state: true mutes, false
                // unmutes, anything else toggles. As in the other HCI-backed setters, the byte is
                // written into headsetParam before the write is sent, and the old byte is kept for
                // rollback.
                return micMuteButtonCommand ?? (micMuteButtonCommand = new RelayCommand(async o => {
                    byte previousMicMuteValue = headsetParam.part2.micVolume.micMute;
                    if (o is bool b)
                    {
                        headsetParam.part2.micVolume.micMute = b ? MUTE : UNMUTE;
                    }
                    else
                    {
                        headsetParam.part2.micVolume.micMute = (headsetParam.part2.micVolume.micMute == MUTE) ? UNMUTE : MUTE;
                    }

                    var result = false;
                    // The wait event is reset before the first send, so only a response that
                    // arrives after this point can end the wait.
                    mainViewModel.hsMicVolumeResponseWaiting.Reset();
                    // Cursor changes go through the dispatcher so they run on the UI thread
                    // wherever the async continuation resumes.
                    Application.Current.Dispatcher.Invoke(() => { var v = Cursors.Wait; Mouse.OverrideCursor = v; return v; });
                    // Up to four attempts (retry 0 to 3). Each attempt resends the write and waits
                    // at most 2000 ms on a pool thread for the response, and the loop stops at the
                    // first success.
                    for (var retry = 0; retry <= HEADSET_MIC_VOLUME_RETRY_COUNT && !result; retry++)
                    {
                        // Mic Volume 書き込み
                        mainViewModel.SendHciCommand(EVENT_TYPE.SET, EVENT_ID.MIC_VOLUME);
                        result = await System.Threading.Tasks.Task.Run(() => { return mainViewModel.hsMicVolumeResponseWaiting.Wait(HEADSET_MIC_VOLUME_RESPONSE_TIMEOUT_MSEC); });
                    }
                    Application.Current.Dispatcher.Invoke(() => { Mouse.OverrideCursor = default; return default(Cursor); });

                    // On failure only the local byte is restored; nothing is sent to the headset
                    // to undo the attempt.
                    if (!result)
                    {
                        headsetParam.part2.micVolume.micMute = previousMicMuteValue;
                    }
                }));
            }
        }

        /// <summary>
        /// Builds a new BitmapImage on every read. It shows the disabled image unless a mic device
        /// is enabled and attached, and otherwise chooses on or muted from the mute byte;
        /// OnMicDeviceEnabledChanged raises its notification.
        /// </summary>
        public BitmapSource MicMuteButtonImage
        {
            get
            {
                var micDeviceEnabled = MicDeviceEnabled?.Value ?? false;
                if (micDeviceEnabled && MicAttached)
                {
                    if (headsetParam.part2.micVolume.micMute != MUTE)
                    {
                        return new BitmapImage(new Uri("../../Resources/MIC_ON.png", UriKind.Relative));
                    } else
                    {
                        return new BitmapImage(new Uri("../../Resources/MIC_MUTE.png", UriKind.Relative));
                    }
                } else
                {
                    return new BitmapImage(new Uri("../../Resources/MIC_MUTE_DISABLE.png", UriKind.Relative));
                }
            }
        }

        /// <summary>
        /// Hides the base class's Surround. It acts on a change after initialization, or on any
        /// assignment during enumeration: it writes the profile, reconfigures the virtualizer with
        /// the current Personalized and Impress state, and saves. SoundProfile must be non-null
        /// when it acts.
        /// </summary>
        public new bool Surround
        {
            get => surround;
            set
            {
                if (SetProperty(ref surround, value) && initialized || isDeviceChanging)
                {
                    string trigger = isDeviceChanging ? Logger.TRIGGER_OBTAINED : Logger.TRIGGER_CHANGING;
                    Logger.Current.MdrSetting(trigger, MdrSettingItem.surround, surround ? "on" : "off");

                    SoundProfile.Surround = value;
                    apoCommunication.SetVirtualizer(value, Personalized, ImpressConfigured, headsetParam.part1.modelInfo.DeviceName2nd);
                    Save();
                }
            }
        }

        public DRC DynamicRangeCompression
        {
            get => dynamicRangeCompression;
            set
            {
                if (SetProperty(ref dynamicRangeCompression, value) && initialized || isDeviceChanging)
                {
                    string trigger = isDeviceChanging ? Logger.TRIGGER_OBTAINED : Logger.TRIGGER_CHANGING;
                    // Logs the enum member name in lower case; a numeric value outside DRC has no
                    // name, so null is logged.
                    Logger.Current.MdrSetting(trigger, MdrSettingItem.drc, Enum.GetName(typeof(DRC), dynamicRangeCompression)?.ToLower(System.Globalization.CultureInfo.InvariantCulture));

                    SoundProfile.DynamicRangeCompression = value;
                    apoCommunication.DynamicRangeCompression = value;
                    Save();
                }
            }
        }

        public NC_SETTING NcSetting
        {
            get => (NC_SETTING)headsetParam.part2.ambSetting.ncSetting;
            set
            {
                // SetProperty receives the byte inside headsetParam by reference, so the shared
                // structure is updated in place. Only NCSETTING_KIND_AMB enables the ambient
                // volume and voice focus controls, and the whole ambient block is then sent with
                // AMB_SETTING.
                if (SetProperty(ref headsetParam.part2.ambSetting.ncSetting, (byte)value))
                {
                    Logger.Current.MdrSetting(Logger.TRIGGER_CHANGING, MdrSettingItem.noiseCanceling, headsetParam);

                    if (headsetParam.part2.ambSetting.ncSetting == NCSETTING_KIND_AMB)
                    {
                        AmbVolValueIsEnabled = true;
                        VoiceFocusIsEnabled = true;
                    }
                    else
                    {
                        AmbVolValueIsEnabled = false;
                        VoiceFocusIsEnabled = false;
                    }

                    // part2の設定を書き込む
                    mainViewModel.SendHciCommand(EVENT_TYPE.SET, EVENT_ID.AMB_SETTING);
                }
            }
        }


        public bool AmbVolValueIsEnabled
        {
            get => ambVolValueIsEnabled;
            set => SetProperty(ref ambVolValueIsEnabled, value);
        }


        public byte AmbVolValue
        {
            get => headsetParam.part2.ambSetting.ambVolValue;
            set
            {
                // Like NcSetting, it writes into headsetParam.part2 and sends AMB_SETTING, so all
                // ambient fields go to the headset together.
                if (SetProperty(ref headsetParam.part2.ambSetting.ambVolValue, value))
                {
                    Logger.Current.MdrSetting(Logger.TRIGGER_CHANGING, MdrSettingItem.outSideLevel, headsetParam);

                    // part2の設定を書き込む
                    mainViewModel.SendHciCommand(EVENT_TYPE.SET, EVENT_ID.AMB_SETTING);

                }
            }
        }

        public bool VoiceFocusIsEnabled
        {
            get => voiceFocusIsEnabled;
            set => SetProperty(ref voiceFocusIsEnabled, value);
        }

        public bool VoiceFocus
        {
            // Stored as a byte: Convert.ToByte gives 1 for true and 0 for false, and any nonzero
            // byte reads back as true.
            get => Convert.ToBoolean(headsetParam.part2.ambSetting.voiceFocus);
            set
            {
                if (SetProperty(ref headsetParam.part2.ambSetting.voiceFocus, Convert.ToByte(value)))
                {
                    Logger.Current.MdrSetting(Logger.TRIGGER_CHANGING, MdrSettingItem.voiceFocus, headsetParam);

                    // part2の設定を書き込む
                    mainViewModel.SendHciCommand(EVENT_TYPE.SET, EVENT_ID.AMB_SETTING);
                }
            }
        }

        public byte HpVolValue
        {
            get => headsetParam.part1.headphoneVolumeSetting.hpVolValue;
            set
            {
                // Headphone volume lives in part1 and goes out with its own
                // HEADPHONE_VOLUME_SETTING event.
                if (SetProperty(ref headsetParam.part1.headphoneVolumeSetting.hpVolValue, value))
                {
                    Logger.Current.MdrSetting(Logger.TRIGGER_CHANGING, MdrSettingItem.hpVolume, headsetParam);

                    // part1の設定を書き込む
                    mainViewModel.SendHciCommand(EVENT_TYPE.SET, EVENT_ID.HEADPHONE_VOLUME_SETTING);
                }
            }
        }

        public byte MixBalance
        {
            get => headsetParam.part1.gameChatMixBalance.mixBalance;
            set
            {
                // Game/chat balance also lives in part1 and is sent with GAME_CHAT_MIX_BALANCE.
                if (SetProperty(ref headsetParam.part1.gameChatMixBalance.mixBalance, value))
                {
                    Logger.Current.MdrSetting(Logger.TRIGGER_CHANGING, MdrSettingItem.chatBalance, headsetParam);

                    // part1の設定を書き込む
                    mainViewModel.SendHciCommand(EVENT_TYPE.SET, EVENT_ID.GAME_CHAT_MIX_BALANCE);
                }
            }
        }

        public bool MicIsEnabled => headsetParam.part2.micVolume.micMute != MUTE;

        /// <summary>
        /// For modelID 4 the volume control stays enabled while muted; OnMicVolumeChanged unmutes
        /// that model when the volume goes up.
        /// </summary>
        public bool MicVolumeIsEnabled => MicIsEnabled || headsetParam.part1.modelInfo.modelID == 4;

        /// <summary>
        /// True for every model other than 5; for model 5 it depends on part3's status byte being
        /// 0.
        /// </summary>
        public bool MicAttached => headsetParam.part1.modelInfo.modelID != 5 || (headsetParam.part3.micAttachedStatus.micAttachedStatus == 0);

        public ReadOnlyReactiveProperty<bool> MicDeviceEnabled { get; private set; }

        public ReactiveProperty<int> MicVolume { get; private set; }

        private void OnMicVolumeChanged(int oldValue, int newValue)
        {
            // Unmutes only for model 4, while muted, and when the volume rose: 30 to 35 sends an
            // unmute, 35 to 30 does nothing. Going through MicMuteButtonCommand with false reuses
            // its retries and rollback.
            if (headsetParam.part1.modelInfo.modelID == 4 && headsetParam.part2.micVolume.micMute == MUTE && oldValue < newValue)
            {
                MicMuteButtonCommand.Execute(false);
            }
        }

        public bool AutoGainControl
        {
            // Has no local field and reads apoCommunication directly. A change regenerates the mic
            // YAML file and raises the notification by hand, since SetProperty is not used.
            get => apoCommunication.AutoGainControl;
            set {
                if (apoCommunication.AutoGainControl != value)
                {
                    Logger.Current.MdrSetting(Logger.TRIGGER_CHANGING, MdrSettingItem.autoGainControl, value ? "on" : "off");

                    apoCommunication.AutoGainControl = value;
                    apoCommunication.MakeMicYamlFile();

                    RaisePropertyChanged();
                }
            }
        }

        public RelayCommand MicTestCommand
        {
            get
            {
                return micTestCommand ?? (micTestCommand = new RelayCommand(MicTestExecute));
            }
        }

        public byte SidetoneVolValue
        {
            get
            {
                // Each read refreshes the stored byte from the live ASM level when an ASM control
                // exists, storing the index of the sidetoneTable entry closest to fLevelDB.
                // Example: -15.0 is 1.4 from -16.4 and 1.1 from -13.9, so index 4 is stored. On an
                // exact tie the later entry wins, because the comparison is strict. Without ASM
                // the last stored byte is returned.
                if (AudioControl?.ASMControl != null)
                {
                    AudioControl.ASMControl.GetVolumeLevel();
                    float level = AudioControl.ASMControl.fLevelDB;
                    float value = sidetoneTable.Aggregate((float x, float y) => Math.Abs(x - level) < Math.Abs(y - level) ? x : y);
                    headsetParam.part1.sidetoneVolume.sidetoneVolValue = (byte)Array.IndexOf(sidetoneTable, value);
                }
                return headsetParam.part1.sidetoneVolume.sidetoneVolValue;
            }
            set
            {
                // The value is an index into sidetoneTable and must be 0 to 10 on the ASM path.
                // The byte is stored even with no mic; the device is updated only when the control
                // has a mic, through ASM or through an HCI SIDETONE_VOLUME write, as IsAsmNeeded
                // decides for ID.
                if (SetProperty(ref headsetParam.part1.sidetoneVolume.sidetoneVolValue, value))
                {
                    if (AudioControl?.HasMic ?? false)
                    {
                        if (AudioDeviceEnumerator.IsAsmNeeded(ID))
                        {
                            AudioControl?.ASMControl?.SetVolumeLevel(sidetoneTable[value]);
                        }
                        else
                        {
                            // part1の設定を書き込む
                            mainViewModel.SendHciCommand(EVENT_TYPE.SET, EVENT_ID.SIDETONE_VOLUME);
                        }
                        Logger.Current.MdrSetting(Logger.TRIGGER_CHANGING, MdrSettingItem.sideTone, headsetParam);
                    }
                }
            }
        }

        public int SoundProfileIndex
        {
            get => soundProfileIndex;
            set => SetProperty(ref soundProfileIndex, value);
        }

        /// <summary>
        /// Filled by RefleshPresetItems with two copies of the preset list. It is empty until the
        /// first HCI enumeration, so ChangePreset yields -1 before then.
        /// </summary>
        public ObservableCollection<PresetItem> EQPresetItems { get; } = new ObservableCollection<PresetItem>();

        public ReadOnlyReactiveProperty<string > MicTestButtonCaption { get; private set; } = new ReactiveProperty<string>(StringResources.STR_MIC_TEST_START).ToReadOnlyReactiveProperty();

        /// <summary>
        /// Hides the base class's Personalized. Setting it only logs the change; SetHRTF is what
        /// reconfigures the virtualizer.
        /// </summary>
        public new bool Personalized
        {
            get => personalized;
            set
            {
                if (SetProperty(ref personalized, value))
                {
                    Logger.Current.MdrSetting(Logger.TRIGGER_CHANGING, MdrSettingItem.hrtf, value ? "on" : "off");
                }
            }
        }

        public Action<bool?, DialogCallbackParam, object> SoundProfileEditButtonCallback
        {
            get => soundProfileEditButtonCallback;
            set => SetProperty(ref soundProfileEditButtonCallback, value);
        }

        public RelayCommand SoundProfileEditCommand
        {
            get
            {
                // Assigning a non-null callback is the signal to edit;
                // OnSoundProfileEditButtonCallback clears it so the next click is again a change
                // from null.
                return soundProfileEditCommand ?? (soundProfileEditCommand = new RelayCommand((o) => {
                    SoundProfileEditButtonCallback = OnSoundProfileEditButtonCallback;
                }));
            }
        }

        private void OnSoundProfileEditButtonCallback(bool? result, DialogCallbackParam callbackParam, object o)
        {
            SoundProfileEditButtonCallback = null;
        }

        public RelayCommand HRTFSettingButtonCommand
        {
            get
            {
                return hRTFSettingButtonCommand ?? (hRTFSettingButtonCommand = new RelayCommand((_) =>
                {
                    // With personalized HRTF active, it asks whether to reset. On Yes it turns
                    // HRTF off, deletes the personalization files, pauses one second and reports
                    // completion. Otherwise it starts the wizard only when a network is available.
                    if (Personalized)
                    {
                        ShowMessageDialog(new StandardMessageDialogMessageArgs(StringResources.STR_RESET_HRTF, "STR_RESET_HRTF"), MessageBoxButton.YesNo, MessageBoxImage.None, MessageBoxResult.No);
                        if (StandardDialogResult == true)
                        {
                            // The virtualizer is reconfigured without personalization before the
                            // files are deleted.
                            SetHRTF(false);
                            HrtfCommunicationAPI.Current.DeletePersonalizeFiles();
                            Thread.Sleep(1000);
                            ShowMessageDialog(new StandardMessageDialogMessageArgs(StringResources.STR_CLEAR_HRTF_COMPLETE, "STR_CLEAR_HRTF_COMPLETE"), MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.OK);
                        }
                    }
                    else
                    {
                        if (NetworkInterface.GetIsNetworkAvailable())
                        {
                            HRTFDialogType = typeof(HRTFProcessExplanation);
                            HRTFButtonCallback = onHRTFButtonCallback;
                        }
                        else
                        {
                            ShowMessageDialog(new StandardMessageDialogMessageArgs(StringResources.STR_ERROR_HRTF_NETWORK, "STR_ERROR_HRTF_NETWORK"), MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK);
                        }
                    }
                }));
            }
        }

        /// <summary>
        /// Each wizard step pairs the dialog type to show with the callback that handles its
        /// result. Most error and completion paths reset to HRTFProcessExplanation with a null
        /// callback.
        /// </summary>
        private Type hRTFDialogType = typeof(HRTFProcessExplanation);
        public Type HRTFDialogType
        {
            get => hRTFDialogType;
            set => SetProperty(ref hRTFDialogType, value);
        }

        public Action<bool?, DialogCallbackParam, object> HRTFButtonCallback
        {
            get => hRTFButtonCallback;
            set => SetProperty(ref hRTFButtonCallback, value);
        }

        private void onHRTFButtonCallback(bool? result, DialogCallbackParam callbackParam, object o)
        {
            // First step: confirmation moves to waiting for the browser redirect, and any other
            // result ends the wizard.
            if (result == true)
            {
                HRTFDialogType = typeof(HRTFWaitingForRedirectFromExBrowser);
                HRTFButtonCallback = onStep1Callback;
            }
            else
            {
                HRTFDialogType = typeof(HRTFProcessExplanation);
                HRTFButtonCallback = null;
            }
        }

        private void onStep1Callback(bool? result, DialogCallbackParam callbackParam, object o)
        {
            // Returns without changing state when there is no main window. Otherwise it brings
            // that window forward and branches on callbackParam: OK offers to apply existing data,
            // NotFound goes to step 2, Cancel returns to the explanation and keeps its callback so
            // the wizard can restart, and errors show a message and end.
            if (Application.Current == null || Application.Current.MainWindow == null)
                return;

            Application.Current.MainWindow.ForceActivate();

            if (result != null)
            {
                if (callbackParam == DialogCallbackParam.OK)
                {
                    HRTFDialogType = typeof(AlreadyHasHRTFData);
                    HRTFButtonCallback = onHRTFDataApplyCallback;
                }
                else if (callbackParam == DialogCallbackParam.NotFound)
                {
                    HRTFDialogType = typeof(HRTFStep2);
                    HRTFButtonCallback = onStep2Callback;
                }
                else if (callbackParam == DialogCallbackParam.Cancel)
                {
                    HRTFDialogType = typeof(HRTFProcessExplanation);
                    HRTFButtonCallback = onHRTFButtonCallback;
                }
                else if (callbackParam == DialogCallbackParam.NetworkError)
                {
                    ShowMessageDialog(new StandardMessageDialogMessageArgs(StringResources.STR_ERROR_HRTF_NETWORK, "STR_ERROR_HRTF_NETWORK"), MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK);
                    HRTFDialogType = typeof(HRTFProcessExplanation);
                    HRTFButtonCallback = null;
                }
                else
                {
                    ShowMessageDialog(new StandardMessageDialogMessageArgs(StringResources.STR_ERROR_HRTF_OTHER, "STR_ERROR_HRTF_OTHER"), MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK);
                    HRTFDialogType = typeof(HRTFProcessExplanation);
                    HRTFButtonCallback = null;
                }
            }
            else
            {
                ShowMessageDialog(new StandardMessageDialogMessageArgs(StringResources.STR_ERROR_HRTF_OTHER, "STR_ERROR_HRTF_OTHER"), MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK);
                HRTFDialogType = typeof(HRTFProcessExplanation);
                HRTFButtonCallback = null;
            }
        }

        private void onStep2Callback(bool? result, DialogCallbackParam callbackParam, object o)
        {
            // Step 2: true starts the download. False ends the wizard, with a network message for
            // NetworkError, no message for Cancel and a generic one otherwise. Null ends with the
            // generic message.
            if (result == true)
            {
                HRTFDialogType = typeof(HRTFDownloading);
                HRTFButtonCallback = onHRTFDownloaingCallback;
            }
            else if (result == false)
            {
                if (callbackParam == DialogCallbackParam.NetworkError)
                {
                    ShowMessageDialog(new StandardMessageDialogMessageArgs(StringResources.STR_ERROR_HRTF_NETWORK, "STR_ERROR_HRTF_NETWORK"), MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK);
                }
                else if (callbackParam != DialogCallbackParam.Cancel)
                {
                    ShowMessageDialog(new StandardMessageDialogMessageArgs(StringResources.STR_ERROR_HRTF_OTHER, "STR_ERROR_HRTF_OTHER"), MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK);
                }
                HRTFDialogType = typeof(HRTFProcessExplanation);
                HRTFButtonCallback = null;
            }
            else
            {
                ShowMessageDialog(new StandardMessageDialogMessageArgs(StringResources.STR_ERROR_HRTF_OTHER, "STR_ERROR_HRTF_OTHER"), MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK);
                HRTFDialogType = typeof(HRTFProcessExplanation);
                HRTFButtonCallback = null;
            }
        }

        private void onHRTFDataApplyCallback(bool? result, DialogCallbackParam callbackParam, object o)
        {
            // Existing-data prompt: yes downloads and no goes to step 2. A disconnected device or
            // a BT destination leaves the current type and callback as they are, and a null result
            // ends with an error.
            if (result == true)
            {
                HRTFDialogType = typeof(HRTFDownloading);
                HRTFButtonCallback = onHRTFDownloaingCallback;
            }
            else if (result == false)
            {
                if (callbackParam != DialogCallbackParam.DeviceDisconnected && callbackParam != DialogCallbackParam.ConnectionDestinationModeBT)
                {
                    HRTFDialogType = typeof(HRTFStep2);
                    HRTFButtonCallback = onStep2Callback;
                }
            }
            else
            {
                ShowMessageDialog(new StandardMessageDialogMessageArgs(StringResources.STR_ERROR_HRTF_OTHER, "STR_ERROR_HRTF_OTHER"), MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK);
                HRTFDialogType = typeof(HRTFProcessExplanation);
                HRTFButtonCallback = null;
            }
        }

        private void onHRTFDownloaingCallback(bool? result, DialogCallbackParam callbackParam, object o)
        {
            // On success the completion dialog is shown. On failure the message depends on
            // callbackParam: storage text for OtherError, network text for NetworkError, generic
            // text for NotFound, disconnection or BT, and none otherwise. The HRTF itself is
            // applied by the all-files-downloaded handler.
            if (result == true)
            {
                HRTFDialogType = typeof(CompletedHRTF);
                HRTFButtonCallback = onHRTFSettingCompletedCallback;
            } else if (result == false)
            {
                if (callbackParam == DialogCallbackParam.NotFound || callbackParam == DialogCallbackParam.DeviceDisconnected || callbackParam == DialogCallbackParam.ConnectionDestinationModeBT)
                {
                    ShowMessageDialog(new StandardMessageDialogMessageArgs(StringResources.STR_ERROR_HRTF_OTHER, "STR_ERROR_HRTF_OTHER"), MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK);
                }
                else if (callbackParam == DialogCallbackParam.OtherError)
                {
                    ShowMessageDialog(new StandardMessageDialogMessageArgs(StringResources.STR_ERROR_HRTF_STRAGE, "STR_ERROR_HRTF_STRAGE"), MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK);
                }
                else if (callbackParam == DialogCallbackParam.NetworkError)
                {
                    ShowMessageDialog(new StandardMessageDialogMessageArgs(StringResources.STR_ERROR_HRTF_NETWORK, "STR_ERROR_HRTF_NETWORK"), MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK);
                }
                HRTFDialogType = typeof(HRTFProcessExplanation);
                HRTFButtonCallback = null;
            } else
            {
                ShowMessageDialog(new StandardMessageDialogMessageArgs(StringResources.STR_ERROR_HRTF_OTHER, "STR_ERROR_HRTF_OTHER"), MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK);
                HRTFDialogType = typeof(HRTFProcessExplanation);
                HRTFButtonCallback = null;
            }
        }

        private void onHRTFSettingCompletedCallback(bool? result, DialogCallbackParam callbackParam, object o)
        {
            // Acknowledging completion resets the wizard to its first dialog.
            HRTFDialogType = typeof(HRTFProcessExplanation);
            HRTFButtonCallback = null;
        }
       
        public Action<bool?, DialogCallbackParam, object> EQOverwriteDialogCallback
        {
            get => eqOverwriteDialogCallback;
            set => SetProperty(ref eqOverwriteDialogCallback, value);
        }

        private void OnEQOverwriteDialogCallback(bool? result, DialogCallbackParam callbackParam, object o)
        {
            // A null result leaves both the registry flag and toCustomDialogResult untouched.
            // Otherwise callbackParam Yes stores false and No stores true in
            // RegistryData.CanDisplayToCustomDialog, and result.Value becomes the answer SetEQ
            // reads. The callback is cleared so the next prompt is again a change.
            if (result != null)
            {
                if (callbackParam == DialogCallbackParam.Yes)
                {
                    canDisplayToCustomDialog = false;
                } else if (callbackParam == DialogCallbackParam.No)
                {
                    canDisplayToCustomDialog = true;
                }
                toCustomDialogResult = result.Value;
            }
            EQOverwriteDialogCallback = null;
        }
        private bool canDisplayToCustomDialog
        {
            // Reads and writes RegistryData on every access, with no copy cached here.
            get => RegistryData.CanDisplayToCustomDialog;
            set {
                RegistryData.CanDisplayToCustomDialog = value;
            }
        }
        public Visibility ImpressVisibility
        {
            get => impressVisibility;
            set => SetProperty(ref impressVisibility, value);
        }

        private Visibility impressVisibility = Visibility.Collapsed;

        public RelayCommand ImpressSettingButtonCommand
        {
            get
            {
                return impressSettingButtonCommand ?? (impressSettingButtonCommand = new RelayCommand(async (_) => {
                    // Disables the main window first. If Impress is configured, the click turns it
                    // off. Otherwise GetImpress is queried: null re-enables the UI; true opens the
                    // overwrite confirmation when stored data exists and otherwise starts
                    // measurement for the first earpiece's series; false shows the start-failed
                    // dialog. Only the null and false outcomes call TaskUiEnableAsync here.
                    mainViewModel.WindowIsEnabled = false;
                    if (ImpressConfigured)
                    {
                        // Immress工程
                        SetImpressAsync(false, null);
                    }
                    else
                    {
                        var result = await esaCommunication.GetImpress();
                        if (result != null)
                        {
                            if ((bool)result)
                            {
                                // Immress工程
                                if (esaCommunication.IsImpressDataExist)
                                {
                                    // 上書き確認ダイアログを開く
                                    ESADialogViewModelType = typeof(ImpressDialogsViewModel);
                                    // The answer to this confirmation arrives in
                                    // OnImpressConfirmationCallback.
                                    ESADialogType = typeof(ImpressDataConfirmation);
                                    ESAButtonCallback = OnImpressConfirmationCallback;
                                }
                                else
                                {
                                    // 測定ダイアログを開く
                                    await esaCommunication.EnterESASequence(true, ESACommunication.GetAbsoluteMeasureEarpiece((EARPIECE_SERIES)headsetParam.wearingStatusDetectorCapability.earpieces.First().earpieceSeries));
                                }
                            }
                            else
                            {
                                // 計測に失敗
                                ESADialogViewModelType = typeof(ESADialogsViewModel);
                                ESADialogType = typeof(ESADetectionStartFailed);
                                // Reports the side opposite the connected one: with the left side
                                // connected it shows RIGHT_CONNECTION_ERROR, otherwise
                                // LEFT_CONNECTION_ERROR.
                                ESAExParam = esaCommunication.IsLeftConnected ? 
                                                OPERATION_ERROR_CODE.RIGHT_CONNECTION_ERROR :
                                                OPERATION_ERROR_CODE.LEFT_CONNECTION_ERROR;
                                ESAButtonCallback = OnESAStartFailedCallback;
                                mainViewModel.TaskUiEnableAsync(nameof(ImpressSettingButtonCommand));
                            }
                        } 
                        else
                        {
                            mainViewModel.TaskUiEnableAsync(nameof(ImpressSettingButtonCommand));
                        }
                    }
                }));
            }
        }

        /// <summary>
        /// Impress確認ダイアログ表示後のコールバック
        /// </summary>
        /// <param name="result"></param>
        /// <param name="o"></param>
        private async void OnImpressConfirmationCallback(bool? result, DialogCallbackParam callbackParam, object o)
        {
            // Null leaves the ESA sequence. False starts measurement, passing false when the
            // device disconnected or switched to BT and true otherwise. True applies the stored
            // Impress data. The earpiece list needs at least one entry, because First() throws on
            // an empty one.
            if (result == null)
            {
                // 確認ダイアログでキャンセル
                esaCommunication.LeaveESASequence(null, null);
            }
            else if (result == false)
            {
                // Impressサウンド_上書き 「いいえ」
                result = !(callbackParam == DialogCallbackParam.DeviceDisconnected ||
                    callbackParam == DialogCallbackParam.ConnectionDestinationModeBT);
                await esaCommunication.EnterESASequence(result, ESACommunication.GetAbsoluteMeasureEarpiece((EARPIECE_SERIES)headsetParam.wearingStatusDetectorCapability.earpieces.First().earpieceSeries));
            } else
            {
                // Impressサウンド_上書き 「はい」
                SetImpressAsync(true, null);
            }
        }

        /// <summary>
        /// Impress計測完了ダイアログのコールバック
        /// </summary>
        /// <param name="result"></param>
        /// <param name="o"></param>
        private void OnImpressMesurementCompletedCallback(bool? result, DialogCallbackParam callbackParam, object o)
        {
            // Clears the callback so a later dialog assignment is seen as a change.
            ESAButtonCallback = null;
        }

        /// <summary>
        /// ESAでキャンセル時のハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void EsaCommunication_Canceled(object sender, EventArgs e)
        {
            // Cancellation clears the pending callback before leaving the ESA sequence.
            ESAButtonCallback = null;
            esaCommunication.LeaveESASequence(null, null);
        }

        /// <summary>
        /// ESAで計測成功時のハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override async void EsaCommunication_Succeeded(object sender, EventArgs e)
        {
            // Impress is queried again after a successful measurement. Any non-null answer, true
            // or false, applies Impress, and the callback passed to SetImpressAsync sets up the
            // completion dialog on the dispatcher with IsGoodData as its parameter. A null answer
            // ends without a dialog.
            var result = await esaCommunication.GetImpress();
            if (result != null)
            {
                SetImpressAsync(true, () => {
                    Application.Current.Dispatcher.InvokeAsync(() => {
                        ESADialogViewModelType = typeof(ImpressDialogsViewModel);
                        ESADialogType = typeof(ImpressMeasurementCompleted);
                        ESAExParam = esaCommunication.IsGoodData;
                        ESAButtonCallback = OnImpressMesurementCompletedCallback;
                    });
                });
            }
        }

        private PCWidget.Communication.AudioControl audioControl;
        private SoundProfile soundProfile;
        private int eQPresetIndex;
        private PresetItem eQPresetItem;
        private EQ_AXIS eqAxis;
        byte[] pngBinary;
        EventHandler animationPngCallback;

        int eqGain_31_5Hz;
        int eqGain_63Hz;
        int eqGain_125Hz;
        int eqGain_250Hz;
        int eqGain_500Hz;
        int eqGain_1kHz;
        int eqGain_2kHz;
        int eqGain_4kHz;
        int eqGain_8kHz;
        int eqGain_16kHz;

        private Visibility volumeSettingsVisibility;
        private Visibility noiseCancelingVisibility;

        private bool micMuteButtonVisible;
        private RelayCommand micMuteButtonCommand;
        private DRC dynamicRangeCompression;
        private bool ambVolValueIsEnabled;
        private bool voiceFocusIsEnabled;
        private RelayCommand micTestCommand;
        private int soundProfileIndex;
        private Action<bool?, DialogCallbackParam, object> soundProfileEditButtonCallback;
        private RelayCommand soundProfileEditCommand;
        private RelayCommand hRTFSettingButtonCommand;
        private Action<bool?, DialogCallbackParam, object> hRTFButtonCallback;
        private Action<bool?, DialogCallbackParam, object> eqOverwriteDialogCallback;
        /// <summary>
        /// The answer to the overwrite prompt, read by SetEQ right after it raises
        /// EQOverwriteDialogCallback.
        /// </summary>
        private bool toCustomDialogResult;
        private RelayCommand impressSettingButtonCommand;

        /// <summary>
        /// Eleven levels, indices 0 to 10. SidetoneVolValue matches fLevelDB against them and sends
        /// them by index through ASM; the byte kept in headsetParam is the index, not the level.
        /// </summary>
        private static readonly float[] sidetoneTable =
            new float[] { -60.0f, -25.8f, -19.9f, -16.4f, -13.9f, -12.0f, -10.4f, -9.1f, -7.9f, -6.9f, -6.0f };

        public SoundQualitySettingsViewModel(MainViewModel viewModel, HeadsetParam hsParam) : base(viewModel, hsParam, false)
        {
            // apoCommunication is replaced before SoundProfile is set, because that setter ends in
            // Save and writes the game YAML through it. At this point EQPresetItems is empty, so
            // the preset index becomes -1, and initialized is false, so Surround and DRC are only
            // stored. SoundProfiles[0] requires at least one profile.
            apoCommunication = new ImpressApoFileCommunication(esaCommunication);
            apoCommunication.ImpressBaFileChanged += ApoCommunication_ImpressBaFileChanged;
            SoundProfiles = SoundProfileCollection.Current;
            SoundProfile = SoundProfiles[0];
            Logger.Current.MdrSetting(Logger.TRIGGER_OBTAINED, MdrSettingItem.soundProfile, SoundProfiles.Count.ToString());
            Logger.Current.MdrSetting(Logger.TRIGGER_OBTAINED, MdrSettingItem.hrtf, personalized ? "on" : "off");
            Logger.Current.MdrSetting(Logger.TRIGGER_OBTAINED, MdrSettingItem.impress, ImpressConfigured ? "on" : "off");

            // The same enablement rule as NcSetting, applied to the initial headset state.
            if (headsetParam.part2.ambSetting.ncSetting == NCSETTING_KIND_AMB)
            {
                AmbVolValueIsEnabled = true;
                VoiceFocusIsEnabled = true;
            }
            else
            {
                AmbVolValueIsEnabled = false;
                VoiceFocusIsEnabled = false;
            }

            // HRTF is applied when the downloader reports that all files are ready; the finalizer
            // removes this handler.
            HrtfCommunicationAPI.Current.HrtfAllFileDownloadedEvent += HrtfCommunicationAPI_HrtfAllFileDownloaded;

            // Set last so that every assignment above skips setter logging and APO writes.
            initialized = true;
        }

        ~SoundQualitySettingsViewModel()
        {

            HrtfCommunicationAPI.Current.HrtfAllFileDownloadedEvent -= HrtfCommunicationAPI_HrtfAllFileDownloaded;
        }

        private void RefleshPresetItems()
        {
            // Rebuilds the list as two consecutive copies of the preset sequence, 16 entries in
            // all: Flat at 0 and 8, Custom at 7 and 15.
            EQPresetItems.Clear();
            for (var i = 0; i < 2; ++i) { 
                foreach (var preset in GetPresetItem((MODEL_ID)headsetParam.part1.modelInfo.modelID))
                {
                    EQPresetItems.Add(preset);
                }
            }
        }

        internal static IEnumerable<PresetItem> GetPresetItem(MODEL_ID model)
        {
            // Fixed order of the eight shared items; these positions define the indices in
            // EQPresetItems.
            yield return flat;
            yield return fps1;
            yield return fps2;
            yield return fps3;
            yield return immersionFlat;
            yield return bassBoost;
            yield return musicVideo;
            yield return custom;
        }

        private void ChangePreset(EQ_PRESET preset)
        {
            // Picks the index closest to the current EQPresetIndex among the entries for the
            // preset, or -1 if there are none. Example: from index 9 (FPS1, second copy), Custom
            // at 7 and 15 is 2 and 6 away, so 7 is chosen. Ties go to the lower index because
            // OrderBy is stable.
            EQPresetIndex = EQPresetItems.Select((PresetItem obj, int index) => (obj.EQPreset, index))
                .Where(x => x.EQPreset == preset)
                .Select(x => x.index)
                .OrderBy(x => Math.Abs(x - EQPresetIndex))
                .FirstOrDefault(-1);
        }

        private void HrtfCommunicationAPI_HrtfAllFileDownloaded(object sender, EventArgs e)
        {
            // Model 4 first reapplies Impress synchronously with isHRTFChanging set, so a BA-file
            // event raised meanwhile is skipped. SetHRTF(true) then rebuilds the virtualizer once,
            // with personalization on.
            if (headsetParam.part1.modelInfo.modelID == 4)
            {
                isHRTFChanging = true;
                SetImpressSync(ImpressConfigured, null, false);
                isHRTFChanging = false;
            }
            SetHRTF(true);
        }

        private void SetHRTF(bool person)
        {
            // Reconfigures the virtualizer from the current Surround and Impress state,
            // regenerates the game YAML, then updates Personalized, which logs the new state.
            apoCommunication.SetVirtualizer(Surround, person, ImpressConfigured, headsetParam.part1.modelInfo.DeviceName2nd);
            apoCommunication.MakeGameYamlFile();
            Personalized = person;
        }

        private void ApoCommunication_ImpressBaFileChanged(object sender, bool e)
        {
            // Runs through Dispatcher.Invoke because the event may arrive off the UI thread. It
            // uses e as the Impress flag instead of reading ImpressConfigured.
            if (!isHRTFChanging)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    apoCommunication.SetVirtualizer(surround, personalized, e, headsetParam.part1.modelInfo.DeviceName2nd);
                    apoCommunication.MakeGameYamlFile();
                });
            }
        }

        internal void OnHciEnumeration(object sender, HciDataEventArgs e)
        {
            // With isDeviceChanging set, the preset list is rebuilt first so the profile setter
            // can find indices. The saved profile is then chosen by case-insensitive ID, falling
            // back to the first one, and the APO is pointed at the game, mic and chat endpoints of
            // mainViewModel's audio control. With no profiles the profile becomes null and only
            // Save runs.
            isDeviceChanging = true;
            RefleshPresetItems();
            SoundProfile = SoundProfiles.FirstOrDefault(x => x.ProfileID.Equals(RegistryData.SelectedSoundProfileID, StringComparison.OrdinalIgnoreCase)) ?? SoundProfiles.FirstOrDefault();
            apoCommunication.SetDevice(mainViewModel.audioControl?.GameGuid, mainViewModel.audioControl?.MicGuid, mainViewModel.audioControl?.ChatGuid, ID, Surround);
            isDeviceChanging = false;
        }

        private void AnimationPngCallbackFunc(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// This guards edits to a single band. Under Custom, or while a preset is being applied,
        /// the value is stored directly. Under a fixed preset, changing a band turns the current
        /// curve into Custom. When the prompt may be shown, it opens modally and its answer decides.
        /// </summary>
        private bool SetEQ(ref int field, int value, [CallerMemberName] string propertyName = null)
        {
            // Returns whether the caller should apply the band. In this branch that means the
            // value changed, or enumeration is running, which always resends unchanged values.
            if (isPresetChanging || EQPresetItem.EQPreset == EQ_PRESET.CUSTOM)
            {
                return SetProperty(ref field, value, propertyName) || isDeviceChanging;
            }
            else
            {
                // An equal value under a fixed preset returns false without prompting.
                if (field != value)
                {
                    if (canDisplayToCustomDialog)
                    {
                        // The answer defaults to no before the prompt is raised.
                        toCustomDialogResult = false;
                        EQOverwriteDialogCallback = OnEQOverwriteDialogCallback;
                        
                    }else
                    {
                        toCustomDialogResult = true;
                    }
                    // Set by the prompt's answer, or true when the prompt is switched off.
                    if(toCustomDialogResult)
                    {
                        // All ten bands and the axis are copied from the current properties, with
                        // the edited band already at its new value. When EQPresetItem later
                        // becomes the Custom item, its setter therefore reloads this curve rather
                        // than an older custom one.
                        SetProperty(ref field, value, propertyName);
                        soundProfile.EQAxis = EQAxis;
                        soundProfile.EQGain_31_5Hz = EQGain_31_5Hz;
                        soundProfile.EQGain_63Hz = EQGain_63Hz;
                        soundProfile.EQGain_125Hz = EQGain_125Hz;
                        soundProfile.EQGain_250Hz = EQGain_250Hz;
                        soundProfile.EQGain_500Hz = EQGain_500Hz;
                        soundProfile.EQGain_1kHz = EQGain_1kHz;
                        soundProfile.EQGain_2kHz = EQGain_2kHz;
                        soundProfile.EQGain_4kHz = EQGain_4kHz;
                        soundProfile.EQGain_8kHz = EQGain_8kHz;
                        soundProfile.EQGain_16kHz = EQGain_16kHz;
                        // Only moves EQPresetIndex to the nearest Custom entry; the profile's
                        // EQPreset is not changed here.
                        ChangePreset(EQ_PRESET.CUSTOM);
                        return true;
                    }
                }
            }
            return false;
        }

        private void Save()
        {
            // Writes the game YAML and all profiles, except during a bulk profile or preset
            // application, which saves once at its end.
            if (!isProfileChanging && !isPresetChanging)
            {
                apoCommunication.MakeGameYamlFile();
                SoundProfiles.Save();
            }
        }

        private void OnMicDeviceEnabledChanged(OldNewPair<bool> x)
        {
            // Posted to the dispatcher because the reactive chain may fire off the UI thread. It
            // refreshes the mute image and the headset tab's mic status from the new enabled
            // value, the current mute byte and the attach state.
            Application.Current.Dispatcher.InvokeAsync(() =>
            {
                RaisePropertyChanged(nameof(MicMuteButtonImage));
                mainViewModel.HeadsetDevice?.RefleshStatusContents(new object[] { new HeadsetDeviceTab.MicDeviceStatus(x.NewItem, headsetParam.part2.micVolume.micMute, MicAttached) });
            });
        }

        private void OnMicVolumePairChanged(OldNewPair<int> x)
        {
            // Unpacks the Pairwise pair for OnMicVolumeChanged.
            OnMicVolumeChanged(x.OldItem, x.NewItem);
        }

        private void MicTestExecute(object parameter)
        {
            // Toggles the mic test based on the control's MicTesting flag and does nothing when no
            // audio control is set.
            if (audioControl != null)
            {
                if (!audioControl.MicTesting)
                {
                    audioControl.StartMicTest();
                }

                else
                {
                    audioControl.StopMicTest();
                }
            }
        }
    }
}
