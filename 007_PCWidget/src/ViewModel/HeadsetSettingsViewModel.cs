using LOG = PCWidget.Utility.LogWrapper;

using System;
using System.Windows;
#pragma warning disable CS1591, CS1591
using PCWidget.Utility;
using PCWidget.Communication;

namespace PCWidget.ViewModel
{
    //-------------------------------------------------------------------------
    // Headset  Settings画面モデル
    //-------------------------------------------------------------------------
    public class HeadsetSettingsViewModel : ViewModelBase
    {
        #region Private Fields
        /// <summary>
        /// Starting values shown until device settings are applied.
        /// </summary>
        private bool _autoPowerOffSwitch = false;
        private bool _autoPowerOffSettingIsEnabled = true;
        private int _autoPowerOffSettingIndex = 0;
        private MODE_BT_SOUND _btSound = MODE_BT_SOUND.SoundQuality;
        private MODE_BT_STARTUP _btStartup = MODE_BT_STARTUP.Off;

        /// <summary>
        /// Enable flags for the NC, ambient and off choices, each raised through SetProperty.
        /// </summary>
        private bool _ncEnable = true;
        private bool _ambEnable = true;
        private bool _offEnable = true;

        private bool _ledSetting = false;

        private NC_STARTUP_MODE _ncStartupMode = NC_STARTUP_MODE.OFF;

        /// <summary>
        /// Collapsed removes these elements from the layout until they are made visible.
        /// </summary>
        private Visibility
            _visibleUpdateButton = Visibility.Visible,
            _firmwareUpdateStatusBeforeVisibility = Visibility.Collapsed,
            _firmwareUpdateNoteBeforeVisibility = Visibility.Collapsed,

            _isUpdateNotifyIconVisible = Visibility.Collapsed,
            _settingsModelGhHVisibility = Visibility.Collapsed;
        #endregion

        #region Constructor
        public HeadsetSettingsViewModel(MainViewModel viewModel, HeadsetParam param) : base()
        {
            LOG.Info();
        }
        #endregion

        #region Property
        public bool AutoPowerOffSwitch
        {
            get { return _autoPowerOffSwitch; }
            set
            {
                LOG.Info($"value={value}");

                // The dependent flag is updated before the switch itself, so the picker's enabled
                // state always follows the switch, even when the value is unchanged.
                AutoPowerOffSettingIsEnabled = value;

                SetProperty(ref _autoPowerOffSwitch, value);
            }
        }

        public bool AutoPowerOffSettingIsEnabled
        {
            get { return _autoPowerOffSettingIsEnabled; }
            set
            {
                SetProperty(ref _autoPowerOffSettingIsEnabled, value);
            }
        }

        public int AutoPowerOffSettingIndex
        {
            get { return _autoPowerOffSettingIndex; }
            set
            {
                LOG.Info($"value={value}");
                SetProperty(ref _autoPowerOffSettingIndex, value);
            }
        }

        public bool LedSetting
        {
            get { return _ledSetting; }
            set
            {
                LOG.Info($"value={value}");

                SetProperty(ref _ledSetting, value);

            }
        }

        public bool NcEnable
        {
            get { return _ncEnable; }
            set
            {
                SetProperty(ref _ncEnable, value);
            }
        }

        public bool AmbEnable
        {
            get { return _ambEnable; }
            set
            {
                SetProperty(ref _ambEnable, value);
            }
        }

        public bool OffEnable
        {
            get { return _offEnable; }
            set
            {
                SetProperty(ref _offEnable, value);
            }
        }

        /// <summary>
        /// Start-up noise-cancelling mode, logged on each change.
        /// </summary>
        public NC_STARTUP_MODE NcStartupMode
        {
            get { return _ncStartupMode; }
            set
            {
                LOG.Info($"value={value}");

                SetProperty(ref _ncStartupMode, value);

            }
        }

        public MODE_BT_SOUND BtSound
        {
            get { return _btSound; }
            set
            {
                LOG.Info($"value={value}");

                SetProperty(ref _btSound, value);
            }
        }

        public MODE_BT_STARTUP BtStartup
        {
            get { return _btStartup; }
            set
            {
                LOG.Info($"value={value}");

                SetProperty(ref _btStartup, value);
            }
        }

        public Visibility IsVisibleUpdateButton
        {
            get { return _visibleUpdateButton; }
            set
            {
                LOG.Info($"value={value}");

                SetProperty(ref _visibleUpdateButton, value);
            }
        }

        public Visibility FirmwareUpdateStatusBeforeVisibility
        {
            get { return _firmwareUpdateStatusBeforeVisibility; }
            set
            {
                LOG.Info($"value={value}");

                SetProperty(ref _firmwareUpdateStatusBeforeVisibility, value);
            }
        }

        public Visibility FirmwareUpdateNoteBeforeVisibility
        {
            get { return _firmwareUpdateNoteBeforeVisibility; }
            set
            {
                LOG.Info($"value={value}");

                SetProperty(ref _firmwareUpdateNoteBeforeVisibility, value);
            }
        }

        public Visibility IsUpdateNotifyIconVisible
        {
            get { return _isUpdateNotifyIconVisible; }
            set
            {
                LOG.Info($"value={value}");

                SetProperty(ref _isUpdateNotifyIconVisible, value);
            }
        }

        public void FwUpdateNewerAvailable()
        {
            LOG.Info();
        }

        public void FwUpdateSameVersion()
        {
            LOG.Info();
        }

        public void FwUpdateDisable()
        {
            LOG.Info();
        }

        /// <summary>
        /// Both version strings are always empty here.
        /// </summary>
        public string FwVersionRx
        {
            get { return ""; }
        }

        public string FwVersionTx
        {
            get { return ""; }
        }

        public Visibility SettingsModelGhHVisibility
        {
            get
            {
                // The getter logs on every read, so each binding evaluation adds a log line.
                LOG.Info($"_settingsModelGhHVisibility={_settingsModelGhHVisibility}.");
                return _settingsModelGhHVisibility;
            }

            set
            {
                LOG.Info($"value={value}.");

                SetProperty(ref _settingsModelGhHVisibility, value);
            }
        }
        #endregion

        #region Methods
        public System.Type FirmwareUpdateDialogType { get; set; }
        public Action<bool?, DialogCallbackParam> FirmwareUpdateButtonCallback { get; set; } = null;
        public Utility.RelayCommand FirmwareUpdeteButtonCommand { get; } = null;


        public void ShowUpdateCompleteDialog()
        {
            LOG.Info();
        }

        /// <summary>
        /// Writes the field through SetProperty without the public setter, so
        /// AutoPowerOffSettingIsEnabled is not updated from here.
        /// </summary>
        public void SetPropertyAutoPowerOffSwitch(bool value)
        {
            LOG.Info($"value = {value}");
            SetProperty(ref _autoPowerOffSwitch, value);
        }

        /// <summary>
        /// These SetProperty helpers let device-reported values update the view through
        /// SetProperty, bypassing the public setters.
        /// </summary>
        public void SetPropertyAutoPowerOffSettingIndex(int value)
        {
            LOG.Info($"value = {value}");
            SetProperty(ref _autoPowerOffSettingIndex, value);
        }

        public void SetPropertyBtSound(MODE_BT_SOUND value)
        {
            LOG.Info($"value = {value}");
            SetProperty(ref _btSound, value);
        }

        public void SetPropertyBtStartup(MODE_BT_STARTUP value)
        {
            LOG.Info($"value = {value}");
            SetProperty(ref _btStartup, value);
        }
        #endregion
    }
}
