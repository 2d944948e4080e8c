/*
 * Loads the XAML, then sets a new SettingViewModel as DataContext, so each view instance binds to
 * its own fresh view model.
 */
using System.Windows;
using System.Windows.Controls;
using PCWidget.ViewModel;

namespace PCWidget.View;

/// <summary>
/// SettingView.xaml に対するインタラクション ロジック
/// </summary>
public partial class SettingView : UserControl
{
    public SettingView()
    {
        InitializeComponent();
        DataContext = new SettingViewModel();
    }
}
