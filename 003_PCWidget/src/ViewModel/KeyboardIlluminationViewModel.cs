/*
 * Runs the keyboard illumination screen. It keeps a bottom-area content object in step with the
 * current profile's preset and lighting settings, and rebuilds the per-key buttons when the preset
 * changes or a profile is saved. When the user edits that content, OnContentValueChanged takes one
 * of two paths. For the two palette custom presets, it paints the selected keys with one RGB
 * value, writes that into the profile's and the device parameter's per-key tables, and sends the
 * palette command. Otherwise it copies the edited effect into both copies, logs each changed item
 * and sends the lighting effect. Selection changes push key colors to the content.
 */
namespace PCWidget.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;

    using PCWidget.Utility;

    /// <summary>
    /// Buttons are keyed by key location and carry an RGBElement as their per-key parameter, which
    /// the base class manages for range selection.
    /// </summary>
    public class KeyboardIlluminationViewModel :
        KeyboardRangeSelectableButtonsViewModel<Model.KeyboardProfile, KeyboardIlluminationButtonViewModel, Communication.KeyboardParam.RGBElement>
    {
        #region Constructor

        public KeyboardIlluminationViewModel(KeyboardMouseViewModelBase<Model.KeyboardProfile> vm,
            Communication.KeyboardMouseCommunicationBase<Model.KeyboardProfile> com)
            : base(vm, com) { }

        #endregion Constructor

        #region Dictionary

        /// <summary>
        /// Static, so every instance shares it. OnLanguageChanged fills it with DEFAULT_RGB for
        /// each key location valid for the device language, leaving out VOLUME_UP. SetButton then
        /// uses it as the current color table for presets that are not palette custom.
        /// </summary>
        private static Dictionary<Communication.USB_KEY_LOCATION_TABLE, Communication.KeyboardParam.RGBElement> NoCustomKeyColors { get; } =
            new Dictionary<Communication.USB_KEY_LOCATION_TABLE, Communication.KeyboardParam.RGBElement>();

        #endregion Dictionary 

        #region Observable Properties

        /// <summary>
        /// Null when no button is selected, when its status is not this manager type, or when its
        /// current parameter is not an RGBElement.
        /// </summary>
        private Communication.KeyboardParam.RGBElement firstSelectedBottonContent => (FirstSelectedButton?.Status as KeyboardIlluminationButtonStatusManagemant)?.GetCurrentParam() as Communication.KeyboardParam.RGBElement;

        #endregion Observable Properties

        #region Event Methods

        /// <summary>
        /// An existing content object is updated in place. Only when none exists yet is a new one
        /// built, from a deep copy of the preset lighting info and with OnContentValueChanged as
        /// its change callback.
        /// </summary>
        public override void OnCurrentProfileChanged()
        {
            base.OnCurrentProfileChanged();

            if (this.BottomAreaContents is KeyboardIlluminationContent keyboardIlluminationContent)

            {
                // ユーザー設定を最新の値に置き換える場合の処理
                keyboardIlluminationContent.OnCurrentProfileChanged(
                    this.KeySettingViewModel.CurrentProfile.CurrentPreset,
                    this.KeySettingViewModel.CurrentProfile.PresetLightingEffectInfo,
                    this.kbParam.gameModeFunctionEnableDisable.professionalMode);
            }
            else
            {
                this.BottomAreaContents = new KeyboardIlluminationContent(
                    this.KeySettingViewModel.CurrentProfile.CurrentPreset,
                    this.KeySettingViewModel.CurrentProfile.PresetLightingEffectInfo.DeepCopy(),
                    this.OnContentValueChanged,
                    this.kbParam.gameModeFunctionEnableDisable.professionalMode);
            }

            // Per-key editing is enabled only for the two palette custom presets, and the buttons
            // are then rebuilt for the stored preset.
            this.IsKeyboardBaseEnabled = IsCustom(this.KeySettingViewModel.CurrentProfile.CurrentPreset);
            this.SetButton(this.KeySettingViewModel.CurrentProfile.CurrentPreset);
        }

        public override void OnSavedProfile()
        {
            base.OnSavedProfile();

            // Rebuilding after a save lets custom-preset buttons take the saved profile's colors
            // as their saved values.
            this.SetButton(this.KeySettingViewModel.CurrentProfile.CurrentPreset);
        }

        /// <summary>
        /// While a selection is still being made, only the first selected key's color is passed,
        /// with an empty list. Once selecting ends, the colors of every selected button are passed
        /// too.
        /// </summary>
        public override void OnSelectingChanged(bool isSelecting)
        {
            base.OnSelectingChanged(isSelecting);

            if (this.BottomAreaContents is KeyboardIlluminationContent keyboardIlluminationContent)
            {
                // ユーザー設定を最新の値に置き換える場合の処理
                if (isSelecting)
                {
                    keyboardIlluminationContent.OnSelectedKeyColors(
                        this.firstSelectedBottonContent,
                        []);

                }
                else
                {
                    keyboardIlluminationContent.OnSelectedKeyColors(
                        this.firstSelectedBottonContent,
                        this.SelectedButtons.Select(static button => button.Status.GetCurrentParam() as Communication.KeyboardParam.RGBElement));
                }

            }

        }
        /// <summary>
        /// Unlike the overload above, this always passes the colors of all selected buttons.
        /// </summary>
        public override void OnSelectingChanged()
        {
            base.OnSelectingChanged();

            if (this.BottomAreaContents is KeyboardIlluminationContent keyboardIlluminationContent)
            {
                // ユーザー設定を最新の値に置き換える場合の処理
                keyboardIlluminationContent.OnSelectedKeyColors(
                    this.firstSelectedBottonContent,
                    this.SelectedButtons.Select(static button => button.Status.GetCurrentParam() as Communication.KeyboardParam.RGBElement));

            }

        }

        /// <summary>
        /// propertyName names the content property that changed and chooses the path: per-key
        /// palette painting or whole-effect update.
        /// </summary>
        private void OnContentValueChanged(string? propertyName)
        {
            if (this.BottomAreaContents is not KeyboardIlluminationContent keyboardIlluminationContent)
            {
                return;
            }

            // Only RGB channel edits on a palette custom preset take the per-key path. Other edits
            // on those presets, such as brightness, fall through to the general path below.
            if (keyboardIlluminationContent.SelectedLightEffect is Communication.LIGHT_EFFECT.PALETTE_CUSTOM_COLOR1 or Communication.LIGHT_EFFECT.PALETTE_CUSTOM_COLOR2 &&
                propertyName is nameof(Communication.KeyboardParam.LightingEffectInformationElementBase.SingleCustomRedValue) or nameof(Communication.KeyboardParam.LightingEffectInformationElementBase.SingleCustomGreenValue) or nameof(Communication.KeyboardParam.LightingEffectInformationElementBase.SingleCustomBlueValue))
            {
                this.IsKeyboardBaseEnabled = true;
                Communication.KeyboardParam.RGBElement rgb = new(keyboardIlluminationContent.CurrentValueContent.SingleCustomRedValue, keyboardIlluminationContent.CurrentValueContent.SingleCustomGreenValue, keyboardIlluminationContent.CurrentValueContent.SingleCustomBlueValue);
                foreach (KeyboardIlluminationButtonViewModel button in this.ButtonCollection)
                {
                    // A key is skipped unless both the profile's table and the device parameter's
                    // table for this profile and effect hold its location.
                    if (!this.KeySettingViewModel.CurrentProfile.CustomColorSettings[keyboardIlluminationContent.SelectedLightEffect].TryGetValue(button.Location, out Communication.KeyboardParam.RGBElement? colorInfo) ||
                        !this.kbParam.paletteCustomColorSetting[this.KeySettingViewModel.CurrentProfile.Profile][keyboardIlluminationContent.SelectedLightEffect].TryGetValue(button.Location, out Communication.KeyboardParam.RGBElement? savedColorInfo))
                    {
                        continue;
                    }

                    // This is computed before colorInfo is overwritten; afterwards it would equal
                    // rgb and nothing would be logged. For example, red 255 replacing 0 on a
                    // selected key logs once.
                    bool logFlag = !colorInfo.Equals(rgb) && button.IsSelected;

                    if (button.IsSelected)
                    {
                        button.Status.SetCurrentParam(rgb);
                        button.RaiseAllPropertyChanged();
                        colorInfo.SetParam(rgb);
                    }

                    // Unselected keys copy the profile's color into the device table, so every key
                    // found in both tables ends up matching the profile.
                    savedColorInfo.SetParam(button.IsSelected ? rgb : colorInfo);

                    if (logFlag)
                    {
                        Model.Logger.Current.KeyboardSetting(Model.Logger.TRIGGER_CHANGING, this.kbParam, this.KeySettingViewModel.CurrentProfile.Profile, keyboardIlluminationContent.SelectedLightEffect, button.Location);
                    }
                }

                // Sent once after the loop, for the whole palette of the selected effect rather
                // than per key.
                this.kbCom.Send(Communication.KeyboardParam.PaletteCustomColorSettingElement.GetCommandIndexFromLightEffect(keyboardIlluminationContent.SelectedLightEffect, Communication.COMMAND.SET, false), this.KeySettingViewModel.CurrentProfile.Profile, false);
                return;
            }

            // profile is the current profile's copy of the selected effect's settings; saved is
            // the communication layer's copy for the same profile. Both are written further below.
            Communication.KeyboardParam.LightingEffectInformationElementBase profile = this.KeySettingViewModel.CurrentProfile.PresetLightingEffectInfo[keyboardIlluminationContent.SelectedLightEffect];
            Communication.KeyboardParam.LightingEffectInformationElementBase saved = this.kbCom.KeyboardParam.allLightingEffectInformation[this.KeySettingViewModel.CurrentProfile.Profile][keyboardIlluminationContent.SelectedLightEffect];

            if (propertyName is nameof(KeyboardIlluminationContent.SelectedLightEffect))
            {
                // Changing the preset clears the selection. Reverse buffers the sequence first, so
                // if unselecting a button changes SelectedButtons, the loop is not disturbed.
                foreach (KeyboardIlluminationButtonViewModel button in this.SelectedButtons.Reverse())
                {
                    button.IsSelected = false;
                }
            }

            // CurrentPreset still holds the previous effect here, because it is updated only after
            // the comparisons below, so this detects a preset switch.
            if (this.KeySettingViewModel.CurrentProfile.CurrentPreset != keyboardIlluminationContent.SelectedLightEffect)
            {
                Model.Logger.Current.KeyboardSetting(Model.Logger.TRIGGER_CHANGING, Model.KeyboardSettingItem.illuminationPreset, keyboardIlluminationContent.CurrentValueContent, keyboardIlluminationContent.SelectedLightEffect);
                this.SetButton(keyboardIlluminationContent.SelectedLightEffect);
            }

            Action<Communication.KeyboardParam.LightingEffectInformationElementBase> profileSetMethod, savedSetMethod;
            // Palette custom presets copy through SetParamNotRGB and leave per-key editing on.
            // Every other preset copies through SetParam and turns per-key editing off.
            if (keyboardIlluminationContent.SelectedLightEffect is Communication.LIGHT_EFFECT.PALETTE_CUSTOM_COLOR1 or Communication.LIGHT_EFFECT.PALETTE_CUSTOM_COLOR2)
            {
                this.IsKeyboardBaseEnabled = true;
                profileSetMethod = profile.SetParamNotRGB;
                savedSetMethod = saved.SetParamNotRGB;
            }
            else
            {
                this.IsKeyboardBaseEnabled = false;
                profileSetMethod = profile.SetParam;
                savedSetMethod = saved.SetParam;

                // A color change is logged when the color type differs. For single custom color,
                // it is also logged when any of the three channels differs.
                if (profile.LightEffectColorType != keyboardIlluminationContent.CurrentValueContent.LightEffectColorType)
                {
                    Model.Logger.Current.KeyboardSetting(Model.Logger.TRIGGER_CHANGING, Model.KeyboardSettingItem.illuminationColorRGB, keyboardIlluminationContent.CurrentValueContent, keyboardIlluminationContent.SelectedLightEffect);
                }
                else if (profile.LightEffectColorType is Communication.LIGHT_EFFECT_COLOR_TYPE.SINGLE_CUSTOM_COLOR &&
                    (profile.SingleCustomRedValue != keyboardIlluminationContent.CurrentValueContent.SingleCustomRedValue ||
                    profile.SingleCustomGreenValue != keyboardIlluminationContent.CurrentValueContent.SingleCustomGreenValue ||
                    profile.SingleCustomBlueValue != keyboardIlluminationContent.CurrentValueContent.SingleCustomBlueValue))
                {
                    Model.Logger.Current.KeyboardSetting(Model.Logger.TRIGGER_CHANGING, Model.KeyboardSettingItem.illuminationColorRGB, keyboardIlluminationContent.CurrentValueContent, keyboardIlluminationContent.SelectedLightEffect);
                }

            }

            // These comparisons read profile before it is overwritten below; reversing the order
            // would make them never fire.
            if (profile.BrightnessLevel != keyboardIlluminationContent.CurrentValueContent.BrightnessLevel)
            {
                Model.Logger.Current.KeyboardSetting(Model.Logger.TRIGGER_CHANGING, Model.KeyboardSettingItem.illuminationBrightness, keyboardIlluminationContent.CurrentValueContent, keyboardIlluminationContent.SelectedLightEffect);
            }

            if (profile.LightEffectSpeed != keyboardIlluminationContent.CurrentValueContent.LightEffectSpeed)
            {
                Model.Logger.Current.KeyboardSetting(Model.Logger.TRIGGER_CHANGING, Model.KeyboardSettingItem.illuminationSpeed, keyboardIlluminationContent.CurrentValueContent, keyboardIlluminationContent.SelectedLightEffect);
            }

            // The same content values are written into both the profile copy and the device copy.
            profileSetMethod(keyboardIlluminationContent.CurrentValueContent);
            savedSetMethod(keyboardIlluminationContent.CurrentValueContent);

            // Record the preset, then send the full lighting-effect table for the current profile.
            this.KeySettingViewModel.CurrentProfile.CurrentPreset = keyboardIlluminationContent.SelectedLightEffect;
            this.kbCom.SendLightEfect(
                Communication.KEYBOARD_COMMAND.SET_LIGHTING_EFFECT_INFORMATION,
                this.KeySettingViewModel.CurrentProfile.Profile,
                0,
                keyboardIlluminationContent.SelectedLightEffect,
                this.kbCom.KeyboardParam.allLightingEffectInformation[this.KeySettingViewModel.CurrentProfile.Profile],
                false);
        }

        #endregion Event Methods

        #region Language--

        /// <summary>
        /// Refills the shared default-color table, because the set of valid key locations depends
        /// on the device language.
        /// </summary>
        public override void OnLanguageChanged()
        {
            base.OnLanguageChanged();

            NoCustomKeyColors.Clear();
            foreach (Communication.USB_KEY_LOCATION_TABLE location in Enum.GetValues<Communication.USB_KEY_LOCATION_TABLE>().Where(
                l => KeyboardUtility.IsValidKeyLocation(l, this.kbParam.deviceInformation.MultiLanguage)))
            {
                NoCustomKeyColors.Add(location, Communication.KeyboardParam.RGBElement.DEFAULT_RGB);
            }

            // VOLUME_UP is left out of the table because SetButton adds that button separately.
            if (NoCustomKeyColors.ContainsKey(Communication.USB_KEY_LOCATION_TABLE.VOLUME_UP))
            {
                NoCustomKeyColors.Remove(Communication.USB_KEY_LOCATION_TABLE.VOLUME_UP);
            }
        }

        #endregion Language--

        #region Set Button

        /// <summary>
        /// Removes any VOLUME_UP button and rebuilds the rest through SetParam from single-element
        /// arrays of default, saved and current color tables. Custom presets use the device default
        /// plus the saved and current profile tables. Other presets pass only NoCustomKeyColors as
        /// current, with no default or saved table.
        /// </summary>
        private void SetButton(Communication.LIGHT_EFFECT effect)
        {
            var oldButton = this.ButtonCollection.FirstOrDefault(static b => b.Location is Communication.USB_KEY_LOCATION_TABLE.VOLUME_UP);
            if (oldButton is not null)
            {
                this.ButtonCollection.Remove(oldButton);
            }

            if (IsCustom(effect))
            {
                SetParam(
                    this.ButtonCollection,
                    [this.kbParam.defaultPaletteCustomColorSetting[this.KeySettingViewModel.CurrentProfile.Profile][effect]],
                    [this.KeySettingViewModel.SavedProfile.CustomColorSettings[effect]],
                    [this.KeySettingViewModel.CurrentProfile.CustomColorSettings[effect]],
                    [null],
                    KeyboardUtility.IsValidKeyLocation,
                    (location, def, saved, cur, ex) => new KeyboardIlluminationButtonViewModel(location, new KeyboardIlluminationButtonStatusManagemant(def, saved, cur), null, this.kbParam.deviceInformation.MultiLanguage),
                    this.kbParam.deviceInformation.MultiLanguage);
            }
            else
            {
                SetParam(
                    this.ButtonCollection,
                    [null],
                    [null],
                    [NoCustomKeyColors],
                    [null],
                    KeyboardUtility.IsValidKeyLocation,
                    (location, def, saved, cur, ex) => new KeyboardIlluminationButtonViewModel(location, new KeyboardIlluminationButtonStatusManagemant(def, saved, cur), null, this.kbParam.deviceInformation.MultiLanguage),
                    this.kbParam.deviceInformation.MultiLanguage);
            }

            // If SetParam produced no VOLUME_UP button, one is appended with no status and US
            // layout, so that key always appears last.
            if (!this.ButtonCollection.Any(static b => b.Location is Communication.USB_KEY_LOCATION_TABLE.VOLUME_UP))
            {
                this.ButtonCollection.Add(new KeyboardIlluminationButtonViewModel(
                    Communication.USB_KEY_LOCATION_TABLE.VOLUME_UP,
                    null,
                    null,
                    Communication.MULTI_LANGUAGE.US));
            }
        }

        #endregion Set Button

        #region Utility

        /// <summary>
        /// True only for PALETTE_CUSTOM_COLOR1 and PALETTE_CUSTOM_COLOR2, the presets that keep
        /// per-key colors.
        /// </summary>
        private static bool IsCustom(Communication.LIGHT_EFFECT effect) => effect is Communication.LIGHT_EFFECT.PALETTE_CUSTOM_COLOR1 or Communication.LIGHT_EFFECT.PALETTE_CUSTOM_COLOR2;

        #endregion Utility
    }
}
