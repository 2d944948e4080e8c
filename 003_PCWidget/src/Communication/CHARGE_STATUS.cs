/*
 * Byte charge flag: 0 not charging, 1 charging.
 */
namespace PCWidget.Communication;

public enum CHARGE_STATUS : byte
{
    NON_CHARGING = 0x00,
    CHARGING = 0x01,
}
