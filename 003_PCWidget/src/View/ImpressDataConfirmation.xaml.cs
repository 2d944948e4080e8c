using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// ImpressDataConfirmation.xaml の相互作用ロジック
    /// </summary>
    public partial class ImpressDataConfirmation : UserControl
    {
        /// <summary>
        /// Dialog page confirming the measured data.
        /// </summary>
        public ImpressDataConfirmation()
        {
            InitializeComponent();
        }
    }
}
