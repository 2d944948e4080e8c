/*
 * Binding converter that returns the logical negation of the bound value after converting it with
 * Convert.ToBoolean; it works in one direction only.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace PCWidget.Utility
{
    /// <summary>
    /// 引数のBool値を反転した結果を返します。
    /// </summary>
    [ValueConversion(typeof(bool), typeof(bool))]
    public class BoolInverseConverter : IValueConverter
    {
        public const string DONT_CHECK_TARGET_TYPE = "DONT_CHECK_TARGET_TYPE";

        #region IValueConverter
        
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The target-type check runs only when a string parameter other than
            // DONT_CHECK_TARGET_TYPE is given; with no parameter, any target type is accepted.
            if (parameter is string p && p != DONT_CHECK_TARGET_TYPE && targetType != typeof(bool))
            {
                throw new InvalidOperationException("ConvertできるのはBool値のみです");
            }

            return !System.Convert.ToBoolean(value, culture);
        }
        
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        
        #endregion
    }
}
