/*
 * Exchanges HCI packets with a headset. Outgoing commands are split into 50-byte chunks, incoming
 * chunks are joined by transaction, checked and stored in headsetParam. An enumeration state
 * machine requests the settings one event at a time. Each step goes through
 * SendEnumerationCommand, which records the pending event or OTA op code and calls
 * OnRecieveTimeout to send it, so a first send and a retry take the same path. A matching reply
 * flows from OnHciDataReceived to OnHciEventRecieved and then to ExecuteEnumeration, which picks
 * the next step or calls EndEnumeration.
 */
using PCWidget.Communication;
using PCWidget.Model;
using PCWidget.View;
using PCWidget.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// PCWidget用のHid通信を行う
    /// </summary>
    class PcWidgetCommunication : HciCommunication
    {
        /// <summary>
        /// 接続状態が接続中
        /// </summary>
        public const byte CONNECTION_STATUS_CONNECT = (byte)1;

        //Event Type Data Type
        private enum IGNORE_EVENT_ID : byte
        {
            /// <summary>
            /// Each byte from 0xE0 through 0xEF is a member, so the Enum.IsDefined test in
            /// AnalyzeHeadsetHciCommandData matches that whole range and no other EventID.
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

        // Data Type
        private enum DATA_TYPE : byte
        {
            /// <summary>
            /// GET_BOOTMODE_REQUEST is written into Param[1] of the RX_SEND_USER_DATA packet. The
            /// reply check in the OTA ExecuteEnumeration compares Param[0] with the literal 0xc0,
            /// which is the GET_BOOTMODE_REPLY value.
            /// </summary>
            GET_BOOTMODE_REQUEST = 0x80,
            GET_BOOTMODE_REPLY = 0xC0
        }

        /// <summary>
        /// 定時要求コマンドを送信する必要があるかどうか
        /// </summary>
        public bool IsNeedSendInterval => (byte)ModelID < 0x05;

        /// <summary>
        /// モデルID
        /// </summary>
        public MODEL_ID ModelID => (MODEL_ID)headsetParam.part1.modelInfo.modelID;

        /// <summary>
        /// モニタ列挙中かどうか
        /// </summary>
        private bool checkConnectionDestinationMode = false;

        /// <summary>
        /// モデルIDを取得する。
        /// HDX-2957の場合は、2GHZ_CONNECT_STATUSで判断する。
        /// </summary>
        /// <param name="eventPacket"></param>
        /// <returns></returns>
        private MODEL_ID GetModelID(HciEventPacket eventPacket)
        {
            // A connect-status packet decides the model by its own payload length, because ModelID
            // may not be filled in yet. For example, a 1-byte Param gives HDX_2959, and a Param of
            // 2 or more bytes gives GTW.
            if(eventPacket.EventID == EVENT_ID._2GHZ_CONNECT_STATUS)
            {
                if(eventPacket.Param.Length < 0x02)
                {
                    //HDX-2959
                    return MODEL_ID.HDX_2959;
                }
                else
                {
                    return MODEL_ID.GTW;
                }
            }
            else
            {
                // For every other event, the model already stored in headsetParam.part1.modelInfo
                // is used.
                return ModelID;
            }
        }

        /// <summary>
        /// 列挙中かどうか
        /// </summary>
        private bool isEnumeration = false;
        /// <summary>
        /// 列挙時に送信するイベントの情報
        /// nullなら送信のみ、nullでなければ開始のSENDを送る
        /// </summary>
        private EVENT_ID? enumerationEventId = null;
        /// <summary>
        /// OTA用のOpCode
        /// </summary>
        private OP_CODE? enumerationOpCode = null;
        /// <summary>
        /// すべての列挙命令の送信終了フラフ。
        /// trueでEVENT_ID.MODEL_INFO
        /// falseでEVENT_ID.BATTERY_INFO
        /// </summary>
        private bool IsAllEnumerationCommand = true;

        /// <summary>
        /// Snapshot of the 2 GHz connect status, taken when a reconnect pass starts. EndEnumeration
        /// compares it with the current status to see whether the connection changed while
        /// enumeration was running.
        /// </summary>
        private byte[] previousConnectStatus;

        /// <summary>
        /// Holds event chunks that have not been joined yet. A full 50-byte chunk stays here until
        /// a shorter chunk of the same transaction arrives.
        /// </summary>
        private List<HciEventPacket> recievePackets = new List<HciEventPacket>();

        public PcWidgetCommunication()
        {
        }

        /// <summary>
        /// Clears the enumeration flags and stops the retry timer before the base class closes the
        /// port, so no retry send follows the close.
        /// </summary>
        public override void ClosePort()
        {
            StopEnumeration();
            base.ClosePort();
        }
        /// <summary>
        /// 送信
        /// </summary>
        /// <param name="eventType">イベントタイプ</param>
        /// <param name="eventId">イベントID</param>
        /// <returns></returns>
        public RESULT SendSelecttedCommand(EVENT_TYPE eventType, EVENT_ID eventId)
        {
            // Rejects IDs missing from eventTable before touching SendingNumber, so an unknown ID
            // changes no counter.
            if (!eventTable.TryGetValue(eventId, out HciEventInfo hciEvent))
            {
                return RESULT.INVALID_EVENT_ID;
            }

            // SupportedEventType is treated as a flag set. For example, an event that supports
            // only GET returns INVALID_EVENT_TYPE for a SET request.
            if(!((Enum)(hciEvent.SupportedEventType)).HasFlag((Enum)eventType))
            {
                return RESULT.INVALID_EVENT_TYPE;
            }

            // The counter is raised once per call, not once per chunk, so every chunk of one
            // payload carries the same TransactionID. OnHciEventRecieved later compares NTFY
            // packets against SendingNumber[SET].
            hciEvent.SendingNumber[eventType]++;
            byte[] data = new byte[0];
            // For assignable settings, sendMode is true only while the payload is built. The saved
            // copy is then removed after the bytes are taken.
            if (eventType == EVENT_TYPE.SET && eventId == EVENT_ID.ASSIGNABLE_SETTINGS_PARAM)
            {
                headsetParam.assignableSettingsParam.sendMode = true;
                data = hciEvent.Param.GetParam(ModelID);
                headsetParam.assignableSettingsParam.sendMode = false;
                headsetParam.assignableSettingsParam.RemoveSavedParam();
            }
            else if (eventType == EVENT_TYPE.SET ||
                (eventType == EVENT_TYPE.GET && eventId == EVENT_ID.IMPRESS_INFO))
            {
                // Only SET commands and the IMPRESS_INFO GET carry a payload. Other GETs leave
                // data empty and send a single packet with no Param.
                data = hciEvent.Param.GetParam(ModelID);
            }
            
            int totalCount = data.Length;
            int skipCount = 0;
            RESULT result;
            HciCommandPacket packet;
            do
            {
                packet = new HciCommandPacket();
                packet.SrcID = ADDRESS.PC;
                packet.DstID = hciEvent.HeadsetAddress;
                packet.EventID = eventId;
                packet.EventType = eventType;
                packet.TransactionID = hciEvent.SendingNumber[eventType];
                // Chunks hold at most 50 bytes. A 120-byte payload goes out as 50, 50 and 20
                // bytes. The loop stops after the first chunk shorter than 50, so a payload of
                // exactly 100 bytes ends with a third, empty chunk.
                packet.Param = data.Skip(skipCount).Take(50).ToArray();
                // The length field is the chunk size plus 8. A full chunk gives 58, and an empty
                // one gives 8.
                packet.ParamLength = (byte)(8 + packet.Param.Length);
                // The checksum is computed last, after every other field is set, so it covers the
                // final header and Param.
                packet.CheckSum = packet.GetCheckSum();
                result = SendCommand(packet);
                totalCount -= packet.Param.Length;
                skipCount += packet.Param.Length;
            }while(result == RESULT.OK && packet.Param.Length == 50);
            return result;
        }

        /// <summary>
        /// Only RX_SEND_USER_DATA gets a body: 24 zero bytes with the request type at index 1. Any
        /// other op code is sent with no Param set.
        /// </summary>
        private RESULT SendOtaCommand(OP_CODE opCode)
        {
            OtaCommandPacket packet = new OtaCommandPacket();
            packet.OpCode = opCode;
            if(opCode == OP_CODE.RX_SEND_USER_DATA)
            {
                packet.ParamLength = 24;
                packet.Param = new byte[24];
                packet.Param[1] = (byte)DATA_TYPE.GET_BOOTMODE_REQUEST;
            }

            return SendCommand(packet);
        }

        /// <summary>
        /// コマンドパケットを送信する
        /// </summary>
        /// <param name="packet"></param>
        private RESULT SendCommand(HciPacketBase packet)
        {
            // Every packet, HCI or OTA, goes through Write with a second argument of 0.
            return Write(packet, 0);
        }

        /// <summary>
        /// 列挙を開始する
        /// </summary>
        public void StartEnumeration()
        {
            // Resets the per-event transaction counters and starts the full chain at FW_VERSION.
            // Replies advance the chain only while isEnumeration is true, because
            // IsExcuteEnumeration checks it.
            ClearSendingNumber();
            SendEnumerationCommand(EVENT_ID.FW_VERSION);
        }

        public void StartEnumerationSecond()
        {
            // The connect status is captured before any request is sent, so EndEnumeration can
            // spot a change that arrives during this pass.
            previousConnectStatus = headsetParam._2GHzConnectStatus.GetParamAll();
            isEnumeration = true;
            // A full pass starts at MODEL_INFO. A reconnect pass, once IsAllEnumerationCommand has
            // been cleared by EndEnumeration, starts at BATTERY_INFO.
            EVENT_ID nextEvent = IsAllEnumerationCommand ? EVENT_ID.MODEL_INFO : EVENT_ID.BATTERY_INFO;
            SendEnumerationCommand(nextEvent);
        }

        /// <summary>
        /// イベントの列挙用送受信処理
        /// </summary>
        /// <param name="eventId"></param>
        private void SendEnumerationCommand(EVENT_ID eventId)
        {
            // Only one of the event ID and the op code is pending at a time. OnRecieveTimeout and
            // IsExcuteEnumeration read whichever one is set.
            this.enumerationEventId = eventId;
            this.enumerationOpCode = null;
            // The retry count is reset so the new step gets the full 60 sends. OnRecieveTimeout is
            // then called directly, which performs the first send.
            SendRetryNum = 0;
            OnRecieveTimeout(null, null);
        }
        /// <summary>
        /// OTA確認のための送受信処理
        /// </summary>
        /// <param name="opCode"></param>
        private void SendEnumerationCommand(OP_CODE opCode)
        {
            // This clears the pending event ID, so IsExcuteEnumeration stops matching HCI replies
            // while the OTA step waits for its OtaEventPacket.
            this.enumerationEventId = null;
            this.enumerationOpCode = opCode;
            SendRetryNum = 0;
            OnRecieveTimeout(null, null);
        }

        protected override void OnRecieveTimeout(object sender, EventArgs e)
        {
            // This method is called both by the timer and directly for the first send. In both
            // cases the timer is stopped first and restarted only after a successful send.
            base.OnRecieveTimeout(sender, e);

            StopTimer();

            // SendRetryNum counts sends already made for this step. A step therefore gets at most
            // 60 sends before ENUMERATION_ERROR is raised.
            if (SendRetryNum < 60)
            {
                // UI Threadだったら、別スレッドに処理を移行する
                if (Application.Current.Dispatcher.CheckAccess())
                {
                    // When this runs on the WPF UI thread, the work moves to a pool thread and
                    // this call returns. The re-dispatched call sees the same SendRetryNum, so it
                    // performs the same attempt.
                    _ = Task.Run(() => OnRecieveTimeout(null, null));
                    return;
                }

                // The send and the retry bookkeeping run inside EnumerationCritical, which is the
                // same wrapper StopEnumeration and the timer restart use.
                EnumerationCritical(() => {
                    RESULT result;
                    if (enumerationEventId != null)
                    {
                        //列挙時DETECTORはTIMEOUT時はNOTIFYを送信する
                        if(enumerationEventId.Value == EVENT_ID.WEARING_STATUS_DETECTOR_STATUS)
                        {
                            //リトライ時は処理を抜ける
                            if (0 < SendRetryNum)
                            {
                                // A timeout on the detector step is treated as an answer. A local
                                // NTFY packet with no Param is passed to ExecuteEnumeration, so
                                // the chain moves on to WEARING_STATUS_DETECTOR_CAPABILITY without
                                // a real reply.
                                HciEventPacket ntfyPacket = new HciEventPacket();
                                ntfyPacket.EventID = enumerationEventId.Value;
                                ntfyPacket.EventType = EVENT_TYPE.NTFY;
                                ExecuteEnumeration(ntfyPacket);
                                return;
                            }
                            // The first attempt for the detector step is a SET carrying the stored
                            // detector parameters. Every other enumeration step sends a GET.
                            result = SendSelecttedCommand(EVENT_TYPE.SET, enumerationEventId.Value);
                        }
                        else
                        {
                            result = SendSelecttedCommand(EVENT_TYPE.GET, enumerationEventId.Value);
                        }
                    }
                    else if (enumerationOpCode != null)
                    {
                        result = SendOtaCommand(enumerationOpCode.Value);
                    }
                    else
                    {
                        // This branch is reached only if neither an event nor an op code is
                        // pending. It then takes the error path below.
                        result = RESULT.ENUMERATION_ERROR;
                    }

                    if (result == RESULT.OK)
                    {
                        // The counter is raised only after a send succeeds. The timer then waits
                        // for the reply or calls this method again.
                        SendRetryNum++;
                        StartTimer();
                    }
                    else
                    {
                        // A failed write reports the raw error and then a disconnect. The
                        // OnHciHeadsetError override also stops enumeration.
                        OnHciError(result);
                        OnHciHeadsetError(RESULT.RX_DEVICE_DISCONECTED);
                    }
                });
            }
            else
            {
                // The step got 60 sends without a reply that advanced it, so enumeration is
                // abandoned as a disconnect.
                OnHciError(RESULT.ENUMERATION_ERROR);
                OnHciHeadsetError(RESULT.RX_DEVICE_DISCONECTED);
            }
        }

        /// <summary>
        /// Enumeration is stopped before the base handler runs, so an error from any path also
        /// halts retries.
        /// </summary>
        protected override void OnHciHeadsetError(RESULT result)
        {
            // 列挙を止める
            StopEnumeration();
            base.OnHciHeadsetError(result);
        }

        protected override void OnHciError(RESULT result)
        {
            base.OnHciError(result);
        }

        /// <summary>
        /// パケットを受信した。
        /// </summary>
        /// <param name="packet"></param>
        protected override void OnHciDataReceived(HciPacketBase packet)
        {
            if(packet is HciEventPacket evt)
            {
                // Every event packet is buffered first. The packet that completes a transaction is
                // itself joined from the buffer below.
                recievePackets.Add(evt);
                //最大長の場合は、すぐタイムアウトさせて続きを送信させる
                if (evt.Param.Length == 50)
                {
                    // While enumerating, the wait is restarted for each full chunk, so a long
                    // reply split over several chunks is not counted as a timeout.
                    if (isEnumeration)
                    {
                        EnumerationCritical(() => RestartTimer());
                    }
                    return;
                }
                var result = RESULT.OK;
                List<byte> recvParam = new List<byte>();
                // All buffered chunks of the same transaction are checked, joined in arrival
                // order, and removed. For example, chunks of 50, 50 and 12 bytes give a 112-byte
                // recvParam.
                foreach (var p in recievePackets.Where(r => r.IsSameTransactionPacket(evt)).ToList())
                {
                    var analyzeResult = AnalyzeHeadsetHciCommandData(p);
                    if(analyzeResult != RESULT.OK)
                    {
                        result = analyzeResult;
                        // Ignored IDs in the 0xE0–0xEF range still block the event but raise no
                        // error. Any other failing check is reported.
                        if(result != RESULT.IGNORE_EVENT_ID)
                        {
                            OnHciError(result);
                        }
                    }
                    recvParam.AddRange(p.Param);
                    recievePackets.Remove(p);
                }

                // The joined event is passed on only if every chunk passed the checks.
                if (result == RESULT.OK)
                {
                    OnHciEventRecieved(evt, recvParam);
                }
            }
            else if(packet is OtaEventPacket ota)
            {
                // An OTA reply is used only during enumeration, only when it answers the pending
                // op code, and only when its HciStatus is 0. Any other OTA packet is dropped.
                if (isEnumeration && 
                    ota.OpCode == enumerationOpCode &&
                    0x00 == ota.HciStatus)
                {
                    ExecuteEnumeration(ota);
                }
            }
            else
            {
                //エラー
                OnHciError(RESULT.INVALID_HCI_FORMAT_HEADER);
            }
        }

        /// <summary>
        /// 受信した
        /// </summary>
        /// <param name="eventPacket"></param>
        /// <param name="recvParam"></param>
        protected void OnHciEventRecieved(HciEventPacket eventPacket, List<byte> recvParam)
        {
            // The model is taken from the packet, so a connect-status reply can switch between
            // HDX_2959 and GTW parsing.
            MODEL_ID modelId = GetModelID(eventPacket);
            HciEventInfo eventInfo = eventTable[eventPacket.EventID];
            // 受信したパラメータが異なる場合は、通知する。
            if (eventInfo.AlwaysNotify || !eventInfo.Param.GetParam(modelId).SequenceEqual(recvParam))
            {
                // 受信前の値
                byte ncSetting = headsetParam.part2.ambSetting.ncSetting;
                // These four values are read before SetParam overwrites them. OutputLog compares
                // them with the new values to log only real changes.
                byte hpVolValue = headsetParam.part1.headphoneVolumeSetting.hpVolValue;
                byte mixBalance = headsetParam.part1.gameChatMixBalance.mixBalance;
                byte micMute = headsetParam.part2.micVolume.micMute;

                try
                {
                    // 常に通知するか、送信したパラメータに対してのResultか、Notifyを受信したか。
                    if (eventInfo.AlwaysNotify ||
                        eventPacket.EventType != EVENT_TYPE.NTFY ||
                        eventPacket.TransactionID == eventInfo.SendingNumber[EVENT_TYPE.SET])
                    {
                        if (eventPacket.EventID == EVENT_ID.ASSIGNABLE_SETTINGS_PARAM)
                        {
                            // Before the assignable parameters are stored, the layout from the
                            // stored capability is applied through SetParamRaw. This order lets
                            // the parameters be read against the device's reported capability.
                            headsetParam.assignableSettingsParam.SetParamRaw(headsetParam.assignableSettingsCapability.GetParam(modelId), modelId);
                        }
                        if(eventPacket.EventID == EVENT_ID._2GHZ_CONNECT_STATUS)
                        {
                            // d is the connect status before this update. An NTFY_ACTIVE whose
                            // bytes equal the start of it changes nothing, and the early return
                            // also skips logging, forwarding and the enumeration step.
                            byte[] d = headsetParam._2GHzConnectStatus.GetParamAll();
                            if (eventPacket.EventType == EVENT_TYPE.NTFY_ACTIVE &&
                                recvParam.SequenceEqual(d.Take(recvParam.Count())))
                            {
                                return;
                            }
                            // When no stored slot was connected before this update, the next
                            // enumeration is made a full pass, since the headset is reconnecting
                            // from a fully disconnected state.
                            if(d.All(s => s != PcWidgetCommunication.CONNECTION_STATUS_CONNECT))
                            {
                                IsAllEnumerationCommand = true;
                            }
                        }
                        // The received bytes are stored in the model-specific layout. The checks
                        // above are made against the values from before this call.
                        eventInfo.Param.SetParam(recvParam.ToArray(), modelId);
                        //BTCON/DONGLE切り替え完了イベントは初回に通知する
                        if (eventPacket.EventType == EVENT_TYPE.NTFY_ACTIVE &&
                            eventPacket.EventID == EVENT_ID.CONNECTION_DESTINATION_MODE)
                        {
                            // The switched-to mode is read after SetParam, so it is the mode just
                            // received. DONGLE restarts a full enumeration from FW_VERSION, BT is
                            // reported as BLUE_TOOTH_MODE, and other values are ignored.
                            switch ((CONNECTION_DESTINATION_MODE)headsetParam.connectionDestinationMode.connectionDestinationMode)
                            {
                                case CONNECTION_DESTINATION_MODE.DONGLE: 
                                    IsAllEnumerationCommand = true;
                                    isEnumeration = true;
                                    StartEnumeration();
                                    break;
                                case CONNECTION_DESTINATION_MODE.BT:
                                    OnHciHeadsetError(RESULT.BLUE_TOOTH_MODE);
                                    break;
                                default:
                                    break;
                            }
                        }
                        if (eventPacket.EventID == EVENT_ID.ASSIGNABLE_SETTINGS_CAPABILITY)
                        {
                            // Listeners on the capability are called only after SetParam has
                            // stored the new capability.
                            headsetParam.assignableSettingsCapability.OnReceived?.Invoke();
                        }
                    }
                }
                catch (IndexOutOfRangeException ex)
                {
                    // A too-short payload that throws while being stored is logged. Processing
                    // still goes on to logging and forwarding with whatever was stored.
                    Logger.Current.Exception(ex);
                }

                // Logging runs even when the storing block above was skipped for an unmatched
                // NTFY. The logged values then stay equal to the snapshots.
                OutputLog(eventPacket, ncSetting, hpVolValue, mixBalance, micMute);

                if (eventInfo.AlwaysNotify || eventPacket.EventType != EVENT_TYPE.NTFY||
                    eventPacket.TransactionID == eventInfo.SendingNumber[EVENT_TYPE.SET])
                    {
                    // The same condition as the storing block decides whether listeners of the
                    // base class see the event. NTFY packets carrying an old transaction number
                    // are stored nowhere and forwarded nowhere.
                    base.OnHciDataReceived(eventPacket);
                }
            }

            // A reply that answers the pending enumeration step advances the chain. Other packets
            // fall through to the connection-change handling below.
            if (IsExcuteEnumeration(eventPacket))
            {
                ExecuteEnumeration(eventPacket);
            }
            else
            {
                // 動作中にすべてAUTO OFF、または、DISCONNECTになったら終了
                if (eventPacket.EventID == EVENT_ID._2GHZ_CONNECT_STATUS)
                {
                    // Every slot being anything other than CONNECTION_STATUS_CONNECT (1) ends the
                    // session as a disconnect.
                    if (headsetParam._2GHzConnectStatus.GetParamAll().All(c => c != PcWidgetCommunication.CONNECTION_STATUS_CONNECT))
                    {
                        OnHciHeadsetError(RESULT.RX_DEVICE_DISCONECTED);
                        return;
                    }

                    // 列挙中以外に、接続したら列挙開始(初期化時以外が対象)
                    if (isEnumeration == false)
                    {
                        // A GTW that connects outside the DONGLE mode first has its destination
                        // mode queried. The checkConnectionDestinationMode flag makes the
                        // CONNECTION_DESTINATION_MODE reply start a reconnect pass instead of the
                        // full chain.
                        if ((modelId == MODEL_ID.GTW) &&
                            (headsetParam.connectionDestinationMode.connectionDestinationMode != (byte)CONNECTION_DESTINATION_MODE.DONGLE))
                        {
                            previousConnectStatus = headsetParam._2GHzConnectStatus.GetParamAll();
                            checkConnectionDestinationMode = true;
                            IsAllEnumerationCommand = true;
                            isEnumeration = true;
                            SendEnumerationCommand(EVENT_ID.CONNECTION_DESTINATION_MODE);
                        }
                        else
                        {
                            // A slot that was disconnected before this update is reported as
                            // START_ENUMERATION instead of being enumerated here.
                            if (headsetParam._2GHzConnectStatus.isPrevDisconnected)
                            {
                                // 接続状態を考慮して一度切断してから接続している場合（ステレオの場合しか起きない想定）
                                OnHciHeadsetError(RESULT.START_ENUMERATION);
                            }
                            else
                            {
                                // Only a new connection on the left or right side starts a
                                // reconnect pass. Other status changes are stored and nothing
                                // more.
                                if (headsetParam._2GHzConnectStatus.isNewConnection || headsetParam._2GHzConnectStatus.isNewConnectionRight)
                                {
                                    StartEnumerationSecond();
                                }
                            }
                        }
                    }
                }
            }
        }

        private void OutputLog(HciEventPacket eventPacket, byte ncSetting, byte hpVolValue, byte mixBalance, byte micMute)
        {
            // The model comes from the packet, as in OnHciEventRecieved, so the model-specific
            // lines below use the same model that was used for storing.
            MODEL_ID modelId = GetModelID(eventPacket);
            switch (eventPacket.EventID)
            {
                case EVENT_ID.ALL_FUNCTION_SETTINGS_PART1:
                    // The bulk settings events are logged as obtained only for RET, that is,
                    // replies to GET requests, and not for notifications.
                    if (eventPacket.EventType == EVENT_TYPE.RET)
                    {
                        Logger.Current.MdrSetting(Logger.TRIGGER_OBTAINED, MdrSettingItem.hpVolume, headsetParam);
                        Logger.Current.MdrSetting(Logger.TRIGGER_OBTAINED, MdrSettingItem.chatBalance, headsetParam);
                        Logger.Current.MdrSetting(Logger.TRIGGER_OBTAINED, MdrSettingItem.sideTone, headsetParam);
                    }
                    break;
                case EVENT_ID.ALL_FUNCTION_SETTINGS_PART2:
                    if (eventPacket.EventType == EVENT_TYPE.RET)
                    {
                        Logger.Current.MdrSetting(Logger.TRIGGER_OBTAINED, MdrSettingItem.noiseCanceling, headsetParam);
                        Logger.Current.MdrSetting(Logger.TRIGGER_OBTAINED, MdrSettingItem.outSideLevel, headsetParam);
                        Logger.Current.MdrSetting(Logger.TRIGGER_OBTAINED, MdrSettingItem.voiceFocus, headsetParam);
                        Logger.Current.MdrSetting(Logger.TRIGGER_OBTAINED, MdrSettingItem.togglebutton, headsetParam);
                        Logger.Current.MdrSetting(Logger.TRIGGER_OBTAINED, MdrSettingItem.micMuteStatus, headsetParam);
                    }
                    break;
                case EVENT_ID.ALL_FUNCTION_SETTINGS_PART3:
                    if (eventPacket.EventType == EVENT_TYPE.RET)
                    {
                        Logger.Current.MdrSetting(Logger.TRIGGER_OBTAINED, MdrSettingItem.modeAtStartUp, headsetParam);
                        Logger.Current.MdrSetting(Logger.TRIGGER_OBTAINED, MdrSettingItem.autoPowerOff, headsetParam);
                        // ledAutoOff is logged only for HDX_2960. vpLanguage and guidance are
                        // logged for every model except HDX_2960 and GH_M2, and incomingCallStatus
                        // only for GTW.
                        if (modelId == MODEL_ID.HDX_2960)
                        {
                            Logger.Current.MdrSetting(Logger.TRIGGER_OBTAINED, MdrSettingItem.ledAutoOff, headsetParam);
                        }
                        Logger.Current.MdrSetting(Logger.TRIGGER_OBTAINED, MdrSettingItem.btSoundQuality, headsetParam);
                        Logger.Current.MdrSetting(Logger.TRIGGER_OBTAINED, MdrSettingItem.powerOnBtMode, headsetParam);
                        if ((modelId != MODEL_ID.HDX_2960) && (modelId != MODEL_ID.GH_M2))
                        {
                            Logger.Current.MdrSetting(Logger.TRIGGER_OBTAINED, MdrSettingItem.vpLanguage, headsetParam);
                            if (modelId != MODEL_ID.GH_M2)
                            {
                                Logger.Current.MdrSetting(Logger.TRIGGER_OBTAINED, MdrSettingItem.guidance, headsetParam);
                            }
                            if (modelId == MODEL_ID.GTW)
                            {
                                Logger.Current.MdrSetting(Logger.TRIGGER_OBTAINED, MdrSettingItem.incomingCallStatus, headsetParam);
                            }
                        }
                    }
                    break;
                case EVENT_ID.AMB_SETTING:
                    // A single-setting NTFY_ACTIVE is logged as received only when the stored
                    // value differs from the snapshot taken before SetParam. A repeated
                    // notification of the same value is not logged.
                    if (eventPacket.EventType == EVENT_TYPE.NTFY_ACTIVE && headsetParam.part2.ambSetting.ncSetting != ncSetting)
                    {
                        Logger.Current.MdrSetting(Logger.TRIGGER_RECEIVED, MdrSettingItem.noiseCanceling, headsetParam);
                    }
                    break;
                case EVENT_ID.HEADPHONE_VOLUME_SETTING:
                    if (eventPacket.EventType == EVENT_TYPE.NTFY_ACTIVE && headsetParam.part1.headphoneVolumeSetting.hpVolValue != hpVolValue)
                    {
                        Logger.Current.MdrSetting(Logger.TRIGGER_RECEIVED, MdrSettingItem.hpVolume, headsetParam);
                    }
                    break;
                case EVENT_ID.GAME_CHAT_MIX_BALANCE:
                    if (eventPacket.EventType == EVENT_TYPE.NTFY_ACTIVE && headsetParam.part1.gameChatMixBalance.mixBalance != mixBalance)
                    {
                        Logger.Current.MdrSetting(Logger.TRIGGER_RECEIVED, MdrSettingItem.chatBalance, headsetParam);
                    }
                    break;
                case EVENT_ID.MIC_VOLUME:
                    if (eventPacket.EventType == EVENT_TYPE.NTFY_ACTIVE && headsetParam.part2.micVolume.micMute != micMute)
                    {
                        Logger.Current.MdrSetting(Logger.TRIGGER_RECEIVED, MdrSettingItem.micMuteStatus, headsetParam);
                    }
                    break;
                case EVENT_ID.SIDETONE_VOLUME:
                    break;
                case EVENT_ID.ASSIGNABLE_SETTINGS_PARAM:
                    if (eventPacket.EventType == EVENT_TYPE.NTFY ||
                        (eventPacket.EventType == EVENT_TYPE.RET && isEnumeration))
                    {
                        // A notification is logged as changing. A RET is logged as obtained only
                        // during enumeration, so a RET for an assignable SET outside enumeration
                        // is not logged.
                        var trigger = eventPacket.EventType == EVENT_TYPE.RET ? Logger.TRIGGER_OBTAINED : Logger.TRIGGER_CHANGING;
                        Logger.Current.MdrSetting(trigger, MdrSettingItem.presetLeft, headsetParam);
                        Logger.Current.MdrSetting(trigger, MdrSettingItem.singleLeft, headsetParam);
                        Logger.Current.MdrSetting(trigger, MdrSettingItem.doubleLeft, headsetParam);
                        Logger.Current.MdrSetting(trigger, MdrSettingItem.tripleLeft, headsetParam);
                        Logger.Current.MdrSetting(trigger, MdrSettingItem.longLeft, headsetParam);
                        Logger.Current.MdrSetting(trigger, MdrSettingItem.presetRight, headsetParam);
                        Logger.Current.MdrSetting(trigger, MdrSettingItem.singleRight, headsetParam);
                        Logger.Current.MdrSetting(trigger, MdrSettingItem.doubleRight, headsetParam);
                        Logger.Current.MdrSetting(trigger, MdrSettingItem.tripleRight, headsetParam);
                        Logger.Current.MdrSetting(trigger, MdrSettingItem.longRight, headsetParam);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 受信したデータが列挙で実行するイベントかどうか
        /// </summary>
        /// <param name="eventPacket"></param>
        /// <returns></returns>
        private bool IsExcuteEnumeration(HciEventPacket eventPacket)
        {
            // A null enumerationEventId, as in an OTA step, never equals an EventID, so HCI
            // replies do not advance an OTA step.
            if (isEnumeration &&
                eventPacket.EventID == enumerationEventId)
            {
                //RETの場合
                if(eventPacket.EventType == EVENT_TYPE.RET)
                {
                    return true;
                }
                //列挙時のDETECTORのNTFYの場合
                else if(eventPacket.EventType == EVENT_TYPE.NTFY &&
                    eventPacket.EventID == EVENT_ID.WEARING_STATUS_DETECTOR_STATUS)
                {
                    // The detector step also accepts an NTFY, which is what OnRecieveTimeout
                    // builds when the SET gets no answer.
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// ヘッドセットから受信したHciCommandデータを解析する
        /// </summary>
        /// <param name="packet"></param>
        private RESULT AnalyzeHeadsetHciCommandData(HciEventPacket packet)
        {
            // EventCodeの判定
            if (packet.EventCode != 0xFF)
            {
                return RESULT.INVALID_HCI_FORMAT_HEADER;
            }

            // CheckSumの判定
            if (packet.CheckSum != packet.GetCheckSum())
            {
                return RESULT.CHECK_SUM_ERROR;
            }

            // EventID 0xE0 - 0xEFは処理しない
            if (Enum.IsDefined(typeof(IGNORE_EVENT_ID), Enum.ToObject(typeof(IGNORE_EVENT_ID), packet.EventID)))
            {
                return RESULT.IGNORE_EVENT_ID;
            }

            if (!eventTable.TryGetValue(packet.EventID, out HciEventInfo eventInfo))
            {
                return RESULT.INVALID_EVENT_ID;
            }

            if(!((Enum)(eventInfo.SupportedEventType)).HasFlag((Enum)packet.EventType))
            {
                return RESULT.INVALID_EVENT_TYPE;
            }

            if (!Enum.IsDefined(typeof(EVENT_TYPE), packet.EventType))
            {
                return RESULT.INVALID_EVENT_TYPE;
            }

            // 送信時のアドレスと受信時のアドレスが異なる場合
            if (packet.SrcID != eventInfo.HeadsetAddress)
            {
                return RESULT.INVALID_SRC_ID;
            }

            // 受話器側から送られてきたコマンドの判定
            if (packet.DstID != ADDRESS.PC)
            {
                return RESULT.INVALID_DST_ID;
            }

            return RESULT.OK;
        }

        private void ExecuteEnumeration(HciEventPacket eventPacket)
        {
            MODEL_ID modelId = GetModelID(eventPacket);
            switch(eventPacket.EventID)
            {
                // After a connect-status reply, no connected slot ends the session. Models other
                // than GTW always go on to a reconnect pass.
                case EVENT_ID._2GHZ_CONNECT_STATUS:
                    // 動作中にすべてAUTO OFF、または、DISCONNECTになったら終了
                    if (headsetParam._2GHzConnectStatus.GetParamAll().All(c => c != PcWidgetCommunication.CONNECTION_STATUS_CONNECT))
                    {
                        OnHciHeadsetError(RESULT.RX_DEVICE_DISCONECTED);
                    }
                    else
                    {
                        if (modelId == MODEL_ID.GTW)
                        {
                            // For GTW, a full pass continues into the reconnect pass. A reconnect
                            // pass repeats only on a new left or right connection while in DONGLE
                            // mode and otherwise ends. A mode other than DONGLE is reported as
                            // BLUE_TOOTH_MODE.
                            if (IsAllEnumerationCommand)
                            {
                                StartEnumerationSecond();
                            }
                            else
                            {

                                if (headsetParam.connectionDestinationMode.connectionDestinationMode ==
                                    (byte)CONNECTION_DESTINATION_MODE.DONGLE)
                                {
                                    if (headsetParam._2GHzConnectStatus.isNewConnection || headsetParam._2GHzConnectStatus.isNewConnectionRight)
                                    {
                                        StartEnumerationSecond();
                                    }
                                    else
                                    {
                                        EndEnumeration(eventPacket);
                                    }
                                }
                                else
                                {
                                    OnHciHeadsetError(RESULT.BLUE_TOOTH_MODE);
                                }
                            }
                        }
                        else
                        {
                            StartEnumerationSecond();
                        }
                    }
                    break;
                case EVENT_ID.BOOT_STATUS:
                    // A stored bootStatus of 0x01 stops enumeration with OTA_STATUS. Otherwise GTW
                    // goes on to CONNECTION_DESTINATION_MODE and other models go to FW_VERSION.
                    if (headsetParam.bootStatus.bootStatus == 0x01)
                    {
                        OnHciHeadsetError(RESULT.OTA_STATUS);
                    }
                    else
                    {
                        EVENT_ID nextEventId = modelId == MODEL_ID.GTW ?
                            EVENT_ID.CONNECTION_DESTINATION_MODE : EVENT_ID.FW_VERSION;
                        SendEnumerationCommand(nextEventId);
                    }
                    break;
                case EVENT_ID.FW_VERSION:
                    // On a full pass, the next step is MODEL_INFO. On a reconnect pass, GTW
                    // rechecks the connect status and other models end here.
                    if (IsAllEnumerationCommand)
                    {
                        SendEnumerationCommand(EVENT_ID.MODEL_INFO);
                    }
                    else
                    {
                        if(modelId == MODEL_ID.GTW)
                        {
                            SendEnumerationCommand(EVENT_ID._2GHZ_CONNECT_STATUS);
                        }
                        else
                        {
                            EndEnumeration(eventPacket);
                        }
                    }
                    break;
                case EVENT_ID.MODEL_INFO:
                    // A GTW reconnect pass goes from MODEL_INFO to the destination-mode check. In
                    // all other cases the next step is BATTERY_INFO.
                    if (modelId == MODEL_ID.GTW && !IsAllEnumerationCommand)
                    {
                        SendEnumerationCommand(EVENT_ID.CONNECTION_DESTINATION_MODE);
                    }
                    else
                    {
                        SendEnumerationCommand(EVENT_ID.BATTERY_INFO);
                    }
                    break;
                case EVENT_ID.BATTERY_INFO:
                    // The next step after BATTERY_INFO depends on the pass: BOOT_STATUS on a full
                    // pass and FW_VERSION on a reconnect pass. The two models named below use the
                    // OTA query instead, on either pass.
                    EVENT_ID nextEvt5ID = IsAllEnumerationCommand ? EVENT_ID.BOOT_STATUS : EVENT_ID.FW_VERSION;
                    OP_CODE nextOpCode = OP_CODE.TX_GET_BOOTMODE;
                    // HDX_2960 and GH_M2 check boot mode with an OTA command instead of BOOT_STATUS.
                    if ((modelId == MODEL_ID.HDX_2960) || (modelId == MODEL_ID.GH_M2))
                    {
                        SendEnumerationCommand(nextOpCode);
                    }
                    else
                    {
                        SendEnumerationCommand(nextEvt5ID);
                    }
                    break;
                case EVENT_ID.CONNECTION_DESTINATION_MODE:
                    switch ((CONNECTION_DESTINATION_MODE)headsetParam.connectionDestinationMode.connectionDestinationMode)
                    {
                        case CONNECTION_DESTINATION_MODE.DONGLE:
                            // When the mode check came from the reconnect path in
                            // OnHciEventRecieved, the flag is consumed and a reconnect pass
                            // starts. Otherwise a full pass goes on to the detector and a
                            // reconnect pass ends.
                            if (checkConnectionDestinationMode)
                            {
                                checkConnectionDestinationMode = false;
                                StartEnumerationSecond();
                            }
                            else
                            {
                                if (IsAllEnumerationCommand)
                                {
                                    // 編集と送信ボタンを無効に
                                    headsetParam.wearingStatusDetectorStatus.detectionModeStatus = (byte)DETECTION_MODE_STATUS.MODE_OUT;
                                    // The SET sent on the detector step carries this MODE_OUT
                                    // status. It is written just before SendEnumerationCommand so
                                    // that SendSelecttedCommand reads it.
                                    SendEnumerationCommand(EVENT_ID.WEARING_STATUS_DETECTOR_STATUS);
                                }
                                else
                                {
                                    EndEnumeration(eventPacket);
                                }
                            }
                            break;
                        case CONNECTION_DESTINATION_MODE.BT:
                        default:
                            // Any mode other than DONGLE, including BT and unknown values, ends
                            // the session as BLUE_TOOTH_MODE.
                            OnHciHeadsetError(RESULT.BLUE_TOOTH_MODE);
                            break;
                    }
                    break;
                case EVENT_ID.WEARING_STATUS_DETECTOR_STATUS:
                    // A full GTW pass runs in this order: FW_VERSION, MODEL_INFO, BATTERY_INFO,
                    // BOOT_STATUS, CONNECTION_DESTINATION_MODE, the detector status, the detector
                    // capability, ASSIGNABLE_SETTINGS_CAPABILITY, PART1, PART2, PART3,
                    // DSEE_ULTIMATE_MODE, and then EndEnumeration.
                    SendEnumerationCommand(EVENT_ID.WEARING_STATUS_DETECTOR_CAPABILITY);
                    break;
                case EVENT_ID.WEARING_STATUS_DETECTOR_CAPABILITY:
                    SendEnumerationCommand(EVENT_ID.ASSIGNABLE_SETTINGS_CAPABILITY);
                    break;
                case EVENT_ID.ASSIGNABLE_SETTINGS_CAPABILITY:
                    SendEnumerationCommand(EVENT_ID.ALL_FUNCTION_SETTINGS_PART1);
                    break;
                case EVENT_ID.ALL_FUNCTION_SETTINGS_PART1:
                    SendEnumerationCommand(EVENT_ID.ALL_FUNCTION_SETTINGS_PART2);
                    break;
                case EVENT_ID.ALL_FUNCTION_SETTINGS_PART2:
                    SendEnumerationCommand(EVENT_ID.ALL_FUNCTION_SETTINGS_PART3);
                    break;
                case EVENT_ID.ALL_FUNCTION_SETTINGS_PART3:
                    // Only GTW has the DSEE step after PART3. Other models finish enumeration at
                    // PART3.
                    if(modelId == MODEL_ID.GTW)
                    {
                        // DSEE_ULTIMATE_SETTING→DSEE_ULTIMATE_MODEへの列挙イベント変更
                        SendEnumerationCommand(EVENT_ID.DSEE_ULTIMATE_MODE);
                    }
                    else
                    {
                        EndEnumeration(eventPacket);
                    }
                    break;
                case EVENT_ID.DSEE_ULTIMATE_MODE:
                case EVENT_ID.ASSIGNABLE_SETTINGS_PARAM:
                    EndEnumeration(eventPacket);
                    break;
                case EVENT_ID.HOST_SELECT_SWITCH:
                case EVENT_ID.WEARING_STATUS_DETECTOR_PARAM:
                case EVENT_ID.WEARING_STATUS_DETECTOR_EXTENDED_PARAM:
                case EVENT_ID.IMPRESS_INFO:
                case EVENT_ID.IMPRESS_DATA:
                    // These events can never be the pending step of this chain, so they take no
                    // enumeration action.
                    break;
            }
        }

        /// <summary>
        /// 列挙完了時の処理
        /// </summary>
        /// <param name="eventPacket"></param>
        private void EndEnumeration(HciEventPacket eventPacket)
        {
            // After any finished pass, later passes take the reconnect route until something sets
            // the flag back to true.
            IsAllEnumerationCommand = false;
            // 列挙を終了する
            StopEnumeration();

            // If the connect status is the same as when the pass started, enumeration is reported
            // complete. If it changed and a slot is still connected, another reconnect pass runs.
            // If none is connected, the session ends as a disconnect.
            if(previousConnectStatus.SequenceEqual(headsetParam._2GHzConnectStatus.GetParamAll()))
            {
                OnHciEnumeration(eventPacket);
            }
            else
            {
                // This check reads the model-specific GetParam view, while the comparison above
                // uses GetParamAll.
                if(headsetParam._2GHzConnectStatus.GetParam(ModelID).Any(c => c == CONNECTION_STATUS_CONNECT))
                {
                    StartEnumerationSecond();
                }
                else
                {
                    OnHciHeadsetError(RESULT.RX_DEVICE_DISCONECTED);
                }
            }
        }

        /// <summary>
        /// 列挙を終了する
        /// </summary>
        private void StopEnumeration()
        {
            EnumerationCritical(() => {
                // All three updates run inside EnumerationCritical, so no retry starts between
                // clearing the flags and stopping the timer.
                checkConnectionDestinationMode = false;
                isEnumeration = false;
                StopTimer();
            });
        }

        private void ExecuteEnumeration(OtaEventPacket eventPacket)
        {
            switch (eventPacket.OpCode)
            {
                case OP_CODE.TX_GET_BOOTMODE:
                    // The boot-mode reply is used only when it is exactly 2 bytes. With both bytes
                    // 0, the user-data query follows. With Param[1] equal to 1, the session ends
                    // as TX_OTA_MODE. Any other reply leaves the step pending until a timeout
                    // resends it.
                    if (0x02 == eventPacket.Param.Length)
                    {
                        //Tweeter OTA
                        if (0x00 == eventPacket.Param[0])
                        {
                            //OTAモードイベント送信
                            if (0x00 == eventPacket.Param[1])
                            {
                                SendEnumerationCommand(OP_CODE.RX_SEND_USER_DATA);
                            }
                            //Tweeter OTA mode
                            else if (0x01 == eventPacket.Param[1])
                            {
                                OnHciHeadsetError(RESULT.TX_OTA_MODE);
                            }
                        }
                    }
                break;
                case OP_CODE.RX_SEND_USER_DATA:
                    // The user-data reply must be 0x17 (23) bytes and start with 0xc0 and 0x00.
                    // Param[2] equal to 0 continues at ALL_FUNCTION_SETTINGS_PART1, and 1 ends the
                    // session as RX_OTA_MODE.
                    if (0x17 == eventPacket.Param.Length)
                    {
                        //Tweeter OTA
                        if (0xc0 == eventPacket.Param[0])
                        {
                            if (0x00 == eventPacket.Param[1])
                            {
                                //OTAモードイベント送信
                                if (0x00 == eventPacket.Param[2])
                                {
                                    SendEnumerationCommand(EVENT_ID.ALL_FUNCTION_SETTINGS_PART1);
                                }
                                //Woofer OTA mode
                                else if (0x01 == eventPacket.Param[2])
                                {
                                    OnHciHeadsetError(RESULT.RX_OTA_MODE);
                                }
                            }
                        }
                    }
                    break;
            }
        }

        protected override TimeSpan GetRecieveTimeout()
        {
            // The detector step waits MODE_OUT_RESPONSE_WAIT_TIME milliseconds, since a timeout
            // there is turned into a local NTFY and is not treated as a failure. Every other step
            // uses the base timeout.
            if(enumerationEventId == EVENT_ID.WEARING_STATUS_DETECTOR_STATUS)
            {
                return new TimeSpan(0, 0, 0, 0,ESACommunication.MODE_OUT_RESPONSE_WAIT_TIME);
            }

            return base.GetRecieveTimeout();
        }
    }
}
