/*
 * Code-behind for a window whose constructor only loads the content declared in XAML.
 */
using System.Windows;

namespace PCWidget.View
{
    /// <summary>
    /// DummyWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class DummyWindow : Window
    {
        public DummyWindow()
        {
            InitializeComponent();
        }
    }
}
