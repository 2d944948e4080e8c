using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// MonitorUsbUpdateWizard.xaml の相互作用ロジック
    /// </summary>
    public partial class MonitorUsbUpdateWizard : UserControl
    {
        /// <summary>
        /// Page host of the monitor USB update wizard steps.
        /// </summary>
        public MonitorUsbUpdateWizard()
        {
            InitializeComponent();
        }
    }
}
