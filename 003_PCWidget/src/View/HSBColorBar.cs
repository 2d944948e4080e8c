/*
 * Draws a hue and saturation color field into a bitmap once the control is loaded and exposes it
 * as BarSource. Alongside it come BarLocation, the color of every pixel, and BarScale, the scale
 * the field was drawn at. OnApplyTemplate draws straight away if the control is already loaded and
 * otherwise waits for Loaded. DrawColorBar multiplies BarWidth and BarHeight by Scale, steps hue
 * across the columns and saturation down the rows at the fixed lightness
 * ColorSelectViewModel.HSB_BAR_BRIGHTNESS, and writes each color to both the pixel buffer and the
 * table.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PCWidget.Utility;
using PCWidget.ViewModel;

namespace PCWidget.View
{
    /// <summary>
    /// HSB色選択コントロール
    /// </summary>
    public class HSBColorBar : Control
    {
        /// <summary>
        /// 座標色プロパティ
        /// </summary>
        public static readonly DependencyProperty BarLocationProperty =
            DependencyProperty.Register("BarLocation", typeof(Color[,]), typeof(HSBColorBar), new PropertyMetadata(null));

        /// <summary>
        /// 倍率プロパティ
        /// </summary>
        public static readonly DependencyProperty BarScaleProperty =
            DependencyProperty.Register("BarScale", typeof(double), typeof(HSBColorBar));

        /// <summary>
        /// 拡大プロパティ
        /// </summary>
        public static readonly DependencyProperty ScaleProperty =
            DependencyProperty.Register("Scale", typeof(double), typeof(HSBColorBar), new PropertyMetadata(1.0));

        /// <summary>
        /// 横幅プロパティ
        /// </summary>
        public static readonly DependencyProperty BarWidthProperty =
            DependencyProperty.Register("BarWidth", typeof(int), typeof(HSBColorBar), new PropertyMetadata(360));

        /// <summary>
        /// 縦幅プロパティ
        /// </summary>
        public static readonly DependencyProperty BarHeightProperty =
            DependencyProperty.Register("BarHeight", typeof(int), typeof(HSBColorBar), new PropertyMetadata(200));

        /// <summary>
        /// 輝度プロパティ
        /// </summary>
        public static readonly DependencyProperty BrightnessProperty =
            DependencyProperty.Register("Brightness", typeof(double), typeof(HSBColorBar), new PropertyMetadata(50.0));

        /// <summary>
        /// 画像ソースプロパティ
        /// </summary>
        public static readonly DependencyProperty BarSourceProperty =
            DependencyProperty.Register("BarSource", typeof(ImageSource), typeof(HSBColorBar));

        /// <summary>
        /// 輝度プロパティ
        /// </summary>
        public double Brightness
        {
            get => (double)GetValue(BrightnessProperty);
            set => SetValue(BrightnessProperty, value);
        }

        /// <summary>
        /// 倍率プロパティ
        /// </summary>
        public double Scale
        {
            get => (double)GetValue(ScaleProperty);
            set => SetValue(ScaleProperty, value);
        }

        /// <summary>
        /// 横幅プロパティ
        /// </summary>
        public int BarWidth
        {
            get => (int)GetValue(BarWidthProperty);
            set => SetValue(BarWidthProperty, value);
        }

        /// <summary>
        /// 縦幅プロパティ
        /// </summary>
        public int BarHeight
        {
            get => (int)GetValue(BarHeightProperty);
            set => SetValue(BarHeightProperty, value);
        }

        /// <summary>
        /// 画像ソースプロパティ
        /// </summary>
        public ImageSource BarSource
        {
            get => (ImageSource)GetValue(BarSourceProperty);
            set => SetValue(BarSourceProperty, value);
        }

        /// <summary>
        /// 座標色プロパティ
        /// </summary>
        public Color[,] BarLocation
        {
            // Indexed as [column, row] of the scaled bitmap, so its bounds are the scaled width
            // and height rather than BarWidth and BarHeight.
            get => (Color[,])GetValue(BarLocationProperty);
            set => SetValue(BarLocationProperty, value);
        }

        /// <summary>
        /// 倍率プロパティ
        /// </summary>
        public double BarScale
        {
            // No default is registered, so this reads 0 until OnLoaded sets it.
            get => (double)GetValue(BarScaleProperty);
            set => SetValue(BarScaleProperty, value);
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public HSBColorBar()
        {
        }

        /// <summary>
        /// 適用スタイル設定イベント
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // If the template is applied after loading, Loaded has already fired and would not
            // call OnLoaded, so the bar is drawn at once.
            if (IsLoaded)
            {
                OnLoaded(this, null);
            }
            else
            {
                Loaded += OnLoaded;
            }
        }

        /// <summary>
        /// ロード完了イベント
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            (BarSource, BarLocation) = DrawColorBar(BarWidth, BarHeight, ColorSelectViewModel.HSB_BAR_BRIGHTNESS, Scale);
            // Set after drawing so it records the Scale that the current BarSource and BarLocation
            // were drawn with.
            BarScale = Scale;
        }

        /// <summary>
        /// カラーバーを生成する
        /// </summary>
        /// <param name="width">カラーバーの横サイズ</param>
        /// <param name="height">カラーバーの縦サイズ</param>
        /// <param name="lightness">カラーバーの輝度</param>
        /// <param name="scale">カラーバーの倍率</param>
        private static (WriteableBitmap, Color[,]) DrawColorBar(int width, int height, int lightness, double scale)
        {
            // 倍率を掛けたカラーバーのサイズを算出
            int scaleWidth = (int)System.Math.Round(width * scale, System.MidpointRounding.AwayFromZero);
            // Both sizes round half away from zero: the defaults 360 by 200 at Scale 1.5 give a
            // 540 by 300 bitmap.
            int scaleHeight = (int)System.Math.Round(height * scale, System.MidpointRounding.AwayFromZero);
            // Bgr24 stores three bytes per pixel in blue, green, red order. At 96 DPI, one pixel
            // is one device-independent unit.
            var colorBar = new WriteableBitmap(scaleWidth, scaleHeight, 96, 96, PixelFormats.Bgr24, null);
            var colorBarLocation = new Color[scaleWidth, scaleHeight];
            // One flat buffer holds the image with rows back to back and no padding, matching the
            // stride of scaleWidth times 3 given to WritePixels.
            byte[] piexels = new byte[scaleWidth * scaleHeight * 3];
            // ピクセルごとに色を算出する
            for (int i = 0; i < scaleHeight; i++)
            {
                // Each row i fixes a saturation, and each column j within it a hue.
                for (int j = 0; j < scaleWidth; j++)
                {
                    // Byte offset of pixel (j, i). With scaleWidth 540, pixel (2, 1) starts at (2
                    // + 540) × 3 = 1626.
                    var index = (j + i * scaleWidth) * 3;
                    // Column 0 gives hue 0, and hue grows to the right as j is divided by the
                    // number of columns per hue unit.
                    double hue = j / (scaleWidth / ColorSelectConstant.HUE_MAXIMUM_VALUE);
                    // Row 0 gives saturation 100, and saturation falls row by row in the same way
                    // going down.
                    double saturation = 100d - i / (scaleHeight / ColorSelectConstant.SATURATION_MAXIMUM_VALUE);
                    // 色相・彩度・輝度を指定してRGBの色を作る
                    var color = ColorModelUtility.RGBFromHSL(hue, saturation, lightness);
                    // Bytes go in B, G, R order to match Bgr24. The same Color is kept in the
                    // table so a pixel coordinate maps back to its color.
                    piexels[index + 0] = color.B;
                    piexels[index + 1] = color.G;
                    piexels[index + 2] = color.R;
                    colorBarLocation[j, i] = color;
                }
            }
            // The whole buffer is copied into the bitmap in one call, starting at the buffer's
            // first byte.
            colorBar.WritePixels(new Int32Rect(0, 0, scaleWidth, scaleHeight), piexels, scaleWidth * 3, 0, 0);
            return (colorBar, colorBarLocation);
        }
    }
}
