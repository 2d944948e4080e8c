/*
 * Code-behind that only loads the AppSyncView XAML.
 */
using System.Windows.Controls;

namespace PCWidget.View
{
    public partial class AppSyncView : UserControl
    {
        public AppSyncView()
        {
            InitializeComponent();
        }
    }
}
