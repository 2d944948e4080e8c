using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// MouseDPIUserControl.xaml の相互作用ロジック
    /// </summary>
    public partial class MouseDPIUserControl : UserControl
    {
        /// <summary>
        /// Maximum of the DPI slider; the view model maps DPI values onto 0..SLIDER_MAXIMUM.
        /// </summary>
        public const int SLIDER_MAXIMUM = 1000;

        public MouseDPIUserControl()
        {
            InitializeComponent();
        }
    }
}
