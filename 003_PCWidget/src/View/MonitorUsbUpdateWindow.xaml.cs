using System.Windows;

namespace PCWidget.View
{
    /// <summary>
    /// MonitorUsbUpdateWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MonitorUsbUpdateWindow : Window
    {
        /// <summary>
        /// Window that hosts the monitor USB update wizard.
        /// </summary>
        public MonitorUsbUpdateWindow()
        {
            InitializeComponent();
        }
    }
}
