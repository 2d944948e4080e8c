/*
 * Draws a circular mark with a short text label over an adorned element, and recolours the circle
 * as the pointer hovers over it or presses it. MakeAdorner builds the whole drawing once into a
 * DrawingVisual, and OnRender only replays it. Every colour change therefore runs through
 * ChangeMarkPreviewState and then ReflectMarkPreviewState, which rebuilds the cache and
 * invalidates the visual. A press ends only when the owner calls
 * CallOnEventPreviewMouseLeftButtonUp, because the adorner hooks mouse down, enter and leave but
 * not button up. A separate edit state, set through ChangeState, controls visibility, opacity and
 * hit testing, and is reapplied on every render.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Globalization;

using PCWidget.ViewModel;
using PCWidget.Properties;

namespace PCWidget.UIAdorner
{
    /// <summary>
    /// The label type and rotation are fixed at construction; after that, only the circle fill
    /// changes, through the preview state.
    /// </summary>
    public class ActuationMarkAdorner : Adorner
    {
        #region privateメンバ

        /// <summary>
        /// Display state resolved from _markPreviewFlag: Drag takes priority over Hover, and
        /// Default applies when neither flag is set.
        /// </summary>
        private enum MARK_PREVIEW_STATE
        {
            Default = 0,
            Hover,
            Drag
        }
        /// <summary>
        /// These are bit flags so hover and press can be held at once: leaving while pressed keeps
        /// IsDrag, and releasing while still inside falls back to Hover.
        /// </summary>
        [Flags]
        private enum MARK_PREVIEW_FLAG
        {
            None = 0,
            IsDrag = 1,
            IsHover = 2,
        }
        /// <summary>
        /// Expressed in the adorner's own coordinates and independent of RenderSize, whereas the
        /// drawn circle's centre moves with the element's size.
        /// </summary>
        private readonly Rect CLICK_HIT_AREA_RECTANBLE = new Rect(16, -14, 30, 30);

        /// <summary>
        /// 四角の角の丸み
        /// </summary>
        private readonly double THUMB_ROUND_CORNERS = 1;

        /// <summary>
        /// 円の半径
        /// </summary>
        private readonly double CIRCLE_SIZE = 13.5;
        #endregion


        #region 定数メンバ
        /// <summary>
        /// 円の色
        /// </summary>
        private static readonly Color CIRCLE_FILL_COLOR_DEFAULT = Color.FromArgb(255, 94, 35, 169);

        /// <summary>
        /// Hover状態での円の色
        /// </summary>
        private static readonly Color CIRCLE_FILL_COLOR_HOVER = Color.FromArgb(255, 189, 142, 255);

        /// <summary>
        /// Drag状態での円の色
        /// </summary>
        private static readonly Color CIRCLE_FILL_COLOR_DRAG = Color.FromArgb(255, 137, 78, 212);

        /// <summary>
        /// PEN 色
        /// </summary>
        private static readonly Color CIRCLE_PEN_COLOR = Color.FromArgb(255, 255, 255, 255);

        /// <summary>
        /// PEN 線の太さ
        /// </summary>
        private static readonly double CIRCLE_LINE_THICKNESS = 1.0;

        /// <summary>
        /// 通常の透明度
        /// </summary>
        public static readonly double NORMAL_OPACITY = 1.0;

        /// <summary>
        /// 非表示状態の透明度
        /// </summary>
        public static readonly double HIDE_OPACITY = 0.56;

        /// <summary>
        /// 丸のX座標のズレ
        /// </summary>
        private static readonly double MARK_OFFSET_X = -2;

        /// <summary>
        /// 丸のX座標のズレ+補正値
        /// </summary>
        private static readonly double _CIRCLE_LEFT_PLUS_POINT = (21 + MARK_OFFSET_X);

        /// <summary>
        /// 丸の中の文字の高さ補正値
        /// </summary>
        private static readonly double MARK_TEXT_HEIGHT_ADJUSTMENT_POINT = 1;

        /// <summary>
        /// 丸の中の文字のサイズ
        /// </summary>
        private static readonly double MARK_TEXT_SIZE = 12;




        #endregion

        #region Eventハンドラ定義

        /// <summary>
        /// 丸内をクリックしたイベントハンドラ
        /// </summary>
        public event Action DelegateActioClickMark;

        #endregion


        #region Privatemember var

        /// <summary>
        /// 丸アイコン上のポインタの状態
        /// </summary>
        private MARK_PREVIEW_STATE _markPreviewState;

        /// <summary>
        /// 丸アイコン上のポインタの状態を決定するフラグ
        /// </summary>
        private MARK_PREVIEW_FLAG _markPreviewFlag;

        /// <summary>
        /// Visual保持領域
        /// </summary>
        private DrawingVisual _visualCache;

        /// <summary>
        /// 丸内色
        /// </summary>
        private Color _circleBackGroundColor = CIRCLE_FILL_COLOR_DEFAULT;

        /// <summary>
        /// マークのステート
        /// </summary>
        private ACTUATION_EDIT_STATE state = ACTUATION_EDIT_STATE.Active;

        /// <summary>
        /// ACTUATION_EDIT_TYPEの種類
        /// </summary>
        ACTUATION_EDIT_TYPE _actuationEditType;

        /// <summary>
        /// 円の中心X座標
        /// </summary>
        private double _circleCenterX;

        /// <summary>
        /// 円の中心Y座標
        /// </summary>
        private double _circleCenterY;

        /// <summary>
        /// 描画領域
        /// </summary>
        private Rect _adornedElementRect;

        /// <summary>
        /// 文字列位置座標
        /// </summary>
        private Point _markTextPosition;

        /// <summary>
        /// マークの角度
        /// </summary>
        private double _markRotation;

        #endregion


        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="adornedElement"> 描画先要素 </param>
        public ActuationMarkAdorner(UIElement adornedElement, ACTUATION_EDIT_TYPE actuationEditType, double markRotation) : base(adornedElement)
        {
            _actuationEditType = actuationEditType;
            _markRotation = markRotation;
            _circleBackGroundColor = CIRCLE_FILL_COLOR_DEFAULT;
            _markPreviewState = MARK_PREVIEW_STATE.Default;
            _markPreviewFlag = MARK_PREVIEW_FLAG.None;

            // 最初のVisualCache作成
            _visualCache = new DrawingVisual();
            // RenderOpen's context must be disposed before the drawing is complete, so MakeAdorner
            // runs inside the using block. RenderSize and DPI are read at this moment, and the
            // cache keeps them until a preview-state change rebuilds it.
            using (var vc = _visualCache.RenderOpen())
            {
                MakeAdorner(vc);
            }

            #region MouseEvent設定
            // Only these three events are hooked; the release of a press arrives through
            // CallOnEventPreviewMouseLeftButtonUp.
            MouseDown += OnEventMouseDown;          // クリック時
            MouseEnter += OnEventMouseEnter;        // ポインタ範囲に入った時
            MouseLeave += OnEventMouseLeave;        // ポインタ範囲から離れた時
            #endregion
        }


        /// <summary>
        /// OnRenderオーバーライド処理
        /// </summary>
        /// <param name="drawingContext"> 描画用コンテキスト情報 </param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            //// 親クラスの処理
            base.OnRender(drawingContext);

            // Replays the cached drawing; no geometry is recomputed here.
            drawingContext.DrawDrawing(_visualCache.Drawing);

            // Reapplies the edit state on each render so Visibility, Opacity and IsHitTestVisible
            // match the last ChangeState value.
            ReflectEditState();
        }


        /// <summary>
        /// Adroner生成
        /// </summary>
        /// <param name="vc">描画キャンバス</param>
        private void MakeAdorner(DrawingContext vc)
        {
            //四角の領域を設定
            _adornedElementRect = new Rect(AdornedElement.RenderSize);
            // The background rectangle is shifted left by MARK_OFFSET_X (-2), so it starts at x =
            // -2 and keeps the element's width and height.
            var rect            = Rect.Offset(_adornedElementRect, MARK_OFFSET_X, 0);

            // 領域外に描画を表示（pen,brush共に白で描画）
            var pen             = new Pen(new SolidColorBrush(Color.FromRgb(0xff, 0xff, 0xff)), 0);
            var brush           = new SolidColorBrush(Color.FromRgb(0xff, 0xff, 0xff));

            // 丸い部分の描画処理作成
            var penCircle       = new Pen(new SolidColorBrush(CIRCLE_PEN_COLOR), CIRCLE_LINE_THICKNESS);
            // The circle's centre X is half the width plus _CIRCLE_LEFT_PLUS_POINT (21 - 2 = 19).
            // For a 40 by 20 element the centre is (39, 10) with radius 13.5, so the circle spans
            // x 25.5 to 52.5, past the element's right edge.
            _circleCenterX      = ((AdornedElement.RenderSize.Width / 2.0) + _CIRCLE_LEFT_PLUS_POINT);
            _circleCenterY      = (AdornedElement.RenderSize.Height / 2.0);

            double CircleRadius = CIRCLE_SIZE;
            var circleBrush     = new SolidColorBrush(_circleBackGroundColor);

            var circle          = new EllipseGeometry(new Point(_circleCenterX, _circleCenterY), CircleRadius, CircleRadius);

            // 丸い部分の文字定義
            var fore            = Brushes.White;
            var code            = string.Empty;
            // Picks the label from the edit type. Any other value throws, and because the
            // constructor calls this method, the constructor throws too.
            switch (_actuationEditType)
            {
                case ACTUATION_EDIT_TYPE.Actuation:
                    code = StringResources.STR_AP;
                    break;
                case ACTUATION_EDIT_TYPE.RapidTriggerReset:
                    code = StringResources.STR_RP;
                    break;
                case ACTUATION_EDIT_TYPE.RapidTriggerRestart:
                    code = StringResources.STR_RE;
                    break;
                default:
                    throw new ArgumentException();
            }

            Typeface typeface   = new Typeface(new FontFamily(new Uri("pack://application:,,,/"), "./Resources/sst_font_pack/#SST Std Light"), FontStyles.Normal, FontWeights.Bold, FontStretches.Normal);
            // PixelsPerDip comes from the adorner's current DPI so the text is measured at the
            // right scale. Its measured size then centres the label: X = (width - textWidth) / 2 +
            // 19 puts the text's midpoint on the circle centre, and Y is centred vertically and
            // then raised by 1.
            var formattedText   = new FormattedText(code, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface, MARK_TEXT_SIZE, fore, VisualTreeHelper.GetDpi(this).PixelsPerDip);

            // 文字中央位置揃え
            _markTextPosition = new Point(_adornedElementRect.Left + (_adornedElementRect.Width - formattedText.Width) / 2.0 + _CIRCLE_LEFT_PLUS_POINT,
                                          _adornedElementRect.Top + (_adornedElementRect.Height - formattedText.Height) / 2.0 - MARK_TEXT_HEIGHT_ADJUSTMENT_POINT);

            // 描画処理
            vc.DrawRoundedRectangle(brush, pen, rect, THUMB_ROUND_CORNERS, THUMB_ROUND_CORNERS);

            // Drawn after the rectangle so the circle sits on top of it.
            vc.DrawGeometry(circleBrush, penCircle, circle);

            // Only the label is rotated, about the circle centre; the circle and rectangle stay
            // unrotated. A rotation of 0 skips the push.
            if(_markRotation.Equals(0d) == false)
            {
                // 斜めにする場合の回転定義
                vc.PushTransform(new RotateTransform(_markRotation, _circleCenterX, _circleCenterY));
            }

            vc.DrawText(formattedText, _markTextPosition);

            if(_markRotation.Equals(0d) == false)
            {
                // Guarded by the same test as the push so the transform stack stays balanced.
                vc.Pop();
            }
        }

        #region マウス関連のイベントハンドラ
        /// <summary>
        /// マウスクリック時のイベントハンドラ
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベントの引数</param>
        private void OnEventMouseDown(object sender, MouseButtonEventArgs e)
        {
            // ドラッグ中でフラグを更新
            _markPreviewFlag |= MARK_PREVIEW_FLAG.IsDrag;
            // Sets the press flag and recolours before invoking the click delegate, so the Drag
            // colour is already in the cache when subscribers run.
            ChangeMarkPreviewState();
            // Marks the event handled so it does not route any further.
            e.Handled = true;

            // 丸クリックのデリゲーターを実行
            DelegateActioClickMark?.Invoke();
        }

        /// <summary>
        /// マウス左ボタンUp時のイベントハンドラを追加
        /// </summary>
        public void CallOnEventPreviewMouseLeftButtonUp()
        {
            // ドラッグ終了でフラグを更新
            _markPreviewFlag &= ~MARK_PREVIEW_FLAG.IsDrag;
            // Clears only IsDrag. If the pointer is still inside, IsHover remains and the mark
            // returns to the hover colour.
            ChangeMarkPreviewState();
        }

        /// <summary>
        /// マウスポインタがadornedElementの枠内に入ったときのイベントハンドラ
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベントの引数</param>
        private void OnEventMouseEnter(object sender, MouseEventArgs e)
        {
            // ホバー中でフラグを更新
            _markPreviewFlag |= MARK_PREVIEW_FLAG.IsHover;
            ChangeMarkPreviewState();
        }

        /// <summary>
        /// マウスポインタがadornedElementの枠外に出たときのイベントハンドラ
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベントの引数</param>
        private void OnEventMouseLeave(object sender, MouseEventArgs e)
        {
            // ホバー終了でフラグを更新
            _markPreviewFlag &= ~MARK_PREVIEW_FLAG.IsHover;
            ChangeMarkPreviewState();
        }
        #endregion

        /// <summary>
        /// マウスカーソル状態に連動した表示状態の変更
        /// </summary>
        private void ChangeMarkPreviewState()
        {
            // ドラッグ中
            if ((_markPreviewFlag & MARK_PREVIEW_FLAG.IsDrag) != 0)
            {
                // Drag is checked first, so a pressed mark keeps the Drag colour even while
                // hovered.
                _markPreviewState = MARK_PREVIEW_STATE.Drag;
                ReflectMarkPreviewState();              // 反映処理の実行

                return;
            }

            // ホバー中
            if ((_markPreviewFlag & MARK_PREVIEW_FLAG.IsHover) != 0)
            {
                _markPreviewState = MARK_PREVIEW_STATE.Hover;
                ReflectMarkPreviewState();              // 反映処理の実行

                return;
            }

            // それ以外
            _markPreviewState = MARK_PREVIEW_STATE.Default;
            ReflectMarkPreviewState();              // 反映処理の実行
        }

        /// <summary>
        /// 表示状態の反映
        /// </summary>
        private void ReflectMarkPreviewState()
        {
            // ドラッグ中のマーク表示
            if (_markPreviewState == MARK_PREVIEW_STATE.Drag)
            {
                // Exactly one of these three branches matches, since ChangeMarkPreviewState only
                // ever assigns one of these three values.
                _circleBackGroundColor = CIRCLE_FILL_COLOR_DRAG;
            }

            // ホバー中のマーク表示
            if (_markPreviewState == MARK_PREVIEW_STATE.Hover)
            {
                _circleBackGroundColor = CIRCLE_FILL_COLOR_HOVER;
            }

            // 通常時のマーク表示
            if (_markPreviewState == MARK_PREVIEW_STATE.Default)
            {
                _circleBackGroundColor = CIRCLE_FILL_COLOR_DEFAULT;
            }

            // VisualCache再作成
            _visualCache = new DrawingVisual();
            // Builds a fresh DrawingVisual rather than editing the old one, so the next OnRender
            // replays a drawing with the new fill colour.
            using (var vc = _visualCache.RenderOpen())
            {
                MakeAdorner(vc);
                // Schedules OnRender, which draws _visualCache; without this call the colour
                // change would not appear until something else triggers a redraw.
                InvalidateVisual();
            }
        }

        /// <summary>
        /// 描画オブジェクトの状態を変更
        /// </summary>
        /// <param name="stateValue"> 覚醒、非覚醒、非表示起動の状態区別値 </param>
        public void ChangeState(ACTUATION_EDIT_STATE stateValue)
        {
            // The state is stored so that OnRender can reapply it on later renders.
            state = stateValue;

            // 表示優先のためここで処理。ステートを保持する必要があるため
            ReflectEditState();
        }

        /// <summary>
        /// adornerの表示を状態変更
        /// </summary>
        private void ReflectEditState()
        {
            // 覚醒状態
            if (state == ACTUATION_EDIT_STATE.Active)
            {
                // Active restores full opacity, which CantOperate lowers.
                Visibility = Visibility.Visible;        // 表示
                Opacity = NORMAL_OPACITY;               // 透明度100

                IsHitTestVisible = true;

                return;
            }

            // 非覚醒状態
            if (state == ACTUATION_EDIT_STATE.Inertness)
            {
                // パラメータの境界値重複
                Visibility = Visibility.Hidden;         // 非表示

                // Inertness and HideAndStandby both hide the mark and leave Opacity at its last
                // value; they differ only in IsHitTestVisible.
                IsHitTestVisible = false;

                return;
            }

            // 非表示起動状態
            if (state == ACTUATION_EDIT_STATE.HideAndStandby)
            {
                // パラメータの境界値重複
                Visibility = Visibility.Hidden;         // 非表示

                IsHitTestVisible = true;

                return;
            }

            // 操作不可状態
            if (state == ACTUATION_EDIT_STATE.CantOperate)
            {
                // パラメータの境界値重複
                Visibility = Visibility.Visible;        // 表示
                // CantOperate keeps the mark visible, dims it to 0.56 opacity and stops it from
                // receiving hits.
                Opacity = HIDE_OPACITY;                 // 透明度56%

                IsHitTestVisible = false;

                return;
            }
        }

        /// <summary>
        /// Only points inside CLICK_HIT_AREA_RECTANBLE register as hits. The area spans x 16 to 46
        /// and y -14 to 16, so (20, 0) hits and (10, 0) misses.
        /// </summary>
        protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
        {
            var point = hitTestParameters.HitPoint;

            if (CLICK_HIT_AREA_RECTANBLE.Contains(point))
            {
                return new PointHitTestResult(this, point);
            }
            // Returning null reports no hit, so pointer input goes to whatever lies beneath.
            return null;
        }
    }

}
