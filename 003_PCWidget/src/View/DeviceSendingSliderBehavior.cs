/*
 * Relays a Slider's user input to view-model commands through three attached ICommand properties.
 * Setting any of them on a Slider hooks its Loaded event. On load, handlers are wired to the
 * template's PART_Track, its Thumb and the Slider itself, but only for the commands that are
 * non-null at that moment. Thumb drag start and each drag step send the live value to
 * SliderValueChangedCommand. A mouse release on the track, or a qualifying key release, sends the
 * final value to TrackUpdatedCommand. A qualifying key press is forwarded to UIUpdatingCommand
 * before the Slider acts on it.
 */
using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace PCWidget.View
{
    /**
    * Class:  DeviceSendingSliderBehavior
    * Description: Device Sending Slider Attached Behavior class.
    */
    public class DeviceSendingSliderBehavior : Behavior<Slider>
    {
        /// <summary>
        /// Command run when the user finishes a change. After a mouse release on the track it
        /// receives an object array of the mouse event args and the Slider value; after a key
        /// release it receives the bare value.
        /// </summary>
        public static readonly DependencyProperty TrackUpdatedCommandProperty =
            DependencyProperty.RegisterAttached(
                "TrackUpdatedCommand", typeof(ICommand), typeof(DeviceSendingSliderBehavior),
                new PropertyMetadata(null, OnDependencyPropertyChanged));

        public static void SetTrackUpdatedCommand(DependencyObject obj, ICommand? value)
            => obj.SetValue(TrackUpdatedCommandProperty, value);

        public static ICommand? GetTrackUpdatedCommand(DependencyObject obj)
            => (ICommand?)obj.GetValue(TrackUpdatedCommandProperty);

        private static void OnTrackPreviewMouseLeftButtonUp(object? sender, MouseButtonEventArgs e)
        {
            var track = sender as Track;

            // The Track lives inside the Slider's control template, so its TemplatedParent is the
            // Slider that owns the command; any other sender is ignored.
            if (track?.TemplatedParent is not Slider slider)
                return;

            // Marking the release handled stops later handlers on the route from also acting on
            // this button-up.
            e.Handled = true;

            var cmd = GetTrackUpdatedCommand(slider);

            if (cmd != null && cmd.CanExecute(null))
                cmd.Execute(new object?[] { e, slider.Value });
        }

        private static void OnSliderKeyUp(object? sender, KeyEventArgs e)
        {
            // Only keys that actually move the Slider in its orientation are reported; IsValidKey
            // decides which.
            if (sender is not Slider slider || !IsValidKey(slider.Orientation, e.Key))
                return;

            e.Handled = true;

            var cmd = GetTrackUpdatedCommand(slider);

            if (cmd != null && cmd.CanExecute(null))
                cmd.Execute(slider.Value);
        }

        /// <summary>
        /// Command fed continuously while the thumb is dragged, with the current Slider value as
        /// its parameter.
        /// </summary>
        public static readonly DependencyProperty SliderValueChangedCommandProperty =
            DependencyProperty.RegisterAttached(
                "SliderValueChangedCommand", typeof(ICommand), typeof(DeviceSendingSliderBehavior),
                new PropertyMetadata(null, OnDependencyPropertyChanged));

        public static void SetSliderValueChangedCommand(DependencyObject obj, ICommand? value)
            => obj.SetValue(SliderValueChangedCommandProperty, value);

        public static ICommand? GetSliderValueChangedCommand(DependencyObject obj)
            => (ICommand?)obj.GetValue(SliderValueChangedCommandProperty);

        private static void OnThumbDragDelta(object? sender, RoutedEventArgs e)
        {
            if (sender is not Thumb thumb)
                return;

            // The Thumb sits in the template's visual tree, so the owning Slider is found by
            // walking up visual parents.
            var slider = FindParent<Slider>(thumb);

            if (slider == null)
                return;

            var cmd = GetSliderValueChangedCommand(slider);

            if (cmd != null && cmd.CanExecute(e))
                cmd.Execute(slider.Value);
        }

        private static void OnDependencyPropertyChanged(DependencyObject? d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Slider slider)
            {
                // Removing before adding keeps a single subscription when more than one of the
                // attached commands is set, or when a command is replaced.
                slider.Loaded -= OnSliderLoaded;
                slider.Loaded += OnSliderLoaded;
            }
        }

        private static void OnSliderLoaded(object? sender, RoutedEventArgs e)
        {
            // Template.FindName needs the template to be applied, which is why the wiring waits
            // for Loaded.
            if (sender is Slider slider && slider.Template.FindName("PART_Track", slider) is Track track)
            {
                var dragCmd = GetSliderValueChangedCommand(slider);
                if (dragCmd != null)
                {
                    if (track.Thumb is Thumb thumb)
                    {
                        // The same handler serves both drag start and each drag step, so the first
                        // touch of the thumb reports a value too.
                        thumb.DragStarted -= OnThumbDragDelta;
                        thumb.DragStarted += OnThumbDragDelta;

                        thumb.DragDelta -= OnThumbDragDelta;
                        thumb.DragDelta += OnThumbDragDelta;
                    }
                }

                var trackUpdatingCmd = GetTrackUpdatedCommand(slider);
                if (trackUpdatingCmd != null)
                {
                    slider.KeyUp -= OnSliderKeyUp;
                    slider.KeyUp += OnSliderKeyUp;

                    track.PreviewMouseLeftButtonUp -= OnTrackPreviewMouseLeftButtonUp;
                    track.PreviewMouseLeftButtonUp += OnTrackPreviewMouseLeftButtonUp;
                }

                var uiCmd = GetUIUpdatingCommand(slider);
                if (uiCmd != null)
                {
                    // PreviewKeyDown runs before the Slider's own key handling and is left
                    // unhandled. The command therefore sees the key before the value changes, and
                    // the Slider still moves afterwards.
                    slider.PreviewKeyDown -= OnSliderKeyDown;
                    slider.PreviewKeyDown += OnSliderKeyDown;
                }
            }
        }

        public static readonly DependencyProperty UIUpdatingCommandProperty =
            DependencyProperty.RegisterAttached(
                "UIUpdatingCommand", typeof(ICommand), typeof(DeviceSendingSliderBehavior),
                new PropertyMetadata(null, OnDependencyPropertyChanged));

        public static void SetUIUpdatingCommand(DependencyObject obj, ICommand? value)
            => obj.SetValue(UIUpdatingCommandProperty, value);

        public static ICommand? GetUIUpdatingCommand(DependencyObject obj)
            => (ICommand?)obj.GetValue(UIUpdatingCommandProperty);

        private static void OnSliderKeyDown(object? sender, KeyEventArgs e)
        {
            if (sender is not Slider slider || !IsValidKey(slider.Orientation, e.Key))
                return;

            var cmd = GetUIUpdatingCommand(slider);

            if (cmd != null && cmd.CanExecute(null))
                cmd.Execute(e);
        }

        /// <summary>
        /// Example: on a horizontal Slider, Left and Right return true while Up and Down return
        /// false. PageUp, PageDown, Home and End return true in either orientation.
        /// </summary>
        private static bool IsValidKey(Orientation orientation, Key key)
        {
            if (key == Key.PageUp || key == Key.PageDown || key == Key.End || key == Key.Home)
                return true;
            else if ((key == Key.Left || key == Key.Right)
                && orientation == Orientation.Horizontal)
                return true;
            else if ((key == Key.Up || key == Key.Down)
                && orientation == Orientation.Vertical)
                return true;
            else
                return false;
        }
        
        /// <summary>
        /// Recurses up the visual tree and returns the nearest ancestor of type T, or null when the
        /// root is reached without a match. The child itself is never tested.
        /// </summary>
        private static T? FindParent<T>(DependencyObject child) where T : DependencyObject
        {
            DependencyObject? parentObject = VisualTreeHelper.GetParent(child);

            if (parentObject == null) return null;

            return parentObject is T parent ? parent : FindParent<T>(parentObject);
        }
    }
}
