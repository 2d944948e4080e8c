/*
 * Turns a keyboard language into an ItemsPanelTemplate for the keyboard preview. JP gets its own
 * panel, UK, FR, NOR and DE share the UK panel, and US or any other value falls back to the US
 * panel. A value that is not a MULTI_LANGUAGE gives UnsetValue, so the binding uses its fallback.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using PCWidget.Communication;
using PCWidget.View;

namespace PCWidget.Utility
{
    /// <summary>
    /// キーボードのプレビューのPanelの切り替えに関するコンバーター
    /// </summary>
    [ValueConversion(typeof(MULTI_LANGUAGE), typeof(ItemsPanelTemplate))]
    public class KeyboardPreviewMultiLanguagePanelConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is not MULTI_LANGUAGE language)
            {
                return DependencyProperty.UnsetValue;
            }

            var factory = (language)switch
            {
                MULTI_LANGUAGE.JP => new FrameworkElementFactory(typeof(JPKeyboardPanel)),
                MULTI_LANGUAGE.UK or
                MULTI_LANGUAGE.FR or
                MULTI_LANGUAGE.NOR or
                MULTI_LANGUAGE.DE => new FrameworkElementFactory(typeof(UKKeyboardPanel)),
                _ => new FrameworkElementFactory(typeof(USKeyboardPanel))
            };
            // A new factory and template are built on every conversion, and nothing is cached.
            return new ItemsPanelTemplate(factory);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
