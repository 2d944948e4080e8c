/*
 * Internal status codes 0 to 12; OK is 0, and the others cover header, ID, type, checksum,
 * enumeration, timeout, disconnection and OTA-mode conditions.
 */
namespace PCWidget.ViewModel
{
    internal enum RESULT // PCWidgetConfigLib - DLL-SDK RESULT.h
    {
        OK = 0,
        INVALID_HCI_FORMAT_HEADER = 1,
        INVALID_SRC_ID = 2,
        INVALID_DST_ID = 3,
        INVALID_EVENT_TYPE = 4,
        INVALID_EVENT_ID = 5,
        CHECK_SUM_ERROR = 6,
        ENUMERATION_ERROR = 7,
        TIMEOUT_ERROR = 8,
        RX_DEVICE_DISCONECTED = 9,
        START_ENUMERATION = 10,
        TX_OTA_MODE = 11,
        RX_OTA_MODE = 12,
    }
}
