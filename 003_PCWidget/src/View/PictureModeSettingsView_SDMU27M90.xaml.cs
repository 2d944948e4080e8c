/*
 * Code-behind for this picture mode settings view; its constructor only loads the XAML markup,
 * with no other members.
 */
using System.Windows;
using System.Windows.Controls;

namespace PCWidget.View;

/// <summary>
/// PictureModeSettingsView_SDMU27M90.xaml に対するインタラクション ロジック
/// </summary>
public partial class PictureModeSettingsView_SDMU27M90 : UserControl
{
    public PictureModeSettingsView_SDMU27M90()
    {
        InitializeComponent();
    }
}
