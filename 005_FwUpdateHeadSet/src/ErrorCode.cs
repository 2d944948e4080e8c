/*
 * Gives the update steps' error results as plain int constants taken from ErrorCodes, so the int
 * results of the communication methods can be compared with them directly. ErrorCode holds the
 * errors of the update steps, CommunicationErrorCode holds connection-state errors, and BootMode
 * holds the boot-mode byte value that means normal boot.
 */
namespace FwUpdate_HeadSet
{
    /// <summary>
    /// RX更新処理のエラーコード (ErrorCodesの値)
    /// </summary>
    internal static class ErrorCode
    {
        public const int ERROR_TX_GET_BOOTMODE = (int)ErrorCodes.ERR_TX_GET_BOOTMODE;
        public const int ERROR_TX_CHANGE_BOOT_TO_OTA = (int)ErrorCodes.ERR_TX_OTA_MODE_CHANGE;
        public const int ERROR_TX_CHANGE_BOOT_TO_NORMAL = (int)ErrorCodes.ERR_TX_NORMAL_MODE_CHANGE;
        public const int ERROR_RU_TX_BOOT_MODE_CHANGE_RANGE = (int)ErrorCodes.ERR_TX_MODE_CONFIRM;
        public const int ERROR_RX_GET_BOOTMODE = (int)ErrorCodes.ERR_RX_GET_BOOTMODE;
        public const int ERROR_RX_CHANGE_BOOT_TO_OTA = (int)ErrorCodes.ERR_RX_OTA_MODE_CHANGE;
        public const int ERROR_RX_CHANGE_BOOT_TO_NORMAL = (int)ErrorCodes.ERR_RX_NORMAL_MODE_CHANGE;
        public const int ERROR_RU_RX_BOOT_MODE_CHANGE_RANGE = (int)ErrorCodes.ERR_RX_MODE_CONFIRM;
        public const int ERROR_RX_PREPARE_UPDATE = (int)ErrorCodes.ERR_PREPARE_UPDATE;
        public const int ERROR_RX_GET_IMAGE_INFO = (int)ErrorCodes.ERR_GET_IMAGE_INFO;
        public const int ERROR_RX_BEGIN_IMAGE = (int)ErrorCodes.ERR_BIGIN_IMAGE;
        public const int ERROR_RX_SET_CHUNK_OFFSET = (int)ErrorCodes.ERR_CHUNK_OFFSET;
        public const int ERROR_FOLLOW_CHUNK1_TIMEOUT = (int)ErrorCodes.ERR_CHUNK_SEND_TOUT;
        /// <summary>
        /// Carries the chunk CRC error value under this name, so a caller testing for this constant
        /// is testing for ErrorCodes.ERR_CHUNK_CRC.
        /// </summary>
        public const int ERROR_RETRY_RX_BEGIN = (int)ErrorCodes.ERR_CHUNK_CRC;
        public const int ERROR_RX_WRITE_CHUNK = (int)ErrorCodes.ERR_CHUNK_WRITE;
        public const int ERROR_RX_END_IMAGE = (int)ErrorCodes.ERR_END_IMAGE;
        public const int ERROR_CHECK_VER_RX = (int)ErrorCodes.ERR_DIFFERENT_FW_VERSION;
        public const int ERROR_EXCEPTION = (int)ErrorCodes.ERR_UNEXPECTED;
    }

    /// <summary>
    /// 通信状態のエラーコード (ErrorCodesの値)
    /// </summary>
    internal static class CommunicationErrorCode
    {
        public const int ERROR_NO_CONNECTION = (int)ErrorCodes.ERR_2GHZ_CONNECT;
        public const int ERROR_OBJ_STATUS_CHK = (int)ErrorCodes.ERR_GET_UPDATE_STATUS;
        public const int ERROR_OBJ_STATUS_CHK_OTHER = (int)ErrorCodes.ERR_UDSTAT_DEADLY;
        /// <summary>
        /// A missing response is reported with the TX reboot value from ErrorCodes.
        /// </summary>
        public const int ERROR_NO_RESPONSE = (int)ErrorCodes.ERR_TX_REBOOT;
    }

    /// <summary>
    /// ブートモード (TX/RX_GET_BOOTMODE応答の2バイト目)
    /// </summary>
    internal static class BootMode
    {
        /// <summary>
        /// Compared with the second byte of a TX_GET_BOOTMODE or RX_GET_BOOTMODE reply, where zero
        /// means normal boot.
        /// </summary>
        public const byte NormalBoot = 0;
    }
}
