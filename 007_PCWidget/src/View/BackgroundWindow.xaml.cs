/*
 * Window built from its XAML markup; the constructor only loads that markup.
 */
using System.Windows;

namespace PCWidget.View
{
    /// <summary>
    /// BackgroundWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class BackgroundWindow : Window
    {
        public BackgroundWindow()
        {
            InitializeComponent();
        }
    }
}
