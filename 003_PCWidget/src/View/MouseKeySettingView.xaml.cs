/*
 * Code-behind whose constructor only loads the XAML for the mouse key setting view.
 */
using System.Windows;
using System.Windows.Controls;

namespace PCWidget.View;

/// <summary>
/// MouseKeySettingView.xaml に対するインタラクション ロジック
/// </summary>
public partial class MouseKeySettingView : UserControl
{
    public MouseKeySettingView()
    {
        InitializeComponent();
    }
}
