using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// HRTFHyperLinkDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class HRTFHyperLinkDialog : UserControl
    {
    }
}
