/*
 * Converts a button's width into the width of its click area by adding a margin on both sides and
 * snapping the result up to one of three fixed sizes. A width beyond the largest size keeps its
 * own value plus the margins. Any other input type or target type throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace PCWidget.Utility
{
    /// <summary>
    /// ボタンClick領域ごと変換クラス。
    /// Margin分、大きさを変換する。
    /// </summary>
    [ValueConversion(typeof(double), typeof(double))]
    class ButtonWidthConverter : IValueConverter
    {
        /// <summary>
        /// This margin is added on each side, so every size below includes 24 in total.
        /// </summary>
        private const double MARGIN = 12.0;

        private const double SMALL  = 96.0 + MARGIN + MARGIN;
        private const double MIDDLE = 196.0 + MARGIN + MARGIN;
        private const double LARGE  = 456.0 + MARGIN + MARGIN;

        /// <summary>
        /// パラメータで指定されたボタンのWidthを
        /// ボタンClick領域の大きさに変換
        /// </summary>
        /// <param name="value">ボタンのWidth</param>
        /// <param name="targetType">この変換で返されるバインディングのプロパティの型</param>
        /// <param name="parameter">変換で使用する省略可能なパラメータ</param>
        /// <param name="culture">変換で使用するカルチャ</param>
        /// <returns>変換された値が返されます。nullが返された場合、有効なnull値が使用されます</returns>
        /// <exception cref="NotImplementedException"></exception>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType == typeof(double) && value is double val)
            {
                // Example: width 150 becomes 174, which exceeds SMALL (120) but not MIDDLE (220),
                // so 220 is returned; width 500 becomes 524 and is returned as is because it
                // exceeds LARGE (480).
                val = val + MARGIN + MARGIN;
                if (val <= SMALL)
                {
                    return SMALL;
                }

                if (val <= MIDDLE)
                {
                    return MIDDLE;
                }

                if (val <= LARGE)
                {
                    return LARGE;
                }

                return val;
            }

            // Reached when targetType is not double or when the value is not a boxed double, for
            // example an int width.
            throw new NotImplementedException();
        }

        /// <summary>
        /// 変換(機能していない)
        /// </summary>
        /// <param name="value">Convert呼び出し時に指定されたパラメーター</param>
        /// <param name="targetType">元々のパラメーター</param>
        /// <param name="parameter">変換で使用する省略可能なパラメータ</param>
        /// <param name="culture">変換で使用するカルチャ</param>
        /// <returns>Convertの際に、targetTypeに指定した型</returns>
        /// <exception cref="NotImplementedException"></exception>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
