
/*
 * Pairs display text with an arbitrary value, both as dependency properties, so lists of choices
 * can be written in XAML and bound. ToString returns Text, which an items control shows when no
 * template is set.
 */
using System.Windows;

#pragma warning disable CS1591

namespace PCWidget.ViewModel
{
    /// <summary>
    /// A simple class holding a text-value pair
    /// </summary>
    public class EnumItem : FrameworkContentElement
    {
        #region Dependency Properties
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register(
                nameof(Text)
                , typeof(string)
                , typeof(EnumItem)
                , new PropertyMetadata(default(string))
                );

        /// <summary>
        /// Typed as object so an enum or any other value fits; the default is null, and readers
        /// cast what Value returns to the type they expect.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(
                nameof(Value)
                , typeof(object)
                , typeof(EnumItem)
                , new PropertyMetadata(default(object))
                );
        #endregion

        #region Property Accessors
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
        #endregion

        #region Method
        public override string ToString()
        {
            return Text;
        }
        #endregion
    }
}
