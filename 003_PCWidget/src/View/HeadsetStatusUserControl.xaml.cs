using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// HeadsetStatusUserControl.xaml の相互作用ロジック
    /// </summary>
    public partial class HeadsetStatusUserControl : UserControl
    {
        /// <summary>
        /// Status area of the headset device tab.
        /// </summary>
        public HeadsetStatusUserControl()
        {
            InitializeComponent();
        }
    }
}
