/*
 * Code-behind whose constructor only loads the control's XAML-defined layout through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// UpdateNoteBeforeUserControl.xaml の相互作用ロジック
    /// </summary>
    public partial class UpdateNoteBeforeUserControl : UserControl
    {
        public UpdateNoteBeforeUserControl()
        {
            InitializeComponent();
        }
    }
}
