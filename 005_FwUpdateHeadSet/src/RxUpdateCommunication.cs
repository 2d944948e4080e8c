/*
 * Talks to the TX dongle over a serial port. SendReceiveOta and HciCommandSendReceive frame a
 * command and write it through Send. Receive then reads bytes until an event arrives that matches
 * the sent opcode or event ID, and drops every other event on the way. Commands for the RX travel
 * inside RX_SEND_USER_DATA, padded to 24 bytes, and the RX reply's data type must equal the
 * request's type plus 0x40. The public wrappers choose the timeout: 3 s for one exchange, and 60 s
 * both for the wrap-up reply and for polling the RX update status until it leaves the wrapping-up
 * state. OpenPort must succeed before any send, and CancelCheck, when set, is polled while
 * waiting.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Ports;
using System.Linq;

namespace FwUpdate_HeadSet
{
    /// <summary>
    /// TX(ドングル)とのシリアル通信。
    /// OTAコマンド : [01][OPコード下位][OPコード上位][長さ][パラメータ]
    /// OTAイベント : [04][0E][長さ][01][OPコード下位][OPコード上位][HCIステータス][パラメータ]
    /// HCIコマンド : [01][00][FC][長さ][キーID(2)][宛先|送信元][イベントID][イベント種別][取引ID(2)][パラメータ][チェックサム]
    /// HCIイベント : [04][FF][長さ][00][キーID(2)][宛先|送信元][イベントID][イベント種別][取引ID(2)][パラメータ][チェックサム]
    /// RX宛てはRX_SEND_USER_DATAの24バイトパラメータ [00][REQUEST_DATATYPE][データ] で送り、
    /// 応答パラメータ [REPLY_DATATYPE][ステータス][データ] のステータス以降を返す。
    /// </summary>
    public class RxUpdateCommunication : HciCommunication, IDisposable
    {
        private const int BAUD_RATE = 460800;
        /// <summary>
        /// Serial read timeout in ms. ReadByte throws TimeoutException after this long, so Receive
        /// gets control back at least this often to check cancel and its overall timeout.
        /// </summary>
        private const int READ_POLL_TIME = 100;
        private const int RESPONSE_TIMEOUT = 3000;
        /// <summary>
        /// Used both as the wait for the wrap-up command's reply and as the total time WrapUpWait
        /// keeps polling the update status.
        /// </summary>
        private const int WRAPUP_TIMEOUT = 60000;
        private const int WRAPUP_POLL_TIME = 500;
        private const int USER_DATA_SIZE = 24;
        /// <summary>
        /// An RX reply's data type is its request data type plus this value; for example, request
        /// type 0x05 must come back as 0x45.
        /// </summary>
        private const byte REPLY_DATATYPE_OFFSET = 0x40;
        private const byte OTA_EVENT_CODE = 0x0E;
        private const byte HCI_EVENT_CODE = 0xFF;
        private const ushort HCI_OPCODE = 0xFC00;
        private const ushort KEY_ID = 0xC396;
        private const byte UPDSTAT_WRAPPING_UP = 0x02;

        private SerialPort port;
        /// <summary>
        /// Incremented before each HCI command and sent low byte first; as a ushort it wraps from
        /// 0xFFFF to 0. Replies are not matched against it.
        /// </summary>
        private ushort transactionId;

        /// <summary>
        /// Polled on each pass of Receive unless the call passes NoCancelCheck; when it returns
        /// true, the wait ends with ErrorCodes.CANCELLED.
        /// </summary>
        public NoticeBase.CancelConfirm CancelCheck;

        public bool IsOpen
        {
            get { return port != null && port.IsOpen; }
        }

        /// <summary>
        /// TargetPortNameを開いた通信オブジェクトを返す。開けなければnull
        /// </summary>
        public static RxUpdateCommunication GetOpendRxComObj()
        {
            var obj = new RxUpdateCommunication();
            try
            {
                obj.OpenPort(TargetPortName);
            }
            catch (Exception ex)
            {
                CallBackMessageLog.Message(ex.Message);
            }
            // Open failures are logged and not rethrown, so IsOpen decides the result: the caller
            // gets either an open object or null.
            if (!obj.IsOpen)
            {
                obj.Dispose();
                return null;
            }
            return obj;
        }

        /// <summary>
        /// TXのポート候補。TargetPortNameが決まっていればそれのみ
        /// </summary>
        public List<string> CreatePortList()
        {
            if (!string.IsNullOrEmpty(TargetPortName))
            {
                return new List<string> { TargetPortName };
            }
            return SerialPort.GetPortNames().ToList();
        }

        /// <summary>
        /// ポートを開く。空の場合はTargetPortName
        /// </summary>
        public void OpenPort(string name)
        {
            ClosePort();
            // The old port is closed first, so calling this again replaces the port; an empty name
            // falls back to TargetPortName.
            port = new SerialPort(string.IsNullOrEmpty(name) ? TargetPortName : name, BAUD_RATE, Parity.None, 8, StopBits.One);
            port.Handshake = Handshake.None;
            port.ReadTimeout = READ_POLL_TIME;
            port.Open();
        }

        public void ClosePort()
        {
            if (port != null)
            {
                if (port.IsOpen)
                {
                    port.Close();
                }
                port.Dispose();
                port = null;
            }
        }

        public void Dispose()
        {
            ClosePort();
        }

        /// <summary>
        /// 受信済みパケットを捨てる
        /// </summary>
        public void ClearHciPacketQueue()
        {
            if (IsOpen)
            {
                port.DiscardInBuffer();
            }
        }

        /// <summary>
        /// OTAコマンドを1回送信して応答を受け取る
        /// </summary>
        /// <param name="op">OPコード</param>
        /// <param name="rcv">(out) TX宛て:応答パラメータ RX宛て:ステータス以降の応答データ</param>
        /// <param name="param">パラメータ</param>
        /// <param name="requestDatatype">RX_SEND_USER_DATAのデータタイプ</param>
        /// <param name="NoCancelCheck">trueでキャンセル確認をしない</param>
        /// <returns>0:成功 1:キャンセル それ以外:ErrorCodes</returns>
        public int RxCommandSendReceive1Shot(OP_CODE op, ref byte[] rcv, List<byte> param, REQUEST_DATATYPE requestDatatype, bool NoCancelCheck = false)
        {
            return SendReceiveOta(op, ref rcv, param, requestDatatype, NoCancelCheck, RESPONSE_TIMEOUT);
        }

        /// <summary>
        /// RX更新状態の取得 (RX_GET_UPDATE_STATUS)
        /// </summary>
        public int RxCommandSendReceive1ShotForUpdStat(ref byte[] rcv, List<byte> param = null, bool NoCancelCheck = false)
        {
            return RxCommandSendReceive1Shot(OP_CODE.RX_SEND_USER_DATA, ref rcv, param, REQUEST_DATATYPE.RX_GET_UPDATE_STATUS, NoCancelCheck);
        }

        /// <summary>
        /// 応答データを使わないコマンド (TX_RESETなど)
        /// </summary>
        public int RxCommandSendReceiveWrap(OP_CODE op, List<byte> param, REQUEST_DATATYPE requestDatatype)
        {
            byte[] rcv = Array.Empty<byte>();
            return RxCommandSendReceive1Shot(op, ref rcv, param, requestDatatype);
        }

        /// <summary>
        /// RX_WRAPUP_UPDATEを送り、RXの反映完了まで待つ
        /// </summary>
        public int RxCommandSendReceiveForWrapUp(OP_CODE op, ref byte[] rcv)
        {
            // The wrap-up reply can take much longer than other replies, hence WRAPUP_TIMEOUT. A
            // non-zero first status byte in the reply is returned as ERR_WRAPUP_UPDATE before any
            // polling.
            int ret = SendReceiveOta(op, ref rcv, null, REQUEST_DATATYPE.RX_WRAPUP_UPDATE, false, WRAPUP_TIMEOUT);
            if (ret != 0)
            {
                return ret;
            }
            if (rcv[0] != 0)
            {
                return (int)ErrorCodes.ERR_WRAPUP_UPDATE;
            }
            // WrapUpWait reuses rcv, so on success rcv holds the last update-status reply, not the
            // wrap-up reply.
            return WrapUpWait(ref rcv);
        }

        /// <summary>
        /// RX更新状態がWrapUp中(00/02)でなくなるまで待つ
        /// </summary>
        public int WrapUpWait(ref byte[] rcv)
        {
            var sw = Stopwatch.StartNew();
            while (true)
            {
                int ret = RxCommandSendReceive1ShotForUpdStat(ref rcv);
                if (ret != 0)
                {
                    return ret;
                }
                // A reply whose first byte is 0x00 and second is 0x02 means the RX is still
                // wrapping up. Any other pair ends the wait with 0, including a non-zero status,
                // and the caller is left to inspect rcv.
                if (!(rcv[0] == 0x00 && rcv[1] == UPDSTAT_WRAPPING_UP))
                {
                    return 0;
                }
                // The limit is checked only after a still-wrapping reply, and each poll can itself
                // take up to RESPONSE_TIMEOUT. The total wait can therefore pass 60 s by one poll
                // plus one sleep.
                if (sw.ElapsedMilliseconds >= WRAPUP_TIMEOUT)
                {
                    return (int)ErrorCodes.ERR_WRAPUP_UPDATE;
                }
                System.Threading.Thread.Sleep(WRAPUP_POLL_TIME);
            }
        }

        /// <summary>
        /// TX宛てHCIコマンドを送り、RETイベントのパラメータを受け取る
        /// </summary>
        public int HciCommandSendReceive(EVENT_TYPE eventType, EVENT_ID eventId, ref byte[] rcv)
        {
            // The length byte 8 counts every byte after it: key ID (2), address, event ID, event
            // type, transaction ID (2) and the checksum. The address byte puts TX in the high
            // nibble and PC in the low nibble.
            transactionId++;
            var packet = new List<byte>
            {
                (byte)HCI_PACKET_TYPE.COMMAND, (byte)(HCI_OPCODE & 0xFF), (byte)(HCI_OPCODE >> 8), 8,
                (byte)(KEY_ID & 0xFF), (byte)(KEY_ID >> 8), (byte)(((byte)ADDRESS.TX << 4) | (byte)ADDRESS.PC),
                (byte)eventId, (byte)eventType, (byte)(transactionId & 0xFF), (byte)(transactionId >> 8),
            };
            // The checksum is the low byte of the sum from the key ID at index 4 up to the byte
            // before it; for example, bytes summing to 0x1A3 give 0xA3.
            packet.Add(CheckSum(packet, 4, packet.Count));
            int ret = Send(packet, (int)ErrorCodes.ERR_HCI_CMD_SEND);
            if (ret != 0)
            {
                return ret;
            }
            byte[] evt = null;
            // Only a RET-type event carrying the same event ID is accepted. Reading e[1] before
            // checking Length works because Receive only hands over packets of at least 3 bytes.
            ret = Receive(e => e[1] == HCI_EVENT_CODE && e.Length >= 12 && e[7] == (byte)eventId && e[8] == (byte)EVENT_TYPE.RET,
                          RESPONSE_TIMEOUT, false, ref evt);
            if (ret != 0)
            {
                // A receive timeout is renamed to the HCI timeout code, so callers can tell an HCI
                // exchange from an OTA one.
                return ret == (int)ErrorCodes.ERR_OTA_EVT_RECIVE_TIMEOUT ? (int)ErrorCodes.ERR_HCI_EVT_RECIVE_TIMEOUT : ret;
            }
            // The event checksum runs from index 3 (the 00 after the length) to the byte before
            // the checksum, one index earlier than the command's range.
            if (evt[evt.Length - 1] != CheckSum(evt, 3, evt.Length - 1))
            {
                return (int)ErrorCodes.ERR_CHECK_SUM;
            }
            // Parameters start at index 11, after the transaction ID, and the trailing checksum is
            // dropped; a 12-byte event gives an empty array.
            rcv = evt[11..(evt.Length - 1)];
            return 0;
        }

        private int SendReceiveOta(OP_CODE op, ref byte[] rcv, List<byte> param, REQUEST_DATATYPE requestDatatype, bool NoCancelCheck, int timeout)
        {
            var data = new List<byte>();
            if (op == OP_CODE.RX_SEND_USER_DATA)
            {
                // RX data is laid out as [00][request type][param], then zero-padded up to 24
                // bytes. A param longer than 22 bytes gets no padding and is sent whole.
                data.Add(0);
                data.Add((byte)requestDatatype);
                data.AddRange(param ?? new List<byte>());
                data.AddRange(new byte[Math.Max(0, USER_DATA_SIZE - data.Count)]);
            }
            else if (param != null)
            {
                data.AddRange(param);
            }
            var packet = new List<byte> { (byte)OTA_PACKET_TYPE.COMMAND, (byte)((ushort)op & 0xFF), (byte)((ushort)op >> 8), (byte)data.Count };
            packet.AddRange(data);
            int ret = Send(packet, (int)ErrorCodes.ERR_OTA_CMD_SEND);
            if (ret != 0)
            {
                return ret;
            }
            byte[] evt = null;
            // Accepts an OTA command-complete event that echoes the same opcode, low byte at index
            // 4 and high byte at index 5.
            ret = Receive(e => e[1] == OTA_EVENT_CODE && e.Length >= 7 && e[4] == (byte)((ushort)op & 0xFF) && e[5] == (byte)((ushort)op >> 8),
                          timeout, NoCancelCheck, ref evt);
            if (ret != 0)
            {
                return ret;
            }
            // Index 6 is the HCI status, and everything from index 7 onward is the event's
            // parameter.
            byte status = evt[6];
            byte[] evtParam = evt[7..];
            // A command bound for the TX fails on any non-zero HCI status; otherwise it returns
            // the whole parameter.
            if (op != OP_CODE.RX_SEND_USER_DATA)
            {
                if (status != 0)
                {
                    return (int)ErrorCodes.ERR_TX_HCI_STATUS;
                }
                rcv = evtParam;
                return 0;
            }
            // A packet of the chunk transfer has no reply from the RX. Its HCI status (0x06: queue full)
            // goes back to the caller as the status byte.
            if (evtParam.Length == 0)
            {
                // For request types other than chunk send, an event with no reply data but a
                // non-zero status is an error. A zero status still yields a one-byte rcv holding
                // 0.
                if (status != 0 && requestDatatype != REQUEST_DATATYPE.RX_TRANSFER_CHUNK_SEND)
                {
                    return (int)ErrorCodes.ERR_RX_HCI_STATUS;
                }
                rcv = new byte[] { status };
                return 0;
            }
            if (evtParam[0] != (byte)(requestDatatype + REPLY_DATATYPE_OFFSET))
            {
                return (int)ErrorCodes.ERR_EVT_DATATYPE_COMBINATION;
            }
            // The data type byte is dropped, so rcv[0] is the RX status and later bytes are its
            // data, which WrapUpWait reads as rcv[1].
            rcv = evtParam[1..];
            return 0;
        }

        private int Send(List<byte> packet, int errCode)
        {
            try
            {
                // Write failures are logged and turned into the caller's errCode, so OTA and HCI
                // sends report different codes.
                port.Write(packet.ToArray(), 0, packet.Count);
            }
            catch (Exception ex)
            {
                CallBackMessageLog.Message(ex.Message);
                return errCode;
            }
            return 0;
        }

        /// <summary>
        /// 条件に合うイベントを受信するまで待つ。合わないイベントは捨てる
        /// </summary>
        private int Receive(Func<byte[], bool> match, int timeout, bool NoCancelCheck, ref byte[] evt)
        {
            var sw = Stopwatch.StartNew();
            var buf = new List<byte>();
            // Framing works like this: bytes are skipped until an event-type byte starts a packet,
            // the third byte gives how many bytes follow, and a complete packet that does not
            // match is dropped before the search restarts.
            int need = 3;
            try
            {
                while (true)
                {
                    if (!NoCancelCheck && CancelCheck != null && CancelCheck())
                    {
                        return (int)ErrorCodes.CANCELLED;
                    }
                    // Cancel and timeout are checked before every read, so both are noticed within
                    // about one 100 ms read period even when no data arrives.
                    if (sw.ElapsedMilliseconds >= timeout)
                    {
                        return (int)ErrorCodes.ERR_OTA_EVT_RECIVE_TIMEOUT;
                    }
                    int b;
                    try
                    {
                        b = port.ReadByte();
                    }
                    catch (TimeoutException)
                    {
                        continue;
                    }
                    if (buf.Count == 0 && b != (byte)HCI_PACKET_TYPE.EVENT)
                    {
                        continue;
                    }
                    buf.Add((byte)b);
                    // Total length is 3 plus the length byte; for example, a length byte of 0x0A
                    // makes a 13-byte packet.
                    if (buf.Count == 3)
                    {
                        need = 3 + buf[2];
                    }
                    if (buf.Count == need)
                    {
                        byte[] packet = buf.ToArray();
                        buf.Clear();
                        need = 3;
                        if (match(packet))
                        {
                            evt = packet;
                            return 0;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CallBackMessageLog.Message(ex.Message);
                return (int)ErrorCodes.ERR_OTA_EVT_RECIVE;
            }
        }

        /// <summary>
        /// Sums packet[start] through packet[end-1] and keeps the low 8 bits; start equal to end
        /// gives 0.
        /// </summary>
        private static byte CheckSum(IList<byte> packet, int start, int end)
        {
            int sum = 0;
            for (int i = start; i < end; i++)
            {
                sum += packet[i];
            }
            return (byte)(sum & 0xFF);
        }
    }
}
