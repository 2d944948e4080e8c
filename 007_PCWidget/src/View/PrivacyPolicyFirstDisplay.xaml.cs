using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// PrivacyPolicyFirstDisplay.xaml の相互作用ロジック
    /// </summary>
    public partial class PrivacyPolicyFirstDisplay : UserControl
    {
        public PrivacyPolicyFirstDisplay()
        {
            InitializeComponent();
        }
    }
}
