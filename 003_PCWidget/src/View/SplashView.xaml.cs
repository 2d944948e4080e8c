using System.Windows;
using PCWidget.Model;

namespace PCWidget.View;

/// <summary>
/// SplashView.xaml に対するインタラクション ロジック
/// </summary>
public partial class SplashView : Window
{
    /// <summary>
    /// Creates the splash window from the XAML; showing and closing it is left to the caller.
    /// </summary>
    public SplashView()
    {
        InitializeComponent();
    }
}
