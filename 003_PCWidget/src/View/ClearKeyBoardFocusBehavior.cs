/*
 * Clears keyboard focus whenever the mouse is pressed anywhere in the window that holds a Control
 * or Hyperlink. The two Behavior classes differ only in target type and both delegate to a
 * ClearKeyBoardFocusActions instance they own. Attaching hooks Loaded; on load the actions find
 * the ancestor Window, through the visual tree for a FrameworkElement or a content-element lookup
 * for a FrameworkContentElement, then hook Unloaded and the window's MouseDown. Detaching unhooks
 * Loaded and the window handler and forgets the element.
 */
using Microsoft.Xaml.Behaviors;
using PCWidget.Utility;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace PCWidget.View;

public class ClearKeyBoardFocusBehavior : Behavior<Control>
{
    /// <summary>
    /// Each behavior owns its own actions object, so the stored window and element belong to a
    /// single attached target.
    /// </summary>
    private ClearKeyBoardFocusActions actions;

    public ClearKeyBoardFocusBehavior() : base()
    {
        actions = new();
    }

    protected override void OnAttached()
    {
        base.OnAttached();

        actions.Attached(AssociatedObject);
    }

    protected override void OnDetaching()
    {
        actions.Detaching();

        base.OnDetaching();

    }
}

public class ClearKeyBoardFocusHyperLinkBehavior : Behavior<Hyperlink>
{
    private ClearKeyBoardFocusActions actions;

    public ClearKeyBoardFocusHyperLinkBehavior() : base()
    {
        actions = new();
    }

    protected override void OnAttached()
    {
        base.OnAttached();

        actions.Attached(AssociatedObject);
    }

    protected override void OnDetaching()
    {
        actions.Detaching();

        base.OnDetaching();

    }
}

public class ClearKeyBoardFocusActions
{
    private Window window;

    /// <summary>
    /// Kept so Detaching and Unloaded can tell whether to unhook from the FrameworkElement or the
    /// FrameworkContentElement form of the target.
    /// </summary>
    private DependencyObject dependencyObject;

    public void Attached(DependencyObject dObject)
    {
        dependencyObject = dObject;

        if (dependencyObject is FrameworkElement element)
        {
            element.Loaded += Loaded;
        }
        else if (dependencyObject is FrameworkContentElement contentElement)
        {
            contentElement.Loaded += Loaded;
        }
    }

    public void Detaching()
    {
        if (dependencyObject is FrameworkElement element)
        {
            element.Loaded -= Loaded;
        }
        else if (dependencyObject is FrameworkContentElement contentElement)
        {
            contentElement.Loaded -= Loaded;
        }

        if (window != null)
        {
            window.MouseDown -= Window_MouseDown;
        }

        dependencyObject = null;
    }

    private void Loaded(object sender, RoutedEventArgs e)
    {
        // The window is looked up on load and kept until Unloaded clears the stored reference.
        if (window == null)
        {
            if (dependencyObject is FrameworkElement element)
            {
                window = FindFrameworkElement.GetVisualTreeParentObject(element, typeof(Window)) as Window;
                element.Unloaded += Unloaded;
            }
            else if (dependencyObject is FrameworkContentElement contentElement)
            {
                window = FindFrameworkElement.GetParentForContentElement(contentElement, typeof(Window)) as Window;
                contentElement.Unloaded += Unloaded;
            }

            // If no Window ancestor is found, Unloaded is already hooked but MouseDown is not, and
            // window stays null, so the next Loaded searches again.
            if (window == null)
            {
                return;
            }

            window.MouseDown += Window_MouseDown;
        }
    }

    /// <summary>
    /// Unloaded drops the window handler and clears the window field, so a reload runs the setup
    /// block and rehooks MouseDown.
    /// </summary>
    private void Unloaded(object sender, RoutedEventArgs e)
    {
        if (window != null)
        {
            window.MouseDown -= Window_MouseDown;
            window = null;
        }

        if (dependencyObject is FrameworkElement element)
        {
            element.Unloaded -= Unloaded;
        }
        else if (dependencyObject is FrameworkContentElement contentElement)
        {
            contentElement.Unloaded -= Unloaded;
        }
    }


    private void Window_MouseDown(object sender, MouseButtonEventArgs e)
    {
        // ClearFocus leaves no element with keyboard focus, so a click on the window background
        // takes focus away from, for example, a TextBox being edited; the check skips the call
        // when nothing holds focus.
        if (Keyboard.FocusedElement != null)
        {
            Keyboard.ClearFocus();
        }
    }
}
