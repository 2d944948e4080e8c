using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;

namespace PCWidget.View
{
    /**
    * Class:  CustomTabOrderHyperLinkBehavior
    * Description: Hyperlink user control's tab order customize behavior class.
    */
    public class CustomTabOrderHyperLinkBehavior : Behavior<Hyperlink>
    {
        /// <summary>
        /// Called after Behavior.Attach has been called.
        /// Override this method to hook up functionality in AssociatedObject.
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.PreviewKeyDown += AssociatedObject_PreviewKeyDown;
            return;
        }

        /// <summary>
        /// Called before Behavior.Detach occurs.
        /// Override this method to hook up functionality in AssociatedObject.
        /// </summary>
        protected override void OnDetaching()
        {
            // Unhooked before base.OnDetaching so AssociatedObject is still set when the handler
            // is removed.
            this.AssociatedObject.PreviewKeyDown -= AssociatedObject_PreviewKeyDown;
            base.OnDetaching();
            return;
        }

        /// <summary>
        /// the element's previewkeydown event handler.
        /// if the key is an arrow key, then set the handled is true
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event arguments</param>
        private void AssociatedObject_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var key = e.Key;
            // Left, Up, Right or Down
            if (key == Key.Left || key == Key.Up || key == Key.Right || key == Key.Down)
            {
                // Marking arrow keys handled at the preview stage stops them reaching the
                // hyperlink and its containers, so arrows never move focus away from the link; Tab
                // and all other keys still pass through.
                e.Handled = true;
            }

            return;
        }
    }
}
