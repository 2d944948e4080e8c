/*
 * A byte mode: OFF 0, NC 1, AMB 2; a zero byte reads OFF.
 */
namespace PCWidget.ViewModel
{
    public enum NC_SETTING : byte
    {
        OFF = 0x00,
        NC = 0x01,
        AMB = 0x02
    }
}
