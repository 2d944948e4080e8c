/*
 * Shows an enum value as its display name via ToName, and turns a bound value back into the target
 * type with Enum.ToObject.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace PCWidget.Utility
{
    // 表示文字列変換
    [ValueConversion( typeof( Enum ), typeof( string ) )]
    public class EnumDisplayValueStringConverter : IValueConverter
    {
        public object Convert( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture )
        {
            // A string value gives an empty string. Any other value that is not an enum throws
            // ArgumentException.
            if( value is string )
            {
                return string.Empty;
            }

            var source = value as Enum;
            if( source is not null )
            {
                return source.ToName();   
            }

            throw new ArgumentException( "valueが想定外" );
        }

        public object ConvertBack( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture )
        {
            // For Enum.ToObject, value must be an integral number or an enum instance.
            return Enum.ToObject( targetType, value );
        }
    }
}
