/*
 * An attached bool property that, when true on a TextBox, selects all of its text as the box gains
 * focus. Changing the property rewires two handlers: the focus handler selects everything, and a
 * mouse-down preview handler focuses an unfocused box itself and marks the click handled, so the
 * TextBox's own mouse-down handling does not run after the selection is made.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PCWidget.View;

public class AllCharacterSelectTextBoxBehavior
{
    public static readonly DependencyProperty IsSelectAllOnGotFocusProperty =
        DependencyProperty.RegisterAttached(
            "IsSelectAllOnGotFocus",
            typeof(bool),
            typeof(AllCharacterSelectTextBoxBehavior),
            new PropertyMetadata(false, OnPropertyChanged));

    public static bool GetIsSelectAllOnGotFocus(DependencyObject obj)
    {
        return (bool)obj.GetValue(IsSelectAllOnGotFocusProperty);
    }

    public static void SetIsSelectAllOnGotFocus(DependencyObject obj, bool value)
    {
        obj.SetValue(IsSelectAllOnGotFocusProperty, value);
    }

    private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is TextBox textBox && e.NewValue is bool isEnabled)
        {
            // Both handlers are removed first, so setting true again does not subscribe twice and
            // setting false leaves the box with none.
            textBox.GotFocus -= OnTextBoxGotFocus;
            textBox.PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;

            if (isEnabled)
            {
                textBox.GotFocus += OnTextBoxGotFocus;
                textBox.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
            }
        }
    }

    private static void OnTextBoxGotFocus(object sender, RoutedEventArgs e)
    {
        if (sender is TextBox textBox && GetIsSelectAllOnGotFocus(textBox))
        {
            textBox.SelectAll();
        }
    }

    private static void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        if (sender is TextBox textBox && !textBox.IsFocused)
        {
            textBox.Focus();
            // Clicks on a box that already has focus pass through, so a second click can still
            // place the caret normally.
            e.Handled = true;
        }
    }
}
