/*
 * Backs the keyboard illumination panel. AllEffects holds the element for every lighting effect,
 * and CurrentValueContent follows whichever effect SelectedLightEffect or SelectedMode picks. A
 * PropertyChanged handler is moved onto each new current element, so edits to it are forwarded by
 * name through contentValueChangedAction. Forwarding is held back while isContentSetting, isNotify
 * or isReceivingColorPicker marks a change as coming from a profile load or key selection, a
 * device notification, or a color-picker event. Picker and palette choices from the owned
 * ColorSelectViewModel flow back through ReceiveColorPickerEvent into the current element's color
 * type and custom RGB. The picker's slider, edit item and contents are shown, hidden or reset to
 * match the selected mode and effect.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media;
using PCWidget.Model;
using static PCWidget.Communication.KeyboardParam.AllLightingEffectInformationElement;

namespace PCWidget.ViewModel
{
    public class KeyboardIlluminationContent : KeyboardMouseBottomAreaContentBase<Communication.KeyboardParam.LightingEffectInformationElementBase>
    {
        /// <summary>
        /// Collection of per-effect elements indexed by LIGHT_EFFECT. OnCurrentProfileChanged
        /// copies new values into it with SetParam rather than replacing it, so the element objects
        /// already held stay in use.
        /// </summary>
        public Communication.KeyboardParam.AllLightingEffectInformationElement AllEffects { get; }

        /// <summary>
        /// Receives the name of a changed property for each edit that should be reported.
        /// OnCurrentValueChanged filters calls through the three suppression flags, while
        /// CallbackColorChanged calls it directly.
        /// </summary>
        private Action<string> contentValueChangedAction { get; }

        /// <summary>
        /// True while a profile load or key-color selection writes into the current element. It is
        /// cleared at the end of OnCurrentValueContentChanged or OnSelectedKeyColors, so those
        /// writes are not reported as edits.
        /// </summary>
        private bool isContentSetting = false;

        /// <summary>
        /// True only while ReceiveColorPickerEvent writes the current element's color fields, so
        /// each field write is not reported on its own; a single report follows through
        /// CallbackColorChanged.
        /// </summary>
        private bool isReceivingColorPicker = false;

        /// <summary>
        /// True while OnRecievedNotifyCommand applies a device notification, so the resulting
        /// element changes are not sent back out as edits.
        /// </summary>
        private bool isNotify = false;

        private Communication.LIGHT_EFFECT selectedLightEffect;

        /// <summary>
        /// True for NO_COLOR and the fixed single palette colors, and ChangePresetColorPicker then
        /// shows the picker's palette color instead of the custom RGB. SEVEN_COLOR_CYCLE,
        /// SINGLE_CUSTOM_COLOR and any unlisted type give false.
        /// </summary>
        private bool isPalleteColor
        {
            get
            {
                switch (CurrentValueContent.LightEffectColorType)
                {
                    case Communication.LIGHT_EFFECT_COLOR_TYPE.NO_COLOR:
                    case Communication.LIGHT_EFFECT_COLOR_TYPE.SINGLE_COLOR_RED:
                    case Communication.LIGHT_EFFECT_COLOR_TYPE.SINGLE_COLOR_GREEN:
                    case Communication.LIGHT_EFFECT_COLOR_TYPE.SINGLE_COLOR_YELLOW:
                    case Communication.LIGHT_EFFECT_COLOR_TYPE.SINGLE_COLOR_BLUE:
                    case Communication.LIGHT_EFFECT_COLOR_TYPE.SINGLE_COLOR_PURPLE:
                    case Communication.LIGHT_EFFECT_COLOR_TYPE.SINGLE_COLOR_CYAN:
                    case Communication.LIGHT_EFFECT_COLOR_TYPE.SINGLE_COLOR_WHITE:
                        return true;
                    case Communication.LIGHT_EFFECT_COLOR_TYPE.SEVEN_COLOR_CYCLE:
                    case Communication.LIGHT_EFFECT_COLOR_TYPE.SINGLE_CUSTOM_COLOR:
                    default:
                        return false;
                }
            }
        }

        public bool IsBreath { get => SelectedLightEffect == Communication.LIGHT_EFFECT.BREATH; }

        /// <summary>
        /// The same two palette custom-color effects are the ones GetMode maps to CUSTOM.
        /// </summary>
        public bool IsCustom
        {
            get => SelectedLightEffect is Communication.LIGHT_EFFECT.PALETTE_CUSTOM_COLOR1 or
            Communication.LIGHT_EFFECT.PALETTE_CUSTOM_COLOR2;
        }

        public bool IsOff { get => SelectedLightEffect == Communication.LIGHT_EFFECT.NO_LIGHT_EFFECT; }

        /// <summary>
        /// The first group has no speed setting. The listed animated effects, and any effect not
        /// named here such as LASER, fall to the default and report true.
        /// </summary>
        public bool IsSpeedConfiguable
        {
            get
            {
                switch (SelectedLightEffect)
                {
                    case Communication.LIGHT_EFFECT.NO_LIGHT_EFFECT:
                    case Communication.LIGHT_EFFECT.STATIC_COLOR_SINGLE_COLOR:
                    case Communication.LIGHT_EFFECT.REACTIVE:
                    case Communication.LIGHT_EFFECT.PALETTE_CUSTOM_COLOR1:
                    case Communication.LIGHT_EFFECT.PALETTE_CUSTOM_COLOR2:
                        return false;
                    case Communication.LIGHT_EFFECT.COLOR_CYCLE:
                    case Communication.LIGHT_EFFECT.COLOR_WAVE:
                    case Communication.LIGHT_EFFECT.SNAKE:
                    case Communication.LIGHT_EFFECT.FOUNTAIN:
                    case Communication.LIGHT_EFFECT.TRAFFIC:
                    case Communication.LIGHT_EFFECT.RIPPLE:
                    case Communication.LIGHT_EFFECT.BREATH:
                    case Communication.LIGHT_EFFECT.INZONE_ORIGINAL_1:
                    case Communication.LIGHT_EFFECT.INZONE_ORIGINAL_2:
                    default:
                        return true;
                }
            }
        }

        /// <summary>
        /// Off and the multicolor animated effects have no color setting. BREATH follows
        /// IsSingleColor, so a seven-color-cycle breath hides it. All others, e.g.
        /// STATIC_COLOR_SINGLE_COLOR, REACTIVE, RIPPLE, LASER or the custom palettes, allow it.
        /// </summary>
        public bool IsColorConfiguable {
            get
            {
                switch (SelectedLightEffect)
                {
                    case Communication.LIGHT_EFFECT.NO_LIGHT_EFFECT:
                    case Communication.LIGHT_EFFECT.COLOR_CYCLE:
                    case Communication.LIGHT_EFFECT.COLOR_WAVE:
                    case Communication.LIGHT_EFFECT.SNAKE:
                    case Communication.LIGHT_EFFECT.FOUNTAIN:
                    case Communication.LIGHT_EFFECT.TRAFFIC:
                    case Communication.LIGHT_EFFECT.INZONE_ORIGINAL_1:
                    case Communication.LIGHT_EFFECT.INZONE_ORIGINAL_2:
                        return false;
                    case Communication.LIGHT_EFFECT.BREATH:
                        return IsSingleColor;
                    default:
                        return true;
                }
            }
        }

        /// <summary>
        /// Reads the mode from the stored effect through GetMode. Writing picks a fixed starting
        /// effect per mode: PRESET selects COLOR_CYCLE, CUSTOM selects PALETTE_CUSTOM_COLOR1 and
        /// OFF selects NO_LIGHT_EFFECT. Any other value leaves the effect as is but still raises
        /// the notification.
        /// </summary>
        public LIGHTHING_EFFECT_MODE SelectedMode
        {
            get => GetMode(selectedLightEffect);
            set
            {
                switch (value)
                {
                    case LIGHTHING_EFFECT_MODE.PRESET:
                        SelectedLightEffect = Communication.LIGHT_EFFECT.COLOR_CYCLE;
                        break;
                    case LIGHTHING_EFFECT_MODE.CUSTOM:
                        SelectedLightEffect = Communication.LIGHT_EFFECT.PALETTE_CUSTOM_COLOR1;
                        break;
                    case LIGHTHING_EFFECT_MODE.OFF:
                        SelectedLightEffect = Communication.LIGHT_EFFECT.NO_LIGHT_EFFECT;
                        break;
                }
                RaisePropertyChanged();
            }
        }

        public Communication.LIGHT_EFFECT SelectedLightEffect {
            get => selectedLightEffect;
            set
            {
                // Only when SetProperty reports a change is CurrentValueContent pointed at that
                // effect's element in AllEffects; selecting the current effect again leaves
                // CurrentValueContent untouched.
                if (SetProperty(ref selectedLightEffect, value))
                {
                    CurrentValueContent = AllEffects[SelectedLightEffect];
                }
            }
        }

        public bool IsSingleColor
        {
            // Always reads the BREATH element, whatever effect is selected: single color means any
            // color type other than SEVEN_COLOR_CYCLE.
            get => AllEffects[Communication.LIGHT_EFFECT.BREATH].LightEffectColorType !=
                Communication.LIGHT_EFFECT_COLOR_TYPE.SEVEN_COLOR_CYCLE;
            set
            {
                if (value)
                {
                    // Switching to single color stores the color type of the palette item chosen
                    // in the picker, or SINGLE_CUSTOM_COLOR when none is chosen, then refreshes
                    // the picker from the current element.
                    ColorPickerPalette currentColorPickerPaletteItem = ColorSelectViewModel.GetSelectedColorPalette();
                    AllEffects[Communication.LIGHT_EFFECT.BREATH].LightEffectColorType = currentColorPickerPaletteItem != null ?
                        currentColorPickerPaletteItem.LightEffectColorType : Communication.LIGHT_EFFECT_COLOR_TYPE.SINGLE_CUSTOM_COLOR;
                    ChangePresetColorPicker();
                }
                else
                {
                    // A seven-color cycle has no single color to edit, so the picker keeps its
                    // brightness slider but hides the edit item and resets its contents.
                    AllEffects[Communication.LIGHT_EFFECT.BREATH].LightEffectColorType = Communication.LIGHT_EFFECT_COLOR_TYPE.SEVEN_COLOR_CYCLE;
                    ColorSelectViewModel.ChangeIsVisibleBrightnessSlider(true);
                    ColorSelectViewModel.ChangeIsEditItemVisible(false);
                    ColorSelectViewModel.ResetContents();
                }
                RaisePropertyChanged(nameof(IsSingleColor));
                // Raised as well because, for BREATH, IsColorConfiguable is derived from
                // IsSingleColor.
                RaisePropertyChanged(nameof(IsColorConfiguable));
            }
        }

        public IColorSelectViewModel ColorSelectViewModel { get; }

        private bool isPerformanceMode;

        public bool IsPerformanceMode {
            get => isPerformanceMode;
            set => SetProperty(ref isPerformanceMode, value);
        }

        private bool isUniqueColor = true;

        /// <summary>
        /// The base getter reads currentEffect's element out of the passed collection, and the same
        /// collection is kept as AllEffects, so both refer to one set of elements.
        /// </summary>
        public KeyboardIlluminationContent(Communication.LIGHT_EFFECT currentEffect, Communication.KeyboardParam.AllLightingEffectInformationElement currentValueContent,
            Action<string> contentValueChangedAction, bool isPerformanceMode) : base(() => currentValueContent[currentEffect])
        {
            selectedLightEffect = currentEffect;
            AllEffects = currentValueContent;
            this.contentValueChangedAction = contentValueChangedAction;
            // The handler is attached here by hand; later swaps of CurrentValueContent move it in
            // OnCurrentValueContentChanging.
            RefleshPropertyChangedHandler(null, CurrentValueContent, OnCurrentValueChanged);
            ColorSelectViewModel = new ColorSelectViewModel();
            ColorSelectViewModel.DelegateOnChangeSelectColorFromColorPicker += RecieveOnChangeSelectColorFromColorPicker;
            ColorSelectViewModel.DelegateOnChangeSelectColorFromColorPalette += RecieveOnChangeSelectColorFromColorPalette;
            ColorSelectViewModel.DelegateOnColorPicketInputFiledFocus += OnActionColorSelecterInputFiledFocus;
            // The picker starts neutral, with contents reset and the edit item and slider hidden;
            // in PRESET mode ChangePresetColorPicker then shows what the effect needs.
            ColorSelectViewModel.ResetContents();
            ColorSelectViewModel.ChangeIsEditItemVisible(false);
            ColorSelectViewModel.ChangeIsVisibleBrightnessSlider(false);
            if (SelectedMode == LIGHTHING_EFFECT_MODE.PRESET)
            {
                ChangePresetColorPicker();
            }
            // Written to the field rather than the property, so no change notification is raised
            // during construction.
            this.isPerformanceMode = isPerformanceMode;
        }

        public void OnCurrentProfileChanged(Communication.LIGHT_EFFECT currentEffect, Communication.KeyboardParam.AllLightingEffectInformationElement allEffects, bool isPerformanceMode)
        {
            // Set first so that the copy below and the resulting switch are not reported;
            // OnCurrentValueContentChanged clears it afterward.
            isContentSetting = true;
            ResetCurrentValueContent();
            // Copies into the existing elements. Then either the same effect's element is assigned
            // again, or the new effect is selected, which moves CurrentValueContent.
            AllEffects.SetParam(allEffects);
            if (SelectedLightEffect == currentEffect)
            {
                CurrentValueContent = AllEffects[SelectedLightEffect];
            }
            else
            {
                SelectedLightEffect = currentEffect;
            }
            // Raised explicitly because IsSingleColor reads the BREATH element, which the copy may
            // change even when BREATH is not selected.
            RaisePropertyChanged(nameof(IsSingleColor));
            IsPerformanceMode = isPerformanceMode;
        }

        /// <summary>
        /// Shows the color of the keys chosen on the keyboard image and copies representationKey's
        /// RGB into the current element without reporting it. With no keys, only the slider and
        /// edit item visibility are set.
        /// </summary>
        public void OnSelectedKeyColors(Communication.KeyboardParam.RGBElement representationKey, IEnumerable<Communication.KeyboardParam.RGBElement> rgbs)
        {
            isContentSetting = true;
            if (rgbs.Any())
            {
                // Compares every color with the first: (10,20,30),(10,20,30) is uniform,
                // (10,20,30),(10,20,31) is not.
                if (rgbs.All(rgb => rgbs.First().Equals(rgb)))
                {
                    isUniqueColor = true;
                    ColorSelectViewModel.ChangeIsVisibleBrightnessSlider(true);
                    ColorSelectViewModel.ChangeIsEditItemVisible(true);
                    ColorSelectViewModel.ChangeColorFromExternal(Color.FromRgb(representationKey.ColorRed, representationKey.ColorGreen, representationKey.ColorBlue));
                }
                else
                {
                    // With mixed colors the picker is reset and isUniqueColor is cleared. The next
                    // picker or palette event then counts as a change even if the stored color
                    // matches, until CallbackColorChanged sets it back to true.
                    isUniqueColor = false;
                    ColorSelectViewModel.ChangeColorFromExternal(Color.FromRgb(representationKey.ColorRed, representationKey.ColorGreen, representationKey.ColorBlue));

                    ColorSelectViewModel.ChangeIsVisibleBrightnessSlider(false);
                    ColorSelectViewModel.ChangeIsEditItemVisible(false);
                    ColorSelectViewModel.ResetContents();
                }

                // Runs under isContentSetting, so these three writes are not forwarded through
                // contentValueChangedAction.
                CurrentValueContent.SingleCustomRedValue = representationKey.ColorRed;
                CurrentValueContent.SingleCustomGreenValue = representationKey.ColorGreen;
                CurrentValueContent.SingleCustomBlueValue = representationKey.ColorBlue;
            }
            else
            {
                isUniqueColor = true;
                ColorSelectViewModel.ChangeIsVisibleBrightnessSlider(true);
                ColorSelectViewModel.ChangeIsEditItemVisible(false);
            }
            isContentSetting = false;
        }

        /// <summary>
        /// Applies a device notification; the notified effect's element is updated in place and
        /// then selected, so CurrentValueContent follows the notified effect.
        /// </summary>
        public void OnRecievedNotifyCommand(Communication.KeyboardParam.AllLightingEffectInformationElement element)
        {
            isNotify = true;
            Communication.LIGHT_EFFECT notifiedEffect = (Communication.LIGHT_EFFECT)element.Location;
            // The notified element's values are copied in place before selecting it, so the switch
            // below already shows the new values.
            AllEffects[notifiedEffect].SetParamOnNotifyCommand(element[notifiedEffect]);
            SelectedLightEffect = notifiedEffect;
            isNotify = false;
        }

        protected override void OnCurrentValueContentChanging(Communication.KeyboardParam.LightingEffectInformationElementBase prevousValue,
            Communication.KeyboardParam.LightingEffectInformationElementBase newValue)
        {
            base.OnCurrentValueContentChanging(prevousValue, newValue);
            // Moves the PropertyChanged handler from the outgoing element to the incoming one, so
            // only the current element's edits reach contentValueChangedAction.
            RefleshPropertyChangedHandler(prevousValue, newValue, OnCurrentValueChanged);
        }

        protected override void OnCurrentValueContentChanged()
        {
            base.OnCurrentValueContentChanged();
            // Every property derived from the selected effect is raised, because all of them
            // change together when the effect changes.
            RaisePropertyChanged(nameof(SelectedMode));
            RaisePropertyChanged(nameof(IsCustom));
            RaisePropertyChanged(nameof(IsOff));
            RaisePropertyChanged(nameof(IsBreath));
            RaisePropertyChanged(nameof(IsSpeedConfiguable));
            RaisePropertyChanged(nameof(IsColorConfiguable));
            switch (SelectedMode)
            {
                case LIGHTHING_EFFECT_MODE.PRESET:
                    ChangePresetColorPicker();
                    break;
                case LIGHTHING_EFFECT_MODE.CUSTOM:
                // CUSTOM and OFF keep the slider but hide the edit item and clear the picker
                // contents.
                case LIGHTHING_EFFECT_MODE.OFF:
                    ColorSelectViewModel.ChangeIsVisibleBrightnessSlider(true);
                    ColorSelectViewModel.ChangeIsEditItemVisible(false);
                    ColorSelectViewModel.ResetContents();
                    break;
            }
            // Sends one change named SelectedLightEffect through the usual filter, so a user
            // switch is reported but a profile load or notification is not. isContentSetting is
            // then cleared, ending a load begun in OnCurrentProfileChanged.
            OnCurrentValueChanged(null, new PropertyChangedEventArgs(nameof(SelectedLightEffect)));
            isContentSetting = false;
        }

        private void ChangePresetColorPicker()
        {
            // For an effect that takes a color, a palette type for which
            // GetIlluminationEffectColor returns a color shows that color. Otherwise the element's
            // custom RGB is shown, e.g. SINGLE_CUSTOM_COLOR 255,0,0 shows red. Effects without a
            // color setting get the slider only, with the edit item hidden and contents reset.
            Color? selectedItemColor = ColorSelectViewModel.GetIlluminationEffectColor(CurrentValueContent.LightEffectColorType);
            if (IsColorConfiguable)
            {
                if (isPalleteColor && selectedItemColor != null)
                {
                    ColorSelectViewModel.ChangeColorFromExternal((Color)selectedItemColor);
                }
                else
                {
                    ColorSelectViewModel.ChangeColorFromExternal(Color.FromRgb(CurrentValueContent.SingleCustomRedValue,
                            CurrentValueContent.SingleCustomGreenValue, CurrentValueContent.SingleCustomBlueValue));
                }
                ColorSelectViewModel.ChangeIsVisibleBrightnessSlider(true);
                ColorSelectViewModel.ChangeIsEditItemVisible(true);
            }
            else
            {
                ColorSelectViewModel.ChangeIsVisibleBrightnessSlider(true);
                ColorSelectViewModel.ChangeIsEditItemVisible(false);
                ColorSelectViewModel.ResetContents();
            }
        }

        /// <summary>
        /// Either argument may be null, and nothing is detached or attached for a null side; the
        /// constructor passes no previous element.
        /// </summary>
        private static void RefleshPropertyChangedHandler(Communication.KeyboardParam.LightingEffectInformationElementBase? previoursElement,
            Communication.KeyboardParam.LightingEffectInformationElementBase? newElement, PropertyChangedEventHandler handler)
        {
            if (previoursElement != null)
            {
                previoursElement.PropertyChanged -= handler;
            }
            if (newElement != null)
            {
                newElement.PropertyChanged += handler;
            }
        }

        private void OnCurrentValueChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Drops the change while a picker event, a device notification or content setting is
            // in progress.
            if (isReceivingColorPicker == false && isNotify == false && isContentSetting == false)
            {
                contentValueChangedAction.Invoke(e.PropertyName!);
            }
        }

        private static LIGHTHING_EFFECT_MODE GetMode(Communication.LIGHT_EFFECT effect)
        {
            // The listed preset effects map to PRESET, the two palette custom colors to CUSTOM,
            // and NO_LIGHT_EFFECT or any unlisted value to OFF.
            switch (effect)
            {
                case Communication.LIGHT_EFFECT.COLOR_CYCLE:
                case Communication.LIGHT_EFFECT.STATIC_COLOR_SINGLE_COLOR:
                case Communication.LIGHT_EFFECT.COLOR_WAVE:
                case Communication.LIGHT_EFFECT.BREATH:
                case Communication.LIGHT_EFFECT.SNAKE:
                case Communication.LIGHT_EFFECT.REACTIVE:
                case Communication.LIGHT_EFFECT.FOUNTAIN:
                case Communication.LIGHT_EFFECT.LASER:
                case Communication.LIGHT_EFFECT.TRAFFIC:
                case Communication.LIGHT_EFFECT.RIPPLE:
                case Communication.LIGHT_EFFECT.INZONE_ORIGINAL_1:
                case Communication.LIGHT_EFFECT.INZONE_ORIGINAL_2:
                    return LIGHTHING_EFFECT_MODE.PRESET;
                case Communication.LIGHT_EFFECT.PALETTE_CUSTOM_COLOR1:
                case Communication.LIGHT_EFFECT.PALETTE_CUSTOM_COLOR2:
                    return LIGHTHING_EFFECT_MODE.CUSTOM;
                case Communication.LIGHT_EFFECT.NO_LIGHT_EFFECT:
                default:
                    return LIGHTHING_EFFECT_MODE.OFF;
            }
        }

        /// <summary>
        /// Both picker delegates share ReceiveColorPickerEvent, which tells a raw Color from a
        /// palette item by type test.
        /// </summary>
        private void RecieveOnChangeSelectColorFromColorPicker(Color color) => ReceiveColorPickerEvent(color);

        private void RecieveOnChangeSelectColorFromColorPalette(ColorPickerPalette colorPickerPalette) => ReceiveColorPickerEvent(colorPickerPalette);

        private void OnActionColorSelecterInputFiledFocus()
        {
            ColorSelectViewModel.ChangeIsVisibleBrightnessSlider(true);
            ColorSelectViewModel.ChangeIsEditItemVisible(true);
            // Focusing a color input reports a color change at once without comparing values, and
            // that also resets isUniqueColor to true.
            CallbackColorChanged();
        }

        private void ReceiveColorPickerEvent(object arg)
        {
            // Writes happen under isReceivingColorPicker, and isColorChanged collects whether
            // anything differed, so at most one report is made at the end.
            bool isColorChanged = false;
            ColorSelectViewModel.ChangeIsVisibleBrightnessSlider(true);
            ColorSelectViewModel.ChangeIsEditItemVisible(true);
            isReceivingColorPicker = true;
            if (arg is Color color)
            {
                // A raw color always becomes SINGLE_CUSTOM_COLOR with its RGB. Picking 0,128,255
                // over stored SINGLE_CUSTOM_COLOR 0,128,255 with uniform keys reports nothing;
                // with mixed keys it still reports.
                isColorChanged = CurrentValueContent.LightEffectColorType != Communication.LIGHT_EFFECT_COLOR_TYPE.SINGLE_CUSTOM_COLOR ||
                        CurrentValueContent.SingleCustomRedValue != color.R || CurrentValueContent.SingleCustomGreenValue != color.G ||
                        CurrentValueContent.SingleCustomBlueValue != color.B || !isUniqueColor;
                CurrentValueContent.LightEffectColorType = Communication.LIGHT_EFFECT_COLOR_TYPE.SINGLE_CUSTOM_COLOR;
                CurrentValueContent.SingleCustomRedValue = color.R;
                CurrentValueContent.SingleCustomGreenValue = color.G;
                CurrentValueContent.SingleCustomBlueValue = color.B;
            }
            else if (arg is ColorPickerPalette colorPickerPalette)
            {
                isColorChanged = CurrentValueContent.LightEffectColorType != colorPickerPalette.LightEffectColorType || !isUniqueColor;
                // A palette NO_COLOR entry is stored as SINGLE_CUSTOM_COLOR; other entries keep
                // their own type.
                CurrentValueContent.LightEffectColorType = colorPickerPalette.LightEffectColorType == Communication.LIGHT_EFFECT_COLOR_TYPE.NO_COLOR ?
                    Communication.LIGHT_EFFECT_COLOR_TYPE.SINGLE_CUSTOM_COLOR : colorPickerPalette.LightEffectColorType;
                // The palette brush's RGB is copied when the entry is the custom color, when a
                // custom effect is selected, or when BREATH is selected with an entry other than
                // NO_COLOR.
                if (colorPickerPalette.LightEffectColorType == Communication.LIGHT_EFFECT_COLOR_TYPE.SINGLE_CUSTOM_COLOR || IsCustom ||
                    (SelectedLightEffect == Communication.LIGHT_EFFECT.BREATH && colorPickerPalette.LightEffectColorType != Communication.LIGHT_EFFECT_COLOR_TYPE.NO_COLOR))
                {
                    // ここではスライダーは変更しない
                    isColorChanged |= CurrentValueContent.SingleCustomRedValue != colorPickerPalette.UIColorPaletteBrush.Color.R ||
                         CurrentValueContent.SingleCustomGreenValue != colorPickerPalette.UIColorPaletteBrush.Color.G ||
                         CurrentValueContent.SingleCustomBlueValue != colorPickerPalette.UIColorPaletteBrush.Color.B;
                    CurrentValueContent.SingleCustomRedValue = colorPickerPalette.UIColorPaletteBrush.Color.R;
                    CurrentValueContent.SingleCustomGreenValue = colorPickerPalette.UIColorPaletteBrush.Color.G;
                    CurrentValueContent.SingleCustomBlueValue = colorPickerPalette.UIColorPaletteBrush.Color.B;
                }
                else if (SelectedLightEffect != Communication.LIGHT_EFFECT.BREATH ||
                    colorPickerPalette.LightEffectColorType == Communication.LIGHT_EFFECT_COLOR_TYPE.NO_COLOR)
                {
                    // 従来のCustomのでは前回の値が残る仕様
                    // ここではスライダーの値をリセットするだけでトリガを出す
                    isColorChanged |= CurrentValueContent.SingleCustomRedValue != 0 ||
                         CurrentValueContent.SingleCustomGreenValue != 0 ||
                         CurrentValueContent.SingleCustomBlueValue != 0;
                    // In this branch the custom RGB is reset to 0,0,0. The reset counts as a
                    // change only if a channel was nonzero, e.g. a stored 10,0,0 reports one.
                    CurrentValueContent.SingleCustomRedValue = 0;
                    CurrentValueContent.SingleCustomGreenValue = 0;
                    CurrentValueContent.SingleCustomBlueValue = 0;
                }
            }
            isReceivingColorPicker = false;
            if (isColorChanged)
            {
                CallbackColorChanged();
            }
        }

        private void CallbackColorChanged()
        {
            // Reports the color edit under the red-channel property name, then sets isUniqueColor
            // back to true so later events compare by value again.
            this.contentValueChangedAction.Invoke(nameof(CurrentValueContent.SingleCustomRedValue));
            isUniqueColor = true;
        }
    }
}
