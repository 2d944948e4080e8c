namespace PCWidget.Communication;

public enum RESULT
{
    /// <summary>
    /// OK is 0, so a default-initialised RESULT reads as success. Every other value is a nonzero
    /// code.
    /// </summary>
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
    INVALID_PACKET_TYPE = 13,
    INVALID_OP_CODE = 14,
    INVALID_OP_CODE_DATA = 15,
    INVALID_EVENT_DATA = 16,
    OTA_STATUS = 17,
    BLUE_TOOTH_MODE = 18,
    IGNORE_EVENT_ID = 19,
    INVALID_COMMAND = 20,
    INVALID_LENGTH = 21,
    INVALID_INDEX = 22,
    INVALID_RECEIVE_STATUS = 23,
    INVALID_ERROR_CODE = 24,
    COMMAND_CONTENT_ERROR = 25,
    KEY_CONTENT_ERROR = 26,
    INDEX_CONTENT_ERROR = 27,
    LENGTH_CONTENT_ERROR = 28,
    DATA_CONTENT_ERROR = 29,
    SEND_NEXT_PACKET = 30,
    RECV_NEXT_PACKET = 31,
    UNEXPECTED_PACKET = 32,
    IGNORE_PACKET = 33,
    START_GET_PROFILE = 34,
    MOUSE_IMPORT_ERROR = 35,
    /// <summary>
    /// Codes run 0 to 50 with no gaps. 39 to 50 are the device's refusals the views handle; their
    /// values are not fixed by the code.
    /// </summary>
    UNDEFINED_KEYBOARD_LANGUAGE = 36,
    SET_RETRY_FAILED = 37,
    GET_RECIEVE_TIMEOUT = 38,
    NOT_SUPPORT = 39,
    INVALID_ARG_DATA = 40,
    PARAM_ARG_NUM_ERR = 41,
    REQUEST_TIMEOUT = 42,
    SEND_TIMEOUT = 43,
    RECEIVE_TIMEOUT = 44,
    PROHIBITED_WHEN_CONFIG_FILE_LOCKED = 45,
    PROHIBITED_DURING_PERFORMANCE_MODE_SETTING = 46,
    PROHIBITED_DURING_LIGHTING_EFFECT_EDIT = 47,
    PROHIBITED_DURING_LED_EFFECT_PLAYING = 48,
    PROHIBITED_DURING_MACRO_RECORDING = 49,
    PROHIBITED_DURING_ISP = 50,
}

public enum RF_STATUS : byte
{
    DISCONNECT = 0xDD,
    CONNECT = 0xCC,
    /// <summary>
    /// The dongle is in firmware update (OTA) mode; the value is not fixed by the code.
    /// </summary>
    OTA_STATUS = 0xEE,
}

public enum SOFTWARE_UPDATE_STATUS : byte
{
    READY = 0x22,
    NOT_READY = 0x11,
}
