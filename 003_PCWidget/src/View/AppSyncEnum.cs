/*
 * Combo box types split monitor into SDR 3 and HDR 4, while device-set types have a single Monitor
 * 3; both enums use All 0xFF.
 */
using System.ComponentModel.DataAnnotations;
using PCWidget.Properties;

namespace PCWidget.View
{
    public enum AppSyncComboBoxDeviceType
    {
        Mouse,
        Keyboard,
        Headset,
        MonitorSDR,
        MonitorHDR,
        All = 0xFF
    }

    public enum AppSyncDeviceSetDeviceType
    {
        Mouse,
        Keyboard,
        Headset,
        Monitor,
        All = 0xFF
    }
}
