/*
 * Defines the swatches of a lighting color picker and helpers to look them up. The factory builds
 * sixteen entries: a NO_COLOR entry tagged "EffectSlash", seven named single colors and eight
 * SINGLE_CUSTOM_COLOR entries, each with a WPF brush. Lookups go either by color type or by an
 * exact match on the brush color.
 */
using PCWidget.Communication;
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace PCWidget.Model
{
    public class ColorPickerPalette
    {
        public LIGHT_EFFECT_COLOR_TYPE LightEffectColorType { get; set; }
        public SolidColorBrush UIColorPaletteBrush { get; set; }
        /// <summary>
        /// Defaults to empty; in the factory only the NO_COLOR entry sets a tag.
        /// </summary>
        public string ColorPaletteTag { get; set; } = String.Empty;

        /// <summary>
        /// Gives six uppercase hex digits for red, green and blue with alpha dropped; for example
        /// (255, 89, 0) gives "FF5900". Throws if no brush is set.
        /// </summary>
        public override string ToString()
        {
            return $"{UIColorPaletteBrush.Color.R:X2}{UIColorPaletteBrush.Color.G:X2}{UIColorPaletteBrush.Color.B:X2}";
        }
    }

    public static class ColorPickerPaletteFactory
    {
        /// <summary>
        /// Each call builds a new collection with new brushes, so callers holding different
        /// collections never share entries; the order of entries is the order listed here.
        /// </summary>
        public static ObservableCollection<ColorPickerPalette> CreateColorPickerPaletteOBC()
        {

            return new ObservableCollection<ColorPickerPalette>
            {
                new ColorPickerPalette{LightEffectColorType = LIGHT_EFFECT_COLOR_TYPE.NO_COLOR,
                                        UIColorPaletteBrush = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                                        ColorPaletteTag = "EffectSlash"},

                new ColorPickerPalette{LightEffectColorType = LIGHT_EFFECT_COLOR_TYPE.SINGLE_COLOR_WHITE,
                                        UIColorPaletteBrush = new SolidColorBrush(Color.FromRgb(255, 255, 255))},

                new ColorPickerPalette{LightEffectColorType = LIGHT_EFFECT_COLOR_TYPE.SINGLE_COLOR_RED,
                                        UIColorPaletteBrush = new SolidColorBrush(Color.FromRgb(255, 0, 0))},

                new ColorPickerPalette{LightEffectColorType = LIGHT_EFFECT_COLOR_TYPE.SINGLE_COLOR_GREEN,
                                        UIColorPaletteBrush = new SolidColorBrush(Color.FromRgb(0, 255, 0))},

                new ColorPickerPalette{LightEffectColorType = LIGHT_EFFECT_COLOR_TYPE.SINGLE_COLOR_BLUE,
                                        UIColorPaletteBrush = new SolidColorBrush(Color.FromRgb(0, 0, 255))},

                new ColorPickerPalette{LightEffectColorType = LIGHT_EFFECT_COLOR_TYPE.SINGLE_COLOR_YELLOW,
                                        UIColorPaletteBrush = new SolidColorBrush(Color.FromRgb(255, 255, 0))},

                new ColorPickerPalette{LightEffectColorType = LIGHT_EFFECT_COLOR_TYPE.SINGLE_COLOR_PURPLE,
                                        UIColorPaletteBrush = new SolidColorBrush(Color.FromRgb(0x6E, 0, 255))},

                new ColorPickerPalette{LightEffectColorType = LIGHT_EFFECT_COLOR_TYPE.SINGLE_COLOR_CYAN,
                                        UIColorPaletteBrush = new SolidColorBrush(Color.FromRgb(0, 255, 255))},

                new ColorPickerPalette{LightEffectColorType = LIGHT_EFFECT_COLOR_TYPE.SINGLE_CUSTOM_COLOR,
                                        UIColorPaletteBrush = new SolidColorBrush(Color.FromRgb(255, 89, 0))},

                new ColorPickerPalette{LightEffectColorType = LIGHT_EFFECT_COLOR_TYPE.SINGLE_CUSTOM_COLOR,
                                        UIColorPaletteBrush = new SolidColorBrush(Color.FromRgb(170, 255, 0))},

                new ColorPickerPalette{LightEffectColorType = LIGHT_EFFECT_COLOR_TYPE.SINGLE_CUSTOM_COLOR,
                                        UIColorPaletteBrush = new SolidColorBrush(Color.FromRgb(38, 172, 226))},

                new ColorPickerPalette{LightEffectColorType = LIGHT_EFFECT_COLOR_TYPE.SINGLE_CUSTOM_COLOR,
                                        UIColorPaletteBrush = new SolidColorBrush(Color.FromRgb(244, 32, 135))},

                new ColorPickerPalette{LightEffectColorType = LIGHT_EFFECT_COLOR_TYPE.SINGLE_CUSTOM_COLOR,
                                        UIColorPaletteBrush = new SolidColorBrush(Color.FromRgb(165, 135, 33))},

                new ColorPickerPalette{LightEffectColorType = LIGHT_EFFECT_COLOR_TYPE.SINGLE_CUSTOM_COLOR,
                                        UIColorPaletteBrush = new SolidColorBrush(Color.FromRgb(239, 50, 50))},

                new ColorPickerPalette{LightEffectColorType = LIGHT_EFFECT_COLOR_TYPE.SINGLE_CUSTOM_COLOR,
                                        UIColorPaletteBrush = new SolidColorBrush(Color.FromRgb(68, 214, 44))},

                new ColorPickerPalette{LightEffectColorType = LIGHT_EFFECT_COLOR_TYPE.SINGLE_CUSTOM_COLOR,
                                        UIColorPaletteBrush = new SolidColorBrush(Color.FromRgb(255, 105, 170))}
            };
        }

        /// <summary>
        /// Returns the first entry of that type or null. Because eight entries share
        /// SINGLE_CUSTOM_COLOR, asking for that type returns the (255, 89, 0) entry.
        /// </summary>
        public static ColorPickerPalette GetColorPickerPaletteFromLightEffectColorType(ObservableCollection<ColorPickerPalette> colorPickerPaletteOBC, LIGHT_EFFECT_COLOR_TYPE lightEffectColorType)
        {
            return colorPickerPaletteOBC.Where(x => x.LightEffectColorType == lightEffectColorType).FirstOrDefault();
        }

        public static (bool succeeded, ColorPickerPalette paletteContent) GetColorPickerPaletteFromColor(ObservableCollection<ColorPickerPalette> colorPickerPaletteOBC, Color color)
        {
            // Color equality compares alpha too, and FromRgb sets alpha to 255, so a partly
            // transparent color finds no match; no match yields (false, null).
            var content = colorPickerPaletteOBC.Where(x => x.UIColorPaletteBrush.Color == color).FirstOrDefault();
            return (content != null, content);
        }
    }
}
