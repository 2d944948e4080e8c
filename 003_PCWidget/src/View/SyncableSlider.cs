/*
 * A slider that can mirror its value both ways with a text property and one way from a double
 * property. Each direction is gated by its own sync flag. A static callback checks which property
 * changed: text is normalized, parsed and capped before it reaches FinalValue, and a double is
 * rounded and clamped before it reaches Value. OnValueChanged formats Value back into StringValue.
 * Each write-back compares values before setting them, which stops the callbacks from re-entering
 * each other without end. A command lets bound UI force the text back to the current value.
 */
using PCWidget.Utility;
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace PCWidget.View
{
    public class SyncableSlider : LazyValueBindingSlider
    {
        /// <summary>
        /// Text form of the slider value. It is parsed only when IsStringValueSync is true and is
        /// written back on every Value change.
        /// </summary>
        public static readonly DependencyProperty StringValueProperty = DependencyProperty.Register(
            nameof(StringValue),
            typeof(string),
            typeof(SyncableSlider),
            new FrameworkPropertyMetadata(string.Empty, OnPropertyChanged)
        );

        public static readonly DependencyProperty IsStringValueSyncProperty = DependencyProperty.Register(
            nameof(IsStringValueSync),
            typeof(bool),
            typeof(SyncableSlider),
            new FrameworkPropertyMetadata(false, OnPropertyChanged)
        );

        /// <summary>
        /// One-way input: its changes set Value, but no code in this class copies Value back into
        /// it.
        /// </summary>
        public static readonly DependencyProperty DoubleValueProperty = DependencyProperty.Register(
            nameof(DoubleValue),
            typeof(double),
            typeof(SyncableSlider),
            new FrameworkPropertyMetadata(0.0, OnPropertyChanged)
        );

        public static readonly DependencyProperty IsDoubleValueSyncProperty = DependencyProperty.Register(
            nameof(IsDoubleValueSync),
            typeof(bool),
            typeof(SyncableSlider),
            new FrameworkPropertyMetadata(false, OnPropertyChanged)
        );

        /// <summary>
        /// Sets both the rounding in GetInRangeValue and the "F" format of the text. It has no
        /// change callback, so the text is only reformatted on the next Value change.
        /// </summary>
        public static readonly DependencyProperty NumberOfFractionalDigitsProperty = DependencyProperty.Register(
            nameof(NumberOfFractionalDigits),
            typeof(int),
            typeof(SyncableSlider),
            new FrameworkPropertyMetadata(0)
        );

        public static readonly DependencyProperty ForcedStringValueSincCommandProperty = DependencyProperty.Register(
            nameof(ForcedStringValueSincCommand),
            typeof(RelayCommand),
            typeof(SyncableSlider),
            new FrameworkPropertyMetadata(null)
        );

        public string StringValue
        {
            get => (string)GetValue(StringValueProperty);
            set => SetValue(StringValueProperty, value);
        }

        public bool IsStringValueSync
        {
            get => (bool)GetValue(IsStringValueSyncProperty);
            set => SetValue(IsStringValueSyncProperty, value);
        }

        public double DoubleValue
        {
            get => (double)GetValue(DoubleValueProperty);
            set => SetValue(DoubleValueProperty, value);
        }

        public bool IsDoubleValueSync
        {
            get => (bool)GetValue(IsDoubleValueSyncProperty);
            set => SetValue(IsDoubleValueSyncProperty, value);
        }

        public int NumberOfFractionalDigits
        {
            get => (int)GetValue(NumberOfFractionalDigitsProperty);
            set => SetValue(NumberOfFractionalDigitsProperty, value);
        }

        public RelayCommand ForcedStringValueSincCommand
        {
            get => (RelayCommand)GetValue(ForcedStringValueSincCommandProperty);
            set => SetValue(ForcedStringValueSincCommandProperty, value);
        }

        public SyncableSlider()
        {
            // SetCurrentValue keeps any existing binding in place. The command can run only while
            // IsStringValueSync is true.
            base.SetCurrentValue(ForcedStringValueSincCommandProperty, new RelayCommand(ForceStringValueSync, (object _) => IsStringValueSync));
        }

        private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not SyncableSlider s)
                return;
            switch (e.Property.Name)
            {
                case nameof(StringValue):
                    if (s.IsStringValueSync && e.NewValue is string newStringValue)
                    {
                        var normailzedStr = GetNormalizedString(newStringValue);
                        // Text that ends in '.', such as "12.", is left as typed so the user can
                        // keep entering fraction digits.
                        if (
                            double.TryParse(normailzedStr, CultureInfo.InvariantCulture, out var _) &&
                            !normailzedStr.EndsWith('.'))
                        {
                            // Only the upper bound is applied here. Text below Minimum is ignored
                            // rather than raised, so typing "1" on the way to "15" with Minimum 10
                            // leaves FinalValue unchanged. With Maximum 100, "150" commits 100 but
                            // the text stays "150".
                            var rangedDoubleValue = Math.Min(s.Maximum, double.Parse(normailzedStr, CultureInfo.InvariantCulture));
                            if (s.Minimum <= rangedDoubleValue)
                            {
                                // FinalValue is written only while IsFinishEditValue is true and
                                // the value really differs, as judged by AreAlmostEqual.
                                if (!s.AreAlmostEqual(s.FinalValue, rangedDoubleValue) && s.IsFinishEditValue)
                                    s.SetCurrentValue(FinalValueProperty, rangedDoubleValue);
                                // Writing the normalized text re-enters this callback. On that
                                // second pass the text already equals itself, so no further write
                                // happens.
                                if (!normailzedStr.Equals(s.StringValue, StringComparison.InvariantCulture))
                                    s.SetCurrentValue(StringValueProperty, normailzedStr);
                            }
                        }
                    }
                    break;
                case nameof(IsStringValueSync):
                    // Lets the force-sync command update its enabled state whenever the gate flag
                    // changes.
                    s.ForcedStringValueSincCommand.RaiseCanExecuteChanged();
                    // Parsed with the invariant culture, like the parsing used for typed text.
                    if (e.NewValue is bool b1 && b1 && double.TryParse(s.StringValue, CultureInfo.InvariantCulture, out var parsedStrValue))
                    {
                        // Unlike typed text, this value is rounded and clamped at both ends before
                        // it is applied.
                        var val = s.GetInRangeValue(parsedStrValue);
                        if (!s.AreAlmostEqual(val, s.Value))
                            s.SetCurrentValue(RangeBase.ValueProperty, val);
                    }
                    break;
                case nameof(DoubleValue):
                    if (s.IsDoubleValueSync && e.NewValue is double newDoubleValue)
                    {
                        var val = s.GetInRangeValue(newDoubleValue);
                        // Value is set on every change, but FinalValue follows only while
                        // IsFinishEditValue is true.
                        s.SetCurrentValue(RangeBase.ValueProperty, val);
                        if (s.IsFinishEditValue)
                            s.SetCurrentValue(FinalValueProperty, val);
                    }
                    break;
                case nameof(IsDoubleValueSync):
                    if (e.NewValue is bool b2 && b2)
                    {
                        // Turning sync on pulls the current DoubleValue in at once, so no new
                        // change is needed first.
                        var val = s.GetInRangeValue(s.DoubleValue);
                        if (!s.AreAlmostEqual(val, s.Value))
                            s.SetCurrentValue(RangeBase.ValueProperty, val);
                    }
                    break;
                default:
                    break;
            }
        }

        protected override void OnValueChanged(double oldValue, double newValue)
        {
            base.OnValueChanged(oldValue, newValue);
            // For example, with 1 fractional digit, 12.345 becomes "12.3". Setting the text then
            // runs the StringValue path, which may update FinalValue.
            var newStrValue = newValue.ToString($"F{NumberOfFractionalDigits}", CultureInfo.InvariantCulture);
            if (IsStringValueSync && StringValue != newStrValue)
                base.SetCurrentValue(StringValueProperty, newStrValue);
        }

        protected double GetInRangeValue(double value)
        {
            // Rounds before clamping. With 0 digits, 2.5 becomes 3 and is then capped to 2 if
            // Maximum is 2.
            var roundedValue = Math.Round(value, NumberOfFractionalDigits, MidpointRounding.AwayFromZero);
            var minmaxValue = Math.Min(roundedValue, Maximum);
            var minValue = Math.Max(minmaxValue, Minimum);
            return minValue;
        }

        protected static string GetNormalizedString(string str)
        {
            // NFKC maps full-width digits and dots to ASCII. Every other character, including '-',
            // is then removed and runs of dots collapse: "1a..5" becomes "1.5", and "-3" becomes
            // "3".
            return Regex.Replace(Regex.Replace(str.Normalize(NormalizationForm.FormKC), "[^0-9\\.]", string.Empty), "\\.\\.+", ".");
        }

        /// <summary>
        /// Overwrites whatever text is pending, such as "12.", with the formatted Value. The
        /// command parameter is ignored.
        /// </summary>
        private void ForceStringValueSync(object parameter)
        {
            base.SetCurrentValue(StringValueProperty, Value.ToString($"F{NumberOfFractionalDigits}", CultureInfo.InvariantCulture));
        }
    }
}
