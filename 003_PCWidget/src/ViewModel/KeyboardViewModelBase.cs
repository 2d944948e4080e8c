/*
 * Builds the keyboard flavour of the shared keyboard/mouse view model on top of
 * KeyboardMouseViewModelBase, binding it to KeyboardProfile and the keyboard profile collection.
 * It turns packets coming from the device into view-model updates through SetValue. Profile
 * snapshots are built from the per-profile sections of KeyboardParam in MakeProfile.
 * SetProfileParam copies those sections element by element from one profile into another. The file
 * also defines ComboBoxItemInfo, the value/name/image record that the macro editor uses to fill
 * its combo boxes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using PCWidget.Communication;
using PCWidget.Model;
using PCWidget.Utility;

namespace PCWidget.ViewModel
{
    public abstract class KeyboardViewModelBase : KeyboardMouseViewModelBase<KeyboardProfile>
    {
        // ヘルプ文言（アクチュエーションポイントなし）
        public override string HeaderHelpText => string.Format(Properties.StringResources.STR_HELP_PROFILE_KEYBOARD, Properties.StringResources.STR_KEY_ASSIGNMENT_SETTINGS, Properties.StringResources.STR_KEYBOARD_PERFORMANCE_SETTINGS, Properties.StringResources.STR_ILLUMINATION_SETTINGS);
        /// <summary>
        /// Uses an as cast, so this is null when the communication given to the constructor is not
        /// a KeyboardCommunication; KeyboardParam, and every member that reads it, would then throw
        /// NullReferenceException.
        /// </summary>
        public KeyboardCommunication KeyboardCommunication => KeyboardMouseCommunication as KeyboardCommunication;
        protected KeyboardParam KeyboardParam => KeyboardCommunication.KeyboardParam;

        public override object[] ProfileManagementViewModelArgs
        {
            get
            {
                // The base argument list is copied unchanged and KeyboardCommunication is appended
                // as the last element. For example, three base arguments give a four-element array
                // with the communication at index 3.
                var args = base.ProfileManagementViewModelArgs;
                var args2 = new object[1 + args.Length];

                int i = 0;
                // i tracks the next free slot: after the copy it equals args.Length, which is
                // where the communication goes.
                args.AsSpan().CopyTo(args2.AsSpan().Slice(i, args.Length)); i += args.Length;
                args2[i] = KeyboardCommunication; i++;

                return args2;
            }
        }

        public override DEVICE_TYPE ProfileManagementTargetDevice => DEVICE_TYPE.Keyboard;

        /// <summary>
        /// Hands KeyboardProfileCollection.Current to the base class as the profile store, then
        /// opens on the key assignment page.
        /// </summary>
        public KeyboardViewModelBase(MainViewModel mainViewModel, KeyboardMouseCommunicationBase<KeyboardProfile> communication) : base(mainViewModel, communication, KeyboardProfileCollection.Current)
        {
            CurrentPageViewModel = nameof(ViewModel.KeyboardKeySettingViewModel);
        }

        /// <summary>
        /// Thin wrapper that casts the keyboard command enum to ushort, so the generic base setter
        /// can serve both keyboard and mouse commands. The caller's member name is passed on
        /// unchanged.
        /// </summary>
        protected bool SetProfileProperty<PropertyType, ParamElementType>(ref PropertyType current, PropertyType newValue, string profilePropertyName, string profileElementPropertyName, KeyboardMouseProfileParam<ParamElementType, KeyboardProfile> paramElement, string paramPropertyName, string paramElementPropertyName, KEYBOARD_COMMAND command, byte packetOfLowbyte = 0, [CallerMemberName] string? caller = null) where ParamElementType : IKeyboardMouseParamElement, IEquatable<ParamElementType>, new()
            => SetProfileProperty<PropertyType, ParamElementType, KeyboardProfile>(ref current, newValue, profilePropertyName, profileElementPropertyName, paramElement, paramPropertyName, paramElementPropertyName, (ushort)command, packetOfLowbyte, caller);







        /// <summary>
        /// キーボード個別の説明 :
        /// プロファイルを選択し、doSend が true の場合はデバイスへ送信する。
        /// </summary>
        /// <param name="profile"></param>
        /// <param name="doSend"></param>
        protected override void SetCurrentProfileNumber(PROFILE profile, bool doSend = true)
        {
            // The profile number is stored in the device information first, so the KeyboardParam
            // that the logger receives already holds the new selection.
            KeyboardParam.deviceInformation.CurrentProfileNo = profile;
            if (doSend)
            {
                Logger.Current.KeyboardSetting(Logger.TRIGGER_CHANGING, KeyboardSettingItem.profileStatus, KeyboardParam);
                KeyboardCommunication.Send(KEYBOARD_COMMAND.SET_CURRENT_PROFILE, default(PROFILE), false);
            }
        }



        protected override void SetValue(KeyboardMousePacket packet)
        {
            // The base class handles the packet first; the switch below only adds
            // keyboard-specific reactions to the same packet.
            base.SetValue(packet);
            switch ((KEYBOARD_COMMAND)packet.CommandIndex)
            {
                case KEYBOARD_COMMAND.GET_DEVICE_INFORMATION:
                    // The profile reported at device-information time becomes the baseline that
                    // later profile notifications are compared against.
                    BeforeNotifyProfile = KeyboardMouseCommunication.CurrentProfile;
                    // The language from the device information is copied into MultiLanguage before
                    // OnLanguageChanged runs, so the handler sees the new value.
                    MultiLanguage = KeyboardCommunication.KeyboardParam.deviceInformation.MultiLanguage;
                    OnLanguageChanged();
                    break;

                case KEYBOARD_COMMAND.NOTIFY_CURRENT_PROFILE_NUMBER:
                    // Queued on the WPF dispatcher and not awaited. KeyboardParam.Profile is read
                    // when the queued action runs, not when the packet arrives.
                    System.Windows.Application.Current.Dispatcher.InvokeAsync(() =>
                    {
                        NotifyCurrentProfileNumber(KeyboardParam.Profile);
                    });
                    break;

                case KEYBOARD_COMMAND.SET_SAVE_PROFILE_INFO:
                    // プロファイルを保存した場合
                    OnSaveCompleted();
                    break;

            }
        }

        /// <summary>
        /// Builds a profile object for the given profile number. Each section is looked up with
        /// GetValueOrNewValue, so a profile that KeyboardParam does not hold still yields a filled
        /// object instead of null sections.
        /// </summary>
        protected override KeyboardProfile MakeProfile(PROFILE profile) => new()
        {
            Profile = profile,
            ActuationPoints = KeyboardParam.keyTriggerPoint.GetValueOrNewValue(profile).DeepCopy(),
            CustomColorSettings = KeyboardParam.paletteCustomColorSetting.GetValueOrNewValue(profile).DeepCopy(),
            PresetLightingEffectInfo = KeyboardParam.allLightingEffectInformation.GetValueOrNewValue(profile).DeepCopy(),
            CurrentPreset = (LIGHT_EFFECT)KeyboardParam.allLightingEffectInformation.GetValueOrNewValue(profile).Location,
            RapidTriggerMakePoints = KeyboardParam.keyRapidTriggerMakePoint.GetValueOrNewValue(profile).DeepCopy(),
            RapidTriggerBreakPoints = KeyboardParam.keyRapidTriggerBreakPoint.GetValueOrNewValue(profile).DeepCopy(),
            KeyAssignSettings = KeyboardParam.keySettingInfo.GetValueOrNewValue(profile).DeepCopy(),
            WithFnKeyAssignSettings = KeyboardParam.keyWithFnKeySettingInfo.GetValueOrNewValue(profile).DeepCopy(),
            Macro = KeyboardParam.macroKeyInfo.GetValueOrNewValue(profile).DeepCopy(),
            ProfileName = KeyboardParam.profileName.GetValueOrNewValue(profile).DeepCopy(),
            Version = Assembly.GetExecutingAssembly()?.GetName()?.Version?.ToString(),
            Model = KeyboardCommunication.JsonModelString,
        };


        protected override void SetProfileParam(PropertyInfo property, KeyboardProfile source, KeyboardProfile dest, string? innerProperty = null)
        {
            // The base class copies its share of the property first; the cases below handle the
            // keyboard-only sections of KeyboardProfile.
            base.SetProfileParam(property, source, dest, innerProperty);
            switch (property.Name)
            {
                case nameof(KeyboardProfile.KeyAssignSettings):
                case nameof(KeyboardProfile.WithFnKeyAssignSettings):
                    // If either side is null or of a different type, the property is skipped
                    // silently instead of throwing.
                    if (property.GetValue(source) is not KeyboardParam.KeySettingInfoElement srcElement) break;
                    if (property.GetValue(dest) is not KeyboardParam.KeySettingInfoElement destElement) break;
                    // Copies each source entry into the destination entry with the same key
                    // through SetParam, so the destination keeps its own element objects. Keys
                    // present only in the destination are left as they were.
                    foreach (var element in srcElement)
                    {
                        destElement[element.Key].SetParam(element.Value);
                    }
                    break;

                case nameof(KeyboardProfile.Macro):
                    if (property.GetValue(source) is not KeyboardParam.MacroKeyInfoElement srcMacroElement) break;
                    if (property.GetValue(dest) is not KeyboardParam.MacroKeyInfoElement destMacroElement) break;
                    foreach (var element in srcMacroElement)
                    {
                        destMacroElement[element.Key].SetParam(element.Value);
                    }
                    break;

                case nameof(KeyboardProfile.ActuationPoints):
                    if (property.GetValue(source) is not KeyboardParam.KeyTriggerPointElement srcPointElement) break;
                    if (property.GetValue(dest) is not KeyboardParam.KeyTriggerPointElement destPointElement) break;
                    foreach (var element in srcPointElement)
                    {
                        destPointElement[element.Key].SetParam(element.Value);
                    }
                    break;

                case nameof(KeyboardProfile.RapidTriggerMakePoints):
                case nameof(KeyboardProfile.RapidTriggerBreakPoints):
                    if (property.GetValue(source) is not KeyboardParam.KeyRapidTriggerMakeBreakPointElement srcMakeBreakElement) break;
                    if (property.GetValue(dest) is not KeyboardParam.KeyRapidTriggerMakeBreakPointElement destMakeBreakElement) break;
                    foreach (var element in srcMakeBreakElement)
                    {
                        destMakeBreakElement[element.Key].SetParam(element.Value);
                    }
                    break;

                case nameof(KeyboardProfile.PresetLightingEffectInfo):
                    if (property.GetValue(source) is not KeyboardParam.AllLightingEffectInformationElement srcPresetElement) break;
                    if (property.GetValue(dest) is not KeyboardParam.AllLightingEffectInformationElement destPresetElement) break;
                    foreach (var element in srcPresetElement)
                    {
                        // With no innerProperty, whole lighting entries are copied. Otherwise only
                        // that one named property is copied for each entry, leaving the rest of
                        // the destination entry untouched.
                        if (string.IsNullOrEmpty(innerProperty))
                        {
                            destPresetElement[element.Key].SetParam(element.Value);
                        }
                        else
                        {
                            // Looked up by name on LightingEffectInformationElementBase. An
                            // unknown name gives null, and the null-conditional call then copies
                            // nothing.
                            var srcInnerProperty = typeof(KeyboardParam.LightingEffectInformationElementBase).GetProperty(innerProperty);
                            srcInnerProperty?.SetValue(destPresetElement[element.Key], srcInnerProperty.GetValue(element.Value));
                        }
                    }
                    break;

                case nameof(KeyboardProfile.CustomColorSettings):
                    if (property.GetValue(source) is not KeyboardParam.PaletteCustomColorSettingElement srcCustomColorElement) break;
                    if (property.GetValue(dest) is not KeyboardParam.PaletteCustomColorSettingElement destCustomColorElement) break;
                    // Custom colours are nested two levels deep. SelectMany flattens them into
                    // (outer entry, inner colour) pairs, so each colour is copied into
                    // destination[outer key][inner key].
                    foreach (var (element, keyColor) in srcCustomColorElement.SelectMany(element => element.Value.Select(keyColor => (element, keyColor))))
                    {
                        destCustomColorElement[element.Key][keyColor.Key].SetParam(keyColor.Value);
                    }
                    break;

                case nameof(KeyboardProfile.CurrentPreset):
                    // CurrentPreset is a plain enum value, so it is assigned directly rather than
                    // copied element by element.
                    property.SetValue(dest, property.GetValue(source));
                    break;

            }
        }
    }

    public class ComboBoxItemInfo<T>
    {
        public T Value { get; set; }
        public string Name { get; set; }
        public System.Windows.Media.Imaging.BitmapImage? Image { get; set; }

        public ComboBoxItemInfo(T value, string name)
        {
            this.Value = value;
            this.Name = name;
        }
        public ComboBoxItemInfo(T value, string name, System.Windows.Media.Imaging.BitmapImage? image)
        {
            this.Value = value;
            this.Name = name;
            this.Image = image;
        }
        /// <summary>
        /// Returns an empty string, so any control that falls back to ToString shows no text for
        /// the item; the visible content comes from Name and Image.
        /// </summary>
        public override string ToString() => string.Empty;
    }
}
