/*
 * View model for the app-sync page, exposing the shared AppSyncData.Current list and adding new
 * empty sets to it. It saves the file on every change to that list. The constructor stores its
 * collaborators in static properties that AppSyncData uses when applying profiles, so one instance
 * must exist before profiles are applied.
 */
using PCWidget.Utility;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using PCWidget.Communication;
using PCWidget.Model;
using System;

namespace PCWidget.ViewModel
{
    public sealed class AppSyncViewModel : ViewModelBase
    {
        /// <summary>
        /// Once the list holds this many sets, CreateSyncSetIsEnabled becomes false.
        /// </summary>
        private const int APP_SYNC_SETTING_NUM_MAX = 128;
        /// <summary>
        /// Returns the static list itself, so entries added by AppSyncData.Load appear here as
        /// well.
        /// </summary>
        public ObservableCollection<AppSyncAppSetting> SyncSetCollection
        {
            get => AppSyncData.Current;
        }

        internal static MainViewModel mainViewModel
        {
            get;
            set;
        }
        internal static MonitorDeviceCommunication monitorDeviceCommunication
        {
            get;
            set;
        }
        internal static MouseViewModelBase mouseViewModel
        {
            get;
            set;
        }
        internal static KeyboardViewModelBase keyboardViewModel
        {
            get;
            set;
        }
        internal static SoundQualitySettingsViewModel soundQualitySettingsViewModel
        {
            get;
            set;
        }
        internal static PictureModeSettingsViewModel pictureModeSettingsViewModel
        {
            get;
            set;
        }

        public RelayCommand CreateSyncSetCommand
        {
            get
            {
                // Each read of the property builds a new command. Running it appends a blank set
                // and logs the new count.
                return new RelayCommand(_ =>
                {
                    this.SyncSetCollection.Add(new AppSyncAppSetting());
                    Logger.Current.ApplicationStatus(Model.ApplicationStatusItem.appSync, "create");
                    Logger.Current.ApplicationSetting(Logger.TRIGGER_CHANGING,
						ApplicationSettingItem.appSyncNum,
                        AppSyncData.Current.Count.ToString()); // NOI18N
                });
            }
        }

        public bool CreateSyncSetIsEnabled
        {
            get => SyncSetCollection.Count < APP_SYNC_SETTING_NUM_MAX;
        }

        internal AppSyncViewModel(MainViewModel maViewModel, MonitorDeviceCommunication mCommunication,
            MouseViewModelBase mViewModel, KeyboardViewModelBase kViewModel,
            SoundQualitySettingsViewModel sSettingsViewModel,
            PictureModeSettingsViewModel pSettingsViewModel)
        {
            // Static assignments: each new instance replaces the collaborators used by AppSyncData
            // for all callers.
            AppSyncViewModel.mainViewModel = maViewModel;
            AppSyncViewModel.monitorDeviceCommunication = mCommunication;
            AppSyncViewModel.mouseViewModel = mViewModel;
            AppSyncViewModel.keyboardViewModel = kViewModel;
            AppSyncViewModel.soundQualitySettingsViewModel = sSettingsViewModel;
            AppSyncViewModel.pictureModeSettingsViewModel = pSettingsViewModel;

            this.SyncSetCollection.CollectionChanged += this.SyncSetCollection_CollectionChanged;
        }

        ~AppSyncViewModel()
        {
            this.SyncSetCollection.CollectionChanged -= this.SyncSetCollection_CollectionChanged;
        }

        /// <summary>
        /// Runs for every add, remove or replace, including items added by Load, which saves
        /// because isLoaded is already true. The enabled flag is re-raised so the create button
        /// turns off when the count reaches 128.
        /// </summary>
        private void SyncSetCollection_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            AppSyncData.Save();
            this.RaisePropertyChanged(nameof(CreateSyncSetIsEnabled));
        }
    }
}
