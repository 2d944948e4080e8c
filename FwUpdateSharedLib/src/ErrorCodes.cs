namespace FwUpdateSharedLib
{
    /// <summary>
    /// Error codes shared by the firmware-update libraries.
    /// Each library names the same outcome in its own words, so names that mean one outcome
    /// share one value: success is 0, a cancel is 1 and "the device already has this firmware"
    /// is 2. Every other name has a value of its own.
    /// </summary>
    public enum ErrorCodes
    {
        // Success
        OK = 0,
        NoError = OK,
        ErrSuccess = OK,
        ERROR_SUCCESS = OK,
        UPD_ERR_SUCCESS = OK,
        SUCCESS = OK,

        // Cancelled by the user
        CANCELED = 1,
        ERROR_CANCELLED = CANCELED,
        UPD_ERR_USER_CANCEL = CANCELED,
        USER_CANCEL = CANCELED,
        DongleUpdateJobCanceled = CANCELED,

        // The device already has this firmware or a newer one
        UPD_ERR_VERSION = 2,
        DEVICE_FW_IS_NEWEST = UPD_ERR_VERSION,
        NoUpdateRequired = UPD_ERR_VERSION,
        ERROR_FOTA_PROCESS_COMPLETED = UPD_ERR_VERSION,
        HEADSET_FWVER_NG = UPD_ERR_VERSION,

        // Package and arguments
        UPD_ERR_FILE_NOT_FOUND = 100,
        UPD_ERR_INVALID_PARAM,
        UPD_ERR_INVALID_FILE,
        UPD_ERR_OTHER_FAIL,

        // HID headset (vendor SDK)
        UPD_ERR_AIROHA_INIT_FAIL = 200,
        UPD_ERR_AIROHA_NO_RESPONSE_ON_INIT,
        UPD_ERR_AIROHA_TARGET_FAIL,
        UPD_ERR_AIROHA_INFO_FAIL,
        UPD_ERR_AIROHA_TIMEOUT,
        UPD_ERR_AB1565_FAIL,
        UPD_ERR_AB1565_DISCONNECT,

        DongleUpdateJobError = 300,
        ModifiedInputInvalidArgument,
        CONNECT_TARGET_DEVICE_FAIL,
        EVENT_NOT_FOUND,
        TARGET_NOT_FOUND,
        DFU_INFO_FAIL,
        INVALID_AGENT_FILE,
        TARGET_CONNECT_TIMEOUT,
        DFU_FAIL,
        USB_DISCONNECT,
        UNKNOWN_ERROR,

        // Earbuds (HCI)
        CALLBACK_MISSING = 400,
        HEADSET_FWVER_MISMATCH,
        COMM_FAIL_COM,
        NO_PAIRING,
        RX_DISCONNECTED,
        TIMEOUT_RESPONSE,
        WRITE_ERROR,

        // Earbuds (RACE)
        ErrDeviceIO = 500,
        ErrDeviceResponseTimeout,
        ErrDeviceNotifyTimeout,
        ErrParseData,
        ErrResponseStatus,
        ErrRxTxResponseStatus,
        ErrNotifyResponseStatus,
        ErrRaceCrcFailed,
        ErrFirmwareVersion,
        HidNotOpened,
        HidWriteFileError,
        ReceivePhaseError,
        UartSendTimeoutError,

        // Earbuds (FOTA)
        ERROR_SYSTEM_INVALID_PARAMETER = 600,
        ERROR_INVALID_BUFFER,
        ERROR_INVALID_PARAMETER,
        ERROR_INVALID_FIRMWARE,
        ERROR_TRANSFER_INCOMPLETE,
        ERROR_FOTA19_FAILED,
    }
}
