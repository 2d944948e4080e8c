using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// MonitorUsbUpdateStep3.xaml の相互作用ロジック
    /// </summary>
    public partial class MonitorUsbUpdateStep3 : UserControl
    {
        /// <summary>
        /// Step 3 of the monitor USB update wizard.
        /// </summary>
        public MonitorUsbUpdateStep3()
        {
            InitializeComponent();
        }
    }
}
