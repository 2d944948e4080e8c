/*
 * Drives a color picker whose current choice is the private _selectedColor. That color can come
 * from a palette entry, a point on a hue/saturation bar image, a brightness slider, three RGB text
 * fields, a hex code text, or an external caller. Each input path writes _selectedColor first and
 * then calls UIReflectsSelectedColor, whose type argument can skip the part of the display being
 * edited. Paths that commit a change also raise an event for listeners. Nothing is reflected until
 * both UIBarLocation and UIBarScale have been assigned, which makes the picker Active. Each
 * refresh that runs ends by matching the palette selection to the new color.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using PCWidget.Communication;
using PCWidget.Model;
using PCWidget.Utility;

namespace PCWidget.ViewModel
{
    public partial class ColorSelectViewModel : ObservableObject, IColorSelectViewModel
    {
        public static readonly int HSB_BAR_BRIGHTNESS = 50;
        private ColorPickerPalette _uiColorPaletteSelected;

        #region Color Picker
        /// <summary>
        /// Palette entries built in the constructor; both GetIlluminationEffectColor and the
        /// palette matching after each refresh search them.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<ColorPickerPalette> ColorPickerPaletteOBC { get; private set; }

        /// <summary>
        /// Assigning a non-null palette applies its brush color and refreshes every display part.
        /// It then notifies through the palette event when that event has subscribers, and through
        /// the plain color event otherwise. Assigning null, as IsEditItemVisible does, only clears
        /// the selection and raises the change.
        /// </summary>
        public ColorPickerPalette UIColorPaletteSelected
        {
            get
            {
                return _uiColorPaletteSelected;
            }
            set
            {
                SetProperty(ref _uiColorPaletteSelected, value);
                if (value != null)
                {
                    UpdateSelectedColor(value.UIColorPaletteBrush.Color);
                    UIReflectsSelectedColor(COLOR_PICKER_UIREFLECT_TYPE.All);
                    if (DelegateOnChangeSelectColorFromColorPalette != null)
                    {
                        ReceiveChangeSelectColorPalette(value);
                    }
                    else
                    {
                        ReceiveChangeSelectColor(value.UIColorPaletteBrush.Color);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the backing field instead of using the setter, so matching the palette after a
        /// refresh does not reapply the color, refresh again and raise the change events.
        /// </summary>
        private void SelectUIColorPalette(ColorPickerPalette colorPickerPalette)
        {
            _uiColorPaletteSelected = colorPickerPalette;
            RaisePropertyChanged(nameof(UIColorPaletteSelected));
        }

        private void DeselectUIColorPalette()
        {
            _uiColorPaletteSelected = null;
            RaisePropertyChanged(nameof(UIColorPaletteSelected));
        }

        public event Action<Color> DelegateOnChangeSelectColorFromColorPicker;
        public event Action<ColorPickerPalette> DelegateOnChangeSelectColorFromColorPalette;
        public void ReceiveChangeSelectColor(Color color)
        {
            DelegateOnChangeSelectColorFromColorPicker?.Invoke(color);
        }

        public void ReceiveChangeSelectColorPalette(ColorPickerPalette colorPickerPalette)
        {
            DelegateOnChangeSelectColorFromColorPalette?.Invoke(colorPickerPalette);
        }

        // Basic screen display update from External.
        public void ResetContents()
        {
            // ColorPalette selected analysis.
            DeselectUIColorPalette();
        }

        public void ChangeIsEditItemVisible(bool isEnable)
        {
            IsEditItemVisible = isEnable;
        }

        public void ChangeColorFromExternal(Color color)
        {
            UpdateSelectedColor(color);
            UIReflectsSelectedColor(COLOR_PICKER_UIREFLECT_TYPE.All);
        }

        public void ChangeIsVisibleBrightnessSlider(bool isVisible)
        {
            IsVisibleBrightnessSlider = isVisible;
        }

        public ColorPickerPalette GetSelectedColorPalette()
        {
            return this.UIColorPaletteSelected;
        }

        /// <summary>
        /// Returns the brush color of the first palette whose LightEffectColorType equals type. The
        /// result is null when the collection is null, when no palette matches, or when that
        /// palette has no brush.
        /// </summary>
        public Color? GetIlluminationEffectColor(LIGHT_EFFECT_COLOR_TYPE type)
        {
            ColorPickerPalette selectedQuickLightingSettingColorPalette = ColorPickerPaletteOBC?.FirstOrDefault(palette => palette.LightEffectColorType == type);
            return selectedQuickLightingSettingColorPalette?.UIColorPaletteBrush?.Color;
        }
        #endregion Color Picker

        #region Color Select
        private RelayCommand _colorBarPointChangingCommand;
        /// <summary>
        /// Updates the color from a new bar point without notifying listeners. A Point argument
        /// moves the pointer through the bound setters, and the color is read from the bar cell
        /// under the pointer. The display is then refreshed without moving the pointer back.
        /// </summary>
        public RelayCommand ColorBarPointChangingCommand
        {
            get
            {
                return _colorBarPointChangingCommand ?? (_colorBarPointChangingCommand = new RelayCommand(obj =>
                {
                    if (obj is Point)
                    {
                        Point point = (Point)obj;
                        UIHsbColorBarPointerX = point.X;
                        UIHsbColorBarPointerY = point.Y;
                    }

                    UpdateLocationColor();
                    UIReflectsSelectedColor(COLOR_PICKER_UIREFLECT_TYPE.IgnorePointerPosiitonUpdate);
                }));
            }
        }

        private RelayCommand _colorModelPointMoveComplete;
        /// <summary>
        /// Commits a bar position. A Point with negative coordinates leaves the pointer where it
        /// was, but the color is still read again from the pointer's cell. For any argument, the
        /// display is refreshed with the pointer left alone and listeners get the current color.
        /// </summary>
        public RelayCommand ColorModelPointMoveCompleteCommand
        {
            get
            {
                return _colorModelPointMoveComplete ?? (_colorModelPointMoveComplete = new RelayCommand(obj =>
                {
                    if (obj is Point)
                    {
                        Point point = (Point)obj;
                        UpdateHSBColorBarPointerPositionFromImage(point);
                        UpdateLocationColor();
                    }
                    UIReflectsSelectedColor(COLOR_PICKER_UIREFLECT_TYPE.IgnorePointerPosiitonUpdate);
                    ReceiveChangeSelectColor(this._selectedColor);
                }));
            }
        }

        private RelayCommand _sliderDragValueChangingCommand;
        /// <summary>
        /// Previews a brightness change and does nothing until the picker is Active. A double
        /// argument is taken as the brightness itself. A key argument steps _mainBrightness: Up
        /// from 40 gives 41, Down from 0 gives -1 and is clamped back to 0, and other keys keep the
        /// value. Any other argument leaves the target at 0. The new color keeps the stored hue and
        /// saturation, and no event is raised.
        /// </summary>
        public RelayCommand SliderDragValueChangingCommand
        {
            get
            {
                return _sliderDragValueChangingCommand ?? (_sliderDragValueChangingCommand = new RelayCommand(obj =>
                {
                    if (_colorPickerActiveState != COLOR_PICKER_ACTIVE_STATE.Active)
                    {
                        return;
                    }

                    double targetBrightnessValue = 0.0;
                    if (obj is double)
                    {
                        var d = (double)obj;
                        targetBrightnessValue = d;
                    }
                    else if (obj is KeyEventArgs args)
                    {
                        switch(args.Key)
                        {
                            case Key.Up: targetBrightnessValue = this._mainBrightness + 1; break;
                            case Key.Down: targetBrightnessValue = this._mainBrightness - 1; break;
                            default: targetBrightnessValue = this._mainBrightness; break;
                        }
                        targetBrightnessValue = Math.Max(Math.Min(targetBrightnessValue, ColorSelectConstant.BRIGHTNESS_MAXIMUM_VALUE), 0.0);
                    }

                    var colorFromBrightness = GetSelectedColorFromHSB(_hsbHue, _hsbSaturation, targetBrightnessValue);
                    UpdateSelectedColor(colorFromBrightness);
                    UIReflectsSelectedColor(COLOR_PICKER_UIREFLECT_TYPE.IgnorePointerPosiitonUpdate);
                }));
            }
        }

        private RelayCommand _sendBrightnessValueCommand;
        public RelayCommand SendBrightnessValueCommand
        {
            get
            {
                // Rebuilds the color from the stored hue and saturation and the last slider value,
                // refreshes without moving the bar pointer, and notifies listeners; it does
                // nothing until Active.
                return _sendBrightnessValueCommand ?? (_sendBrightnessValueCommand = new RelayCommand(obj =>
                {
                    if (_colorPickerActiveState != COLOR_PICKER_ACTIVE_STATE.Active)
                    {
                        return;
                    }

                    var colorFromBrightness = GetSelectedColorFromHSB(_hsbHue, _hsbSaturation, this._mainBrightness);
                    UpdateSelectedColor(colorFromBrightness);
                    UIReflectsSelectedColor(COLOR_PICKER_UIREFLECT_TYPE.IgnorePointerPosiitonUpdate);
                    ReceiveChangeSelectColor(this._selectedColor);
                }));
            }
        }

        private RelayCommand _colorPicketInputFiledFocus;
        public event Action DelegateOnColorPicketInputFiledFocus;
        public RelayCommand ColorPicketInputFiledFocus
        {
            get
            {
                // Only forwards the focus to DelegateOnColorPicketInputFiledFocus subscribers.
                return _colorPicketInputFiledFocus ?? (_colorPicketInputFiledFocus = new RelayCommand(obj =>
                {
                    DelegateOnColorPicketInputFiledFocus?.Invoke();
                }));
            }
        }

        private RelayCommand _colorPickerFinishEditCommand;
        public RelayCommand ColorPickerFinishEditCommand
        {
            get
            {
                // When an RGB text box is left empty, its text is restored from the channel's byte
                // value. The backing field is written and the change raised directly, so the
                // StringUI setter does not parse the text and recompute the color. Arguments other
                // than "R", "G" or "B" do nothing.
                return _colorPickerFinishEditCommand ?? (_colorPickerFinishEditCommand = new RelayCommand(obj =>
                {
                    if (obj is string objStr)
                    {
                        switch (objStr)
                        {
                            case "R":
                                if (string.IsNullOrEmpty(StringUIRValue))
                                {
                                    this._stringUiRValue = this._uiRValue.ToString();
                                    RaisePropertyChanged(nameof(this.StringUIRValue));
                                }
                                break;
                            case "G":
                                if (string.IsNullOrEmpty(StringUIGValue))
                                {
                                    this._stringUiGValue = this._uiGValue.ToString();
                                    RaisePropertyChanged(nameof(this.StringUIGValue));
                                }
                                break;
                            case "B":
                                if (string.IsNullOrEmpty(StringUIBValue))
                                {
                                    this._stringUiBValue = this._uiBValue.ToString();
                                    RaisePropertyChanged(nameof(this.StringUIBValue));
                                }
                                break;
                        }
                    }
                }));
            }
        }

        public bool IsVisibleBrightnessSlider { get => _isVisibleBrightnessSlider; set => SetProperty(ref _isVisibleBrightnessSlider, value); }
        public bool _isVisibleBrightnessSlider = true;

        /// <summary>
        /// Accepts an optional '#' followed by exactly three or six hex digits, so "#1aF" and
        /// "1a2b3c" match while "#12" and "1234" do not.
        /// </summary>
        [GeneratedRegex("^#?([0-9A-Fa-f]{3}){1,2}$")]
        private static partial Regex ColorCodeRegex();
        /// <summary>
        /// Captures each digit of a three-digit code separately so FormatHexColorString can double
        /// them.
        /// </summary>
        [GeneratedRegex("^#?([0-9a-fA-F])([0-9a-fA-F])([0-9a-fA-F])$")]
        private static partial Regex RGBRegex();
        /// <summary>
        /// The color events pass this value.
        /// </summary>
        private Color _selectedColor;
        public bool IsEnableColorPalette { get => this._isEnableColorPalette; set => SetProperty(ref _isEnableColorPalette, value); }
        private bool _isEnableColorPalette = false;

        /// <summary>
        /// _mainBrightness is the slider's integer position. _hsbHue and _hsbSaturation keep the
        /// last hue and saturation from the bar, so brightness changes do not shift them.
        /// _hsbBrightness is copied from _mainBrightness whenever hue and saturation are refreshed.
        /// </summary>
        private int _mainBrightness = 0;
        private double _hsbHue = 0;
        public double _hsbSaturation = 0;
        public double _hsbBrightness = 0;

        /// <summary>
        /// The state becomes Active once _storedSettingData holds both flags. Until then
        /// UIReflectsSelectedColor, the pointer update and the brightness commands return at once.
        /// </summary>
        private COLOR_PICKER_ACTIVE_STATE _colorPickerActiveState = COLOR_PICKER_ACTIVE_STATE.Initialize;
        private COLOR_PICKER_SETTING_DATA _storedSettingData = COLOR_PICKER_SETTING_DATA.None;
        #endregion Color Select

        public double UIHsbColorBarPointerX { get => _uiHsbColorBarPointerX; set => SetProperty(ref _uiHsbColorBarPointerX, value); }
        public double UIHsbColorBarPointerY { get => _uiHsbColorBarPointerY; set => SetProperty(ref _uiHsbColorBarPointerY, value); }
        private double _uiHsbColorBarPointerX = 0;
        private double _uiHsbColorBarPointerY = 0;

        public bool IsEditItemVisible
        {
            get => _isEditItemVisible;
            set
            {
                // Hiding the edit items also clears the palette selection through the public
                // setter, which for null only raises the change.
                if (SetProperty(ref _isEditItemVisible, value))
                {
                    if (value == false)
                    {
                        UIColorPaletteSelected = null;
                    }
                }
            }
        }
        private bool _isEditItemVisible = false;

        public byte UIRValue
        {
            get => _uiRValue;
            set
            {
                // Keeps StringUIRValue in step by writing its field directly, so text parsing does
                // not run again for a value set from code; the green and blue channels work the
                // same way.
                if (SetProperty(ref _uiRValue, value))
                {
                    this._stringUiRValue = this._uiRValue.ToString();
                    RaisePropertyChanged(nameof(this.StringUIRValue));
                }
            }
        }

        public string StringUIRValue
        {
            get => _stringUiRValue;
            set
            {
                // Text that is empty, not a number or outside 0 to 255 is kept as typed and the
                // color is not changed. Valid text updates the color through RGBTextChanged and
                // then sets UIRValue, which rewrites the text in canonical form. For example, with
                // R at 0, typing "007" leaves the text "7".
                if (SetProperty(ref _stringUiRValue, value))
                {
                    if (!string.IsNullOrEmpty(value) && byte.TryParse(value, out byte newValue))
                    {
                        UIRValue = RGBTextChanged(nameof(this.UIRValue), _uiRValue, newValue);
                    }
                }
            }
        }

        public byte UIGValue
        {
            get => _uiGValue;
            set
            {
                if (SetProperty(ref _uiGValue, value))
                {
                    this._stringUiGValue = this._uiGValue.ToString();
                    RaisePropertyChanged(nameof(this.StringUIGValue));
                }
            }
        }

        public string StringUIGValue
        {
            get => _stringUiGValue;
            set
            {
                if(SetProperty(ref _stringUiGValue, value))
                {
                    if (!string.IsNullOrEmpty(value) && byte.TryParse(value, out byte newValue))
                    {
                        UIGValue = RGBTextChanged(nameof(this.UIGValue), _uiGValue, newValue);
                    }
                }
            }
        }

        public byte UIBValue
        {
            get => _uiBValue;
            set
            {
                if (SetProperty(ref _uiBValue, value))
                {
                    this._stringUiBValue = this._uiBValue.ToString();
                    RaisePropertyChanged(nameof(this.StringUIBValue));
                }
            }
        }

        public string StringUIBValue
        {
            get => _stringUiBValue;
            set
            {
                if (SetProperty(ref _stringUiBValue, value))
                {
                    if (!string.IsNullOrEmpty(value) && byte.TryParse(value, out byte newValue))
                    {
                        UIBValue = RGBTextChanged(nameof(this.UIBValue), _uiBValue, newValue);
                    }
                }
            }
        }

        #region Color code
        public string UIColorCode
        {
            get => _uiColorCode;
            set
            {
                // Stores the text before parsing it and raises the change only afterwards.
                // ColorCodeTextChanged refreshes the other parts with IgnoreHexColorCode, so text
                // that is still being typed is not replaced.
                if (_uiColorCode != value)
                {
                    _uiColorCode = value;
                    ColorCodeTextChanged(_uiColorCode);
                    RaisePropertyChanged(nameof(UIColorCode));
                }
            }
        }
        #endregion

        #region HSB Drawing
        /// <summary>
        /// Gradient colors at brightness 0, 50 and 100 for the current hue and saturation, set by
        /// UIReflectsBrightnessSlider; UpdateHSBColor also replaces the middle color with the bar
        /// cell color.
        /// </summary>
        public Color UIHSBStart { get => _uiHSBStart; set => SetProperty(ref _uiHSBStart, value); }
        public Color UIHSBMiddle { get => _uiHSBMiddle; set => SetProperty(ref _uiHSBMiddle, value); }
        public Color UIHSBStop { get => _uiHSBStop; set => SetProperty(ref _uiHSBStop, value); }
        public int UIBrightness
        {
            get => _uiBrightness;
            set
            {
                // Copies the value into _mainBrightness even when it is unchanged, so the
                // brightness commands read the latest slider position.
                _mainBrightness = value;
                SetProperty(ref _uiBrightness, value);
            }
        }
        public Brush UISeletedColorBrush { get => _uiSeletedColorBrush; set => SetProperty(ref _uiSeletedColorBrush, value); }
        /// <summary>
        /// Color of each bar image cell, indexed [x, y]. Assigning it records BarLoction and may
        /// switch the picker to Active.
        /// </summary>
        public Color[,] UIBarLocation
        {
            get => _uiBarLocation;
            set
            {
                SetProperty(ref _uiBarLocation, value);
                _storedSettingData |= COLOR_PICKER_SETTING_DATA.BarLoction;
                UpdateColorPickerActiveStateAndReflectUI();
            }
        }
        /// <summary>
        /// UpdatePointerPositionReflectsSelectedColor divides cell indexes by this value to get
        /// pointer coordinates. Assigning it records BarScale and may switch the picker to Active.
        /// </summary>
        public double UIBarScale
        {
            get => _uiBarScale;
            set
            {
                SetProperty(ref _uiBarScale, value);
                _storedSettingData |= COLOR_PICKER_SETTING_DATA.BarScale;
                UpdateColorPickerActiveStateAndReflectUI();
            }
        }

        private Color _uiHSBStart;
        private Color _uiHSBMiddle;
        private Color _uiHSBStop;
        private byte _uiRValue;
        private byte _uiGValue;
        private byte _uiBValue;
        private string _stringUiRValue = "0";
        private string _stringUiGValue = "0";
        private string _stringUiBValue = "0";
        private int _uiBrightness = 0;
        private string _uiColorCode = string.Empty;
        private Brush _uiSeletedColorBrush = new SolidColorBrush(Color.FromRgb(0, 0, 0));
        private Color[,] _uiBarLocation = null;
        private double _uiBarScale;
        private readonly double BAR_SCALE_INITIALIZE_VALUE = ColorSelectConstant.INITIALIZE_BAR_SCALE;

        private enum COLOR_PICKER_ACTIVE_STATE
        {
            Initialize,
            Active
        }

        /// <summary>
        /// Bit flags, so both settings fit in one value: BarLoction is 1, BarScale is 2, and 3
        /// means both have been set.
        /// </summary>
        private enum COLOR_PICKER_SETTING_DATA
        {
            None = 0,
            BarLoction = 1 << 0,
            BarScale = 1 << 1
        }

        /// <summary>
        /// All refreshes everything, and each other value skips one part.
        /// IgnorePointerPosiitonUpdate also keeps the stored hue and saturation and makes the
        /// slider gradient use them.
        /// </summary>
        public enum COLOR_PICKER_UIREFLECT_TYPE
        {
            All,
            IgnoreHexColorCode,
            IgnoreRGBText,
            IgnorePointerPosiitonUpdate,
        }
        #endregion

        #region Property
        public ColorSelectViewModel()
        {
            // Assigning UIBarScale through the setter runs the activation check. The state and
            // flags are then reset so that only BarScale is recorded, and the picker becomes
            // Active once UIBarLocation is assigned.
            this.UIBarScale = BAR_SCALE_INITIALIZE_VALUE;
            this._colorPickerActiveState = COLOR_PICKER_ACTIVE_STATE.Initialize;
            this._storedSettingData = COLOR_PICKER_SETTING_DATA.BarScale;

            ColorPickerPaletteOBC = ColorPickerPaletteFactory.CreateColorPickerPaletteOBC();
        }
        #endregion

        #region Color Select
        private void UpdateSelectedColor(Color color)
        {
            this._selectedColor = color;
        }

        private void UpdateColorPickerActiveStateAndReflectUI()
        {
            // Example: BarScale (2) together with BarLoction (1) gives 3, which equals the mask,
            // so the state becomes Active and every part is refreshed.
            if ((_storedSettingData & (COLOR_PICKER_SETTING_DATA.BarLoction | COLOR_PICKER_SETTING_DATA.BarScale)) == (COLOR_PICKER_SETTING_DATA.BarLoction | COLOR_PICKER_SETTING_DATA.BarScale))
            {
                this._colorPickerActiveState = COLOR_PICKER_ACTIVE_STATE.Active;
                UIReflectsSelectedColor(COLOR_PICKER_UIREFLECT_TYPE.All);
            }
        }

        private void UpdateMainBrightnessAndReflectUI(int brightness)
        {
            // Sets both fields and always raises the change, so the slider shows the brightness
            // derived from the color even where SetProperty would see no difference.
            this._mainBrightness = brightness;
            this._uiBrightness = brightness;
            RaisePropertyChanged(nameof(UIBrightness));
        }

        private void UIReflectsSelectedColor(COLOR_PICKER_UIREFLECT_TYPE uiReflectType)
        {
            // Pushes _selectedColor to the bound properties in this order: hex text (with '#' only
            // if the current text has one), the RGB values, stored hue and saturation, slider and
            // gradient, preview brush, bar pointer, and palette selection. The RGB assignments go
            // through the byte setters, which only rewrite the text fields, so RGBTextChanged is
            // not called again.
            if (this._colorPickerActiveState != COLOR_PICKER_ACTIVE_STATE.Active)
            {
                return;
            }

            if (uiReflectType != COLOR_PICKER_UIREFLECT_TYPE.IgnoreHexColorCode)
            {
                this._uiColorCode = ColorToHex(this._selectedColor, UIColorCode);
                RaisePropertyChanged(nameof(this.UIColorCode));
            }

            if (uiReflectType != COLOR_PICKER_UIREFLECT_TYPE.IgnoreRGBText)
            {
                UIRValue = this._selectedColor.R;
                UIGValue = this._selectedColor.G;
                UIBValue = this._selectedColor.B;
            }

            if (uiReflectType != COLOR_PICKER_UIREFLECT_TYPE.IgnorePointerPosiitonUpdate)
            {
                UpdateHSBColor(this._selectedColor);
            }

            UIReflectsBrightnessSlider(this._selectedColor, uiReflectType);
            UISeletedColorBrush = new SolidColorBrush(this._selectedColor);
            if (uiReflectType != COLOR_PICKER_UIREFLECT_TYPE.IgnorePointerPosiitonUpdate)
            {
                UpdatePointerPositionReflectsSelectedColor();
            }

            // check selected colorPaletteColor.
            ChangeSelectedColorPaletteFromSelectedColor();
        }

        public void ChangeSelectedColorPaletteFromSelectedColor()
        {
            // Asks ColorPickerPaletteFactory for an entry matching _selectedColor. A match is
            // selected without the setter's side effects, and no match clears the selection.
            bool isExistsSelectedColorPalette = false;
            var (ret, colorPalette) = ColorPickerPaletteFactory.GetColorPickerPaletteFromColor(ColorPickerPaletteOBC, this._selectedColor);
            isExistsSelectedColorPalette = ret;
            if (isExistsSelectedColorPalette == false)
            {
                DeselectUIColorPalette();
            }
            else
            {
                SelectUIColorPalette(colorPalette);
            }
        }

        private byte RGBTextChanged(string target, byte nowValue, byte newValue)
        {
            // Builds the color from the edited channel and the two current ones. For example, with
            // R=10, G=20, B=30 and a new green of 200, the color becomes (10, 200, 30). The other
            // parts are refreshed without touching the RGB text, listeners are notified, and the
            // accepted value is returned for the caller to store.
            byte outValue = GetValueFromNumberBox(nowValue, newValue);
            byte newR = (target == nameof(this.UIRValue)) ? outValue : this.UIRValue;
            byte newG = target == nameof(this.UIGValue) ? outValue : this.UIGValue;
            byte newB = target == nameof(this.UIBValue) ? outValue : this.UIBValue;
            UpdateSelectedColor(Color.FromRgb(newR, newG, newB));
            UIReflectsSelectedColor(COLOR_PICKER_UIREFLECT_TYPE.IgnoreRGBText);
            ReceiveChangeSelectColor(this._selectedColor);
            return outValue;
        }

        private static byte GetValueFromNumberBox(byte nowValue, byte newValue)
        {
            // Keeps nowValue when newValue falls outside the RGB_MINIMUM_VALUE to
            // RGB_MAXIMUM_VALUE range.
            return (ColorSelectConstant.RGB_MINIMUM_VALUE <= newValue && newValue <= ColorSelectConstant.RGB_MAXIMUM_VALUE) ? newValue : nowValue;
        }

        private void ColorCodeTextChanged(string newValue)
        {
            // Text that does not match ColorCodeRegex, such as "#12" while typing, changes
            // nothing. Matching text is expanded to "#rrggbb", parsed with
            // System.Drawing.ColorConverter, and only its R, G and B channels are kept.
            if (!ColorCodeRegex().IsMatch(newValue))
            {
                return;
            }

            System.Drawing.ColorConverter colorConverter = new();
            System.Drawing.Color selectedColor = (System.Drawing.Color)colorConverter.ConvertFromString(FormatHexColorString(newValue));
            UpdateSelectedColor(Color.FromRgb(selectedColor.R, selectedColor.G, selectedColor.B));
            UIReflectsSelectedColor(COLOR_PICKER_UIREFLECT_TYPE.IgnoreHexColorCode);
            ReceiveChangeSelectColor(this._selectedColor);
        }

        private static string FormatHexColorString(string hexCodeText)
        {
            // A length of 3 or 4 means a shorthand code with or without '#', so "#f0a" becomes
            // "#ff00aa". Six-digit codes only gain a missing '#', so "abcdef" becomes "#abcdef".
            if (hexCodeText.Length == 3 || hexCodeText.Length == 4)
            {
                // #FFF or FFF
                return RGBRegex().Replace(hexCodeText, "#$1$1$2$2$3$3");
            }

            // #FFFFFF or FFFFFF
            return (!hexCodeText.StartsWith('#')) ? "#" + hexCodeText : hexCodeText;
        }

        private static Color GetSelectedColorFromHSB(double hsbHue, double hsbStaturation, double hsbBrightness)
        {
            return ColorModelUtility.RGBFromHSB(hsbHue, hsbStaturation, hsbBrightness);
        }

        private static (double hsbHue, double hsbSaturation, double lightness) GetHSBValue(Color color)
        {
            // Converts hue from degrees to the 0 to HUE_MAXIMUM_VALUE scale, so 90 degrees gives a
            // quarter of that maximum. Saturation and lightness are multiplied by their maximum
            // constants. All three are rounded to one decimal, with halves rounded away from zero.
            var (h, s, l) = ColorFormatHelper.ConvertToHSBColor(System.Drawing.Color.FromArgb(color.R, color.G, color.B));
            double hsbHue = h / 360.0 * ColorSelectConstant.HUE_MAXIMUM_VALUE;
            double hsbStaturation = s * ColorSelectConstant.SATURATION_MAXIMUM_VALUE;
            double hsbBrightness = l * ColorSelectConstant.LIGHTNESS_MAXIMUM_VALUE;

            double roundHue = Math.Round(hsbHue, 1, MidpointRounding.AwayFromZero);
            hsbStaturation = Math.Round(hsbStaturation, 1, MidpointRounding.AwayFromZero);
            hsbBrightness = Math.Round(hsbBrightness, 1, MidpointRounding.AwayFromZero);
            return (roundHue, hsbStaturation, hsbBrightness);
        }

        private void UIReflectsBrightnessSlider(Color color, COLOR_PICKER_UIREFLECT_TYPE uiRefrectType)
        {
            // With IgnorePointerPosiitonUpdate, the gradient uses the stored hue and saturation
            // and the slider stays at _mainBrightness; otherwise all three values come from color.
            // The brightness is rounded to an integer before it is shown, so 42.5 becomes 43.
            var (actualHsbHue, actualHsbStaturation, actualHsbBrightness) = GetHSBValue(color);
            double targetHsbHue, targetHsbStaturation, targetHsbBrightness;
            if (uiRefrectType == COLOR_PICKER_UIREFLECT_TYPE.IgnorePointerPosiitonUpdate)
            {
                targetHsbHue = this._hsbHue;
                targetHsbStaturation = this._hsbSaturation;
                targetHsbBrightness = this._mainBrightness;
            }
            else
            {
                targetHsbHue = actualHsbHue;
                targetHsbStaturation = actualHsbStaturation;
                targetHsbBrightness = actualHsbBrightness;
            }

            UpdateMainBrightnessAndReflectUI(System.Convert.ToInt32(Math.Round(targetHsbBrightness, MidpointRounding.AwayFromZero)));
            UIHSBStart = ColorModelUtility.RGBFromHSB(targetHsbHue, targetHsbStaturation, 0);
            UIHSBMiddle = ColorModelUtility.RGBFromHSB(targetHsbHue, targetHsbStaturation, 50);
            UIHSBStop = ColorModelUtility.RGBFromHSB(targetHsbHue, targetHsbStaturation, 100);
        }

        private void UpdatePointerPositionReflectsSelectedColor()
        {
            if (this._colorPickerActiveState != COLOR_PICKER_ACTIVE_STATE.Active)
            {
                return;
            }
            // Finds the bar cell for the color's hue and saturation. The column is half the hue,
            // rounded, minus one; the row is 100 minus the rounded saturation. Hue 120 with
            // saturation 75 gives cell (59, 25), hue 0 gives column 0, and saturation 100 gives
            // row 0. The cell index divided by UIBarScale becomes the pointer. When the search
            // does not yield exactly one cell, the pointer goes to (0, 100 / UIBarScale).
            var (hue, saturation, _) = GetHSBValue(this._selectedColor);
            // Reference_findHSBXY
            // NATIVECODEが参照する型が細かかったため、パフォーマンス重視で独自に実装しなおす

            int searchX = 0;
            if (hue > 0)
            {
                searchX = (int)Math.Round(hue / 2, MidpointRounding.AwayFromZero) - 1;
            }

            // Y座標を検索し直す。この時点でLightnessは49以下にはならない(49Lightnessは次のX位置)
            int searchY = 0;
            if (saturation < 100)
            {

                searchY = 100 - (int)Math.Round(saturation, MidpointRounding.AwayFromZero);
            }

            var items = UIBarLocation.WithIndex().Where(l => l.X == searchX && l.Y == searchY);
            if (items.Count() == 1)
            {
                _uiHsbColorBarPointerX = items.First().X / this.UIBarScale;
                _uiHsbColorBarPointerY = items.First().Y / this.UIBarScale;
                RaisePropertyChanged(nameof(UIHsbColorBarPointerX));
                RaisePropertyChanged(nameof(UIHsbColorBarPointerY));
            }
            else
            {
                // 見つからなかったらとりあえずImageの中央突っ込んでおく(Originのマジックナンバーは気になるけど)
                _uiHsbColorBarPointerX = 0 / this.UIBarScale;
                _uiHsbColorBarPointerY = 100 / this.UIBarScale;
                RaisePropertyChanged(nameof(UIHsbColorBarPointerX));
                RaisePropertyChanged(nameof(UIHsbColorBarPointerY));
            }
        }

        private static string ColorToHex(Color color, string oldValue = null)
        {
            // Writes the channels as six lowercase hex digits and adds '#' only when oldValue
            // started with one. For example, R 255, G 16, B 0 gives "ff1000", or "#ff1000" when
            // the old text began with '#'.
            string newValue = BitConverter.ToString(new byte[3] { color.R, color.G, color.B }).Replace("-", string.Empty, StringComparison.InvariantCulture);
            newValue = newValue.ToLowerInvariant();
            bool isSharpExist = false;
            if(!string.IsNullOrEmpty(oldValue))
            {
                isSharpExist = oldValue.StartsWith('#');
            }
            return (isSharpExist == false) ? newValue : "#" + newValue;
        }

        private void UpdateHSBColorBarPointerPositionFromImage(Point point)
        {
            // Negative coordinates are ignored, so the pointer keeps its last position.
            if (point.X < 0 || point.Y < 0)
            {
                return;
            }

            _uiHsbColorBarPointerX = point.X;
            _uiHsbColorBarPointerY = point.Y;
            RaisePropertyChanged(nameof(UIHsbColorBarPointerX));
            RaisePropertyChanged(nameof(UIHsbColorBarPointerY));
        }

        private void UpdateLocationColor()
        {
            // Reads the bar cell under the pointer, stepping back one index on each axis whose
            // coordinate exceeds 1: pointer (30.7, 20.2) reads [29, 19] and (1.0, 0.5) reads [1,
            // 0]. The cell supplies only hue and saturation, and the color is rebuilt with the
            // current slider brightness.
            int offsetX = (1 < UIHsbColorBarPointerX) ? 1 : 0;
            int offsetY = (1 < UIHsbColorBarPointerY) ? 1 : 0;
            Color location = UIBarLocation[(int)UIHsbColorBarPointerX - offsetX, (int)UIHsbColorBarPointerY - offsetY];
            UpdateHSBColor(location);
            Color color = GetSelectedColorFromHSB(this._hsbHue, this._hsbSaturation, this._hsbBrightness);
            UpdateSelectedColor(color);
        }

        private void UpdateHSBColor(Color targetColor)
        {
            // Stores hue and saturation from targetColor, copies the slider brightness, and shows
            // targetColor as the gradient middle.
            var (hue, staturation, _) = GetHSBValue(targetColor);
            this._hsbHue = hue;
            this._hsbSaturation = staturation;
            this._hsbBrightness = this._mainBrightness;
            UIHSBMiddle = targetColor;
        }
        #endregion
    }
}
