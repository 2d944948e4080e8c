/*
 * Permission byte: OFF 0x00, ON 0x01; the default is OFF.
 */
namespace PCWidget.ViewModel
{
    public enum INCOMING_PERMISSION : byte
    {
        OFF = 0x00,
        ON = 0x01
    }
}
