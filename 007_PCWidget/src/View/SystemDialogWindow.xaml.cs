/*
 * Window defined by its XAML; the constructor only loads that markup.
 */
using System.Windows;

namespace PCWidget.View
{
    /// <summary>
    /// SystemDialogWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class SystemDialogWindow : Window
    {
        public SystemDialogWindow()
        {
            InitializeComponent();
        }
    }
}
