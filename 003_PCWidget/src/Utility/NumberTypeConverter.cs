/*
 * Converts bound numbers to the binding's target type, flooring double, float and decimal first so
 * that a fractional value goes toward negative infinity instead of being rounded by
 * Convert.ChangeType. Any conversion error is logged and returns UnsetValue.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace PCWidget.Utility
{
    public class NumberTypeConverter : IValueConverter
    {

        #region IValueConverter メンバー

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value is double)
                {
                    // Example: 3.7 floors to 3.0 and becomes int 3, and -2.5 becomes -3. Without
                    // the floor, ChangeType would round 3.7 to 4.
                    return System.Convert.ChangeType(Math.Floor((double)value), targetType);
                }
                else if (value is float)
                {
                    return System.Convert.ChangeType(Math.Floor((float)value), targetType);
                }
                else if (value is decimal)
                {
                    return System.Convert.ChangeType(Math.Floor((decimal)value), targetType);
                }
                return System.Convert.ChangeType(value, targetType);
            }
            catch (Exception ex)
            {
                Model.Logger.Current.Exception(ex);
                return DependencyProperty.UnsetValue;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // The reverse direction does no flooring, only the type change.
                return System.Convert.ChangeType(value, targetType);
            }
            catch (Exception ex)
            {
                Model.Logger.Current.Exception(ex);
                return DependencyProperty.UnsetValue;
            }
        }

        #endregion
    }
}
