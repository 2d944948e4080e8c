/*
 * Byte-backed codes for device settings, operation requests and their results, so each member's
 * value fits in one byte when cast. OP_CODE is backed by UInt16 instead, to hold 16-bit values
 * such as 0xFD00. RESULT_CODE, STATUS, OPERATION, OPERATION_ERROR_CODE and OPERATION_STATUS
 * reserve 0xFF, the highest byte value, as OUT_OF_RANGE, and SIZE reserves it as NOT_DETERMINED,
 * well clear of the valid codes that start at 0x00. ProfileUpdateResult has no base type given, so
 * it is int-backed.
 */
using System;

namespace PCWidget.ViewModel
{
    #region .NET1.0
    public enum VP_LANG : byte
    {
        English = 0x00,
        Japanese = 0x01,
        Chinese = 0x02,
    }

    public enum RESULT_CODE : byte
    {
        NO_ERROR = 0x00,
        FORCEFULLY_CHANGED = 0x01,
        OUT_OF_RANGE = 0xFF
    }

    public enum STATUS : byte
    {
        ENABLE = 0x00,
        DISABLE = 0x01,
        OUT_OF_RANGE = 0xFF
    }

    public enum SIDE : byte
    {
        LEFT = 0x00,
        RIGHT = 0x01
    }

    public enum ProfileUpdateResult
    {
        OK = 0,
        Cancel = 1,
    }
    #endregion


    #region .NET2.0

    /// <summary>
    /// Sizes rise by one from SS at 0x00 to LL at 0x04, so comparing values orders them from SS to
    /// LL; NOT_DETERMINED at 0xFF compares above every real size.
    /// </summary>
    public enum SIZE : byte
    {
        SS = 0x00,
        S = 0x01,
        M = 0x02,
        L = 0x03,
        LL = 0x04,
        // dummy value
        NOT_DETERMINED = 0xFF
    }

    public enum OPERATION : byte
    {
        DETECTION_START = 0x00,
        DETECTION_CANCEL = 0x01,
        DETECTION_START_FORCEFUL = 0x02,
        OUT_OF_RANGE = 0xFF
    }

    /// <summary>
    /// Codes are sequential, not bit flags: a failure on both sides has its own value 0x06 rather
    /// than a combination of 0x04 and 0x05.
    /// </summary>
    public enum OPERATION_ERROR_CODE : byte
    {
        NO_ERROR = 0x00,
        LEFT_CONNECTION_ERROR = 0x01,
        RIGHT_CONNECTION_ERROR = 0x02,
        FUNCTION_UNAVAILABLE_ERROR = 0x03,
        LEFT_FITTING_ERROR = 0x04,
        RIGHT_FITTING_ERROR = 0x05,
        BOTH_FITTING_ERROR = 0x06,
        MEASURING_ERROR = 0x07,
        OUT_OF_RANGE = 0xFF
    }

    public enum OPERATION_STATUS : byte
    {
        DETECTION_IS_NOT_STARTED = 0x00,
        DETECTION_STARTED = 0x01,
        DETECTION_COMPLETED_SUCCESSFULLY = 0x02,
        DETECTION_COMPLETED_UNSUCCESSFULLY = 0x03,
        OUT_OF_RANGE = 0xFF
    }

    public enum MIC_ATTACHED_STATUS : byte
    {
        ATTACHED = 0x00,
        DISATTACHED = 0x01,
    }

    #endregion

    #region .NET3.0

    public enum OP_CODE : UInt16
    {
        TX_GET_BOOTMODE = 0xFD00,
        RX_SEND_USER_DATA = 0xFFF3,
    }

    #endregion
    #region .NET6.0
    public enum MODEL_ID : byte
    {
        HDX_2959 = 0x00,
        HDX_2960 = 0x01,
        HDX_2961 = 0x02,
        GH_M2 = 0x03,
        GTW = 0x04,
        GH_H2 = 0x05,
        GH_IE = 0x06,
        GH_OB = 0x07,
    }

    public enum MODE_BT_SOUND : byte
    {
        Connect = 0x00,
        SoundQuality = 0x01,
    }

    public enum MODE_BT_STARTUP : byte
    {
        Off = 0x00,
        On = 0x01,
        LastState = 0x02,
    }

    /// <summary>
    /// Shares the OFF, NC and AMB values 0x00 to 0x02 with NC_SETTING and adds MODE_AT_POWER_OFF at
    /// 0x03, so an NC_SETTING value cast to this type keeps its meaning.
    /// </summary>
    public enum NC_STARTUP_MODE : byte
    {
        OFF = 0x00,
        NC = 0x01,
        AMB = 0x02,
        MODE_AT_POWER_OFF = 0x03
    }

    public enum NC_SETTING : byte
    {
        OFF = 0x00,
        NC = 0x01,
        AMB = 0x02
    }

    #endregion

}
