/*
 * Queries the headset over HCI before and after the Rx update for the model, 2GHz connect status
 * and firmware version. Each query sends a GET and blocks on its own ManualResetEventSlim, which
 * the received-packet handler sets; results are then read from headsetParam. The connect check
 * uses the model read earlier, because statuses are taken per model, and connect status events are
 * also raised to subscribers.
 */
using System;
using System.Linq;
using System.Threading;
using FwUpdateSharedLib;
using static EarbudsFwUpdate.HeadsetParam;

namespace EarbudsFwUpdate
{
    /// <summary>
    /// FwUpdateForm HCI通信管理
    /// </summary>
    internal class FwUpdateHciCommunication : PcWidgetCommunication
    {
        /// <summary>
        /// A GET waits up to 1 s per attempt and retries only on timeout, so a silent device fails
        /// after about 30 s.
        /// </summary>
        private const int HCI_TIMEOUT_MS = 1000;
        private const int HCI_RETRY_COUNT = 30;
        /// <summary>
        /// After an update the version is read up to 10 times with a 10 s pause after each
        /// mismatch, about 100 s plus query time at most.
        /// </summary>
        private const int FW_VERSION_GET_TIMEOUT_MS = 10000;
        private const int FW_VERSION_GET_RETRY_COUNT = 10;

        private readonly string instanceID;
        private readonly ManualResetEventSlim _2GHzConnectStatusEvent;
        private readonly ManualResetEventSlim modelInfoEvent;
        private readonly ManualResetEventSlim fwVersionEvent;

        public event EventHandler<__2GHzConnectStatus> RxConnectStatusChanged;

        /// <summary>
        /// True when every status for the current model equals 1; Enumerable.All also returns true
        /// for an empty list.
        /// </summary>
        private bool isRXConnected => headsetParam._2GHzConnectStatus.GetParam(model).All(status => status == 1);
        private MODEL_ID model => (MODEL_ID)headsetParam.modelInfo.modelID;

        internal FwUpdateHciCommunication(string instanceID)
        {
            this.instanceID = instanceID;
            this.HciRetReceived += this.HciCommunication_HciReceived;
            this.fwVersionEvent = new ManualResetEventSlim(false);
            this.modelInfoEvent = new ManualResetEventSlim(false);
            this._2GHzConnectStatusEvent = new ManualResetEventSlim(false);
        }

        /// <summary>
        /// Returns OK only when the port is open, the model and status were read, every link reads
        /// 1, and the version was read. A failed port open is logged and returned as COMM_FAIL_COM.
        /// </summary>
        public ErrorCodes CheckUpdateIsPossible()
        {
            if (!IsOpen)
            {
                try
                {
                    OpenPort(instanceID);
                }
                catch (Exception ex)
                {
                    CallBackMessageLog.OutputLogExcute(ex.Message);
                    return ErrorCodes.COMM_FAIL_COM;
                }
            }

            // The model is read before pairing is checked, so isRXConnected uses the current
            // model value.
            ErrorCodes error = SendHciGetCommand(EVENT_ID.MODEL_INFO, this.modelInfoEvent);
            if (error != ErrorCodes.OK) return error;

            error = SendHciGetCommand(EVENT_ID._2GHZ_CONNECT_STATUS, this._2GHzConnectStatusEvent);
            if (error != ErrorCodes.OK) return error;
            if (!isRXConnected) return ErrorCodes.NO_PAIRING;

            return SendHciGetCommand(EVENT_ID.FW_VERSION, this.fwVersionEvent);
        }

