/*
 * A behaviors trigger that runs its actions when Enter is pressed in the element or the element
 * loses keyboard focus, passing the event args as the action parameter. Pressing Enter and then
 * moving focus away runs the actions twice.
 */
using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Input;

namespace PCWidget.Utility
{
    // UIElement内のユーザー操作でキーがダウンしたもしくはフォーカスがロストしたらイベントを発行する
    internal class FinishEditTextBoxEvent : TriggerBase<UIElement>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            // PreviewKeyDown tunnels, so Enter is seen here before any handler inside the element
            // can mark it handled.
            AssociatedObject.PreviewKeyDown += this.AssociatedObject_PreviewKeyDown;
            AssociatedObject.LostKeyboardFocus += this.AssociatedObject_LostKeyboardFocus;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.LostKeyboardFocus -= this.AssociatedObject_LostKeyboardFocus;
            AssociatedObject.PreviewKeyDown -= this.AssociatedObject_PreviewKeyDown;
            base.OnDetaching();
        }

        private void AssociatedObject_PreviewKeyDown(object sender, KeyEventArgs e)
        {
           if( e.Key == Key.Enter)
            {
                InvokeActions(e);
            }
        }

        private void AssociatedObject_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            InvokeActions(e);
        }
    }
}
