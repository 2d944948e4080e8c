using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// StandardMessageDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class StandardMessageDialog : UserControl
    {
        /// <summary>
        /// User control code-behind; the constructor only loads the XAML markup that defines its
        /// content.
        /// </summary>
        public StandardMessageDialog()
        {
            InitializeComponent();
        }
    }
}