        public ErrorCodes GetFwVersionAfterUpdate(ImageInfoManage.ImageEntry rxInfo)
        {
            if (!IsOpen)
            {
                try
                {
                    OpenPort(instanceID);
                }
                catch (Exception ex)
                {
                    CallBackMessageLog.OutputLogExcute(ex.Message);
                    return ErrorCodes.COMM_FAIL_COM;
                }
            }

            ErrorCodes error = SendHciGetCommand(EVENT_ID._2GHZ_CONNECT_STATUS, this._2GHzConnectStatusEvent);
            if (error != ErrorCodes.OK) return error;
            // After the update a missing link is reported as RX_DISCONNECTED rather than
            // NO_PAIRING.
            if (!isRXConnected) return ErrorCodes.RX_DISCONNECTED;

            for (int retry = 0; retry < FW_VERSION_GET_RETRY_COUNT; retry++)
            {
                error = SendHciGetCommand(EVENT_ID.FW_VERSION, this.fwVersionEvent);
                if (error != ErrorCodes.OK) break;

                bool topRetOk = this.headsetParam.fwVersion.GetVersion(true, out Version topVersion, out string top);
                bool bottomRetOk = this.headsetParam.fwVersion.GetVersion(false, out Version bottomVersion, out string bottom);

                CallBackMessageLog.OutputVersionLogExcute(true, false, "FwVersion(HCI)：" + top);
                CallBackMessageLog.OutputVersionLogExcute(false, false, "FwVersion(HCI)：" + bottom);
                CallBackMessageLog.OutputLogExcute($"upg version： {rxInfo.VersionString} " +
                    $"device version(left)： {top} " + $"device version(right)： {bottom}");

                // Both sides must parse and equal the image's VersionForCompare; otherwise the
                // result becomes HEADSET_FWVER_MISMATCH and the loop waits before reading again.
                if (topRetOk && bottomRetOk && rxInfo.VersionForCompare.CompareTo(topVersion) == 0 && rxInfo.VersionForCompare.CompareTo(bottomVersion) == 0)
                {
                    error = ErrorCodes.OK;
                    break;
                }

                error = ErrorCodes.HEADSET_FWVER_MISMATCH;
                Thread.Sleep(FW_VERSION_GET_TIMEOUT_MS);
            }

            // OK on a match, the send error that ended the loop, or HEADSET_FWVER_MISMATCH after
            // the last attempt.
            return error;
        }

        private ErrorCodes SendHciGetCommand(EVENT_ID eventId, ManualResetEventSlim resetEvent)
        {
            ErrorCodes error = ErrorCodes.OK;

            for (int index = 0; index < HCI_RETRY_COUNT; index++)
            {
                if (!this.IsOpen)
                {
                    error = ErrorCodes.COMM_FAIL_COM;
                    break;
                }

                // Reset before sending so a Set left from an earlier reply cannot satisfy this
                // wait.
                resetEvent.Reset();

                if (this.SendSelecttedCommand(EVENT_TYPE.GET, eventId) == RESULT.OK)
                {
                    if (resetEvent.Wait(HCI_TIMEOUT_MS))
                    {
                        error = ErrorCodes.OK;
                        break;
                    }
                    else
                    {
                        error = ErrorCodes.TIMEOUT_RESPONSE;
                    }
                }
                else
                {
                    // A write failure or a closed port ends at once; only a timeout leads to
                    // another attempt.
                    error = ErrorCodes.WRITE_ERROR;
                    break;
                }
            }

            return error;
        }

        private void HciCommunication_HciReceived(object sender, HciDataEventArgs e)
        {
            // Packets that are not HciEventPacket are ignored.
            if (e.Packet is not HciEventPacket hciPacket) return;

            switch (hciPacket.EventID)
            {
                case EVENT_ID._2GHZ_CONNECT_STATUS:
                    {
                        _2GHzConnectStatusEvent.Set();
                        // Raised for every connect status event, including events no GET asked
                        // for.
                        RxConnectStatusChanged?.Invoke(this, this.headsetParam._2GHzConnectStatus);
                    }
                    break;
                case EVENT_ID.MODEL_INFO:
                    {
                        this.modelInfoEvent.Set();
                    }
                    break;
                case EVENT_ID.FW_VERSION:
                    {
                        this.fwVersionEvent.Set();
                    }
                    break;
            }
        }
    }
}
