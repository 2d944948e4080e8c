/*
 * Turns several WPF binding values into one result by putting them into an expression passed as
 * the converter parameter and evaluating it with DataTable.Compute. An unset value, a missing
 * parameter or an error yields false, and exceptions are logged.
 */
using PCWidget.Model;
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace PCWidget.Utility;

/// <summary>
/// コンバーター
/// </summary>
public class CalculationConverter : IMultiValueConverter
{
    /// <summary>
    /// Convert
    /// </summary>
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        try
        {
            if (values.All(val => val != DependencyProperty.UnsetValue))
            {
                // The parameter is a composite format string: "{0} > {1}" with values 5 and 3
                // becomes "5 > 3", which Compute evaluates to true.
                if (parameter is string constraint)
                {
                    // value[0], value[1]などに直す
                    var expression = string.Format(CultureInfo.InvariantCulture, constraint, values);

                    // 計算式がおかしいか分からないので、計算して条件判定
                    return new DataTable().Compute(expression, string.Empty);
                }
            }
        }
        catch (Exception exception)
        {
            Logger.Current.Exception(exception);
        }

        // 検証失敗でfalse
        return false;
    }

    /// <summary>
    /// ConvertBack
    /// </summary>
    /// <exception cref="NotSupportedException"></exception>
    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
