using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// MonitorUsbUpdateStep5.xaml の相互作用ロジック
    /// </summary>
    public partial class MonitorUsbUpdateStep5 : UserControl
    {
        /// <summary>
        /// Step 5 of the monitor USB update wizard.
        /// </summary>
        public MonitorUsbUpdateStep5()
        {
            InitializeComponent();
        }
    }
}
