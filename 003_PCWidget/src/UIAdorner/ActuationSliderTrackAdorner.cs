/*
 * Draws a dark bar, plus a thin tip strip at its end, over a slider's repeat button to mark a
 * range measured in ticks from the top. The bar's length is the tick count times the pixels per
 * tick; UpdateinvalidAreaLength changes the count, and ChangeState toggles visibility and dims the
 * tip. Both end with InvalidateVisual so OnRender redraws from the stored fields. Nothing is drawn
 * when the slider direction is reversed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;

using PCWidget.ViewModel;


namespace PCWidget.UIAdorner
{
    /// <summary>
    /// Hit testing is switched off in the constructor so pointer input passes through to the repeat
    /// button and slider beneath.
    /// </summary>
    public class ActuationSliderTrackAdorner : Adorner
    {
        #region 定数メンバ

        /// <summary>
        /// RECT 色
        /// </summary>
        private static readonly Color RECT_BORDER_COLOR = Color.FromArgb(255, 224, 192, 192);
        private static readonly Color RECT_BACKGROUND_COLOR = Color.FromArgb(255, 48, 48, 48);
        private static readonly Color TIP_SQUARE_BACKGROUND_COLOR = Color.FromArgb(255, 255, 255, 255);
        private static readonly Color TIP_SQUARE_DISABLED_BACKGROUND_COLOR = Color.FromArgb(67, 255, 255, 255);

        private static readonly double TIP_SQUARE_SIZE = 2;

        private static readonly double BORDER_TICKNES = 0;

        private static readonly double START_PADDING = 2;

        private static readonly Pen TRACK_AREA_PEN = new Pen(new SolidColorBrush(RECT_BORDER_COLOR), BORDER_TICKNES);

        private static readonly Brush TRACK_AREA_BRUSH = new SolidColorBrush(RECT_BACKGROUND_COLOR);

        private static readonly Pen TIP_SQUARE_PEN = new Pen(new SolidColorBrush(TIP_SQUARE_BACKGROUND_COLOR), 0);
        private static readonly Brush TIP_SQUARE_BRUSH = new SolidColorBrush(TIP_SQUARE_BACKGROUND_COLOR);

        private static readonly Pen TIP_SQUARE_DISBLED_PEN = new Pen(new SolidColorBrush(TIP_SQUARE_DISABLED_BACKGROUND_COLOR), 0);
        private static readonly Brush TIP_SQUARE_DISBLED_BRUSH = new SolidColorBrush(TIP_SQUARE_DISABLED_BACKGROUND_COLOR);

        #endregion

        /// <summary>
        /// Set only when the adorned element is a RepeatButton; OnRender takes the bar and strip
        /// width from its Width.
        /// </summary>
        private RepeatButton _repeatButton;

        bool _sliderIsDirectionReversed;
        double _oneTickPixelSize;
        /// <summary>
        /// Starts at 0, which gives a zero-height bar, until UpdateinvalidAreaLength sets it.
        /// </summary>
        int _invalidTickCount;
        bool _isCantOperate;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="adornedElement"> デコレートする対象UI </param>
        /// <param name="track"> 描画するadornerをデコレートするUIからVisualTreeで同じ階層にあるtrack </param>
        public ActuationSliderTrackAdorner(UIElement adornedElement, System.Windows.Controls.Primitives.Track track, bool isDirectionReversed, int sliderTickCount, double oneTickPixelSize) : base(adornedElement)
        {
            // 削除禁止
            IsHitTestVisible = false;

            // repeatbuttonの場合はデコレート対象UIを取得しておく
            if (adornedElement is System.Windows.Controls.Primitives.RepeatButton repButton)
            {
                _repeatButton = repButton;
            }

            // ピクセルをまたいで描画しない
            SnapsToDevicePixels = true;
            // Snapping, layout rounding and aliased edges keep the 2-pixel tip strip sharp instead
            // of blurred across pixel boundaries.
            UseLayoutRounding = true;

            // ピクセルを完全に思ってするための余計なアンチエイリアス無効
            RenderOptions.SetEdgeMode(this, EdgeMode.Aliased);
            RenderOptions.SetBitmapScalingMode(this, BitmapScalingMode.HighQuality);

            _sliderIsDirectionReversed = isDirectionReversed;
            _oneTickPixelSize = oneTickPixelSize;
        }


        /// <summary>
        /// OnRenderオーバーライド処理
        /// </summary>
        /// <param name="drawingContext"> 描画用のコンテキスト情報 </param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            // 親クラスの処理
            base.OnRender(drawingContext);

            // 反転時は無効領域を描画しない
            if (!_sliderIsDirectionReversed)
            {
                // The bar starts START_PADDING (2) below the top; with 3 pixels per tick and 5
                // ticks it covers y 2 to 17.
                drawingContext.DrawRectangle(
                    TRACK_AREA_BRUSH,               // 色
                    TRACK_AREA_PEN,                 // 枠線情報
                    new Rect(0,                     // 左
                             START_PADDING,             // 上
                             _repeatButton.Width,       // 幅
                             _oneTickPixelSize * _invalidTickCount));    // 長さ


                // The tip strip's top is the bar length + 2 - 2, which equals the bar length. In
                // the example that is 15, so the strip covers y 15 to 17 and overlays the bar's
                // last 2 pixels. Negative results are clamped to 0.
                double squareY = _oneTickPixelSize * _invalidTickCount + START_PADDING - TIP_SQUARE_SIZE;
                squareY = squareY <= 0 ? 0 : squareY;
                // In the CantOperate state the tip is drawn in translucent white instead of solid
                // white.
                drawingContext.DrawRectangle(
                    _isCantOperate ? TIP_SQUARE_DISBLED_BRUSH : TIP_SQUARE_BRUSH,   // 色
                    _isCantOperate ? TIP_SQUARE_DISBLED_PEN : TIP_SQUARE_PEN,       // 枠線情報
                    new Rect(0,                         // 左
                             squareY,   // 上
                             _repeatButton.Width,       // 幅
                             TIP_SQUARE_SIZE));         // 長さ
            }

        }

        /// <summary>
        /// 無効領域を拡大
        /// </summary>
        public void UpdateinvalidAreaLength(int invalidTickCountNow)
        {
            _invalidTickCount = invalidTickCountNow;
            // OnRender reads the field directly, so this redraw picks up the new count.
            InvalidateVisual();
        }

        /// <summary>
        /// 描画オブジェクトの状態を変更
        /// </summary>
        /// <param name="stateValue"> 覚醒、非覚醒、非表示起動の状態区別値 </param>
        public void ChangeState(ACTUATION_EDIT_STATE stateValue)
        {
            // Inertness and HideAndStandby share one branch; any other value changes nothing here
            // but still triggers a redraw.
            switch (stateValue)
            {
                //覚醒状態
                case ACTUATION_EDIT_STATE.Active:
                    _isCantOperate = false;     // 操作可能状態
                    Visibility = Visibility.Visible;            // 表示
                    break;

                // 操作不可状態
                case ACTUATION_EDIT_STATE.CantOperate:
                    _isCantOperate = true;      // 操作不可状態
                    Visibility = Visibility.Visible;            // 表示
                    break;

                // 非覚醒状態
                case ACTUATION_EDIT_STATE.Inertness:

                // 非表示起動状態
                case ACTUATION_EDIT_STATE.HideAndStandby:
                    _isCantOperate = false;
                    Visibility = Visibility.Hidden;     // 非表示
                    break;
            }

            // Needed because _isCantOperate only takes effect when OnRender runs.
            InvalidateVisual();
        }
    }
}
