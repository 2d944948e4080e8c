/*
 * Extends the three NC_SETTING values with MODE_AT_POWER_OFF at 3.
 */
namespace PCWidget.ViewModel
{
    public enum NC_STARTUP_MODE : byte
    {
        OFF = 0x00,
        NC = 0x01,
        AMB = 0x02,
        MODE_AT_POWER_OFF = 0x03
    }
}
