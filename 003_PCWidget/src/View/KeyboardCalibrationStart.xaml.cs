using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// KeyboardCalibrationStart.xaml の相互作用ロジック
    /// </summary>
    public partial class KeyboardCalibrationStart : UserControl
    {
        /// <summary>
        /// First page of the keyboard calibration dialog.
        /// </summary>
        public KeyboardCalibrationStart()
        {
            InitializeComponent();
        }
    }
}
