using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// MouseDeviceSettingsView.xaml の相互作用ロジック
    /// </summary>
    public partial class MouseDeviceSettingsView : UserControl
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MouseDeviceSettingsView()
        {
            // The mouse settings are bound in XAML, with no code-behind logic.
            InitializeComponent();
        }
    }
}
