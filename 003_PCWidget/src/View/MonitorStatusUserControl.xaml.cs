using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// MonitorStatusUserControl.xaml の相互作用ロジック
    /// </summary>
    public partial class MonitorStatusUserControl : UserControl
    {
        /// <summary>
        /// Status area of the monitor device tab.
        /// </summary>
        public MonitorStatusUserControl()
        {
            InitializeComponent();
        }
    }
}
