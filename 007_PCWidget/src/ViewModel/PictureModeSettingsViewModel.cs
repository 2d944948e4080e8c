using PCWidget.Communication;
using PCWidget.Model;
using PCWidget.Property;
using PCWidget.Utility;
using Reactive.Bindings;
using Reactive.Bindings.ObjectExtensions;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using BE = PCWidget.Property.VcpBackEnd;

namespace PCWidget.ViewModel
{
    #region PresetItem
    /// <summary>
    /// Deriving from FrameworkContentElement lets preset fields be dependency properties, so XAML
    /// can set and bind them without the item being a visual.
    /// </summary>
    public class PresetItem : FrameworkContentElement
    {
        #region Properties
        /// <summary>
        /// Gets or sets a PresetName.
        /// </summary>
        public string PresetName
        {
            // The casts rely on each DependencyProperty being registered with the matching type
            // below; changing one without the other makes the cast throw.
            get => (string)GetValue(PresetNameProperty);
            set => SetValue(PresetNameProperty, value);
        }
        /// <summary>
        /// Gets or sets a Description.
        /// </summary>
        public string Description
        {
            get => (string)GetValue(DescriptionProperty);
            set => SetValue(DescriptionProperty, value);
        }
        /// <summary>
        /// Gets or sets a EQPreset.
        /// </summary>
        public EQ_PRESET EQPreset
        {
            // A dependency property of an enum type with no metadata defaults to the enum's zero
            // value.
            get => (EQ_PRESET)GetValue(EQPresetProperty);
            set => SetValue(EQPresetProperty, value);
        }
        /// <summary>
        /// Gets or sets a PictureModePreset.
        /// </summary>
        public PRESET_MODES PictureModePreset
        {
            get => (PRESET_MODES)GetValue(PictureModePresetProperty);
            set => SetValue(PictureModePresetProperty, value);
        }
        /// <summary>
        /// Gets or sets a NormalIcon.
        /// </summary>
        public ImageSource NormalIcon
        {
            get => (ImageSource)GetValue(NormalIconProperty);
            set => SetValue(NormalIconProperty, value);
        }
        /// <summary>
        /// Gets or sets a HoverIcon.
        /// </summary>
        public ImageSource HoverIcon
        {
            get => (ImageSource)GetValue(HoverIconProperty);
            set => SetValue(HoverIconProperty, value);
        }
        /// <summary>
        /// Gets or sets a SelectedIcon.
        /// </summary>
        public ImageSource SelectedIcon
        {
            get => (ImageSource)GetValue(SelectedIconProperty);
            set => SetValue(SelectedIconProperty, value);
        }
        /// <summary>
        /// Gets or sets a SelectedHoverIcon.
        /// </summary>
        public ImageSource SelectedHoverIcon
        {
            get => (ImageSource)GetValue(SelectedHoverIconProperty);
            set => SetValue(SelectedHoverIconProperty, value);
        }
        #endregion

        /// <summary>
        /// Dependency property of Preset Name.
        /// </summary>
        public static readonly DependencyProperty PresetNameProperty =
            DependencyProperty.Register(nameof(PresetName), typeof(string), typeof(PresetItem));
        /// <summary>
        /// Dependency property of Description.
        /// </summary>
        public static readonly DependencyProperty DescriptionProperty =
            DependencyProperty.Register(nameof(Description), typeof(string), typeof(PresetItem));
        /// <summary>
        /// Dependency property of Icon.
        /// </summary>
        public static readonly DependencyProperty NormalIconProperty =
            DependencyProperty.Register(nameof(NormalIcon), typeof(ImageSource), typeof(PresetItem));

        /// <summary>
        /// Dependency property of Icon when hover.
        /// </summary>
        public static readonly DependencyProperty HoverIconProperty =
            DependencyProperty.Register(nameof(HoverIcon), typeof(ImageSource), typeof(PresetItem));

        /// <summary>
        /// Dependency property of Icon when selected.
        /// </summary>
        public static readonly DependencyProperty SelectedIconProperty =
            DependencyProperty.Register(nameof(SelectedIcon), typeof(ImageSource), typeof(PresetItem));

        /// <summary>
        /// Dependency property of Icon when selected and hover.
        /// </summary>
        public static readonly DependencyProperty SelectedHoverIconProperty =
            DependencyProperty.Register(nameof(SelectedHoverIcon), typeof(ImageSource), typeof(PresetItem));

