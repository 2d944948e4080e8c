using System.Windows;
using System.Windows.Input;

namespace PCWidget.View;

/// <summary>
/// Runs Command once the element has been loaded (the view models' "...Loaded" commands).
/// </summary>
public static class LoadedCommandBehavior
{
    public static readonly DependencyProperty CommandProperty =
        DependencyProperty.RegisterAttached("Command", typeof(ICommand), typeof(LoadedCommandBehavior), new PropertyMetadata(null, OnCommandChanged));

    public static ICommand GetCommand(DependencyObject target)
    {
        return (ICommand)target.GetValue(CommandProperty);
    }

    public static void SetCommand(DependencyObject target, ICommand value)
    {
        target.SetValue(CommandProperty, value);
    }

    private static void OnCommandChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        if (sender is FrameworkElement element && e.OldValue == null)
        {
            element.Loaded += Element_Loaded;
        }
    }

    private static void Element_Loaded(object sender, RoutedEventArgs e)
    {
        var element = (FrameworkElement)sender;
        element.Loaded -= Element_Loaded;
        var command = GetCommand(element);
        if (command != null && command.CanExecute(null))
        {
            command.Execute(null);
        }
    }
}
