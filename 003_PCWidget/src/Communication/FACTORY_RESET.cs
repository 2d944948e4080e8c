/*
 * Single-member byte enum: EXCUTE is 1; no member has value zero.
 */
namespace PCWidget.Communication;

public enum FACTORY_RESET : byte
{
    EXCUTE = 0x01,
}
