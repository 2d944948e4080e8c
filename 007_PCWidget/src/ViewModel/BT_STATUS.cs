/*
 * A byte on/off state; unlike the uint switches, it has no JSON converter.
 */
namespace PCWidget.ViewModel
{
    public enum BT_STATUS : byte
    {
        Off = 0x00,
        On = 0x01
    }
}
