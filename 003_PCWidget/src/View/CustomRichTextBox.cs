using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using PCWidget.View;

namespace PCWidget.View
{
    public class CustomRichTextBox : RichTextBox
    {
        private readonly double rtbFontSize = 14;
        private readonly double rtbLineHeight = 20;
        private FontFamily fontFamily = new FontFamily(new System.Uri("pack://application:,,,/"), "./Resources/sst_font_pack/#SST Std Medium#SST Std");
        public CustomRichTextBox()
        {
            // Cultures other than English use the main window's font, or the control's own when
            // there is no application or main window.
            if (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName != "en")
            {
                fontFamily = Application.Current?.MainWindow?.FontFamily ?? FontFamily;
            }
            SelectionChanged += CustomRichTextBox_SelectionChanged;
        }

        /// <summary>
        /// Selection changes fire after pasting and after typing, so this handler resets the whole
        /// document's font, size and line height each time. Formatting from a paste never lasts.
        /// </summary>
        private void CustomRichTextBox_SelectionChanged(object sender, RoutedEventArgs e) // the default font will be changed after Ctrl-V, so trigger this function to reformat the font
        {
            var range = new TextRange(Document.ContentStart, Document.ContentEnd);
            range.ApplyPropertyValue(TextElement.FontFamilyProperty, fontFamily);
            range.ApplyPropertyValue(TextElement.FontSizeProperty, rtbFontSize);
            range.ApplyPropertyValue(Block.LineHeightProperty, rtbLineHeight);
        }
    }
}
