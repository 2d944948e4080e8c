/*
 * Byte error codes 0 to 4 for bad content fields, plus SEND_COMMAND_AGAIN at 0x0A.
 */
namespace PCWidget.Communication;

public enum ERROR_CODE : byte
{
    COMMAND_CONTENT_ERROR = 0x00,
    KEY_CONTENT_ERROR = 0x01,
    INDEX_CONTENT_ERROR = 0x02,
    LENGTH_CONTENT_ERROR = 0x03,
    DATA_CONTENT_ERROR = 0x04,
    SEND_COMMAND_AGAIN = 0x0A,
}
