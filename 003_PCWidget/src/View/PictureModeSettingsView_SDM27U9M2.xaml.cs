/*
 * Code-behind for this picture mode settings view; its constructor only loads the XAML markup,
 * with no other members.
 */
using System.Windows;
using System.Windows.Controls;

namespace PCWidget.View;

/// <summary>
/// PictureModeSettingsView_SDM27U9M2.xaml に対するインタラクション ロジック
/// </summary>
public partial class PictureModeSettingsView_SDM27U9M2 : UserControl
{
    public PictureModeSettingsView_SDM27U9M2()
    {
        InitializeComponent();
    }
}
