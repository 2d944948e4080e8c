namespace FwUpdate_HeadSet
{
    /// <summary>
    /// Values are grouped by hundreds per stage: 100s for arguments and file checks, 200s for file
    /// structure, 300s for transmitter rewrite, 400s for the wireless update sequence, 800s for HCI
    /// and OTA framing, 900s for generic transport.
    /// </summary>
    public enum ErrorCodes
    {
        /// <summary>
        /// Zero is the only success value, and 1 is kept apart as a user cancel rather than a
        /// failure.
        /// </summary>
        NO_ERROR = 0,       // Success
        CANCELLED = 1,      // Cancelled

        // 変更不可
        ERR_ARG_UD_FILE = 100,      // UDファイルパス指定エラー
        /// <summary>
        /// Existing numbers must not be renumbered, because the comment above marks them as
        /// unchangeable.
        /// </summary>
        ERR_ARG_FILE_VER = 101,     // 現リビジョンにおける未実装 (通常は出ない想定)
        ERR_ARG_COM_INVALID = 102,  // 引数のCOMポートが使用できない (現在未使用)
        ERR_ARG_CALLBACK = 103,     // UpdateFile内部で未実装      (通常は出ない想定)
        ERR_NO_BLHOST_FILE = 104,   // blhost.exeが見つからない     (通常は出ない想定)
        ERR_UD_FILE_SIZE = 105,     // UDファイルサイズ異常
        ERR_NOT_UD_FILE = 106,      // UDファイルの中身が不正。ヘッダ情報等見つからないなど。
        ERR_NO_TX_DEVICE = 107,     // Txデバイスが接続されていない。※COMポートが見つからないか、CPLDに接続されていない場合。
        ERR_NO_COM_TX_DEVICE = 108, // TXデバイスが存在するCOMポートが未検出
        ERROR_UDFILE_HDR_ABN = 201,         // UDファイルヘッダに問題あり。
        ERROR_UDFILE_ENTRY_ABN = 202,       // UDファイルのエントリ情報に問題あり。
        ERROR_UDFILE_NO_TX_ENTRY = 203,     // UDファイル内にTxのエントリ情報が見つからない。
        ERROR_TX_NO_APP_PARTITION = 204,    // Txにアプリケーションパーティション情報が見つからない。
        /// <summary>
        /// Reported as a warning rather than a stop.
        /// </summary>
        ERROR_TX_IMAGE_SIZE_OVER = 205,     // Txのイメージ情報がアプリケーションパーティションを溢れている。(ワーニングとして出力)
        ERR_RXCOM_CREATE_FAIL = 300,// RXCom生成失敗
        ERR_GET_KEY_FAIL = 301,     // 鍵取得失敗
        ERR_UNZIP_FAIL = 302,       // 解凍に失敗
        ERR_DECRYPT_FAIL = 303,     // イメージの復号に失敗したとのこと。

        /// <summary>
        /// Codes 304 to 310 cover stages that work through the bootloader tool, not the wireless
        /// link.
        /// </summary>
        ERR_GET_1STBM_VER = 304,    // 1stBMのバージョン情報の取得にブートローダ経由にて失敗
        ERR_CHG_1STBM = 305,        // 1stBMに立ち上がることを確認できず
        ERR_PT_TABLE_READ = 306,    // パーティションテーブルの取得を失敗
        ERR_TX_WRITE = 307,			// Txの書き換えに失敗した
        ERR_READ_FOR_INTEGRITY = 308,// 整合性チェック用のRead失敗
        ERR_INTEGRITY = 309,        // 整合性チェック不正解
        ERR_BLH_RESET = 310,        // blhostのresetで例外発生

        ERR_GET_TXFW_VER = 311,     // Tx方向のFWバージョンを入手に失敗
        ERR_2GHZ_CONNECT = 400,     // SDGHz接続エラー・開通待ち
        ERR_TX_GET_BOOTMODE = 401,  // Zep200へのTX_GET_BOOTMODE失敗
        ERR_TX_OTA_MODE_CHANGE = 402,  // Zep200へのTX_OTA_CHANGE_MODE失敗
        ERR_RX_GET_BOOTMODE = 403,  // Headsetへの無線コマンドによる、HS_GET_BOOTMODE失敗
        ERR_RX_OTA_MODE_CHANGE = 404,  // Headsetへの無線コマンドによる、HS_CHANGE_BOOTMODE失敗
        ERR_GET_UPDATE_STATUS = 405,  // Headsetへの無線コマンドによる、GET_UPDATE_STATUS失敗
        ERR_UDSTAT_DEADLY = 406,  // Headsetへの無線コマンドによる、GET_UPDATE_STATUS実行結果NG
        ERR_PREPARE_UPDATE = 407,  // PREPARE_UPDATE実行不可
        // Zep200のみ extendにより 
        ERR_GET_IMAGE_INFO = 408,
        /// <summary>
        /// Codes 408 to 416 follow the order of the RX update commands from GET_IMAGE_INFO to
        /// WRAPUP_UPDATE.
        /// </summary>
        ERR_BIGIN_IMAGE = 409,
        ERR_CHUNK_OFFSET = 410,
        ERR_CHUNK_SEND = 411,
        /// <summary>
        /// Kept apart from 411 so a timeout can be told from a refused chunk send.
        /// </summary>
        ERR_CHUNK_SEND_TOUT = 412,
        ERR_CHUNK_WRITE = 413,
        ERR_CHUNK_CRC = 414,
        ERR_END_IMAGE = 415,
        ERR_WRAPUP_UPDATE = 416,
        ERR_TX_MODE_CONFIRM = 417,  // Zep200のUpdateFW用システムアプリケーションモードへの移行失敗
        ERR_RX_MODE_CONFIRM = 418,  // Headsetの更新用モードへの移行失敗
        ERR_REBOOT_TOUT_RX = 419,   // TX再起動コマンド後タイムアウト
        ERR_DIFFERENT_FW_VERSION = 420, // Tx Txの前後のFWバージョンが異なる
        ERR_TX_NORMAL_MODE_CHANGE = 421,    // Txの通常動作モードへの移行-TX REQUEST TX_CHANGE_BOOTMODE 送信失敗
        ERR_RX_NORMAL_MODE_CHANGE = 422,    // Rxの通常動作モードへの移行-RX REQUEST RX_CHANGE_BOOTMODE 送信失敗
        ERR_TX_REBOOT = 423, // Txの再起動に失敗

        // TxのZEPファームのみ extend
        ERR_INVALID_HCI_FORMAT_HEADER = 801,
        /// <summary>
        /// Codes 801 to 811 cover checks on HCI frames from the transmitter, in the order a
        /// received frame is validated.
        /// </summary>
        ERR_INVALID_SRC_ID = 802,
        ERR_INVALID_DST_ID = 803,
        ERR_INVALID_EVENT_TYPE = 804,
        ERR_INVALID_EVENT_ID = 805,
        ERR_INVALID_OP_CODE = 806,      // 2GHz Transmitter(TX) Event Response Packetに記載の定義と一致しない OP コード
        ERR_CHECK_SUM = 807,
        ERR_ENUMERATION = 808,      // Enumeration異常
        ERR_HCI_CMD_SEND = 809,     // HCI送受信異常-コマンド送信異常
        ERR_HCI_EVT_RECIVE = 810,     // HCI送受信異常-レスポンス受信異常
        ERR_HCI_EVT_RECIVE_TIMEOUT = 811,     // HCI送受信異常-レスポンス受信タイムアウト

        // 2GHz Transmitter(TX) 汎用コードextend
        ERR_INVALID_OTA_FORMAT_HEADER = 851,    // 無線OTAフォーマットで不正なHeaderを受信
        /// <summary>
        /// Set when the reply opcode differs from the opcode of the command that was sent.
        /// </summary>
        ERR_DIFFERENT_SEND_OTA_OPCODE = 852,    // 無線OTAフォーマットの受信データのOpcodeが送信コマンドのものと一致しない
        ERR_DIFFERENT_PACKET_SIZE = 853,    // 無線OTAフォーマットの受信データの容量が想定よりも小さい
        ERR_DIFFERENT_NUM_HCI_CMD_PACKET = 854,    // 2GHz Transmitter(TX)でHCI Event Packetが入っているOTA Event Packetのデータをライブラリが生成するデータで比較すると一致しない
        ERR_OTA_CMD_SEND = 855,     // OTA送受信異常-コマンド送信異常
        ERR_OTA_EVT_RECIVE = 856,     // OTA送受信異常-レスポンス受信異常
        ERR_OTA_EVT_RECIVE_TIMEOUT = 857,     // OTA送受信異常-レスポンス受信タイムアウト
        ERR_TX_UNKNOWN_HCI_COMMND = 858,    // 送信側の 2GHz Transmitter(TX) の「2GHz Transmitter(TX) Event Resposen Packet 仕様書.xlsx」にて定義されていないコマンド
        /// <summary>
        /// Codes 858 to 861 map transmitter HCI_STATUS failures and 862 to 865 map the same
        /// failures from the headset, so both ranges must stay parallel.
        /// </summary>
        ERR_TX_RF_CHIP = 859,    // 送信側の 2GHz Transmitter(TX) の OTA 状態が、受信側 Headset の OTA 状態と異なる
        ERR_TX_HCI_CMD_IS_NOT_ALLOWED = 860,    // 無線OTA Fwのメモリエリアがセットされていない
        /// <summary>
        /// Used when a transmitter HCI_STATUS value matches none of the defined members.
        /// </summary>
        ERR_TX_HCI_STATUS = 861,    // 元になったのが、全体リストに見つからない
        ERR_RX_UNKNOWN_HCI_COMMND = 862,    // 受信側のHeadsetの「HW-CI24xx_911_913 Reference Manual_v1.7.pdf」にて定義されていないコマンド
        ERR_RX_RF_CHIP = 863,    // 受信側のHeadsetの OTA 状態が、送信側 2GHz Transmitter(TX) の OTA 状態と異なる
        ERR_RX_HCI_CMD_IS_NOT_ALLOWED = 864,    // 送信不可のデータタイプ
        ERR_RX_HCI_STATUS = 865,    // 元になったのが、全体リストに見つからない

        /// <summary>
        /// Set when an OP_CODE and HCI_STATUS pair has no defined handling for the event data type.
        /// </summary>
        ERR_EVT_DATATYPE_COMBINATION = 866, // EVENTコマンドのDATATYPE用に定義されていない（プログラム側で定義されていない）の OP CODE と、HCI STATUS の組み合わせ
        // 機能文字関連
        ERR_CMD_SND = 900,          // コマンド送信失敗(Headset)
        ERR_NO_RESP = 901,          // 正解しないレスポンス
        ERR_CMD_TOUT = 902,         // タイムアウト

        ERR_BLHOST_MEM_READ = 910, // FLASHのROM部のリードエラー

        /// <summary>
        /// Catch-all for failures that fit no other code.
        /// </summary>
        ERR_UNEXPECTED = 999        // その他のエラー
    }
}
