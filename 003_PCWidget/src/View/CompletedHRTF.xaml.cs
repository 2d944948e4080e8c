/*
 * User control code-behind; the constructor just calls InitializeComponent to build the
 * XAML-defined content.
 */
using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// CompletedHRTF.xaml の相互作用ロジック
    /// </summary>
    public partial class CompletedHRTF : UserControl
    {
        public CompletedHRTF()
        {
            InitializeComponent();
        }
    }
}
