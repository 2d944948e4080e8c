/*
 * Holds an empty placeholder class, a DependencyObject that wraps an int, and a binding validation
 * rule. The rule rejects null, non-integer text and integers outside an inclusive range.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace PCWidget.View
{
    class ValidationRules
    {
    }

    /// <summary>
    /// Wraps an int in a dependency property, so the number can be a binding target or source in
    /// XAML.
    /// </summary>
    public class DependencyInt : DependencyObject
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            nameof(Value),
            typeof(int),
            typeof(DependencyInt));

        public int Value
        {
            get => (int)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }
    }

    public class IntRangeRule : ValidationRule
    {
        /// <summary>
        /// Both bounds are inclusive, and by default they accept every int.
        /// </summary>
        public int MinValue { get; set; } = int.MinValue;

        public int MaxValue { get; set; } = int.MaxValue;

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (value == null)
            {
                return new ValidationResult(false, "入力されていません。");
            }

            // Checks the value's text, so "1.5" and numbers beyond the int range fail here, before
            // the range check.
            if (!int.TryParse(value.ToString(), out var number))
            {
                return new ValidationResult(false, "数値を入力してください。");
            }

            // With MinValue 1 and MaxValue 10, 10 passes and 11 fails.
            if (number < MinValue || MaxValue < number)
            {
                return new ValidationResult(false, "範囲外です");
            }

            return ValidationResult.ValidResult;
        }
    }
}
