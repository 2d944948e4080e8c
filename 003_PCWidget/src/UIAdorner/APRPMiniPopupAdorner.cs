/*
 * Draws a small read-only box beside a key button that shows the key's trigger settings: the
 * actuation value, plus either one or two further distance values. OnRender reads the current
 * parameters from the button's status object. It picks the small or the large layout, and
 * RenderPopUpSmall or RenderPopuUpLarge then draw it on top of RenderPopUpCommon, which draws the
 * frame and the shared first row. Redrawing is driven by the view model's PropertyChanged event,
 * which is subscribed in the constructor and released by Dispose. Edited values and unsaved state
 * are shown by switching between two static brush and pen sets.
 */
using PCWidget.Properties;
using PCWidget.ViewModel;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace PCWidget.UIAdorner
{
    /// <summary>
    /// 高速キートリガー設定の最小化表示切替用ポップアップのアドーナー。
    /// </summary>
    public class APRPMiniPopupAdorner : Adorner, IDisposable
    {
        #region const variables(static readonly)

        // はみ出た時の角丸の角度
        static readonly double POPUP_RADIUS_X = 4;
        static readonly double POPUP_RADIUS_Y = 4;

        /// <summary>
        /// The default color is used for captions and unedited values; the changed color is used
        /// for edited values and also backs the unsaved border pen.
        /// </summary>
        static readonly Color TEXT_COLOR_DEFAULT = Color.FromRgb(255, 255, 255);
        static readonly Color TEXT_COLOR_CHANGED = Color.FromRgb(189, 142, 255);

        /// <summary>
        /// The border pens and brushes are static and shared by every instance, so they must not be
        /// modified at run time.
        /// </summary>
        static readonly Pen POPUP_WINDOW_BORDER_PEN_NORMAL = new Pen(new SolidColorBrush(Color.FromRgb(112, 112, 112)), 2);
        static readonly Pen POPUP_WINDOW_BORDER_PEN_UNSAVED = new Pen(new SolidColorBrush(TEXT_COLOR_CHANGED), 2);
        static readonly SolidColorBrush POPUP_WINDOW_BRUSH = new SolidColorBrush(Color.FromRgb(36, 36, 36));

        static readonly SolidColorBrush DEFAULT_TEXT_BRUSH = new SolidColorBrush(TEXT_COLOR_DEFAULT);
        static readonly SolidColorBrush CHANGED_TEXT_BRUSH = new SolidColorBrush(TEXT_COLOR_CHANGED);

        // ポップアップウィンドウ内オブジェクト座標
        static readonly Point ACTUATION_POINT_CAPTION_POSITION_POINT = new Point(10, 7);
        /// <summary>
        /// All text positions are offsets from the popup's top-left corner: row one is at y 7, row
        /// two at y 28, and the columns are at x 10, 50, 65 and 105.
        /// </summary>
        static readonly Point ACTUATION_POINT_VALUE_POSITION_POINT = new Point(50, 7);
        static readonly Point RESET_POINT_CAPTION_POSITION_POINT = new Point(10, 28);
        static readonly Point RESET_POINT_VALUE_POSITION_POINT = new Point(50, 28);
        static readonly Point RESTART_POINT_CAPTION_POSITION_POINT = new Point(65, 28);
        static readonly Point RESTART_POINT_VALUE_POSITION_POINT = new Point(105, 28);

        // ポップアップウインドウの長方形の横の間隔
        static readonly double POPUP_PADDING_LEFT = 10;
        /// <summary>
        /// This must stay equal to BOX_HEIGHT: RenderPopUpCommon places the text using this value,
        /// while OnRender places the box using BOX_HEIGHT, and any difference would shift the text
        /// off the box.
        /// </summary>
        static readonly double POPUP_HEIGHT_RAPIDTRIGGER_ENABLE = 52;
        // ポップアップウインドウ大サイズ時の横のサイズ
        static readonly double POPUP_LARGE_WIDTH = 118;
        // ポップアップウインドウ小サイズ時の横のサイズ
        static readonly double POPUP_SMALL_WIDTH = 62;
        // ポップアップウインドウ文字サイズ
        static readonly double FONT_SIZE = 12;
        // ポップアップウインドウ高さ
        static readonly double BOX_HEIGHT = 52;

        /// <summary>
        /// Both sizes share the 52-unit height, so switching layouts only changes the width (62 or
        /// 118).
        /// </summary>
        static readonly Size SMALL_POPUP_RECT_SIZE = new Size(POPUP_SMALL_WIDTH, BOX_HEIGHT);
        static readonly Size LARGE_POPUP_RECT_SIZE = new Size(POPUP_LARGE_WIDTH, BOX_HEIGHT);

        // SST　フォント
        static readonly Typeface TYPEFACE_CAPTION = new Typeface(new FontFamily(new Uri("pack://application:,,,/"), "./Resources/sst_font_pack/#SST Std Light"),
                                                                    FontStyles.Normal,
                                                                    FontWeights.Normal,
                                                                    FontStretches.Normal);
        /// <summary>
        /// The value typeface differs from the caption typeface only in its heavy weight, which
        /// sets values apart from their labels.
        /// </summary>
        static readonly Typeface TYPEFACE_VALUE = new Typeface(new FontFamily(new Uri("pack://application:,,,/"), "./Resources/sst_font_pack/#SST Std Light"),
                                                                    FontStyles.Normal,
                                                                    FontWeights.Heavy,
                                                                    FontStretches.Normal);

        // 文字内容
        static readonly string COLON = " :";
        #endregion

        /// <summary>
        /// Set in the constructor and cleared by Dispose; once it is null, OnRender draws nothing
        /// because of the null-conditional access.
        /// </summary>
        private KeyboardPerformanceButtonViewModel targetKeySwitch;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="adornedElement">高速キートリガー情報取得元になるKeyboardPerformanceButton</param>
        /// <param name="targetKeySwitch">高速キートリガー情報取得元のスイッチ</param>
        public APRPMiniPopupAdorner(UIElement adornedElement, KeyboardPerformanceButtonViewModel targetKeySwitch) : base(adornedElement)
        {
            // The popup is not hit-testable, so mouse input passes through to the key button and
            // the elements under it.
            IsHitTestVisible = false;
            SnapsToDevicePixels = true;
            this.targetKeySwitch = targetKeySwitch;
            // This subscription keeps the adorner reachable from the view model until Dispose
            // removes it.
            targetKeySwitch.PropertyChanged += TargetKeySwitch_PropertyChanged;
        }

        public void Dispose()
        {
            // The null check makes a second call to Dispose harmless.
            if (targetKeySwitch != null)
            {
                targetKeySwitch.PropertyChanged -= TargetKeySwitch_PropertyChanged;
                targetKeySwitch = null;
            }
        }

        private void TargetKeySwitch_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the "IsChanged" notification causes a repaint, so other property changes appear
            // only when WPF re-renders the adorner for some other reason.
            if (e.PropertyName == "IsChanged")
            {
                // Adornerの再描画
                InvalidateVisual();
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // If the status is missing or is not this type, the whole method draws nothing.
            var status = targetKeySwitch?.Status as KeyboardPerformanceButtonStatusManagement;

            // All three parameters must match their expected types; if any one does not, nothing
            // is drawn.
            if (status != null
                && status.ActuationPoint.GetCurrentParam() is Communication.KeyboardParam.KeyTriggerPointElementValue actuationPointValue
                && status.MakePoint.GetCurrentParam() is Communication.KeyboardParam.KeyRapidTriggerMakeBreakPointElementValue makePointValue
                && status.BreakPoint.GetCurrentParam() is Communication.KeyboardParam.KeyRapidTriggerMakeBreakPointElementValue breakPointValue)
            {
                // The adorned element's own bounds serve as the anchor: the popup starts 10 units
                // to the right of its right edge, and its bottom lines up with the element's
                // bottom. For example, a 40x40 element puts the popup's top-left at (50, -12).
                var rect = new Rect(AdornedElement.RenderSize);


                // Stored values are in tenths and are shown with one decimal and the invariant
                // culture, so a value of 15 is shown as "1.5" whatever the locale.
                string actuationPointValueString = (actuationPointValue.TriggerPoint / 10.0).ToString("F1", System.Globalization.CultureInfo.InvariantCulture);
                string breakPointValueString = (breakPointValue.Distance / 10.0).ToString("F1", System.Globalization.CultureInfo.InvariantCulture);
                string makePointValueString = (makePointValue.Distance / 10.0).ToString("F1", System.Globalization.CultureInfo.InvariantCulture);

                // The large layout is used only when at least one distance is enabled and the two
                // points are not both linked. When both are linked, one value stands for both.
                // When neither is enabled, the small layout shows a dash in place of the second
                // value.
                if (makePointValue.Enabled || breakPointValue.Enabled)
                {
                    // Rapid Trigger有効
                    if (makePointValue.PointLinked && breakPointValue.PointLinked)
                    {
                        // The break distance is shown with the RP caption, and the make distance
                        // is not shown, because the linked points are shown as a single value.
                        RenderPopUpSmall(drawingContext, new Rect(new Point(rect.Right + POPUP_PADDING_LEFT, rect.Bottom - BOX_HEIGHT), SMALL_POPUP_RECT_SIZE),
                                            targetKeySwitch.IsUnSaved ? POPUP_WINDOW_BORDER_PEN_UNSAVED : POPUP_WINDOW_BORDER_PEN_NORMAL,
                                            true,
                                            makePointValue.PointLinked && breakPointValue.PointLinked,
                                            GetFormattedText(StringResources.STR_AP + COLON, true),
                                            GetFormattedText(actuationPointValueString, false, targetKeySwitch.IsAPChanged),
                                            GetFormattedText(StringResources.STR_RP + COLON, true),
                                            GetFormattedText(breakPointValueString, false, targetKeySwitch.IsBPChanged)                                            
                        );
                    }
                    else
                    {
                        // In the large layout, RP carries the break distance and RE carries the
                        // make distance, each coloured by its own changed flag.
                        RenderPopuUpLarge(drawingContext, new Rect(new Point(rect.Right + POPUP_PADDING_LEFT, rect.Bottom - BOX_HEIGHT), LARGE_POPUP_RECT_SIZE),
                                            targetKeySwitch.IsUnSaved ? POPUP_WINDOW_BORDER_PEN_UNSAVED : POPUP_WINDOW_BORDER_PEN_NORMAL,
                                            GetFormattedText(StringResources.STR_AP + COLON, true),
                                            GetFormattedText(actuationPointValueString, false, targetKeySwitch.IsAPChanged),
                                            GetFormattedText(StringResources.STR_RP + COLON, true),
                                            GetFormattedText(breakPointValueString, false, targetKeySwitch.IsBPChanged),
                                            GetFormattedText(StringResources.STR_RE + COLON, true),
                                            GetFormattedText(makePointValueString, false, targetKeySwitch.IsMPChanged)                                           
                        );
                    }
                }
                else
                {
                    // Rapid Trigger無効
                    RenderPopUpSmall(drawingContext, new Rect(new Point(rect.Right + POPUP_PADDING_LEFT, rect.Bottom - BOX_HEIGHT), SMALL_POPUP_RECT_SIZE),
                                        targetKeySwitch.IsUnSaved ? POPUP_WINDOW_BORDER_PEN_UNSAVED : POPUP_WINDOW_BORDER_PEN_NORMAL,
                                        false,
                                        makePointValue.PointLinked && breakPointValue.PointLinked,
                                        GetFormattedText(StringResources.STR_AP + COLON, true),
                                        GetFormattedText(actuationPointValueString, false, targetKeySwitch.IsAPChanged),
                                        GetFormattedText(StringResources.STR_RP + COLON, true),
                                        GetFormattedText(breakPointValueString, false, targetKeySwitch.IsBPChanged)                                        
                    );
                }
            }
        }

        /// <summary>
        /// With the feature off, this draws a dash in the second value slot. With it on and the
        /// points linked, it draws the value there. With it on and the points not linked, the slot
        /// is left empty.
        /// </summary>
        private void RenderPopUpSmall(DrawingContext drawingContext, Rect popupRect, Pen borderPen, bool isEnableRapidTrigger, bool isEnablePointLinked,
                                        FormattedText actuationPointCaptionText, FormattedText actuationPointValueText,
                                        FormattedText resetPointCaptionText, FormattedText resetPointValueText)
        {
            var textBasePoint = RenderPopUpCommon(drawingContext, popupRect, borderPen, actuationPointCaptionText, actuationPointValueText, resetPointCaptionText);

            if (isEnableRapidTrigger == false)
            {
                Pen thickLinePen = new Pen(Brushes.White, 1);
                thickLinePen.DashStyle = DashStyles.Solid;
                double textLengthX = 3;

                // ハイフン
                Point text1Point = new Point(textBasePoint.X + 48, textBasePoint.Y + RESTART_POINT_CAPTION_POSITION_POINT.Y + 9);
                // The dash is a 3-unit horizontal line at x+48 and y+37 (28 + 9), just left of
                // where the right-aligned value would sit.
                Point text2Point = new Point(textBasePoint.X + 48 + textLengthX, textBasePoint.Y + RESTART_POINT_CAPTION_POSITION_POINT.Y + 9);
                drawingContext.DrawLine(thickLinePen, text1Point, text2Point);
            }
            else
            {
                if (isEnablePointLinked == true)
                {
                    drawingContext.DrawText(resetPointValueText, new Point(textBasePoint.X + RESET_POINT_VALUE_POSITION_POINT.X, textBasePoint.Y + RESET_POINT_VALUE_POSITION_POINT.Y));
                }
            }
        }

        // 高速キートリガーが有効なとき、アドナーの表示している
        private void RenderPopuUpLarge(DrawingContext drawingContext, Rect popupRect, Pen borderPen,
                                        FormattedText actuationPointCaptionText, FormattedText actuationPointValueText,
                                        FormattedText resetPointCaptionText, FormattedText resetPointValueText,
                                        FormattedText restartPointCaptionText, FormattedText restartPointValueText
        )
        {
            // The large layout adds a third caption and value to row two, with a separator between
            // them.
            var textBasePoint = RenderPopUpCommon(drawingContext, popupRect, borderPen, actuationPointCaptionText, actuationPointValueText, resetPointCaptionText);

            drawingContext.DrawText(resetPointValueText, new Point(textBasePoint.X + RESET_POINT_VALUE_POSITION_POINT.X, textBasePoint.Y + RESET_POINT_VALUE_POSITION_POINT.Y));

            drawingContext.DrawText(restartPointCaptionText, new Point(textBasePoint.X + RESTART_POINT_CAPTION_POSITION_POINT.X, textBasePoint.Y + RESTART_POINT_CAPTION_POSITION_POINT.Y));
            drawingContext.DrawText(restartPointValueText, new Point(textBasePoint.X + RESTART_POINT_VALUE_POSITION_POINT.X, textBasePoint.Y + RESTART_POINT_VALUE_POSITION_POINT.Y));

            // The separator is a vertical line at x+57, from y+30 to y+42, between the second and
            // third value columns.
            Pen thickLinePen = new Pen(Brushes.White, 1);
            thickLinePen.DashStyle = DashStyles.Solid;
            double textPosY = RESTART_POINT_CAPTION_POSITION_POINT.Y + 2;

            Point text1Point = new Point(textBasePoint.X + 57, textBasePoint.Y + textPosY);
            Point text2Point = new Point(textBasePoint.X + 57, textBasePoint.Y + textPosY + 12);

            drawingContext.DrawLine(thickLinePen, text1Point, text2Point);
        }

        /// <summary>
        /// This fills and outlines the box, draws row one and the row-two caption, and returns the
        /// text origin for the caller's remaining drawing. The origin is computed again from the
        /// adorned element rather than taken from popupRect, so the two agree only while both
        /// heights are 52.
        /// </summary>
        private Point RenderPopUpCommon(DrawingContext drawingContext, Rect popupRect, Pen borderPen,
                                        FormattedText actuationPointCaptionText, FormattedText actuationPointValueText, FormattedText resetPointCaptionText
        )
        {
            drawingContext.DrawRoundedRectangle(POPUP_WINDOW_BRUSH, borderPen, popupRect, POPUP_RADIUS_X, POPUP_RADIUS_Y);
            var rect = new Rect(AdornedElement.RenderSize);

            Point text1Point = new Point(
                rect.Right + POPUP_PADDING_LEFT,
                rect.Bottom - POPUP_HEIGHT_RAPIDTRIGGER_ENABLE);
            drawingContext.DrawText(actuationPointCaptionText, new Point(text1Point.X + ACTUATION_POINT_CAPTION_POSITION_POINT.X, text1Point.Y + ACTUATION_POINT_CAPTION_POSITION_POINT.Y));
            drawingContext.DrawText(actuationPointValueText, new Point(text1Point.X + ACTUATION_POINT_VALUE_POSITION_POINT.X, text1Point.Y + ACTUATION_POINT_VALUE_POSITION_POINT.Y));

            // This caption uses y 28, which is the same row as the value positions.
            drawingContext.DrawText(resetPointCaptionText, new Point(text1Point.X + RESET_POINT_CAPTION_POSITION_POINT.X, text1Point.Y + RESTART_POINT_CAPTION_POSITION_POINT.Y));

            return text1Point;
        }

        /// <summary>
        /// Captions use the normal-weight typeface and are left-aligned; values use the heavy one
        /// and are right-aligned. The changed brush applies only when isChanged is true.
        /// </summary>
        private static FormattedText GetFormattedText(string text, bool isCaption, bool isChanged = false)
        {
            // PixelsPerDip is taken from Application.Current.MainWindow, so a main window must
            // exist when this is rendered.
            var fmtText = new FormattedText(text,
                                       System.Globalization.CultureInfo.CurrentCulture,
                                       FlowDirection.LeftToRight,
                                       isCaption ? TYPEFACE_CAPTION : TYPEFACE_VALUE,
                                       FONT_SIZE,
                                       isChanged ? CHANGED_TEXT_BRUSH : DEFAULT_TEXT_BRUSH,
                                       VisualTreeHelper.GetDpi(Application.Current.MainWindow).PixelsPerDip
                                       );
            fmtText.TextAlignment = isCaption ? TextAlignment.Left : TextAlignment.Right;
            return fmtText;
        }
    }
}
