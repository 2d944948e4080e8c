/*
 * Specialises the boolean converters for Visibility, passing Visible and then Collapsed to the
 * base constructors so both can be created from XAML without arguments.
 */
using System.Windows;

namespace PCWidget.Utility
{
    internal class CustomizableBooleanToVisibilityConverter : BooleanConverter<Visibility>
    {
        public CustomizableBooleanToVisibilityConverter() : base(Visibility.Visible, Visibility.Collapsed) { }
    }

    internal class CustomizableBooleanToVisibilityMultipleConverter : BooleanMultipleConverter<Visibility>
    {
        public CustomizableBooleanToVisibilityMultipleConverter() : base(Visibility.Visible, Visibility.Collapsed) { }
    }
}
