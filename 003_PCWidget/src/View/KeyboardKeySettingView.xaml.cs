using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// KeyboardKeySettingView.xaml の相互作用ロジック
    /// </summary>
    public partial class KeyboardKeySettingView : UserControl
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public KeyboardKeySettingView()
        {
            // The key settings are bound in XAML, with no code-behind logic.
            InitializeComponent();
        }
    }
}
