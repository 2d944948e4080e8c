/*
 * User control defined by its XAML; the constructor does nothing beyond loading that markup.
 */
using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// HRTFWaitingForRedirectFromExBrowser.xaml の相互作用ロジック
    /// </summary>
    public partial class HRTFWaitingForRedirectFromExBrowser : UserControl
    {
        public HRTFWaitingForRedirectFromExBrowser()
        {
            InitializeComponent();
        }
    }
}
