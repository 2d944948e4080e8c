/*
 * Code-behind for the sound quality settings view; its constructor only loads the XAML markup and
 * it declares no other members.
 */
using System.Windows;
using System.Windows.Controls;
using PCWidget.Model;
using PCWidget.Utility;

namespace PCWidget.View;

/// <summary>
/// SoundQualitySettingsView.xaml に対するインタラクション ロジック
/// </summary>
public partial class SoundQualitySettingsView : UserControl
{
    public SoundQualitySettingsView()
    {
        InitializeComponent();
    }
}
