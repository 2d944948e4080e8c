/*
 * Returns whether value and parameter share a type. An argument that is itself a Type is compared
 * directly, and any other argument is compared by its runtime type, so value 5 with parameter
 * typeof(int) gives true.
 */
using System.Globalization;
using System.Windows.Data;
using PCWidget.Model;

namespace PCWidget.Utility;

/// <summary>
/// パラメータと値の型が同じかを評価する
/// </summary>
public class IsTypeEqualConverter: IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) 
    {
        // パラメータが型の場合
        if (parameter is Type parameterType)
        {
            // 値が型の場合
            if (value is Type valueType)
            {
                return valueType.Equals(parameterType);
            } 
            // 値が型でない場合
            return value?.GetType().Equals(parameterType);
        }

        // パラメータが型でない場合
        // 値が型の場合
        if (value is Type valueType0)
        {
            return valueType0.Equals(parameter?.GetType());
        }
        // 値が型でない場合
        return value?.GetType().Equals(parameter?.GetType());
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        throw new NotImplementedException();
}
