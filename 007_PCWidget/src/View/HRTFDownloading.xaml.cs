using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// HRTFDownloading.xaml の相互作用ロジック
    /// </summary>
    public partial class HRTFDownloading : UserControl
    {
    }
}
