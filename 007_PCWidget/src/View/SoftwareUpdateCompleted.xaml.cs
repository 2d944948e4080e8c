/*
 * User control built from its XAML; the constructor only loads that markup.
 */
using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// SoftwareUpdateCompleted.xaml の相互作用ロジック
    /// </summary>
    public partial class SoftwareUpdateCompleted : UserControl
    {
        public SoftwareUpdateCompleted()
        {
            InitializeComponent();
        }
    }
}
