/*
 * User control whose constructor only loads its XAML layout.
 */
using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// License.xaml の相互作用ロジック
    /// </summary>
    public partial class License : UserControl
    {
        public License()
        {
            InitializeComponent();
        }
    }
}
