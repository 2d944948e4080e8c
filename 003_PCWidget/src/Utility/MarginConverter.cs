/*
 * Turns a number into a top-only margin and, in reverse, maps a true value to the enum named by
 * the parameter.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace PCWidget.Utility;

public class MarginConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Parsing with the invariant culture reads "12.5" as 12.5 on any locale; only Top is set.
        return new Thickness(0,
            System.Convert.ToDouble(value, CultureInfo.InvariantCulture),
            0,0);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (parameter is not string s) return DependencyProperty.UnsetValue;
        return true.Equals(value) ? Enum.Parse(targetType, s) : DependencyProperty.UnsetValue;
    }
}
