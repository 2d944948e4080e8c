/*
 * Code-behind for a mouse error message view; its constructor only loads the XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace PCWidget.View;

/// <summary>
/// MouseErrorMesssageView.xaml に対するインタラクション ロジック
/// </summary>
public partial class MouseErrorMesssageView : UserControl
{
    public MouseErrorMesssageView()
    {
        InitializeComponent();
    }
}
