/*
 * Tells a multi-binding whether a device type and a byte count form one of the fixed pairs, Mouse
 * with 1 or Keyboard with 5, optionally gated by a third boolean.
 */
using Microsoft.Win32.SafeHandles;
using PCWidget.View;
using PCWidget.ViewModel;
using System;
using System.Globalization;
using System.Windows.Data;

namespace PCWidget.Utility
{
    public class ShorcutAssignItemCheckConverter : IMultiValueConverter
    {
        /// <summary>
        /// デバイス種別ごとに、指定された数が一致するかどうかを返す。
        /// </summary>
        public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            // Fewer than two values give UnsetValue, so the binding uses its fallback.
            if (null == value || 2 > value.Length)
            {
                return System.Windows.DependencyProperty.UnsetValue;
            }

            if (value[0] is KeybindDeviceType
                && value[1] is byte)
            {
                var keyType = (KeybindDeviceType)value[0];
                var count = (byte)value[1];
                // Any other device type never matches. Example: Keyboard with 5 gives true, and
                // Keyboard with 1 gives false.
                bool match = keyType switch
                {
                    KeybindDeviceType.Mouse => 1 == count,
                    KeybindDeviceType.Keyboard => 5 == count,
                    _ => false,
                };
                
                // 追加設定（ボタン同時押し専用設定）による判定
                bool? isJustOne = null;
                // The third value counts only when exactly three values are bound; with four or
                // more it is ignored and match alone is returned. Example: Mouse, 1 and false
                // return false.
                if (3 == value.Length && value[2] is bool bval)
                {
                    isJustOne = bval;
                }

                return isJustOne is null ? match : isJustOne.Value && match;
            }
            else
            {
                return System.Windows.DependencyProperty.UnsetValue;
            }
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
