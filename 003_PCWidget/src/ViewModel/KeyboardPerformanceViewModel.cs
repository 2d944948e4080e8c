using System;
using System.Collections.Generic;
using System.Linq;
using PCWidget.Communication;
using static PCWidget.Communication.KeyboardParam;
using PCWidget.Model;
using PCWidget.Utility;

namespace PCWidget.ViewModel
{
    public class KeyboardPerformanceViewModel : KeyboardRangeSelectableButtonsViewModel<KeyboardProfile, KeyboardPerformanceButtonViewModel, KeyboardPerformanceCurrentValueContent>
    {
        private KeyboardPerformanceCurrentValueContent firstSelectedBottonContent
        {
            get
            {
                // Built even when nothing is selected; the status passed in is then null.
                return new KeyboardPerformanceCurrentValueContent(FirstSelectedButton?.Status as KeyboardPerformanceButtonStatusManagement);
            }
        }

        public KeyboardPerformanceViewModel(KeyboardMouseViewModelBase<KeyboardProfile> vm, KeyboardMouseCommunicationBase<KeyboardProfile> com) : base(vm, com)
        {
            // The last argument is passed to the panel as is.
            BottomAreaContents = new KeyboardPerformanceContent(
                MakeCurrentValueContent,
                OnCurrentValueChanged,
                OnSliderValueChanged,
                OnTextBoxFocused,
                15
            );
        }

        /// <summary>
        /// SetButton refreshes the buttons first, so the panel shows the selected keys' values in
        /// the new profile.
        /// </summary>
        public override void OnCurrentProfileChanged()
        {
            base.OnCurrentProfileChanged();
            SetButton();

            var bottomAreaContents = BottomAreaContents as KeyboardPerformanceContent;

            if (bottomAreaContents != null)
            {
                bottomAreaContents.OnSelectedKeys(
                    firstSelectedBottonContent,
                    SelectedButtons.Select(button => new KeyboardPerformanceCurrentValueContent((button.Status as KeyboardPerformanceButtonStatusManagement)))
                );
            }
        }

        public override void OnSavedProfile()
        {
            base.OnSavedProfile();
            SetButton();
        }

        public override void OnSelectingChanged(bool isSelecting)
        {
            base.OnSelectingChanged(isSelecting);
            var bottomAreaContents = BottomAreaContents as KeyboardPerformanceContent;

            if (bottomAreaContents != null)
            {
                if (isSelecting)
                {
                    // While a selection is in progress the panel gets only the first button's
                    // values and an empty list of selected keys.
                    bottomAreaContents.OnSelectedKeys(firstSelectedBottonContent, Array.Empty<KeyboardPerformanceCurrentValueContent>());
                }
                else
                {
                    bottomAreaContents.OnSelectedKeys(
                        firstSelectedBottonContent,
                        SelectedButtons.Select(button => new KeyboardPerformanceCurrentValueContent((button.Status as KeyboardPerformanceButtonStatusManagement)))
                    );
                }
            }
        }

        public override void OnSelectingChanged()
        {
            base.OnSelectingChanged();

            var bottomAreaContents = BottomAreaContents as KeyboardPerformanceContent;

            if (bottomAreaContents != null)
            {
                bottomAreaContents.OnSelectedKeys(
                    firstSelectedBottonContent,
                    SelectedButtons.Select(button => new KeyboardPerformanceCurrentValueContent((button.Status as KeyboardPerformanceButtonStatusManagement)))
                );
            }
        }

        public override void OnLanguageChanged()
        {
            base.OnLanguageChanged();
        }

