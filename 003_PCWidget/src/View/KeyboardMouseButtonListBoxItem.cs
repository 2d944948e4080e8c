/*
 * List item that runs OnMouseUpCommand on left-button release when the command can execute, or at
 * once on press when it cannot. The command's CanExecute, given the mouse event, therefore decides
 * the timing. A right-button press is stopped after the item asks its parent list to refresh
 * focus, and Back and Escape are marked handled.
 */
using PCWidget.Utility;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PCWidget.View
{
    public class KeyboardMouseButtonListBoxItem : ListBoxItem
    {
        public RelayCommand OnMouseUpCommand
        {
            get { return (RelayCommand)GetValue(OnMouseUpCommandProperty); }
            set { SetValue(OnMouseUpCommandProperty, value); }
        }

        public static readonly DependencyProperty OnMouseUpCommandProperty = DependencyProperty.Register(nameof(OnMouseUpCommand), typeof(RelayCommand), typeof(KeyboardMouseButtonListBoxItem), new FrameworkPropertyMetadata(null));

        protected override void OnPreviewMouseRightButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseRightButtonDown(e);

            // Uses the nearest ancestor ListBox, and refreshes focus only if that ancestor is a
            // KeyboardMouseButtonListBox.
            if (FindFrameworkElement.GetVisualTreeParent(this, typeof(ListBox)) is KeyboardMouseButtonListBox listBox)
            {
                listBox.UpdateFocusItem();
            }

            e.Handled = true;
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);

            switch (e.Key)
            {
                case Key.Back:
                case Key.Escape:
                    e.Handled = true;
                    break;
            }
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);

            // A null command compares as neither false nor true, so without a command both
            // left-button overrides do only the base handling.
            if (OnMouseUpCommand?.CanExecute(e) == false)
            {
                e.Handled = true;
                OnMouseUpCommand.Execute(e);
            }
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);

            if (OnMouseUpCommand?.CanExecute(e) == true)
            {
                OnMouseUpCommand.Execute(e);
            }
        }
    }
}
