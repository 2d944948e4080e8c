using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// ProfileName.xaml の相互作用ロジック
    /// </summary>
    public partial class ProfileName : UserControl
    {
        public ProfileName()
        {
            InitializeComponent();
        }
    }
}
