using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// MonitorUsbUpdateStep4.xaml の相互作用ロジック
    /// </summary>
    public partial class MonitorUsbUpdateStep4 : UserControl
    {
        /// <summary>
        /// Step 4 of the monitor USB update wizard.
        /// </summary>
        public MonitorUsbUpdateStep4()
        {
            InitializeComponent();
        }
    }
}
