/*
 * Converts MACRO_KEY_STATUS to and from bool by reusing BooleanConverter with KEY_MAKE and
 * KEY_BREAK, but with the two directions swapped: Convert calls the base ConvertBack, and
 * ConvertBack calls the base Convert.
 */
using System;
using System.Globalization;


using PCWidget.Communication;

namespace PCWidget.Utility
{
    /// <summary>
    /// MACRO KEY STATUS 値をブール値へ変更するコンバーター
    /// </summary>
    public class KeyStatusToBooleanConverter : BooleanConverter<MACRO_KEY_STATUS>
    {
        public KeyStatusToBooleanConverter() : base(MACRO_KEY_STATUS.KEY_MAKE, MACRO_KEY_STATUS.KEY_BREAK) { }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return base.ConvertBack(value, targetType, parameter, culture);
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return base.Convert(value, targetType, parameter, culture);
        }
    }
}
