/*
 * Code-behind for a user control whose constructor only loads its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// AssignDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class AssignDialog : UserControl
    {
        public AssignDialog()
        {
            InitializeComponent();
        }
    }
}
