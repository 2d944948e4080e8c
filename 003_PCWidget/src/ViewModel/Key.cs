/*
 * Key identifiers as bytes from 0x00 to 0x05; the default is LEFT_SIDE_KEY.
 */
namespace PCWidget.ViewModel
{
    public enum KEY : byte
    {
        LEFT_SIDE_KEY = 0x00,
        RIGHT_SIDE_KEY = 0x01,
        CUSTOM_KEY = 0x02,
        C_KEY = 0x03,
        NC_AMB_KEY = 0x04,
        NC_AMBIENT_KEY = 0x05
    }
}
