/*
 * Drives the key performance panel by merging the actuation, make and break point settings of the
 * selected keys into CurrentValueContent and rebuilding the three slider status objects in
 * OnSelectedKeys. Later edits reach the owner through the constructor callbacks. Point property
 * changes go through OnAPValueChanged, OnMPValueChanged and OnBPValueChanged to
 * currentValueChanged, slider moves go to sliderValueChanged, and focus requests go to
 * textBoxFocused. The isContentParamUpdating flag is held for the whole of OnSelectedKeys, so
 * values written while a selection loads are not reported back as user edits.
 * KeyboardPerformanceSliderStatusManagemant decides whether a slider shows its value, and
 * SetSliderState lets the owner set each slider's changed state.
 */
using static PCWidget.Communication.KeyboardParam;
using PCWidget.Utility;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// Holds the merged performance values of the selected keys in CurrentValueContent, plus one
    /// slider status each for the actuation distance, the break point distance and the make point
    /// distance.
    /// </summary>
    public class KeyboardPerformanceContent : KeyboardMouseBottomAreaContentBase<KeyboardPerformanceCurrentValueContent>
    {
        /// <summary>
        /// パフォーマンス情報リストの更新中状態
        /// </summary>
        private bool isContentParamUpdating = false;

        /// <summary>
        /// 何かしらのキーが選択されているかどうか
        /// </summary>
        private bool isAnySelectedKeys;

        /// <summary>
        /// アクチュエーションポイント設定状態
        /// </summary>
        private KeyboardPerformanceSliderStatusManagemant apSliderStatus;

        /// <summary>
        /// 全押し解除ポイント設定状態
        /// </summary>
        private KeyboardPerformanceSliderStatusManagemant rpSliderStatus;

        /// <summary>
        /// 全押し再開ポイント設定状態
        /// </summary>
        private KeyboardPerformanceSliderStatusManagemant reSliderStatus;


        // 初期値に戻すコマンド
        private RelayCommand setDefaultActuiationPointCommand;

        /// <summary>
        /// 設定値の変更を通知する
        /// </summary>
        private Action<string, string> currentValueChanged { get; }

        /// <summary>
        /// スライダの値の変更を通知する
        /// </summary>
        private Action<ACTUATION_EDIT_TYPE, double> sliderValueChanged { get; }

        /// <summary>
        /// 入力欄へフォーカスが移動していることを通知する
        /// </summary>
        private Action<ACTUATION_EDIT_TYPE> textBoxFocused { get; }

        /// <summary>
        /// アクチュエーションポイントの初期値
        /// </summary>
        private byte defaultApValue { get; }

        /// <summary>
        /// 何かしらのキーが選択されているかどうか
        /// </summary>
        public bool IsAnySelectedKeys
        {
            get => isAnySelectedKeys;
            set => SetProperty(ref isAnySelectedKeys, value, nameof(IsAnySelectedKeys));
        }

        /// <summary>
        /// アクチュエーションポイント設定状態
        /// </summary>
        public KeyboardPerformanceSliderStatusManagemant APSliderStatus
        {
            get => apSliderStatus;
            set => SetProperty(ref apSliderStatus, value, nameof(APSliderStatus));
        }

        /// <summary>
        /// 全押し解除ポイント設定状態
        /// </summary>
        public KeyboardPerformanceSliderStatusManagemant RPSliderStatus
        {
            get => rpSliderStatus;
            set => SetProperty(ref rpSliderStatus, value, nameof(RPSliderStatus));
        }

        /// <summary>
        /// 全押し再開ポイント設定状態
        /// </summary>
        public KeyboardPerformanceSliderStatusManagemant ReSliderStatus
        {
            get => reSliderStatus;
            set => SetProperty(ref reSliderStatus, value, nameof(ReSliderStatus));
        }

        // 初期値に戻すコマンド
        public RelayCommand SetDefaultActuiationPointCommand
        {
            // The command is created on first access and cached in the field, so bindings receive
            // the same command instance every time.
            get => setDefaultActuiationPointCommand ?? (setDefaultActuiationPointCommand = new RelayCommand(_ =>
            {
                // When the actuation point already equals defaultApValue, pressing the command is
                // treated as a request to edit it. For example, with a default of 20 and a current
                // value of 20, nothing is written and the actuation text box is asked to take
                // focus instead.
                if (CurrentValueContent.ActuationPoint.TriggerPoint != defaultApValue)
                {
                    // If this assignment raises PropertyChanged while OnAPValueChanged is attached
                    // to this ActuationPoint, the owner is told of the reset and the actuation
                    // slider is marked as changed.
                    CurrentValueContent.ActuationPoint.TriggerPoint = defaultApValue;
                }
                else
                {
                    // テキストボックスへフォーカスを移す
                    textBoxFocused?.Invoke(ACTUATION_EDIT_TYPE.Actuation);
                }
            }));
        }

        /// <summary>
        /// アクチュエーションポイントのスライダに設定された値
        /// </summary>
        public double APSliderCurrentValue
        {
            get { return apSliderCurrentValue; }
            set
            {
                // Only a value that SetProperty reports as different goes further, so setting the
                // same value twice sends at most one notification.
                if (SetProperty(ref apSliderCurrentValue, value))
                {
                    // 予期しないタイミングのスライダの値の更新（＝スライダの値が原因で、設定値が更新された場合）は値の変更通知を送信しない
                    if (isContentParamUpdating)
                    {
                        // During OnSelectedKeys the slider follows the loaded selection. Reporting
                        // that as a slider edit would send the loaded value back to the owner as
                        // if the user had changed it.
                        return;
                    }

                    // The actuation slider reports as ACTUATION_EDIT_TYPE.Actuation, the same type
                    // SetSliderState maps to APSliderStatus.
                    sliderValueChanged(ACTUATION_EDIT_TYPE.Actuation, value);
                }
            }
        }

        private double apSliderCurrentValue;

        /// <summary>
        /// 全押し再開ポイントのスライダに設定された値
        /// </summary>
        public double MPSliderCurrentValue
        {
            get => mpSliderCurrentValue;
            set
            {
                if (SetProperty(ref mpSliderCurrentValue, value))
                {
                    // 予期しないタイミングのスライダの値の更新（＝スライダの値が原因で、設定値が更新された場合）は値の変更通知を送信しない
                    if (isContentParamUpdating)
                    {
                        return;
                    }

                    // The make point slider reports as RapidTriggerRestart, which SetSliderState
                    // maps to ReSliderStatus, the status built from the MakePoint distances.
                    sliderValueChanged(ACTUATION_EDIT_TYPE.RapidTriggerRestart, value);
                }
            }
        }
        private double mpSliderCurrentValue;

        /// <summary>
        /// 全押し解除ポイントのスライダに設定された値
        /// </summary>
        public double BPSliderCurrentValue
        {
            get => bpSliderCurrentValue;
            set
            {
                if (SetProperty(ref bpSliderCurrentValue, value))
                {
                    // 予期しないタイミングのスライダの値の更新（＝スライダの値が原因で、設定値が更新された場合）は値の変更通知を送信しない
                    if (isContentParamUpdating)
                    {
                        return;
                    }

                    // The break point slider reports as RapidTriggerReset, which SetSliderState
                    // maps to RPSliderStatus, the status built from the BreakPoint distances.
                    sliderValueChanged(ACTUATION_EDIT_TYPE.RapidTriggerReset, value);
                }
            }
        }
        private double bpSliderCurrentValue;

        // テキストボックスのフォーカス通知のコマンド
        public RelayCommand TextBoxFocusedCommand
        {
            get => textBoxFocusedCommand ?? (textBoxFocusedCommand = new RelayCommand(o =>
            {
                // Parameters that are not an ACTUATION_EDIT_TYPE, including null, are ignored.
                if (o is ACTUATION_EDIT_TYPE edittype)
                {
                    textBoxFocused?.Invoke(edittype);
                }
            }));
        }

        private RelayCommand textBoxFocusedCommand;

        /// <summary>
        /// Stores the four owner callbacks and the default actuation value; the factory is handed
        /// to the base constructor.
        /// </summary>
        public KeyboardPerformanceContent(Func<KeyboardPerformanceCurrentValueContent> makeCurrentValueContent,
                                                            Action<string, string> currentValueChanged,
                                                            Action<ACTUATION_EDIT_TYPE, double> sliderValueChanged,
                                                            Action<ACTUATION_EDIT_TYPE> textBoxFocused,
                                                            byte defaultApValue)
            : base(makeCurrentValueContent)
        {

            this.currentValueChanged = currentValueChanged;
            this.defaultApValue = defaultApValue;
            this.sliderValueChanged = sliderValueChanged;
            this.textBoxFocused = textBoxFocused;
        }

        /// <summary>
        /// キーの選択状態を通知を受け取ったときの処理
        /// </summary>
        /// <param name="representationKey">最後に選択されたキー</param>
        /// <param name="keys">選択されているキーのパフォーマンス設定値のリスト</param>
        public void OnSelectedKeys(KeyboardPerformanceCurrentValueContent representationKey, IEnumerable<KeyboardPerformanceCurrentValueContent> keys)
        {
            // The flag is set first and cleared only at the end, so every slider setter and point
            // handler triggered while the selection is applied returns early.
            isContentParamUpdating = true;

            // An empty sequence leaves the merged point values untouched and only rebuilds the
            // slider statuses below.
            IsAnySelectedKeys = keys.Any();

            var allDisabled = false;
            var allUnlinked = false;

            if (keys.Any())
            {
                // The representative key supplies the starting values. Its points go through
                // DeepCopy in this constructor, so the flags written next go to those copies and
                // not to representationKey.
                var vmCurrentValueContent = new KeyboardPerformanceCurrentValueContent(representationKey.ActuationPoint, representationKey.MakePoint, representationKey.BreakPoint);

                // 全押し設定の有効状態を表示
                allDisabled = keys.Any(key => key.MakePoint.Enabled || key.BreakPoint.Enabled);

                // allDisabled is true when any selected key has its make or break point enabled,
                // and both merged points get that one value. For example, key A with only
                // MakePoint enabled and key B with neither enabled give true.
                vmCurrentValueContent.MakePoint.Enabled = allDisabled;
                vmCurrentValueContent.BreakPoint.Enabled = allDisabled;

                // 全押しリンク有効状態を表示
                allUnlinked = keys.All(key => key.MakePoint.PointLinked && key.BreakPoint.PointLinked);

                // allUnlinked is true only when every selected key has both MakePoint and
                // BreakPoint linked; a single key with either point unlinked makes it false.
                vmCurrentValueContent.MakePoint.PointLinked = allUnlinked;
                vmCurrentValueContent.BreakPoint.PointLinked = allUnlinked;

                // An existing point object is kept and filled through SetParam, so a handler
                // attached to it earlier stays attached. Only when no point exists is the new copy
                // wired to OnAPValueChanged and stored.
                if (CurrentValueContent.ActuationPoint != null)
                {
                    CurrentValueContent.ActuationPoint.SetParam(vmCurrentValueContent.ActuationPoint);
                }
                else
                {
                    // The previous object is null on this branch, so RefleshPropertyChangedHandler
                    // only attaches the handler.
                    RefleshPropertyChangedHandler(CurrentValueContent.ActuationPoint, vmCurrentValueContent.ActuationPoint, OnAPValueChanged);
                    CurrentValueContent.ActuationPoint = vmCurrentValueContent.ActuationPoint;
                }

                // The break and make points follow the same keep-or-replace rule, each with its
                // own handler.
                if (CurrentValueContent.BreakPoint != null)
                {
                    CurrentValueContent.BreakPoint.SetParam(vmCurrentValueContent.BreakPoint);
                }
                else
                {
                    RefleshPropertyChangedHandler(CurrentValueContent.BreakPoint, vmCurrentValueContent.BreakPoint, OnBPValueChanged);
                    CurrentValueContent.BreakPoint = vmCurrentValueContent.BreakPoint;
                }

                if (CurrentValueContent.MakePoint != null)
                {
                    CurrentValueContent.MakePoint.SetParam(vmCurrentValueContent.MakePoint);
                }
                else
                {
                    RefleshPropertyChangedHandler(CurrentValueContent.MakePoint, vmCurrentValueContent.MakePoint, OnMPValueChanged);
                    CurrentValueContent.MakePoint = vmCurrentValueContent.MakePoint;
                }
            }

            // アクチュエーションポイント設定状態を設定
            APSliderStatus = new(IsAnySelectedKeys, keys.All(key => key.ActuationPoint.TriggerPoint == keys.FirstOrDefault()?.ActuationPoint?.TriggerPoint));

            // 全押し解除ポイント設定状態を設定
            RPSliderStatus = new(IsAnySelectedKeys, keys.All(key => key.BreakPoint.Distance == keys.FirstOrDefault()?.BreakPoint?.Distance));

            // 全押し再開ポイント設定状態を設定
            ReSliderStatus = new(IsAnySelectedKeys, keys.All(key => key.MakePoint.Distance == keys.FirstOrDefault()?.MakePoint?.Distance));

            // The slider statuses built above are new objects, so their IsValueChanged starts as
            // false. Uniqueness compares each key's value with the first key's, so trigger points
            // of 10 and 12 give IsUniqueValue false and the value is hidden. With no keys, All
            // returns true but IsAnySelectedKeys is false, so no value shows.
            isContentParamUpdating = false;
        }

        /// <summary>
        /// 値を変更したときのイベントハンドラの再登録処理
        /// </summary>
        private static void RefleshPropertyChangedHandler(ObservableObject previoursObject, ObservableObject newObject, PropertyChangedEventHandler handler)
        {
            // Either argument may be null: a null previous object has nothing to detach, and a
            // null new object has nothing to attach to.
            if (previoursObject != null)
            {
                // Detaching from the replaced object stops its changes from still reaching this
                // handler.
                previoursObject.PropertyChanged -= handler;
            }

            if (newObject != null)
            {
                newObject.PropertyChanged += handler;
            }
        }

        /// <summary>
        /// アクチュエーションポイントの設定値が変更された際の処理
        /// </summary>
        private void OnAPValueChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes applied by OnSelectedKeys are not user edits and are not forwarded.
            if (isContentParamUpdating)
            {
                return;
            }

            // The changed property name is passed together with the name of the point it belongs
            // to. Any change to an actuation property marks the actuation slider as changed, so
            // its value shows.
            currentValueChanged(e.PropertyName, nameof(KeyboardPerformanceCurrentValueContent.ActuationPoint));
            APSliderStatus.IsValueChanged = true;
        }

        /// <summary>
        /// 全押し再開ポイントの設定値が変更された際の処理
        /// </summary>
        private void OnMPValueChanged(object sender, PropertyChangedEventArgs e)
        {
            if (isContentParamUpdating)
            {
                return;
            }

            currentValueChanged(e.PropertyName, nameof(KeyboardPerformanceCurrentValueContent.MakePoint));

            // Only a distance change marks the make point slider; Enabled or PointLinked changes
            // are reported but leave ReSliderStatus as it is.
            if (e.PropertyName == nameof(KeyRapidTriggerMakeBreakPointElementValue.Distance))
            {
                ReSliderStatus.IsValueChanged = true;
            }
        }

        /// <summary>
        /// 全押し解除ポイントの設定値が変更された際の処理
        /// </summary>
        private void OnBPValueChanged(object sender, PropertyChangedEventArgs e)
        {
            if (isContentParamUpdating)
            {
                return;
            }

            currentValueChanged(e.PropertyName, nameof(KeyboardPerformanceCurrentValueContent.BreakPoint));
            // After reporting, the break point drives the make point: Enabled and PointLinked are
            // mirrored, and a distance change is copied across only while the points are linked.
            switch (e.PropertyName)
            {
                case nameof(KeyRapidTriggerMakeBreakPointElementValue.Enabled):
                    CurrentValueContent.MakePoint.Enabled = CurrentValueContent.BreakPoint.Enabled;
                    break;
                case nameof(KeyRapidTriggerMakeBreakPointElementValue.PointLinked):
                    CurrentValueContent.MakePoint.PointLinked = CurrentValueContent.BreakPoint.PointLinked;
                    break;
                case nameof(KeyRapidTriggerMakeBreakPointElementValue.Distance):
                    {
                        // With linking off, the two distances stay independent and the break point
                        // slider keeps its current changed state.
                        if (CurrentValueContent.BreakPoint.PointLinked)
                        {
                            CurrentValueContent.MakePoint.Distance = CurrentValueContent.BreakPoint.Distance;
                            RPSliderStatus.IsValueChanged = true;
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// スライダの設定値変更状態を設定
        /// </summary>
        /// <param name="type">引数の変更状態の対象にする値</param>
        /// <param name="isSliderValueChanged">スライダの設定値変更状態</param>
        public void SetSliderState(ACTUATION_EDIT_TYPE type, bool isSliderValueChanged)
        {
            // Any type other than the three listed leaves every status unchanged.
            switch (type)
            {
                case ACTUATION_EDIT_TYPE.Actuation:
                    APSliderStatus.IsValueChanged = isSliderValueChanged;
                    break;
                case ACTUATION_EDIT_TYPE.RapidTriggerReset:
                    RPSliderStatus.IsValueChanged = isSliderValueChanged;
                    break;
                case ACTUATION_EDIT_TYPE.RapidTriggerRestart:
                    ReSliderStatus.IsValueChanged = isSliderValueChanged;
                    break;
            }
        }
    }

    /// <summary>
    /// Holds one set of actuation, make and break point settings, also used as the merged view of a
    /// selection; equality compares the three points.
    /// </summary>
    public class KeyboardPerformanceCurrentValueContent : ObservableObject, IEquatable<KeyboardPerformanceCurrentValueContent>
    {

        private KeyTriggerPointElementValue actuationPoint;
        public KeyTriggerPointElementValue ActuationPoint
        {
            get => actuationPoint;
            set => SetProperty(ref actuationPoint, value);
        }

        private KeyRapidTriggerMakeBreakPointElementValue makePoint;
        public KeyRapidTriggerMakeBreakPointElementValue MakePoint
        {
            get => makePoint;
            set => SetProperty(ref makePoint, value);
        }

        private KeyRapidTriggerMakeBreakPointElementValue breakPoint;
        public KeyRapidTriggerMakeBreakPointElementValue BreakPoint
        {
            get => breakPoint;
            set => SetProperty(ref breakPoint, value);
        }

        /// <summary>
        /// Undo/Redo用に使用する引数付きクラスインスタンス生成メソッド
        /// </summary>
        public KeyboardPerformanceCurrentValueContent(KeyTriggerPointElementValue actuationPoint,
                                                    KeyRapidTriggerMakeBreakPointElementValue makePoint,
                                                    KeyRapidTriggerMakeBreakPointElementValue breakPoint)
        {
            // Each point is stored as the result of its DeepCopy rather than as the passed object.
            ActuationPoint = actuationPoint.DeepCopy();
            MakePoint = makePoint.DeepCopy();
            BreakPoint = breakPoint.DeepCopy();
        }

        /// <summary>
        /// デフォルトの引数を使用/参照クラスインスタンス生成メソッド
        /// </summary>
        /// <param name="selectedButtonManagement">キーパフォーマンス情報を取得するキー対象物</param>
        public KeyboardPerformanceCurrentValueContent(KeyboardPerformanceButtonStatusManagement selectedButtonManagement)
        {
            // A null selectedButtonManagement leaves all three points null, and a current
            // parameter of another type also gives null through the as cast.
            ActuationPoint = (selectedButtonManagement?.ActuationPoint.GetCurrentParam() as KeyTriggerPointElementValue)?.DeepCopy();
            MakePoint = (selectedButtonManagement?.MakePoint.GetCurrentParam() as KeyRapidTriggerMakeBreakPointElementValue)?.DeepCopy();
            BreakPoint = (selectedButtonManagement?.BreakPoint.GetCurrentParam() as KeyRapidTriggerMakeBreakPointElementValue)?.DeepCopy();
        }

        /// <summary>
        /// A null argument compares unequal; otherwise all three points must match by their own
        /// Equals.
        /// </summary>
        public bool Equals(KeyboardPerformanceCurrentValueContent other)
        {
            if (other is null)
            {
                return false;
            }

            return ActuationPoint.Equals(other.ActuationPoint) &&
                    MakePoint.Equals(other.MakePoint) &&
                    BreakPoint.Equals(other.BreakPoint);
        }
    }

    /// <summary>
    /// キーパフォーマンスのスライダに表示する設定状態を管理するクラス
    /// </summary>
    public class KeyboardPerformanceSliderStatusManagemant : ObservableObject
    {
        // 有効状態のボタン
        public bool IsAnySelectedKeys { get; }
        // 値が一意に定まるか
        public bool IsUniqueValue { get; }
        // スライダの値の変更状態
        private bool isValueChanged;

        /// <summary>
        /// スライダの設定値が表示される状態かどうか
        /// 「対応キーを選択した状態＆設定値が一意に定まる（一つのキーで値の設定を行っている）状態」
        /// 又は「スライダの値に対する変更タップ（Enterキー押下）を使用した後」
        /// </summary>
        public bool IsValueVisible
        {
            // For example, two selected keys with different values give IsUniqueValue false, so
            // the value stays hidden until IsValueChanged is set. With no key selected, the value
            // shows only after a change.
            get => IsValueChanged || (IsAnySelectedKeys && IsUniqueValue);
        }

        /// <summary>
        /// スライダの値の変更状態
        /// </summary>
        public bool IsValueChanged
        {
            get => isValueChanged;
            set
            {
                if (SetProperty(ref isValueChanged, value))
                {
                    // IsValueVisible has no field of its own, so bindings learn its new value only
                    // through this extra notification.
                    RaisePropertyChanged(nameof(IsValueVisible));
                }
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public KeyboardPerformanceSliderStatusManagemant(bool isAnySelected, bool isUniqueValue)
        {
            // Selection and uniqueness are fixed at construction. A new selection needs a new
            // instance, which also starts with IsValueChanged false.
            IsAnySelectedKeys = isAnySelected;
            IsUniqueValue = isUniqueValue;
        }
    }
}
