/*
 * Byte model codes with gaps at 1 and 3; IGNORE takes 0xFF.
 */
namespace PCWidget.Communication;

public enum CAPABILITY_STRING_MODEL : byte
{
    SDM_U27M90 = 0x00,
    SDM_F27M30 = 0x02,
    SDM_27U9M2 = 0x04,
    SDM_27Q10S = 0x05,
    SDM_27Q10L = 0x06,
    SDM_27Q102 = 0x07,
    IGNORE = 0xFF,
}
