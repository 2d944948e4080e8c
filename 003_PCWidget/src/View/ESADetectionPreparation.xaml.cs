/*
 * User control code-behind; everything shown comes from the XAML, which the constructor loads.
 */
using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// ESADetectionPreparation.xaml の相互作用ロジック
    /// </summary>
    public partial class ESADetectionPreparation : UserControl
    {
        public ESADetectionPreparation()
        {
            InitializeComponent();
        }
    }
}
