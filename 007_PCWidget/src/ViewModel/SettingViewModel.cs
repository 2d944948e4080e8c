/*
 * Backs the settings page. The software version and UUID are read-only. The ECIA server protocol
 * and update availability are stored in private fields through SetProperty. Auto-launch, the
 * privacy radio states and the privacy note texts come from a model object. The update, help,
 * privacy, terms of use, license and privacy note link buttons each have a command. Most of them
 * also have an Action callback that takes the dialog's nullable result and a DialogCallbackParam,
 * and privacy and the note link also take a settable dialog Type.
 */
using System;
using System.Windows;
using PCWidget.Communication;
using PCWidget.Model;
using PCWidget.Property;
using PCWidget.Utility;
using PCWidget.View;
using System.Windows.Threading;
using static PCWidget.Communication.EciaServerCommunication;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// ViewModel for setting page.
    /// </summary>
    public partial class SettingViewModel : ViewModelBase
    {
        /// <summary>
        /// Public field initialised to true, so it starts true for every new instance. Writing it
        /// raises no change notification.
        /// </summary>
        public bool isCheckTimingEvery24h = true;
        public string SoftwareVer { get => softwareVer; }

        public EciaServerProtocol EciaProtocol
        {
            // Reads and writes a private field through SetProperty, unlike the model-backed
            // properties further down.
            get=> eciaProtocol;
            set => SetProperty(ref eciaProtocol, value);

        }

        public RelayCommand UpdateButtonCommand { get; }
        /// <summary>
        /// The nullable result distinguishes accept (true), reject (false) and closed without a
        /// choice (null).
        /// </summary>
        public Action<bool?, DialogCallbackParam> UpdateButtonCallback { get; set; }
        public bool CanUpdate
        {
            get => canUpdate;
            set => SetProperty(ref canUpdate, value);
        }
        public void PcWidgetUpdateNewerAvailable()
        {
        }
        public void PcWidgetUpdateDisable()
        {
        }
        public void PcWidgetUpdateSameVersion()
        {
        }

        public bool AutoLaunchToggleButtonChecked
        {
            get => Model.AutoLaunchToggleButtonChecked;
            set => SetProperty(ref Model.AutoLaunchToggleButtonChecked, value);
        }
        
        public RelayCommand HelpButtonCommand { get; }
        public RelayCommand PrivacyButtonCommand { get; }
        public Action<bool?, DialogCallbackParam> PrivacyButtonCallback { get; set; }
        /// <summary>
        /// Settable Type, so the dialog class the privacy button opens can be chosen at run time
        /// rather than fixed here.
        /// </summary>
        public Type PrivacyPolicyButtonDialogType { get; set; }
        public RelayCommand TermsOfUseButtonCommand { get; }
        public Action<bool?, DialogCallbackParam> TermsOfUseButtonCallback { get; set; }
        public RelayCommand LicenseButtonCommand { get; }
        public Action<bool?, DialogCallbackParam> LicenseButtonCallback { get; set; }

        public bool IsRadioButtonAgree
        {
            // Stored in its own model field. This setter updates only that field and leaves
            // IsRadioButtonDisagree unchanged.
            get => Model.IsRadioButtonAgree;
            set => SetProperty(ref Model.IsRadioButtonAgree, value);
        }
        public bool IsRadioButtonDisagree
        {
            get => Model.IsRadioButtonDisagree;
            set => SetProperty(ref Model.IsRadioButtonDisagree, value);
        }
        
        public RelayCommand SettingViewPrivacyNoteHyperLinkCommand { get; }
        public Type HereButtonDialogType { get; set; }
        public Action<bool?, DialogCallbackParam> PrivacyNoteHyperLinkCallback { get; set; }
        public string SettingViewPrivacyNoteFirstText { get => Model.SettingViewPrivacyNoteFirstText; }
        public string SettingViewPrivacyNoteHyperLinkText { get => Model.SettingViewPrivacyNoteHyperLinkText; }
        public string SettingViewPrivacyNoteLastText { get => Model.SettingViewPrivacyNoteLastText; }
        /// <summary>
        /// Getter only, so the UUID cannot be changed through bindings.
        /// </summary>
        public string UUID { get => uuid; }

        #region Methods

        #region Profile setup
        public void DisplayPrivatePolicyFirst()
        {
        }

        #endregion
        #endregion
        #region Constructor
        public SettingViewModel()
        {
        }
        #endregion
    }
}
