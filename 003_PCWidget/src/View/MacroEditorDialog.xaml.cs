using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// MacroEditorDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class MacroEditorDialog : UserControl
    {
        public MacroEditorDialog()
        {
            InitializeComponent();
        }
    }
}
