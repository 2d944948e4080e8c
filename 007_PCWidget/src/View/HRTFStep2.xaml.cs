/*
 * User control whose constructor only loads its XAML layout.
 */
using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// HRTFStep2.xaml の相互作用ロジック
    /// </summary>
    public partial class HRTFStep2 : UserControl
    {
        public HRTFStep2()
        {
            InitializeComponent();
        }
    }
}
