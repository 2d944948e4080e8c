/*
 * Converts between an interval in milliseconds and its text in seconds for a WPF binding. Convert
 * shows 1500 as "1.50", and ConvertBack parses typed text back into milliseconds, limited to 0
 * through 60000.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using PCWidget.Model;

namespace PCWidget.Utility;

public class IntervalTimeConverter : System.Windows.Data.IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // ms->sec
        if (value is IConvertible val)
        {
            decimal decimalValue        = val.ToDecimal(null);
            decimal sec                 = decimalValue / 1000;
            NumberFormatInfo invariant  = new();
            string secString            = sec.ToString("F2", invariant);
            return secString;
        }

        throw new NotSupportedException();
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // sec->ms
        if (value is string str)
        {
            string replacedStr = str;
            // Input is cleaned before matching: "12.345s" becomes "12.345", of which the pattern
            // keeps "12.34", giving 12340. "75" gives 75000, which is clamped to 60000. Text with
            // no digits returns UnsetValue, so no value is written back.
            replacedStr = Regex.Replace(replacedStr, @"[^0-9\.]", string.Empty);
            replacedStr = Regex.Replace(replacedStr, @"\.\.+", ".");
            replacedStr = Regex.Replace(replacedStr, @"^\.", string.Empty);
            Match match = Regex.Match(replacedStr, @"^\d{1,2}(\.\d{1,2})?");
            if (match.Success && decimal.TryParse(match.Value, new NumberFormatInfo(), out decimal result))
            {
                int convertedResult = (int)(result * 1000);
                convertedResult = Math.Min(Math.Max(0, convertedResult), 60000);
                return convertedResult;
            }
        }

        return DependencyProperty.UnsetValue;
    }
}
