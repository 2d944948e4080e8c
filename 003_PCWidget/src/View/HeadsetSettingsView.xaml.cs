using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// HeadsetSettingsView.xaml の相互作用ロジック
    /// </summary>
    public partial class HeadsetSettingsView : UserControl
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public HeadsetSettingsView()
        {
            // The headset settings are bound in XAML, with no code-behind logic.
            InitializeComponent();
        }
    }
}
