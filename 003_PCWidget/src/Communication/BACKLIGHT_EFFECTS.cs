/*
 * Byte backlight effect codes 1 to 5; no member has value zero.
 */
namespace PCWidget.Communication;

public enum BACKLIGHT_EFFECTS : byte
{
    COLOUR_EDITOR = 0x01,
    PULSE = 0x02,
    FADE = 0x03,
    HEARTBEAT = 0x04,
    REACTIVE = 0x05,
}
