using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// MonitorUsbUpdateStep2.xaml の相互作用ロジック
    /// </summary>
    public partial class MonitorUsbUpdateStep2 : UserControl
    {
        /// <summary>
        /// Step 2 of the monitor USB update wizard.
        /// </summary>
        public MonitorUsbUpdateStep2()
        {
            InitializeComponent();
        }
    }
}
