/*
 * Shows the macro-edit legend of a key code, in the chosen language, as its Text, and recomputes
 * it whenever KeyCode or MultiLanguage changes. While the inherited IsEditing flag is set it
 * swallows every key. It always stops both right-mouse-button preview events.
 */
using PCWidget.Communication;
using PCWidget.ViewModel;
using System.Windows;
using System.Windows.Input;

namespace PCWidget.View
{
    public class KeyboardKeyCodeTextBox : MacroEditTextBox
    {
        public MULTI_LANGUAGE MultiLanguage
        {
            get { return (MULTI_LANGUAGE)GetValue(MultiLanguageProperty); }
            set { SetValue(MultiLanguageProperty, value); }
        }

        /// <summary>
        /// Both properties share OnKeyCodeChanged. WPF does not run the callback for default
        /// values, so Text stays untouched until one of them is set.
        /// </summary>
        public static readonly DependencyProperty MultiLanguageProperty = DependencyProperty.Register(nameof(MultiLanguage), typeof(MULTI_LANGUAGE), typeof(KeyboardKeyCodeTextBox), new PropertyMetadata(MULTI_LANGUAGE.US, OnKeyCodeChanged));

        public byte KeyCode
        {
            get { return (byte)GetValue(KeyCodeProperty); }
            set { SetValue(KeyCodeProperty, value); }
        }

        public static readonly DependencyProperty KeyCodeProperty = DependencyProperty.Register(nameof(KeyCode), typeof(byte), typeof(KeyboardKeyCodeTextBox), new PropertyMetadata((byte)0, OnKeyCodeChanged));

        private static void OnKeyCodeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is KeyboardKeyCodeTextBox kbKeyCodeTextBox)
            {
                string str = string.Empty;

                // Text falls back to empty when the key code has no key silk or the language entry
                // is not a string.
                if (KeyboardMouseSilkObjects.GetSilk((STANDARD_KEY)kbKeyCodeTextBox.KeyCode) is KeyboardMouseSilkObjects.KeySilkObject kbSilkObj)
                {
                    var obj = kbSilkObj.Silks[SILK_TYPES.MACRO_EDIT].Silks[kbKeyCodeTextBox.MultiLanguage] as string;

                    if (obj != null)
                    {
                        // Legends whose first line is a lone L or R are joined by hyphens, e.g.
                        // "L\r\nCtrl" becomes "L-Ctrl". Other multi-line legends are joined by
                        // spaces, so "Page\r\nUp" becomes "Page Up".
                        if (obj.StartsWith("L\r\n") || obj.StartsWith("R\r\n"))
                        {
                            str = obj.Replace("\r\n", "-");
                        }
                        else
                        {
                            str = obj.Replace("\r\n", " ");
                        }
                    }
                }

                kbKeyCodeTextBox.Text = str;
            }
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // While editing, every key is marked handled before base handling, so no key reaches
            // the text box or later handlers.
            if (IsEditing)
            {
                e.Handled = true;
                return;
            }

            switch (e.Key)
            {
                // Escape and Space skip the base preview handling but stay unhandled, so they keep
                // routing to other handlers.
                case Key.Escape:
                case Key.Space:
                    break;
                default:
                    base.OnPreviewKeyDown(e);
                    break;
            }
        }

        protected override void OnPreviewMouseRightButtonDown(MouseButtonEventArgs e)
        {
            // Marks both right-button preview events handled without calling base. This keeps the
            // matching bubbling events from reaching handlers that ignore handled events.
            e.Handled = true;
        }

        protected override void OnPreviewMouseRightButtonUp(MouseButtonEventArgs e)
        {
            e.Handled = true;
        }
    }
}
