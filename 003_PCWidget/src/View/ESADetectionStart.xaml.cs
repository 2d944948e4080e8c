/*
 * User control code-behind that only builds its XAML content when it is constructed.
 */
using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// ESADetectionStart.xaml の相互作用ロジック
    /// </summary>
    public partial class ESADetectionStart : UserControl
    {
        public ESADetectionStart()
        {
            InitializeComponent();
        }
    }
}
