/*
 * Keeps two values for a slider: the live Value that follows the thumb or keys, and FinalValue, a
 * two-way-bound property updated only once an edit is finished. Mouse-up and key-up handlers queue
 * work on the dispatcher at Input priority, then copy Value into FinalValue when they differ by at
 * least a tenth of TickFrequency. A mouse-up that changed nothing runs
 * NotValueChangedOnMouseUpCommand instead. Changes to FinalValue from the binding flow back into
 * Value, and _isValidKeyPushed, set on key-down, decides whether a key-up may commit.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using PCWidget.Communication;
using PCWidget.Utility;

namespace PCWidget.View
{
    public class LazyValueBindingSlider : CustomSlider
    {
        public static readonly DependencyProperty FinalValueProperty =
            DependencyProperty.Register(
                nameof(FinalValue),
                typeof(double),
                typeof(LazyValueBindingSlider),
                new FrameworkPropertyMetadata(
                    0.0,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    OnFinalValueChanged
                )
            );

        public static readonly DependencyProperty NotValueChangedOnMouseUpCommandProperty =
            DependencyProperty.Register(
                nameof(NotValueChangedOnMouseUpCommand),
                typeof(RelayCommand),
                typeof(LazyValueBindingSlider)
            );

        public double FinalValue
        {
            get => (double)GetValue(FinalValueProperty);
            set => SetValue(FinalValueProperty, value);
        }

        public RelayCommand NotValueChangedOnMouseUpCommand
        {
            get => (RelayCommand)GetValue(NotValueChangedOnMouseUpCommandProperty);
            set => SetValue(NotValueChangedOnMouseUpCommandProperty, value);
        }

        protected virtual object NotValueChangedOnMouseUpCommandArg => null;

        /// <summary>
        /// An edit counts as finished only when the left button is up and no key that moves this
        /// slider is still held; subclasses can add keys through
        /// IsSliderValueChangingWithNotArrowKeyDown.
        /// </summary>
        protected bool IsFinishEditValue => Mouse.LeftButton == MouseButtonState.Released && !IsSliderValueChangingKeyDown && !IsSliderValueChangingWithNotArrowKeyDown();
        protected bool IsSliderValueChangingKeyDown => IsVertical() ? IsUpDownKeyDown : IsLeftRightKeyDown;
        private bool IsUpDownKeyDown => Keyboard.IsKeyDown(Key.Up) || Keyboard.IsKeyDown(Key.Down) || Keyboard.IsKeyDown(Key.PageUp) || Keyboard.IsKeyDown(Key.PageDown);
        private bool IsLeftRightKeyDown => Keyboard.IsKeyDown(Key.Left) || Keyboard.IsKeyDown(Key.Right) || Keyboard.IsKeyDown(Key.PageUp) || Keyboard.IsKeyDown(Key.PageDown);
        /// <summary>
        /// Values closer than this count as equal: TickFrequency 1 gives 0.1, so 5.04 and 5.0
        /// match; with TickFrequency 0 the epsilon is 0 and no two values match.
        /// </summary>
        protected double TickEpsilon => TickFrequency / 10.0;

        protected virtual bool IsSliderValueChangingWithNotArrowKeyDown() => false;

        private static void OnFinalValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is LazyValueBindingSlider self)
            {
                self.OnFinalValueChanged(e);
            }
        }

        protected virtual void OnFinalValueChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is double newValue)
            {
                var value = Value;
                if (!AreAlmostEqual(value, newValue))
                {
                    // SetCurrentValue leaves any binding on Value in place, unlike assigning Value
                    // directly.
                    SetCurrentValue(ValueProperty, newValue);
                }
            }
        }

        protected virtual bool IsVertical()
        {
            return Orientation == Orientation.Vertical;
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);

            // Queued behind the current event handling, so Value is read after the click or drag
            // has been applied.
            Application.Current.Dispatcher.InvokeAsync(() =>
            {
                var value = Value;
                if (!AreAlmostEqual(value, FinalValue))
                {
                    SetCurrentValue(FinalValueProperty, value);
                }
                else if (NotValueChangedOnMouseUpCommand?.CanExecute(NotValueChangedOnMouseUpCommandArg) ?? false)
                {
                    NotValueChangedOnMouseUpCommand.Execute(NotValueChangedOnMouseUpCommandArg);
                }
            }, System.Windows.Threading.DispatcherPriority.Input);
        }

        private bool _isValidKeyPushed = false;
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            // PageUp and PageDown count for both orientations; an arrow key across the slider's
            // axis, such as Up on a horizontal slider, is marked handled so later key handling
            // skips it, and no commit follows its key-up.
            if (IsSliderValueChangingKeyDown)
            {
                _isValidKeyPushed = true;
            }
            else if (IsUpDownKeyDown || IsLeftRightKeyDown)
            {
                _isValidKeyPushed = false;
                e.Handled = true;
            }
            else
            {
                _isValidKeyPushed = false;
            }
        }

        protected override void OnPreviewKeyUp(KeyEventArgs e)
        {
            base.OnPreviewKeyUp(e);
            // Commits only if the last key-down was an axis key and nothing is still held, e.g.
            // releasing Left while Right is down keeps FinalValue unchanged until Right is
            // released too.
            Application.Current.Dispatcher.InvokeAsync(() =>
            {
                if (_isValidKeyPushed)
                {
                    var value = Value;
                    if (!AreAlmostEqual(value, FinalValue) && IsFinishEditValue)
                    {
                        SetCurrentValue(FinalValueProperty, value);
                    }
                }
            }, System.Windows.Threading.DispatcherPriority.Input);
        }

        protected bool AreAlmostEqual(double x, double y, double? epsilon = null)
        {
            return Math.Abs(x - y) < (epsilon ?? TickEpsilon);
        }
    }
}
