using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// KeyboardCalibrationStep2.xaml の相互作用ロジック
    /// </summary>
    public partial class KeyboardCalibrationStep2 : UserControl
    {
        /// <summary>
        /// Keyboard calibration page measuring the pressed key position.
        /// </summary>
        public KeyboardCalibrationStep2()
        {
            InitializeComponent();
        }
    }
}
