/*
 * Code-behind for a window whose constructor only loads its XAML-defined layout and content.
 */
using System.Windows;
using System.Windows.Controls;

namespace PCWidget.View
{
    public partial class AssignDialogWindow : Window
    {
        public AssignDialogWindow()
        {
            InitializeComponent();
        }
    }
}
