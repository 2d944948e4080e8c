using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// FirmwareUpdateNotCompletedView.xaml の相互作用ロジック
    /// </summary>
    public partial class FirmwareUpdateNotCompletedView : UserControl
    {
    }
}
