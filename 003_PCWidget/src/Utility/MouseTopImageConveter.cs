/*
 * Turns a COLOR_SKU into the top-view mouse image for that color, loading the bitmap from an
 * application pack URI. Black and Orange each map to their own PNG. Other inputs get
 * DependencyProperty.UnsetValue or an exception, as noted below.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using PCWidget.Communication;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using PCWidget.Model;
using System.Windows.Controls;
using System.Windows;

namespace PCWidget.Utility
{
    [ValueConversion(typeof(COLOR_SKU), typeof(ImageSource))]
    public class MouseTopImageConveter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            object ret;
            if (value is COLOR_SKU)
            {
                COLOR_SKU sKU = (COLOR_SKU)value;

                Uri uri = sKU switch
                {
                    COLOR_SKU.Black => new Uri("pack://application:,,,/Resources/MOUSE_TOP.png"),
                    COLOR_SKU.Orange => new Uri("pack://application:,,,/Resources/MOUSE_TOP_FNC.png"),
                    _ => null,
                };

                // An unmapped SKU throws outside the try block, so the NotSupportedException
                // reaches the binding engine instead of being logged.
                if (null == uri) { throw new NotSupportedException(); }

                try
                {
                    ret = new BitmapImage(uri);
                }
                catch (Exception ex)
                {
                    Logger.Current.Exception(ex);
                    // A bitmap that fails to load is logged, and UnsetValue lets the binding fall
                    // back to its FallbackValue or default.
                    ret = DependencyProperty.UnsetValue;
                }
            }
            else
            {
                ret = DependencyProperty.UnsetValue;
            }

            return ret;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
