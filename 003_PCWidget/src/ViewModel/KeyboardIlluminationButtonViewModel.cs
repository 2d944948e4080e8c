/*
 * A keyboard lighting key-layout button that, on each full property refresh, paints its
 * backgrounds from RGB parameters: the default parameter's color for the default states and the
 * current parameter's color for the changed states. The brushes are replaced only when both
 * parameters are RGBElement; otherwise the brushes from the previous refresh are kept.
 */
using System.Windows.Media;

namespace PCWidget.ViewModel;

/// <summary>
/// キーボードライティング キー割当 キー配置図キーの ViewModel です。
/// </summary>
public class KeyboardIlluminationButtonViewModel : KeyboardRangeSelectableButtonViewModelBase
{
    public KeyboardIlluminationButtonViewModel(Communication.USB_KEY_LOCATION_TABLE location, KeyboardIlluminationButtonStatusManagemant status, MouseButtonImageContents imageContents = null, Communication.MULTI_LANGUAGE lang = Communication.MULTI_LANGUAGE.US)
        : base(location, status, imageContents, lang)
    {
    }

    public override void RaiseAllPropertyChanged()
    {
        base.RaiseAllPropertyChanged();

        // Set after the base refresh so the dim layer is shown whatever the base chose.
        IsDimVisible = true;

        if (Status?.GetCurrentParam() is Communication.KeyboardParam.RGBElement current)
        {
            if (Status.GetDefaultParam() is Communication.KeyboardParam.RGBElement @default)
            {
                // Alpha is fixed at 255, so the key color is fully opaque, and rest and hover get
                // the same brush color so hovering does not change the key's color.
                DefaultRestBackground = new SolidColorBrush(Color.FromArgb(255, @default.ColorRed, @default.ColorGreen, @default.ColorBlue));
                DefaultHoverBackground = new SolidColorBrush(Color.FromArgb(255, @default.ColorRed, @default.ColorGreen, @default.ColorBlue));

                ChangedRestBackground = new SolidColorBrush(Color.FromArgb(255, current.ColorRed, current.ColorGreen, current.ColorBlue));
                ChangedHoverBackground = new SolidColorBrush(Color.FromArgb(255, current.ColorRed, current.ColorGreen, current.ColorBlue));
            }
        }
    }
}
