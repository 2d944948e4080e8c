/*
 * Multi-binding converter that sets the state of one slider in the keyboard performance dialog.
 * The ConverterParameter says which slider it is: actuation, rapid trigger reset or rapid trigger
 * restart. values[0] carries the selection status and values[1] the current value content. Missing
 * inputs, or no selected keys, give Inertness. Otherwise the result depends on IsValueChanged and
 * IsUniqueValue and, for the rapid trigger sliders, on whether the break point is enabled.
 */
using System;
using System.Globalization;
using System.Windows.Data;

using PCWidget.ViewModel;

namespace PCWidget.Utility
{
    /// <summary>
    /// キーボード性能詳細設定ダイアログにある設定部分のSliderの状態の解決に関するコンバーター
    /// </summary>
    public class KeyboardPerformanceSliderStateMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length < 2 || false == (parameter is ACTUATION_EDIT_TYPE))
            {
                return ACTUATION_EDIT_STATE.Inertness;
            }

            // 入力値から必要な値を取り出す
            var type = (ACTUATION_EDIT_TYPE)parameter;
            var status = values[0] as KeyboardPerformanceSliderStatusManagemant;
            if (status == null)
            {
                return ACTUATION_EDIT_STATE.Inertness;
            }
            var value = values[1] as KeyboardPerformanceCurrentValueContent;
            // With no keys selected, every slider stays inert whatever its type.
            if (value == null || false == status.IsAnySelectedKeys)
            {
                return ACTUATION_EDIT_STATE.Inertness;
            }

            switch (type)
            {
                // The actuation slider is Active when IsValueChanged or IsUniqueValue is true, and
                // Inertness otherwise.
                case ACTUATION_EDIT_TYPE.Actuation:
                    // アクチュエーション設定
                    return status.IsValueChanged || status.IsUniqueValue ?
                            ACTUATION_EDIT_STATE.Active : ACTUATION_EDIT_STATE.Inertness;

                case ACTUATION_EDIT_TYPE.RapidTriggerReset:
                    // ラピットトリガー（リセット設定）
                    if (true == value.BreakPoint.Enabled)
                    {
                        if (false == status.IsValueChanged && false == status.IsUniqueValue)
                        {
                            // 設定値が異なる場合、無効状態にする
                            return ACTUATION_EDIT_STATE.HideAndStandby;
                        }
                        return ACTUATION_EDIT_STATE.Active;
                    }
                    else
                    {
                        if (status.IsValueChanged || status.IsUniqueValue)
                        {
                            return ACTUATION_EDIT_STATE.CantOperate;
                        }
                        return ACTUATION_EDIT_STATE.Inertness;
                    }

                case ACTUATION_EDIT_TYPE.RapidTriggerRestart:
                    // ラピットトリガー（再開設定）
                    if (true == value.BreakPoint.Enabled)
                    {
                        if (false == status.IsValueChanged && false == status.IsUniqueValue)
                        {
                            // 設定値が異なる場合、無効状態にする
                            return ACTUATION_EDIT_STATE.HideAndStandby;
                        }
                        // This is the only difference from the reset slider: a linked break point
                        // makes the restart slider CantOperate even when it is enabled and
                        // changed.
                        return true == value.BreakPoint.PointLinked ?
                            ACTUATION_EDIT_STATE.CantOperate : ACTUATION_EDIT_STATE.Active;
                    }
                    else
                    {
                        if (status.IsValueChanged || status.IsUniqueValue)
                        {
                            return ACTUATION_EDIT_STATE.CantOperate;
                        }
                        return ACTUATION_EDIT_STATE.Inertness;
                    }
            }

            // 設定値の取得に失敗した場合は、non interactive
            return ACTUATION_EDIT_STATE.Inertness;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
