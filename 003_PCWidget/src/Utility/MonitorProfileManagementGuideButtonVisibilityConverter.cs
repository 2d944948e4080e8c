/*
 * Decides whether the monitor profile management guide button is shown. It returns false for the
 * SDM_U27M90 and SDM_F27M30 models and true for every other model. Input that is not a
 * CAPABILITY_STRING_MODEL, null included, also gives true, so the button is hidden only for those
 * two models.
 */
using PCWidget.Communication;
using System;
using System.Windows;
using System.Windows.Data;
namespace PCWidget.Utility
{
    [ValueConversion(typeof(CAPABILITY_STRING_MODEL), typeof(bool))]
    internal class MonitorProfileManagementGuideButtonVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is CAPABILITY_STRING_MODEL model)
            {
                switch (model)
                {
                    case CAPABILITY_STRING_MODEL.SDM_U27M90:
                    case CAPABILITY_STRING_MODEL.SDM_F27M30:
                        // 対象モデルは管理ガイドを非表示にする
                        return false;
                    default:
                        break;
                }
            }
            // 管理ガイドを表示にする
            return true;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
