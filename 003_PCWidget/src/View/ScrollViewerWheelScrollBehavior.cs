/*
 * Changes how a ScrollViewer responds to the mouse wheel: each vertical wheel event is consumed
 * and turned into one line step up or down, or left or right while either Shift key is held.
 * Horizontal tilt is read from window messages instead: on Loaded the behavior hooks the host
 * window's message loop and, while the pointer is over the ScrollViewer as tracked by MouseEnter
 * and MouseLeave, steps one line left or right per tilt message. Detaching removes the hook and
 * every handler.
 */
using Microsoft.Xaml.Behaviors;
using PCWidget.Model;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;

namespace PCWidget.View
{
    /// <summary>
    /// スクロールビューのマウスホイールによるスクロールの振る舞いを変更
    /// remarks :
    ///     https://stackoverflow.com/questions/24433508/wpf-scrollviewer-number-pad-9-and-numpad-3-intercepting-and-custom-scroll-f
    /// </summary>
    public class ScrollViewerWheelScrollBehavior : Behavior<ScrollViewer>
    {
        #region 定数

        private const Int32 MOUSEHWHEEL = 526;  // 横スクロールイベント

        #endregion

        #region メンバー

        /// <summary>
        /// Set on Loaded and used by OnDetaching to remove the hook; stays null if the control
        /// never loaded.
        /// </summary>
        private HwndSource source;
        /// <summary>
        /// Written by MouseEnter and MouseLeave and read by WndProc, which sees messages for the
        /// whole window, so it limits tilt scrolling to this control.
        /// </summary>
        private bool cursorOnControl;
        
        #endregion

        #region 公開メソッド

        /// <summary>
        /// AssociatedObject（ScrollViewer）に紐づくイベントハンドラの登録
        /// </summary>
        protected override void OnAttached()
        {
            AssociatedObject.PreviewMouseWheel += OnPreviewMouseWheel;
            AssociatedObject.MouseEnter += AssociatedObject_MouseEnter;
            AssociatedObject.MouseLeave += AssociatedObject_MouseLeave;
            AssociatedObject.Loaded += AssociatedObject_Loaded;
            base.OnAttached();
        }

        /// <summary>
        /// AssociatedObject（ScrollViewer）に紐づくイベントハンドラの解除（デタッチ）
        /// </summary>
        protected override void OnDetaching()
        {
            // Removed first so WndProc stops receiving window messages once the behavior detaches.
            source?.RemoveHook(WndProc);
            AssociatedObject.PreviewMouseWheel -= OnPreviewMouseWheel;
            AssociatedObject.MouseEnter -= AssociatedObject_MouseEnter;
            AssociatedObject.MouseLeave -= AssociatedObject_MouseLeave;
            AssociatedObject.Loaded -= AssociatedObject_Loaded;
            base.OnDetaching();
        }

        /// <summary>
        /// マウスカーソルがControl領域に入った際の挙動
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AssociatedObject_MouseEnter(object sender, MouseEventArgs e)
        {
            cursorOnControl = true;
        }

        /// <summary>
        /// マウスカーソルがControl領域から出た際の挙動
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AssociatedObject_MouseLeave(object sender, MouseEventArgs e)
        {
            cursorOnControl = false;
        }

        /// <summary>
        /// ウィンドウメッセージのフックを登録
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            // The hook is placed on the handle of the whole window, not on the ScrollViewer
            // itself.
            Window window = Window.GetWindow(AssociatedObject);
            source = HwndSource.FromHwnd(new WindowInteropHelper(window).Handle);
            source.AddHook(WndProc);
        }

        /// <summary>
        /// マウスの前後輪回転イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // 「Shift」を押下している場合は横スクロールにする
            if (sender is ScrollViewer scrollViewer)
            {
                // Either Shift key switches to horizontal stepping; a positive Delta maps to left
                // here and to up below.
                if ((Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift)))
                {
                    // A Delta of 0 falls to the else branch and steps right, or down in the
                    // vertical case.
                    if (e.Delta > 0)
                    {
                        scrollViewer.LineLeft();
                    }
                    else
                    {
                        scrollViewer.LineRight();
                    }
                }
                else
                {
                    if (e.Delta > 0)
                    {
                        scrollViewer.LineUp();
                    }
                    else
                    {
                        scrollViewer.LineDown();
                    }
                }
            }
            // Handled is set even when the sender is not a ScrollViewer, so the ScrollViewer's own
            // wheel scrolling never runs and each event moves exactly one line whatever the Delta
            // size.
            e.Handled = true;
        }

        /// <summary>
        /// マウスホイールの横回転検知
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="msg"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <param name="handled"></param>
        /// <returns></returns>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            try
            {
                // マウスホイールの横向き回転
                if (msg == MOUSEHWHEEL)
                {
                    // After the shift the high 16 bits of wParam sit in the low word, so bit 15
                    // tested below is the sign bit of that 16-bit value.
                    Int64 parameter = wParam.ToInt64();
                    parameter >>= 16;

                    // Tilt messages arriving while the pointer is elsewhere are left unhandled for
                    // the rest of the window.
                    if (cursorOnControl)
                    {
                        // 左右回転
                        if ((parameter & 0x8000L) == 0x8000L)
                        {
                            // A set sign bit, e.g. high word 0xFF88 (−120), steps left; 0x0078
                            // (120) leaves it clear and steps right.
                            AssociatedObject.LineLeft();
                        }
                        else
                        {
                            AssociatedObject.LineRight();
                        }
                        // Marks the message as handled so WPF does not process it further; the
                        // return value is zero either way.
                        handled = true;
                    }
                }
            }
            catch (Exception exception)
            {
                // Any exception inside the hook is logged and swallowed, so it never propagates
                // into the window's message loop.
                Logger.Current.Exception(exception);
            }
            return IntPtr.Zero;
        }
        #endregion
    }
}
