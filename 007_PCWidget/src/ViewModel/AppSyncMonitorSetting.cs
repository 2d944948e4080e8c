/*
 * Pairs a monitor name with a preset-mode list index; ToString returns the name for plain lists.
 */
using PCWidget.Model;
using PCWidget.Utility;

namespace PCWidget.ViewModel
{
    public sealed class AppSyncMonitorSetting : ObservableObject
    {
        public string MonitorName { set; get; }
        public int PresetModeIndex { set; get; }

        public override string ToString()
        {
            return MonitorName;
        }
    }
}
