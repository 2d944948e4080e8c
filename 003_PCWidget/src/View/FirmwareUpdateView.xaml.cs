using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// FirmwareUpdateView.xaml の相互作用ロジック
    /// </summary>
    public partial class FirmwareUpdateView : UserControl
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FirmwareUpdateView()
        {
            // This view only loads its XAML, so all behaviour comes from bindings.
            InitializeComponent();
        }
    }
}
