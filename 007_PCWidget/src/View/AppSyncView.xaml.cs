using PCWidget.Common;
using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// Interaction logic for AppSyncView.xaml
    /// </summary>
    public partial class AppSyncView : UserControl
    {
    }
}
