/*
 * Attached property for a TextBox. Once set to true, every later focus gain selects the box's
 * whole text. On elements that are not a TextBox it has no effect.
 */
using System.Windows;
using System.Windows.Controls;

namespace PCWidget.View
{
    public class AllCharacterSelectTextBoxBehavior
    {
        public static readonly DependencyProperty IsSelectAllOnGotFocusProperty =
            DependencyProperty.RegisterAttached(
                "IsSelectAllOnGotFocus",
                typeof(bool),
                typeof(AllCharacterSelectTextBoxBehavior),
                new PropertyMetadata(
                    false,
                    (sender, e) =>
                    {
                        TextBox tb = sender as TextBox;
                        if (tb == null)
                        {
                            return;
                        }

                        // Only a change to true subscribes. Setting the property back to false
                        // leaves the GotFocus handler in place, and each new change to true adds
                        // another handler.
                        if ((bool)e.NewValue)
                        {
                            tb.GotFocus += (s, _) => ((TextBox)s).SelectAll();
                        }
                    }));

        // 添付プロパティのGetterとSetter
        public static bool GetIsSelectAllOnGotFocus(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsSelectAllOnGotFocusProperty);
        }

        public static void SetIsSelectAllOnGotFocus(DependencyObject obj, bool value)
        {
            obj.SetValue(IsSelectAllOnGotFocusProperty, value);
        }
    }
}
