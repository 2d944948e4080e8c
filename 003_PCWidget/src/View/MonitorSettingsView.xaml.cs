using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// MonitorSettingsView.xaml の相互作用ロジック
    /// </summary>
    public partial class MonitorSettingsView : UserControl
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MonitorSettingsView()
        {
            // The monitor settings are bound in XAML, with no code-behind logic.
            InitializeComponent();
        }
    }
}
