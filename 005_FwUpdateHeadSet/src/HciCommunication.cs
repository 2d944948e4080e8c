/*
 * Defines byte-sized codes for addressing, event identifiers and event kinds, plus one
 * process-wide port name. ADDRESS and EVENT_TYPE are bit flags meant to be OR-ed together.
 * TxUpdate reads TargetPortName, and fills it in when it is empty.
 */
using System;

namespace FwUpdate_HeadSet
{
    /// <summary>
    /// [種別]Byteタイプ[Addr]通信先[Eve]事象タイプ[LR]L/R-buds識別フラグの組み合わせ
    /// </summary>
    [Flags]
    public enum ADDRESS : Byte
    {
        PC = (1 << 0),
        TX = (1 << 1),
        RX = (1 << 2),
    }
    public enum EVENT_ID : Byte
    {
        _2GHZ_CONNECT_STATUS = 1,
        MODEL_INFO = 2,
        FW_VERSION = 3,
        BATTERY_INFO = 4,
        HOST_SELECT_SWITCH = 5,
        ALL_FUNCTION_SETTINGS_PART1 = 6,
        ALL_FUNCTION_SETTINGS_PART2 = 7,
        ALL_FUNCTION_SETTINGS_PART3 = 8,
        HEADPHONE_VOLUME_SETTING = 33,
        GAME_CHAT_MIX_BALANCE = 34,
        SIDETONE_VOLUME = 35,
        MIC_VOLUME = 36,
        SURROUND_SETTING = 37,
        AMB_SETTING = 65,
        NC_TOGGLE_SETTING = 66,
        NC_STARTUP_MODE = 67,
        BT_STATUS = 97,
        BT_SOUND_QUALITY = 98,
        BT_STARTUP_MODE = 99,
        AUTO_POWER_OFF_SETTING = 129,
        LED_SETTING = 130,
        UPDATE_FIRMWERE = 160,
    }

    [Flags]
    public enum EVENT_TYPE : Byte
    {
        GET = (1 << 0),
        SET = (1 << 1),
        RET = (1 << 4),
        NTFY = (1 << 5),
        /// <summary>
        /// Combines NTFY (0x20) with bit 7 (0x80), giving 0xA0.
        /// </summary>
        NTFY_ACTIVE = (NTFY | (1 << 7)),
    }
}

namespace FwUpdate_HeadSet
{
    /// <summary>
    /// TXの通信ポート (FwUpdateの引数で決まり、RX/TX更新で共有する)
    /// </summary>
    public class HciCommunication
    {
        /// <summary>
        /// Starts empty. TxUpdate treats an empty value as "search every serial port" and stores
        /// the first normal-mode match here.
        /// </summary>
        public static string TargetPortName { get; set; } = string.Empty;
    }
}
