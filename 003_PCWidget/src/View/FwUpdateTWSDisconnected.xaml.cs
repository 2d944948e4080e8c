using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// FwUpdateTWSDisconnected.xaml の相互作用ロジック
    /// </summary>
    public partial class FwUpdateTWSDisconnected : UserControl
    {
        /// <summary>
        /// Dialog page shown when a firmware update needs both earbuds connected.
        /// </summary>
        public FwUpdateTWSDisconnected()
        {
            InitializeComponent();
        }
    }
}
