/*
 * Extends the syncable slider with bindable commands that step Value by SmallChange in either
 * direction, a command that copies whether Enter or Space is held into IsKeyDownCommand, and a
 * command that commits Value into FinalValue. The constructor installs all four commands.
 * OnValueChanged re-raises CanExecuteChanged on the two step commands so bound controls disable at
 * the bounds. FinalValue is written only when it is not almost equal to Value, and along three
 * paths: the stop command, a change of either flag while IsFinishEditValue holds, and any value
 * change that leaves Value within TickEpsilon of Minimum or Maximum.
 */
using PCWidget.Utility;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PCWidget.View
{
    class IncreaseDecreaseCommandSlider : SyncableSlider
    {
        public RelayCommand IncreaseCommand
        {
            get { return (RelayCommand)GetValue(IncreaseCommandProperty); }
            set { SetValue(IncreaseCommandProperty, value); }
        }

        public RelayCommand DecreaseCommand
        {
            get { return (RelayCommand)GetValue(DecreaseCommandProperty); }
            set { SetValue(DecreaseCommandProperty, value); }
        }

        /// <summary>
        /// Bound flag whose changes, like those of IsKeyDownCommand, run OnPropertyChanged and can
        /// commit FinalValue.
        /// </summary>
        public bool IsPresssedCommand
        {
            get { return (bool)GetValue(IsPresssedCommandProperty); }
            set { SetValue(IsPresssedCommandProperty, value); }
        }

        /// <summary>
        /// Set by the key command to whether Enter or Space is down; the base class reads it
        /// through IsSliderValueChangingWithNotArrowKeyDown.
        /// </summary>
        public bool IsKeyDownCommand
        {
            get { return (bool)GetValue(IsKeyDownCommandProperty); }
            set { SetValue(IsKeyDownCommandProperty, value); }
        }

        public RelayCommand KeyUpDownCommand
        {
            get { return (RelayCommand)GetValue(KeyUpDownCommandProperty); }
            set { SetValue(KeyUpDownCommandProperty, value); }
        }

        public RelayCommand StopValueChangeCommand
        {
            get { return (RelayCommand)GetValue(StopValueChangeCommandProperty); }
            set { SetValue(StopValueChangeCommandProperty, value); }
        }

        public static readonly DependencyProperty IncreaseCommandProperty = DependencyProperty.Register(nameof(IncreaseCommand), typeof(RelayCommand), typeof(IncreaseDecreaseCommandSlider), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty DecreaseCommandProperty = DependencyProperty.Register(nameof(DecreaseCommand), typeof(RelayCommand), typeof(IncreaseDecreaseCommandSlider), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty IsPresssedCommandProperty = DependencyProperty.Register(nameof(IsPresssedCommand), typeof(bool), typeof(IncreaseDecreaseCommandSlider), new FrameworkPropertyMetadata(false, OnPropertyChanged));

        public static readonly DependencyProperty IsKeyDownCommandProperty = DependencyProperty.Register(nameof(IsKeyDownCommand), typeof(bool), typeof(IncreaseDecreaseCommandSlider), new FrameworkPropertyMetadata(false, OnPropertyChanged));

        public static readonly DependencyProperty KeyUpDownCommandProperty = DependencyProperty.Register(nameof(KeyUpDownCommand), typeof(RelayCommand), typeof(IncreaseDecreaseCommandSlider), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty StopValueChangeCommandProperty = DependencyProperty.Register(nameof(StopValueChangeCommand), typeof(RelayCommand), typeof(IncreaseDecreaseCommandSlider), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Polls the live keyboard state at each read, so the result reflects the keys held at that
        /// moment rather than the key of any event.
        /// </summary>
        private static bool isCommandActiveKeyDown => Keyboard.IsKeyDown(Key.Enter) || Keyboard.IsKeyDown(Key.Space);

        /// <summary>
        /// Increase stays enabled until Value comes within TickEpsilon of Maximum; with Maximum 10
        /// and a TickEpsilon of 0.01, Value 9.995 already disables it.
        /// </summary>
        private bool isIncreaseCommandEnabed => Value < Maximum - TickEpsilon;

        private bool isDecreaseCommandEnabed => Value > Minimum + TickEpsilon;

        public IncreaseDecreaseCommandSlider()
        {
            // SetCurrentValue installs these defaults without replacing the property's value
            // source, so a binding or local value set on the control takes their place.
            SetCurrentValue(IncreaseCommandProperty, new RelayCommand(_ =>
            {
                // The hook sees the requested step before Value moves; RangeBase clamps Value to
                // Maximum, so the actual change can be smaller than the step passed.
                OnValueChangingWithCommand(SmallChange);
                Value += SmallChange;
            }, _ => isIncreaseCommandEnabed));

            SetCurrentValue(DecreaseCommandProperty, new RelayCommand(_ =>
            {
                OnValueChangingWithCommand(-SmallChange);
                Value -= SmallChange;
            }, _ => isDecreaseCommandEnabed));

            SetCurrentValue(KeyUpDownCommandProperty, new RelayCommand(OnKeyUpDownCommand));

            SetCurrentValue(StopValueChangeCommandProperty, new RelayCommand(_ =>
            {
                // Commits the current Value on request, and skips the write when FinalValue
                // already matches within AreAlmostEqual.
                if (!AreAlmostEqual(FinalValue, Value))
                {
                    SetCurrentValue(FinalValueProperty, Value);
                }
            }));
        }

        private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var self = d as IncreaseDecreaseCommandSlider;

            if (self is null)
            {
                return;
            }

            switch (e.Property.Name)
            {
                case nameof(IsPresssedCommand):
                case nameof(IsKeyDownCommand):
                    // A press or key-state change commits Value only while IsFinishEditValue
                    // holds; otherwise the flags change without touching FinalValue.
                    if (self.IsFinishEditValue)
                    {
                        if (!self.AreAlmostEqual(self.FinalValue, self.Value))
                        {
                            self.SetCurrentValue(FinalValueProperty, self.Value);
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        protected override void OnValueChanged(double oldValue, double newValue)
        {
            base.OnValueChanged(oldValue, newValue);

            // Refreshing both commands on every change disables a bound control as soon as a step
            // reaches a bound, and enables it again when Value moves away.
            IncreaseCommand.RaiseCanExecuteChanged();
            DecreaseCommand.RaiseCanExecuteChanged();

            // Reaching either bound commits at once, because the command in that direction is now
            // disabled; e.g. with Minimum 0, stepping down to 0 writes FinalValue 0 immediately.
            if (!isIncreaseCommandEnabed || !isDecreaseCommandEnabed)
            {
                if (!AreAlmostEqual(FinalValue, Value))
                {
                    SetCurrentValue(FinalValueProperty, Value);
                }
            }
        }

        /// <summary>
        /// Empty hook for subclasses. A step command calls it with +SmallChange or -SmallChange
        /// just before it changes Value.
        /// </summary>
        protected virtual void OnValueChangingWithCommand(double diff)
        {

        }

        protected override bool IsSliderValueChangingWithNotArrowKeyDown()
        {
            // Answers the base class's query with the Enter/Space state that OnKeyUpDownCommand
            // recorded.
            return IsKeyDownCommand;
        }

        private void OnKeyUpDownCommand(object _)
        {
            // Writes only on a mismatch. The resulting property change runs OnPropertyChanged,
            // which may commit FinalValue.
            if (IsKeyDownCommand != isCommandActiveKeyDown)
            {
                SetCurrentValue(IsKeyDownCommandProperty, isCommandActiveKeyDown);
            }
        }
    }
}
