/*
 * Attached Close and Result properties let a binding close a window: when Close changes to true,
 * the element's window, either the element itself or the Window containing it, receives
 * DialogResult from Result and is closed. Result is read only at that moment, so it must be set
 * before Close turns true.
 */
using System.Windows;

namespace PCWidget.View;

public sealed class CloseDialogBehavior
{
    public static readonly DependencyProperty ResultProperty =
        DependencyProperty.RegisterAttached("Result", typeof(bool?), typeof(CloseDialogBehavior));

    public static readonly DependencyProperty CloseProperty =
        DependencyProperty.RegisterAttached("Close", typeof(bool), typeof(CloseDialogBehavior), new PropertyMetadata(false, OnCloseChanged));

    public static bool? GetResult(DependencyObject target)
    {
        return (bool?)target.GetValue(ResultProperty);
    }

    public static void SetResult(DependencyObject target, bool? value)
    {
        target.SetValue(ResultProperty, value);
    }

    public static bool GetClose(DependencyObject target)
    {
        return (bool)target.GetValue(CloseProperty);
    }

    public static void SetClose(DependencyObject target, bool value)
    {
        target.SetValue(CloseProperty, value);
    }

    private static void OnCloseChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        var window = sender as Window;
        if (window == null) {
            window = Window.GetWindow(sender);
        }
        // Closing happens only when Close is true, so resetting it to false does nothing; a hidden
        // or already closed window is skipped by the IsVisible check.
        if (GetClose(sender) && window != null && window.IsVisible) {
            window.DialogResult = GetResult(sender);
            window.Close();
        }
    }
}
