/*
 * User control whose constructor only loads its XAML layout.
 */
using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// SoftwareUpdate.xaml の相互作用ロジック
    /// </summary>
    public partial class SoftwareUpdate : UserControl
    {
        public SoftwareUpdate()
        {
            InitializeComponent();
        }
    }
}
