/*
 * Exposes whether the left mouse button is held on an element as the attached IsPressed value, for
 * styles or bindings to read. Setting IsAttached to true subscribes mouse handlers: IsPressed is
 * set on button down and cleared on button up or when the pointer leaves. Setting IsAttached to
 * false removes those handlers.
 */
using System.Windows;
using System.Windows.Input;

namespace PCWidget.View
{
        /**
    * Class:  IsPressedBehavior
    * Description: Tracking the left mouse button pressed state behavior class.
    */
    public class IsPressedBehavior
    {
        /// <summary>
        /// Defaults to false. It is changed only by the mouse handlers below, once IsAttached has
        /// subscribed them.
        /// </summary>
        public static readonly DependencyProperty IsPressedProperty =
            DependencyProperty.RegisterAttached(
                "IsPressed", typeof(bool), typeof(IsPressedBehavior),
                new PropertyMetadata(false));

        public static bool GetIsPressed(DependencyObject d)
            => (bool)d.GetValue(IsPressedProperty);

        public static void SetIsPressed(DependencyObject d, bool value)
            => d.SetValue(IsPressedProperty, value);

        public static readonly DependencyProperty IsAttachedProperty =
            DependencyProperty.RegisterAttached(
                "IsAttached", typeof(bool), typeof(IsPressedBehavior),
                new PropertyMetadata(false, OnIsAttachedChanged));

        public static bool GetIsAttached(DependencyObject d)
            => (bool)d.GetValue(IsAttachedProperty);

        public static void SetIsAttached(DependencyObject d, bool value)
            => d.SetValue(IsAttachedProperty, value);

        public static void OnIsAttachedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not FrameworkElement element)
                return;

            // The change callback fires only when the value actually changes, so repeated true
            // assignments do not add duplicate handlers.
            if ((bool)e.NewValue)
            {
                element.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
                element.PreviewMouseLeftButtonUp += OnPreviewMouseLeftButtonUp;
                element.MouseLeave += OnMouseLeave;
            }
            else
            {
                element.PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;
                element.PreviewMouseLeftButtonUp -= OnPreviewMouseLeftButtonUp;
                element.MouseLeave -= OnMouseLeave;
            }
        }

        /// <summary>
        /// Preview events tunnel down before child elements handle the click, so a press on a child
        /// control still counts.
        /// </summary>
        private static void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
            => (sender as DependencyObject)?.SetValue(IsPressedProperty, true);

        private static void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
            => (sender as DependencyObject)?.SetValue(IsPressedProperty, false);

        /// <summary>
        /// Leaving the element counts as a release, so dragging off and letting go elsewhere does
        /// not leave IsPressed stuck at true.
        /// </summary>
        private static void OnMouseLeave(object sender, MouseEventArgs e)
            => (sender as DependencyObject)?.SetValue(IsPressedProperty, false);
    }
}
