/*
 * Mouse protocol codes: macro key slots, press states and playback mode, sensor snap, motion sync,
 * report rate, and the command words. MOUSE_COMMAND keeps the command group in its low byte and an
 * index in its high byte.
 */
using System.Text.Json.Serialization;
using PCWidget.Utility;

namespace PCWidget.Communication;

[JsonConverter(typeof(CustomEnumConverter<MACRO_KEY>))]
public enum MACRO_KEY : byte
{
    /// <summary>
    /// Slots count up from 0, so MACRO_KEY10 is 9.
    /// </summary>
    MACRO_KEY1 = 0,
    MACRO_KEY2,
    MACRO_KEY3,
    MACRO_KEY4,
    MACRO_KEY5,
    MACRO_KEY6,
    MACRO_KEY7,
    MACRO_KEY8,
    MACRO_KEY9,
    MACRO_KEY10,
}

[JsonConverter(typeof(CustomEnumConverter<MACRO_KEY_STATUS>))]
public enum MACRO_KEY_STATUS : byte
{
    /// <summary>
    /// Press is 0x55 and release is 0x00; no other value has a name.
    /// </summary>
    KEY_MAKE = 0x55,
    KEY_BREAK = 0x00,
}

[JsonConverter(typeof(CustomEnumConverter<MACRO_KEY_TYPE>))]
public enum MACRO_KEY_TYPE : byte
{
    /// <summary>
    /// Value 1 has no member; MOUSE is 2.
    /// </summary>
    KEYBOARD = 0x00,
    MOUSE = 0x02,
}

[JsonConverter(typeof(CustomEnumConverter<MACRO_KEY_PLAY_TYPE>))]
public enum MACRO_KEY_PLAY_TYPE : byte
{
    PLAY_ONCE = 0x00,
    PLAY_FOR_LOOP_TIME_SETTING  = 0x01,
}

[JsonConverter(typeof(CustomEnumConverter<SENSOR_SNAP_SWITCH>))]
public enum SENSOR_SNAP_SWITCH : byte
{
    DISABLE = 0x00,
    ENABLE = 0x01,
}

[JsonConverter(typeof(CustomEnumConverter<MOTION_SYNC_SWITCH>))]
public enum MOTION_SYNC_SWITCH : byte
{
    OFF = 0x00,
    ON = 0x01,
}

[JsonConverter(typeof(CustomEnumConverter<REPORT_RATE>))]
public enum REPORT_RATE : byte
{
    /// <summary>
    /// The byte is an index from 0 to 4, not the rate itself; EIGHT_THOUSAND is 4.
    /// </summary>
    FIVE_HUNDRED = 0x00,
    ONE_THOUSAND = 0x01,
    TWO_THOUSAND = 0x02,
    FOUR_THOUSAND = 0x03,
    EIGHT_THOUSAND = 0x04,
}

public enum MOUSE_COMMAND : ushort
{
    //① 設定機能(送信)
    SET_PROFILE_NUMBER = 0x20,							// プロファイル選択コマンド
    /// <summary>
    /// Low byte 0x20 marks a set command, and the high byte picks which one; SET_REPORT_RATE
    /// (0x1020) splits into 0x10 and 0x20, and SAVE_TO_PROFILE (0x5020) into 0x50 and 0x20.
    /// </summary>
    SET_PROFILE_ENABLE = 0x120,							// プロファイルアクティベートコマンド
    SET_PROFILE_NAME = 0x220,							// プロファイル名称コマンド
    SET_LOD_LEVEL = 0x320,							    // LODレベル設定コマンド
    SET_LED_LIGHTING = 0x520,							// LEDイルミネーションコマンド
    SET_SENSOR_SNAP = 0x620,							// センサースナップコマンド
    SET_DPI_LEVEL_VALUE = 0x720,						// DPI設定値コマンド(4 LEVEL対応)
    SET_MOTION_SYNC = 0x820,							// モーションシンクコマンド
    SET_BUTTONS = 0x920,								// ボタン再定義コマンド
    SET_REPORT_RATE = 0x1020,							// ポーリングレート設定コマンド
    SAVE_TO_PROFILE = 0x5020,							// プロファイル保存コマンド
    RESET_TO_DEFAULT = 0x6220,							// 製品デフォルトコマンド
    //② 取得機能(送信)
    GET_DEVICE_INFOMATION = 0xA0,						// 製品情報取得コマンド
    /// <summary>
    /// Get commands use low byte 0xA0 with the same high-byte index; for example, GET_CHARGE_STATUS
    /// (0x9A0) is index 0x09.
    /// </summary>
    GET_PROFILE_ENABLE = 0x1A0,							// プロファイルアクティベート情報取得コマンド
    GET_PROFILE_NAME = 0x2A0,							// プロファイル名情報取得コマンド
    GET_WIRELESS_MOUSE_STATUS = 0x3A0,					// 無線マウス接続状態取得コマンド
    GET_CURRENT_BATTERY_INFO = 0x4A0,					// 現在のバッテリー情報取得コマンド
    GET_PROFILE_FUNCTION = 0x5A0,						// プロファイル機能情報取得コマンド
    GET_BUTTONS_RE_DEFINED_KEY_INFO = 0x6A0,			// ボタン再定義キー情報取得コマンド
    GET_BUTTONS_TYPE_INFO = 0x7A0,						// ボタンタイプ情報の取得コマンド
    GET_BUTTONS_DEFAULT_INFO = 0x8A0,					// ボタンデフォルト情報取得コマンド
    GET_CHARGE_STATUS = 0x9A0,							// 充電状態取得コマンド
    //③ 通知機能(送信) (Not support in Beetle)
    NOTIFY_CURRENT_PROFILE_NUMBER = 0x99,				// 現在のプロファイル番号の通知コマンド
    /// <summary>
    /// Notify commands use low byte 0x99.
    /// </summary>
    NOTIFY_WIRELESS_MOUSE_STATUS = 0x199,					// 無線マウス接続状態をの通知コマンド
    NOTIFY_FOR_CHARGE_STATUS = 0x299,						// 充電状態の通知コマンド
    NOTIFY_FOR_CURRENT_BATTERY = 0x399,					// 現在のバッテリー情報の通知コマンド
    NOTIFY_FOR_DEVICE_INFOMATION = 0x499,				// 製品情報の通知コマンド (index not fixed by the code)
    /// <summary>
    /// Three names share 0x199, so Enum.ToString on that value may return any of them; compare
    /// values, not names.
    /// </summary>
    NOTIFY_FOR_WIRELESS_FIRMWARE_STATUS = NOTIFY_WIRELESS_MOUSE_STATUS,	// 無線状態の通知 (same command)
    NOTIFY_RF_STATUS_CHANGED = NOTIFY_WIRELESS_MOUSE_STATUS,			// 無線状態の通知 (same command)
}
