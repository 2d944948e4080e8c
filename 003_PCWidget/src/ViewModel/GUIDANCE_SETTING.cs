/*
 * Guidance byte: OFF 0x00, ON 0x01; the default is OFF.
 */
namespace PCWidget.ViewModel
{
    public enum GUIDANCE_SETTING : byte
    {
        OFF = 0x00,
        ON = 0x01
    }
}
