/*
 * Frames RACE packets and sends them through a RaceSerialPortWrapper, and rebuilds incoming bytes
 * into whole packets with a three-phase state machine driven by the length field. OpenPort must
 * run before any send; otherwise the send is logged as HidNotOpened and fails. Sends, receptions
 * and errors go through virtual hooks that log through HidLogger by default and that subclasses
 * can override.
 */
using FwUpdateSharedLib;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EarbudsFwUpdate
{
    /// <summary>
    /// Race通信処理
    /// </summary>
    class RaceCommunication
    {
        /// <summary>
        /// Race送信タイムアウト時間
        /// </summary>
        private const int RACE_SEND_TIMEOUT_MS = 10000;

        /// <summary>
        /// Raceの受信フェーズ
        /// </summary>
        private enum RECEIVE_PHASE
        {
            /// <summary>
            /// Waits for the first 2 bytes.
            /// </summary>
            WAIT_RACE_TYPE,
            /// <summary>
            /// Waits until 4 bytes are in, the last two being the little-endian length.
            /// </summary>
            WAIT_PARAM_LENGTH,
            /// <summary>
            /// Waits until the header and the declared length have all arrived.
            /// </summary>
            WAIT_LAST_DATA
        }

        /// <summary>
        /// モード変更コマンドデータ
        /// </summary>
        private readonly byte[] CHANGE_MODE_COMMAND_DATA = { 0x12, 0x00 };

        /// <summary>
        /// Raceコマンド種別
        /// </summary>
        protected const int RACE_TYPE_INDEX = 1;

        /// <summary>
        /// Raceコマンド識別
        /// </summary>
        protected const int RACE_ID_INDEX = 4;

        /// <summary>
        /// Bud受信コマンドサイズ
        /// </summary>
        private const int BUDS_COMMAND_DATA_MIN_SIZE = 3;

        /// <summary>
        /// Dongle受信コマンドサイズ
        /// </summary>
        private const int DONGLE_COMMAND_DATA_MIN_SIZE = 5;

        /// <summary>
        /// 受信サイズ：RaceType部分
        /// </summary>
        private const int RACE_TYPE_RECEIVE_SIZE = 2;

        /// <summary>
        /// 受信サイズ：パラメータ数（下位）
        /// </summary>
        private const int RACE_PARAM_LENGTH_RECEIVE_SIZE = 4;

        /// <summary>
        /// コマンド情報
        /// </summary>
        protected TARGET Target;

        /// <summary>
        /// 受信データ
        /// </summary>
        private List<byte> receiveData = new List<byte>();

        /// <summary>
        /// 受信バイト数（初期値は、RaceTypeの部分の2byteで初期化）
        /// </summary>
        private int receiveSize = RACE_TYPE_RECEIVE_SIZE;

        /// <summary>
        /// SerialPortを再定義
        /// </summary>
        private RaceSerialPortWrapper serialPort;

        /// <summary>
        /// 受信フェーズを初期化
        /// </summary>
        private RECEIVE_PHASE receivePhase = RECEIVE_PHASE.WAIT_RACE_TYPE;

        /// <summary>
        /// 実行状態
        /// </summary>
        public bool IsOpen
        {
            // Open means a wrapper exists and that wrapper holds an open handle.
            get { return (serialPort != null) && serialPort.IsOpen; }
        }

        /// <summary>
        /// 切断状態
        /// </summary>
        public bool Closing
        {
            // True while the wrapper's background teardown is still running.
            get { return (serialPort != null) && serialPort.Closing; }
        }

        /// <summary>
        /// 受信データを初期化
        /// </summary>
        private void InitReceiveData()
        {
            // Resets the state machine to its start; this runs on open and after each complete
            // packet.
            receiveData.Clear();
            receiveSize = RACE_TYPE_RECEIVE_SIZE;
            receivePhase = RECEIVE_PHASE.WAIT_RACE_TYPE;
        }

        /// <summary>
        /// ポートを開く
        /// </summary>
        /// <param name="portName">ポート名称</param>
        protected void OpenPort(string portName)
        {
            // Does nothing while a wrapper exists, even if that wrapper is closed.
            if (serialPort == null)
            {
                try
                {
                    CallBackMessageLog.OutputLogExcute("Race HID opening...");
                    // 受信バッファの初期化
                    InitReceiveData();

                    // シリアルポートオブジェクトを作成
                    serialPort = new RaceSerialPortWrapper();
                    // The name has to be set before Open, because PortName throws while the
                    // wrapper is open.
                    serialPort.PortName = portName;
                    // Sets the 10-second limit for the wait in WriteFile.
                    serialPort.WriteTimeout = RACE_SEND_TIMEOUT_MS;

                    // データ受信ハンドラ登録
                    serialPort.DataReceived += ReceiveData;
                    // The handlers are attached before Open so that no early data or disconnect
                    // goes unseen.
                    serialPort.Disconnected += TxDisconnected;
                    serialPort.Open();
                    CallBackMessageLog.OutputLogExcute("Race HID opened.");
                }
                catch
                {
                    // Disposes the wrapper and clears the field, so the next OpenPort starts
                    // afresh.
                    ClosePort();
                    throw;
                }
            }
        }

        /// <summary>
        /// RaceTxのモード変更
        /// </summary>
        /// <param name="mode">TXモード</param>
        /// <returns>送信結果</returns>
        protected RESULT SendTxCommand(MODE mode)
        {
            // Builds the dongle mode-change command: a fixed two-byte command body plus the
            // requested mode, with the length set to 5.
            var packet = new RaceTxCommandPacket
            {
                Indicator = RACE_INDICATOR.DONGLE,
                RaceType = RACE_TYPE.COMMAND_WITH_RESPONSE,
                Length = 0x05,
                ID = RACE_ID.DONGLE_COMMAND,
                Data = CHANGE_MODE_COMMAND_DATA,
                Mode = mode
            };
            return SendCommand(packet);
        }

        /// <summary>
        /// Builds a command for the buds. A null payload becomes empty, Convert.ToByte throws
        /// OverflowException for a payload over 255 bytes, the CRC is computed after all other
        /// fields are set, and Length is the serialized data length plus 3 (10 bytes give 13).
        /// </summary>
        protected RESULT SendRxCommand(COMMAND_ID commandId, byte[] payload = null)
        {
            payload ??= System.Array.Empty<byte>();
            var d = new RaceData
            {
                CommandId = commandId,
                PayloadSize = Convert.ToByte(payload.Length),
                Payload = new RaceCommandPayload(payload),
            };
            d.CRC = d.GetCRC();
            var packet = new RaceRxCommandPacket
            {
                Indicator = RACE_INDICATOR.BUDS,
                RaceType = RACE_TYPE.COMMAND_WITH_RESPONSE,
                Length = Convert.ToUInt16(d.ToArray().Length + 3),
                ID = RACE_ID.BUDS_COMMAND,
                Target = Target,
                Data = d
            };
            return SendCommand(packet);
        }

        protected RESULT SendRxData(byte[] data)
        {
            // The copy is used only for its length; the packet wraps the original array.
            var d = data.ToArray();
            var packet = new RaceRxDataPacket
            {
                Indicator = RACE_INDICATOR.BUDS,
                RaceType = RACE_TYPE.COMMAND_WITH_RESPONSE,
                Length = Convert.ToUInt16(d.Length + 3),
                ID = RACE_ID.BUDS_DATA,
                Target = Target,
                Data = new RaceDataBase(data)
            };
            return SendCommand(packet);
        }

        /// <summary>
        /// RaceTxを閉じる
        /// </summary>
        protected virtual void ClosePort()
        {
            // This is logged even when there is no wrapper to close.
            CallBackMessageLog.OutputLogExcute("Race HID closing...");
            if (serialPort != null)
            {
                // Disposing runs the wrapper's Close, which finishes its teardown in the
                // background.
                serialPort.Dispose();
                serialPort = null;
            }
        }

        /// <summary>
        /// packetを送信する
        /// </summary>
        /// <param name="packet">Racパケット</param>
        /// <returns>送信結果</returns>
        private RESULT SendCommand(RacePacketBase packet)
        {
            // パケットをByte配列化する
            byte[] data = packet.ToArray();

            // Byte配列の先頭にTargetを追加
            List<byte> sendData = new List<byte>();
            // A TARGET_DEVICE.LOCAL byte goes before the packet bytes; the logging hooks get the
            // packet without this prefix.
            sendData.Add((byte)TARGET_DEVICE.LOCAL);
            sendData.AddRange(data);

            try
            {
                // When the port is not open, the send is reported as HidNotOpened and returns
                // TIMEOUT_ERROR.
                if (IsOpen)
                {
                    serialPort.Write(sendData.ToArray(), 0, sendData.Count);
                }
                else
                {
                    // HIDオープン前に送信処理が実行された場合
                    OnRaceError(data, true, ErrorCodes.HidNotOpened);
                    return RESULT.TIMEOUT_ERROR;
                }
            }
            catch (Exception e)
            {
                // Any write exception, such as the TimeoutException thrown by WriteFile, is
                // reported as HidWriteFileError.
                OnRaceError(data, true, ErrorCodes.HidWriteFileError, e.Message);
                return RESULT.TIMEOUT_ERROR;
            }

            // OnRaceSend runs only after a successful write.
            OnRaceSend(data);
            return RESULT.OK;
        }

        /// <summary>
        /// データの受信処理
        /// </summary>
        /// <param name="sender">オブジェクト情報</param>
        /// <param name="e">イベント情報</param>
        private void ReceiveData(object sender, EventArgs e)
        {
            // 受信データが存在する場合
            while (IsOpen && serialPort.BytesToRead > 0)
            {
                // Reads one byte at a time while data is queued, and each time checks whether the
                // current phase's target count has been reached.
                receiveData.Add((byte)serialPort.ReadByte());

                // 指定バイト数を受信したらフェーズ進行
                if (receiveData.Count == receiveSize)
                {
                    switch (receivePhase)
                    {
                        case RECEIVE_PHASE.WAIT_RACE_TYPE:
                            // After 2 bytes, the target becomes 4 so that the length field can
                            // arrive.
                            receiveSize = RACE_PARAM_LENGTH_RECEIVE_SIZE;
                            receivePhase = RECEIVE_PHASE.WAIT_PARAM_LENGTH;
                            break;
                        case RECEIVE_PHASE.WAIT_PARAM_LENGTH:
                            // Reads the ushort at index 2 and adds it to the target: for bytes xx
                            // yy 06 00 the target becomes 4 + 6 = 10, so the packet is complete
                            // after 6 more bytes.
                            receiveSize += BitConverter.ToUInt16(receiveData.ToArray(), receiveSize - sizeof(ushort));
                            receivePhase = RECEIVE_PHASE.WAIT_LAST_DATA;
                            break;
                        case RECEIVE_PHASE.WAIT_LAST_DATA:
                            // The full packet, header included, goes to the hook, and then the
                            // state resets for the next packet.
                            OnRaceReceived(receiveData.ToArray());
                            InitReceiveData();
                            break;
                        default:
                            // Any phase value outside the three known ones is reported and the
                            // state is reset.
                            OnRaceError(receiveData.ToArray(), false, ErrorCodes.ReceivePhaseError);
                            InitReceiveData();
                            break;
                    }
                }
            }
        }

        protected virtual void TxDisconnected(object sender, System.ComponentModel.Win32Exception e)
        {
            // By default a disconnect is only logged, with the Win32 message.
            CallBackMessageLog.OutputLogExcute($"Win32 error ({e.Message})");
        }

        protected virtual void OnRaceSend(byte[] packet)
        {
            // By default a sent packet is logged as a RACE send with no error.
            HidLogger.OutputLog(true, true, packet, ErrorCodes.NoError);
        }

        protected virtual void OnRaceReceived(byte[] packet)
        {
            // By default a received packet is logged as a RACE receive with no error.
            HidLogger.OutputLog(true, false, packet, ErrorCodes.NoError);
        }

        protected virtual void OnRaceError(byte[] packet, bool isSend, ErrorCodes error, string msg = null)
        {
            HidLogger.OutputLog(true, isSend, packet, error, msg);
            // After the hex log, the error code itself is passed to the message log.
            CallBackMessageLog.OutputLogExcute(error);
        }
    }
}
