/*
 * Byte connection states; zero is Unconnected, so a blank byte reads Unconnected.
 */
namespace PCWidget.ViewModel
{
    public enum BT_CONNECTION_STATUS : byte
    {
        Unconnected = 0x00,
        Connected = 0x01,
        Pairing = 0x02
    }
}
