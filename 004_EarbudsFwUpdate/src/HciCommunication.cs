/*
 * Reassembles packets from the port's byte stream and raises HciRetReceived for the ones it
 * accepts. ReceiveData runs on each DataReceived notification and drives a three-phase state
 * machine: first the packet-type byte, then the rest of the header, whose last byte is a length,
 * then that many further bytes. Command packets with opcode 0xFC00 and event packets with event
 * code 0xFF, each at least 12 bytes long, become HciCommandPacket or HciEventPacket objects. Other
 * packets go to OnHciError or are dropped. OpenPort resets the receive state before opening, and
 * ClosePort nulls the port, which ends the receive loop.
 */
using FwUpdateSharedLib;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EarbudsFwUpdate
{
    /// <summary>
    /// HCIのデータハンドリングクラス
    /// </summary>
    class HciCommunication
    {
        /// <summary>
        /// Sets the initial capacity of the receive buffer; the list still grows if a packet is
        /// longer.
        /// </summary>
        protected const int RECEIVE_DATA_MAX = 511;
        /// <summary>
        /// Header lengths include the packet-type byte. A command header is type, 2-byte opcode and
        /// length (4 bytes); an event header is type, event code and length (3 bytes). ReceiveData
        /// relies on the length being the header's last byte.
        /// </summary>
        protected const int PC_HEADER_LENGTH = 4;
        protected const int PC_DATA_LENGTH_MIN = PC_HEADER_LENGTH + 4;
        protected const int HEADSET_HEADER_LENGTH = 3;
        protected const int HEADSET_DATA_LENGTH_MIN = HEADSET_HEADER_LENGTH + 6;

        /// <summary>
        /// HCIパケットタイプ情報
        /// </summary>
        protected const byte HCI_PACKET_TYPE_INDEX = 0;

        /// <summary>
        /// 送信データ分割サイズ
        /// </summary>
        protected const int SPLIT_SIZE = 50;

        /// <summary>
        /// イヤホンパラメータクラスのインスタンス
        /// </summary>
        public HeadsetParam headsetParam;

        /// <summary>
        /// イベント情報テーブル
        /// </summary>
        protected Dictionary<EVENT_ID, HciEventInfo> eventTable;

        /// <summary>
        /// HCI送信時イベント
        /// </summary>
        public event EventHandler<HciDataEventArgs> HciDataSend;
        /// <summary>
        /// HCI受信時イベント
        /// </summary>
        public event EventHandler<HciDataEventArgs> HciRetReceived;

        /// <summary>
        /// デバイスが開いているかどうかを取得します
        /// </summary>
        /// <return>ポートが開いていて使用できる場合は true、それ以外の場合は false 。戻り値のデフォルトは false 。</return>
        public bool IsOpen
        {
            get
            {
                // Returns false once ClosePort has set the field to null; ReceiveData checks this
                // before and after each byte.
                return _serialPort != null && _serialPort.IsOpen;
            }
        }

        /// <summary>
        /// 直列ポート通信セション
        /// </summary>
        protected HciSerialPortWrapper _serialPort;

        /// <summary>
        /// イヤホンから受信したデータ
        /// </summary>
        private List<byte> _receiveData = new List<byte>(RECEIVE_DATA_MAX);

        /// <summary>
        /// HCIコネクションから取得したデータ受信フェーズ
        /// </summary>
        private RECEIVE_PHASE _receivePhase;

        /// <summary>
        /// HCIコネクションから取得したデータ受信フェーズ
        /// </summary>
        private enum RECEIVE_PHASE
        {
            /// <summary>
            /// Phase 1: only the type byte is expected, and _receiveSize is 1.
            /// </summary>
            WAIT_HCI_PACKET_TYPE,
            /// <summary>
            /// Phase 2: the buffer fills to the end of the header, 4 bytes for commands or 3 for
            /// events.
            /// </summary>
            WAIT_PARAM_LENGTH,
            /// <summary>
            /// Phase 3: _receiveSize is the header length plus the length byte's value, and the
            /// packet is handled once the buffer holds that many bytes.
            /// </summary>
            WAIT_LAST_DATA,
        }

        /// <summary>
        /// イヤホンから受信するサイズ
        /// </summary>
        private int _receiveSize = 1;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public HciCommunication()
        {
            // イヤホンパラメータクラスのインスタンスを生成
            headsetParam = new HeadsetParam();

            // イベント情報テーブル
            eventTable = new Dictionary<EVENT_ID, HciEventInfo>
            {
                { EVENT_ID._2GHZ_CONNECT_STATUS, new HciEventInfo(ADDRESS.TX, EVENT_TYPE.GET | EVENT_TYPE.RET | EVENT_TYPE.NTFY_ACTIVE, headsetParam._2GHzConnectStatus, true) },
                { EVENT_ID.MODEL_INFO, new HciEventInfo(ADDRESS.RX, EVENT_TYPE.GET | EVENT_TYPE.RET | EVENT_TYPE.NTFY_ACTIVE, headsetParam.modelInfo, true) },
                { EVENT_ID.FW_VERSION, new HciEventInfo(ADDRESS.RX, EVENT_TYPE.GET | EVENT_TYPE.RET | EVENT_TYPE.NTFY_ACTIVE, headsetParam.fwVersion, true) },
            };
        }

        /// <summary>
        /// Sending numberの取得回数を初期化するメソッドです
        /// </summary>
        public void ClearSendingNumber()
        {
            // Resets the SET and GET counters of each event entry; ToList iterates over a snapshot
            // of the keys.
            foreach (var eventId in eventTable.Keys.ToList())
            {
                // SET要求番号取得回数の初期化
                eventTable[eventId].SendingNumber[EVENT_TYPE.SET] = 0;
                // GET要求番号取得回数の初期化
                eventTable[eventId].SendingNumber[EVENT_TYPE.GET] = 0;
            }
        }

        /// <summary>
        /// ポートを開けるメソッドです
        /// </summary>
        /// <param name="portName">ポート名称</param>
        public void OpenPort(string portName)
        {
            // Does nothing while a port object exists, so ClosePort must run first before
            // reopening on another port name.
            if (_serialPort == null)
            {
                // ログ出力
                CallBackMessageLog.OutputLogExcute("HCI HID opening...");

                try
                {
                    // Drops any partial packet and returns the parser to the type-byte phase, so
                    // bytes from an earlier session are not mixed into the new one.
                    _receiveData.Clear();
                    _receiveSize = 1;
                    _receivePhase = RECEIVE_PHASE.WAIT_HCI_PACKET_TYPE;
                    _serialPort = new HciSerialPortWrapper();
                    _serialPort.PortName = portName;
                    _serialPort.WriteTimeout = 10000;
                    // Attached before Open, so ReceiveData is already subscribed when the port
                    // starts delivering data.
                    _serialPort.DataReceived += ReceiveData;
                    _serialPort.Open();

                    // ログ出力
                    CallBackMessageLog.OutputLogExcute("HCI HID opened.");
                }
                catch
                {
                    // Disposes the half-built wrapper and nulls the field so a later OpenPort can
                    // try again; throw rethrows the original exception.
                    ClosePort();
                    throw;
                }
            }
        }

        /// <summary>
        /// ポートを閉じるメソッドです
        /// </summary>
        public virtual void ClosePort()
        {
            // ログ出力
            CallBackMessageLog.OutputLogExcute("HCI HID closing...");

            // Nulling the field makes IsOpen false and lets OpenPort create a new wrapper.
            _serialPort?.Dispose();
            _serialPort = null;
        }

        /// <summary>
        /// HCIコネクションから返ってきたデータを受信するメソッドです。
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e"></param>
        private void ReceiveData(object sender, EventArgs e)
        {
            try
            {
                if (!IsOpen) return;

                // Bytes are read one at a time, and a phase step happens only when the count
                // equals _receiveSize. A packet may therefore span several notifications, and one
                // notification may complete several packets.
                while (_serialPort.BytesToRead > 0)
                {
                    // データを受信
                    _receiveData.Add((byte)_serialPort.ReadByte());

                    if (_receiveData.Count == _receiveSize)
                    {
                        switch (_receivePhase)
                        {
                            case RECEIVE_PHASE.WAIT_HCI_PACKET_TYPE:
                                // Byte 0 chooses the header length: 4 for a command, 3 for an
                                // event.
                                switch ((HCI_PACKET_TYPE)_receiveData[0])
                                {
                                    case HCI_PACKET_TYPE.COMMAND:
                                        _receiveSize = PC_HEADER_LENGTH;
                                        _receivePhase = RECEIVE_PHASE.WAIT_PARAM_LENGTH;
                                        break;
                                    case HCI_PACKET_TYPE.EVENT:
                                        _receiveSize = HEADSET_HEADER_LENGTH;
                                        _receivePhase = RECEIVE_PHASE.WAIT_PARAM_LENGTH;
                                        break;
                                    default:
                                        // HCIのパケット形式が不正です
                                        ErrorNotify(RESULT.INVALID_HCI_FORMAT_HEADER, true);
                                        // Discards the bad byte. _receiveSize stays 1 and the
                                        // phase is unchanged, so the next byte is tried as a
                                        // packet type.
                                        _receiveData.Clear();
                                        break;
                                }

                                break;
                            case RECEIVE_PHASE.WAIT_PARAM_LENGTH:
                                // _receiveSize - 1 indexes the header's last byte, the length.
                                // Example: a command header with length 8 gives 4 + 8 = 12, and an
                                // event header with length 9 gives 3 + 9 = 12.
                                _receiveSize += _receiveData[_receiveSize - 1];
                                _receivePhase = RECEIVE_PHASE.WAIT_LAST_DATA;
                                // A length of zero means the header alone is the whole packet.
                                if (_receiveData.Count == _receiveSize) goto case RECEIVE_PHASE.WAIT_LAST_DATA;
                                break;
                            case RECEIVE_PHASE.WAIT_LAST_DATA:
                                HidLogger.OutputLog(false, false, _receiveData.ToArray(), ErrorCodes.NoError);

                                switch ((HCI_PACKET_TYPE)_receiveData[0])
                                {
                                    case HCI_PACKET_TYPE.COMMAND:
                                        // Little-endian in bytes 1-2, the same way
                                        // HciCommandPacket reads it.
                                        var opCode = (ushort)((_receiveData[2] << 8) | _receiveData[1]);

                                        // All six OGF bits must be set (OGF 0x3F). Within that
                                        // group only opcode 0xFC00 (OCF 0) becomes a packet; other
                                        // OCFs are dropped without an error.
                                        if ((opCode & (0x3F << 10)) == (0x3F << 10))
                                        {
                                            // VENDOR_SPECIFIC_RET
                                            if (opCode == 0xFC00)
                                            {
                                                // 12 bytes is the smallest packet HciPacket accepts:
                                                // indexes 0-10 for the header and fixed fields, plus
                                                // the checksum.
                                                if (_receiveSize >= 12)
                                                {
                                                    OnHciDataReceived(new HciCommandPacket(_receiveData));
                                                }
                                                else
                                                {
                                                    // パケット長不正
                                                    ErrorNotify(RESULT.INVALID_OP_CODE_DATA, false);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // OGFエラー
                                            ErrorNotify(RESULT.INVALID_OP_CODE, false);
                                        }
                                        break;
                                    case HCI_PACKET_TYPE.EVENT:
                                        // Events with another event code, or shorter than 12
                                        // bytes, are dropped without calling ErrorNotify.
                                        if (_receiveData[1] == 0xFF && _receiveSize >= 12)
                                        {
                                            OnHciDataReceived(new HciEventPacket(_receiveData));
                                        }
                                        break;
                                    default:
                                        ErrorNotify(RESULT.INVALID_PACKET_TYPE, false);
                                        break;
                                }

                                // Resets for the next packet whether or not this one was accepted.
                                _receiveData.Clear();
                                _receiveSize = 1;
                                _receivePhase = RECEIVE_PHASE.WAIT_HCI_PACKET_TYPE;
                                break;
                        }
                    }

                    // A HciRetReceived subscriber may close the port, and rechecking here avoids
                    // reading through a null _serialPort.
                    if (!IsOpen) return;
                }
            }
            catch (Exception ex)
            {
                // Exceptions, including those thrown by event subscribers, are logged here and not
                // rethrown.
                CallBackMessageLog.OutputLogExcute(ex.Message);
            }
        }

        private void ErrorNotify(RESULT result, bool outputLog)
        {
            // Forwards to OnHciError, which by default writes the result to the message log.
            OnHciError(result);

        }

        /// <summary>
        /// HCI送信イベントハンドラメソッド
        /// </summary>
        /// <param name="packet">パケット</param>
        protected virtual void OnHciDataSend(HciPacketBase packet)
        {
            HciDataSend?.Invoke(this, new HciDataEventArgs(packet));
        }

        /// <summary>
        /// HCI受信イベントハンドラメソッド
        /// </summary>
        /// <param name="packet">パケット</param>
        protected virtual void OnHciDataReceived(HciPacketBase packet)
        {
            // For received packets, handlers run synchronously inside ReceiveData, before the
            // parser state is reset.
            HciRetReceived?.Invoke(this, new HciDataEventArgs(packet));
        }

        protected virtual void OnHciError(RESULT result)
        {
            CallBackMessageLog.OutputLogExcute($"OnHciError {result}");
        }

        /// <summary>
        /// キーIDを取得します
        /// </summary>
        /// <param name="sonyKeyIdHighByte">キーIDの上位バイト</param>
        /// <param name="protectionId">プロテクションID</param>
        /// <returns></returns>
        protected ushort GetSonyKeyId(byte sonyKeyIdHighByte, byte protectionId)
        {
            // The high byte is the argument as given, and the low byte is that argument XORed with
            // protectionId. Example: 0x12 and 0x34 give (0x12 << 8) | 0x26 = 0x1226.
            return (ushort)((sonyKeyIdHighByte << 8) | (sonyKeyIdHighByte ^ protectionId));
        }

        /// <summary>
        /// イベント情報管理クラス
        /// </summary>
        protected class HciEventInfo
        {
            /// <summary>
            /// The table pairs each event ID with ADDRESS.TX or ADDRESS.RX here.
            /// </summary>
            public ADDRESS HeadsetAddress;
            /// <summary>
            /// Flags combined with |, such as GET | RET | NTFY_ACTIVE in the table.
            /// </summary>
            public EVENT_TYPE SupportedEventType;
            /// <summary>
            /// Each entry starts with a counter of 0 for both SET and GET requests.
            /// ClearSendingNumber sets them back to 0.
            /// </summary>
            public Dictionary<EVENT_TYPE, ushort> SendingNumber = new Dictionary<EVENT_TYPE, ushort>()
            {
                {EVENT_TYPE.SET, 0},
                {EVENT_TYPE.GET, 0},
            };
            /// <summary>
            /// Holds the same object as the matching headsetParam field, so writes through Param
            /// are visible through headsetParam.
            /// </summary>
            public IHeadsetParam Param;
            // イヤホンとの接続に関係なく、常に送信
            public bool AlwaysNotify;

            public HciEventInfo(ADDRESS address, EVENT_TYPE eventType, IHeadsetParam param, bool alwaysNotify = false)
            {
                SupportedEventType = eventType;
                HeadsetAddress = address;
                Param = param;
                AlwaysNotify = alwaysNotify;
            }
        }
    }
}
