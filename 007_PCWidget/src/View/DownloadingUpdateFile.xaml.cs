using System.Windows;
using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// DownloadingUpdateFile.xaml の相互作用ロジック
    /// </summary>
    public partial class DownloadingUpdateFile : UserControl
    {
        public DownloadingUpdateFile()
        {
            InitializeComponent();
            Communication.PcWidgetUpdaterDownloader.Current.DownloadingView = this;
        }

        /// <summary>
        /// ダイアログを閉じる
        /// </summary>
        public void CloseThisDialog()
        {
            // Collapsed hides the control and frees its layout space, but the control stays
            // loaded.
            this.Visibility = Visibility.Collapsed;
            // Shown as a dialog page: its window closes with it.
            if (DataContext is ViewModel.DialogViewModelBase vm && !vm.CloseWindow) vm.CloseWindow = true;
        }

    }
}
