/*
 * User control code-behind whose constructor loads the XAML markup and does nothing else.
 */
using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// ESADetectionStartFailed.xaml の相互作用ロジック
    /// </summary>
    public partial class ESADetectionStartFailed : UserControl
    {
        public ESADetectionStartFailed()
        {
            InitializeComponent();
        }
    }
}
