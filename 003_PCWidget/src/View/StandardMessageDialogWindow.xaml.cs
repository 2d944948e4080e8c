using System.Windows;

namespace PCWidget.View
{
    /// <summary>
    /// StandardMessageDialogWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class StandardMessageDialogWindow : Window
    {
        /// <summary>
        /// Window code-behind whose constructor only builds the window from its XAML markup.
        /// </summary>
        public StandardMessageDialogWindow()
        {
            InitializeComponent();
        }
    }
}
