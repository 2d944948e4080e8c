// Stand-in for the headset chip vendor's SDK: the enums its callers use.
namespace AirohaDeviceControl
{
    /// <summary>
    /// Status of a result callback. STATUS_UNKNOWN is never sent.
    /// </summary>
    public enum StatusCode
    {
        STATUS_UNKNOWN = -1,
        STATUS_SUCCESS,
        STATUS_NOTIFY,
        STATUS_REBOOT,
        STATUS_DFU_SUCCESS,
        STATUS_TIMEOUT,
        STATUS_CANCEL,
        STATUS_FAIL,
        STATUS_DISCONNECT,
    }

    /// <summary>
    /// Message of a callback.
    /// </summary>
    public enum MessageID
    {
        UNKNOWN = -1,
        CHIP_SETTING,
        PROGRESS,
        DFU_USER_CANCEL,
        GET_LOCAL_DFU_INFO,
        GET_PARTNER_DFU_INFO,
        GET_HS_INFO,
        GET_DONGLE_INFO,
    }

    /// <summary>
    /// Chip addressed by setTargetDevice.
    /// </summary>
    public enum TargetDevice : byte
    {
        DEVICE_DONGLE = 0,
        DEVICE_RIGHT = 1,
    }

    public enum AirohaProductCategory
    {
        UNKNOWN = -1,
        AB1565_ULL_DONGLE,
        AB1565_DUAL_DONGLE,
        AB1565_LEA_DONGLE,
        AB157x_ULL_DONGLE,
        AB157x_LEA_DONGLE,
    }

    public enum AirohaFotaPackageType
    {
        UNKNOWN = -1,
        HEADSET,
        DONGLE,
    }
}
