/*
 * Backs the mouse function settings screen: DPI, lift-off distance, report rate, motion sync and
 * angle snap of the current profile, plus the visibility of dongle-only controls. DPI is held
 * three ways: as a number clamped to 100–30000 in steps of 50, as text, and as a slider position.
 * The setters and commands convert among these. The slider gives its first half to 100–1600 and
 * its second half to 1600–30000. Text-box commands raise the shared _isTextInput flag so the next
 * DpiTextValue change is parsed into DPIValue, which clears the flag before rewriting the text.
 * OnCurrentProfileChanged reloads every value without running the setters.
 */
using System;
using System.Linq;
using System.Reflection;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using PCWidget.Communication;
using PCWidget.Utility;
using PCWidget.Model;
using static PCWidget.Communication.MouseParam;
using PCWidget.View;
using System.Windows.Media.Effects;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// マウスの機能設定 画面用のViewModel クラス
    /// </summary>
    public class MouseFunctionSettingsViewModel : MouseViewModelBase
    {
        /// <summary>
        /// テキストからの入力か
        /// </summary>
        private bool _isTextInput;

        /// <summary>
        /// 本体の通信プロトコル
        /// </summary>
        private COMMUNICATION_PROTOCOL _protocol;

        /// <summary>
        /// ドングル時にのみ表示するコントロールのVisibility
        /// </summary>
        private Visibility _dongleOnlyVisibility;

        /// <summary>
        /// 次のDPIの差異情報
        /// </summary>
        private NextDPISliderValueInfo _nextIncrementInfo;

        /// <summary>
        /// 次の入力時に何%再設定されるか
        /// </summary>
        private decimal _nextIncrementValue;

        /// <summary>
        /// 変更前のスライダー値
        /// </summary>
        private decimal _beforeSliderValue;

        /// <summary>
        /// DPIスライダー値
        /// </summary>
        private decimal _dpiSliderValue;

        /// <summary>
        /// DPIテキスト値
        /// </summary>
        private string _dpiTextValue;

        /// <summary>
        /// DPI
        /// </summary>
        private ushort _dpiValue;

        /// <summary>
        /// LOD
        /// </summary>
        private LOD _lod;

        /// <summary>
        /// 転送レート
        /// </summary>
        private REPORT_RATE _pollingRate;

        /// <summary>
        /// モーションシンク
        /// </summary>
        private bool _motionSync;

       /// <summary>
        /// アングルスナップ
        /// </summary>
        private bool _angleSnap;

        /// <summary>
        /// 最小値
        /// </summary>
        public static readonly double DPI_MIN_VALUE = 100;

        /// <summary>
        /// 最大値
        /// </summary>
        public static readonly double DPI_MAX_VALUE = 30000;

        /// <summary>
        /// 増減値
        /// </summary>
        public static readonly int DPI_INCREMENTAL_VALUE = 50;

        /// <summary>
        /// DPI情報を変換する計算式の条件
        /// </summary>
        private readonly static DPIConvertParam DPI_CONVERT_PARAM = new DPIConvertParam
        {
            MiddleValue = 1600,
            FirstPercentage = 50
        };

        /// <summary>
        /// Only hands both dependencies to MouseViewModelBase. DPI, text, slider and
        /// _nextIncrementInfo keep their defaults (the step info stays null) until
        /// OnCurrentProfileChanged or the DPIValue setter fills them.
        /// </summary>
        internal MouseFunctionSettingsViewModel(MainViewModel mainViewModel, MouseCommunication mouseCommunication) : 
            base(mainViewModel, mouseCommunication)
        {
        }

        /// <summary>
        /// 操作対象を指定するプロパティ<para/>
        /// 更新対象のプロファイルを指定して保存する配列を返す
        /// </summary>
        public override string[][] TargetProfileProperties
            => new string[][] { new[] { nameof(MouseProfile.ProfileFunction), nameof(ProfileFunctionElement.Dpi) ,
                nameof(ProfileFunctionElement.Lod) ,nameof(ProfileFunctionElement.MotionSync) ,nameof(ProfileFunctionElement.ReportRate) ,nameof(ProfileFunctionElement.SensorSnap) } };

        /// <summary>
        /// 本体の通信プロトコル
        /// </summary>
        public COMMUNICATION_PROTOCOL Protocol
        {
            get => _protocol;
            set
            {
                SetProperty(ref _protocol, value);
                // Every protocol assignment also recomputes DongleOnlyVisibility: MOUSE_DONGLE
                // gives Visible and any other protocol gives Collapsed.
                DongleOnlyVisibility = SetVisibility(value);
            }
        }

        /// <summary>
        /// ドングル時にのみ表示するコントロールのVisibility
        /// </summary>
        public System.Windows.Visibility DongleOnlyVisibility
        {
            get => _dongleOnlyVisibility;
            set => SetProperty(ref _dongleOnlyVisibility, value);
        }

        /// <summary>
        /// 次の入力時に何%再設定されるか
        /// </summary>
        public decimal NextIncrementValue
        {
            get => _nextIncrementValue;
            set => SetProperty(ref _nextIncrementValue, value);
        }

        /// <summary>
        /// DPIスライダー値
        /// </summary>
        public decimal DPISliderValue
        {
            get => _dpiSliderValue;
            set
            {
                // スライダー値更新前に値を保存
                _beforeSliderValue = _dpiSliderValue;
                // The old position is recorded even when SetProperty finds no change. The DPIValue
                // setter compares it with DPISliderValue to tell whether an unchanged DPI came
                // from moving the slider up or down.
                SetProperty(ref _dpiSliderValue, value);
            }
        }

        /// <summary>
        /// DPIテキスト入力時に期待された形式かを判断する
        /// </summary>
        public string DpiTextValue
        {
            get => _dpiTextValue;
            set
            {
                // Parsing runs only when the text really changed and a text-box command has set
                // _isTextInput. Writes made while the flag is false, such as the slider drag
                // preview and the rewrite at the end of the DPIValue setter, are only stored and
                // notified.
                if (SetProperty(ref _dpiTextValue, value) && _isTextInput)
                {
                    if (!string.IsNullOrEmpty(_dpiTextValue))
                    {
                        // Empty text is skipped here; Enter on an empty box is handled by
                        // DPITextPreviewKeyDownCommand instead. Text that is not a whole
                        // non-negative number, or is too large for uint, fails TryParse and leaves
                        // DPIValue unchanged.
                        if (uint.TryParse(_dpiTextValue, out uint textToIntValue))
                        {
                            // The parsed number is clamped and snapped before assignment: typed
                            // 1234 becomes 1250, 40000 becomes 30000 and 20 becomes 100. When the
                            // accepted value differs from what was typed, the backing field is
                            // overwritten with it directly, without raising a further change
                            // notification.
                            DPIValue = CheckDPIValue(textToIntValue);
                            // 入力値と登録値が異なる場合
                            if (DPIValue != textToIntValue)
                            {
                                // 入力値を再設定
                                _dpiTextValue = Convert.ToString(DPIValue);

                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// DPI
        /// </summary>
        public ushort DPIValue
        {
            get => _dpiValue;
            set
            {
                // Callers may pass raw or out-of-range numbers, because the value is clamped to
                // 100–30000 and snapped to a 50 step first. The one-step slider distances are
                // rebuilt for the accepted value before any comparison with the old DPI.
                ushort value2 = CheckDPIValue(value);
                // 次の増減情報の生成
                _nextIncrementInfo = new NextDPISliderValueInfo(value2);
                // 値が同じままの場合
                if (value2 == _dpiValue)
                {
                    // 入力方向はスライダー値から
                    if (_beforeSliderValue < DPISliderValue)
                    {
                        // The DPI did not change but the slider moved upward, so the shown step
                        // becomes the slider distance of one 50-DPI step up from this value.
                        NextIncrementValue = _nextIncrementInfo.Increment;
                    }
                    else
                    {
                        // 丁度真ん中の数値の場合
                        if (DPI_CONVERT_PARAM.MiddleValue.Equals(value2))
                        {
                            // 現在の設定値
                            if (NextIncrementValue.Equals(_nextIncrementInfo.Increment))
                            {
                                // 1Plus先に進め再設定の準備
                                value2 = CheckDPIValue((ushort)(value2 - DPI_INCREMENTAL_VALUE));
                                // 再変換したスライダー値を更新
                                DPISliderValue = ConvertSliderValue(value2);
                            }
                        }
                        // 1600 is the boundary between the slider halves, where one step down
                        // spans far more slider units than one step up. If the shown step still
                        // equals the upward step, the value drops to 1550 and the slider is moved
                        // there before the downward step is shown. Other unchanged values just
                        // show the downward step.
                        NextIncrementValue = _nextIncrementInfo.Decrement;
                    }
                }
                else
                {
                    // For a real change, its direction picks the step shown. Going 800 to 850
                    // shows the Increment computed for 850; going 850 to 800 shows the Decrement
                    // computed for 800.
                    if (_dpiValue < value2)
                    {
                        NextIncrementValue = _nextIncrementInfo.Increment;
                    }
                    else
                    {
                        NextIncrementValue = _nextIncrementInfo.Decrement;
                    }
                }

                // DPI値
                bool result =
                    SetProfileProperty(ref _dpiValue, value2,
                    nameof(MouseProfile.ProfileFunction), nameof(ProfileFunctionElement.Dpi), MouseParam.profileFunction, nameof(ProfileFunctionElement.Dpi)
                    , null, MOUSE_COMMAND.SET_DPI_LEVEL_VALUE);

                // The call above gets the ProfileFunction.Dpi path, MouseParam.profileFunction and
                // the SET_DPI_LEVEL_VALUE command. A DPI change is logged only when it returns
                // true.
                if (result)
                {
                    Logger.Current.MouseSetting(Logger.TRIGGER_CHANGING, MouseSettingItem.dpi, MouseParam, MouseParam.Profile);
                }

                // The flag is cleared before DpiTextValue is written, so that setter does not
                // parse again and call back into this one. Only text-driven changes move the
                // slider here; in the other branch DPISliderValue is left as it is.
                if (_isTextInput)
                {
                    _isTextInput = false;
                    // DPIスライダー値
                    DPISliderValue = ConvertSliderValue(value2);
                    // DPIテキスト値
                    DpiTextValue = _dpiValue.ToString();
                }
                else
                {
                    // DPIテキスト値
                    DpiTextValue = _dpiValue.ToString();
                }
            }
        }

        /// <summary>
        /// LOD
        /// </summary>
        public LOD Lod
        {
            get => _lod;
            set
            {
                // Enum.ToObject rebuilds the same LOD member from the value. As with DPI, the
                // change goes through SetProfileProperty with the SET_LOD_LEVEL command and is
                // logged only on a true result.
                bool result =
                SetProfileProperty(ref _lod, (LOD)Enum.ToObject(typeof(LOD), value),
                    nameof(MouseProfile.ProfileFunction), nameof(ProfileFunctionElement.Lod), MouseParam.profileFunction, nameof(ProfileFunctionElement.Lod)
                    , null, MOUSE_COMMAND.SET_LOD_LEVEL);

                if (result)
                {
                    Logger.Current.MouseSetting(Logger.TRIGGER_CHANGING, MouseSettingItem.lod, MouseParam, MouseParam.Profile);
                }
            }
        }

        /// <summary>
        /// 転送レート
        /// </summary>
        public REPORT_RATE PollingRate
        {
            get => _pollingRate;
            set
            {
                // Unlike DPI and LOD, the report rate, motion sync and angle snap setters only
                // write the current profile's ProfileFunction when the value changed. No command
                // is passed and nothing is logged.
                if (SetProperty(ref _pollingRate, value))
                {
                    CurrentProfile.ProfileFunction.ReportRate = _pollingRate;
                }
            }
        }

        /// <summary>
        /// モーションシンク
        /// </summary>
        public bool MotionSync
        {
            get => _motionSync;
            set
            {
                if (SetProperty(ref _motionSync, value))
                {
                    // true is stored as 1 and false as 0 through the switch enum.
                    // OnCurrentProfileChanged reads it back with Convert.ToBoolean, so any
                    // non-zero stored value shows as on.
                    CurrentProfile.ProfileFunction.MotionSync = (MOTION_SYNC_SWITCH)Convert.ToByte(_motionSync);
                }
            }
        }

        /// <summary>
        /// アングルスナップ
        /// </summary>
        public bool AngleSnap
        {
            get => _angleSnap;
            set
            {
                if (SetProperty(ref _angleSnap, value))
                {
                    // Same 1/0 mapping as MotionSync, stored in ProfileFunction.SensorSnap.
                    CurrentProfile.ProfileFunction.SensorSnap = (SENSOR_SNAP_SWITCH)Convert.ToByte(_angleSnap);
                }
            }
        }

        /// <summary>
        /// DPI操作のマウスクリックイベント発火ボタンのCommand
        /// </summary>
        public RelayCommand DPIAdjustmentCommand
        {
            // Each read builds a new RelayCommand. The parameter must be mouse-button or key event
            // args; anything else throws ArgumentException.
            get => new RelayCommand(param =>
            {
                if (param is MouseButtonEventArgs mouseEvent)
                {
                    if (mouseEvent.Source is ContentControl view)
                    {
                        AdjustmentSliderValue(view);
                    }
                }
                else if (param is KeyEventArgs keyboardEvent)
                {
                    // From the keyboard only Space triggers the +/- adjustment. Every other key is
                    // marked handled, so that event stops being passed on.
                    if (Key.Space == keyboardEvent.Key)
                    {
                        if (keyboardEvent.Source is ContentControl view)
                        {
                            AdjustmentSliderValue(view);
                        }
                    }
                    else
                    {
                        keyboardEvent.Handled = true;
                    }
                }
                else
                {
                    throw new ArgumentException($"param -> {param}");
                }
            }
            );
        }

        /// <summary>
        /// スライダー値調整
        /// </summary>
        /// <param name="fireControl">イベント発火元</param>
        private void AdjustmentSliderValue(ContentControl fireControl)
        {
            // The source control must host an Image whose Tag is "+" or "-". Other content does
            // nothing, and any other tag throws ArgumentException.
            if (fireControl.Content is Image image)
            {
                ushort adjustmentValue;

                // RepeatButtonのTagにより動作を分岐
                string tag = Convert.ToString(image.Tag);
                switch (tag)
                {
                    case "+":
                        // No limit is applied here. At 100 a minus press yields 50, which the
                        // DPIValue setter clamps back to 100; at 30000 a plus press yields 30050,
                        // clamped to 30000.
                        adjustmentValue = (ushort)(DPIValue + DPI_INCREMENTAL_VALUE);
                        break;
                    case "-":
                        adjustmentValue = (ushort)(DPIValue - DPI_INCREMENTAL_VALUE);
                        break;
                    default:
                        throw new ArgumentException($"invalid value(param1) -> {tag}");
                }

                // 調整後のAPIの値からスライダー値に変換
                decimal stepResult = ConvertSliderValue(adjustmentValue);
                // スライダーの値を設定
                DPISliderValue = stepResult;
                // The DPI is read back from the new slider position rather than taken from
                // adjustmentValue, and DPISliderValue was set first so _beforeSliderValue holds
                // the old position. For example, 1600 plus one step sits just past half the slider
                // and converts back to 1650.
                DPIValue = ConvertDPIValue(_dpiSliderValue);
            }
        }

        /// <summary>
        /// DPI テキスト入力を監視するCommand
        /// </summary>
        public RelayCommand UpdateDPIValueNoticingCommand
            => new RelayCommand(param =>
            {
                // The text that would result is built by inserting the typed fragment at the
                // caret; any selected text is not removed in this preview.
                if (param is TextCompositionEventArgs textInput)
                {
                    // TextBox情報の取得
                    if (textInput.Source is TextBox targetTextBox)
                    {
                        // TextBoxの入力状態 格子
                        string tmpTextValue = targetTextBox.Text.Insert(targetTextBox.SelectionStart, textInput.Text);
                        if (!string.IsNullOrWhiteSpace(tmpTextValue))
                        {
                            // The flag is raised only when the resulting number differs from the
                            // current DPI, so the following DpiTextValue change is parsed.
                            // Non-numeric or blank results leave both the flag and Handled
                            // untouched.
                            if (uint.TryParse(tmpTextValue, out uint inputedTextValue))
                            {
                                // テキスト入力したいでフラグ変更
                                _isTextInput = inputedTextValue != DPIValue;
                                // 入力イベントの見届け
                                textInput.Handled = false;
                            }
                        }

                    }
                }
            });

        /// <summary>
        /// DPI テキスト入力の制限コマンド
        /// </summary>
        public RelayCommand DPITextPreviewKeyDownCommand
            => new RelayCommand(param =>
            {
                // Enter on an empty box commits the minimum DPI of 100 through DPIValue with
                // _isTextInput set, which also refills the text and moves the slider.
                if (param is KeyEventArgs)
                {
                    if (param is KeyEventArgs textPreview)
                    {
                        // TextBox情報の取得
                        if (textPreview.Source is TextBox targetTextBox)
                        {
                            // TextBoxの入力状態 格子
                            string textValue = targetTextBox.Text;

                            // Enter と テキストボックスが空欄の場合
                            if (Key.Enter == textPreview.Key && string.IsNullOrEmpty(textValue))
                            {
                                // テキスト入力したいでフラグ変更
                                _isTextInput = true;
                                // 最低値に変更
                                DPIValue = Convert.ToUInt16(DPI_MIN_VALUE);
                            }
                            // Delete または BackSpace の場合
                            if (Key.Delete == textPreview.Key || Key.Back == textPreview.Key)
                            {
                                // After Delete or Backspace the shortened text is parsed when
                                // DpiTextValue changes. If the box becomes empty, that setter
                                // skips it and the flag stays raised.
                                _isTextInput = true;
                            }
                        }
                    }
                }
            });

        /// <summary>
        /// DPI 値をスライダーで操作している場合のCommand
        /// </summary>
        public RelayCommand SliderDragValueChangingCommand
        => new RelayCommand(param =>
        {
            if (param is double sliderDragValue)
            {
                // During a drag only the text box follows the slider: the position is converted to
                // DPI, not clamped, and written to DpiTextValue. That write parses and commits
                // nothing unless _isTextInput is set.
                ushort convertSliderValue = ConvertDPIValue(Convert.ToDecimal(sliderDragValue));
                DpiTextValue = Convert.ToString(convertSliderValue);
            }
        });

        /// <summary>
        /// 増減値を更新するCommand
        /// </summary>
        public RelayCommand UpdateIncrementValueCommand
        => new RelayCommand(param =>
        {
            // Handles slider keys in two passes over the same key. The first sets
            // NextIncrementValue from _nextIncrementInfo, which must already be built. A key
            // outside the six handled ones throws ArgumentException.
            if (param is KeyEventArgs)
            {
                if (param is KeyEventArgs directionPress)
                {
                    decimal nextFurtherValue;

                    switch (directionPress.Key)
                    {
                        case Key.Right:
                            nextFurtherValue = _nextIncrementInfo.Increment;
                            break;

                        case Key.Left:
                            nextFurtherValue = _nextIncrementInfo.Decrement;
                            break;

                        case Key.PageUp:
                            // PageUp and PageDown show ten times the one-step slider distance
                            // measured at the current DPI.
                            nextFurtherValue = _nextIncrementInfo.Increment * 10;
                            break;

                        case Key.PageDown:
                            nextFurtherValue = _nextIncrementInfo.Decrement * 10;
                            break;

                        case Key.Home:
                            nextFurtherValue = Convert.ToDecimal(DPI_MAX_VALUE);
                            break;

                        case Key.End:
                            nextFurtherValue = Convert.ToDecimal(DPI_MAX_VALUE);
                            break;
                        default:
                            throw new ArgumentException($"invalid value(param1) -> {directionPress.Key}");
                    }

                    // 増減値を更新
                    NextIncrementValue = nextFurtherValue;

                    // The current DPI is recomputed from the slider's own Value, not from
                    // DPIValue. The new value updates only the step info and the text box;
                    // DPIValue itself is not set here.
                    if (directionPress.OriginalSource is CustomSlider slider)
                    {
                        // 現在のスライダー値のDPI
                        ushort currentValue = ConvertDPIValue(Convert.ToDecimal(slider.Value));
                        // 増減後のDPI
                        ushort nextValue;

                        switch (directionPress.Key)
                        {
                            case Key.Right:
                                // Right and Left move one step of 50, PageUp and PageDown move ten
                                // steps (500), Home jumps to 100 and End to 30000. For example, a
                                // slider at 1600 with PageUp gives 2100.
                                nextValue = (ushort)(currentValue + DPI_INCREMENTAL_VALUE);
                                break;

                            case Key.Left:
                                nextValue = (ushort)(currentValue - DPI_INCREMENTAL_VALUE);
                                break;

                            case Key.PageUp:
                                nextValue = (ushort)(currentValue + DPI_INCREMENTAL_VALUE * 10);
                                break;

                            case Key.PageDown:
                                nextValue = (ushort)(currentValue - DPI_INCREMENTAL_VALUE * 10);
                                break;

                            case Key.Home:
                                nextValue = Convert.ToUInt16(DPI_MIN_VALUE);
                                break;

                            case Key.End:
                                nextValue = Convert.ToUInt16(DPI_MAX_VALUE);
                                break;
                            default:
                                throw new ArgumentException($"invalid value(param1) -> {directionPress.Key}");
                        }

                        _nextIncrementInfo = new NextDPISliderValueInfo(nextValue);
                        DpiTextValue = Convert.ToString(nextValue);

                    }
                }
            }
        });

        /// <summary>
        /// 数値変換のCommand
        /// </summary>
        public RelayCommand ConvertDPIValueCommand
        => new RelayCommand(param =>
        {
            // Defaults to the slider position of the current DPI, so an unrecognised parameter
            // re-commits the current value. An object array must carry the slider value as its
            // second element, with at least two elements present; a plain double is used directly.
            double convertSource = Convert.ToDouble(ConvertSliderValue(DPIValue));
            if (param is object[] objects)
            {
                if (objects[1] is double mouseValueCapture)
                {
                    convertSource = mouseValueCapture;
                }
            }
            else if (param is double sliderValueChanged)
            {
                convertSource = sliderValueChanged;
            }

            ushort convertValue = ConvertDPIValue(Convert.ToDecimal(convertSource));
            // The converted value is clamped and snapped before assignment. For example, a slider
            // at three quarters of its maximum converts to 15800.
            DPIValue = CheckDPIValue(convertValue);

        });

        /// <summary>
        /// DPIの設定値に値が設定可能か確認する
        /// </summary>
        /// <param name="value"></param>
        private static ushort CheckDPIValue(uint value)
        {
            // Clamps to 100–30000, then snaps to the nearest multiple of 50, with a remainder of
            // exactly 25 rounding down. Examples: 99 → 100, 1225 → 1200, 1226 → 1250, 29990 →
            // 30000, 30001 → 30000. Since 30000 is itself a multiple of 50, rounding up cannot
            // exceed it.
            if (DPI_MIN_VALUE > value)
            {
                return Convert.ToUInt16(DPI_MIN_VALUE);
            }
            else if (DPI_MAX_VALUE < value)
            {
                return Convert.ToUInt16(DPI_MAX_VALUE);
            }
            else
            {
                int modulusReruslt = (int)value % DPI_INCREMENTAL_VALUE;
                // The ushort cast cannot overflow, because value is at most 30000 in this branch.
                ushort readjustmentValue = (ushort)value;
                if (0 < modulusReruslt)
                {
                    // Integer division drops the remainder first, so 1226 / 50 * 50 gives 1200,
                    // and the step is added back when the remainder exceeds 25.
                    readjustmentValue = Convert.ToUInt16(readjustmentValue / DPI_INCREMENTAL_VALUE * DPI_INCREMENTAL_VALUE);
                    if (25 < modulusReruslt)
                    {
                        readjustmentValue += (ushort)DPI_INCREMENTAL_VALUE;
                    }
                }
                return readjustmentValue;
            }

        }

        /// <summary>
        /// ドングル限定項目の可視・非可視を設定
        /// </summary>
        /// <param name="target">対象(ドングル、有線）</param>
        /// <returns>ドングル限定項目の可視・非可視</returns>
        private static Visibility SetVisibility(COMMUNICATION_PROTOCOL target)
        {
            if (target.Equals(COMMUNICATION_PROTOCOL.MOUSE_DONGLE))
            {
                return Visibility.Visible;
            }
            else
            {
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Reloads every displayed setting from CurrentProfile by writing backing fields and
        /// raising notifications directly. No setter logic runs: no profile write, command,
        /// logging, text parsing or step-direction handling. DPI is loaded first because the step
        /// info and the text are derived from _dpiValue.
        /// </summary>
        protected override void OnCurrentProfileChanged()
        {
            base.OnCurrentProfileChanged();

            _dpiValue = CurrentProfile.ProfileFunction.Dpi;
            RaisePropertyChanged(nameof(DPIValue));

            _nextIncrementInfo = new NextDPISliderValueInfo(_dpiValue);
            // After a reload the upward one-step distance is shown by default.
            NextIncrementValue = _nextIncrementInfo.Increment;

            _dpiTextValue = Convert.ToString(_dpiValue);
            RaisePropertyChanged(nameof(DpiTextValue));

            _dpiSliderValue = ConvertSliderValue(CurrentProfile.ProfileFunction.Dpi);
            RaisePropertyChanged(nameof(DPISliderValue));

            _lod = CurrentProfile.ProfileFunction.Lod;
            RaisePropertyChanged(nameof(Lod));

            _pollingRate = CurrentProfile.ProfileFunction.ReportRate;
            RaisePropertyChanged(nameof(PollingRate));

            // Any non-zero switch value reads as true.
            _motionSync = Convert.ToBoolean(CurrentProfile.ProfileFunction.MotionSync);
            RaisePropertyChanged(nameof(MotionSync));

            _angleSnap = Convert.ToBoolean(CurrentProfile.ProfileFunction.SensorSnap);
            RaisePropertyChanged(nameof(AngleSnap));
        }

        /// <summary>
        /// HID通信用 処理
        /// </summary>
        /// <param name="sender">イベント通知元</param>
        /// <param name="e">HIDデータイベント引数</param>
        protected override void HidSaving(object sender, HidDataEventArgs e)
        {
            // The base handling runs first. This override adds a save only for packets whose low
            // byte is 0x00.
            base.HidSaving(sender, e);

            //// 離すタイミングでイベント発火
            if (0x00 == e.Packet.Packet.LowByte)
            {

                // Saving happens only while some open window has a
                // KeyboardMouseProfileManagementViewModel as its DataContext.
                var dataOption = Application.Current.Windows.OfType<Window>()
                    .Any(x => x.DataContext is KeyboardMouseProfileManagementViewModel);

                if (dataOption)
                {
                    // 直接プロファイルを保存して現在のプロファイルを再度チェックさせる。
                    Application.Current.Dispatcher.InvokeAsync(() =>
                    {
                        // Runs on the UI dispatcher. It disables the save button, saves only the
                        // ProfileFunction section of the profile whose byte value equals the
                        // packet's high byte, then reloads all bound values through
                        // OnCurrentProfileChanged.
                        IsProfileSaveButtonEnabled = false;
                        SaveProfile
                            (Profiles.FirstOrDefault(p => (byte)p.Profile == e.Packet.Packet.HighByte), nameof(MouseProfile.ProfileFunction));
                        OnCurrentProfileChanged();
                    });
                }
            }
        }

        /// <summary>
        /// 数値からスライダー値に変換
        /// </summary>
        /// <param name="dpiValue">DPI値</param>
        /// <returns>スライダー値</returns>
        internal static decimal ConvertSliderValue(ushort dpiValue)
        {
            // Maps DPI onto the slider in two linear segments. 100–1600 fills the first
            // FirstPercentage (50%) of SLIDER_MAXIMUM in 30 steps; 1600–30000 fills the rest in
            // 568 steps, so a step below 1600 is much wider. With maximum M, 850 → 15 × (M/2)/30 =
            // M/4, and 30000 → M/2 + M/2 = M. 1600 itself belongs to the lower segment, at M/2.
            decimal result;
            // プラス側をどれだけずらすか
            ushort tmpSliderValue = 0;

            (int FilledStep, decimal SliderStepValue, ushort MaxPartAmount, decimal SliderStepPercentage) calcCondition;
            if (DPI_CONVERT_PARAM.MiddleValue >= dpiValue)
            {
                calcCondition = GetCalcCondition(SliderPosition.First);
            }
            else
            {
                calcCondition = GetCalcCondition(SliderPosition.Last);
                // Above 1600 the second segment starts at SLIDER_MAXIMUM × 0.5, rounded to a whole
                // number by Convert.ToUInt16. This offset is added after the segment value has
                // been rounded.
                tmpSliderValue = Convert.ToUInt16(Convert.ToDecimal(MouseDPIUserControl.SLIDER_MAXIMUM) * calcCondition.SliderStepPercentage);
            }
            // The input is not clamped. 30050 extrapolates past M and 50 gives a negative
            // position, each with its own segment's step size. The product is rounded to one
            // decimal, with midpoints away from zero.
            decimal calResult = Convert.ToDecimal(dpiValue - calcCondition.MaxPartAmount) / DPI_INCREMENTAL_VALUE;
            result = Math.Round(calcCondition.SliderStepValue * calResult, 1, MidpointRounding.AwayFromZero);
            result += tmpSliderValue;

            return result;
        }

        /// <summary>
        /// スライダー値から数値に変換
        /// </summary>
        /// <param name="sliderValue">スライダー値</param>
        /// <returns>DPI値</returns>
        private static ushort ConvertDPIValue(decimal sliderValue)
        {
            // スライダー値を%に変換＋小数点第二位を四捨五入
            decimal convertSliderValue = Math.Round(sliderValue / Convert.ToDecimal(MouseDPIUserControl.SLIDER_MAXIMUM) * 100, 1, MidpointRounding.AwayFromZero);
            // マイナス側のずれ
            int tmpSliderValue = 0;
            (int FilledStep, decimal SliderStepValue, ushort MaxPartAmount, decimal SliderStepPercentage) calcCondition;
            // Inverse of ConvertSliderValue. The position is first turned into a percentage of
            // SLIDER_MAXIMUM rounded to one decimal: up to 50% uses the lower segment, and above
            // that the upper segment offset by half the maximum. For example, M/4 → 15 steps →
            // 850, and 3M/4 → 284 steps → 15800.
            if (Convert.ToDecimal(DPI_CONVERT_PARAM.FirstPercentage) >= convertSliderValue)
            {
                calcCondition = GetCalcCondition(SliderPosition.First);
            }
            else
            {
                calcCondition = GetCalcCondition(SliderPosition.Last);
                tmpSliderValue = Convert.ToUInt16(Convert.ToDecimal(MouseDPIUserControl.SLIDER_MAXIMUM) * calcCondition.SliderStepPercentage);
            }
            // The step count is rounded to a whole number with Math.Round's default
            // midpoint-to-even rule before multiplying by 50. The result is therefore 100 or 1600
            // plus a multiple of 50.
            decimal calResult = (sliderValue - tmpSliderValue) / calcCondition.SliderStepValue;
            // 変換時の誤差を発生させないために一度丸める
            calResult = Math.Round(calResult, 0) * DPI_INCREMENTAL_VALUE;

            // Not clamped here: ConvertDPIValueCommand clamps it, while the drag preview and key
            // handling use it as is.
            return Convert.ToUInt16(calResult + calcCondition.MaxPartAmount);
        }

        /// <summary>
        /// 変換対象の位置の演算情報を取得
        /// </summary>
        /// <param name="target">対象の位置</param>
        /// <returns>演算情報</returns>
        private static (int FilledStep, decimal SliderStepValue, ushort MaxPartAmount, decimal SliderStepPercentage) GetCalcCondition(SliderPosition target)
        {
            // Builds the constants for one segment. First: half of the slider, 30 steps of (1600 −
            // 100)/50, base 100. Last: the other half, 568 steps of (30000 − 1600)/50, base 1600.
            // SliderStepValue is the slider distance of one 50-DPI step. The returned percentage
            // is 0.5 for both, and callers use it only as the Last segment's start offset.
            int fullStep = 0;
            int filledStep = 0;
            decimal sliderStepValue;
            ushort maxPartValue = 0;
            decimal sliderPartPercentage = 0;

            switch (target)
            {
                case SliderPosition.First:
                    sliderPartPercentage = (100 - Convert.ToDecimal(DPI_CONVERT_PARAM.FirstPercentage)) / 100;
                    // Convert.ToInt16 rounds the segment's slider share to a whole number, so
                    // SLIDER_MAXIMUM must fit in a short.
                    fullStep = Convert.ToInt16(Convert.ToDecimal(MouseDPIUserControl.SLIDER_MAXIMUM) - sliderPartPercentage * Convert.ToDecimal(MouseDPIUserControl.SLIDER_MAXIMUM));
                    filledStep = Convert.ToInt16((DPI_CONVERT_PARAM.MiddleValue - DPI_MIN_VALUE) / DPI_INCREMENTAL_VALUE);
                    maxPartValue = Convert.ToUInt16(DPI_MIN_VALUE);
                    break;
                case SliderPosition.Last:
                    sliderPartPercentage = Convert.ToDecimal(DPI_CONVERT_PARAM.FirstPercentage) / 100;
                    fullStep = Convert.ToInt16(Convert.ToDecimal(MouseDPIUserControl.SLIDER_MAXIMUM) - sliderPartPercentage * Convert.ToDecimal(MouseDPIUserControl.SLIDER_MAXIMUM));
                    filledStep = Convert.ToInt16((DPI_MAX_VALUE - DPI_CONVERT_PARAM.MiddleValue) / DPI_INCREMENTAL_VALUE);
                    maxPartValue = Convert.ToUInt16(DPI_CONVERT_PARAM.MiddleValue);
                    break;
            }
            // MiddleValue must lie strictly between DPI_MIN_VALUE and DPI_MAX_VALUE. Otherwise
            // filledStep is zero and this decimal division throws DivideByZeroException.
            sliderStepValue = Convert.ToDecimal(fullStep) / Convert.ToDecimal(filledStep);

            return (filledStep, sliderStepValue, maxPartValue, sliderPartPercentage);
        }

        /// <summary>
        /// 対象のプロパティ値が同じかを判定する
        /// </summary>
        /// <param name="property">プロパティ情報</param>
        /// <param name="propertyValue1">比較値1</param>
        /// <param name="propertyValue2">比較値2</param>
        /// <returns>同じ = true <br/> 異なる = false</returns>
        protected override bool IsPropertyEqual(PropertyInfo property, object? propertyValue1, object? propertyValue2)
        {
            // プロパティ一致判定の例外データ
            if (propertyValue1?.GetType().Name == nameof(ProfileFunctionElement))
            {
                // Only values whose runtime type name is ProfileFunctionElement are compared,
                // through object.Equals, so the result follows that class's Equals.
                return Equals(propertyValue1 as ProfileFunctionElement, propertyValue2 as ProfileFunctionElement);
            }

            // Any other property, or a null first value, is reported equal. Differences outside
            // ProfileFunctionElement therefore never count as changes for this screen.
            return true;
        }
        /// <summary>
        /// スライダー位置
        /// </summary>
        private enum SliderPosition
        {
            /// <summary>
            /// 前半のスライダー
            /// </summary>
            First,

            /// <summary>
            /// 後半のスライダー
            /// </summary>
            Last
        }
    }

    /// <summary>
    /// 次のDPIの差異情報
    /// </summary>
    internal class NextDPISliderValueInfo
    {
        /// <summary>
        /// 次のDPIの差異情報
        /// </summary>
        /// <param name="target">デバイスから取得したDPIの値</param>
        internal NextDPISliderValueInfo(ushort target)
        {
            // Both results are slider-unit distances to the neighbours one 50-DPI step away, and
            // are positive for targets from 100 to 30000. At 1600 they differ, because the
            // neighbours sit in different segments: Increment is (M/2)/568 and Decrement is
            // (M/2)/30. Elsewhere they match, up to the one-decimal rounding.
            ushort increment = target;
            ushort decrement = target;

            // At the range ends the neighbours fall outside 100–30000 (30050 or 50).
            // ConvertSliderValue extrapolates them with the same step size, so the distances stay
            // consistent.
            increment += (ushort)MouseFunctionSettingsViewModel.DPI_INCREMENTAL_VALUE;
            decrement -= (ushort)MouseFunctionSettingsViewModel.DPI_INCREMENTAL_VALUE;
            Increment = MouseFunctionSettingsViewModel.ConvertSliderValue(increment) - MouseFunctionSettingsViewModel.ConvertSliderValue(target);
            Decrement = MouseFunctionSettingsViewModel.ConvertSliderValue(target) - MouseFunctionSettingsViewModel.ConvertSliderValue(decrement);
        }

        /// <summary>
        /// 増加分のスライダー値
        /// </summary>
        internal decimal Increment { get; set; }

        /// <summary>
        /// 減少分のスライダー値
        /// </summary>
        internal decimal Decrement { get; set; }
    }

    /// <summary>
    /// DPI情報を変換する計算式の条件
    /// </summary>
    internal class DPIConvertParam
    {
        /// <summary>
        /// 中間値
        /// </summary>
        internal double MiddleValue { get; set; }

        /// <summary>
        /// 前半のSLIDERの割合
        /// </summary>
        internal int FirstPercentage { get; set; }
    }
}
