/*
 * A slider built on SyncableSlider that adds two adorners and a state model. OnApplyTemplate
 * captures the PART_Track track and its thumb. OnLoaded then runs, either at once or deferred to
 * Loaded, and builds a track adorner on the repeat button beyond the thumb and a clickable mark
 * adorner on the thumb before applying the current SliderState. Every SliderState change goes
 * through ChangeState, which forwards the state to both adorners and sets enabling, hit-testing,
 * focus and the two track visibility flags. TargetSliderValue changes are turned into a tick count
 * for the track adorner, which only exists after OnLoaded has run.
 */
using PCWidget.UIAdorner;
using PCWidget.Utility;
using PCWidget.ViewModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;

namespace PCWidget.View
{
    /// <summary>カスタムスライダー(ボタンによって利用タイミングが切り替わるもの）</summary>
    public class ActuationCustomSlider : SyncableSlider
    {
        /// <summary>
        /// 増加ボタン用調整用装飾
        /// </summary>
        private ActuationSliderTrackAdorner? _actuationSliderTrackIncreaseAdorner;

        /// <summary>
        /// Adorner layer looked up from the track's increase repeat button; it stays null while
        /// EditType has its default value, which skips the track adorner entirely.
        /// </summary>
        private AdornerLayer? _adornerLayerOfTrackIncreaseRepeatButton;


        /// <summary>
        /// つまみ単位用装飾
        /// </summary>
        private ActuationMarkAdorner? _actuationMarkAdorner;

        /// <summary>
        /// Passed together with the tick count to the track adorner's constructor; it has no other
        /// use here.
        /// </summary>
        private readonly double ONE_TICK_PIXEL_SIZE = 6;

        /// <summary>
        /// Layer that holds the mark adorner, looked up again from the thumb on each OnLoaded.
        /// </summary>
        private AdornerLayer? _adornerLayerOfThumb;

        /// <summary>
        /// Thumb of PART_Track; the mark adorner is attached to it and synthetic mouse presses are
        /// raised on it.
        /// </summary>
        private Thumb SliderThumb;

        private Track SliderTrack;

        /// <summary>スライダー編集種別</summary>
        public static readonly DependencyProperty EditTypeProperty =
            DependencyProperty.Register(
                nameof(EditType),
                typeof(ACTUATION_EDIT_TYPE),
                typeof(ActuationCustomSlider));

        /// <summary>
        /// Read only when the adorners are created: the default value disables the track adorner,
        /// and the value is handed to the mark adorner, so later changes do not reach an existing
        /// mark adorner.
        /// </summary>
        public ACTUATION_EDIT_TYPE EditType
        {
            get { return (ACTUATION_EDIT_TYPE)GetValue(EditTypeProperty); }
            set { SetValue(EditTypeProperty, value); }
        }

        /// <summary>スライダー状態</summary>
        public static readonly DependencyProperty SliderStateProperty =
            DependencyProperty.Register(
                nameof(SliderState),
                typeof(ACTUATION_EDIT_STATE),
                typeof(ActuationCustomSlider),
                new PropertyMetadata(ACTUATION_EDIT_STATE.Inertness, OnChangedSliderState));

        /// <summary>
        /// ON/OFFによって状態が変わる瞬間に値が変化するのを防ぐ
        /// </summary>
        public ACTUATION_EDIT_STATE SliderState
        {
            get { return (ACTUATION_EDIT_STATE)GetValue(SliderStateProperty); }
            set { SetValue(SliderStateProperty, value); }
        }

        /// <summary>
        /// スライダーの表示値(VMに影響させたくない値)
        /// MVVMを守るには、状態が変わる瞬間の値は別に管理するしかない
        /// </summary>
        public static readonly DependencyProperty TargetSliderValueProperty =
            DependencyProperty.Register(
                nameof(TargetSliderValue),
                typeof(double),
                typeof(ActuationCustomSlider),
                new PropertyMetadata(0d, OnChangedTargetSliderValueChanged));

        public double TargetSliderValue
        {
            get { return (double)GetValue(TargetSliderValueProperty); }
            set { SetValue(TargetSliderValueProperty, value); }
        }

