using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// CompletedHRTF.xaml の相互作用ロジック
    /// </summary>
    public partial class CompletedHRTF : UserControl
    {
    }
}
