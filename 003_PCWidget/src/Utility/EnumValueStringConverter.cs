/*
 * Binds an enum as its int value and turns an incoming number back into the target enum type.
 */
using System;
using System.Windows.Data;

namespace PCWidget.Utility
{
    [ValueConversion( typeof( Enum ), typeof( string ) )]
    public class EnumValueStringConverter : IValueConverter
    {
        public object Convert( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture )
        {
            // Throws OverflowException when the enum's underlying value does not fit in an int.
            return System.Convert.ToInt32(value);
        }

        public object ConvertBack( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture )
        {
            return Enum.ToObject( targetType, value ); 
        }
    }
}
