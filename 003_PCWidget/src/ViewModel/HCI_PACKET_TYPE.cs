/*
 * HCI packet-type byte as in HCI UART framing: 0x01 command, 0x04 event.
 */
namespace PCWidget.ViewModel
{
    public enum HCI_PACKET_TYPE : byte
    {
        COMMAND = 0x01,
        EVENT = 0x04
    }
}