        /// <summary>
        /// Set by ChangeState, true only in the Inertness state; OnApplyTemplate resets it to
        /// false.
        /// </summary>
        public static readonly DependencyProperty IsVisibilityHideTrackProperty =
            DependencyProperty.Register(
                nameof(IsVisibilityHideTrack),
                typeof(bool),
                typeof(ActuationCustomSlider),
                new PropertyMetadata(false));

        public bool IsVisibilityHideTrack
        {
            get { return (bool)GetValue(IsVisibilityHideTrackProperty); }
            set { SetValue(IsVisibilityHideTrackProperty, value); }
        }

        /// <summary>
        /// Set by ChangeState, true only in the HideAndStandby state; OnApplyTemplate also resets
        /// it to false.
        /// </summary>
        public static readonly DependencyProperty IsVisibilityNotUniqueTrackProperty =
            DependencyProperty.Register(
                nameof(IsVisibilityNotUniqueTrack),
                typeof(bool),
                typeof(ActuationCustomSlider),
                new PropertyMetadata(false));

        public bool IsVisibilityNotUniqueTrack
        {
            get { return (bool)GetValue(IsVisibilityNotUniqueTrackProperty); }
            set { SetValue(IsVisibilityNotUniqueTrackProperty, value); }
        }

        /// <summary>
        /// Copied onto the track's Height once in OnApplyTemplate; the property has no change
        /// callback, so later values are not applied until the template is applied again.
        /// </summary>
        public static readonly DependencyProperty TrackHeightProperty =
            DependencyProperty.Register(
                nameof(TrackHeight),
                typeof(double),
                typeof(ActuationCustomSlider),
                new PropertyMetadata((double)0));

        /// <summary>
        /// バー高さ
        /// </summary>
        public double TrackHeight
        {
            get { return (double)GetValue(TrackHeightProperty); }
            set { SetValue(TrackHeightProperty, value); }
        }

        /// <summary>
        /// Given to the mark adorner when it is first created; later changes are not forwarded to
        /// it.
        /// </summary>
        public static readonly DependencyProperty MarkRotationProperty =
            DependencyProperty.Register(
                nameof(MarkRotation),
                typeof(double),
                typeof(ActuationCustomSlider),
                new PropertyMetadata((double)0));

        public double MarkRotation
        {
            get { return (double)GetValue(MarkRotationProperty); }
            set { SetValue(MarkRotationProperty, value); }
        }

        public static readonly DependencyProperty SliderOrientationProperty =
            DependencyProperty.Register(
                nameof(SliderOrientation),
                typeof(ACTUATION_SLIDER_ORIENTATION),
                typeof(ActuationCustomSlider));

        /// <summary>
        /// スライダーの方向
        /// </summary>
        public ACTUATION_SLIDER_ORIENTATION SliderOrientation
        {
            get { return (ACTUATION_SLIDER_ORIENTATION)GetValue(SliderOrientationProperty); }
            set { SetValue(SliderOrientationProperty, value); }
        }

        /// <summary>
        /// Overrides the base class's command argument with the current EditType.
        /// </summary>
        protected override object NotValueChangedOnMouseUpCommandArg
        {
            get
            {
                return EditType;
            }
        }

