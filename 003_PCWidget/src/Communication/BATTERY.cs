/*
 * Four byte battery levels, LOW at 0 rising to HIGH at 3.
 */
namespace PCWidget.Communication;

public enum BATTERY : byte
{
    LOW = 0x00,
    LOW_MID = 0x01,
    HIGH_MID = 0x02,
    HIGH = 0x03,
}
