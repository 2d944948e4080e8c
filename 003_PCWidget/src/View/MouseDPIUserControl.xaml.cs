using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// MouseDPIUserControl.xaml の相互作用ロジック
    /// </summary>
    public partial class MouseDPIUserControl : UserControl
    {
        /// <summary>
        /// Maximum of the DPI slider; the view model maps DPI values onto 0..SLIDER_MAXIMUM. Its one-decimal slider values
        /// map back to the same DPI only while a 50 DPI step of the second half (568 steps) is wider than 0.1.
        /// </summary>
        public const int SLIDER_MAXIMUM = 1200;

        public MouseDPIUserControl()
        {
            InitializeComponent();
        }
    }
}
