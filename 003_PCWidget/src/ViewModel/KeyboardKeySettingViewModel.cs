/*
 * Keyboard key-setting page that owns a KeyboardKeybindViewModel and passes profile-changed,
 * profile-saved, language-changed and profile-number notifications on to it. It limits profile
 * comparison to key assignments, Fn-layer key assignments and macros. In IsPropertyEqual, a key
 * set to DEFAULT_FUNCTION counts as equal to that profile's default entry. When a macro data reply
 * arrives, it copies the device macro into the current profile, saves it, and opens the macro edit
 * dialog if the key editor is showing.
 */
using System;
using System.Linq;
using PCWidget.Communication;
using static PCWidget.Communication.KeyboardParam;
using PCWidget.Model;
using PCWidget.Utility;
using PCWidget.View;

namespace PCWidget.ViewModel
{
    public class KeyboardKeySettingViewModel : KeyboardViewModelBase
    {
        public KeyboardKeybindViewModel KeybindSettingViewModel { get; }

        /// <summary>
        /// Names of the KeyboardProfile properties this page handles. IsPropertyEqual below has a
        /// case for the element type of each one.
        /// </summary>
        public override string[][] TargetProfileProperties
        {
            get
            {
                return new string[][]{
                    new string[] {"KeyAssignSettings"},
                    new string[] {"WithFnKeyAssignSettings"},
                    new string[] {"Macro"},
                };
            }
        }

        /// <summary>
        /// The child receives this page and later reads it as KeySettingViewModel to get
        /// CurrentProfile, SavedProfile and SaveProfile.
        /// </summary>
        public KeyboardKeySettingViewModel(MainViewModel mainViewModel, KeyboardCommunication communication) : base(mainViewModel, communication)
        {
            KeybindSettingViewModel = new KeyboardKeybindViewModel(this, communication);
        }

        protected override void OnCurrentProfileChanged()
        {
            base.OnCurrentProfileChanged();
            KeybindSettingViewModel.OnCurrentProfileChanged();
        }

        protected override void OnSavedProfile()
        {
            base.OnSavedProfile();
            KeybindSettingViewModel.OnSavedProfile();
        }

        protected override void OnLanguageChanged()
        {
            base.OnLanguageChanged();
            KeybindSettingViewModel.OnLanguageChanged();
        }

        /// <summary>
        /// Here the child is notified before the base, the reverse of the other relays. The child's
        /// override discards any open bottom-area editor.
        /// </summary>
        protected override void NotifyCurrentProfileNumber(PROFILE profile)
        {
            KeybindSettingViewModel.NotifyCurrentProfileNumber();
            base.NotifyCurrentProfileNumber(profile);
        }

        /// <summary>
        /// An edit in the bottom area does not reach CurrentProfile until OK is pressed. So when
        /// the editor's OK button is enabled (unsaved and valid), the base check runs with
        /// isSaveButtonEnabledCheck set to false; otherwise it runs with the default of true.
        /// </summary>
        public override bool? CheckUnsavedProfile(bool isSaveButtonEnabledCheck = true)
        {
            if (KeybindSettingViewModel.BottomAreaContents is KeyboardKeybindContent content && content.IsOKButtonEnabled)
            {
                return base.CheckUnsavedProfile(false);
            }
            return base.CheckUnsavedProfile();
        }

