/*
 * Byte colour modes COLOUR, RAINBOW and RANDOMISE, numbered 1 to 3.
 */
namespace PCWidget.Communication;

public enum COLOURS : byte
{
    COLOUR = 0x01,
    RAINBOW = 0x02,
    RANDOMISE = 0x03,
}
