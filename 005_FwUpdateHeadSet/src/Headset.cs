using System;

namespace FwUpdate_HeadSet
{
    /// <summary>
    /// 2GHz Transmitter(TX) のパケット。
    /// </summary>
    public enum HCI_PACKET_TYPE : byte
    {
        /// <summary>
        /// Shares its byte values with OTA_PACKET_TYPE, so a raw 0x01 or 0x04 cannot tell which
        /// framing it belongs to without context.
        /// </summary>
        COMMAND         = 0x01,
        EVENT           = 0x04,
    }

    /// <summary>
    /// 2GHz Transmitter(TX)のイベント種別。
    /// EVENT値に対応。
    /// </summary>
    public enum OP_CODE : UInt16
    {
        /// <summary>
        /// Codes in the 0xFD00 range address the wireless chip behind the transmitter, while 0xFC97
        /// and 0xFC98 act on the transmitter itself.
        /// </summary>
        TX_GET_BOOTMODE         = 0xFD00,   // 後段の無線チップの状態を取得する
        TX_CHANGE_BOOTMODE      = 0xFD01,   // 後段の無線チップの状態を変更する
        TX_GET_UPDATE_FILE_KEY  = 0xFD02,   // 起動Fw更新時のデータ取得 (暗号化キー取得)
        TX_SET_1ST_BOOT_MODE    = 0xFD03,   // OTAでの起動でなく、1stBootloader級いで起動するよう強制する (一時保存するエリアを指示)
        TX_GET_FW_VER           = 0xFC97,   // Transmitter(TX)自身のバージョン情報を取得する
        TX_RESET                = 0xFC98,   // Transmitter(TX)を再起動する

        /// <summary>
        /// Carries the REQUEST_DATATYPE and REPLY_DATATYPE payloads to and from the headset.
        /// </summary>
        RX_SEND_USER_DATA       = 0xFFF3,   // ユーザデータをやり取りする
    }

    /// <summary>
    /// 2GHz Transmitter(TX) のHCI_STATUSの値。
    /// </summary>
    public enum HCI_STATUS : byte
    {
        /// <summary>
        /// Zero is the only success value; every other member reports a failure.
        /// </summary>
        THE_DATA_WAS_QUEUED_CORRECTLY                   = 0x00, // データ送受信は正しくキューイングされました
        UNKNOWN_HCI_COMMND                              = 0x01, // 未知なHCIコマンド
        HARDWARE_FAILUER_OCCURRED                       = 0x03, // ハードウェアエラーが発生しました
        ALLOCATION_OF_MEMORY_FAILDE                     = 0x05, // メモリーの割り当て失敗
        USER_DATA_QUEUE_IS_FULL                         = 0x06, // ユーザデータキューがFULLです
        TARGET_DEVICE_IS_NOT_CONNECTED                  = 0x07, // 対象のデバイスが接続されていません
        THE_PROVIDED_PARAMETERS_WERE_NOT_VALID          = 0x08, // 不正なパラメーターが投入されました
        UNDEFINED_ERROR_OCCURRED                        = 0x09, // 未定義なエラーが発生しました
        HIC_COMMAND_IS_NOT_ALLOWED                      = 0x0C, // HCIコマンドが許可されていない
    }

    /// <summary>
    /// 送信(Req)時のデータタイプ。(Cat1)
    /// </summary>
    public enum REQUEST_DATATYPE : byte
    {
        /// <summary>
        /// Each request code has a reply code 0x40 higher, for example 0x82 pairs with 0xC2, so new
        /// pairs should keep that offset.
        /// </summary>
        RX_GET_BOOTMODE             = 0x80, // 後段の無線チップの状態を取得する
        RX_CHANGE_BOOTMODE          = 0x81, // 後段の無線チップの状態を変更する
        RX_GET_UPDATE_STATUS        = 0x82, // 起動FW更新用のコマンド群-1
        RX_PREPARE_UPDATE           = 0x83, // 起動FW更新用のコマンド群-2
        RX_GET_IMAGE_INFO           = 0x84, // 起動FW更新用のコマンド群-3
        RX_BEGIN_IMAGE              = 0x85, // 起動FW更新用のコマンド群-4
        RX_SET_CHUNK_OFFSET         = 0x86, // 起動FW更新用のコマンド群-5
        /// <summary>
        /// Has no entry in REPLY_DATATYPE, since 0xC7 is not defined there.
        /// </summary>
        RX_TRANSFER_CHUNK_SEND      = 0x87, // 起動FW更新用のコマンド群-6
        RX_WRITE_CHUNK              = 0x88, // 起動FW更新用のコマンド群-7
        RX_END_IMAGE                = 0x8A, // 起動FW更新用のコマンド群-8
        RX_WRAPUP_UPDATE            = 0x8B, // 起動FW更新用のコマンド群-9

        /// <summary>
        /// Zero marks the absence of a data type and is kept apart from the 0x80 to 0x8B command
        /// range.
        /// </summary>
        NONE                        = 0x00, // データタイプ無し
        /// <summary>
        /// Lies outside the 0x80 to 0x8B range and has no matching reply code.
        /// </summary>
        RX_REBOOT                   = 0xFF, // 無線チップ再起動
    }

    /// <summary>
    /// 受信(Reply)時のデータタイプ。(Cat3)
    /// </summary>
    public enum REPLY_DATATYPE : byte
    {
        /// <summary>
        /// Values must stay equal to the matching request code plus 0x40.
        /// </summary>
        RX_GET_BOOTMODE             = 0xC0, // 後段の無線チップの状態を取得する
        RX_CHANGE_BOOTMODE          = 0xC1, // 後段の無線チップの状態を変更する
        RX_GET_UPDATE_STATUS        = 0xC2, // 起動FW更新用のコマンド群-1
        RX_PREPARE_UPDATE           = 0xC3, // 起動FW更新用のコマンド群-2
        RX_GET_IMAGE_INFO           = 0xC4, // 起動FW更新用のコマンド群-3
        RX_BEGIN_IMAGE              = 0xC5, // 起動FW更新用のコマンド群-4
        RX_SET_CHUNK_OFFSET         = 0xC6, // 起動FW更新用のコマンド群-5
        RX_WRITE_CHUNK              = 0xC8, // 起動FW更新用のコマンド群-7
        RX_END_IMAGE                = 0xCA, // 起動FW更新用のコマンド群-8
        RX_WRAPUP_UPDATE            = 0xCB, // 起動FW更新用のコマンド群-9
    }


    /// <summary>
    /// 2GHz Transmitter(TX) OTA-Formatで使われる値
    /// </summary>
    public enum OTA_PACKET_TYPE : byte
    {
        /// <summary>
        /// Same numeric values as HCI_PACKET_TYPE, but used for the OTA format rather than the HCI
        /// framing.
        /// </summary>
        COMMAND         = 0x01,
        EVENT           = 0x04,
    }

    /// <summary>
    /// パラメータクラスアクセス用インタフェース
    /// </summary>
    public interface IHeadsetParam
    {
        /// <summary>
        /// Returns the parameter block as the bytes to be sent.
        /// </summary>
        byte[] GetParam();

        /// <summary>
        /// Fills the parameter object from received bytes.
        /// </summary>
        void SetParam(byte[] param);
    }
}
