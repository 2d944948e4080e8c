/*
 * Chains converters so that one binding can apply several in sequence, each result feeding the
 * next.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Windows.Data;

namespace PCWidget.Utility
{
    public class MultipleConverter : IValueConverter
    {
        public List<IValueConverter> Converters { get; set; } = new();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            object result = value;
            // Runs in list order with the same targetType, parameter and culture for every step,
            // and an empty list returns value unchanged.
            foreach (var converter in Converters)
            {
                result = converter.Convert(result, targetType, parameter, culture);
            }
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            object result = value;
            // Runs from last to first, so ConvertBack undoes the steps of Convert in reverse
            // order.
            for (int i = Converters.Count - 1; i >= 0; i--)
            {
                result = Converters[i].ConvertBack(result, targetType, parameter, culture);
            }
            return result;
        }
    }
}
