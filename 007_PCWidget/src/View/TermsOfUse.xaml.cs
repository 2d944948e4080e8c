using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// TermsOfUse.xaml の相互作用ロジック
    /// </summary>
    public partial class TermsOfUse : UserControl
    {
    }
}
