/*
 * Color picker view model contract. Three events report a picked Color, a chosen palette and
 * input-field focus. Callers can reset it, push a color in, toggle the edit item and brightness
 * slider, and read back the palette or a nullable effect color.
 */
using System;
using System.Windows.Media;
using PCWidget.Communication;
using PCWidget.Model;

namespace PCWidget.ViewModel
{
    public interface IColorSelectViewModel
    {
        event Action<Color> DelegateOnChangeSelectColorFromColorPicker;
        event Action<ColorPickerPalette> DelegateOnChangeSelectColorFromColorPalette;
        event Action DelegateOnColorPicketInputFiledFocus;
        void ResetContents();
        void ChangeIsEditItemVisible(bool isEnable);
        void ChangeColorFromExternal(Color color);
        void ChangeIsVisibleBrightnessSlider(bool isVisible);
        ColorPickerPalette GetSelectedColorPalette();
        Color? GetIlluminationEffectColor(LIGHT_EFFECT_COLOR_TYPE effect);
        void ChangeSelectedColorPaletteFromSelectedColor();
    }
}
