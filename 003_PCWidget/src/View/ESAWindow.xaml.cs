/*
 * Window code-behind whose constructor only loads the window's XAML markup.
 */
using System.Windows;

namespace PCWidget.View
{
    /// <summary>
    /// ESAWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class ESAWindow : Window
    {
        public ESAWindow()
        {
            InitializeComponent();
        }
    }
}
