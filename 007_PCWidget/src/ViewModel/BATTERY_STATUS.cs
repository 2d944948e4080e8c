/*
 * Byte states; a zero byte reads DISCHARGING, and values above 2 name no member.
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
