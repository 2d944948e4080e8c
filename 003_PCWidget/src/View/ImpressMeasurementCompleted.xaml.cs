using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// ImpressMeasurementCompleted.xaml の相互作用ロジック
    /// </summary>
    public partial class ImpressMeasurementCompleted : UserControl
    {
        /// <summary>
        /// Dialog page shown when the measurement has ended.
        /// </summary>
        public ImpressMeasurementCompleted()
        {
            InitializeComponent();
        }
    }
}
