/*
 * Code-behind for a user control with no logic of its own; the constructor only builds the
 * XAML-defined content.
 */
using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// FirmwareUpdateNotCompletedView.xaml の相互作用ロジック
    /// </summary>
    public partial class FirmwareUpdateNotCompletedView : UserControl
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FirmwareUpdateNotCompletedView()
        {
            InitializeComponent();
        }
    }
}
