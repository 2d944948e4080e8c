using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// KeyboardCalibrationStep1.xaml の相互作用ロジック
    /// </summary>
    public partial class KeyboardCalibrationStep1 : UserControl
    {
        /// <summary>
        /// Keyboard calibration page measuring the released key position.
        /// </summary>
        public KeyboardCalibrationStep1()
        {
            InitializeComponent();
        }
    }
}
