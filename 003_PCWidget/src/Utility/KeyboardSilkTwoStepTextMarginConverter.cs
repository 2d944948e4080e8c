/*
 * Computes the Thickness that nudges one line of a two-line key legend on the keyboard in the
 * keyboard performance dialog. The binding supplies a silk type, the key location enum and the
 * keyboard language. The ConverterParameter string gives the text position: "0" and "1" are
 * first-line slots, and "2" and "3" are second-line slots. A base margin is chosen from the silk
 * type, then per-language rules for particular keys replace it, so the last matching assignment
 * wins. Input of the wrong shape gives a zero margin.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

using PCWidget.Communication;
using PCWidget.ViewModel;

namespace PCWidget.Utility
{
    /// <summary>
    /// キーボード性能設定ダイアログにあるキーボードで使用する2段表示文字列の位置調整の値変換用クラス
    /// </summary>
    internal class KeyboardSilkTwoStepTextMarginConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The margin starts at zero and is returned unchanged for wrong input or when no rule
            // below matches.
            var margin = new Thickness() { Bottom = 0 };
            if (3 == values.Length &&
                values[0] is SILK_TYPES types &&
                values[1] is Enum enumtypes &&
                values[2] is MULTI_LANGUAGE languageIndex &&
                parameter is string position)
            {
                // Any other parameter string belongs to neither line, so only the rules below that
                // compare position directly can change its margin.
                var isFirstLineText = position == "0" || position == "1";
                var isSecondLineText = position == "2" || position == "3";

                // For KEYBIND_TARGET, first-line text gets Top 1 and second-line text gets Bottom
                // 2. The language rules below replace this margin rather than add to it.
                if (types == SILK_TYPES.KEYBIND_TARGET)
                {
                    if (isFirstLineText)
                    {
                        margin = new Thickness() { Top = 1 };
                    }
                    if (isSecondLineText)
                    {
                        margin = new Thickness() { Bottom = 2 };
                    }
                }

                // それ以外
                switch (languageIndex)
                {
                    case MULTI_LANGUAGE.US:
                        // 半角/全角
                        if (enumtypes is USB_KEY_LOCATION_TABLE uloc &&
                            uloc == USB_KEY_LOCATION_TABLE.TILDE &&
                            position == "0")
                        {
                            margin = new Thickness() { Top = 4, Right = 3 };
                        }
                        break;
                    case MULTI_LANGUAGE.FR:
                        // On the first line, BRACKET_LEFT at position "1" gets Top 5 and Bottom
                        // -5. RESERVED_6 changes at position "0" only for KEYBIND_ASSIGN_CURRENT
                        // (Top 4), and at position "1" only for KEYBIND_TARGET (Top -3), with
                        // opposite signs.
                        if (isFirstLineText)
                        {
                            if (enumtypes is USB_KEY_LOCATION_TABLE floc &&
                                floc == USB_KEY_LOCATION_TABLE.BRACKET_LEFT &&
                                position == "1")
                            {
                                margin = new Thickness() { Top = 5, Bottom = -5 };
                            }
                            else if (enumtypes is USB_KEY_LOCATION_TABLE floc1 &&
                                  floc1 == USB_KEY_LOCATION_TABLE.RESERVED_6)
                            {
                                if (position == "0" && types == SILK_TYPES.KEYBIND_ASSIGN_CURRENT)
                                {
                                    margin = new Thickness() { Top = 4, Bottom = -4 };
                                }
                                else if (position == "1" && types == SILK_TYPES.KEYBIND_TARGET)
                                {
                                    margin = new Thickness() { Top = -3, Bottom = 3 };
                                }
                            }
                        }
                        else if (isSecondLineText)
                        {
                            // NUM_7 and NUM_9 get Top 3 and Bottom -3 for any silk type, while
                            // NUM_8 gets Top 2 and Bottom -2 only for KEYBIND_ASSIGN_CURRENT. The
                            // two checks test different keys, so at most one of them fires.
                            if (enumtypes is USB_KEY_LOCATION_TABLE floc &&
                                (floc == USB_KEY_LOCATION_TABLE.NUM_7 || floc == USB_KEY_LOCATION_TABLE.NUM_9))
                            {
                                margin = new Thickness() { Top = 3, Bottom = -3 };
                            }
                            if (enumtypes is USB_KEY_LOCATION_TABLE floc1 &&
                                types == SILK_TYPES.KEYBIND_ASSIGN_CURRENT &&
                                floc1 == USB_KEY_LOCATION_TABLE.NUM_8)
                            {
                                margin = new Thickness() { Top = 2, Bottom = -2 };
                            }
                        }
                        break;
                    case MULTI_LANGUAGE.NOR:
                        // Only first-line text is adjusted, and the three checks test different
                        // keys. For example, BRACKET_RIGHT at position "1" resets the margin to
                        // zero, which discards the KEYBIND_TARGET Top 1 set above.
                        if (isFirstLineText)
                        {
                            if (enumtypes is USB_KEY_LOCATION_TABLE nloc &&
                                nloc == USB_KEY_LOCATION_TABLE.RESERVED_7)
                            {
                                margin = new Thickness() { Top = -1, Bottom = 1 };
                            }
                            if (enumtypes is USB_KEY_LOCATION_TABLE nloc1 &&
                                nloc1 == USB_KEY_LOCATION_TABLE.PLUS)
                            {
                                margin = new Thickness() { Top = 3, Bottom = -3 };
                            }
                            if (enumtypes is USB_KEY_LOCATION_TABLE nloc2 &&
                                nloc2 == USB_KEY_LOCATION_TABLE.BRACKET_RIGHT)
                            {
                                if (position == "0")
                                {
                                    margin = new Thickness() { Top = 3, Bottom = -3 };
                                }
                                else if (position == "1")
                                {
                                    margin = new Thickness() { Top = 0, Bottom = 0 };
                                }
                            }
                        }
                        break;
                    case MULTI_LANGUAGE.DE:
                        // For RESERVED_6 and RESERVED_7, KEYBIND_ASSIGN_CURRENT moves only
                        // second-line text, while KEYBIND_TARGET moves both lines. For example, a
                        // KEYBIND_TARGET second-line legend goes from Bottom 2 above to Top 4 and
                        // Bottom -4.
                        if (enumtypes is USB_KEY_LOCATION_TABLE dloc &&
                            (dloc == USB_KEY_LOCATION_TABLE.RESERVED_6 ||
                            dloc == USB_KEY_LOCATION_TABLE.RESERVED_7))
                        {
                            if (types == SILK_TYPES.KEYBIND_ASSIGN_CURRENT)
                            {
                                if (isSecondLineText)
                                {
                                    margin = new Thickness() { Top = 4, Bottom = -4 };
                                }
                            }
                            else if (types == SILK_TYPES.KEYBIND_TARGET)
                            {
                                if (isFirstLineText)
                                {
                                    margin = new Thickness() { Top = 1, Bottom = -1 };
                                }
                                if (isSecondLineText)
                                {
                                    margin = new Thickness() { Top = 4, Bottom = -4 };
                                }
                            }
                        }
                        // Checked after the RESERVED_6/7 block, but the keys differ, so at most
                        // one block applies.
                        if (enumtypes is USB_KEY_LOCATION_TABLE dloc1 &&
                            dloc1 == USB_KEY_LOCATION_TABLE.BRACKET_RIGHT)
                        {
                            // Position "0" gets a margin with only Top 0, which is a zero margin
                            // and so clears any KEYBIND_TARGET setting; position "1" gets Top 2
                            // and Bottom -2.
                            if (position == "0")
                            {
                                margin = new Thickness() { Top = 0 };
                            }
                            else if (position == "1")
                            {
                                margin = new Thickness() { Top = 2, Bottom = -2 };
                            }
                        }
                        break;
                }
            }
            return margin;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
