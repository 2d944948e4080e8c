/*
 * Byte values: OTHER 0x00, two series 0x01 and 0x02, NOT_DETERMINED 0xFF.
 */
namespace PCWidget.ViewModel
{
    public enum EARPIECE_SERIES : byte
    {
        OTHER = 0x00,
        POLYURETHANE = 0x01,
        HYBRID = 0x02,
        NOT_DETERMINED = 0xff
    }
}
