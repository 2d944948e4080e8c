/*
 * Slider that takes focus on any mouse press and, through its OnApplyTemplate hook on the
 * template's thumb, passes a held left button on to the thumb when the pointer enters it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace PCWidget.View
{
    /// <summary>
    /// カスタムスライダー
    /// </summary>
    public class CustomSlider : Slider
    {
        /// <summary>
        /// 適用スタイル設定イベント
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The previous thumb is unhooked first, so a replaced template's thumb drops the
            // handler and the same thumb never gets it twice.
            if (thumb != null)
                thumb.MouseEnter -= thumb_MouseEnter;

            // Track部分を取得し、Thumbを取得する
            if (GetTemplateChild("PART_Track") is Track track)
            {
                thumb = track.Thumb;
                if (thumb != null)
                    thumb.MouseEnter += thumb_MouseEnter;
            }
        }

        /// <summary>
        /// サム領域マウス到達時のスライダーイベント
        /// </summary>
        /// <param name="sender">イベント呼出し元</param>
        /// <param name="e">マウスイベント引数</param>
        private void thumb_MouseEnter(object sender, MouseEventArgs e)
        {
            // When the left button is already held as the pointer comes over the thumb, a
            // MouseLeftButtonDown is raised on the thumb with the same mouse device and timestamp,
            // so the thumb reacts as though it had been pressed there.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                var thumb = sender as Thumb;
                if (thumb != null)
                {
                    var args = new MouseButtonEventArgs(e.MouseDevice, e.Timestamp, MouseButton.Left, e.StylusDevice)
                    {
                        RoutedEvent = UIElement.MouseLeftButtonDownEvent
                    };
                    thumb.RaiseEvent(args);
                }
            }
        }

        /// <summary>
        /// プレビューマウスダウン時の処理
        /// </summary>
        /// <param name="e">マウスボタンイベント引数</param>
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            // Focus is taken after the base handling on every preview press, whether it lands on
            // the thumb or elsewhere in the slider.
            base.OnPreviewMouseDown(e);
            Focus();
        }

        /// <summary>
        /// 内部のThumb
        /// </summary>
        public Thumb? thumb;
    }
}
