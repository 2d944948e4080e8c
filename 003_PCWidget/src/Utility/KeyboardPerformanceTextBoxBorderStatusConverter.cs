/*
 * Multi-binding converter that returns a bool for a text box border in the keyboard performance
 * dialog. It picks one of three bound flags according to the edit type in values[0], and any other
 * count or type of input gives false.
 */
#nullable enable

using System;
using System.Globalization;
using System.Reflection.Metadata;
using System.Windows;
using System.Windows.Data;

using PCWidget.ViewModel;

namespace PCWidget.Utility
{
    internal class KeyboardPerformanceTextBoxBorderStatusConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (4 == values.Length &&
                values[0] is ACTUATION_EDIT_TYPE type &&
                values[1] is bool isValueChanged &&
                values[2] is bool isPointLinked &&
                values[3] is bool isRestartError)
            {
                // Only the flag that matches the type matters; for example, with RapidTriggerReset
                // a true isValueChanged on its own still gives false.
                return type switch
                {
                    ACTUATION_EDIT_TYPE.Actuation => isValueChanged,
                    ACTUATION_EDIT_TYPE.RapidTriggerReset => isRestartError,
                    ACTUATION_EDIT_TYPE.RapidTriggerRestart => isPointLinked,
                    _ => false,
                };
            }
            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
