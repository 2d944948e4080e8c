/*
 * Backs a dialog that assigns, for the left and right side keys, a preset plus one function for
 * each of four gestures, and shows a read-only table of capability text for six presets. Every
 * bound property reads or writes the assignable settings of whatever HeadsetParam
 * HeadsetSettingsViewModel.CurrentHeadsetParam returns at that moment, and nothing is cached here.
 * When the underlying parameters change, the view only updates once UpdateSettingProperties or
 * UpdateCapabilityTableProperties raise change notifications. Setting a preset also raises
 * notifications for the function lists and selections of that key. The close command records the
 * result, and on OK asks HeadsetSettingsViewModel to refresh its parameter table.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// Result, CallbackParam, CloseWindow and RaisePropertyChanged are inherited from
    /// DialogViewModelBase, which the close command relies on.
    /// </summary>
    internal class AssignDialogsViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Points at the most recently constructed dialog, so other view models can push refreshes
        /// into it. Nothing in this class clears it on close, so it can still refer to a dialog
        /// that is no longer shown.
        /// </summary>
        public static AssignDialogsViewModel Instance { get; private set; }

        /// <summary>
        /// Both side keys are passed together to every capability text lookup, so the table
        /// describes the two keys at once rather than one side. It is a set, so order carries no
        /// meaning.
        /// </summary>
        private static readonly HashSet<KEY> KEY_REF = [KEY.LEFT_SIDE_KEY, KEY.RIGHT_SIDE_KEY];

        public AssignDialogsViewModel()
            : base()
        {
            // Overwrites any earlier instance. Only the newest dialog is reachable through
            // Instance.
            Instance = this;
        }

        private Utility.RelayCommand? buttonCommandClose;
        /// <summary>
        /// Created lazily on first access by ??= and reused afterwards. A parameter that is not a
        /// DialogCallbackParam is ignored, and the dialog stays open. Any other DialogCallbackParam
        /// closes it: only OK makes Result true; every other value sets it to false.
        /// </summary>
        public Utility.RelayCommand ButtonCommandClose => buttonCommandClose ??= new(o =>
        {
            if (o is DialogCallbackParam)
            {
                var p = (DialogCallbackParam)o;
                // Result and CallbackParam are assigned before CloseWindow, so both already hold
                // their final values when the close flag changes.
                Result = (p == DialogCallbackParam.OK);
                CallbackParam = p;
                CloseWindow = true;
                // The owning settings view only refreshes its table after OK. The null-conditional
                // call does nothing if no HeadsetSettingsViewModel instance exists.
                if (Result == true)
                {
                    HeadsetSettingsViewModel.Instance?.UpdateParamTableProperties();
                }
            }
        });

        private Utility.RelayCommand? buttonCommandReset;
        /// <summary>
        /// Replaces the current assignable settings with the default parameters that the capability
        /// data gives for this model ID. The change goes straight into the shared HeadsetParam, and
        /// ButtonCommandClose does nothing to undo it, so a reset stays in place whichever button
        /// then closes the dialog.
        /// </summary>
        public Utility.RelayCommand ButtonCommandReset => buttonCommandReset ??= new(_ =>
        {
            // set default
            headsetParam.assignableSettingsParam.SetParamRaw(headsetParam.assignableSettingsCapability.GetParam(ModelID), ModelID);
            // Without this, the combo boxes would keep showing the values from before the reset,
            // because the properties hold no state of their own.
            UpdateSettingProperties();
        });

        /// <summary>
        /// Refreshes everything for both keys. Lists, availability and connection flags are
        /// notified directly; the two self-assignments below push the current preset back through
        /// its setter. That writes the same item into the parameters again and raises the
        /// notifications for the four function lists, four selections and the customizable flag of
        /// that side.
        /// </summary>
        public void UpdateSettingProperties()
        {
            RaisePropertyChanged(nameof(this.assignPresetAvailableL));
            RaisePropertyChanged(nameof(this.assignPresetAvailableR));
            RaisePropertyChanged(nameof(this.assignPresetL));
            RaisePropertyChanged(nameof(this.assignPresetR));
            RaisePropertyChanged(nameof(this.isLeftConnected));
            RaisePropertyChanged(nameof(this.isRightConnected));
            // This is a write, not a no-op. SetPresetItem is called with the item GetPresetItem
            // just returned, so anything that reacts to SetPresetItem runs here too.
            assignPresetSelectedL = assignPresetSelectedL;
            assignPresetSelectedR = assignPresetSelectedR;
        }

        /// <summary>
        /// Raises 30 notifications: six preset rows, each with one preset text and four function
        /// texts. Call it when the capability data behind headsetParam changes, since these strings
        /// are recomputed only when the view re-reads them.
        /// </summary>
        public void UpdateCapabilityTableProperties()
        {
            RaisePropertyChanged(nameof(this.textAssignableCapabilityPreset1));
            RaisePropertyChanged(nameof(this.textAssignableCapabilityFunction1_1));
            RaisePropertyChanged(nameof(this.textAssignableCapabilityFunction1_2));
            RaisePropertyChanged(nameof(this.textAssignableCapabilityFunction1_3));
            RaisePropertyChanged(nameof(this.textAssignableCapabilityFunction1_4));

            RaisePropertyChanged(nameof(this.textAssignableCapabilityPreset2));
            RaisePropertyChanged(nameof(this.textAssignableCapabilityFunction2_1));
            RaisePropertyChanged(nameof(this.textAssignableCapabilityFunction2_2));
            RaisePropertyChanged(nameof(this.textAssignableCapabilityFunction2_3));
            RaisePropertyChanged(nameof(this.textAssignableCapabilityFunction2_4));

            RaisePropertyChanged(nameof(this.textAssignableCapabilityPreset3));
            RaisePropertyChanged(nameof(this.textAssignableCapabilityFunction3_1));
            RaisePropertyChanged(nameof(this.textAssignableCapabilityFunction3_2));
            RaisePropertyChanged(nameof(this.textAssignableCapabilityFunction3_3));
            RaisePropertyChanged(nameof(this.textAssignableCapabilityFunction3_4));

            RaisePropertyChanged(nameof(this.textAssignableCapabilityPreset4));
            RaisePropertyChanged(nameof(this.textAssignableCapabilityFunction4_1));
            RaisePropertyChanged(nameof(this.textAssignableCapabilityFunction4_2));
            RaisePropertyChanged(nameof(this.textAssignableCapabilityFunction4_3));
            RaisePropertyChanged(nameof(this.textAssignableCapabilityFunction4_4));

            RaisePropertyChanged(nameof(this.textAssignableCapabilityPreset5));
            RaisePropertyChanged(nameof(this.textAssignableCapabilityFunction5_1));
            RaisePropertyChanged(nameof(this.textAssignableCapabilityFunction5_2));
            RaisePropertyChanged(nameof(this.textAssignableCapabilityFunction5_3));
            RaisePropertyChanged(nameof(this.textAssignableCapabilityFunction5_4));

            RaisePropertyChanged(nameof(this.textAssignableCapabilityPreset6));
            RaisePropertyChanged(nameof(this.textAssignableCapabilityFunction6_1));
            RaisePropertyChanged(nameof(this.textAssignableCapabilityFunction6_2));
            RaisePropertyChanged(nameof(this.textAssignableCapabilityFunction6_3));
            RaisePropertyChanged(nameof(this.textAssignableCapabilityFunction6_4));
        }

        // ****************************************************
        // sub function (PRIVATE)
        // ****************************************************
        private MODEL_ID ModelID => (MODEL_ID)headsetParam.part1.modelInfo.modelID;
        /// <summary>
        /// Read again on every access from the static CurrentHeadsetParam, so all properties here
        /// follow whichever HeadsetParam is current. Switching it leaves bindings showing old
        /// values until the update methods are called.
        /// </summary>
        private HeadsetParam headsetParam => HeadsetSettingsViewModel.CurrentHeadsetParam;

        // ****************************************************
        // bind to AssignSettingUserControl.xaml (LEFT)
        // ****************************************************
        public ObservableCollection<ComboBoxItem> assignPresetL => headsetParam.assignableSettingsParam.GetPresetList(KEY.LEFT_SIDE_KEY);
        /// <summary>
        /// The selected preset of the left key. The setter stores the item first and only then
        /// raises notifications, so the function lists and selections re-read below already see the
        /// new preset. Nothing here compares old and new values, so setting the same item still
        /// raises every notification.
        /// </summary>
        public ComboBoxItem assignPresetSelectedL
        {
            get => headsetParam.assignableSettingsParam.GetPresetItem(KEY.LEFT_SIDE_KEY);
            set
            {
                headsetParam.assignableSettingsParam.SetPresetItem(KEY.LEFT_SIDE_KEY, value);
                RaisePropertyChanged(nameof(this.assignPresetSelectedL));
                // 相方のAssign Function も連動して動く
                RaisePropertyChanged(nameof(this.assignFunctionL1));
                RaisePropertyChanged(nameof(this.assignFunctionL2));
                RaisePropertyChanged(nameof(this.assignFunctionL3));
                RaisePropertyChanged(nameof(this.assignFunctionL4));
                RaisePropertyChanged(nameof(this.assignFunctionSelectedL1));
                RaisePropertyChanged(nameof(this.assignFunctionSelectedL2));
                RaisePropertyChanged(nameof(this.assignFunctionSelectedL3));
                RaisePropertyChanged(nameof(this.assignFunctionSelectedL4));
                RaisePropertyChanged(nameof(this.assignFunctionCustomizableL));
            }
        }

        /// <summary>
        /// Gesture numbering used for both keys: 1 is single tap, 2 double tap, 3 triple tap, 4
        /// long press during activation. Each list is fetched fresh from the parameters on every
        /// read.
        /// </summary>
        public ObservableCollection<ComboBoxItem> assignFunctionL1 => headsetParam.assignableSettingsParam.GetFunctionList(KEY.LEFT_SIDE_KEY, ACTION.SINGLE_TAP_CLICK);
        /// <summary>
        /// Setting one function only re-notifies its own selection; no other property in this class
        /// reads from it.
        /// </summary>
        public ComboBoxItem assignFunctionSelectedL1
        {
            get => headsetParam.assignableSettingsParam.GetFunctionItem(KEY.LEFT_SIDE_KEY, ACTION.SINGLE_TAP_CLICK);
            set
            {
                headsetParam.assignableSettingsParam.SetFunctionItem(KEY.LEFT_SIDE_KEY, ACTION.SINGLE_TAP_CLICK, value);
                RaisePropertyChanged(nameof(this.assignFunctionSelectedL1));
            }
        }

        public ObservableCollection<ComboBoxItem> assignFunctionL2 => headsetParam.assignableSettingsParam.GetFunctionList(KEY.LEFT_SIDE_KEY, ACTION.DOUBLE_TAP_CLICK);
        /// <summary>
        /// Double-tap function of the left key; it stores and notifies in the same way as the
        /// single-tap entry above.
        /// </summary>
        public ComboBoxItem assignFunctionSelectedL2
        {
            get => headsetParam.assignableSettingsParam.GetFunctionItem(KEY.LEFT_SIDE_KEY, ACTION.DOUBLE_TAP_CLICK);
            set
            {
                headsetParam.assignableSettingsParam.SetFunctionItem(KEY.LEFT_SIDE_KEY, ACTION.DOUBLE_TAP_CLICK, value);
                RaisePropertyChanged(nameof(this.assignFunctionSelectedL2));
            }
        }

        public ObservableCollection<ComboBoxItem> assignFunctionL3 => headsetParam.assignableSettingsParam.GetFunctionList(KEY.LEFT_SIDE_KEY, ACTION.TRIPLE_TAP_CLICK);
        /// <summary>
        /// Triple-tap function of the left key; it stores and notifies in the same way.
        /// </summary>
        public ComboBoxItem assignFunctionSelectedL3
        {
            get => headsetParam.assignableSettingsParam.GetFunctionItem(KEY.LEFT_SIDE_KEY, ACTION.TRIPLE_TAP_CLICK);
            set
            {
                headsetParam.assignableSettingsParam.SetFunctionItem(KEY.LEFT_SIDE_KEY, ACTION.TRIPLE_TAP_CLICK, value);
                RaisePropertyChanged(nameof(this.assignFunctionSelectedL3));
            }
        }

        public ObservableCollection<ComboBoxItem> assignFunctionL4 => headsetParam.assignableSettingsParam.GetFunctionList(KEY.LEFT_SIDE_KEY, ACTION.LONG_PRESS_DURING_ACTIVATION);
        /// <summary>
        /// Long-press function of the left key; it stores and notifies in the same way.
        /// </summary>
        public ComboBoxItem assignFunctionSelectedL4
        {
            get => headsetParam.assignableSettingsParam.GetFunctionItem(KEY.LEFT_SIDE_KEY, ACTION.LONG_PRESS_DURING_ACTIVATION);
            set
            {
                headsetParam.assignableSettingsParam.SetFunctionItem(KEY.LEFT_SIDE_KEY, ACTION.LONG_PRESS_DURING_ACTIVATION, value);
                RaisePropertyChanged(nameof(this.assignFunctionSelectedL4));
            }
        }

        /// <summary>
        /// True only when the left preset item exists and its value is 0x71. With no preset item,
        /// the ?. yields null, the comparison is false, and the function choices are reported as
        /// not customizable.
        /// </summary>
        public bool assignFunctionCustomizableL => headsetParam.assignableSettingsParam.GetPresetItem(KEY.LEFT_SIDE_KEY)?.value == 0x71;
        /// <summary>
        /// False when the parameters hold no preset item for the left key. This is the same null
        /// case that makes assignFunctionCustomizableL false.
        /// </summary>
        public bool assignPresetAvailableL => headsetParam.assignableSettingsParam.GetPresetItem(KEY.LEFT_SIDE_KEY) != null;
        /// <summary>
        /// Reports the left side connected only when connectionStatus is exactly 0x01; every other
        /// status counts as disconnected.
        /// </summary>
        public bool isLeftConnected => headsetParam._2GHzConnectStatus.connectionStatus == 0x01;

        // ****************************************************
        // bind to AssignSettingUserControl.xaml (RIGHT)
        // ****************************************************
        public ObservableCollection<ComboBoxItem> assignPresetR => headsetParam.assignableSettingsParam.GetPresetList(KEY.RIGHT_SIDE_KEY);
        /// <summary>
        /// Mirrors assignPresetSelectedL for the right key. Storing comes before notifying, and the
        /// same dependent properties are raised with their R names.
        /// </summary>
        public ComboBoxItem assignPresetSelectedR
        {
            get => headsetParam.assignableSettingsParam.GetPresetItem(KEY.RIGHT_SIDE_KEY);
            set
            {
                headsetParam.assignableSettingsParam.SetPresetItem(KEY.RIGHT_SIDE_KEY, value);
                RaisePropertyChanged(nameof(this.assignPresetSelectedR));
                // 相方のAssign Function も連動して動く
                RaisePropertyChanged(nameof(this.assignFunctionR1));
                RaisePropertyChanged(nameof(this.assignFunctionR2));
                RaisePropertyChanged(nameof(this.assignFunctionR3));
                RaisePropertyChanged(nameof(this.assignFunctionR4));
                RaisePropertyChanged(nameof(this.assignFunctionSelectedR1));
                RaisePropertyChanged(nameof(this.assignFunctionSelectedR2));
                RaisePropertyChanged(nameof(this.assignFunctionSelectedR3));
                RaisePropertyChanged(nameof(this.assignFunctionSelectedR4));
                RaisePropertyChanged(nameof(this.assignFunctionCustomizableR));
            }
        }

        /// <summary>
        /// Right-key gestures follow the same numbering as the left: R1 single, R2 double, R3
        /// triple, R4 long press.
        /// </summary>
        public ObservableCollection<ComboBoxItem> assignFunctionR1 => headsetParam.assignableSettingsParam.GetFunctionList(KEY.RIGHT_SIDE_KEY, ACTION.SINGLE_TAP_CLICK);
        /// <summary>
        /// Re-notifies only its own selection, like the left-side setters.
        /// </summary>
        public ComboBoxItem assignFunctionSelectedR1
        {
            get => headsetParam.assignableSettingsParam.GetFunctionItem(KEY.RIGHT_SIDE_KEY, ACTION.SINGLE_TAP_CLICK);
            set
            {
                headsetParam.assignableSettingsParam.SetFunctionItem(KEY.RIGHT_SIDE_KEY, ACTION.SINGLE_TAP_CLICK, value);
                RaisePropertyChanged(nameof(this.assignFunctionSelectedR1));
            }
        }

        public ObservableCollection<ComboBoxItem> assignFunctionR2 => headsetParam.assignableSettingsParam.GetFunctionList(KEY.RIGHT_SIDE_KEY, ACTION.DOUBLE_TAP_CLICK);
        /// <summary>
        /// Double-tap function of the right key; it stores and notifies in the same way.
        /// </summary>
        public ComboBoxItem assignFunctionSelectedR2
        {
            get => headsetParam.assignableSettingsParam.GetFunctionItem(KEY.RIGHT_SIDE_KEY, ACTION.DOUBLE_TAP_CLICK);
            set
            {
                headsetParam.assignableSettingsParam.SetFunctionItem(KEY.RIGHT_SIDE_KEY, ACTION.DOUBLE_TAP_CLICK, value);
                RaisePropertyChanged(nameof(this.assignFunctionSelectedR2));
            }
        }

        public ObservableCollection<ComboBoxItem> assignFunctionR3 => headsetParam.assignableSettingsParam.GetFunctionList(KEY.RIGHT_SIDE_KEY, ACTION.TRIPLE_TAP_CLICK);
        /// <summary>
        /// Triple-tap function of the right key; it stores and notifies in the same way.
        /// </summary>
        public ComboBoxItem assignFunctionSelectedR3
        {
            get => headsetParam.assignableSettingsParam.GetFunctionItem(KEY.RIGHT_SIDE_KEY, ACTION.TRIPLE_TAP_CLICK);
            set
            {
                headsetParam.assignableSettingsParam.SetFunctionItem(KEY.RIGHT_SIDE_KEY, ACTION.TRIPLE_TAP_CLICK, value);
                RaisePropertyChanged(nameof(this.assignFunctionSelectedR3));
            }
        }

        public ObservableCollection<ComboBoxItem> assignFunctionR4 => headsetParam.assignableSettingsParam.GetFunctionList(KEY.RIGHT_SIDE_KEY, ACTION.LONG_PRESS_DURING_ACTIVATION);
        /// <summary>
        /// Long-press function of the right key; it stores and notifies in the same way.
        /// </summary>
        public ComboBoxItem assignFunctionSelectedR4
        {
            get => headsetParam.assignableSettingsParam.GetFunctionItem(KEY.RIGHT_SIDE_KEY, ACTION.LONG_PRESS_DURING_ACTIVATION);
            set
            {
                headsetParam.assignableSettingsParam.SetFunctionItem(KEY.RIGHT_SIDE_KEY, ACTION.LONG_PRESS_DURING_ACTIVATION, value);
                RaisePropertyChanged(nameof(this.assignFunctionSelectedR4));
            }
        }

        /// <summary>
        /// The right side tests for 0x72, not the 0x71 used on the left, so the two keys are
        /// checked against different preset values. A missing preset item again gives false.
        /// </summary>
        public bool assignFunctionCustomizableR => headsetParam.assignableSettingsParam.GetPresetItem(KEY.RIGHT_SIDE_KEY)?.value == 0x72;
        /// <summary>
        /// False when there is no preset item for the right key.
        /// </summary>
        public bool assignPresetAvailableR => headsetParam.assignableSettingsParam.GetPresetItem(KEY.RIGHT_SIDE_KEY) != null;
        /// <summary>
        /// Reads connectionStatusRight, a separate field from the connectionStatus that the left
        /// side uses; only 0x01 counts as connected.
        /// </summary>
        public bool isRightConnected => headsetParam._2GHzConnectStatus.connectionStatusRight == 0x01;

        // ****************************************************
        // bind to AssignSettingUserControl.xaml (LEFT+RIGHT NG Preset)
        // ****************************************************
        public string textAssignableCapabilityPreset1 => headsetParam.assignableSettingsCapability.GetTextPreset(KEY_REF, 0);
        /// <summary>
        /// Row numbers in the names start at one, but the index passed starts at zero: PresetN
        /// passes N-1, so Preset1 passes 0, Preset3 passes 2 and Preset6 passes 5.
        /// </summary>
        public string textAssignableCapabilityPreset2 => headsetParam.assignableSettingsCapability.GetTextPreset(KEY_REF, 1);
        public string textAssignableCapabilityPreset3 => headsetParam.assignableSettingsCapability.GetTextPreset(KEY_REF, 2);
        public string textAssignableCapabilityPreset4 => headsetParam.assignableSettingsCapability.GetTextPreset(KEY_REF, 3);
        public string textAssignableCapabilityPreset5 => headsetParam.assignableSettingsCapability.GetTextPreset(KEY_REF, 4);
        public string textAssignableCapabilityPreset6 => headsetParam.assignableSettingsCapability.GetTextPreset(KEY_REF, 5);

        // ****************************************************
        // bind to AssignSettingUserControl.xaml (LEFT+RIGHT NG Function)
        // ****************************************************
        public string textAssignableCapabilityFunction1_1 => headsetParam.assignableSettingsCapability.GetTextFunction(KEY_REF, 0, ACTION.SINGLE_TAP_CLICK);
        /// <summary>
        /// In FunctionR_C, R is the preset row (index R-1) and C is the gesture in the same order
        /// as the key functions. For example, Function3_2 passes index 2 with DOUBLE_TAP_CLICK, and
        /// Function6_4 passes index 5 with LONG_PRESS_DURING_ACTIVATION.
        /// </summary>
        public string textAssignableCapabilityFunction1_2 => headsetParam.assignableSettingsCapability.GetTextFunction(KEY_REF, 0, ACTION.DOUBLE_TAP_CLICK);
        public string textAssignableCapabilityFunction1_3 => headsetParam.assignableSettingsCapability.GetTextFunction(KEY_REF, 0, ACTION.TRIPLE_TAP_CLICK);
        public string textAssignableCapabilityFunction1_4 => headsetParam.assignableSettingsCapability.GetTextFunction(KEY_REF, 0, ACTION.LONG_PRESS_DURING_ACTIVATION);

        /// <summary>
        /// Second preset row, index 1, through the four gestures in order.
        /// </summary>
        public string textAssignableCapabilityFunction2_1 => headsetParam.assignableSettingsCapability.GetTextFunction(KEY_REF, 1, ACTION.SINGLE_TAP_CLICK);
        public string textAssignableCapabilityFunction2_2 => headsetParam.assignableSettingsCapability.GetTextFunction(KEY_REF, 1, ACTION.DOUBLE_TAP_CLICK);
        public string textAssignableCapabilityFunction2_3 => headsetParam.assignableSettingsCapability.GetTextFunction(KEY_REF, 1, ACTION.TRIPLE_TAP_CLICK);
        public string textAssignableCapabilityFunction2_4 => headsetParam.assignableSettingsCapability.GetTextFunction(KEY_REF, 1, ACTION.LONG_PRESS_DURING_ACTIVATION);

        /// <summary>
        /// Third preset row, index 2.
        /// </summary>
        public string textAssignableCapabilityFunction3_1 => headsetParam.assignableSettingsCapability.GetTextFunction(KEY_REF, 2, ACTION.SINGLE_TAP_CLICK);
        public string textAssignableCapabilityFunction3_2 => headsetParam.assignableSettingsCapability.GetTextFunction(KEY_REF, 2, ACTION.DOUBLE_TAP_CLICK);
        public string textAssignableCapabilityFunction3_3 => headsetParam.assignableSettingsCapability.GetTextFunction(KEY_REF, 2, ACTION.TRIPLE_TAP_CLICK);
        public string textAssignableCapabilityFunction3_4 => headsetParam.assignableSettingsCapability.GetTextFunction(KEY_REF, 2, ACTION.LONG_PRESS_DURING_ACTIVATION);

        /// <summary>
        /// Fourth preset row, index 3.
        /// </summary>
        public string textAssignableCapabilityFunction4_1 => headsetParam.assignableSettingsCapability.GetTextFunction(KEY_REF, 3, ACTION.SINGLE_TAP_CLICK);
        public string textAssignableCapabilityFunction4_2 => headsetParam.assignableSettingsCapability.GetTextFunction(KEY_REF, 3, ACTION.DOUBLE_TAP_CLICK);
        public string textAssignableCapabilityFunction4_3 => headsetParam.assignableSettingsCapability.GetTextFunction(KEY_REF, 3, ACTION.TRIPLE_TAP_CLICK);
        public string textAssignableCapabilityFunction4_4 => headsetParam.assignableSettingsCapability.GetTextFunction(KEY_REF, 3, ACTION.LONG_PRESS_DURING_ACTIVATION);

        /// <summary>
        /// Fifth preset row, index 4.
        /// </summary>
        public string textAssignableCapabilityFunction5_1 => headsetParam.assignableSettingsCapability.GetTextFunction(KEY_REF, 4, ACTION.SINGLE_TAP_CLICK);
        public string textAssignableCapabilityFunction5_2 => headsetParam.assignableSettingsCapability.GetTextFunction(KEY_REF, 4, ACTION.DOUBLE_TAP_CLICK);
        public string textAssignableCapabilityFunction5_3 => headsetParam.assignableSettingsCapability.GetTextFunction(KEY_REF, 4, ACTION.TRIPLE_TAP_CLICK);
        public string textAssignableCapabilityFunction5_4 => headsetParam.assignableSettingsCapability.GetTextFunction(KEY_REF, 4, ACTION.LONG_PRESS_DURING_ACTIVATION);

        /// <summary>
        /// Sixth and last preset row, index 5. No row beyond six is exposed, which matches the 30
        /// names raised by UpdateCapabilityTableProperties.
        /// </summary>
        public string textAssignableCapabilityFunction6_1 => headsetParam.assignableSettingsCapability.GetTextFunction(KEY_REF, 5, ACTION.SINGLE_TAP_CLICK);
        public string textAssignableCapabilityFunction6_2 => headsetParam.assignableSettingsCapability.GetTextFunction(KEY_REF, 5, ACTION.DOUBLE_TAP_CLICK);
        public string textAssignableCapabilityFunction6_3 => headsetParam.assignableSettingsCapability.GetTextFunction(KEY_REF, 5, ACTION.TRIPLE_TAP_CLICK);
        public string textAssignableCapabilityFunction6_4 => headsetParam.assignableSettingsCapability.GetTextFunction(KEY_REF, 5, ACTION.LONG_PRESS_DURING_ACTIVATION);
    }
}
