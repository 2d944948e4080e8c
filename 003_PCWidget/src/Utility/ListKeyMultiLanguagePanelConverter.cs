/*
 * Builds the ItemsPanelTemplate for a key-list tab from two bound values: the tab header string
 * and the keyboard language. The header is compared with four localized resource strings to choose
 * the alphanumeric, symbol, function or shortcut group. A helper for that group then picks a panel
 * type by language. An unmatched header, wrong types or a value count other than two give
 * UnsetValue.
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
    /// キー一覧画面用のPanel変換コンバウター
    /// </summary>
    public class ListKeyMultiLanguagePanelConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length == 2 && values[0] is string groupTabHeader &&
                values[1] is MULTI_LANGUAGE language)
            {
                // Matching is exact string equality against the current resource strings, so the
                // header has to carry the same localized text. A header that differs only in case
                // matches nothing.
                if (groupTabHeader == Properties.StringResources.STR_KEY_ASSIGNMENT_LIST_ALL_ALPHANUMERIC)
                {
                    return new ItemsPanelTemplate(GetAlphaNumericPanel(language));
                }
                if (groupTabHeader == Properties.StringResources.STR_KEY_ASSIGNMENT_LIST_ALL_SYMBOL)
                {
                    return new ItemsPanelTemplate(GetSymbolPanel(language));
                }
                if (groupTabHeader == Properties.StringResources.STR_KEY_ASSIGNMENT_LIST_ALL_FN)
                {
                    return new ItemsPanelTemplate(GetFunctionPanel(language));
                }
                if (groupTabHeader == Properties.StringResources.STR_KEY_ASSIGNMENT_LIST_ALL_SHORTCUT)
                {
                    return new ItemsPanelTemplate(GetShortcutPanel(language));
                }
            }
            return DependencyProperty.UnsetValue;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// FR, DE and NOR each have their own alphanumeric panel; US, JP, UK and any other value
        /// share the US panel.
        /// </summary>
        private static FrameworkElementFactory GetAlphaNumericPanel(MULTI_LANGUAGE language)
        {
            return (language) switch
            {
                MULTI_LANGUAGE.FR => new FrameworkElementFactory(typeof(FRListKeyAphabetNumericPanel)),
                MULTI_LANGUAGE.DE => new FrameworkElementFactory(typeof(DEListKeyAphabetNumericPanel)),
                MULTI_LANGUAGE.NOR => new FrameworkElementFactory(typeof(NORListKeyAphabetNumericPanel)),
                _ => new FrameworkElementFactory(typeof(USListKeyAphabetNumericPanel)),
            };
        }

        /// <summary>
        /// JP, UK, FR, DE and NOR each have their own symbol panel, and US or any other value uses
        /// the US panel.
        /// </summary>
        private static FrameworkElementFactory GetSymbolPanel(MULTI_LANGUAGE language)
        {
            return (language) switch
            {
                MULTI_LANGUAGE.JP => new FrameworkElementFactory(typeof(JPListKeySymbolPanel)),
                MULTI_LANGUAGE.UK => new FrameworkElementFactory(typeof(UKListKeySymbolPanel)),
                MULTI_LANGUAGE.FR => new FrameworkElementFactory(typeof(FRListKeySymbolPanel)),
                MULTI_LANGUAGE.DE => new FrameworkElementFactory(typeof(DEListKeySymbolPanel)),
                MULTI_LANGUAGE.NOR => new FrameworkElementFactory(typeof(NORListKeySymbolPanel)),
                _ => new FrameworkElementFactory(typeof(USListKeySymbolPanel)),
            };
        }

        /// <summary>
        /// Returns the same function panel whatever the language.
        /// </summary>
        private static FrameworkElementFactory GetFunctionPanel(MULTI_LANGUAGE language)
        {
            return new FrameworkElementFactory(typeof(ListKeyFunctionPanel));
        }

        /// <summary>
        /// Only JP has a separate shortcut panel; every other value gets ListKeyShortcutPanel.
        /// </summary>
        private static FrameworkElementFactory GetShortcutPanel(MULTI_LANGUAGE language)
        {
            return (language == MULTI_LANGUAGE.JP) ?
                new FrameworkElementFactory(typeof(JPListKeyShortcutPanel)) :
                new FrameworkElementFactory(typeof(ListKeyShortcutPanel));
        }
    }
}
