using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// AlreadyHasHRTFData.xaml の相互作用ロジック
    /// </summary>
    public partial class AlreadyHasHRTFData : UserControl
    {
    }
}
