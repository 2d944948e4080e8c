/*
 * Binds the monitor settings page, split into a left and a right pane, to fields of a monitor
 * model object. Each writable property stores into that model by reference through SetProperty.
 * The HDMI names and firmware versions are getter-only reads of the model. Enum-typed properties
 * carry the KVM switch, input source, DisplayPort version, rear lighting and language choices. The
 * class derives from MonitorViewModelBase, which holds the main view model, the monitor
 * communication object and the parameter collection used by the pages.
 */
using PCWidget.Communication;
using PCWidget.Model;
using PCWidget.Utility;
using static PCWidget.ViewModel.MonitorViewModelBase;

namespace PCWidget.ViewModel
{
    internal partial class MonitorSettingsViewModel : MonitorViewModelBase
    {
        #region Properties

        #region Left pane
        public bool Mute
        {
            // Reads the model field directly, so a change made to the model elsewhere shows here
            // only once a change notification is raised for this name.
            get => monitorModel.Mute;
            set => SetProperty(ref monitorModel.Mute, value);
        }
        /// <summary>
        /// Get-only auto property: it can be set only during construction and raises no change
        /// notification.
        /// </summary>
        public bool VolumeIsEnabled { get; }

        /// <summary>
        /// uint, so a volume can never be negative. Any upper limit comes from the binding control
        /// or the monitor, not from this setter.
        /// </summary>
        public uint Volume
        {
            get => monitorModel.Volume;
            set => SetProperty(ref monitorModel.Volume, value);
        }

        public uint VolumeHeadphone
        {
            get => monitorModel.VolumeHeadphone;
            set => SetProperty(ref monitorModel.VolumeHeadphone, value);
        }

        /// <summary>
        /// No setter, so the view cannot change the HDMI name. It only reflects what the model
        /// holds.
        /// </summary>
        public string Hdmi1
        {
            get => monitorModel.Hdmi1;
        }

        public string Hdmi2
        {
            get => monitorModel.Hdmi2;
        }

        /// <summary>
        /// Each KVM switch is a separate model field typed as KVM_SWITCH, so a binding can offer
        /// only values of that enum.
        /// </summary>
        public KVM_SWITCH KvmSwitch1
        {
            get => monitorModel.KvmSwitch1;
            set => SetProperty(ref monitorModel.KvmSwitch1, value);
        }

        public KVM_SWITCH KvmSwitch2
        {
            get => monitorModel.KvmSwitch2;
            set => SetProperty(ref monitorModel.KvmSwitch2, value);
        }

        public bool UsbCharge
        {
            get => monitorModel.UsbCharge;
            set => SetProperty(ref monitorModel.UsbCharge, value);
        }

        public bool DdcCi
        {
            get => monitorModel.DdcCi;
            set => SetProperty(ref monitorModel.DdcCi, value);
        }

        public bool EcoMode
        {
            get => monitorModel.EcoMode;
            set => SetProperty(ref monitorModel.EcoMode, value);
        }


        public bool TextMagnification
        {
            get => monitorModel.TextMagnification;
            set => SetProperty(ref monitorModel.TextMagnification, value);
        }

        public bool Talkback
        {
            get => monitorModel.Talkback;
            set => SetProperty(ref monitorModel.Talkback, value);
        }

        /// <summary>
        /// Get-only, so the command object is fixed once construction finishes.
        /// </summary>
        public RelayCommand FactoryResetButtonCommand { get; }

        #endregion

        #region Right pane
        public bool AutoSelect
        {
            get => monitorModel.AutoSelect;
            set => SetProperty(ref monitorModel.AutoSelect, value);
        }

        /// <summary>
        /// Typed as INPUT_SOURCES. The setter stores whatever enum value it receives, with no range
        /// check here.
        /// </summary>
        public INPUT_SOURCES InputSources
        {
            get => monitorModel.InputSources;
            set => SetProperty(ref monitorModel.InputSources, value);
        }

        public DP_VERSION_NUMBER DpVersionNumber
        {
            get => monitorModel.DpVersionNumber;
            set => SetProperty(ref monitorModel.DpVersionNumber, value);
        }

        public bool ControlForHdmi
        {
            get => monitorModel.ControlForHdmi;
            set => SetProperty(ref monitorModel.ControlForHdmi, value);
        }

        /// <summary>
        /// Getter-only firmware version string read from the model, so the view cannot edit it.
        /// </summary>
        public string FwMainVersion
        {
            get => monitorModel.FwMainVersion;
        }

        public string FwSubVersion
        {
            get => monitorModel.FwSubVersion;
        }

        public bool PowerLed
        {
            get => monitorModel.PowerLed;
            set => SetProperty(ref monitorModel.PowerLed, value);
        }

        public REAR_LIGHTING RearLighting
        {
            get => monitorModel.RearLighting;
            set => SetProperty(ref monitorModel.RearLighting, value);
        }

        public LANGUAGE Language
        {
            get => monitorModel.Language;
            set => SetProperty(ref monitorModel.Language, value);
        }

        /// <summary>
        /// uint like the other numeric OSD settings, so negative values cannot reach the model.
        /// </summary>
        public uint OsdTimeout
        {
            get => monitorModel.OsdTimeout;
            set => SetProperty(ref monitorModel.OsdTimeout, value);
        }

        public uint Transparency
        {
            get => monitorModel.Transparency;
            set => SetProperty(ref monitorModel.Transparency, value);
        }

        /// <summary>
        /// The import, export and firmware update commands are get-only and assigned during
        /// construction.
        /// </summary>
        public RelayCommand SettingImportButtonCommand { get; }
        public RelayCommand SettingExportButtonCommand { get; }
        public RelayCommand FwUpdateButtonCommand { get; }
        #endregion

        #endregion

        #region Method

        /// <summary>
        /// Public and parameterless, so a caller can ask for a refresh of this page without
        /// touching any single property.
        /// </summary>
        public void RaisePropertyChangedAll()
        {
        }
        #endregion
    }
}