        /// <summary>
        /// Vertical layout is decided by SliderOrientation, not by the inherited Orientation
        /// property.
        /// </summary>
        protected override bool IsVertical()
        {
            return (this.SliderOrientation == ACTUATION_SLIDER_ORIENTATION.Vertical);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (GetTemplateChild("PART_Track") is Track track)
            {
                SliderTrack = track;
                SliderThumb = track.Thumb;
            }
            // The template must provide a Track named PART_Track, because SliderTrack is
            // dereferenced here without a check.
            SliderTrack.Height = this.TrackHeight;
            IsVisibilityHideTrack = false;
            IsVisibilityNotUniqueTrack = false;
            // When the template is applied to a control that is already loaded, the pending Loaded
            // has already passed, so the adorners are set up immediately.
            if (IsLoaded)
            {
                OnLoaded(this, null);
            }
            else
            {
                Loaded += OnLoaded;
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs? e)
        {
            PreviewMouseLeftButtonUp += OnEventPreviewMouseLeftButtonUp;

            // 目盛り外の装飾
            if (this.EditType != default(ACTUATION_EDIT_TYPE))
            {
                this._adornerLayerOfTrackIncreaseRepeatButton = AdornerLayer.GetAdornerLayer(this.SliderTrack.IncreaseRepeatButton);
            }
            if (_adornerLayerOfTrackIncreaseRepeatButton != null)
            {
                if (_actuationSliderTrackIncreaseAdorner == null)
                {
                    // 装飾の元となる要素
                    UIElement? IncreaseRepeatButton;
                    // With IsDirectionReversed the track swaps the repeat buttons' positions, so
                    // the decrease button is adorned instead; the layer is still the one found
                    // from the increase button.
                    if (this.IsDirectionReversed)
                    {
                        IncreaseRepeatButton = this.SliderTrack.DecreaseRepeatButton;
                    }
                    else
                    {
                        IncreaseRepeatButton = this.SliderTrack.IncreaseRepeatButton;
                    }
                    if (IncreaseRepeatButton != null)
                    {
                        var tickCount = this.GetSliderTickCount();
                        _actuationSliderTrackIncreaseAdorner = new ActuationSliderTrackAdorner(IncreaseRepeatButton, this.SliderTrack, this.IsDirectionReversed, tickCount, ONE_TICK_PIXEL_SIZE);
                        // The TargetSliderValue callback returns early while the adorner is null,
                        // so it is replayed here with the current value to size the new adorner at
                        // once.
                        OnChangedTargetSliderValueChanged(this, new DependencyPropertyChangedEventArgs(TargetSliderValueProperty, this.TargetSliderValue, this.TargetSliderValue));
                    }
                }
                else
                {
                    // On a repeated OnLoaded the existing adorner is kept and only redrawn before
                    // it is added to the layer again.
                    _actuationSliderTrackIncreaseAdorner.InvalidateVisual();
                }

                if (_actuationSliderTrackIncreaseAdorner != null)
                {
                    AdornerUtility.AddAdornerToLayer(_adornerLayerOfTrackIncreaseRepeatButton, _actuationSliderTrackIncreaseAdorner);
                }
            }
            // The mark adorner does not depend on EditType; it is created whenever the thumb has
            // an adorner layer.
            this._adornerLayerOfThumb = AdornerLayer.GetAdornerLayer(this.SliderThumb);
            if (_adornerLayerOfThumb != null)
            {
                if (_actuationMarkAdorner == null)
                {
                    _actuationMarkAdorner = new ActuationMarkAdorner(this.SliderThumb, this.EditType, this.MarkRotation);
                    // A click on the mark is routed to CallDelegateActionClickMark, which presses
                    // the thumb.
                    _actuationMarkAdorner.DelegateActioClickMark += CallDelegateActionClickMark;
                }
                else
                {
                    _actuationMarkAdorner.InvalidateVisual();
                }
                AdornerUtility.AddAdornerToLayer(_adornerLayerOfThumb, _actuationMarkAdorner);
            }
            // SliderState's change callback only runs when the value changes, so the current
            // state, including the Inertness default, is applied here once the adorners exist.
            ChangeState(SliderState);
        }

        protected virtual void CallDelegateActionClickMark()
        {
            // Builds a synthetic left-button press with timestamp 0 and raises it on the thumb, so
            // the thumb handles it like a direct press; focus then moves to the slider.
            var proc = new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left) { RoutedEvent = MouseLeftButtonDownEvent, Source = SliderThumb };
            SliderThumb.RaiseEvent(proc);
            this.Focus();
        }

        private void OnEventPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Every left-button release previewed by the slider is forwarded to the mark adorner.
            _actuationMarkAdorner?.CallOnEventPreviewMouseLeftButtonUp();
        }

