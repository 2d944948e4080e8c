/*
 * Byte screen state: 0 for NORMAL, 1 for BLACK.
 */
namespace PCWidget.Communication;

public enum BLACK_SCREEN : byte
{
    NORMAL = 0x00,
    BLACK = 0x01,
}
