/*
 * Byte values: GOOD 0x00, POOR 0x01, OUT_OF_RANGE 0xFF; the default is GOOD.
 */
namespace PCWidget.ViewModel
{
    public enum FITTING_RESULT : byte
    {
        GOOD = 0x00,
        POOR = 0x01,
        OUT_OF_RANGE = 0xff
    }
}
