using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// MonitorUsbUpdateStep1.xaml の相互作用ロジック
    /// </summary>
    public partial class MonitorUsbUpdateStep1 : UserControl
    {
        /// <summary>
        /// Step 1 of the monitor USB update wizard.
        /// </summary>
        public MonitorUsbUpdateStep1()
        {
            InitializeComponent();
        }
    }
}
