/*
 * Byte-backed key kinds, numbered 0x00 to 0x02 in declared order.
 */
namespace PCWidget.ViewModel
{
    public enum KEY_TYPE : byte
    {
        TOUCH_SENSOR = 0x00,
        BUTTON       = 0x01,
        FACE_TAP     = 0x02,
    }
}
