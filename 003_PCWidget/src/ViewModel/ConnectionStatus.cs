/*
 * Two byte enums with identical values 0 to 2; converting between them needs a cast.
 */
namespace PCWidget.ViewModel
{
    public enum CONNECTION_STATUS : byte
    {
        Unconnected = 0x00,
        Connected = 0x01,
        Pairing = 0x02
    }

    public enum BT_CONNECTION_STATUS : byte
    {
        Unconnected = 0x00,
        Connected = 0x01,
        Pairing = 0x02
    }
}
