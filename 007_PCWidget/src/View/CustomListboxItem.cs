/*
 * ListBoxItem subclass that registers two attached flags, IsClicked and IsMouseOverClicked, both
 * false by default, with static get and set accessors. No code in this class sets or reads them,
 * so their meaning comes from the styles or code that bind to them.
 */
using System.Windows;
using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// The flags are attached rather than plain dependency properties, so they can be set on any
    /// DependencyObject, not only on an item of this type.
    /// </summary>
    public class CustomListBoxItem : ListBoxItem
    {
        /// <summary>
        /// 連続クリック判定用フラグ
        /// 通常のItem選択判定に使用
        /// </summary>
        public static readonly DependencyProperty IsClickedProperty =
                DependencyProperty.RegisterAttached("IsClicked", typeof(bool), typeof(CustomListBoxItem), new PropertyMetadata(false));

        /// <summary>
        /// 連続クリック判定用フラグ
        /// Item内のButton判定に用いる
        /// </summary>
        public static readonly DependencyProperty IsMouseOverClickedProperty =
                DependencyProperty.RegisterAttached("IsMouseOverClicked", typeof(bool), typeof(CustomListBoxItem), new PropertyMetadata(false));

        /// <summary>
        /// IsClicked取得
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static bool GetIsClicked(DependencyObject d)
        {
            // The unboxing cannot fail: the value is registered as bool with default false, so an
            // element that was never set returns false.
            return (bool)d.GetValue(IsClickedProperty);
        }

        /// <summary>
        /// IsClicked設定
        /// </summary>
        /// <param name="d"></param>
        /// <param name="value"></param>
        public static void SetIsClicked(DependencyObject d, bool value)
        {
            // Setting the flag stores a local value on the element, which takes precedence over
            // styles and triggers that set the same property.
            d.SetValue(IsClickedProperty, value);
        }
        /// <summary>
        /// IsMouseOverClicked取得
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static bool GetIsMouseOverClicked(DependencyObject d)
        {
            return (bool)d.GetValue(IsMouseOverClickedProperty);
        }

        /// <summary>
        /// IsMouseOverClicked設定
        /// </summary>
        /// <param name="d"></param>
        /// <param name="value"></param>
        public static void SetIsMouseOverClicked(DependencyObject d, bool value)
        {
            // Like IsClicked, this stores a local value that takes precedence over values from
            // styles and triggers.
            d.SetValue(IsMouseOverClickedProperty, value);
        }
    }
}
