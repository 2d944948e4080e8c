/*
 * A packet type byte: 0x01 is COMMAND and 0x04 is EVENT; other values are unnamed.
 */
namespace PCWidget.ViewModel
{
    public enum HCI_PACKET_TYPE : byte
    {
        COMMAND = 0x01,
        EVENT = 0x04
    }
}