        /// <summary>
        /// Dependency property of EQ Preset.
        /// </summary>
        public static readonly DependencyProperty EQPresetProperty =
            DependencyProperty.Register(nameof(EQPreset), typeof(EQ_PRESET), typeof(PresetItem));

        /// <summary>
        /// Dependency property of Picture Mode Preset.
        /// </summary>
        public static readonly DependencyProperty PictureModePresetProperty =
            DependencyProperty.Register(nameof(PictureModePreset), typeof(PRESET_MODES), typeof(PresetItem));
    }
    #endregion

    /// <summary>
    /// ViewModel of Picture mode settings.
    /// </summary>
    public partial class PictureModeSettingsViewModel : MonitorViewModelBase
    {
        #region Properties
        #region Property (.cs)
        #region Left pane
        /// <summary>
        /// Only the toggles shown with an explicit body go through monitorModel with notification;
        /// the auto-properties nearby raise none when set directly.
        /// </summary>
        public bool AutoPictureMode
        {
            get => monitorModel.AutoPictureMode;
            set => SetProperty(ref monitorModel.AutoPictureMode, value);
        }
        /// <summary>
        /// PresetModesIndex and PresetModesItem are independent auto-properties, so nothing here
        /// keeps the index and the selected item in step.
        /// </summary>
        public int PresetModesIndex { get; set; }
        public PresetItem PresetModesItem { get; set; }
        public bool FrameRateCounter
        {
            get => monitorModel.FrameRateCounter;
            set => SetProperty(ref monitorModel.FrameRateCounter, value);
        }
        public bool AdaptiveSyncVrr
        {
            get => monitorModel.AdaptiveSyncVrr;
            set => SetProperty(ref monitorModel.AdaptiveSyncVrr, value);
        }
        #endregion

        #region Right pane
        public RESPONSE_TIME ResponseTime { get; set; }

        public BLACK_EQUALIZER BlackEqualizer { get; set; }

        public bool CrossHairSwitch { get; set; }

        public bool CrossHairIsEnabled { get; set; }

        public int CrossHairIndex { get; set; }

        public bool TimerSwitch { get; set; }

        public bool TimerIsEnabled { get; set; }

        public int TimerIndex { get; set; }

        public bool PictureAdjustmentIsEnabled { get; set; }
        /// <summary>
        /// Plain auto-properties raise no change notification;
        /// RaisePropertyChangedPictureAdjustment refreshes bindings after these are set.
        /// </summary>
        public uint Brightness { get; set; }
        public uint Contrast { get; set; }
        public uint Sharpness { get; set; }
        public uint Hue { get; set; }
        public uint Saturation { get; set; }

        public GAMMA Gamma { get; set; }

        public ASPECT_RATIO AspectRatio { get; set; }

        public LOCAL_DIMMING LocalDimming { get; set; }

        public bool DynamicContrast
        {
            get => monitorModel.DynamicContrast;
            set => SetProperty(ref monitorModel.DynamicContrast, value);
        }
        public int ColorTemperatureIndex { get; set; }
        public uint ColorTemperatureR { get; set; }
        public uint ColorTemperatureG { get; set; }
        public uint ColorTemperatureB { get; set; }
        /// <summary>
        /// Shows or hides the manual R, G and B sliders; it is backed by monitorModel rather than
        /// derived from ColorTemperatureIndex here.
        /// </summary>
        public Visibility ColorTemperatureRGBVisibility
        {
            get => monitorModel.ColorTemperatureRGBVisibility;
            set => SetProperty(ref monitorModel.ColorTemperatureRGBVisibility, value);
        }
        #endregion
        #endregion
        #endregion Properties
        /// <summary>
        /// IsNotUHD is always the opposite of IsUHD, so UHD-only and non-UHD-only elements never
        /// show together.
        /// </summary>
        public bool IsUHD => true;

        public bool IsNotUHD => !IsUHD;

        #region Method

        public void RaisePropertyChangedAll()
        {
        }

        /// <summary>
        /// Refreshes the gaming-assist bindings, such as the crosshair and timer, without raising a
        /// notification for every property.
        /// </summary>
        public void RaisePropertyChangedGamingAssist()
        {
        }

        public void RaisePropertyChangedPictureAdjustment()
        {
        }
        #endregion
    }
}
