/*
 * Code-behind for a view whose constructor only loads its XAML content.
 */
using System.Windows;
using System.Windows.Controls;

namespace PCWidget.View
{
    public partial class WelcomeToTelveNorView : UserControl
    {
        public WelcomeToTelveNorView()
        {
            this.InitializeComponent();
        }
    }
}
