/*
 * Reply status words; both end in low byte 0xEC and differ only in the high byte.
 */
namespace PCWidget.Communication;

public enum RECEIVE_STATUS : ushort
{
    OK = 0xACEC,
    NG = 0xFAEC,
}
