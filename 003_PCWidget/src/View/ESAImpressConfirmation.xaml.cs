/*
 * User control code-behind; the constructor loads the XAML markup and adds no other behavior.
 */
using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// ESAImpressConfirmation.xaml の相互作用ロジック
    /// </summary>
    public partial class ESAImpressConfirmation : UserControl
    {
        public ESAImpressConfirmation()
        {
            InitializeComponent();
        }
    }
}
