/*
 * User control code-behind whose entire behavior is loading its XAML markup on construction.
 */
using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// HRTFProcessExplanation.xaml の相互作用ロジック
    /// </summary>
    public partial class HRTFProcessExplanation : UserControl
    {
        public HRTFProcessExplanation()
        {
            InitializeComponent();
        }
    }
}
