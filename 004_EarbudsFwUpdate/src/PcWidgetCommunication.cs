/*
 * Runs the HCI command and event exchange with the headset over the base class's port. Outgoing
 * parameters are split into packets of 50 bytes that share one transaction ID. Incoming event
 * packets are held in recievePackets until a packet shorter than 50 bytes closes the transaction;
 * the packets are then checked, their parameters joined, the stored value in eventTable is
 * updated, and the base class is notified.
 */
using FwUpdateSharedLib;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EarbudsFwUpdate
{
    /// <summary>
    /// PC WidgetのHCI通信
    /// </summary>
    class PcWidgetCommunication : HciCommunication
    {
        /// <summary>
        /// データ種別
        /// </summary>
        private enum DATA_TYPE : byte
        {
            GET_BOOTMODE_REQUEST = 0x80,
            GET_BOOTMODE_REPLY = 0xC0,
        }

        /// <summary>
        /// 無視するイベントID
        /// </summary>
        private enum IGNORE_EVENT_ID : byte
        {
            /// <summary>
            /// Any event ID from 0xE0 to 0xEF is reported as IGNORE_EVENT_ID by the packet check
            /// and is dropped without raising an error.
            /// </summary>
            E0 = 0xE0,
            E1 = 0xE1,
            E2 = 0xE2,
            E3 = 0xE3,
            E4 = 0xE4,
            E5 = 0xE5,
            E6 = 0xE6,
            E7 = 0xE7,
            E8 = 0xE8,
            E9 = 0xE9,
            EA = 0xEA,
            EB = 0xEB,
            EC = 0xEC,
            ED = 0xED,
            EE = 0xEE,
            EF = 0xEF
        }

        /// <summary>
        /// 送信リトライ回数
        /// </summary>
        private const int SEND_RETRY_NUM_MAX = 60;

        /// <summary>
        /// タイマー間隔時間
        /// </summary>
        private const int TIMER_INTERVAL_MSEC = 500;

        /// <summary>
        /// 接続状況（切断）
        /// </summary>
        public const byte CONNECTION_STATUS_DISCONNECT = 0;

        /// <summary>
        /// 接続状況（接続）
        /// </summary>
        public const byte CONNECTION_STATUS_CONNECT = 1;

        /// <summary>
        /// ModelIDを取得する
        /// </summary>
        public MODEL_ID ModelID
        {
            // The model ID decides the parameter layout used by GetParam and SetParam.
            get => (MODEL_ID)headsetParam.modelInfo.modelID;
        }

        /// <summary>
        /// 受信したパケット一時保存領域
        /// </summary>
        private List<HciEventPacket> recievePackets = new List<HciEventPacket>();

        /// <summary>
        /// 選択してコマンド送信を行う
        /// </summary>
        /// <param name="eventType">EventType</param>
        /// <param name="eventId">EventID</param>
        /// <returns>実行結果</returns>
        public RESULT SendSelecttedCommand(EVENT_TYPE eventType, EVENT_ID eventId)
        {
            // 送信するイベント情報を取得
            HciEventInfo eventInfo;
            // An event ID missing from eventTable is rejected before anything is sent.
            if (!eventTable.TryGetValue(eventId, out eventInfo))
            {
                return RESULT.INVALID_EVENT_ID;
            }

            // イベント種別が未対応の場合エラー
            if (!eventInfo.SupportedEventType.HasFlag(eventType))
            {
                // SupportedEventType is a set of flags; a type that is not among them is rejected.
                return RESULT.INVALID_EVENT_TYPE;
            }

            // TransactionIDを更新
            eventInfo.SendingNumber[eventType]++;

            // パラメータを分割処理するために作成
            var payloadData = new byte[] { };
            // Only SET sends parameters; any other type sends one packet with an empty parameter.
            if (eventType == EVENT_TYPE.SET)
            {
                payloadData = eventInfo.Param.GetParam(ModelID);
            }
            var remainderLength = payloadData.Length;
            // Offset of the next chunk within payloadData.
            var index = 0;

            // イベント送信
            RESULT result;
            HciCommandPacket commandPacket;
            // Sends chunks of up to 50 bytes and goes on while the last chunk was full. For
            // example, 120 bytes go out as 50, 50 and 20, while 100 bytes go out as 50, 50 and
            // then an empty packet, which marks the end for the receiver. The loop stops at the
            // first failed send.
            do
            {
                // コマンド作成
                commandPacket = new HciCommandPacket()
                {
                    SrcID = ADDRESS.PC, // Pcアドレス固定
                    DstID = eventInfo.HeadsetAddress,
                    EventID = eventId,
                    EventType = eventType,
                    TransactionID = eventInfo.SendingNumber[eventType],
                    Param = payloadData.Skip(index).Take(50).ToArray(),
                };
                // The length is 8 header bytes plus the chunk, so a full chunk gives 58, which
                // fits in a byte.
                commandPacket.ParamLength = (byte)(sizeof(byte) * 8 + commandPacket.Param.Length);
                // The checksum is computed last, after every field including ParamLength has been
                // set.
                commandPacket.CheckSum = commandPacket.GetCheckSum();

                // コマンド送信
                result = SendCommand(commandPacket);

                remainderLength -= commandPacket.Param.Length;
                index += commandPacket.Param.Length;
            } while (result == RESULT.OK && commandPacket.Param.Length == 50);
            return result;
        }

        /// <summary>
        /// コマンド送信を行う
        /// </summary>
        /// <param name="packet">パケット情報</param>
        /// <returns>実行結果</returns>
        private RESULT SendCommand(HciPacketBase packet)
        {
            var data = packet.ToArray();

            try
            {
                // Any exception from the write is reported as a send timeout, carrying the
                // exception message.
                _serialPort.Write(data, 0, data.Length);
            }
            catch (Exception e)
            {
                HidLogger.OutputLog(false, true, data, ErrorCodes.UartSendTimeoutError, e.Message);
                return RESULT.TIMEOUT_ERROR;
            }
            // Logged and announced only after the write has succeeded.
            HidLogger.OutputLog(false, true, data, ErrorCodes.NoError);
            OnHciDataSend(packet);
            return RESULT.OK;
        }

        /// <summary>
        /// HCIエラー発生処理
        /// </summary>
        /// <param name="result">採集結果</param>
        protected override void OnHciError(RESULT result)
        {
            // Only forwards to the base handling.
            base.OnHciError(result);
        }

        /// <summary>
        /// HCIデータ受信処理
        /// </summary>
        /// <param name="packet">パケット情報</param>
        protected override void OnHciDataReceived(HciPacketBase packet)
        {
            // パケット情報がイベントか？
            var eventPacket = packet as HciEventPacket;
            // A packet that is not an event packet is reported as INVALID_HCI_FORMAT_HEADER.
            if (eventPacket != null)
            {
                // 受信パケットに保存
                recievePackets.Add(eventPacket);

                // パラメータ長が50の場合は、保存して次のパケット受信を待つ
                if (eventPacket.Param.Length == 50)
                {
                    // A full 50-byte parameter means more chunks of the same transaction follow,
                    // matching how SendSelecttedCommand splits its data.
                    return;
                }

                // Holds the last failing result among the packets of this transaction.
                var lastResult = RESULT.OK;
                var param = new List<byte>();
                // ToList takes a copy so that Remove inside the loop is safe. The current packet
                // is included because it was added above, and packets of other transactions are
                // kept. For chunks of 50, 50 and 8 bytes, param ends up 108 bytes long.
                foreach (var r in recievePackets.Where(r => r.IsSameTransactionPacket(eventPacket)).ToList())
                {
                    // 送信したコマンドの受信レスポンスチェック
                    var result = AnalyzeHeadsetHciCommandData(r);
                    if (result != RESULT.OK)
                    {
                        lastResult = result;
                        // IGNORE_EVENT_ID is dropped silently, while any other failure raises
                        // OnHciError; in both cases the packets are removed.
                        if (lastResult != RESULT.IGNORE_EVENT_ID)
                        {
                            OnHciError(lastResult);
                        }
                    }

                    // パラメータを蓄積
                    param.AddRange(r.Param);
                    // 一つTransactionIDの処理が終了したのでコレクションから削除
                    recievePackets.Remove(r);
                }

                // The joined parameter is passed on only when every packet of the transaction
                // passed the check.
                if (lastResult == RESULT.OK)
                {
                    OnHciEventRecieved(eventPacket, param);
                }
            }
            else
            {
                // エラー発生
                OnHciError(RESULT.INVALID_HCI_FORMAT_HEADER);
            }
        }

        /// <summary>
        /// HCIイベント受信時
        /// </summary>
        protected void OnHciEventRecieved(HciEventPacket eventPacket, List<byte> recvParam)
        {
            // 受診したパケットを保存しているテーブルと比較
            HciEventInfo eventInfo = eventTable[eventPacket.EventID];
            // Nothing happens unless the event always notifies or the received parameter differs
            // from the stored one.
            if (eventInfo.AlwaysNotify || !recvParam.SequenceEqual(eventInfo.Param.GetParam(ModelID)))
            {
                // 更新されたパラメータがNOTIFYの場合は、TransactionIDの比較を行う
                var sendDataFlg = eventInfo.AlwaysNotify ||
                                  eventPacket.EventType != EVENT_TYPE.NTFY ||
                                  eventPacket.TransactionID == eventInfo.SendingNumber[EVENT_TYPE.SET];

                try
                {
                    // 受診したパケットを保存しているテーブルを更新
                    if (sendDataFlg)
                    {
                        // A parameter that does not fit the stored layout can throw
                        // IndexOutOfRangeException. It is logged here, and the notification below
                        // still goes out.
                        eventTable[eventPacket.EventID].Param.SetParam(recvParam.ToArray(), ModelID);
                    }
                }
                catch (IndexOutOfRangeException indexException)
                {
                    CallBackMessageLog.OutputLogExcute(indexException.Message);
                }

                // データ種別で送信判定
                if (sendDataFlg)
                {
                    // イベント情報を通知
                    base.OnHciDataReceived(eventPacket);
                }
            }
        }

        /// <summary>
        /// パケット情報を解析する。
        /// </summary>
        /// <param name="packet">パケット情報</param>
        /// <returns>処理結果</returns>
        private RESULT AnalyzeHeadsetHciCommandData(HciEventPacket packet)
        {
            // HCIイベントヘッダー
            if (packet.EventCode != 0xFF)
            {
                // HCIパケットフォーマットエラー
                return RESULT.INVALID_HCI_FORMAT_HEADER;
            }

            // チェックサム不一致
            if (packet.CheckSum != packet.GetCheckSum())
            {
                // The checksum is recomputed from the received fields and compared with the one
                // carried in the packet.
                return RESULT.CHECK_SUM_ERROR;
            }

            // 無処理のイベント
            if (Enum.IsDefined(typeof(IGNORE_EVENT_ID), Enum.ToObject(typeof(IGNORE_EVENT_ID), packet.EventID)) ||
                !Enum.IsDefined(typeof(EVENT_ID), packet.EventID))
            {
                // Enum.ToObject turns the ID into an IGNORE_EVENT_ID value so that IsDefined tests
                // the 0xE0 to 0xEF range; IDs that are not in EVENT_ID are ignored as well.
                return RESULT.IGNORE_EVENT_ID;
            }

            // データ情報を保存しているテーブルにイベントIDのキーがあるか？
            HciEventInfo eventInfo;
            if (!eventTable.TryGetValue(packet.EventID, out eventInfo))
            {
                // 無効なイベントID
                return RESULT.INVALID_EVENT_ID;
            }

            // イベントタイプが未対応の場合エラー
            if (!eventInfo.SupportedEventType.HasFlag(packet.EventType))
            {
                // The type must be among the flags that this event supports.
                return RESULT.INVALID_EVENT_TYPE;
            }

            // EventType無効
            if (!Enum.IsDefined(typeof(EVENT_TYPE), packet.EventType))
            {
                // This rejects values that pass the flag test but are not single defined
                // EVENT_TYPE members.
                return RESULT.INVALID_EVENT_TYPE;
            }

            // Src_IDのアドレス
            if (packet.SrcID != eventInfo.HeadsetAddress)
            {
                // Src_IDアドレスエラー
                return RESULT.INVALID_SRC_ID;
            }

            // Dst_IDのアドレス
            if (packet.DstID != ADDRESS.PC)
            {
                // 無効なDst_IDアドレス
                return RESULT.INVALID_DST_ID;
            }

            // OK only after the header, checksum, ID, type, source and destination checks have all
            // passed.
            return RESULT.OK;
        }
    }
}
