/*
 * Attaches to a TextBlock and sets its top margin again on every size change. A caption laid out
 * on one line gets a top margin that depends on its current height. Any other line count gets
 * DefaultMarginTop. Detaching unhooks the handler.
 */
using Microsoft.Xaml.Behaviors;
using PCWidget.Utility;
using System.Windows;
using System.Windows.Controls;

namespace PCWidget.View
{
    public class ActuationCaptionTextBlockBehavior : Behavior<TextBlock>
    {
        /// <summary>
        /// Top margin used for captions that do not fit on one line.
        /// </summary>
        private static readonly double DefaultMarginTop;

        protected override void OnAttached()
        {
            base.OnAttached();
            if (AssociatedObject != null)
            {
                AssociatedObject.SizeChanged += OnSizeChanged;
            }
        }

        /// <summary>
        /// Unhooks the handler so a detached behavior no longer changes the margin.
        /// </summary>
        protected override void OnDetaching()
        {
            base.OnDetaching();
            if (AssociatedObject != null)
            {
                AssociatedObject.SizeChanged -= OnSizeChanged;
            }
        }

        /// <summary>
        /// Example: a one-line caption 20 units high gets a top margin of 5.
        /// </summary>
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (AssociatedObject.LineCount() == 1)
            {
                // A single-line caption is pushed down by a quarter of its height
                double top = AssociatedObject.ActualHeight / 4;
                AssociatedObject.Margin = new Thickness(0, top, 0, 0);
            }
            else
            {
                AssociatedObject.Margin = new Thickness(0, DefaultMarginTop, 0, 0);
            }
        }
    }
}
