/*
 * Builds a single-selection set of calibration buttons, one per key location that KeyboardUtility
 * accepts for the connected keyboard's language.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using PCWidget.Communication;
using PCWidget.Model;
using PCWidget.Utility;

namespace PCWidget.ViewModel;

internal class
    KeyboardCalibrationButtonsViewModel(
        KeyboardMouseViewModelBase<KeyboardProfile> vm,
        KeyboardMouseCommunicationBase<KeyboardProfile> com)
    : KeyboardMouseButtonsViewModel<KeyboardProfile, KeyboardCalibrationButtonViewModel,
        USB_KEY_LOCATION_TABLE, bool>(vm, com, SelectionMode.Single)
{
    public RelayCommand OnMouseUpCommand { get; }

    public void SetButton(KeyboardParam.KeyCalibrationStartStop curs)
    {
        // Each valid location is first written into curs as false, so every button SetParam builds
        // starts unset and has an entry.
        foreach (var location in Enum.GetValues<USB_KEY_LOCATION_TABLE>()
                     .Where(l => KeyboardUtility.IsValidKeyLocation(l, (KeyboardMouseCommunication as KeyboardCommunication)?.KeyboardParam.deviceInformation.MultiLanguage)))
        {
            curs.AddOrUpdate(location, false);
        }

        var language = (KeyboardMouseCommunication as KeyboardCommunication)?.KeyboardParam.deviceInformation.MultiLanguage;
        // Only the current slot is supplied; the default, saved and last slots are null. A missing
        // language falls back to US for each button, but SetParam receives the raw value.
        SetParam(ButtonCollection, [null], [null], [curs], [null], KeyboardUtility.IsValidKeyLocation, (location, def, saved, cur, _) => new KeyboardCalibrationButtonViewModel(location, new KeyboardCalibrationButtonStatusManagemant(cur), default, language ?? MULTI_LANGUAGE.US), language, false);
    }
}
