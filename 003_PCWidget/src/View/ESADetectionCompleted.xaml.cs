/*
 * User control code-behind with no logic beyond loading its XAML markup in the constructor.
 */
using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// ESADetectionCompleted.xaml の相互作用ロジック
    /// </summary>
    public partial class ESADetectionCompleted : UserControl
    {
        public ESADetectionCompleted()
        {
            InitializeComponent();
        }
    }
}
