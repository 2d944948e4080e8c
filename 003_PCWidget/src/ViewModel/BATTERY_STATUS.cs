/*
 * Battery state byte: 0 discharging, 1 charging, 2 error.
 */
namespace PCWidget.ViewModel
{
    public enum BATTERY_STATUS : byte
    {
        DISCHARGING = 0x00,
        CHARGING = 0x01,
        ERROR = 0x02
    }
}
