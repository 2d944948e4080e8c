/*
 * Multi-binding converter that packs key state flags into a byte and casts it to a KeyVisualStatus
 * for styling. It expects five bools: a diff-display switch, then the changed, editing, selected
 * and staggered flags. Any other input gives UnsetValue. When the diff switch is on and staggered
 * is set, the staggered bit is dropped.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace PCWidget.Utility
{
    /// <summary>
    /// キーアイテムの視覚効果の解決に関するコンバーター
    /// </summary>
    [ValueConversion(typeof(bool), typeof(KeyVisualStatus))]
    public class KeyVisualChangeConverter : IMultiValueConverter
    {
        public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || 5 > value.Length)
                return DependencyProperty.UnsetValue;

            if ((value[0] is bool diffValue) &&
                (value[1] is bool changed) &&
                (value[2] is bool keyEditing) &&
                (value[3] is bool keySelected) &&
                (value[4] is bool staggered))
            {
                // フラグの作成
                byte flags = (byte)((System.Convert.ToByte(changed)) << 3 |
                                    (System.Convert.ToByte(keyEditing)) << 2 |
                                    (System.Convert.ToByte(keySelected)) << 1 |
                                    (System.Convert.ToByte(staggered)));

                // 変更されているかどうかチェック（変更があったら描画）True=変更が無い状態の描画
                byte checkFlags = (byte)((System.Convert.ToByte(changed)) << 3 |
                                        (System.Convert.ToByte(keyEditing)) << 2 |
                                        (System.Convert.ToByte(keySelected)) << 1 |
                                        (0));

                //  元の描画がされておらず、差分表示モードがONの場合
                if (checkFlags != flags && diffValue)
                {
                    // Example: with diffValue true and only changed and staggered set, flags is 9
                    // and checkFlags is 8, so status 8 is returned; with diffValue false the
                    // result is 9.
                    return ConvertStatus(checkFlags);
                }
                return ConvertStatus(flags);
            }


            return DependencyProperty.UnsetValue;
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 値を種別に交換
        /// </summary>
        /// <param name="flags"> KeyVisualChangeが持つフラグ</param>
        /// <returns></returns>
        private static KeyVisualStatus ConvertStatus(byte flags)
        {
            // Enum.ToObject does not check that the byte matches a named member, so a combination
            // with no named value still comes back as a KeyVisualStatus holding that number.
            return (KeyVisualStatus)Enum.ToObject(typeof(KeyVisualStatus), flags);
        }
    }
}