        /// <summary>
        /// ステートによって表示非表示を切り替える
        /// </summary>
        private void ChangeState(ACTUATION_EDIT_STATE newState)
        {
            // When this is called from the SliderState callback the value is already set, so
            // SetCurrentValue finds no change and does not re-enter; it also leaves any binding on
            // the property in place.
            SetCurrentValue(SliderStateProperty, newState);

            _actuationMarkAdorner?.ChangeState(newState);
            _actuationSliderTrackIncreaseAdorner?.ChangeState(newState);
            // Any state other than the four handled below is only passed on to the adorners.
            if (newState == ACTUATION_EDIT_STATE.Active)
            {
                this.IsVisibilityHideTrack = false;
                this.IsVisibilityNotUniqueTrack = false;
                this.IsEnabled = true;
                this.IsHitTestVisible = true;
                this.Focusable = true;
                // Active and CantOperate refresh StringValue from Value with
                // NumberOfFractionalDigits decimals in invariant culture; for example, Value 2.5
                // with 2 digits gives "2.50".
                this.StringValue = Value.ToString($"F{NumberOfFractionalDigits}", CultureInfo.InvariantCulture);
            }
            else if (newState == ACTUATION_EDIT_STATE.Inertness)
            {
                // Inertness hides the track and makes the slider disabled, unclickable and
                // unfocusable; StringValue is left as it was.
                this.IsVisibilityHideTrack = true;
                this.IsVisibilityNotUniqueTrack = false;
                this.IsEnabled = false;
                this.IsHitTestVisible = false;
                this.Focusable = false;
            }
            else if (newState == ACTUATION_EDIT_STATE.HideAndStandby)
            {
                // HideAndStandby stays fully operable and raises only the not-unique flag.
                this.IsVisibilityHideTrack = false;
                this.IsVisibilityNotUniqueTrack = true;
                this.IsEnabled = true;
                this.IsHitTestVisible = true;
                this.Focusable = true;
            }
            else if (newState == ACTUATION_EDIT_STATE.CantOperate)
            {
                // CantOperate stays enabled but ignores mouse hits and keyboard focus.
                this.IsVisibilityHideTrack = false;
                this.IsVisibilityNotUniqueTrack = false;
                this.IsEnabled = true;
                this.IsHitTestVisible = false;
                this.Focusable = false;
                this.StringValue = Value.ToString($"F{NumberOfFractionalDigits}", CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// スライダー状態に応じて表示非表示を切り替える
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnChangedSliderState(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ActuationCustomSlider instance)
            {
                instance.ChangeState((ACTUATION_EDIT_STATE)e.NewValue);
            }
        }

        private static void OnChangedTargetSliderValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ActuationCustomSlider instance)
            {
                // Values set before OnLoaded creates the adorner are dropped here, and OnLoaded
                // replays the current value.
                if (instance._actuationSliderTrackIncreaseAdorner == null)
                {
                    return;
                }

                // Value and TickFrequency are both scaled by 10 and truncated, so the integer
                // division counts whole ticks reached; for example, value 1.5 with TickFrequency
                // 0.5 gives 15 / 5 = 3, and the decrement leaves 2 for the adorner.
                var targetSliderValue = (int)((double)e.NewValue * 10);
                // A TickFrequency below 0.1 truncates to 0, so the unscaled values are divided instead.
                var targetSliderTickFrequency = (int)(instance.TickFrequency * 10);
                // Fallback example: TickFrequency 0.0625 scales to 0, so value 0.5 / 0.0625 = 8,
                // which becomes 7 after the decrement; a TickFrequency of zero or less gives 0.
                int tickOver = targetSliderTickFrequency > 0 ? targetSliderValue / targetSliderTickFrequency : (instance.TickFrequency > 0 ? (int)((double)e.NewValue / instance.TickFrequency) : 0);
                // One tick is subtracted and the result is clamped at zero, so every value below
                // two ticks yields 0.
                tickOver -= 1;
                if (tickOver < 0)
                {
                    tickOver = 0;
                }
                instance._actuationSliderTrackIncreaseAdorner.UpdateinvalidAreaLength(tickOver);
            }
        }

        /// <summary>
        /// スライダーの目盛りの数を取得する
        /// </summary>
        /// <returns></returns>
        public int GetSliderTickCount()
        {
            // A TickFrequency of zero or less counts as no ticks instead of being used as a
            // divisor.
            if(this.TickFrequency <= 0)
            {
                return 0;
            }

            // Both ends of the range are counted: Minimum 0, Maximum 4 and TickFrequency 0.5 give
            // 8 + 1 = 9, and a range that is not a whole multiple is truncated first, so 0 to 1
            // with 0.3 gives 3 + 1 = 4.
            return (int)((this.Maximum - this.Minimum) / this.TickFrequency) + 1;
        }
    }
}
