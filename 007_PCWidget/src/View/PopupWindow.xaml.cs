/*
 * Shows a message popup. The text is set, the popup opens, and a 200 ms animation slides it from 5
 * px above into place. A five-second DispatcherTimer then closes it once and stops itself.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace PCWidget.View
{
    /// <summary>
    /// Poupup.xaml の相互作用ロジック
    /// </summary>
    public partial class PopupWindow
    {
        /// <summary>
        /// ポップアップを表示する
        /// </summary>
        /// <param name="text">表示する文字列</param>
        public void ShowPopup(string text)
        {
            this.txtMessage.Text = text;

            this.IsOpen = true;

            var storyboard = new Storyboard();

            // ひゅーんと親から5px下に表示
            var animation = new DoubleAnimation();
            animation.Duration = new Duration(TimeSpan.FromMilliseconds(200));
            animation.From = -5;
            animation.To = 0;

            storyboard.Children.Add(animation);
            // The animation targets the element named PopupTransform in this popup's name scope
            // and moves its Y offset from -5 to 0.
            Storyboard.SetTargetName(animation, "PopupTransform");
            Storyboard.SetTargetProperty(animation, new PropertyPath(TranslateTransform.YProperty));
            this.BeginStoryboard(storyboard);

            var timer = new DispatcherTimer();
            // Each call starts its own timer. A popup shown twice within five seconds is therefore
            // closed by the first call's timer.
            timer.Interval = new TimeSpan(0, 0, 5);
            // コンポーネントのいずれかのイベント ハンドラー内から CloseCurrentPopup() などを直接呼び出すと、予期しない動作が発生することがあります
            // そのため、必要なアクションを遅延する
            timer.Tick += (_, _) =>
            {
                this.Dispatcher.Invoke(() =>
                {
                    this.IsOpen = false;
                }, DispatcherPriority.Send);

                if (timer is not null) timer.Stop();
                timer = null;
            };
            timer.Start();
        }
    }
}
