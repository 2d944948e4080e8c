/*
 * Exposes the static AppSyncData.Current list as SyncSetCollection, so the view and AppSyncData
 * edit one shared collection. The create command opens an AppSyncDialogViewModel dialog with a
 * null parameter.
 */
using PCWidget.Utility;
using System.Collections.ObjectModel;

#pragma warning disable CS1591

namespace PCWidget.ViewModel
{
    //-------------------------------------------------------------------------
    // AppSyncのViewModel
    //-------------------------------------------------------------------------
    public sealed class AppSyncViewModel : ViewModelBase
    {
        public ObservableCollection<ViewModel.AppSyncAppSetting> SyncSetCollection { get; }
            = ViewModel.AppSyncData.Current;

        public RelayCommand CreateSyncSetCommand { get; }
           = new RelayCommand(
           execute =>
           {
                // A non-null parameter of any type other than MainViewModel throws
                // InvalidCastException here; null passes the cast.
                MainViewModel mainViewModel = (MainViewModel)execute;

                object parameter = null;
                // 追加ボタンで別フォーム表示
                if (DialogProvider.ShowDialog<ViewModel.AppSyncDialogViewModel
                    >(parameter, AppSyncDialog.getCallback) == System.Windows.Forms.DialogResult.OK)
                {
                }
            });

        public bool CreateSyncSetIsEnabled { set; get; }

    }
}
