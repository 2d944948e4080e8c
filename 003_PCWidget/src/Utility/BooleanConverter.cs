using System.Globalization;
using System.Windows.Data;

namespace PCWidget.Utility;

public class BooleanConverter<T> : IValueConverter
{
    public BooleanConverter(T trueValue, T falseValue)
    {
        this.True = trueValue;
        this.False = falseValue;
    }

    public T True { get; set; }

    public T False { get; set; }

    public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value is bool boolValue && boolValue ? this.True : this.False;
    }

    public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value is T tValue && EqualityComparer<T>.Default.Equals(tValue, this.True);
    }
}
