/*
 * Two ushort opcodes; both values exceed 0xFF, so neither fits in one byte.
 */
namespace PCWidget.ViewModel
{
    public enum OP_CODE : ushort
    {
        TX_GET_BOOTMODE = 0xFD00,
        RX_SEND_USER_DATA = 0xFFF3
    }
}
