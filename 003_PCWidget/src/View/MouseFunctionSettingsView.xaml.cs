/*
 * Code-behind for the mouse function settings view; its constructor only loads the XAML markup and
 * it declares no other members.
 */
using System.Windows;
using System.Windows.Controls;
using PCWidget.ViewModel;
using Clipboard = System.Windows.Clipboard;

namespace PCWidget.View;

/// <summary>
/// MouseFunctionSettingsView.xaml に対するインタラクション ロジック
/// </summary>
public partial class MouseFunctionSettingsView : UserControl
{
    public MouseFunctionSettingsView()
    {
        InitializeComponent();
    }
}
