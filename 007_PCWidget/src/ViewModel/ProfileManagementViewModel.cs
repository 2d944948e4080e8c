/*
 * View model for a profile management dialog. It exposes a sound profile collection with a
 * selected index, commands to close, create, rename, delete, import and export profiles, and a
 * rename dialog callback. It also holds the delete button's enabled flag, stored in a private
 * field through SetProperty.
 */
using System;
using PCWidget.Communication;
using PCWidget.Model;
using PCWidget.Utility;
using PCWidget.View;
using System.Windows;
using System.Windows.Controls;

namespace PCWidget.ViewModel
{
    internal partial class ProfileManagementViewModel : DialogViewModelBase
    {

        #region Constructor
        public ProfileManagementViewModel()
        {
        }
        #endregion

        #region Properties
        public SoundProfileCollection SoundProfiles { get; }

        /// <summary>
        /// Static, so it is shared by every instance and by every open dialog, not kept per view
        /// model.
        /// </summary>
        public static int CurrentSoundProfileIndex { get; }

        public int SoundProfileIndex { get; set; }

        public RelayCommand CloseWindowCommand { get; }
        public RelayCommand CreateNewProfileCommand { get; }
        public RelayCommand EditProfileNameCommand { get; }
        /// <summary>
        /// The callback receives the dialog's nullable result, true, false or null, plus a
        /// DialogCallbackParam.
        /// </summary>
        public Action<bool?, DialogCallbackParam> ProfileRenameButtonCallback { get; set; }
        public RelayCommand DeleteProfileCommand { get; }
        public RelayCommand ImportProfileCommand { get; }
        public RelayCommand ExportProfileCommand { get; }

        public bool IsDeleteProfileButtonEnabled
        {
            get => isDeleteProfileButtonEnabled;
            set => SetProperty(ref isDeleteProfileButtonEnabled, value);
        }
        #endregion
    }
}
