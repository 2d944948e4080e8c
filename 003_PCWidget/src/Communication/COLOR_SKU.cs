/*
 * Byte colour SKU, Black 0 and Orange 1, matching COLOR_CODE values.
 */
namespace PCWidget.Communication;

public enum COLOR_SKU : byte
{
    Black = 0x00,
    Orange = 0x01,
}
