/*
 * User control code-behind with a constructor that only calls InitializeComponent to load its XAML
 * layout.
 */
using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// ESADetectionStartFittingError.xaml の相互作用ロジック
    /// </summary>
    public partial class ESADetectionStartFittingError : UserControl
    {
        public ESADetectionStartFittingError()
        {
            InitializeComponent();
        }
    }
}
