using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// PrivacyPolicyFromSettingView.xaml の相互作用ロジック
    /// </summary>
    public partial class PrivacyPolicyFromSettingView : UserControl
    {
        public PrivacyPolicyFromSettingView()
        {
            InitializeComponent();
        }
    }
}
