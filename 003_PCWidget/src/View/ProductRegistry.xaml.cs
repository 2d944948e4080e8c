using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// ProductRegistry.xaml の相互作用ロジック
    /// </summary>
    public partial class ProductRegistry : UserControl
    {
        /// <summary>
        /// Product registration dialog page.
        /// </summary>
        public ProductRegistry()
        {
            InitializeComponent();
        }
    }
}
