/*
 * A calibration key-layout button drawn on the keyboard base silk, with a Layer value that is
 * always null.
 */
namespace PCWidget.ViewModel;

public class KeyboardCalibrationButtonViewModel : KeyboardButtonViewModelBase
{
    public object Layer => null;

    public KeyboardCalibrationButtonViewModel(Communication.USB_KEY_LOCATION_TABLE location, KeyboardCalibrationButtonStatusManagemant status, MouseButtonImageContents imageContents = null, Communication.MULTI_LANGUAGE lang = Communication.MULTI_LANGUAGE.US)
        : base(location, status, SILK_TYPES.KEYBOARD_BASE, imageContents, lang)
    {
    }
}
