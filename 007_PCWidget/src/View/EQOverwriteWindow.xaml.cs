/*
 * User control built from its XAML; the constructor only loads that markup.
 */
using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// EQOverwriteWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class EQOverwriteWindow : UserControl
    {
        public EQOverwriteWindow()
        {
            InitializeComponent();
        }
    }
}
