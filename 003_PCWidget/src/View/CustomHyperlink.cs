/*
 * A hyperlink that swallows left-button presses and releases while it is disabled. Both preview
 * handlers mark the event handled when the link's IsEnabled is false, so the click goes no
 * further. Any exception raised during the check is logged and not rethrown.
 */
using PCWidget.Model;
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;

namespace PCWidget.View
{
    /// <summary>クリック時にFrameReference（※ページ間の遷移情報を保持）が届かない現象の対応を施した、ハイパーリンククラス</summary>
    public class CustomHyperlink : Hyperlink
    {
        /// <summary>コンストラクタ</summary>
        public CustomHyperlink() : base()
        {
            PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
            PreviewMouseLeftButtonUp += OnPreviewMouseLeftButtonUp;
        }

        /// <summary>デストラクタ</summary>
        ~CustomHyperlink()
        {
            // The finalizer only runs once the link is unreachable, so removing the handlers here
            // has no effect on a link that is still in use.
            PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;
            PreviewMouseLeftButtonUp -= OnPreviewMouseLeftButtonUp;
        }

        /// <summary>ハイパーリンククリック時の画面遷移を抑止する</summary>
        /// <param name="sender">マウスの左ボタンが押下されたアイテム</param>
        /// <param name="e">マウスの左ボタンが押下された時のイベント情報</param>
        private static void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The handlers are attached to the link's own events, so sender is normally the
                // link itself; for any other sender the event is left untouched.
                if (sender is DependencyObject obj && obj is CustomHyperlink link && !link.IsEnabled)
                {
                    e.Handled = true;
                    return;
                }
            }
            catch (Exception ex)
            {
                Logger.Current.Exception(ex);
            }
        }

        /// <summary>ハイパーリンククリック時の画面遷移を抑止する</summary>
        /// <param name="sender">マウスの左ボタンが離されたアイテム</param>
        /// <param name="e">マウスの左ボタンが離された時のイベント情報</param>
        private static void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (sender is DependencyObject obj && obj is CustomHyperlink link && !link.IsEnabled)
                {
                    e.Handled = true;
                    return;
                }
            }
            catch (Exception ex)
            {
                Logger.Current.Exception(ex);
            }
        }
    }
}
