/*
 * Turns a keyboard language into the ItemsPanelTemplate for the mini keyboard. JP gets the JP
 * panel, UK, FR, NOR and DE share the UK panel, and US or any other value uses the US panel. A
 * value that is not a MULTI_LANGUAGE returns UnsetValue.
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
    /// ミニキーボードのPanel切り替えのコンバーター
    /// </summary>
    [ValueConversion(typeof(MULTI_LANGUAGE), typeof(ItemsPanelTemplate))]
    public class MiniKeyboardMultiLanguagePanelConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is not MULTI_LANGUAGE language)
            {
                return DependencyProperty.UnsetValue;
            }

            var factory = (language)switch
            {
                MULTI_LANGUAGE.JP => new FrameworkElementFactory(typeof(JPMiniKeyboardPanel)),
                MULTI_LANGUAGE.UK or
                MULTI_LANGUAGE.FR or
                MULTI_LANGUAGE.NOR or
                MULTI_LANGUAGE.DE => new FrameworkElementFactory(typeof(UKMiniKeyboardPanel)),
                _ => new FrameworkElementFactory(typeof(USMiniKeyboardPanel))
            };
            // Each call wraps a new FrameworkElementFactory in a new template, and the converter
            // keeps no state between calls.
            return new ItemsPanelTemplate(factory);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
