/*
 * User control whose constructor only loads its XAML layout.
 */
using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// HRTFStep1.xaml の相互作用ロジック
    /// </summary>
    public partial class HRTFStep1 : UserControl
    {
        public HRTFStep1()
        {
            InitializeComponent();
        }
    }
}
