/*
 * Link target byte: DONGLE 0x00, BT 0x01; the default is DONGLE.
 */
namespace PCWidget.ViewModel
{
    public enum CONNECTION_DESTINATION_MODE : byte
    {
        DONGLE = 0x00,
        BT = 0x01
    }
}
