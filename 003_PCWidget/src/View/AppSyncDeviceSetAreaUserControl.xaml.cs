/*
 * Gives a device settings area a set of bindable dependency properties: an icon, a name and a
 * device type; a profile list and the selected profile for each of mouse, keyboard and headset;
 * and, for a monitor, the SDR and HDR preset values, their choice lists and an optional fixed HDR
 * text. Each CLR property only reads or writes its registered dependency property, so values
 * arrive by binding or style and live in the WPF property system. Only the five selection
 * properties bind two-way by default. Those are the three selected profiles and the two preset
 * values, and they carry user choices back to the bound source. No change callbacks, validation or
 * coercion are registered.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using PCWidget.Communication;
using PCWidget.Model;
using PCWidget.ViewModel;
using Button = System.Windows.Controls.Button;
using Binding = System.Windows.Data.Binding;
using Point = System.Windows.Point;
using UserControl = System.Windows.Controls.UserControl;

namespace PCWidget.View;

public partial class AppSyncDeviceSetAreaUserControl : UserControl
{
    /// <summary>
    /// Loads the compiled XAML for this control; named elements from the markup are assigned only
    /// after this call returns.
    /// </summary>
    public AppSyncDeviceSetAreaUserControl()
    {
        InitializeComponent();
    }

    #region Properties

    /// <summary>
    /// アイコン
    /// </summary>
    public static readonly DependencyProperty DeviceIconProperty = DependencyProperty.Register(
        nameof(DeviceIcon), typeof(ImageSource),
        typeof(AppSyncDeviceSetAreaUserControl)
    );
    /// <summary>
    /// Keep accessors limited to GetValue and SetValue. Bindings, styles and animations write
    /// DeviceIconProperty directly, so extra logic here would not run for them.
    /// </summary>
    public ImageSource DeviceIcon
    {
        get => (ImageSource)GetValue(DeviceIconProperty);
        set => SetValue(DeviceIconProperty, value);
    }

    /// <summary>
    /// デバイス名
    /// </summary>
    public static readonly DependencyProperty DeviceNameProperty = DependencyProperty.Register(
        nameof(DeviceName), typeof(string),
        typeof(AppSyncDeviceSetAreaUserControl)
    );
    /// <summary>
    /// Registered without metadata, so an unset name reads as null.
    /// </summary>
    public string DeviceName
    {
        get => (string)GetValue(DeviceNameProperty);
        set => SetValue(DeviceNameProperty, value);
    }

    /// <summary>
    /// デバイス種別
    /// </summary>
    public static readonly DependencyProperty DeviceTypeProperty = DependencyProperty.Register(
        nameof(DeviceType), typeof(AppSyncDeviceSetDeviceType),
        typeof(AppSyncDeviceSetAreaUserControl)
    );
    /// <summary>
    /// With no metadata the default is the enum's zero value, not null, so the unboxing cast never
    /// meets null.
    /// </summary>
    public AppSyncDeviceSetDeviceType DeviceType
    {
        get => (AppSyncDeviceSetDeviceType)GetValue(DeviceTypeProperty);
        set => SetValue(DeviceTypeProperty, value);
    }

    #region マウス

    /// <summary>
    /// プロファイルリスト
    /// </summary>
    public static readonly DependencyProperty MouseProfilesProperty = DependencyProperty.Register(
        nameof(MouseProfiles), typeof(MouseProfileCollection),
        typeof(AppSyncDeviceSetAreaUserControl)
    );
    /// <summary>
    /// One-way by default. Assigning a different collection notifies bindings, but changes inside
    /// it are seen only if the collection type raises them itself.
    /// </summary>
    public MouseProfileCollection MouseProfiles
    {
        get => (MouseProfileCollection)GetValue(MouseProfilesProperty);
        set => SetValue(MouseProfilesProperty, value);
    }

    /// <summary>
    /// 選択しているプロファイル
    /// </summary>
    public static readonly DependencyProperty SelectedMouseProfileProperty = DependencyProperty.Register(
        nameof(SelectedMouseProfile), typeof(MouseProfile),
        typeof(AppSyncDeviceSetAreaUserControl),
        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault)
    );
    /// <summary>
    /// Two-way by default, so a binding here pushes the control's selection back to the source
    /// without Mode=TwoWay. Its default is null.
    /// </summary>
    public MouseProfile SelectedMouseProfile
    {
        get => (MouseProfile)GetValue(SelectedMouseProfileProperty);
        set => SetValue(SelectedMouseProfileProperty, value);
    }

    #endregion

    #region キーボード

    /// <summary>
    /// プロファイルリスト
    /// </summary>
    public static readonly DependencyProperty KeyboardProfilesProperty = DependencyProperty.Register(
        nameof(KeyboardProfiles), typeof(KeyboardProfileCollection),
        typeof(AppSyncDeviceSetAreaUserControl)
    );
    /// <summary>
    /// Same pattern as the mouse list, typed for keyboard profiles, and one-way unless the binding
    /// says otherwise.
    /// </summary>
    public KeyboardProfileCollection KeyboardProfiles
    {
        get => (KeyboardProfileCollection)GetValue(KeyboardProfilesProperty);
        set => SetValue(KeyboardProfilesProperty, value);
    }

    /// <summary>
    /// 選択しているプロファイル
    /// </summary>
    public static readonly DependencyProperty SelectedKeyboardProfileProperty = DependencyProperty.Register(
        nameof(SelectedKeyboardProfile), typeof(KeyboardProfile),
        typeof(AppSyncDeviceSetAreaUserControl),
        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault)
    );
    /// <summary>
    /// Two-way by default like SelectedMouseProfile. The reference cast accepts null, so reading it
    /// before any binding yields null rather than throwing.
    /// </summary>
    public KeyboardProfile SelectedKeyboardProfile
    {
        get => (KeyboardProfile)GetValue(SelectedKeyboardProfileProperty);
        set => SetValue(SelectedKeyboardProfileProperty, value);
    }

    #endregion

    #region ヘッドセット

    /// <summary>
    /// プロファイルリスト
    /// </summary>
    public static readonly DependencyProperty HeadsetSoundProfilesProperty = DependencyProperty.Register(
        nameof(HeadsetSoundProfiles), typeof(SoundProfileCollection),
        typeof(AppSyncDeviceSetAreaUserControl)
    );
    /// <summary>
    /// Sound profile list for the headset, one-way by default.
    /// </summary>
    public SoundProfileCollection HeadsetSoundProfiles
    {
        get => (SoundProfileCollection)GetValue(HeadsetSoundProfilesProperty);
        set => SetValue(HeadsetSoundProfilesProperty, value);
    }

    /// <summary>
    /// 選択しているプロファイル
    /// </summary>
    public static readonly DependencyProperty HeadsetSelectedSoundProfileProperty = DependencyProperty.Register(
        nameof(HeadsetSelectedSoundProfile), typeof(SoundProfile),
        typeof(AppSyncDeviceSetAreaUserControl),
        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault)
    );
    /// <summary>
    /// Two-way by default. Unlike the mouse and keyboard selections, the device word comes first in
    /// this name, so bindings must use this exact spelling.
    /// </summary>
    public SoundProfile HeadsetSelectedSoundProfile
    {
        get => (SoundProfile)GetValue(HeadsetSelectedSoundProfileProperty);
        set => SetValue(HeadsetSelectedSoundProfileProperty, value);
    }

    #endregion

    #region モニター

    /// <summary>
    /// SDRの値
    /// </summary>
    public static readonly DependencyProperty MonitorSdrPresetModeValueProperty = DependencyProperty.Register(
        nameof(MonitorSdrPresetModeValue), typeof(PRESET_MODES?),
        typeof(AppSyncDeviceSetAreaUserControl),
        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault)
    );
    /// <summary>
    /// A nullable enum with an explicit null default, so the cast to PRESET_MODES? succeeds when no
    /// preset is set. Two-way by default.
    /// </summary>
    public PRESET_MODES? MonitorSdrPresetModeValue
    {
        get => (PRESET_MODES?)GetValue(MonitorSdrPresetModeValueProperty);
        set => SetValue(MonitorSdrPresetModeValueProperty, value);
    }

    /// <summary>
    /// HDRの値
    /// </summary>
    public static readonly DependencyProperty MonitorHdrPresetModeValueProperty = DependencyProperty.Register(
        nameof(MonitorHdrPresetModeValue), typeof(PRESET_MODES?),
        typeof(AppSyncDeviceSetAreaUserControl),
        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault)
    );
    /// <summary>
    /// Mirrors the SDR value for HDR: nullable, null by default and two-way by default.
    /// </summary>
    public PRESET_MODES? MonitorHdrPresetModeValue
    {
        get => (PRESET_MODES?)GetValue(MonitorHdrPresetModeValueProperty);
        set => SetValue(MonitorHdrPresetModeValueProperty, value);
    }

    /// <summary>
    /// SDRの選択項目
    /// </summary>
    public static readonly DependencyProperty MonitorSdrPresetModeEnumItemsProperty = DependencyProperty.Register(
        nameof(MonitorSdrPresetModeEnumItems), typeof(ObservableCollection<EnumItem>),
        typeof(AppSyncDeviceSetAreaUserControl)
    );
    /// <summary>
    /// ObservableCollection lets bound item controls see items added or removed without the
    /// collection being replaced.
    /// </summary>
    public ObservableCollection<EnumItem> MonitorSdrPresetModeEnumItems
    {
        get => (ObservableCollection<EnumItem>)GetValue(MonitorSdrPresetModeEnumItemsProperty);
        set => SetValue(MonitorSdrPresetModeEnumItemsProperty, value);
    }

    /// <summary>
    /// HDRの選択項目
    /// </summary>
    public static readonly DependencyProperty MonitorHdrPresetModeEnumItemsProperty = DependencyProperty.Register(
        nameof(MonitorHdrPresetModeEnumItems), typeof(ObservableCollection<EnumItem>),
        typeof(AppSyncDeviceSetAreaUserControl)
    );
    /// <summary>
    /// HDR counterpart of the SDR choice list, also one-way by default.
    /// </summary>
    public ObservableCollection<EnumItem> MonitorHdrPresetModeEnumItems
    {
        get => (ObservableCollection<EnumItem>)GetValue(MonitorHdrPresetModeEnumItemsProperty);
        set => SetValue(MonitorHdrPresetModeEnumItemsProperty, value);
    }

    /// <summary>
    /// HDR用のHDR固定文言を表示するかどうか
    /// </summary>
    public static readonly DependencyProperty MonitorIsVisibleHdrFixedValueTextProperty = DependencyProperty.Register(
        nameof(MonitorIsVisibleHdrFixedValueText), typeof(bool),
        typeof(AppSyncDeviceSetAreaUserControl)
    );
    /// <summary>
    /// A bool with no metadata defaults to false, so the unboxing cast never meets null even when
    /// the flag is never set.
    /// </summary>
    public bool MonitorIsVisibleHdrFixedValueText
    {
        get => (bool)GetValue(MonitorIsVisibleHdrFixedValueTextProperty);
        set => SetValue(MonitorIsVisibleHdrFixedValueTextProperty, value);
    }
    
    /// <summary>
    /// HDR固定文言
    /// </summary>
    public static readonly DependencyProperty MonitorHdrFixedValueTextProperty = DependencyProperty.Register(
        nameof(MonitorHdrFixedValueText), typeof(string),
        typeof(AppSyncDeviceSetAreaUserControl)
    );
    /// <summary>
    /// Paired with MonitorIsVisibleHdrFixedValueText but independent of it: the text stays null
    /// until set, and setting either one leaves the other unchanged.
    /// </summary>
    public string MonitorHdrFixedValueText
    {
        get => (string)GetValue(MonitorHdrFixedValueTextProperty);
        set => SetValue(MonitorHdrFixedValueTextProperty, value);
    }

    #endregion

    #endregion
}
