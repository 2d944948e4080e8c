/*
 * Drives a firmware update of a pair of earbuds (Main/left and Sub/right) over a RACE-protocol HID
 * connection, sending the image in 4096-byte blocks. Start opens the device, waits, and asks it to
 * enter FOTA mode; after that the work is event-driven, with TX responses and RX notifies
 * dispatched by RaceReceivedEvent. Those events move the update through a status check (Sub first,
 * then Main), block-by-block transfer with CRC, update-start requests and a reconnect wait. Shared
 * fields hold the chunked image, the current 1-based block number and per-side progress, which
 * GetProgress folds into one percentage. OutputProgress is the single route back to the caller and
 * also ends the session on error, cancel or full completion.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using FwUpdateSharedLib;
using static FwUpdateSharedLib.ErrorCodes;
using System.ComponentModel;
using System.Linq;
using System.Timers;
using System.Threading.Tasks;
using Timer = System.Timers.Timer;

namespace EarbudsFwUpdate
{
    /// <summary>
    /// RACE通信を行うAPIクラスの実装
    /// </summary>
    internal class RaceCommunicationAPI : RaceCommunicationProtocol
    {
        // 接続処理関連
        private const int OPEN_WAIT = 2000;

        // RX データ関連
        private const int RX_DATA_PAYLOAD_MAX = 500;
        /// <summary>
        /// Image block size; the image is pre-split into blocks of this size in Start, and each
        /// block gets its own CRC and block number.
        /// </summary>
        private const int CHUNK_SIZE = 4096;
        /// <summary>
        /// Progress weights: two transfer sides at 0.46875 each plus reconnect at 0.0625 give 100 ×
        /// (0.46875 + 0.46875 + 0.0625) = 100% when every part is at 100.
        /// </summary>
        private const double RX_RECONNECT_PROGRESS_WEIGHT = 0.0625d;
        private const double RX_IMAGE_TRANSFER_PROGRESS_WEIGHT = 0.46875d;
        /// <summary>
        /// The reconnect wait is three minutes, advanced in 5-second timer ticks.
        /// </summary>
        private const double RX_RECONNECT_WAIT_MS = 3 * 60 * 1000d;
        private const double RX_RECONNECT_WAIT_INTERVAL_MS = 5 * 1000d;
        /// <summary>
        /// Evaluates to 100 / (180000 / 5000) = 100 / 36 ≈ 2.78 percentage points per tick, so the
        /// reconnect progress reaches 100 after about 36 ticks.
        /// </summary>
        private const double RX_RECONNECT_PROGRESS_INCREMENT_VALUE = 100d / (RX_RECONNECT_WAIT_MS / RX_RECONNECT_WAIT_INTERVAL_MS);

        /// <summary>
        /// 呼び出し元（アプリケーション）へのコールバック
        /// </summary>
        private readonly System.Action<ProgressArgs> callback;

        /// <summary>
        /// RX データ
        /// </summary>
        private List<byte[]>? rxChunks;
        /// <summary>
        /// Total image size in bytes, sent with the package-send-start request; the last block may
        /// be shorter than CHUNK_SIZE.
        /// </summary>
        private int rxImageLength;

        /// <summary>
        /// HIDデバイスのインスタンスID
        /// </summary>
        private string? instanceID;

        /// <summary>
        /// 対象のHIDデバイスを識別するIDを表現した文字列
        /// </summary>
        private string? idString;

        /// <summary>
        /// 進捗(%)
        /// </summary>
        private int rxMainProgress, rxSubProgress;
        /// <summary>
        /// Kept as a double so the fractional per-tick increments accumulate; rxReconnectProgress
        /// rounds it to an int for display and the 100% check.
        /// </summary>
        private double rxReconnectProgressDouble;
        private int rxReconnectProgress { get => Convert.ToInt32(rxReconnectProgressDouble); }

        /// <summary>
        /// 1-based block number shared by the Main and Sub transfers; it is overwritten from device
        /// notifies and reset to 1 when a fresh package send starts.
        /// </summary>
        private ushort blockNumber = 1;
        /// <summary>
        /// Converts the 1-based block number into an index into rxChunks, e.g. block 3 → index 2.
        /// </summary>
        private int chunkIndex => blockNumber - 1;

        // TX応答情報
        private RaceNotifyPayloadForUpdateStatusCheck? subUpdateStatus;

        /// <summary>
        /// True only between a successful Sub update-start request and the end of the reconnect
        /// wait; both the timer and the connect-status callback check it before completing.
        /// </summary>
        private bool isReconnectWaiting;
        /// <summary>
        /// System.Timers.Timer auto-resets by default, so Elapsed fires every 5 seconds on a pool
        /// thread until Stop is called.
        /// </summary>
        private readonly Timer rxReconnectWaitTimer = new Timer(RX_RECONNECT_WAIT_INTERVAL_MS);

        // FW更新対象情報
        private HeadsetParam.FwVersion? fwVersion;
        /// <summary>
        /// Parsed version of the image, compared against the device's current and partly
        /// transferred versions; Start fails with ERROR_INVALID_BUFFER if the entry has none.
        /// </summary>
        private System.Version? upgVersion;
        private string? upgVersionString;
        /// <summary>
        /// When false, IsUpdateRequiredVersion always reports that an update is needed, whatever
        /// version the device runs.
        /// </summary>
        private bool isVersionCompare;

        /// <summary>
        /// Stores the callback and device IDs and subscribes the handlers; all later progress is
        /// driven by these events and the reconnect timer.
        /// </summary>
        public RaceCommunicationAPI(DllMainArgs args) : base()
        {
            // 引数を受け入れ、プロパティに値を設定します
            this.callback = args.Callback;
            this.instanceID = args.InstanceID;
            // The VID/PID string is kept so TryOpen can look the device up again after its
            // instance ID changes.
            this.idString = FwData.GetIDString(args.VID, args.PID);

            this.RaceError += RaceErrorEvent;
            this.RaceReceived += RaceReceivedEvent;
            this.UpdateCanceled += UpdateCanceledEvent;

            // Each timer tick goes to CompletedRxReconnect with a non-null ElapsedEventArgs, which
            // is how that method tells a tick from a status-change call.
            this.rxReconnectWaitTimer.Elapsed += CompletedRxReconnect;
        }

        /// <summary>
        /// Fota（FW更新作業）を開始
        /// </summary>
        /// <param name="imageInfoManage"></param>
        /// <param name="fwVersion"></param>
        /// <returns></returns>
        public ErrorCodes Start(ImageInfoManage imageInfoManage, HeadsetParam.FwVersion fwVersion)
        {
            // Kept for the version checks made later, when status notifies arrive.
            this.fwVersion = fwVersion;
            // Only the first entry flagged for RX is used; without one the update cannot start.
            var imageEntry = imageInfoManage.Entries.FirstOrDefault(entry => entry.IsTargetRx);
            if (imageEntry == null)
            {
                // エラーメッセージはDLL呼出し側で出力可能なため、未実装
                return ERROR_SYSTEM_INVALID_PARAMETER;
            }
            // Example: a 10000-byte image becomes 3 blocks of 4096, 4096 and 1808 bytes.
            rxChunks = imageEntry.data.Chunk(CHUNK_SIZE).ToList();
            rxImageLength = imageEntry.data.Length;
            isVersionCompare = imageEntry.IsVersionCompareRequired;
            upgVersion = imageEntry.VersionForCompare;
            if (upgVersion == null)
            {
                return ERROR_INVALID_BUFFER;
            }
            upgVersionString = imageEntry.VersionString;

            // All progress parts are reset so a repeated Start reports from 0%.
            rxMainProgress = 0;
            rxSubProgress = 0;
            this.rxReconnectProgressDouble = 0;
            isReconnectWaiting = false;

            // FW Size
            CallBackMessageLog.OutputLogExcute($"RX FW TotalSize:{rxImageLength}byte, ({rxChunks.Count}chunks)");

            // TryOpen is only attempted if the port is closed, and success is judged by IsOpen
            // afterwards rather than by its return value.
            if (!IsOpen)
            {
                TryOpen();
            }
            if (IsOpen)
            {
                // Waits two seconds after opening before the first request; the rest of the update
                // continues in the event handlers after this method returns.
                Thread.Sleep(OPEN_WAIT);
                // The TX response to this request arrives in TxResponseReceivedEvent, which starts
                // the RX status check.
                RequestTxStateToFota(MODE.FOTA);
                return ERROR_SUCCESS;
            }
            else
            {
                return ERROR_INVALID_PARAMETER;
            }
        }

        /// <summary>
        /// Fotaを中断
        /// </summary>
        /// <param name="reason">エラー理由</param>
        public void Cancel(ErrorCodes reason)
        {
            // Delegates to the base class; the resulting code is mapped to a callback parameter in
            // UpdateCanceledEvent when the base raises UpdateCanceled.
            ProcessCancel(reason);
        }

        /// <summary>
        /// 対象のHIDデバイスへの接続処理
        /// </summary>
        /// <returns></returns>
        private bool Open()
        {
            // Failures of OpenPort are logged and turned into false instead of being propagated.
            try
            {
                CallBackMessageLog.OutputLogExcute("Open " + (instanceID ?? string.Empty));
                OpenPort(instanceID);
                return true;
            }
            catch (Exception ex)
            {
                CallBackMessageLog.OutputLogExcute(ex.Message ?? "");
                return false;
            }
        }

        /// <summary>
        /// 対象のHIDデバイスへの再接続処理
        /// </summary>
        private void TryOpen()
        {
            // First attempt uses the current instance ID.
            if (!IsOpen)
            {
                Open();
            }
            // On failure the port is closed and reopened under a freshly resolved instance ID,
            // because the ID can change after the earbuds reconnect.
            if (!IsOpen)
            {
                // Polls every 100 ms until any close in progress has finished, both before and
                // after the explicit Close, so the reopen does not overlap a close.
                while (Closing == true)
                {
                    Thread.Sleep(100);
                }
                Close();
                while (Closing == true)
                {
                    Thread.Sleep(100);
                }
                // RX再接続時にインスタンスIDが変わっているので、取り直す
                instanceID = RaceHidDevice.GetPortNames(idString)?.FirstOrDefault();
                Open();
            }
        }

        /// <summary>
        /// 対象のHIDデバイスへの接続解除処理
        /// </summary>
        public void Close()
        {
            ClosePort();
        }

        /// <summary>
        /// FotaModeから抜ける(通常モードへ戻す)
        /// </summary>
        public void CloseFota()
        {
            // Does nothing unless FOTA mode was entered; the TX response to the Normal-mode
            // request is reported as AllUpdDone in TxResponseReceivedEvent.
            if (IsEnteredFota)
            {
                TryOpen();
                if (IsOpen)
                {
                    RequestTxStateToFota(MODE.Normal);
                }
                else
                {
                    // Reporting Error also closes the port and stops the reconnect timer inside
                    // OutputProgress.
                    OutputProgress(CallbackParam.Error, ERROR_INVALID_PARAMETER);
                }
            }
        }

        /// <summary>
        /// RACE応答フレーム受信イベントを受け入れ処理します
        /// </summary>
        /// <param name="sender">イベントセンダー</param>
        /// <param name="e">パケットベース</param>
        private void RaceReceivedEvent(object? sender, RacePacketBase e)
        {
            // Packet types other than these two are ignored.
            switch (e)
            {
                case RaceTxResponsePacket p:
                    TxResponseReceivedEvent(sender, p);
                    break;
                case RaceRxNotifyPacket p:
                    RxNotifyReceivedEvent(sender, p);
                    break;
            }
        }

        /// <summary>
        /// TX応答イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TxResponseReceivedEvent(object? sender, RaceTxResponsePacket e)
        {
            // Any TX response while in FOTA starts the RX status check; one received outside FOTA
            // means the switch back to Normal mode finished, which ends the whole session.
            if (IsEnteredFota)
            {
                // 'TX' Fota状態遷移
                RxUpdate();
            }
            else
            {
                // 'TX' Normal状態遷移
                OutputProgress(CallbackParam.AllUpdDone, ERROR_SUCCESS);
            }
        }

        /// <summary>
        /// RX Notify受信イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RxNotifyReceivedEvent(object? sender, RaceRxNotifyPacket e)
        {
            // Only notifies carrying a RaceNotifyPayload are handled; the command ID selects the
            // step of the transfer state machine.
            switch (e.Data.Payload)
            {
                case RaceNotifyPayload p:
                    switch (e.Data.CommandId)
                    {
                        // Status replies arrive Sub first (RxUpdate asks Sub), then Main, so the
                        // Sub status is already stored when the Main reply is evaluated.
                        case COMMAND_ID.FROM_BUDS_REQUEST_UPDATE_STATUS_CHECK:
                            if (p is not RaceNotifyPayloadForUpdateStatusCheck updStatus)
                            {
                                break;
                            }

                            // The Sub reply is only stored here; it is evaluated later, once the
                            // Main reply has arrived.
                            if (e.Target == TARGET.Sub)
                            {
                                // Right (Sub) への応答
                                subUpdateStatus = updStatus;

                                // Left (Main) への問い合わせ
                                Target = TARGET.Main;
                                // Asks Main for its status so both sides' states are known before
                                // any transfer starts.
                                RequestUpdateStatusCheck();

                                break;
                            }

                            // Left (Main) への応答
                            if (!IsTransferCompleted(updStatus))
                            {
                                // 転送継続中
                                break;
                            }

                            // Main needs nothing more sent, so its share of progress is full.
                            rxMainProgress = 100;
                            OutputProgress(CallbackParam.Procesing, ERROR_SUCCESS);

                            // Right (Sub) 側の更新状態を確認
                            Target = TARGET.Sub;
                            // Target is switched to Sub first because IsTransferCompleted uses
                            // Target to pick which side's version and log to use.
                            if (!IsTransferCompleted(subUpdateStatus!))
                            {
                                // 転送継続中
                                break;
                            }
                            rxSubProgress = 100;
                            OutputProgress(CallbackParam.Procesing, ERROR_SUCCESS);

                            // If both sides already report CompletedUpgrade, the update is
                            // finished without any transfer: reconnect progress is set to 100 so
                            // the total reaches 100%.
                            if (updStatus.Status == UPDATE_STATUS.CompletedUpgrade
                                && subUpdateStatus!.Status == UPDATE_STATUS.CompletedUpgrade) {
                                // Fota完了
                                rxReconnectProgressDouble = 100;
                                OutputProgress(CallbackParam.Procesing, ERROR_SUCCESS);
                                // ERROR_FOTA_PROCESS_COMPLETED is mapped to HeadsetUpdDone in
                                // UpdateCanceledEvent.
                                ProcessCancel(ERROR_FOTA_PROCESS_COMPLETED);
                                RequestFwUpdateCancel();
                                break;
                            }

                            // 双方転送完了で、どちらかが更新に入ってない状況なのでMain(Left)へ更新要求を送信して終わる
                            RequestFwUpdateStart(TARGET.Main);
                            break;

                        // 転送確認を応答していいかIncrementalの各BLOCK転送前にお伺い
                        case COMMAND_ID.FROM_BUDS_REQUEST_FW_PACKAGE_SEND_START:
                            // The device asks for block info before each block; the reply carries
                            // the block number and the CRC16-CCITT of that 4096-byte block.
                            if (e.Target == TARGET.Sub)
                            {
                                // A package send start for the Sub earbud always begins a fresh
                                // transfer. The shared blockNumber therefore restarts at block 1
                                // before the CRC for the Sub side is computed.
                                blockNumber = 1;
                            }
                            // With blockNumber 1 this sends the CRC of rxChunks[0].
                            SetBlockInfo(blockNumber, CRCCalcurate.CRC16CCITT(rxChunks![chunkIndex]));
                            break;


                        // 前のブロックCRC結果確認（4096件毎に対象）
                        case COMMAND_ID.FROM_BUDS_SET_BLOCK_INFO:
                            {
                                // 分割送信
                                foreach (var chunk in rxChunks![chunkIndex].Chunk(RX_DATA_PAYLOAD_MAX).ToList())
                                {
                                    if (IsOpen)
                                    {
                                        SendFwData(chunk);
                                    }
                                }
                                break;
                            }

                        // 次のブロック送信の許可と進捗表示
                        case COMMAND_ID.FROM_BUDS_REQUEST_SEND_NEXT_BLOCK:
                            // The device reports the next block number it wants, and that becomes
                            // the new shared block number.
                            if (p is not RaceNotifyPayloadForNextBlockSendRequest blockInfo)
                            { break; }

                            // 送信ブロックNo.を更新
                            blockNumber = blockInfo.Blocknumber;

                            // MainとSub分けて、進捗表示を別々で更新
                            if (e.Target == TARGET.Main)
                            {
                                // Integer progress from blocks already done, e.g. next block 2 of
                                // 3 → index 1 → 1 × 100 / 3 = 33%.
                                rxMainProgress = chunkIndex * 100 / rxChunks!.Count;
                                OutputProgress(CallbackParam.Procesing, ERROR_SUCCESS);
                            }
                            else
                            {
                                rxSubProgress = chunkIndex * 100 / rxChunks!.Count;
                                OutputProgress(CallbackParam.Procesing, ERROR_SUCCESS);
                            }

                            // 未送信のブロックが残っていれば次のブロックを送信
                            if (chunkIndex < rxChunks.Count)
                            {
                                // Begins the next block by sending its number and CRC; its data is
                                // sent when SET_BLOCK_INFO comes back.
                                SetBlockInfo(blockNumber, CRCCalcurate.CRC16CCITT(rxChunks[chunkIndex]));
                                break;
                            }

                            // 全ブロック送信完了していれば定型文出力
                            CallBackMessageLog.OutputUpdateStatusExcute(e.Target == TARGET.Main, "TransferCompleted.");

                            // Main
                            if (e.Target == TARGET.Main)
                            {
                                // Main(Left)の転送完了
                                rxMainProgress = 100;
                                // Main's transfer is complete, so its progress is set to full.
                                OutputProgress(CallbackParam.Procesing, ERROR_SUCCESS);

                                // Subへの切替前に、Sub側が先に完了していたら進捗100%をして、正常終了・・・更新開始許可を出して終了
                                Target = TARGET.Sub;
                                // Re-evaluates the stored Sub status; if Sub still needs data,
                                // IsTransferCompleted starts or resumes Sub's transfer and the
                                // update start waits for that transfer to end.
                                if (!IsTransferCompleted(subUpdateStatus!))
                                {
                                    // 転送継続中
                                    break;
                                }
                                rxSubProgress = 100;
                                OutputProgress(CallbackParam.Procesing, ERROR_SUCCESS);

                                // Both sides hold the image, so the update is started on Main.
                                RequestFwUpdateStart(TARGET.Main);
                                break;
                            }
                            // A Sub transfer that finishes last also leads to starting the update
                            // on Main, whose reply then starts Sub.
                            RequestFwUpdateStart(TARGET.Main);
                            break;

                        // FotaモードのTX--->Normalモード切り替え
                        case COMMAND_ID.FROM_BUDS_REQUEST_FW_UPDATE_START:
                            // The Sub request is made only for a reply from Main; if it does not
                            // return OK, no reconnect wait is started.
                            if (e.Target == TARGET.Main && RequestFwUpdateStart(TARGET.Sub) == RESULT.OK)
                            {
                                // Right(Sub)を開始する場合、再起動まで時間要すためのWait処理を行う

                                isReconnectWaiting = true;
                                CallBackMessageLog.OutputLogExcute($"Buds reconnect waiting...({RX_RECONNECT_WAIT_MS}ms)");
                                CallBackMessageLog.OutputUpdateStatusExcute(true, "Rebooting...");
                                CallBackMessageLog.OutputUpdateStatusExcute(false, "Rebooting...");
                                // From here completion comes from the timer ticks or from
                                // RxConnectStatusChanged, whichever ends the wait first.
                                rxReconnectWaitTimer.Start();
                            }
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// RACEエラー応答フレーム受信イベントを受け入れ処理します
        /// </summary>
        /// <param name="sender">イベント センダー</param>
        /// <param name="e">RACEデータ</param>
        private void RaceErrorEvent(object? sender, RaceDataEventArgs e)
        {
            // Errors are forwarded only after the update has started, and Error also closes the
            // port in OutputProgress.
            if (e.Error != ERROR_SUCCESS && IsStarted)
            {
                OutputProgress(CallbackParam.Error, e.Error);
            }
        }

        /// <summary>
        /// Fota中断指示イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UpdateCanceledEvent(object? sender, ErrorCodes e)
        {
            // Cancellation reports Canceled, the completed-process code reports HeadsetUpdDone,
            // and every other code reports Error.
            var param = e == ERROR_CANCELLED
                ? CallbackParam.Canceled
                : e == ERROR_FOTA_PROCESS_COMPLETED
                ? CallbackParam.HeadsetUpdDone
                : CallbackParam.Error;

            OutputProgress(param, e);
        }

        /// <summary>
        /// 現在のFWバージョンから更新が必要か判定します
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        private bool? IsUpdateRequiredVersion(TARGET target)
        {
            // Uses the first version output for the chosen side; if the version cannot be read, an
            // Error is reported and null is returned so the caller does nothing.
            if (fwVersion!.GetVersion(target == TARGET.Main, out var hciFwVersion, out var resource))
            {
                if (isVersionCompare)
                {
                    // An update is needed only when the image version is strictly newer, e.g.
                    // image 1.2 vs device 1.1 → true, equal → false.
                    return upgVersion!.CompareTo(hciFwVersion) > 0;
                }
                else
                {
                    return true;
                }
            }

            OutputProgress(CallbackParam.Error, ERROR_INVALID_FIRMWARE);
            return null;
        }

        /// <summary>
        /// UPGバージョンなのか
        /// </summary>
        /// <param name="updStatus"></param>
        /// <returns></returns>
        private bool? IsSameVersion(RaceNotifyPayloadForUpdateStatusCheck updStatus)
        {
            // Compares the image version with the revision of the package already transferred to
            // the device; an unparsable revision reports Error and returns null.
            if (System.Version.TryParse(updStatus.TransferFWPackageRevision, out var x))
            {
                return upgVersion!.CompareTo(x) == 0;
            }
            OutputProgress(CallbackParam.Error, ERROR_INVALID_FIRMWARE);
            return null;
        }

        /// <summary>
        /// RX更新処理を開始
        /// </summary>
        private void RxUpdate()
        {
            // 先にSub(Right)を更新ステータスの完了確認から
            Target = TARGET.Sub;
            // Starts with Sub; its reply in RxNotifyReceivedEvent then triggers the Main query.
            RequestUpdateStatusCheck();
        }

        /// <summary>
        /// RACE通信 FW更新開始
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        private RESULT RequestFwUpdateStart(TARGET target)
        {
            // Target is set first because the parameterless base request acts on the current
            // Target.
            Target = target;
            return RequestFwUpdateStart();
        }

        /// <summary>
        /// RACE通信 FW Send　開始
        /// </summary>
        /// <param name="isTransferringVersionDifferent"></param>
        private void RequestFwPackageSendStart(bool isTransferringVersionDifferent)
        {
            // A fresh package send always restarts at block 1.
            blockNumber = 1;
            // Announces the image version, total length and whether a different transferred image
            // is being replaced; the device answers with FW_PACKAGE_SEND_START.
            RequestFwPackageSendStart(upgVersionString!, Convert.ToUInt32(rxImageLength), isTransferringVersionDifferent);
        }

        /// <summary>
        /// FW更新の完了を確認
        /// </summary>
        /// <param name="updStatus"></param>
        /// <returns></returns>
        private bool IsTransferCompleted(RaceNotifyPayloadForUpdateStatusCheck updStatus)
        {
            // The side is chosen by Target, so callers must set Target before calling; a missing
            // version reports Error and counts as not completed.
            if (!fwVersion!.GetVersion(Target == TARGET.Main, out _, out var hciFwVersion))
            {
                OutputProgress(CallbackParam.Error, ERROR_INVALID_FIRMWARE);
                return false;
            }

            // Returns true only when that side needs nothing more: up to date and skipped, or the
            // same image already fully transferred; in every other case it starts, resumes or
            // fails the transfer and returns false.
            switch (updStatus.Status)
            {
                case UPDATE_STATUS.CompletedUpgrade:
                    {
                        CallBackMessageLog.OutputLogExcute("FwVersion(HCI) : " + hciFwVersion + "  UPG(Buds)：" + upgVersionString);
                        CallBackMessageLog.OutputVersionLogExcute(Target == TARGET.Main, true, "FwVersion(HCI) : " + hciFwVersion);
                        CallBackMessageLog.OutputVersionLogExcute(Target == TARGET.Main, null, "UPG(Buds)：" + upgVersionString);
                        // A null result (version unreadable) falls through to return false after
                        // the error has already been reported.
                        bool? updateRequired = IsUpdateRequiredVersion(Target);

                        if (updateRequired == true)
                        {
                            // アップデートする(Transferring...)
                            CallBackMessageLog.OutputUpdateStatusExcute(Target == TARGET.Main, "Transferring...");
                            // The device firmware is older, so a full transfer starts, flagged as
                            // not replacing a different image.
                            RequestFwPackageSendStart(false);
                        }
                        else if (updateRequired == false)
                        {
                            // アップデートしない(Skipped)
                            CallBackMessageLog.OutputUpdateStatusExcute(Target == TARGET.Main, "Skipped.");
                            return true;
                        }

                        break;
                    }

                // 転送済み・転送途中の場合
                case UPDATE_STATUS.TransferCompleted:
                // For a partial or verified transfer, the stored package revision decides between
                // resuming and restarting.
                case UPDATE_STATUS.VarifiedImage:
                    {
                        CallBackMessageLog.OutputLogExcute("TransferFWPackageRevision : " + updStatus.TransferFWPackageRevision + " UPG(Buds)：" + upgVersionString);
                        CallBackMessageLog.OutputVersionLogExcute(Target == TARGET.Main, true, "TransferFWPackageRevision : " + updStatus.TransferFWPackageRevision);
                        CallBackMessageLog.OutputVersionLogExcute(Target == TARGET.Main, null, "UPG(Buds)：" + upgVersionString);
                        bool? sameVersion = IsSameVersion(updStatus);

                        if (sameVersion == true)
                        {
                            // 書込み済みImageが送りたいUPGと同じ
                            if (updStatus.Status == UPDATE_STATUS.TransferCompleted)
                            {
                                // 書込み完了状態のため、完了返す
                                CallBackMessageLog.OutputUpdateStatusExcute(Target == TARGET.Main, "TransferCompleted.");
                                return true;
                            }

                            // 書き込みの途中のため続きから再開する
                            CallBackMessageLog.OutputUpdateStatusExcute(Target == TARGET.Main, "Transferring...");
                            // Resumes from the block the device reports instead of block 1.
                            blockNumber = updStatus.Blocknumber; // 送信中のブロックNo.

                            // Sends the resumed block's number and CRC directly, skipping the
                            // package-send-start step.
                            SetBlockInfo(blockNumber, CRCCalcurate.CRC16CCITT(rxChunks![chunkIndex]));
                            break;
                        }
                        else if (sameVersion == false)
                        {
                            // 書込み済みImageが送りたいUPGと異なる・・・初めからUpdate(Update without clearing previous)
                            CallBackMessageLog.OutputUpdateStatusExcute(Target == TARGET.Main, "Transferring...");
                            // A different image is on the device, so the transfer restarts from
                            // block 1 flagged as replacing it.
                            RequestFwPackageSendStart(true);
                        }
                        break;
                    }
                default:
                    // Any other status is reported as an incomplete transfer, with the status
                    // value in the log.
                    OutputProgress(CallbackParam.Error, ERROR_TRANSFER_INCOMPLETE, $"{nameof(updStatus)}.{nameof(updStatus.Status)}={updStatus.Status}");
                    break;
            };

            return false;
        }

        /// <summary>
        /// コールバック経由で進捗情報を出力する
        /// </summary>
        private void OutputProgress(CallbackParam param, ErrorCodes lastError, string? msg = null)
        {
            // The optional message is only logged; it is not passed to the callback.
            if (msg != null)
            {
                CallBackMessageLog.OutputLogExcute(msg);
            }
            // Error, Canceled and AllUpdDone end the session: the reconnect timer is stopped and
            // the port closed before the callback runs.
            if (param == CallbackParam.Error
                || param == CallbackParam.Canceled
                || param == CallbackParam.AllUpdDone)
            {
                rxReconnectWaitTimer.Stop();
                ClosePort();
                // AllUpdDone is not written as a status line; Error and Canceled are, under the
                // side currently in Target.
                if (param != CallbackParam.AllUpdDone)
                {
                    CallBackMessageLog.OutputUpdateStatusExcute(Target == TARGET.Main, $"{param}");
                }
            }
            // Every call reports the current combined progress, whatever the parameter.
            callback.Invoke(new ProgressArgs(param, (int)lastError, GetProgress()));
        }

        /// <summary>
        /// 現在の進捗(%)を返します
        /// </summary>
        /// <returns>進捗(%)</returns>
        private int GetProgress()
        {
            // Example: Main 100, Sub 50, reconnect 0 → 46.875 + 23.4375 + 0 = 70.3125 → 70.
            return Convert.ToInt32(rxMainProgress * RX_IMAGE_TRANSFER_PROGRESS_WEIGHT + rxSubProgress * RX_IMAGE_TRANSFER_PROGRESS_WEIGHT + rxReconnectProgress * RX_RECONNECT_PROGRESS_WEIGHT);
        }

        protected override void TxDisconnected(object? sender, Win32Exception e)
        {
            base.TxDisconnected(sender, e);
            // A lost TX connection is always reported as Error, which closes the port.
            OutputProgress(CallbackParam.Error, ERROR_FOTA19_FAILED);
        }

        public override void RxConnectStatusChanged(HeadsetParam.__2GHzConnectStatus status)
        {
            base.RxConnectStatusChanged(status);
            // During the reconnect wait, both status fields reading 1 end the wait at once instead
            // of waiting for the timer.
            if (isReconnectWaiting && status.connectionStatus == 1 && status.connectionStatusRight == 1)
            {
                CompletedRxReconnect(null, null);
            }
        }
        private void CompletedRxReconnect(object? sender, ElapsedEventArgs? e)
        {
            if (isReconnectWaiting)
            {
                // Only timer ticks advance progress; a call from RxConnectStatusChanged passes
                // null and goes straight to completion.
                if (e != null)
                {
                    rxReconnectProgressDouble += RX_RECONNECT_PROGRESS_INCREMENT_VALUE;
                    OutputProgress(CallbackParam.Procesing, ERROR_SUCCESS, $"waiting...({rxReconnectProgressDouble:N1}%)");
                    // Keeps waiting while the rounded value is below 100, i.e. for about 36 ticks.
                    if (rxReconnectProgress < 100)
                    {
                        return;
                    }
                }
                // Clearing the flag first makes any later tick or status change return without
                // doing anything.
                rxReconnectProgressDouble = 100;
                isReconnectWaiting = false;

                // The timer stop and the final HeadsetUpdDone callback run on a separate task, so
                // this handler returns without waiting for the callback.
                Task.Run(() =>
                {
                    rxReconnectWaitTimer.Stop();
                    CallBackMessageLog.OutputUpdateStatusExcute(true, "Updated.");
                    CallBackMessageLog.OutputUpdateStatusExcute(false, "Updated.");
                    OutputProgress(CallbackParam.HeadsetUpdDone, ERROR_SUCCESS);
                });
            }
        }
    }
}
