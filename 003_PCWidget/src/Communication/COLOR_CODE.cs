/*
 * Byte colour code, Black 0 and Orange 1, same values as COLOR_SKU.
 */
namespace PCWidget.Communication;

public enum COLOR_CODE : byte
{
    Black = 0x00,
    Orange = 0x01,
}
