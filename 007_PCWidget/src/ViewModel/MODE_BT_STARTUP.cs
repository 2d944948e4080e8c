/*
 * A byte startup choice offering LastState (2) besides Off and On.
 */
namespace PCWidget.ViewModel
{
    public enum MODE_BT_STARTUP : byte
    {
        Off = 0x00,
        On = 0x01,
        LastState = 0x02
    }
}
