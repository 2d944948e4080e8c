/*
 * User control built from XAML; its constructor only calls InitializeComponent.
 */
using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// ImprovementDevelopment.xaml の相互作用ロジック
    /// </summary>
    public partial class ImprovementDevelopment : UserControl
    {
        public ImprovementDevelopment()
        {
            InitializeComponent();
        }
    }
}
