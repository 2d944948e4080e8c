namespace PCWidget.Communication;

public enum PID : ushort
{
    /// <summary>
    /// No device: the updater starts with it until a device is detected.
    /// </summary>
    INVALID = 0,
    /// <summary>
    /// Bootloader variants have their own IDs, separate from the running device.
    /// </summary>
    HDX_2991_DONGLE = 0xFAF,
    HDX_2991_MOUSE = 0xFAE,
    HDX_2991_MOUSE_BOOTLOADER = 0xFB1,
    HDX_2991_DONGLE_BOOTLOADER = 0xFB2,
    HDX_2992 = 0xFB0,
    HDX_2992_BOOTLOADER = 0xFB3,
}
