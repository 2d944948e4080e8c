/*
 * Two-way converter between MOTION_BLUR_REDUCTION_TOGGLE and bool for a toggle control. ON maps to
 * true, and any other value, including input that is not the enum, maps to false.
 */
using PCWidget.Communication;
using System;
using System.Windows.Data;
using static PCWidget.Utility.MonitorBlurReductionToggleConverter;

namespace PCWidget.Utility
{
    internal class MonitorBlurReductionToggleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool dataValue = value is MOTION_BLUR_REDUCTION_TOGGLE mprf ? mprf == MOTION_BLUR_REDUCTION_TOGGLE.ON : false;
            return dataValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any value that is not a true bool, null included, is written back as OFF.
            MOTION_BLUR_REDUCTION_TOGGLE viewValue = value is bool b && b ?
                MOTION_BLUR_REDUCTION_TOGGLE.ON :
                MOTION_BLUR_REDUCTION_TOGGLE.OFF;
            return viewValue;
        }
    }
}
