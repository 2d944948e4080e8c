/*
 * User control built from its XAML; the constructor only loads that markup.
 */
using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// ProfileManagement.xaml の相互作用ロジック
    /// </summary>
    public partial class ProfileManagement : UserControl
    {
        public ProfileManagement()
        {
            InitializeComponent();
        }
    }
}
