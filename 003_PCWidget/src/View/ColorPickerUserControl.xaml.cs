/*
 * Code-behind for a color picker control whose constructor only loads the XAML markup; the class
 * adds no members of its own.
 */
using System.Windows.Controls;
using PCWidget.Utility;
using Point = System.Windows.Point;
using UserControl = System.Windows.Controls.UserControl;

namespace PCWidget.View
{
    /// <summary>
    /// ColorPickerUserControl.xaml の相互作用ロジック
    /// </summary>
    public partial class ColorPickerUserControl : UserControl
    {
        public ColorPickerUserControl()
        {
            InitializeComponent();
        }
    }
}