        protected override void SetValue(KeyboardMousePacket packet)
        {
            base.SetValue(packet);

            // Only the ten macro-data GET replies are handled here, after the base has processed
            // the packet.
            switch ((KEYBOARD_COMMAND)packet.CommandIndex)
            {
                case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_01:
                case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_02:
                case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_03:
                case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_04:
                case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_05:
                case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_06:
                case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_07:
                case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_08:
                case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_09:
                case KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_10:
                    // The command index is mapped back to its macro slot. The data held in
                    // KeyboardParam.macroKeyInfo for the active profile is copied into
                    // CurrentProfile, and then only the Macro property is saved.
                    var macro = MacroKeyInfo.GetMacroKeyFromCommandIndex(packet.CommandIndex);
                    CurrentProfile.Macro[macro].MacroKeyData.SetParam(KeyboardParam.macroKeyInfo[CurrentProfile.Profile][macro].MacroKeyData);
                    SaveProfile(null, "Macro", null, false);

                    //// マクロダイアログ表示
                    if (KeybindSettingViewModel.BottomAreaContents is KeyboardKeybindContent content)
                    {
                        // Re-enables the UI that StartMacroEdit disabled before sending the
                        // request, then opens the dialog with the macro data just received.
                        MainViewModel.TaskUiEnableSync(nameof(SetValue));
                        content.ShowMacroEditDialog(macro, CurrentProfile.Macro[macro]);
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns true when the two values count as equal. If the first value is null, its type
        /// name is null, so the default case returns true; types other than the two element types
        /// are also treated as equal.
        /// </summary>
        protected override bool IsPropertyEqual(System.Reflection.PropertyInfo property, object propertyValue1, object propertyValue2)
        {
            switch(propertyValue1?.GetType().Name)
            {
                // --------------------------------------------------
                // For KeyAssignSettings, WithFnKeyAssignSettings

                case nameof(KeySettingInfoElement):

                    if(propertyValue1 is not KeySettingInfoElement keySettingInfoElement1)
                    {
                        return propertyValue2 is not KeySettingInfoElement;
                    }

                    if(propertyValue2 is not KeySettingInfoElement keySettingInfoElement2)
                    {
                        return false;
                    }

                    // Only keys in the first dictionary are checked. A key missing from the second
                    // returns false, but keys found only in the second do not make the result
                    // unequal.
                    foreach(var element1 in keySettingInfoElement1)
                    {
                        if(!keySettingInfoElement2.TryGetValue(element1.Key, out var element2))
                        {
                            return false;
                        }

                        if(!element1.Value.Equals(element2))
                        {
                            // Differing values still count as equal when one side is
                            // DEFAULT_FUNCTION and the other matches the default entry for that
                            // key in the table for this property's layer. Example: first is
                            // DEFAULT_FUNCTION and second equals the default, so the loop
                            // continues; both sides are concrete and different, so the result is
                            // false.
                            var def = property.Name == nameof(KeyboardProfile.KeyAssignSettings) ? KeyboardParam.defaultKeySettingInfo[CurrentProfile.Profile][element1.Key] : KeyboardParam.defaultKeyWithFnKeySettingInfo[CurrentProfile.Profile][element1.Key];
                            if(element1.Value.KeyType == USER_KEY_TYPE.DEFAULT_FUNCTION)
                            {
                                if(element2.KeyType == USER_KEY_TYPE.DEFAULT_FUNCTION || def.Equals(element2))
                                {
                                    continue;
                                }
                                else
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                if(element2.KeyType == USER_KEY_TYPE.DEFAULT_FUNCTION)
                                {
                                    if(def.Equals(element1.Value))
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                                else
                                {
                                    return false;
                                }
                            }
                        }
                    }
                    break;

                // --------------------------------------------------
                // For Macro

                case nameof(MacroKeyInfoElement):

                    // Both values must be MacroKeyInfoElement; if either is not, the result is
                    // false, even when both are null.
                    if(propertyValue1 is not MacroKeyInfoElement macroKeyInfoElement1 ||
                       propertyValue2 is not MacroKeyInfoElement macroKeyInfoElement2)
                    {
                        return false;
                    }

                    // すべてのValueバイト列が等しければ等しい、を返す。
                    return macroKeyInfoElement1.SequenceEqual(macroKeyInfoElement2);

                // --------------------------------------------------
                // Other properties

                default:
                    // Any difference in other property types is ignored by this comparison.
                    return true;
            }

            return true;
        }
    }
}
