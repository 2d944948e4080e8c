/*
 * Drives a firmware update over the RACE protocol, checking packets as they are sent and received.
 * Request methods build their payloads and pass them to SendCommand. Once a cancel is under way,
 * SendCommand replaces any request with a cancel aimed at a side not yet cancelled. OnRaceSend
 * starts the response timer and, for earbud traffic, the current side's notify timer;
 * OnRaceReceived stops them as responses and notifies arrive. Errors, timeouts and disconnects all
 * feed the shared CancelManagement instance, and the cancel sequence ends by raising
 * UpdateCanceled. A FOTA-mode RequestTxStateToFota must come first, because it resets cancel state
 * and switches on receive handling.
 */
using FwUpdateSharedLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace EarbudsFwUpdate
{
    internal class RaceCommunicationProtocol : RaceCommunication
    {
        // TX -> Headset command
        private const int FW_REVISION_SIZE = 32;
        // TX <- Headset response
        private const double RESPONSE_TIMEOUT_MS = 180 * 1000;
        // RX <- Headset notify
        private const double NOTIFY_TIMEOUT_MS = 180 * 1000;
        /// <summary>
        /// Reflects the last TX state request: true after a FOTA-mode request, false after any
        /// other mode.
        /// </summary>
        protected bool IsEnteredFota { get; private set; }
        /// <summary>
        /// Set only by a FOTA-mode request; until then OnRaceReceived passes packets to the base
        /// class and handles nothing further.
        /// </summary>
        protected bool IsStarted { get; private set; }
        /// <summary>
        /// Raised after a sent packet with a data, command or dongle-command ID has been parsed;
        /// other IDs reach the base class without raising it.
        /// </summary>
        protected event EventHandler<RacePacketBase>? RaceSend;
        /// <summary>
        /// Raised only for successful responses and notifies, and only while no cancel is
        /// executable.
        /// </summary>
        protected event EventHandler<RacePacketBase>? RaceReceived;
        protected event EventHandler<RaceDataEventArgs>? RaceError;
        /// <summary>
        /// Carries the CancelReason of the shared CancelManagement when the cancel sequence
        /// finishes.
        /// </summary>
        protected event EventHandler<ErrorCodes>? UpdateCanceled;
        /// <summary>
        /// Replaced by a fresh instance on every FOTA-mode request, so cancel flags from an earlier
        /// session do not carry over.
        /// </summary>
        private CancelManagement cancelManage;
        /// <summary>
        /// One response timer serves both sides, while notify timers are kept per side because each
        /// notify names its own Target.
        /// </summary>
        private readonly System.Timers.Timer responseTimeoutTimer;
        private readonly System.Timers.Timer notifyMainTimeoutTimer;
        private readonly System.Timers.Timer notifySubTimeoutTimer;

        protected RaceCommunicationProtocol() : base()
        {
            cancelManage = new CancelManagement();
            responseTimeoutTimer = new System.Timers.Timer();
            responseTimeoutTimer.Interval = RESPONSE_TIMEOUT_MS;
            responseTimeoutTimer.Elapsed += ResponseTimeoutTimer_Elapsed;
            notifyMainTimeoutTimer = new System.Timers.Timer();
            notifyMainTimeoutTimer.Interval = NOTIFY_TIMEOUT_MS;
            notifyMainTimeoutTimer.Elapsed += NotifyMainTimeoutTimer_Elapsed;
            notifySubTimeoutTimer = new System.Timers.Timer();
            notifySubTimeoutTimer.Interval = NOTIFY_TIMEOUT_MS;
            notifySubTimeoutTimer.Elapsed += NotifySubTimeoutTimer_Elapsed;
        }

        protected override void ClosePort()
        {
            // Timers stop before the port closes, so no timeout handler runs its cancel logic for
            // a closed port.
            StopAllTimer();
            base.ClosePort();
        }

        protected override void TxDisconnected(object? sender, System.ComponentModel.Win32Exception e)
        {
            StopAllTimer();
            base.TxDisconnected(sender, e);
            // The empty array means no packet is attached; the Win32 message becomes the error
            // text.
            OnRaceError(Array.Empty<byte>(), false, ErrorCodes.ErrDeviceIO, e.Message);
        }

        /// <summary>
        /// Unregisters the device when it is disconnected.
        /// </summary>
        private void TargetDisconected(TARGET target)
        {
            StopNotifyTimer(target);
            // Setting both flags lets the cancel sequence skip this side: SendCommand will not aim
            // a cancel at it, and OnRaceReceived stops waiting for its cancel notify.
            cancelManage.Canceled[target] = true;
            cancelManage.ReceivedCanceledNotify[target] = true;
        }

        /// <summary>
        /// Notification of connection status received
        /// </summary>
        /// <param name="status"></param>
        public virtual void RxConnectStatusChanged(HeadsetParam.__2GHzConnectStatus status)
        {
            bool isCancel = false;
            bool isCancelLeft = false;
            // A side counts as gone for any status other than Connected. For example, if Main is
            // connected and the right-hand status is not, only Sub is marked and ProcessCancel
            // runs, but UpdateCanceled is not raised.
            if (status.connectionStatus != (byte)HeadsetParam.__2GHzConnectStatus.Status.Connected)
            {
                TargetDisconected(TARGET.Main);
                isCancel = true;
            }
            if (status.connectionStatusRight != (byte)HeadsetParam.__2GHzConnectStatus.Status.Connected)
            {
                TargetDisconected(TARGET.Sub);
                isCancelLeft = true;
            }
            if (isCancel || isCancelLeft)
            {
                ProcessCancel(ErrorCodes.ErrDeviceIO);
                // UpdateCanceled needs both sides gone and Enable still set; NotifyCanceled then
                // clears Enable.
                if (isCancel && isCancelLeft && cancelManage.Enable)
                {
                    NotifyCanceled();
                }
            }
        }

        /// <summary>
        /// Picks the notify timer for the given side; any other TARGET value starts nothing.
        /// </summary>
        private void StartNotifyTimer(TARGET target)
        {
            switch (target)
            {
                case TARGET.Main:
                    notifyMainTimeoutTimer.Start();
                    break;
                case TARGET.Sub:
                    notifySubTimeoutTimer.Start();
                    break;
            }
        }

        private void StopNotifyTimer(TARGET target)
        {
            switch (target)
            {
                case TARGET.Main:
                    notifyMainTimeoutTimer.Stop();
                    break;
                case TARGET.Sub:
                    notifySubTimeoutTimer.Stop();
                    break;
            }
        }

        private void StopAllTimer()
        {
            responseTimeoutTimer.Stop();
            notifyMainTimeoutTimer.Stop();
            notifySubTimeoutTimer.Stop();
        }

        private void NotifyCanceled()
        {
            // Timers stop and Enable is cleared before UpdateCanceled is raised;
            // RxConnectStatusChanged checks Enable before calling here.
            StopAllTimer();
            if (cancelManage != null)
            {
                cancelManage.Enable = false;
                UpdateCanceled?.Invoke(this, cancelManage.CancelReason);
            }
        }

        protected void ProcessCancel(ErrorCodes reason)
        {
            // Only records the reason in the shared CancelManagement; no cancel command is sent
            // from here.
            cancelManage?.Cancel(reason, nameof(ProcessCancel));
        }

        #region Timer Elapsed Handlers
        /// <summary>
        /// When no response arrives in time, the timer stops itself and records the timeout, then
        /// ends the update through NotifyCanceled without sending a cancel to either side.
        /// </summary>
        private void ResponseTimeoutTimer_Elapsed(object? sender, System.Timers.ElapsedEventArgs e)
        {
            responseTimeoutTimer.Stop();
            CallBackMessageLog.OutputLogExcute($"Response(0x5B) recieve timeout. ({RESPONSE_TIMEOUT_MS}ms)");
            ErrorCodes errorCode = ErrorCodes.ErrDeviceResponseTimeout;
            cancelManage?.Cancel(errorCode, nameof(ResponseTimeoutTimer_Elapsed));
            NotifyCanceled();
        }

        private void NotifyMainTimeoutTimer_Elapsed(object? sender, System.Timers.ElapsedEventArgs e)
        {
            NotifyTimeoutTimer_ElapsedBase(TARGET.Main);
        }

        private void NotifySubTimeoutTimer_Elapsed(object? sender, System.Timers.ElapsedEventArgs e)
        {
            NotifyTimeoutTimer_ElapsedBase(TARGET.Sub);
        }

        private void NotifyTimeoutTimer_ElapsedBase(TARGET target)
        {
            // The silent side is treated as disconnected first, so the cancel sequence skips it.
            // If a cancel is executable, the update ends when every side is already cancelled;
            // otherwise a cancel goes to the remaining side. If no cancel is executable, the
            // timeout is reported as a RaceError.
            TargetDisconected(target);
            CallBackMessageLog.OutputLogExcute($"{target} side Notify(0x5D) recieve timeout. ({NOTIFY_TIMEOUT_MS}ms)");
            ErrorCodes errorCode = ErrorCodes.ErrDeviceNotifyTimeout;
            cancelManage.Cancel(errorCode, nameof(NotifyTimeoutTimer_ElapsedBase));
            if (cancelManage.IsCancelExcutable)
            {
                if (cancelManage.Canceled.All(t => t.Value))
                {
                    NotifyCanceled();
                }
                else
                {
                    RequestFwUpdateCancel();
                }
            }
            else
            {
                OnRaceError(Array.Empty<byte>(), false, errorCode);
            }
        }
        #endregion

        #region Request Command
        protected RESULT RequestTxStateToFota(MODE mode)
        {
            // FOTA mode starts a fresh session: a new CancelManagement with Enable set, and
            // receive handling switched on.
            if (mode == MODE.FOTA)
            {
                cancelManage = new CancelManagement();
                cancelManage.Enable = true;
                IsStarted = true;
                IsEnteredFota = true;
            }
            else
            {
                IsEnteredFota = false;
            }
            return SendCommand(isTx: true, mode: mode);
        }

        protected RESULT RequestFwPackageSendStart(string fwRevision, uint fwTotalSize, bool isTransferringVersionDifferent)
        {
            if (isTransferringVersionDifferent)
            {
                // When the version being sent differs, the current Target is marked disconnected
                // and cancelled, so the cancel path in SendCommand will skip it.
                TargetDisconected(Target);
            }
            // Payload is the ASCII revision padded with zeros to 32 bytes, then fwTotalSize as
            // four bytes. Example: "1.2.3" gives 5 bytes plus 27 zeros, then 4 size bytes, 36
            // bytes in all.
            List<byte> list = new List<byte>();
            var bytes = Encoding.ASCII.GetBytes(fwRevision);
            list.AddRange(bytes);
            var padding = FW_REVISION_SIZE - bytes.Length;
            if (padding > 0)
            {
                list.AddRange(new byte[padding]);
            }
            list.AddRange(BitConverter.GetBytes(fwTotalSize));
            return SendCommand(id: COMMAND_ID.TO_BUDS_REQUEST_FW_PACKAGE_SEND_START, data: list.ToArray());
        }

        protected RESULT SetBlockInfo(ushort blockNumber, ushort crc)
        {
            var list = new List<byte>();
            list.AddRange(BitConverter.GetBytes(blockNumber));
            // The block number keeps BitConverter's byte order while the CRC bytes are reversed;
            // on a little-endian machine, block 1 with crc 0x1234 goes out as 0x01, 0x00, 0x12,
            // 0x34.
            list.AddRange(BitConverter.GetBytes(crc).Reverse());
            return SendCommand(id: COMMAND_ID.TO_BUDS_SET_BLOCK_INFO, data: list.ToArray());
        }

        protected RESULT RequestFwUpdateStart()
        {
            // Clearing Enable here also stops RxConnectStatusChanged from raising UpdateCanceled
            // when both sides later drop.
            cancelManage.Enable = false;
            return SendCommand(id: COMMAND_ID.TO_BUDS_REQUEST_FW_UPDATE_START);
        }

        protected RESULT RequestUpdateStatusCheck()
        {
            return SendCommand(id: COMMAND_ID.TO_BUDS_REQUEST_UPDATE_STATUS_CHECK);
        }

        protected RESULT RequestFwUpdateCancel()
        {
            // Sends a cancel only while CancelManagement allows it; otherwise it logs and returns
            // OK without sending anything.
            if (cancelManage.IsCancelExcutable)
            {
                return SendCommand(id: COMMAND_ID.TO_BUDS_REQUEST_FW_UPDATE_CANCEL);
            }
            CallBackMessageLog.OutputLogExcute("Cancel not excute. (cancel is disabled.)");
            return RESULT.OK;
        }

        protected RESULT RequestFotaState()
        {
            return SendCommand(id: COMMAND_ID.TO_BUDS_REQUEST_FOTA_STATE);
        }

        protected RESULT SendFwData(byte[] data)
        {
            // Raw firmware bytes pass through SendCommand with no ID, so they go out as RX data
            // unless a cancel is under way.
            return SendCommand(data: data);
        }

        /// <summary>
        /// Chooses the send path. While a cancel is executable, or when a cancel is asked for, any
        /// request is replaced by a cancel. Otherwise TX commands use mode, requests with an ID go
        /// as RX commands, and calls without an ID send data.
        /// </summary>
        private RESULT SendCommand(bool isTx = false, MODE? mode = null, COMMAND_ID? id = null, byte[]? data = null)
        {
            // Special processing when the cancel is being performed
            if (cancelManage.IsCancelExcutable || id == COMMAND_ID.TO_BUDS_REQUEST_FW_UPDATE_CANCEL)
            {
                // error cancel excute
                if (cancelManage.Canceled[Target])
                {
                    // Change to the other target
                    Target = Target == TARGET.Main ? TARGET.Sub : TARGET.Main;
                    // Example: Main is already cancelled and Sub is not, so Target switches to
                    // Sub, Sub is marked and the cancel goes to Sub. If both are marked, nothing
                    // is sent and OK is returned.
                    if (cancelManage.Canceled[Target])
                    {
                        // BothCancel
                        CallBackMessageLog.OutputLogExcute("All side canceled.");
                        return RESULT.OK;
                    }
                }
                CallBackMessageLog.OutputLogExcute($"{Target} side cancelling...");
                // Marking the side before sending means the next cancel request moves on to the
                // other side.
                cancelManage.Canceled[Target] = true;
                id = COMMAND_ID.TO_BUDS_REQUEST_FW_UPDATE_CANCEL;
                return SendRxCommand((COMMAND_ID)id, null);
            }

            // mode is non-null here because RequestTxStateToFota is the only caller that sets
            // isTx, and it always passes a mode.
            if (isTx)
            {
                // TX Command
                return SendTxCommand((MODE)mode!);
            }
            else
            {
                return id is COMMAND_ID _id ? SendRxCommand(_id, data) : SendRxData(data);
            }
        }

        protected override void OnRaceSend(byte[] packet)
        {
            RacePacketBase? raceData = null;
            try
            {
                // Bytes 4 and 5 hold the RACE ID, the same header field that RacePacketBase reads.
                var raceId = (RACE_ID)Enum.ToObject(typeof(RACE_ID), BitConverter.ToUInt16(packet.Skip(4).Take(2).ToArray()));
                switch (raceId)
                {
                    // TX <- Headset (Rx Data packet)
                    case RACE_ID.BUDS_DATA:
                        // Data and command packets to the earbuds start both the response timer
                        // and the current side's notify timer; dongle commands expect only a
                        // response.
                        responseTimeoutTimer.Start();
                        StartNotifyTimer(Target);
                        raceData = new RaceRxDataPacket(packet);
                        break;
                    // TX <- Headset (Rx Command packet)
                    case RACE_ID.BUDS_COMMAND:
                        responseTimeoutTimer.Start();
                        StartNotifyTimer(Target);
                        raceData = new RaceRxCommandPacket(packet);
                        break;
                    // TX -> Headset (Tx Command packet)
                    case RACE_ID.DONGLE_COMMAND:
                        responseTimeoutTimer.Start();
                        raceData = new RaceTxCommandPacket(packet);
                        break;
                    // TX <- Headset(Rx Notify packet)
                    case RACE_ID.BUDS_NOTIFY:
                        // Notify IDs start no timer and raise no RaceSend.
                        break;
                }
            }
            catch (Exception ex)
            {
                // A packet that fails to parse is reported and the method returns before
                // base.OnRaceSend, so the base class never sees it.
                OnRaceError(packet, true, ErrorCodes.ErrParseData, ex.Message);
                return;
            }
            base.OnRaceSend(packet);
            if (raceData is not null)
            {
                RaceSend?.Invoke(this, raceData);
            }
        }

        protected override void OnRaceReceived(byte[] packet)
        {
            RacePacketBase? raceData = null;
            ErrorCodes error = ErrorCodes.ErrSuccess;
            string? message = null;
            RACE_TYPE raceType = RACE_TYPE.UNKNOWN;
            // The base class sees every received packet, even before a session starts.
            base.OnRaceReceived(packet);
            if (!IsStarted)
            {
                return;
            }
            try
            {
                var raceId = (RACE_ID)Enum.ToObject(typeof(RACE_ID), BitConverter.ToUInt16(packet.Skip(4).Take(2).ToArray()));
                // Byte 1 is the RACE type. Packets of other types, or notifies with other IDs,
                // leave error at success and raceData null, so nothing is raised for them.
                raceType = (RACE_TYPE)Enum.ToObject(typeof(RACE_TYPE), packet[1]);
                switch (raceType)
                {
                    // RX <- TX (RX packet)
                    case RACE_TYPE.RESPONSE:
                        switch (raceId)
                        {
                            // TX <- Headset (RX Response packet)
                            case RACE_ID.BUDS_DATA:
                            case RACE_ID.BUDS_COMMAND:
                                // Any earbud response stops the shared response timer, whether or
                                // not its status is success.
                                responseTimeoutTimer.Stop();
                                var rxResp = new RaceRxResponsePacket(packet);
                                if (rxResp.IsSuccess())
                                {
                                    raceData = rxResp;
                                }
                                else
                                {
                                    error = ErrorCodes.ErrResponseStatus;
                                }
                                break;
                            // RX <- TX (TX Response packet)
                            case RACE_ID.DONGLE_COMMAND:
                                responseTimeoutTimer.Stop();
                                var txResp = new RaceTxResponsePacket(packet);
                                if (txResp.IsSuccess())
                                {
                                    raceData = txResp;
                                }
                                else
                                {
                                    error = ErrorCodes.ErrRxTxResponseStatus;
                                }
                                break;
                        }
                        break;
                    // RX <- TX (RX Notify packet)
                    case RACE_TYPE.NOTIFY:
                        if (raceId == RACE_ID.BUDS_NOTIFY)
                        {
                            var notify = new RaceRxNotifyPacket(packet);
                            // The notify's own Target decides which timer stops, so a notify from
                            // one side leaves the other side's timer running.
                            StopNotifyTimer(notify.Target);
                            if (notify.Data.IsCRCSuccess())
                            {
                                if (notify.Data.CommandId == COMMAND_ID.FROM_BUDS_REQUEST_FW_UPDATE_CANCEL)
                                {
                                    CallBackMessageLog.OutputLogExcute($"{notify.Target} side cancel notify recieved.");
                                    // This flag feeds the all-sides check below, which ends the
                                    // cancel sequence.
                                    cancelManage.ReceivedCanceledNotify[notify.Target] = true;
                                }

                                if (notify.Data.Payload is RaceNotifyPayload payload && payload.Response == RESPONSE_STATUS.SUCCESS)
                                {
                                    raceData = notify;
                                }
                                else
                                {
                                    error = ErrorCodes.ErrNotifyResponseStatus;
                                }
                            }
                            else
                            {
                                error = ErrorCodes.ErrRaceCrcFailed;
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                message = ex.Message;
                error = ErrorCodes.ErrParseData;
            }

            if (error != ErrorCodes.ErrSuccess)
            {
                // Every failure, including a parse exception, is recorded as a cancel reason.
                cancelManage?.Cancel(error, nameof(OnRaceReceived));
            }

            // While a cancel is executable, successful packets never reach RaceReceived; each
            // response or notify moves the cancel sequence on instead.
            if (cancelManage is not null && cancelManage.IsCancelExcutable)
            {
                // RX Response packet and error , and RX Notify packet and error
                if (raceType is RACE_TYPE.RESPONSE or RACE_TYPE.NOTIFY)
                {
                    // A CRC failure or a failed earbud response ends the update at once, as do
                    // cancel notifies from every side. Any other case sends another cancel, which
                    // SendCommand aims at a side not yet cancelled, or skips when both are.
                    if (error == ErrorCodes.ErrRaceCrcFailed || error == ErrorCodes.ErrResponseStatus ||
                        cancelManage.ReceivedCanceledNotify.All(t => t.Value))
                    {
                        NotifyCanceled();
                    }
                    else
                    {
                        RequestFwUpdateCancel();
                    }
                }
            }
            else if (error == ErrorCodes.ErrSuccess)
            {
                if (raceData is not null)
                {
                    RaceReceived?.Invoke(this, raceData);
                }
            }
            else
            {
                // Errors outside the cancel path go out as RaceError with no packet attached,
                // carrying the exception text when parsing failed.
                OnRaceError(Array.Empty<byte>(), false, error, message);
            }
        }

        protected override void OnRaceError(byte[] packet, bool isSend, ErrorCodes error, string? msg = null)
        {
            // Timers stop first, so the failed exchange does not later trigger a timeout cancel.
            StopAllTimer();
            base.OnRaceError(packet, isSend, error, msg);
            RaceError?.Invoke(this, new RaceDataEventArgs(packet, isSend, error, msg));
        }
        #endregion
    }
}
