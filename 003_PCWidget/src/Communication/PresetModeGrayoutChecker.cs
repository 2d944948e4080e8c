/*
 * Decides preset-mode grayout by finding the selected preset in the model's preset list and
 * testing the high-byte bit at that index. It runs on the UI dispatcher because the list comes
 * from a view model.
 */
using PCWidget.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace PCWidget.Communication
{
    internal class PresetModeGrayoutChecker : IGrayoutChecker
    {
        public bool IsGrayout(MccsCommand command, byte setLowByte)
        {
            return Application.Current.Dispatcher.Invoke(() =>
            {
                IEnumerable<PresetItem> presetItem = PictureModeSettingsViewModel.GetPresetItem(command.TargetDevice.Model, command.TargetDevice.IsHDR);
                var selectingItem = presetItem.FirstOrDefault(g => Convert.ToByte(g.Tag) == setLowByte);
                if (selectingItem != null)
                {
                    // For example, index 2 gives mask 4. The bits are read from command.Value.
                    int mask = 1 << Array.IndexOf(presetItem.ToArray(), selectingItem);
                    return (command.Value.HighByte & mask) == mask;
                }
                return false;
            });
        }
    }
}
