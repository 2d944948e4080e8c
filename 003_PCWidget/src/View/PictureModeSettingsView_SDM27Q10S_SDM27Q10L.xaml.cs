/*
 * Code-behind for this picture mode settings view; its constructor only loads the XAML markup and
 * it adds nothing else.
 */
using System.Windows;
using System.Windows.Controls;

namespace PCWidget.View;

/// <summary>
/// PictureModeSettingsView_SDM27Q10S_SDM27Q10L.xaml に対するインタラクション ロジック
/// </summary>
public partial class PictureModeSettingsView_SDM27Q10S_SDM27Q10L : UserControl
{
    public PictureModeSettingsView_SDM27Q10S_SDM27Q10L()
    {
        InitializeComponent();
    }
}
