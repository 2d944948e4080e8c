/*
 * Flags in a ulong, one byte per group: HEADSET_MASK covers bits 0-7, MOUSE_MASK 8-15,
 * KEYBOARD_MASK 16-23, so MOUSE_MOUSE (0x200) & MOUSE_MASK is nonzero while & HEADSET_MASK is
 * zero.
 */
namespace PCWidget.Communication;

[Flags]
public enum COMMUNICATION_PROTOCOL : ulong
{
    COM   = (1UL) << 0,
    HID   = (1UL) << 1,
    OTA   = (1UL) << 2,
    H3    = (1UL) << 3,
    PS5   = (1UL) << 4,
    HEADSET_MASK = 0xFFUL,
    MOUSE_DONGLE = (1UL) << 8,
    MOUSE_MOUSE = (1UL) << 9,
    MOUSE_DONGLE_BOOTLOADER = (1UL) << 10,
    MOUSE_MOUSE_BOOTLOADER = (1UL) << 11,
    MOUSE_MASK = 0xFF00UL,
    KEYBOARD = (1UL) << 16,
    KEYBOARD_VOLUME = (1UL) << 17,
    KEYBOARD_BOOTLOADER = (1UL) << 18,
    KEYBOARD_MASK = 0xFF0000UL,
}
