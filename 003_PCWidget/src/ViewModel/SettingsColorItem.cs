/*
 * Bindable color entry holding a brush and a text tag; each setter raises its change on every
 * assignment, even when the value is the same.
 */
using PCWidget.Utility;
using System.Windows.Media;

namespace PCWidget.ViewModel
{
    public class SettingsColorItem : ObservableObject
    {
        private SolidColorBrush _uiColorPaletteBrush = null;

        private string _colorPaletteTag = string.Empty;
        public string ColorPaletteTag { get => _colorPaletteTag; set { _colorPaletteTag = value; RaisePropertyChanged(nameof(ColorPaletteTag)); } }

        public SettingsColorItem(SolidColorBrush solidColorBrush)
        {
            UIColorPaletteBrush = solidColorBrush;
        }

        public SettingsColorItem()
        {
        }

        public SolidColorBrush UIColorPaletteBrush
        {
            get => _uiColorPaletteBrush;
            set
            {
                _uiColorPaletteBrush = value;
                RaisePropertyChanged(nameof(UIColorPaletteBrush));
            }
        }

        public override string ToString()
        {
            // Formats the brush color as uppercase RRGGBB without '#', so (255, 16, 0) gives
            // "FF1000"; alpha is left out, and the brush must be set first.
            var color = UIColorPaletteBrush.Color;
            return $"{color.R:X2}{color.G:X2}{color.B:X2}";
        }
    }
}
