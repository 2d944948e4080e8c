/*
 * Multi-binding converter that shows a key layout when a bound set of device flags includes the
 * device this element stands for. Convert needs two KeybindDeviceType values and hands them to
 * CanKeyVisible. Fewer than two values or values of other types give Collapsed, while a device
 * missing from the set gives Hidden, so only in that case does the element keep its layout space.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows;
using PCWidget.Communication;
using PCWidget.ViewModel;
using PCWidget.Properties;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using PCWidget.View;

namespace PCWidget.Utility
{
    [ValueConversion(typeof(KeybindDeviceType), typeof(Visibility))]
    public class KeyLayoutVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || 2 > value.Length)
                return Visibility.Collapsed;

            if (
                (value[0] is KeybindDeviceType devices) &&
                (value[1] is KeybindDeviceType showDevice)
            )
                return CanKeyVisible(devices, showDevice);

            return Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// キーボードが表示されるかをBindingTypeから判断して返します
        /// </summary>
        /// <param name="devices"></param>
        /// <param name="showDevice"></param>
        /// <returns></returns>
        private static Visibility CanKeyVisible(KeybindDeviceType devices, KeybindDeviceType showDevice)
        {
            var ret = Visibility.Hidden;
            // HasFlag is true when every bit of showDevice is also set in devices, so a showDevice
            // whose value is zero always yields Visible.
            if (devices.HasFlag(showDevice))
            {
                ret = Visibility.Visible;
            }
            return ret;
        }
    }
}
