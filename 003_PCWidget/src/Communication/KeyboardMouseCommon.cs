/*
 * Small codes shared by keyboard and mouse packets. MEDIA_CONTROLS numbers its actions 1 to 7, not
 * with KEYCODE_CONSUMER's codes, so the two cannot be cast from one to the other.
 */
namespace PCWidget.Communication;

public enum MEDIA_CONTROLS : byte
{
    PLAY_PAUSE = 1,
    STOP = 2,
    PREVIOUS_TRACK = 3,
    NEXT_TRACK = 4,
    MUTE = 5,
    VOLUME_PLUS = 6,
    VOLUME_MINUS = 7,
}

public enum USB_SOFTWARE_UPDATE : byte
{
    EXCUTE = 1 << 0,
}

public enum SOFTWARE_UPDATE_TARGET : byte
{
    MAIN_SOC = 1,
    MT9052 = 2,
    USB_HUB = 3,
}

[Flags]
public enum KeyboardMousePacketLowBitCheckProtocol
{
    /// <summary>
    /// These bits combine; for example, SmallValueOK | LargeValueIgnore is 1 | 8 = 9.
    /// </summary>
    SmallValueOK = 1 << 0,
    LargeValueOK = 1 << 1,
    SmallValueIgnore = 1 << 2,
    LargeValueIgnore = 1 << 3,
}
