/*
 * Code-behind for a user control; the constructor only builds the content defined in its XAML.
 */
using PCWidget.Utility;
using System.Windows;
using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// DummyUserControl.xaml の相互作用ロジック
    /// </summary>
    public partial class DummyUserControl : UserControl
    {
        public DummyUserControl()
        {
            InitializeComponent();
        }
    }
}
