/*
 * On/off byte: Off 0x00, On 0x01; the default is Off.
 */
namespace PCWidget.ViewModel
{
    public enum BT_STATUS : byte
    {
        Off = 0x00,
        On = 0x01,
    }
}
