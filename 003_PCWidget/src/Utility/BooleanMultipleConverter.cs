/*
 * Multi-binding converter that combines several bound values into one boolean and maps it to one
 * of two caller-supplied values of type T. CalculationMethod selects AND, OR, their negations, or
 * delegation to CalculationConverter. Converting back is not supported.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace PCWidget.Utility;

public class BooleanMultipleConverter<T> : IMultiValueConverter
{
    public BooleanMultipleConverter(T trueValue, T falseValue)
    {
        this.True = trueValue;
        this.False = falseValue;
    }

    public T True { get; set; }

    public T False { get; set; }

    public CALCULATION_METHOD CalculationMethod { get; set; }

    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        switch (CalculationMethod)
        {
            case CALCULATION_METHOD.AND:
                // Only bool entries count and all others are ignored, so with no bools AND yields
                // True and OR yields False; for example, [true, "x"] under AND gives True.
                return values.OfType<bool>().All(value => value) ? this.True : this.False;

            case CALCULATION_METHOD.OR:
                return values.OfType<bool>().Any(value => value) ? this.True : this.False;

            case CALCULATION_METHOD.NAND:
                return values.OfType<bool>().All(value => value) ? this.False : this.True;

            case CALCULATION_METHOD.NOR:
                return values.OfType<bool>().Any(value => value) ? this.False : this.True;

            case CALCULATION_METHOD.CUSTOM_CALCULATION:
                var result = new CalculationConverter();
                var res1 = result.Convert(values, targetType, parameter, culture);
                bool res2 = default;
                if (res1 is bool value3)
                {
                    res2 = value3;
                }

                // Only an actual true bool from CalculationConverter maps to True; a null or
                // non-bool result maps to False.
                return (res1 != null && res2) ? this.True : this.False;

            default:
                throw new NotSupportedException();
        }
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }

    public enum CALCULATION_METHOD
    {
        AND,
        OR,
        NAND,
        NOR,
        CUSTOM_CALCULATION
    }
}