        private void OnSliderValueChanged(ACTUATION_EDIT_TYPE type, double value)
        {
            var bottomAreaContents = BottomAreaContents as KeyboardPerformanceContent;

            if (bottomAreaContents != null)
            {
                foreach (var button in SelectedButtons)
                {
                    var buttonStatus = button.Status as KeyboardPerformanceButtonStatusManagement;

                    if (buttonStatus != null)
                    {
                        // Set inside the loop, so the slider state is only updated when at least
                        // one selected button has a performance status.
                        bottomAreaContents.SetSliderState(type, true);

                        switch (type)
                        {
                            case ACTUATION_EDIT_TYPE.Actuation:
                                // These edits change only the button's current status, not the
                                // profile or device parameters; those are written by
                                // OnCurrentValueChanged, which OnTextBoxFocused calls.
                                var actuation = buttonStatus.ActuationPoint.GetCurrentParam(null) as KeyTriggerPointElementValue;

                                if (actuation != null)
                                {
                                    // The slider value is scaled by ten before storage, so 1.5
                                    // becomes 15. Convert.ToByte rounds to nearest even and throws
                                    // if the result is outside 0..255.
                                    actuation.TriggerPoint = Convert.ToByte(value * 10);
                                }
                                break;
                            case ACTUATION_EDIT_TYPE.RapidTriggerReset:
                                var breakPoint = buttonStatus.BreakPoint.GetCurrentParam(null) as KeyRapidTriggerMakeBreakPointElementValue;

                                if (breakPoint != null)
                                {
                                    breakPoint.Distance = Convert.ToByte(value * 10);
                                }
                                break;
                            case ACTUATION_EDIT_TYPE.RapidTriggerRestart:
                                var makePoint = buttonStatus.MakePoint.GetCurrentParam(null) as KeyRapidTriggerMakeBreakPointElementValue;

                                if (makePoint != null)
                                {
                                    makePoint.Distance = Convert.ToByte(value * 10);
                                }
                                break;
                        }

                        button.RaiseAllPropertyChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Focusing a text box commits the panel's current value for that field to all selected
        /// keys before the slider state is set.
        /// </summary>
        private void OnTextBoxFocused(ACTUATION_EDIT_TYPE type)
        {
            var bottomAreaContents = BottomAreaContents as KeyboardPerformanceContent;

            if (bottomAreaContents != null)
            {
                switch (type)
                {
                    case ACTUATION_EDIT_TYPE.Actuation:
                        OnCurrentValueChanged("TriggerPoint", "ActuationPoint");
                        break;
                    case ACTUATION_EDIT_TYPE.RapidTriggerReset:
                        OnCurrentValueChanged("Distance", "BreakPoint");
                        break;
                    case ACTUATION_EDIT_TYPE.RapidTriggerRestart:
                        OnCurrentValueChanged("Distance", "MakePoint");
                        break;
                }

                bottomAreaContents.SetSliderState(type, true);
            }
        }

        /// <summary>
        /// Pushes one edited property from the bottom panel to every selected key. A command is
        /// sent for a key only when some target actually changed, so repeating the same value sends
        /// nothing.
        /// </summary>
        private void OnCurrentValueChanged(string propertyName, string sourceName)
        {
            var bottomAreaContents = BottomAreaContents as KeyboardPerformanceContent;

            if (bottomAreaContents != null)
            {
                foreach (var button in SelectedButtons)
                {
                    switch (sourceName)
                    {
                        case "ActuationPoint":
                            if (SetValue(
                                propertyName,
                                bottomAreaContents.CurrentValueContent.ActuationPoint,
                                (button.Status as KeyboardPerformanceButtonStatusManagement)?.ActuationPoint,
                                KeySettingViewModel.CurrentProfile.ActuationPoints[button.Location],
                                kbParam.keyTriggerPoint[KeySettingViewModel.CurrentProfile.Profile][button.Location]
                            ))
                            {
                                SendCommand(
                                    KeyboardSettingItem.actuationPoint,
                                    KEYBOARD_COMMAND.SET_KEY_TRIGGER_POINT,
                                    button.Location,
                                    KeySettingViewModel.CurrentProfile.Profile,
                                    kbParam.keyTriggerPoint[KeySettingViewModel.CurrentProfile.Profile],
                                    kbParam,
                                    kbCom
                                );
                            }
                            break;
                        case "MakePoint":
                            if (SetValue(
                                propertyName,
                                bottomAreaContents.CurrentValueContent.MakePoint, (button.Status as KeyboardPerformanceButtonStatusManagement)?.MakePoint,
                                KeySettingViewModel.CurrentProfile.RapidTriggerMakePoints[button.Location],
                                kbParam.keyRapidTriggerMakePoint[KeySettingViewModel.CurrentProfile.Profile][button.Location]
                            ))
                            {
                                // Only some property changes are logged; a null item still sends
                                // the command but writes no log entry.
                                KeyboardSettingItem? logItem;
                                switch (propertyName)
                                {
                                    case "Enabled":
                                        logItem = KeyboardSettingItem.rapidTrigger;
                                        break;
                                    case "PointLinked":
                                        logItem = KeyboardSettingItem.rpReLink;
                                        break;
                                    case "Distance":
                                        logItem = KeyboardSettingItem.restartPoint;
                                        break;
                                    default:
                                        logItem = null;
                                        break;
                                }
                                SendCommand(
                                    logItem,
                                    KEYBOARD_COMMAND.SET_KEY_RAPID_TRIGGER_MAKE_POINT,
                                    button.Location,
                                    KeySettingViewModel.CurrentProfile.Profile,
                                    kbParam.keyRapidTriggerMakePoint[KeySettingViewModel.CurrentProfile.Profile],
                                    kbParam,
                                    kbCom
                                );
                            }
                            break;
                        case "BreakPoint":
                            if (SetValue(
                                propertyName, bottomAreaContents.CurrentValueContent.BreakPoint,
                                (button.Status as KeyboardPerformanceButtonStatusManagement)?.BreakPoint,
                                KeySettingViewModel.CurrentProfile.RapidTriggerBreakPoints[button.Location],
                                kbParam.keyRapidTriggerBreakPoint[KeySettingViewModel.CurrentProfile.Profile][button.Location]
                            ))
                            {
                                KeyboardSettingItem? logItem;
                                switch (propertyName)
                                {
                                    case "Distance":
                                        logItem = KeyboardSettingItem.resetPoint;
                                        break;
                                    default:
                                        logItem = null;
                                        break;
                                }

                                SendCommand(
                                   logItem,
                                   KEYBOARD_COMMAND.SET_KEY_RAPID_TRIGGER_BREAK_POINT,
                                   button.Location,
                                   KeySettingViewModel.CurrentProfile.Profile,
                                   kbParam.keyRapidTriggerBreakPoint[KeySettingViewModel.CurrentProfile.Profile],
                                   kbParam,
                                   kbCom
                               );

                                // When reset and restart points are not linked, a reset distance
                                // change also sends the make-point table so the device receives
                                // both tables.
                                if (!bottomAreaContents.CurrentValueContent.BreakPoint.PointLinked && propertyName == "Distance")
                                {
                                    // This extra send passes no log item, so it is never logged
                                    // separately.
                                    SendCommand(
                                        null,
                                        KEYBOARD_COMMAND.SET_KEY_RAPID_TRIGGER_MAKE_POINT,
                                        button.Location,
                                        KeySettingViewModel.CurrentProfile.Profile,
                                        kbParam.keyRapidTriggerMakePoint[KeySettingViewModel.CurrentProfile.Profile],
                                        kbParam,
                                        kbCom
                                    );
                                }
                            }
                            break;
                    }

                    // Raised for every selected key, whether or not anything changed.
                    button.RaiseAllPropertyChanged();

                }
            }
        }

        /// <summary>
        /// Applies one property of the edited value to the button status, the current profile and
        /// the device parameters. Each target is compared on its own; the result is true if any of
        /// the three changed.
        /// </summary>
        private static bool SetValue<ParamType>(
            string propertyName,
            ParamType source,
            IKeyboardMouseButtonStatus status,
            KeyboardMouseParamElementBase<ParamType> targetCurrentProfile,
            KeyboardMouseParamElementBase<ParamType> targetKbParam
        ) where ParamType : IKeyboardMouseParamElement
        {
            bool change = false;

            // The non-short-circuit | makes all three copies run even after an earlier one reports
            // a change, so no target is left stale.
            change = change | SetValue(source, status.GetCurrentParam(null), propertyName);
            change = change | SetValue(source, targetCurrentProfile, propertyName);
            change = change | SetValue(source, targetKbParam, propertyName);

            return change;
        }
        /// <summary>
        /// Copies one named property from src to dest by reflection and reports whether dest
        /// changed. The property is looked up on the source's runtime type, so dest must have a
        /// compatible property of that name. A null dest value always counts as a change.
        /// </summary>
        private static bool SetValue(object src, object dest, string propertyName)
        {
            var pi = src.GetType().GetProperty(propertyName);
            var val = pi.GetValue(src);

            if (pi.GetValue(dest)?.Equals(val) != true)
            {
                pi.SetValue(dest, val);
                return true;
            }

            return false;
        }

        private static void SendCommand(KeyboardSettingItem? logItem, KEYBOARD_COMMAND command, USB_KEY_LOCATION_TABLE location, PROFILE profile, IKeyboardMouseLocationTableElement targetDictionary, KeyboardParam keyboardParam, KeyboardCommunication keyboardCommunication)
        {
            if (logItem != null)
            {
                Logger.Current.KeyboardSetting(Logger.TRIGGER_CHANGING, logItem.Value, keyboardParam, profile, location, false);
            }
            // The whole per-profile table is passed with the key location.
            keyboardCommunication.SendKeyLocationTable(command, profile, 0, location, targetDictionary, false);
        }

        /// <summary>
        /// Uses the first selected button that has a performance status; with none, the content is
        /// built from null.
        /// </summary>
        private KeyboardPerformanceCurrentValueContent MakeCurrentValueContent()
        {
            return new KeyboardPerformanceCurrentValueContent(
                SelectedButtons
                    .Select(button => button.Status)
                    .OfType<KeyboardPerformanceButtonStatusManagement>()
                    .FirstOrDefault()
            );
        }

        /// <summary>
        /// Rebuilds every key button from the default, saved and current values of the active
        /// profile.
        /// </summary>
        private void SetButton()
        {
            // VOLUME_UP is removed first so SetParam does not see it, and it is added back
            // afterwards as a plain button with no status.
            var volumeButton = ButtonCollection.FirstOrDefault(b => b.Location == USB_KEY_LOCATION_TABLE.VOLUME_UP);

            if (volumeButton != null)
            {
                ButtonCollection.Remove(volumeButton);
            }

            SetParam(
                ButtonCollection,
                new VMKeyInfo<IDictionary<USB_KEY_LOCATION_TABLE, KeyboardPerformanceCurrentValueContent>>(
                    new KeyboardPerformanceButtonDataDictionary(
                        kbParam.defaultKeyTriggerPoint[KeySettingViewModel.CurrentProfile.Profile],
                        kbParam.defaultKeyRapidTriggerMakePoint[KeySettingViewModel.CurrentProfile.Profile],
                        kbParam.defaultKeyRapidTriggerBreakPoint[KeySettingViewModel.CurrentProfile.Profile]
                )),
                new VMKeyInfo<IDictionary<USB_KEY_LOCATION_TABLE, KeyboardPerformanceCurrentValueContent>>(
                    new KeyboardPerformanceButtonDataDictionary(
                        KeySettingViewModel.SavedProfile.ActuationPoints,
                        KeySettingViewModel.SavedProfile.RapidTriggerMakePoints,
                        KeySettingViewModel.SavedProfile.RapidTriggerBreakPoints
                    )
                ),
                new VMKeyInfo<IDictionary<USB_KEY_LOCATION_TABLE, KeyboardPerformanceCurrentValueContent>>(
                    new KeyboardPerformanceButtonDataDictionary(
                        KeySettingViewModel.CurrentProfile.ActuationPoints,
                        KeySettingViewModel.CurrentProfile.RapidTriggerMakePoints,
                        KeySettingViewModel.CurrentProfile.RapidTriggerBreakPoints
                    )
                ),
                new VMKeyInfo<object>((object)null),
                KeyboardUtility.IsValidKeyLocation,
                (location, def, saved, cur, ex) => new KeyboardPerformanceButtonViewModel(
                    location,
                    new KeyboardPerformanceButtonStatusManagement(
                        new KeyboardMouseButtonStatusManagement<KeyTriggerPointElementValue>(def.ActuationPoint, saved.ActuationPoint, cur.ActuationPoint),
                        new KeyboardRapidTriggerStatusManagement(def.MakePoint, saved.MakePoint, cur.MakePoint),
                        new KeyboardRapidTriggerStatusManagement(def.BreakPoint, saved.BreakPoint, cur.BreakPoint)
                    ),
                    null,
                    kbParam.deviceInformation.MultiLanguage
                ),
                kbParam.deviceInformation.MultiLanguage,
                false
            );

            // The check keeps the button from being added twice if SetParam already put one back.
            if (!ButtonCollection.Any(b => b.Location == USB_KEY_LOCATION_TABLE.VOLUME_UP))
            {
                // This button gets no status and uses the US layout whatever the device language.
                ButtonCollection.Add(new KeyboardPerformanceButtonViewModel(USB_KEY_LOCATION_TABLE.VOLUME_UP, null, null, MULTI_LANGUAGE.US));
            }
        }
    }
}
