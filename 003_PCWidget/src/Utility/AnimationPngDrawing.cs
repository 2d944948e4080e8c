/*
 * Shows PNG bytes in a WPF Image. A single-frame PNG becomes a static bitmap, and an animated PNG
 * is turned by LibAPNG into a Storyboard that is started on the Image. The Image and Storyboard
 * are kept in fields so that StopAnimation can stop the storyboard. Dispose then detaches the
 * storyboard, clears the Image's source and drops both references.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using LibAPNG;
using LibAPNG.WPF;

namespace PCWidget.Utility
{
	public class AnimationPngDrawing: IDisposable
    {
        public void Dispose()
        {
            if (storyboard != null && image != null)
            {
                storyboard.Children.Clear();
                storyboard.Remove(image);
                image.Source = null;
            }
            storyboard = null;
            image = null;

            // Queues a garbage collection at application-idle priority so it runs after pending UI
            // work; it is skipped when there is no current Application or dispatcher.
            Application.Current?.Dispatcher?.InvokeAsync(() => System.GC.Collect(), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
        }

        public void StartAnimation(EventHandler handler, Image pngImage, byte[] pngResource)
        {
            APNG _apng = new APNG(pngResource); // @IMG

            image = pngImage;

            // 1枚の普通の画像だった場合はSimplePngフラグがたっている。
            if (_apng.IsSimplePNG)
            {
                pngImage.Source = BitmapFrame.Create(_apng.DefaultImage.GetStream(),BitmapCreateOptions.None,BitmapCacheOption.OnLoad);
            }
            else
            {
                storyboard = _apng.ToAnimation().CreateStoryboardFor(pngImage);   // 拡張メソッドで作ったストーリーボードを返す
                storyboard.Completed += handler; // アニメーションが終了したら，Storyboard_Completedメソッドが呼ばれつように設定
                storyboard.Begin(pngImage, true);
            }

        }

        public void StopAnimation()
        {
            storyboard?.Stop(image);

            Dispose();
        }

        private Storyboard storyboard; // 表示するストーリーボー

        private Image image; // 画像を表示するイメージコントロール
    }
}
