/*
 * User control code-behind whose constructor only loads the control's XAML markup through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// AlreadyHasHRTFData.xaml の相互作用ロジック
    /// </summary>
    public partial class AlreadyHasHRTFData : UserControl
    {
        public AlreadyHasHRTFData()
        {
            InitializeComponent();
        }
    }
}
