/*
 * User control code-behind whose only work is calling InitializeComponent to load its XAML.
 */
using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// ESADetectionFailed.xaml の相互作用ロジック
    /// </summary>
    public partial class ESADetectionFailed : UserControl
    {
        public ESADetectionFailed()
        {
            InitializeComponent();
        }
    }
}
