/*
 * Holds one application's app-sync entry: its name, path, icon, connection flags, the headset
 * sound profiles to choose from and the per-monitor settings. The profile choice goes through
 * SetProperty so bindings see it. The plain auto-properties raise no change notice, so they have
 * to be filled before the view binds. The three commands are created in property initializers,
 * which cannot reach the instance. They therefore open dialogs through the static DialogProvider
 * or, for delete, take the entry from the command parameter.
 */
using System.Collections.ObjectModel;
using System.Windows.Media;

using PCWidget.Model;
using PCWidget.Utility;
using PCWidget.Communication;

#pragma warning disable CS1591

namespace PCWidget.ViewModel
{
    public sealed class AppSyncAppSetting : ObservableObject
    {
        public event System.EventHandler<System.EventArgs> EventDeleteAppSync;

        #region Field
        public SoundProfileCollection HeadsetProfiles { get; } = new SoundProfileCollection();
        public ObservableCollection<AppSyncMonitorSetting> MonitorSettingCollection { get; } = new ObservableCollection<AppSyncMonitorSetting>();

        /// <summary>
        /// Backing field of SelectedSoundProfile; writing it directly skips SetProperty, so bound
        /// views are not told of the change.
        /// </summary>
        public SoundProfile selectedSoundProfile = null;
        public AppSyncSaveData saveData = null;
        #endregion

        #region Properties
        public SoundProfile SelectedSoundProfile
        {
            get
            {
                return selectedSoundProfile;
            }
            set
            {
                SetProperty(ref selectedSoundProfile, value);
            }
        }

        public string AppName
        {
            set;
            get;
        }

        public string AppPath
        {
            set;
            get;
        }

        public string HeadsetName
        {
            set;
            get;
        }

        public ImageSource AppIcon
        {
            set;
            get;
        }
        public bool IsHeadSetConnected
        {
            set;
            get;
        }
        public bool IsMonitorConnected
        {
            set;
            get;
        }
        public bool IsSetAppSync
        {
            set;
            get;
        }

        public RelayCommand SelectAppCommand { get; } = new RelayCommand(
            execute =>
            {
                if (DialogProvider.ShowDialog<OpenFileDialogViewModel>(AppSyncDialog.getDialogResult(), AppSyncDialog.getCallback)
                            == System.Windows.Forms.DialogResult.OK)
                {
                }
            }
        );

        public RelayCommand EditAppCommand { get; } = new RelayCommand(
            execute =>
            {
                if (DialogProvider.ShowDialog<OpenFileDialogViewModel>(AppSyncDialog.getDialogResult(), AppSyncDialog.getCallback)
                            == System.Windows.Forms.DialogResult.OK)
                {
                }
            }
        );

        /// <summary>
        /// The view must pass the entry itself as the command parameter, because the cast expects
        /// an AppSyncAppSetting; handlers then get that entry as sender and null as event args. A
        /// handler has to be attached to EventDeleteAppSync first, since the event is invoked
        /// without a null check.
        /// </summary>
        public RelayCommand DeleteAppCommand { get; } = new RelayCommand(
            execute =>
            {
                ((AppSyncAppSetting)execute).EventDeleteAppSync(execute, null);

            }
        );
        #endregion

        #region Methods
        public override string ToString()
        {
            // With no profile selected the text falls back to the base ToString.
            if (SelectedSoundProfile == null)
            {
                return base.ToString();
            }
            else
            {
                return SelectedSoundProfile.ToString();
            }
        }
        #endregion
    }
}
