/*
 * Makes an element keep the mouse captured while it is pressed. Turning IsAttached from false to
 * true hooks the element's IsPressedChanged event by reflection. The handler captures the mouse
 * when the new value is true and releases capture when it is false. IsPressed is only registered
 * here, with accessors.
 */
using System;
using System.Windows;

namespace PCWidget.View
{
    public class IsPressedBehavior
    {
        //Pressedを監視するために追加するイベントのプロパティ
        public static readonly DependencyProperty IsPressedProperty =
            DependencyProperty.RegisterAttached(
            "IsPressed",
            typeof(bool),
            typeof(IsPressedBehavior));

        //ビヘイビアが添付されているかどうか
        public static readonly DependencyProperty IsAttachedProperty =
            DependencyProperty.RegisterAttached(
            "IsAttached",
            typeof(bool),
            typeof(IsPressedBehavior),
            new PropertyMetadata(false,OnIsAttachedChanged));

        public static bool GetIsPressed(DependencyObject d)
        {
            return (bool)d.GetValue(IsPressedProperty);
        }

        public static void SetIsPressed(DependencyObject d, bool value)
        {
            d.SetValue(IsPressedProperty, value);
        }

        public static bool GetIsAttached(DependencyObject d)
        {
            return (bool)d.GetValue(IsAttachedProperty);
        }

        public static void SetIsAttached(DependencyObject d, bool value)
        {
            d.SetValue(IsAttachedProperty, value);
        }

        /// <summary>
        /// IsAttachedが更新された時にこのメソッドが呼ばれます。
        /// コントロールに対しイベントを追加します。
        /// </summary>
        public static void OnIsAttachedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only FrameworkElements are handled. Their runtime type must expose a public
            // IsPressedChanged event taking RoutedPropertyChangedEventHandler<bool>; without it,
            // GetEvent returns null and the call throws. Turning IsAttached back to false leaves
            // the handler in place, and each new false-to-true change adds one more.
            if (d is FrameworkElement)
            {
                //falseからtrueに変わった時にイベントを追加する
                if (false.Equals(e.OldValue) && true.Equals(e.NewValue))
                {
                    ((FrameworkElement)d).GetType().GetEvent("IsPressedChanged")
                        .AddEventHandler(d, new RoutedPropertyChangedEventHandler<bool>((sender, ee) =>
                        {
                            // Capture keeps mouse events coming to the element after the pointer
                            // leaves its bounds, until capture is released.
                            if(ee.NewValue)
                            {
                                (sender as UIElement)?.CaptureMouse();
                            }
                            else
                            {
                                (sender as UIElement)?.ReleaseMouseCapture();
                            }
                        }));
                }
            }
        }

    }
}
