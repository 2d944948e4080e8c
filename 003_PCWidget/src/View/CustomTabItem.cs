/*
 * Tracks a left-button press on the tab item in the IsPressed dependency property, capturing the
 * mouse while the button is down and dropping the state on release or when the pointer leaves.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PCWidget.View
{
    /// <summary>
    /// カスタムタブアイテム
    /// </summary>
    public class CustomTabItem : TabItem
    {
        /// <summary>
        /// 押されたプロパティ
        /// </summary>
        public bool IsPressed
        {
            get => (bool)GetValue(IsPressedProperty);
            set => SetValue(IsPressedProperty, value);
        }
        /// <summary>
        /// Registered with a default of false; the mouse overrides below set and clear it.
        /// </summary>
        public static readonly DependencyProperty IsPressedProperty = 
            DependencyProperty.Register("IsPressed", typeof(bool), typeof(CustomTabItem), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// 左ボタンダウン操作時のCustomTabItemイベント
        /// </summary>
        /// <param name="e">マウスボタンイベント引数</param>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            // Only a press whose Source is a CustomTabItem starts the pressed state, so one
            // reported from an element inside the item's content does not.
            if (e.Source is CustomTabItem)
            {
                IsPressed = true;
                // Capture makes the button-up arrive here even if the button is released outside
                // the item.
                CaptureMouse();
            }
        }

        /// <summary>
        /// 左ボタンアップ操作時のCustomTabItemイベント
        /// </summary>
        /// <param name="e">マウスボタンイベント引数</param>
        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);
            // Every left-button up clears the state and releases capture, whether or not a press
            // started here.
            IsPressed = false;
            ReleaseMouseCapture();
        }

        /// <summary>
        /// マウスが離れた時のCustomTabItemイベント
        /// </summary>
        /// <param name="e">マウス引数</param>
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            // Leaving while pressed and captured cancels the press, so a later button-up finds
            // nothing to clear.
            if (IsMouseCaptured && IsPressed)
            {
                IsPressed = false;
                ReleaseMouseCapture();
            }
        }
    }
}
