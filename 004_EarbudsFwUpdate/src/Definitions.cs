/*
 * Declares the byte-level constants used by the firmware update code: event and command codes,
 * RACE frame indicators and types, status values, targets and model ids. It also declares the
 * argument record for one update run and two interfaces for serializing headset parameters. The
 * other code casts single bytes and 16-bit values read off the wire straight into these enums, so
 * their numeric values must match what the devices send.
 */
using System;

namespace EarbudsFwUpdate
{
    /// <summary>
    /// As a flags enum, combined values can be tested with HasFlag; NTFY_ACTIVE (0xA0) includes the
    /// NTFY bit (0x20).
    /// </summary>
    [Flags]
    public enum EVENT_TYPE : byte
    {
        GET = 0x01,
        SET = 0x02,
        RET = 0x10,
        NTFY = 0x20,
        NTFY_ACTIVE = 0xA0,
    }

    public enum EVENT_ID : byte
    {
        _2GHZ_CONNECT_STATUS = 0x01,
        MODEL_INFO = 0x02,
        FW_VERSION = 0x03,
    }

    public enum RACE_INDICATOR : byte
    {
        DONGLE = 0x05,
        BUDS = 0x15,
    }

    public enum RACE_ID : ushort
    {
        BUDS_DATA = 0x000,
        BUDS_NOTIFY = 0x001,
        BUDS_COMMAND = 0x002,
        DONGLE_COMMAND = 0x2C82,
    }

    public enum RACE_TYPE : byte
    {
        COMMAND_WITH_RESPONSE = 0x5A,
        RESPONSE = 0x5B,
        CMD_NO_RESP = 0x5C,
        NOTIFY = 0x5D,
        UNKNOWN = 0x00,
    }

    /// <summary>
    /// Each FROM_BUDS reply code is its TO_BUDS request code plus 0x10, for example 0x02 to 0x12
    /// and 0x07 to 0x17. FROM_BUDS_REQUEST_SEND_NEXT_BLOCK (0x20) has no request counterpart;
    /// RaceRxNotifyPacket decodes it into a block-number payload.
    /// </summary>
    public enum COMMAND_ID : byte
    {
        //Pathch
        TO_BUDS_REQUEST_FW_PACKAGE_SEND_START = 0x02,
        TO_BUDS_SET_BLOCK_INFO = 0x03,
        TO_BUDS_REQUEST_FW_UPDATE_START = 0x04,
        TO_BUDS_REQUEST_UPDATE_STATUS_CHECK = 0x05,
        TO_BUDS_REQUEST_FW_UPDATE_CANCEL = 0x06,

        // Notify command
        TO_BUDS_REQUEST_FOTA_STATE = 0x07,

        //Patch
        FROM_BUDS_REQUEST_FW_PACKAGE_SEND_START = 0x12,
        FROM_BUDS_SET_BLOCK_INFO = 0x13,
        FROM_BUDS_REQUEST_FW_UPDATE_START = 0x14,
        FROM_BUDS_REQUEST_SEND_NEXT_BLOCK = 0x20,
        FROM_BUDS_REQUEST_UPDATE_STATUS_CHECK = 0x15,
        FROM_BUDS_REQUEST_FW_UPDATE_CANCEL = 0x16,

        // Notify command
        FROM_BUDS_REQUEST_FOTA_STATE = 0x17
    }

    public enum TARGET_DEVICE : byte
    {
        LOCAL = 0x00,
        REMOTE = 0x80,
    }

    public enum RESPONSE_STATUS : byte
    {
        SUCCESS = 0x00,
        FAILURE = 0x01,
    }

    /// <summary>
    /// CompletedUpgrade and VarifiedImage are aliases of 0 and 1, so a status byte of 0 equals both
    /// Nothing and CompletedUpgrade, and ToString may return either name.
    /// </summary>
    public enum UPDATE_STATUS : byte
    {
        Nothing,
        Transferring,
        TransferCompleted,
        CompletedUpgrade = Nothing,
        VarifiedImage = Transferring,
    }

    [Flags]
    public enum ADDRESS : byte
    {
        PC = 0x01,
        TX = 0x02,
        RX = 0x04,
    }

    /// <summary>
    /// After START_ENUMERATION = 10 the members number on implicitly: TX_OTA_MODE is 11 and
    /// RX_OTA_MODE is 12, up to IGNORE_EVENT_ID at 19. Inserting a member shifts every later value.
    /// </summary>
    internal enum RESULT : Int32
    {
        // Normal
        OK = 0,
        // HCI#1
        INVALID_HCI_FORMAT_HEADER = 1,
        INVALID_SRC_ID = 2,
        INVALID_DST_ID = 3,
        INVALID_EVENT_TYPE = 4,
        INVALID_EVENT_ID = 5,
        CHECK_SUM_ERROR = 6,
        ENUMERATION_ERROR = 7,
        TIMEOUT_ERROR = 8,
        RX_DEVICE_DISCONECTED = 9,
        // Continue
        START_ENUMERATION = 10,
        // Continue
        TX_OTA_MODE,
        // Continue
        RX_OTA_MODE,
        // PXP#2
        INVALID_PACKET_TYPE,
        INVALID_OP_CODE,
        INVALID_OP_CODE_DATA,
        INVALID_EVENT_DATA,
        // PXP#OTAStat
        OTA_STATUS,
        // BlueTooth Mode
        BLUE_TOOTH_MODE,
        // Ignore Event Id
        IGNORE_EVENT_ID,
    }

    public enum HCI_PACKET_TYPE : byte
    {
        COMMAND = 0x01,
        EVENT = 0x04,
    }

    public enum MODE : byte
    {
        Normal = 0x03,
        FOTA = 0x02
    }

    public enum TARGET : byte
    {
        Main = 0x00,
        Sub = 0x01
    }
    public enum MODEL_ID : byte
    {
        HDX_2959 = 0x00,
        HDX_2960 = 0x01,
        HDX_2961 = 0x02,
        GH_M2 = 0x03,
        GTW = 0x04
    }

    /// <summary>
    /// CompleteConfirm, UpdateError and UserCancelConfirm are aliases of AllUpdDone, Error and
    /// Canceled and compare equal to them. Implicit values run from 0 for Procesing to 5 for
    /// AllUpdDone.
    /// </summary>
    public enum CallbackParam
    {
        Procesing,
        Error,
        Canceled,
        DongleUpdDone,
        HeadsetUpdDone,
        AllUpdDone,
        CompleteConfirm = AllUpdDone,
        UpdateError = Error,
        UserCancelConfirm = Canceled,
    }

    public struct DllMainArgs
    {
        public string FileName;
        public bool IsDecryptionEnable;
        public string Version;
        public string InstanceID;
        public ushort VID;
        public ushort PID;
        public Action<ProgressArgs> Callback;
    }

    public interface IHeadsetParam
    {
        byte[] GetParam(MODEL_ID model);
        void SetParam(byte[] param, MODEL_ID model);
    }

    /// <summary>
    /// GetParam appends to a caller-supplied list and SetParam consumes from a ByteReader, so
    /// several elements can write into one buffer and read in turn from one reader. IHeadsetParam
    /// works on a complete array instead.
    /// </summary>
    public interface IHeadsetParamElement
    {
        void GetParam(System.Collections.Generic.List<byte> param, MODEL_ID model);
        void SetParam(ByteReader reader, MODEL_ID model);
    }
}
