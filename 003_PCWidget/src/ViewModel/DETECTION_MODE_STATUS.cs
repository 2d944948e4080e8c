/*
 * Byte values: MODE_OUT 0, MODE_IN 1, OUT_OF_RANGE 0xFF.
 */
namespace PCWidget.ViewModel
{
    public enum DETECTION_MODE_STATUS : byte
    {
        MODE_OUT = 0x00,
        MODE_IN = 0x01,

        OUT_OF_RANGE = 0xFF,
    }
}
