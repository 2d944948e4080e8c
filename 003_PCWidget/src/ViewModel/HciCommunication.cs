/*
 * HID transport for the headset protocol: it reassembles incoming bytes into HCI packets with a
 * three-phase state machine, turns complete packets into command, event or OTA packet objects, and
 * raises events for them on the WPF dispatcher. OnReceiveSizeCompleted runs once ReceiveSize bytes
 * have arrived and sets the next target size; OpenPort resets that state before each session.
 * Malformed data raises both error events. The constructor also builds eventTable, which ties each
 * headset event ID to a device address, its allowed event types, a parameter object and SET and
 * GET counters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PCWidget.Communication;
using PCWidget.Model;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// HIDのイベントハンドラ用の引数
    /// </summary>
    internal class HciDataEventArgs : EventArgs
    {
        public HciPacketBase Packet { get; set; }
        public HciDataEventArgs(HciPacketBase packet)
        {
            this.Packet = packet;
        }
    }
    /// <summary>
    /// Carries the RESULT code for both the protocol error event and the headset error event.
    /// </summary>
    internal class HciErrorEventArgs : EventArgs
    {
        public RESULT Result { get; set; }
        public HciErrorEventArgs(RESULT result)
        {
            this.Result = result;
        }
    }

    internal abstract class HciCommunication : UsbCommunication
    {
        /// <summary>
        /// Entry in eventTable for one event ID: the device address the event belongs to, the event
        /// types it accepts as a bit set, its parameter object, the AlwaysNotify flag, and SET and
        /// GET counters that ClearSendingNumber zeroes.
        /// </summary>
        protected class HciEventInfo
        {
            public ADDRESS HeadsetAddress;
            public EVENT_TYPE SupportedEventType;
            public IHeadsetParam Param;
            /// <summary>
            /// Only the SET and GET keys exist; indexing with another EVENT_TYPE throws
            /// KeyNotFoundException.
            /// </summary>
            public Dictionary<EVENT_TYPE, ushort> SendingNumber = new Dictionary<EVENT_TYPE, ushort>()
            {
                {EVENT_TYPE.SET, 0},
                {EVENT_TYPE.GET, 0},
            };
            public bool AlwaysNotify;

            public HciEventInfo(ADDRESS address, EVENT_TYPE eventType, IHeadsetParam param, bool alwaysNotify = false)
            {
                this.SupportedEventType = eventType;
                this.HeadsetAddress = address;
                this.Param = param;
                this.AlwaysNotify = alwaysNotify;
            }
        }

        /// <summary>データ受信イベント</summary>
        public event EventHandler<HciDataEventArgs> HciDataReceived;

        /// <summary>
        /// 列挙処理で呼ぶイベント。
        /// HciStreamAPIでOpenPortに失敗した場合、UIスレッドに処理を戻すためにInvokeAsync処理が必要なため
        /// DispatcherPriorityを指定したイベントとして定義
        /// </summary>
        public event EventHandler<HciDataEventArgs> HciEnumeration;

        /// <summary>ヘッドセット以外データ（HCIの規定違反やレポートキューのオーバーフロー）受信時のエラーイベント</summary>
        public event EventHandler<HciErrorEventArgs> HciError;

        /// <summary>ヘッドセットからのエラーメッセージ受信時のイベント</summary>
        public event EventHandler<HciErrorEventArgs> HciHeadsetError;

        /// <summary>
        /// Header sizes in bytes, including the packet-type byte. A PC command header is type, two
        /// opcode bytes and a parameter length (4); a headset event header is type, event code and
        /// parameter length (3). Adding each minimum data length gives 12 bytes either way, the
        /// smallest packet HciPacket accepts.
        /// </summary>
        protected const int PC_HEADER_LENGTH = 4;
        protected const int PC_DATA_LENGTH_MIN = 8;

        protected const int HEADSET_HEADER_LENGTH = 3;
        protected const int HEADSET_DATA_LENGTH_MIN = 9;

        protected const byte HCI_PACKET_TYPE_INDEX = 0;
        protected const byte HCI_PACKET_TYPE_LENGTH = 1;

        /// <summary>
        /// Receive states: waiting for the type byte, then for the rest of the header ending in the
        /// parameter length, then for the parameter bytes.
        /// </summary>
        private enum RECEIVE_PHASE
        {
            WAIT_HCI_PACKET_TYPE,
            WAIT_PARAM_LENGTH,
            WAIT_LAST_DATA
        }

        /// <summary>
        /// Its members are taken as the Param of the eventTable entries, so the constructor creates
        /// it before building the table.
        /// </summary>
        public HeadsetParam headsetParam;
        protected Dictionary<EVENT_ID, HciEventInfo> eventTable;

        /// <summary>
        /// Report IDs, lengths, timeout and send interval are the base class's headset constants,
        /// and reports are enabled in both directions.
        /// </summary>
        protected override ushort UsagePage => USAGE_PAGE_HEADSET;

        protected override bool InEnable => true;
        protected override bool OutEnable => true;
        protected override ushort InReportLength => REPORT_LENGTH_HEADSET;
        protected override ushort OutReportLength => REPORT_LENGTH_HEADSET;
        protected override byte InReportID => REPORT_ID_HEADSET;
        protected override byte OutReportID => REPORT_ID_HEADSET;
        protected override int WriteTimeout => WRITE_TIMEOUT_HEADSET;
        protected override bool IsIncludedDataLengthInReportHeader => INCLUDED;
        protected override int SendInterval => SEND_INTERVAL_HEADSET;

        protected override string LogHeader => "HCI";

        /// <summary>
        /// Starts by waiting for the one-byte packet type; OpenPort returns to this state with
        /// ReceiveSize 1.
        /// </summary>
        RECEIVE_PHASE _receivePhase = RECEIVE_PHASE.WAIT_HCI_PACKET_TYPE;
        protected const int SPLIT_SIZE = 50;

        public HciCommunication()
        {
            // Must be created before eventTable, since the table's entries read its members.
            headsetParam = new HeadsetParam();

            // _2GHZ_CONNECT_STATUS and BOOT_STATUS use the TX address, and every other entry uses
            // RX. Entries passing true set AlwaysNotify. WEARING_STATUS_DETECTOR_PARAM and
            // IMPRESS_DATA carry SET and NTFY_ACTIVE but neither GET nor RET.
            eventTable = new Dictionary<EVENT_ID, HciEventInfo>()
            {
                {EVENT_ID._2GHZ_CONNECT_STATUS, new HciEventInfo(ADDRESS.TX, EVENT_TYPE.GET | EVENT_TYPE.RET | EVENT_TYPE.NTFY_ACTIVE, headsetParam._2GHzConnectStatus, true)},
                {EVENT_ID.MODEL_INFO, new HciEventInfo(ADDRESS.RX, EVENT_TYPE.GET | EVENT_TYPE.RET | EVENT_TYPE.NTFY_ACTIVE, headsetParam.part1.modelInfo, true)},
                {EVENT_ID.FW_VERSION, new HciEventInfo(ADDRESS.RX, EVENT_TYPE.GET | EVENT_TYPE.RET | EVENT_TYPE.NTFY_ACTIVE, headsetParam.fwVersion, true)},
                {EVENT_ID.BATTERY_INFO, new HciEventInfo(ADDRESS.RX, EVENT_TYPE.GET | EVENT_TYPE.RET | EVENT_TYPE.NTFY_ACTIVE, headsetParam.part1.batteryInfo)},
                {EVENT_ID.ALL_FUNCTION_SETTINGS_PART1, new HciEventInfo(ADDRESS.RX, EVENT_TYPE.GET | EVENT_TYPE.RET, headsetParam.part1, true)},
                {EVENT_ID.ALL_FUNCTION_SETTINGS_PART2, new HciEventInfo(ADDRESS.RX, EVENT_TYPE.GET | EVENT_TYPE.RET, headsetParam.part2)},
                {EVENT_ID.ALL_FUNCTION_SETTINGS_PART3, new HciEventInfo(ADDRESS.RX, EVENT_TYPE.GET | EVENT_TYPE.RET, headsetParam.part3)},
                {EVENT_ID.BOOT_STATUS, new HciEventInfo(ADDRESS.TX, EVENT_TYPE.GET | EVENT_TYPE.RET, headsetParam.bootStatus)},

                {EVENT_ID.HEADPHONE_VOLUME_SETTING, new HciEventInfo(ADDRESS.RX, EVENT_TYPE.GET | EVENT_TYPE.SET | EVENT_TYPE.RET | EVENT_TYPE.NTFY_ACTIVE,
                    headsetParam.part1.headphoneVolumeSetting)},
                {EVENT_ID.GAME_CHAT_MIX_BALANCE, new HciEventInfo(ADDRESS.RX, EVENT_TYPE.GET | EVENT_TYPE.SET | EVENT_TYPE.RET | EVENT_TYPE.NTFY_ACTIVE,
                    headsetParam.part1.gameChatMixBalance)},
                {EVENT_ID.SIDETONE_VOLUME, new HciEventInfo(ADDRESS.RX, EVENT_TYPE.GET | EVENT_TYPE.SET | EVENT_TYPE.RET | EVENT_TYPE.NTFY_ACTIVE,
                    headsetParam.part1.sidetoneVolume)},
                {EVENT_ID.MIC_VOLUME, new HciEventInfo(ADDRESS.RX, EVENT_TYPE.GET | EVENT_TYPE.SET | EVENT_TYPE.RET | EVENT_TYPE.NTFY_ACTIVE,
                    headsetParam.part2.micVolume, true)},
                {EVENT_ID.AMB_SETTING, new HciEventInfo(ADDRESS.RX, EVENT_TYPE.GET | EVENT_TYPE.SET | EVENT_TYPE.RET | EVENT_TYPE.NTFY_ACTIVE,
                    headsetParam.part2.ambSetting)},
                {EVENT_ID.NC_TOGGLE_SETTING, new HciEventInfo(ADDRESS.RX, EVENT_TYPE.GET | EVENT_TYPE.SET | EVENT_TYPE.RET | EVENT_TYPE.NTFY_ACTIVE,
                    headsetParam.part2.ncToggleSetting)},
                {EVENT_ID.NC_STARTUP_MODE, new HciEventInfo(ADDRESS.RX, EVENT_TYPE.GET | EVENT_TYPE.SET | EVENT_TYPE.RET | EVENT_TYPE.NTFY_ACTIVE,
                    headsetParam.part3.ncStartupMode)},

                {EVENT_ID.BT_STATUS, new HciEventInfo(ADDRESS.RX, EVENT_TYPE.GET | EVENT_TYPE.RET | EVENT_TYPE.NTFY_ACTIVE,
                    headsetParam.part3.btStatus)},
                {EVENT_ID.BT_SOUND_QUALITY, new HciEventInfo(ADDRESS.RX, EVENT_TYPE.GET | EVENT_TYPE.SET | EVENT_TYPE.RET | EVENT_TYPE.NTFY_ACTIVE,
                    headsetParam.part3.btSoundQuality)},
                {EVENT_ID.BT_STARTUP_MODE, new HciEventInfo(ADDRESS.RX, EVENT_TYPE.GET | EVENT_TYPE.SET | EVENT_TYPE.RET | EVENT_TYPE.NTFY_ACTIVE,
                    headsetParam.part3.btStartupMode)},
                {EVENT_ID.AUTO_POWER_OFF_SETTING, new HciEventInfo(ADDRESS.RX, EVENT_TYPE.GET | EVENT_TYPE.SET | EVENT_TYPE.RET | EVENT_TYPE.NTFY_ACTIVE,
                    headsetParam.part3.autoPowerOffSetting)},
                {EVENT_ID.LED_SETTING, new HciEventInfo(ADDRESS.RX, EVENT_TYPE.GET | EVENT_TYPE.SET | EVENT_TYPE.RET | EVENT_TYPE.NTFY_ACTIVE,
                    headsetParam.part3.ledSetting)},
                {EVENT_ID.VP_LANGUAGE_SETTING, new HciEventInfo(ADDRESS.RX, EVENT_TYPE.GET | EVENT_TYPE.SET | EVENT_TYPE.RET | EVENT_TYPE.NTFY_ACTIVE,
                    headsetParam.part3.vpLanguageSetting)},
                {EVENT_ID.GUIDANCE_SETTING, new HciEventInfo(ADDRESS.RX, EVENT_TYPE.GET | EVENT_TYPE.SET | EVENT_TYPE.RET | EVENT_TYPE.NTFY_ACTIVE,
                    headsetParam.part3.guidanceSetting)},
                {EVENT_ID.CONNECTION_DESTINATION_MODE, new HciEventInfo(ADDRESS.RX, EVENT_TYPE.GET | EVENT_TYPE.RET | EVENT_TYPE.NTFY_ACTIVE,
                    headsetParam.connectionDestinationMode)},
                {EVENT_ID.WEARING_STATUS_DETECTOR_CAPABILITY, new HciEventInfo(ADDRESS.RX, EVENT_TYPE.GET | EVENT_TYPE.RET,
                    headsetParam.wearingStatusDetectorCapability)},
                {EVENT_ID.WEARING_STATUS_DETECTOR_STATUS, new HciEventInfo(ADDRESS.RX, EVENT_TYPE.GET | EVENT_TYPE.SET | EVENT_TYPE.RET | EVENT_TYPE.NTFY_ACTIVE,
                    headsetParam.wearingStatusDetectorStatus, true)},
                {EVENT_ID.WEARING_STATUS_DETECTOR_PARAM, new HciEventInfo(ADDRESS.RX, EVENT_TYPE.SET | EVENT_TYPE.NTFY_ACTIVE,
                    headsetParam.wearingStatusDetectorParam, true)},
                {EVENT_ID.WEARING_STATUS_DETECTOR_EXTENDED_PARAM, new HciEventInfo(ADDRESS.RX, EVENT_TYPE.GET | EVENT_TYPE.RET | EVENT_TYPE.NTFY_ACTIVE,
                    headsetParam.wearingStatusDetectorExtendedParam, true)},
                {EVENT_ID.IMPRESS_INFO, new HciEventInfo(ADDRESS.RX, EVENT_TYPE.GET | EVENT_TYPE.RET | EVENT_TYPE.NTFY_ACTIVE,
                    headsetParam.impressInfo, true)},
                {EVENT_ID.IMPRESS_DATA, new HciEventInfo(ADDRESS.RX, EVENT_TYPE.SET | EVENT_TYPE.NTFY_ACTIVE,
                    headsetParam.impressData, true)},
                {EVENT_ID.ASSIGNABLE_SETTINGS_CAPABILITY, new HciEventInfo(ADDRESS.RX, EVENT_TYPE.GET | EVENT_TYPE.RET,
                    headsetParam.assignableSettingsCapability)},
                {EVENT_ID.ASSIGNABLE_SETTINGS_PARAM, new HciEventInfo(ADDRESS.RX, EVENT_TYPE.GET | EVENT_TYPE.SET | EVENT_TYPE.RET | EVENT_TYPE.NTFY_ACTIVE,
                    headsetParam.assignableSettingsParam)},
                {EVENT_ID.INCOMING_PERMISSION_SETTING, new HciEventInfo(ADDRESS.RX, EVENT_TYPE.GET | EVENT_TYPE.SET | EVENT_TYPE.RET | EVENT_TYPE.NTFY_ACTIVE,
                    headsetParam.part3.incomingPermissionSetting)},
                {EVENT_ID.MIC_ATTACHED_STATUS, new HciEventInfo(ADDRESS.RX, EVENT_TYPE.GET | EVENT_TYPE.RET | EVENT_TYPE.NTFY_ACTIVE,
                    headsetParam.part3.micAttachedStatus)},
            };
        }

        /// <summary>
        /// 送信負荷を下げるために、送信したヘッドセットイベントのset、getの最大送信回数をクリアする
        /// </summary>
        public void ClearSendingNumber()
        {
            // Resets both counters of every entry to zero; only the inner dictionaries change, and
            // eventTable itself is not modified.
            foreach (var key in eventTable.Keys.ToList())
            {
                var sendingInfo = eventTable[key].SendingNumber;
                sendingInfo[EVENT_TYPE.SET] = 0;
                sendingInfo[EVENT_TYPE.GET] = 0;
            }
        }

        /// <summary>
        /// 接続先デバイスとのセッションを開始します。
        /// </summary>
        public override void OpenPort(UsbDeviceChangedEventArgs e)
        {
            // Drops any partial packet from a previous session and restarts the state machine at a
            // one-byte read before the base opens the device, so the first byte received is taken
            // as a packet type.
            ReceiveData.Clear();
            ReceiveIndex = 0;
            ReceiveSize = 1;
            _receivePhase = RECEIVE_PHASE.WAIT_HCI_PACKET_TYPE;
            base.OpenPort(e);
        }

        /// <summary>
        /// 指定したバイト数を受信したら呼ばれます。
        /// かならずoverrideして、次の受信バイト数を指定してReceiveIndexを適切に設定する。
        /// </summary>
        protected override void OnReceiveSizeCompleted()
        {
            // Each phase sets ReceiveIndex to the number of bytes already held and ReceiveSize to
            // the new total to wait for. For a command with parameter length 8: size 1 reads the
            // type, size 4 reads the header, and size 4+8=12 reads the rest. The packet is then
            // dispatched and the state returns to size 1.
            switch (_receivePhase)
            {
                case RECEIVE_PHASE.WAIT_HCI_PACKET_TYPE:
                    switch ((HCI_PACKET_TYPE)ReceiveData[HCI_PACKET_TYPE_INDEX])
                    {
                        case HCI_PACKET_TYPE.COMMAND:
                            ReceiveIndex = ReceiveSize;
                            ReceiveSize = PC_HEADER_LENGTH;
                            _receivePhase = RECEIVE_PHASE.WAIT_PARAM_LENGTH;
                            return;
                        case HCI_PACKET_TYPE.EVENT:
                            ReceiveIndex = ReceiveSize;
                            ReceiveSize = HEADSET_HEADER_LENGTH;
                            _receivePhase = RECEIVE_PHASE.WAIT_PARAM_LENGTH;
                            return;
                        // An unknown type byte is dropped while the phase and sizes stay as they
                        // are, so the next byte is read as a new type.
                        default:
                            ErrorNotify(RESULT.INVALID_HCI_FORMAT_HEADER);
                            ReceiveData.Clear();
                            return;
                    }
                case RECEIVE_PHASE.WAIT_PARAM_LENGTH:
                    ReceiveIndex = ReceiveSize;
                    // The last header byte is the parameter length, which is added to the header
                    // size: an event header with length 9 gives 3+9=12.
                    ReceiveSize += ReceiveData[ReceiveSize - 1];
                    _receivePhase = RECEIVE_PHASE.WAIT_LAST_DATA;
                    return;
                case RECEIVE_PHASE.WAIT_LAST_DATA:

                    switch ((HCI_PACKET_TYPE)ReceiveData[HCI_PACKET_TYPE_INDEX])
                    {
                        case HCI_PACKET_TYPE.COMMAND:
                            // The opcode is little-endian in bytes 1 and 2.
                            var opCode = (ushort)((ReceiveData[2] << 8) | ReceiveData[1]);
                            // The upper six bits, the OGF as HciCommandPacket splits them, must
                            // all be set. Exactly 0xfc00, OCF zero, is the headset command and
                            // needs the full 12-byte layout; any other OCF in this group is parsed
                            // as an OTA command.
                            if ((opCode & 0xfc00) == 0xfc00)
                            {
                                if (opCode == 0xfc00)
                                {
                                    if (ReceiveSize >= 12)
                                    {
                                        OnHciDataReceived(new HciCommandPacket(ReceiveData));
                                    }
                                    else
                                    {
                                        ErrorNotify(RESULT.INVALID_OP_CODE_DATA);
                                    }
                                }
                                else
                                {
                                    OnHciDataReceived(new OtaCommandPacket(ReceiveData));
                                }
                            }
                            else
                            {
                                ErrorNotify(RESULT.INVALID_OP_CODE);
                            }
                            break;
                        case HCI_PACKET_TYPE.EVENT:
                            // An event code equal to HciEventPacket.EVENT_CODE_VALUE marks a
                            // headset event; if it is shorter than 12 bytes it is dropped without
                            // an error. The OTA event code together with the expected byte 3 value
                            // marks an OTA event, which needs 7 bytes.
                            if (ReceiveData[1] == HciEventPacket.EVENT_CODE_VALUE)
                            {
                                if (ReceiveSize >= 12)
                                {
                                    OnHciDataReceived(new HciEventPacket(ReceiveData));
                                }
                            }
                            else if ((ReceiveData[1] == OtaEventPacket.EVENT_CODE_VALUE)
                                && (ReceiveData[3] == OtaEventPacket.NUM_HCI_COMMAND_PACKETS_VALUE))
                            {
                                if (ReceiveSize >= 7)
                                {
                                    OnHciDataReceived(new OtaEventPacket(ReceiveData));
                                }
                            }
                            else
                            {
                                ErrorNotify(RESULT.INVALID_EVENT_DATA);
                            }
                            break;
                        default:
                            ErrorNotify(RESULT.INVALID_PACKET_TYPE);
                            break;
                    }

                    // Every complete packet, parsed or rejected, ends here. Packet objects have
                    // already read or copied what they need, so the buffer is cleared and the
                    // state machine returns to a one-byte type read.
                    ReceiveData.Clear();
                    ReceiveIndex = 0;
                    ReceiveSize = 1;
                    _receivePhase = RECEIVE_PHASE.WAIT_HCI_PACKET_TYPE;
                    return;
            }
        }

        /// <summary>
        /// Raises both the protocol error event and the headset error event with the same code,
        /// each queued on the dispatcher.
        /// </summary>
        private void ErrorNotify(RESULT result)
        {
            OnHciError(result);
            OnHciHeadsetError(result);
        }

        /// <summary>
        /// Queues the event on the application dispatcher at its default priority, so handlers run
        /// on the UI thread after this call returns; with no current application or dispatcher,
        /// nothing is raised.
        /// </summary>
        protected virtual void OnHciDataReceived(HciPacketBase packet)
        {
            App.Current?.Dispatcher?.InvokeAsync(() =>
            {
                HciDataReceived?.Invoke(this, new HciDataEventArgs(packet));
            });
        }

        protected void OnHciEnumeration(HciPacketBase packet)
        {
            // Same as OnHciDataReceived but at Background priority, so enumeration handlers run
            // after pending higher-priority dispatcher work such as input and rendering.
            App.Current?.Dispatcher?.InvokeAsync(() =>
            {
                HciEnumeration?.Invoke(this, new HciDataEventArgs(packet));
            }, System.Windows.Threading.DispatcherPriority.Background);
        }

        protected virtual void OnHciError(RESULT result)
        {
            App.Current?.Dispatcher?.InvokeAsync(() =>
            {
                HciError?.Invoke(this, new HciErrorEventArgs(result));
            });
        }

        protected virtual void OnHciHeadsetError(RESULT result)
        {
            App.Current?.Dispatcher?.InvokeAsync(() =>
            {
                HciHeadsetError?.Invoke(this, new HciErrorEventArgs(result));
            });
        }

        /// <summary>
        /// Builds a 16-bit key ID whose high byte is the given byte and whose low byte is that byte
        /// XOR protectionId: 0x12 with protectionId 0x34 gives 0x1226.
        /// </summary>
        protected ushort GetSonyKeyId(byte sonyKeyIdHighByte, byte protectionId)
        {
            return (ushort)((sonyKeyIdHighByte << 8) | (sonyKeyIdHighByte ^ protectionId));
        }
    }
}
