/*
 * Updates the firmware of a headset and then of its dongle from one package. FwUpdate pulls both
 * images out of the package, writes them to temporary files, and returns at once. A background
 * task then runs the headset (RX) stage first and the dongle (TX) stage second, each through its
 * own UpdateCore, which drives LibControl through initialization, DFU info, package check,
 * transfer and apply. Both cores report raw percentages back into DllMain, which merges them into
 * one 0-100 value and passes it, with stage and result messages, to the caller's Progress
 * delegate. ProcessCancel may run on any thread and stops whichever stage is active.
 */
using AirohaDeviceControl;
using FwUpdateSharedLib;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using FirmwareUpdateLib;
using AirohaSAPI;
using AirohaSAPI.Structures;
using System.Text;

namespace HidFwUpdate_HeadSet
{
    /// <summary>
    /// ログ出力クラス
    /// </summary>
    public static class CallBackMessageLog
    {
        /// <summary>
        /// ログ出力時に呼び出されるメソッド
        /// </summary>
        public static Action<string> OutputLogFunc
        {
            // The getter and setter forward to the shared library's static property, so a handler
            // set here is also the one every other user of that library logs through.
            get => FwUpdateSharedLib.CallBackMessageLog.OutputLogFunc;
            set => FwUpdateSharedLib.CallBackMessageLog.OutputLogFunc = value;
        }

        /// <summary>
        /// ログ出力を実行
        /// </summary>
        /// <param name="log">ログの内容</param>
        internal static void OutputLogExcute(LogTypes param, string log)
        {
            // With no handler set, the message is neither formatted nor passed on.
            if (OutputLogFunc != null)
            {
                bool print = false;
                // Only these four log types are printed, and any other LogTypes value is dropped.
                // For example, AirohaApiLog with "x" is printed as "[AirohaApiLog] x".
                switch (param)
                {
                    case LogTypes.AirohaApiLog:
                    case LogTypes.AirohaResultLog:
                    case LogTypes.AirohaLog:
                        log = $"[{param}] {log}";
                        print = true;
                        break;
                    case LogTypes.FwUpdateDllLog:
                        // Messages from this DLL are printed without a prefix.
                        print = true;
                        break;
                    default:
                        break;
                }

                if(print != false)
                {
                    FwUpdateSharedLib.CallBackMessageLog.OutputLogExcute(log);
                }
            }
        }

        public static bool IsAirohaResultLogEnable { get; set; } = true;
        /// <summary>
        /// Read in ApiResultCallback; when false, SDK API results are not logged but are still
        /// processed.
        /// </summary>
        public static bool IsAirohaApiLogEnable { get; set; } = true;
        /// <summary>
        /// Read at the start of UpdateCore.Update; when false, the SDK log callback is not
        /// registered for that stage.
        /// </summary>
        public static bool IsAirohaLogEnable { get; set; } = true;
    }

    /// <summary>
    /// Value handed to the caller's Progress delegate: Msg is the stage or final result, ErrorCode
    /// is an ErrorCodes value as an int, and Progress is the combined 0-100 figure from
    /// GetProgress.
    /// </summary>
    public struct ProgressArgs
    {
        public CallbackParam Msg;

        public Int32 ErrorCode;

        public Int32 Progress;

        internal ProgressArgs(CallbackParam msg, Int32 err, Int32 prg)
        {
            Msg = msg;
            ErrorCode = err;
            Progress = prg;
        }
    }

    /// <summary>
    /// Runs one update at a time. Its fields are reset by each FwUpdate call and are then shared by
    /// the background task, the reconnect timer and the SDK callbacks that arrive through
    /// OutputProgress.
    /// </summary>
    public class DllMain
    {
        /// <summary>
        /// Per-stage percentages, 0-100. GetProgress averages them, so each stage is worth half of
        /// the overall progress.
        /// </summary>
        private Int32 dongleProgress = 0;
        private Int32 headsetProgress = 0;
        /// <summary>
        /// False while the headset stage runs and true from the moment it ends for any reason; it
        /// decides which stage counter receives progress.
        /// </summary>
        private bool isHeadsetUpdated = false;
        /// <summary>
        /// Set by the first Error, Canceled or AllUpdDone message, so the caller sees only one
        /// final result per run.
        /// </summary>
        private bool isNotifiedResult = false;

        /// <summary>
        /// Set when a stage first reports 100, so the reconnect timer is armed only once per stage.
        /// </summary>
        private Boolean isWaitingReconnect = false;
        private Timer waitReconnectTimer = null;

        private DllMainArgs myArgs = null;

        private CancellationTokenSource cancellation = null;
        private UpdateCore dongleUpdateObj = null;
        private UpdateCore headsetUpdateObj = null;

        /// <summary>
        /// Temporary image paths under the roaming application data folder, named from the VID and
        /// PID as four-digit upper-case hex. For example, VID 0x054C and PID 0x0EBF give
        /// "TX_054C_0EBF.bin". myArgs must be set before these are read.
        /// </summary>
        private string txFwPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Sony\\PELROVAN Hub", $"TX_{myArgs.VID:X4}_{myArgs.PID:X4}.bin");
        private string rxFwPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Sony\\PELROVAN Hub", $"RX_{myArgs.VID:X4}_{myArgs.PID:X4}.bin");

        /// <summary>
        /// （ダングル及びヘッドセットの）FW書き込み実行
        /// </summary>
        /// <param name="args">ダングル側の設定情報</param>
        /// <returns>ErrorCodesの数値</returns>
        public Int32 FwUpdate(DllMainArgs args)
        {

            // A new source is made for each run; the background task disposes it when it finishes.
            cancellation = new CancellationTokenSource();

            myArgs = args;

            // Any failure to load the package is returned as is, before anything is written to
            // disk.
            ErrorCodes err = FwData.GetData(args.FileName, args.Version, args.IsDecryptionEnable, FwData.GetIDString(args.VID, args.PID), out ImageInfoManage images);

            if (err != ErrorCodes.UPD_ERR_SUCCESS)
            {
                return (Int32)err;
            }

            // The first entry not aimed at RX is taken as the dongle image, and the first RX entry
            // as the headset image.
            var imgDongle = images.Entries.FirstOrDefault(entry =>
            {
                return entry.IsTargetRx == false;
            });
            var imgHeadset = images.Entries.FirstOrDefault(entry =>
            {
                return entry.IsTargetRx == true;
            });

            try
            {
                if (Directory.Exists(Path.GetDirectoryName(txFwPath)) == false)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(txFwPath));
                }

                // Any exception while creating the folder or writing either image is reported as
                // UPD_ERR_FILE_NOT_FOUND.
                File.WriteAllBytes(txFwPath, imgDongle.data);
                CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, txFwPath);

                File.WriteAllBytes(rxFwPath, imgHeadset.data);
                CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, rxFwPath);
            }
            catch (Exception e)
            {
                CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, e.Message);
                return (int)ErrorCodes.UPD_ERR_FILE_NOT_FOUND;
            }

            // Without a Progress delegate no result could ever reach the caller, because every
            // outcome after this point goes only through it.
            if (args.Progress == null)
            {
                return (Int32)ErrorCodes.UPD_ERR_INVALID_PARAM;
            }

            // Reset per run so one DllMain can be used for several updates in a row.
            dongleProgress = 0;
            headsetProgress = 0;
            isHeadsetUpdated = false;
            isWaitingReconnect = false;
            isNotifiedResult = false;

            // Both cores report back through the same OutputProgress. The headset stage targets
            // DEVICE_RIGHT.
            headsetUpdateObj = new UpdateCore(OutputProgress, (byte)TargetDevice.DEVICE_RIGHT);
            dongleUpdateObj = new UpdateCore(OutputProgress, (byte)TargetDevice.DEVICE_DONGLE);

            // Created stopped. OutputProgress arms it at a stage's first 100%, and then every 7 s
            // it adds one point to the current stage, capped at 99. This keeps the total moving
            // while the device reboots. For example, the headset goes from 95 to 96, giving a
            // total of (96+0)/2 = 48.
            waitReconnectTimer = new Timer((n) =>
            {
                if (isHeadsetUpdated)
                {
                    dongleProgress = Math.Min(dongleProgress + 1, 99);
                }
                else
                {
                    headsetProgress = Math.Min(headsetProgress + 1, 99);
                }

                OutputProgress(CallbackParam.Procesing, 0, GetProgress());
            }, null, Timeout.Infinite, Timeout.Infinite);


            // Task（非同期処理）を実行
            _ = Task.Run(() =>
            {
                // From here on FwUpdate has already returned 0, so every stage result, error and
                // final outcome reaches the caller only through Progress.
                CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "Update task is launched");

                /* ==== NOTE!!! ====
                    Headset Part 
                */
                ErrorCodes headsetErr;
                // isExcute records that the headset update actually started. isHpCheckOk records
                // that the headset stage passed and the dongle stage began. Both pick the error
                // code reported at the end.
                bool isExcute = false;
                bool isHpCheckOk = false;

                // When DoRxUpdate is false, the headset stage is skipped and counted as a success.
                if (args.DoRxUpdate)
                {
                    // is cancel ?
                    if (cancellation.Token.IsCancellationRequested)
                    {
                        headsetErr = ErrorCodes.UPD_ERR_USER_CANCEL;
                    }
                    else
                    {
                        // updating headset
                        isExcute = true;
                        CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "==================================================");
                        CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "Headset update start.");
                        // This overwrites FileName on the caller's DllMainArgs object, because the
                        // same instance is passed on to UpdateCore.
                        args.FileName = rxFwPath;
                        headsetErr = UpdateExcute(args, cancellation.Token, headsetUpdateObj);
                        CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "==================================================");
                    }

                    // UPD_ERR_VERSION means the device version is already equal to or newer than
                    // the package, so the stage counts as done at 100%.
                    if ((ErrorCodes)headsetErr == ErrorCodes.UPD_ERR_VERSION)
                    {
                        //Headset version is same
                        headsetProgress = 100;
                        OutputProgress(CallbackParam.Procesing, 0, GetProgress());
                        headsetErr = ErrorCodes.UPD_ERR_SUCCESS;
                    }
                }
                else
                {
                    headsetErr = ErrorCodes.UPD_ERR_SUCCESS;
                }

                // Any progress or timer tick after this point goes to the dongle counter.
                isHeadsetUpdated = true;

                /* ==== NOTE!!! ====
                 * Dongle Part
                */
                ErrorCodes dongleErr;
                // Stopping the timer and clearing the flag lets the dongle stage arm it again at
                // its own 100%.
                waitReconnectTimer.Change(Timeout.Infinite, Timeout.Infinite);
                isWaitingReconnect = false;

                // A cancel that arrives between the stages stops the dongle stage before it
                // starts.
                if (cancellation.Token.IsCancellationRequested)
                {
                    dongleErr = ErrorCodes.UPD_ERR_USER_CANCEL;
                }
                else if (headsetErr == ErrorCodes.UPD_ERR_SUCCESS)
                {
                    // headset is ok and start dongle update.
                    headsetProgress = 100;
                    // The caller is told the headset stage is done before the dongle stage starts.
                    OutputProgress(CallbackParam.HeadsetUpdDone, headsetErr, GetProgress());
                    isHpCheckOk = true;

                    CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "==================================================");
                    CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "Dongle update start.");
                    args.FileName = txFwPath;
                    dongleErr = UpdateExcute(args, cancellation.Token, dongleUpdateObj);
                    CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "==================================================");
                }
                else
                {
                    // When the headset stage fails, the dongle is not attempted, and the headset
                    // error is carried forward as the dongle result.
                    dongleErr = headsetErr;
                }

                waitReconnectTimer.Change(Timeout.Infinite, Timeout.Infinite);
                waitReconnectTimer.Dispose();
                isWaitingReconnect = false;

                // A dongle that is already up to date counts as a success, just like the headset.
                if ((ErrorCodes)dongleErr == ErrorCodes.UPD_ERR_VERSION || dongleErr == ErrorCodes.UPD_ERR_SUCCESS)
                {
                    dongleProgress = 100;
                    OutputProgress(CallbackParam.DongleUpdDone, ErrorCodes.UPD_ERR_SUCCESS, GetProgress());
                    dongleErr = ErrorCodes.UPD_ERR_SUCCESS;
                }

                try
                {
                    // The temporary images are removed whatever the outcome. A failed delete is
                    // only logged and does not change the result.
                    if (File.Exists(txFwPath))
                    {
                        File.Delete(txFwPath);
                        CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, Path.GetFileName(txFwPath) + " deleted.");
                    }

                    if (File.Exists(rxFwPath))
                    {
                        File.Delete(rxFwPath);
                        CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, Path.GetFileName(rxFwPath) + " deleted.");
                    }
                }
                catch (Exception e)
                {
                    CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, e.Message);
                }

                // Nulled so that a later ProcessCancel does nothing, because its null-conditional
                // Cancel skips it.
                cancellation.Dispose();
                cancellation = null;

                CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "Update task is terminated");

                // The run succeeds only when both stages succeed or were skipped as up to date or
                // not requested.
                if (dongleErr == ErrorCodes.UPD_ERR_SUCCESS && headsetErr == ErrorCodes.UPD_ERR_SUCCESS)
                {
                    OutputProgress(CallbackParam.AllUpdDone, ErrorCodes.UPD_ERR_SUCCESS, GetProgress());
                    return;
                }

                CallbackParam result;
                ErrorCodes code;
                // A cancel in either stage takes priority over any other error.
                if (dongleErr == ErrorCodes.UPD_ERR_USER_CANCEL || headsetErr == ErrorCodes.UPD_ERR_USER_CANCEL)
                {
                    result = CallbackParam.Canceled;
                    code = ErrorCodes.UPD_ERR_USER_CANCEL;
                }
                else
                {
                    result = CallbackParam.Error;

                    // The code comes from the stage that failed: the dongle's if it started,
                    // otherwise the headset's. For example, a headset timeout leaves isHpCheckOk
                    // false, so the headset code is reported.
                    if (isExcute == true)
                    {
                        if (isHpCheckOk == true)
                        {
                            code = dongleErr;
                        }
                        else
                        {
                            code = headsetErr;
                        }
                    }
                    else
                    {
                        if (isHpCheckOk == true)
                        {
                            code = dongleErr;
                        }
                        else
                        {
                            code = ErrorCodes.UPD_ERR_USER_CANCEL;
                        }
                    }
                }
                // If the run got here, OutputProgress has not yet sent a final result, so this
                // message always reaches the caller.
                OutputProgress(result, code, GetProgress());
            });

            return 0;
        }

        /// <summary>
        /// 書き込みキャンセル実行
        /// </summary>
        public void ProcessCancel()
        {
            // The token is cancelled first so the stage checks in the task and in Update see it.
            // ObjectDisposedException is ignored because the task may dispose the source at the
            // same moment.
            try
            {
                cancellation?.Cancel();
            }
            catch (ObjectDisposedException)
            {
            }
            // Each core stops its data transfer only if one is running, so cancelling an idle or
            // finished core does nothing.
            dongleUpdateObj?.Cancel();
            headsetUpdateObj?.Cancel();
        }

        /// <summary>
        /// Runs one stage. Any exception is reported as UPD_ERR_FILE_NOT_FOUND. The finally block
        /// always closes the SDK and unregisters the callbacks, so the next stage can initialize
        /// the SDK again.
        /// </summary>
        private ErrorCodes UpdateExcute(DllMainArgs args, CancellationToken token, UpdateCore updateCore)
        {
            try
            {
                var errorCode = updateCore.Update(args, token);
                CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, $"err = {errorCode}");
                return errorCode;
            }
            catch(Exception e)
            {
                CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, e.Message);
                return ErrorCodes.UPD_ERR_FILE_NOT_FOUND;
            }
            finally
            {
                updateCore.Close();
            }
        }

        /// <summary>
        /// Receives raw SDK percentages from the active core. The first 100% arms the 7 s reconnect
        /// timer. Each value is capped at 95, so a stage reaches 100 only when DllMain declares it
        /// done.
        /// </summary>
        private void OutputProgress(InternalProgressArgs args)
        {
            CallbackParam msg = CallbackParam.Procesing;
            ErrorCodes err = args.ErrorCode;

            if (args.Progress == 100 && isWaitingReconnect == false)
            {
                isWaitingReconnect = true;
                waitReconnectTimer.Change(7000, 7000);
            }

            // For example, a dongle reporting 100 while the headset is at 100 gives dongleProgress
            // 95 and a total of (95+100)/2 = 97.
            var customProgress = Math.Min(args.Progress, 95);

            if (isHeadsetUpdated)
            {
                dongleProgress = customProgress;
            }
            else
            {
                headsetProgress = customProgress;
            }

            OutputProgress(msg, err, GetProgress());
        }

        /// <summary>
        /// Error, Canceled and AllUpdDone are passed on only once per run. Procesing and the
        /// per-stage done messages are always passed on. Any other message is dropped.
        /// </summary>
        private void OutputProgress(CallbackParam msg, ErrorCodes err, Int32 prog)
        {
            switch (msg)
            {
                case CallbackParam.Error:
                case CallbackParam.Canceled:
                case CallbackParam.AllUpdDone:
                    if (isNotifiedResult == true)
                    {
                        return;
                    }

                    isNotifiedResult = true;
                    break;

                case CallbackParam.Procesing:
                case CallbackParam.DongleUpdDone:
                case CallbackParam.HeadsetUpdDone:
                    break;

                default:
                    return;
            }

            // The delegate runs on whatever thread raised the message: the update task, the timer
            // thread, or an SDK callback thread.
            myArgs.Progress(new ProgressArgs(msg, (Int32)err, prog));
        }

        /// <summary>
        /// Integer average of the two stages. For example, 100 and 41 give 70, and 99 and 0 give
        /// 49. The Min keeps the result at 100 or below.
        /// </summary>
        private Int32 GetProgress()
        {
            return Math.Min((dongleProgress + headsetProgress) / 2, 100);
        }
    }

    /// <summary>
    /// Raw progress from UpdateCore, taken from SDK PROGRESS notifications before DllMain scales
    /// and merges it.
    /// </summary>
    internal struct InternalProgressArgs
    {
        public ErrorCodes ErrorCode;

        public Int32 Progress;

        internal InternalProgressArgs(ErrorCodes err, Int32 prg)
        {
            ErrorCode = err;
            Progress = prg;
        }
    }

    /// <summary>
    /// Updates one target device through LibControl. Update runs the whole sequence on the calling
    /// thread and blocks. SDK callbacks on other threads set the events and the dfuStatus, isReboot
    /// and deviceFwVersion fields, which Update waits on or polls.
    /// </summary>
    internal class UpdateCore
    {
        /// <summary>
        /// The chip-setting event is set by ApiResultCallback on a successful CHIP_SETTING. The
        /// version event is set when DFU info arrives, and also by any failure status.
        /// </summary>
        private ManualResetEventSlim waitingGetFwVersionEvent = null;
        private ManualResetEventSlim waitingChipSettingEvent = null;

        private const Int32 waitingGetFwVersionTimeout = 7000;
        private const Int32 waitingChipSettingTimeout = 7000;

        private const Int32 BATTERY_LEVEL = 50;
        /// <summary>
        /// Passed to applyNewFirmware once the device asks to reboot.
        /// </summary>
        private const Int32 APPLY_BATTERY_LEVEL = 20;

        private Int32 currentProgress = 0;

        /// <summary>
        /// These fields keep the delegate instances that are registered with LibControl referenced
        /// for the lifetime of this object.
        /// </summary>
        private LibControl.SDK_ResultCallback resultCallback = null;
        private LibControl.SDK_ApiResultCallback apiCallback = null;
        private LibControl.SDK_LogCallback logCallback = null;

        /// <summary>
        /// STATUS_UNKNOWN means no final result yet. Any other value, written by ResultCallback,
        /// ends the polling loop in Update.
        /// </summary>
        private StatusCode dfuStatus = StatusCode.STATUS_UNKNOWN;
        private MessageID dfuMsg = MessageID.UNKNOWN;

        /// <summary>
        /// cancelLock makes the token check plus startDataTransfer atomic with respect to Cancel.
        /// closeLock makes sure the SDK is closed only once.
        /// </summary>
        private Object cancelLock = new Object();
        private Object closeLock = new Object();

        /// <summary>
        /// isInitialized is set before initializeAirohaSDK, so Close still shuts the SDK down after
        /// a failed init. isRunning is true from startDataTransfer until a final status. isReboot
        /// is set by the callback and cleared by the polling loop.
        /// </summary>
        private bool isInitialized = false;
        private bool isRunning = false;
        private bool isReboot = false;

        /// <summary>
        /// Version text from the last successful DFU info message. It is compared with the package
        /// version and logged again after a successful update.
        /// </summary>
        private string deviceFwVersion = null;

        private readonly Action<InternalProgressArgs> outputProgressFunc = null;
        private readonly byte target;
        /// <summary>
        /// Products (VID/PID and target) whose device version is compared with the file version before download.
        /// </summary>
        private readonly List<KeyValuePair<KeyValuePair<ushort, ushort>, byte>> versionComparePIDs = new List<KeyValuePair<KeyValuePair<ushort, ushort>, byte>>()
        {
            new KeyValuePair<KeyValuePair<ushort, ushort>, byte>(new KeyValuePair<ushort, ushort>(0x054C, 0x0EBF), 1)
        };

        /// <summary>
        /// Callback delegates are bound here once and reused by every Update call on this instance.
        /// </summary>
        internal UpdateCore(Action<InternalProgressArgs> outputProgress, byte target)
        {
            this.target = target;

            outputProgressFunc = outputProgress;
            resultCallback = ResultCallback;
            apiCallback = ApiResultCallback;
            logCallback = LogCallback;
        }

        /// <summary>
        /// Close does nothing unless an Update left the SDK initialized.
        /// </summary>
        ~UpdateCore()
        {
            Close();
        }


        /// <summary>
        /// The order of steps matters. Callbacks are registered, the SDK is initialized for the VID
        /// and PID, and the code waits for chip settings. Only then is the target chosen, DFU info
        /// requested, the package checked and the version compared, before the transfer starts. The
        /// loop then polls until the result callback records a final status.
        /// </summary>
        internal ErrorCodes Update(DllMainArgs args, CancellationToken token)
        {
            isInitialized = false;
            isRunning = false;
            isReboot = false;

            dfuStatus = StatusCode.STATUS_UNKNOWN;

            if (CallBackMessageLog.IsAirohaLogEnable)
            {
                CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "registerSetLogEnqueueCallback start.");
                LibControl.registerSetLogEnqueueCallback(logCallback);
                CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "registerSetLogEnqueueCallback end.");
            }

            // The event is created before initialization because the CHIP_SETTING callback comes
            // back as a result of initializeAirohaSDK.
            waitingChipSettingEvent = new ManualResetEventSlim(false);

            #region Init SDK & SetTargetDevice

            CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "registerUpdateApiResultCallback start.");
            LibControl.registerUpdateApiResultCallback(apiCallback);
            CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "registerUpdateApiResultCallback end.");

            CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, $"initializeAirohaSDK start. {args.VID:X4}/{args.PID:X4}");
            isInitialized = true;
            // Any return value other than 1 is treated as an init failure.
            if (LibControl.initializeAirohaSDK(args.VID, args.PID) != 1)
            {
                return ErrorCodes.UPD_ERR_AIROHA_INIT_FAIL;
            }
            CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "initializeAirohaSDK success.");

            CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "wait CHIP_SETTING start.");
            if (waitingChipSettingEvent.Wait(waitingChipSettingTimeout) == false)
            {
                CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "wait CHIP_SETTING timeout.");
                return ErrorCodes.UPD_ERR_AIROHA_NO_RESPONSE_ON_INIT;
            }
            CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "wait CHIP_SETTING end.");

            // Only the headset (right) and dongle targets are accepted; any other byte fails
            // before DFU info is requested.
            switch (target)
            {
                case (byte)TargetDevice.DEVICE_RIGHT:
                case (byte)TargetDevice.DEVICE_DONGLE:
                    CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, $"setTargetDevice start. {target}");
                    LibControl.setTargetDevice(target);
                    CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "setTargetDevice end.");
                    break;
                default:
                    return ErrorCodes.UPD_ERR_AIROHA_TARGET_FAIL;
            }
            #endregion Init SDK & SetTargetDevice

            CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "registerUpdateResultCallback start.");
            // The result callback is registered only after the target is set, so DFU info,
            // progress and status messages relate to that target.
            LibControl.registerUpdateResultCallback(resultCallback);
            CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "registerUpdateResultCallback end.");

            #region Get DFU infomation
            // The event is created before requestDFUInfo so a fast reply is not missed.
            waitingGetFwVersionEvent = new ManualResetEventSlim(false);

            CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "requestDFUInfo start.");
            LibControl.requestDFUInfo();
            CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "requestDFUInfo end.");

            // This wait ends after waitingGetFwVersionTimeout. It is released by a GET_LOCAL_DFU_INFO or
            // GET_PARTNER_DFU_INFO success, or by any failure status.
            if (waitingGetFwVersionEvent.Wait(waitingGetFwVersionTimeout) == false)
            {
                CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "wait DFU info timeout.");
                return ErrorCodes.UPD_ERR_AIROHA_INFO_FAIL;
            }

            // A failure status sets dfuStatus and also releases the wait, so a non-UNKNOWN value
            // here means the info request failed.
            if (dfuStatus != StatusCode.STATUS_UNKNOWN)
            {
                return ErrorCodes.UPD_ERR_AIROHA_INFO_FAIL;
            }
            #endregion Get DFU infomation

            #region Write AB1565 & Check version compare
            CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "setDfuMode(1) start.");
            LibControl.setDfuMode(1);
            CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "setDfuMode(1) end.");

            string agentVersion = string.Empty;
            // Also reads the package version into agentVersion, which is used in the comparison
            // below.
            ErrorCodes agentFileErr = AgentFileCheck(args.FileName, target == (byte)TargetDevice.DEVICE_DONGLE, out agentVersion);
            if (agentFileErr != ErrorCodes.UPD_ERR_SUCCESS)
            {
                CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, $"AgentFileCheck failed. err = {agentFileErr}");
                return agentFileErr;
            }

            CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "setDfuAgentFilepath start.");
            LibControl.setDfuAgentFilepath(args.FileName);
            CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "setDfuAgentFilepath end.");

            // Only the agent file is supplied; the partner path is left empty.
            LibControl.setDfuPartnerFilepath(string.Empty);

            FwUpdateSharedLib.CallBackMessageLog.OutputVersionLogExcute(null, null, "getBinPackageInfo：" + agentVersion);
            FwUpdateSharedLib.CallBackMessageLog.OutputVersionLogExcute(null, true, "requestDfuInfo：" + deviceFwVersion);

            // Version to compare to decision if skipping download
            try
            {
                // Only the listed VID, PID and target combination is compared. For example, device
                // "1.2.0" against package "1.1.5" gives CompareTo >= 0, so the download is skipped
                // with UPD_ERR_VERSION.
                if (versionComparePIDs.Contains(new KeyValuePair<KeyValuePair<ushort, ushort>, byte>(new KeyValuePair<ushort, ushort>(args.VID, args.PID), target)))
                {
                    System.Version ab1565Fw = new Version(agentVersion);
                    System.Version dongleFw = new Version(deviceFwVersion);
                    if (dongleFw.CompareTo(ab1565Fw) >= 0)
                    {
                        return ErrorCodes.UPD_ERR_VERSION;
                    }
                }
            }
            catch (Exception e)
            {
                CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, e.Message ?? "");
                // A version that cannot be parsed, including a device version that was never
                // received, is returned as a failure, since the versions cannot be compared.
                return ErrorCodes.UPD_ERR_OTHER_FAIL;
            }

            Thread.Sleep(1000);
            #endregion Write AB1565 & Check version compare

            // Checked again because a failure status may have arrived during the version check and
            // the pause.
            if (dfuStatus != StatusCode.STATUS_UNKNOWN)
            {
                return ErrorCodes.UPD_ERR_AIROHA_INFO_FAIL;
            }

            lock (cancelLock)
            {
                // Checking the token under cancelLock means a ProcessCancel either comes before
                // this check or finds isRunning true and stops the transfer.
                if (token.IsCancellationRequested)
                {
                    return ErrorCodes.UPD_ERR_USER_CANCEL;
                }

				FwUpdateSharedLib.CallBackMessageLog.OutputUpdateStatusExcute(null, "Transferring...");

                CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "startDataTransfer");
                // Set before the transfer starts, so a concurrent Cancel knows it must call
                // StopDataTransfer.
                isRunning = true;
                LibControl.startDataTransfer();
            }

            const Int32 checkInterval = 1000;

            // The loop has no time limit of its own and ends only when ResultCallback records a
            // final status. Cancel and Close do not change dfuStatus themselves.
            do
            {
                Thread.Sleep(checkInterval);

                // The reboot request from the callback is handled here, on the update thread, by
                // applying the new firmware with APPLY_BATTERY_LEVEL.
                if (isReboot)
                {
                    isReboot = false;

                    CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, $"applyNewFirmware({APPLY_BATTERY_LEVEL}) start.");
                    LibControl.applyNewFirmware((UInt32)APPLY_BATTERY_LEVEL);
                    CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, $"applyNewFirmware({APPLY_BATTERY_LEVEL}) end.");
                }
            }
            while (dfuStatus == StatusCode.STATUS_UNKNOWN);

            switch (dfuStatus)
            {
                case StatusCode.STATUS_DFU_SUCCESS:
                    // ResultCallback reset this event on success. This gives the device up to 7 s
                    // to report DFU info again. The wait result is ignored, so if nothing arrives,
                    // the logged version is the one read before the transfer.
                    waitingGetFwVersionEvent.Wait(waitingGetFwVersionTimeout);

                    FwUpdateSharedLib.CallBackMessageLog.OutputVersionLogExcute(null, false, "registerUpdateResultCallback：" + deviceFwVersion);

                    return ErrorCodes.UPD_ERR_SUCCESS;

                case StatusCode.STATUS_TIMEOUT:
                    return ErrorCodes.UPD_ERR_AIROHA_TIMEOUT;

                case StatusCode.STATUS_CANCEL:
                    // A cancel counts as a user cancel only when the SDK message ID is
                    // DFU_USER_CANCEL; otherwise it is reported as a transfer failure.
                    return dfuMsg == MessageID.DFU_USER_CANCEL ? ErrorCodes.UPD_ERR_USER_CANCEL : ErrorCodes.UPD_ERR_AB1565_FAIL;

                case StatusCode.STATUS_FAIL:
                    return ErrorCodes.UPD_ERR_AB1565_FAIL;

                case StatusCode.STATUS_DISCONNECT:
                    return ErrorCodes.UPD_ERR_AB1565_DISCONNECT;

                default:
                    return ErrorCodes.UPD_ERR_OTHER_FAIL;
            }
        }

        /// <summary>
        /// Acts only while a transfer is running. It clears isRunning under cancelLock, stops the
        /// transfer, and then closes the SDK outside the lock.
        /// </summary>
        internal void Cancel()
        {
            bool isCancel = false;

            lock (cancelLock)
            {
                if (isRunning)
                {
                    isRunning = false;
                    isCancel = true;

                    CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "StopDataTransfer start.");
                    LibControl.StopDataTransfer();
                    CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "StopDataTransfer end.");
                }
            }

            if (isCancel)
            {
                Close();
            }
        }

        /// <summary>
        /// isInitialized is cleared under closeLock, so only the first caller after an Update
        /// closes the SDK. If a transfer is still running, Cancel stops it first. Its own nested
        /// Close call then returns without doing anything.
        /// </summary>
        internal void Close()
        {
            bool isCancel = false;
            bool isClose = false;

            lock (closeLock)
            {
                if (isInitialized)
                {
                    isInitialized = false;
                    isClose = true;

                    // The one-second pause runs inside the lock, so a second caller waits it out
                    // before finding isInitialized already false.
                    Thread.Sleep(1000);

                    if (isRunning)
                    {
                        isCancel = true;
                    }
                }
            }

            if (isCancel)
            {
                Cancel();
                Thread.Sleep(1000);
            }

            if (isClose)
            {
                CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "closeAirohaSDK start");
                LibControl.closeAirohaSDK();
                CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "closeAirohaSDK end");

                // Callbacks are unregistered after closing, so no late SDK message reaches this
                // instance.
                LibControl.registerUpdateResultCallback(null);
                LibControl.registerUpdateApiResultCallback(null);
                LibControl.registerSetLogEnqueueCallback(null);
            }
        }

        /// <summary>
        /// Forwards SDK log lines as AirohaLog. They are printed only while a log handler is set.
        /// </summary>
        private void LogCallback(string tag, string msg)
        {
            CallBackMessageLog.OutputLogExcute(LogTypes.AirohaLog, "tag=" + tag + " msg=" + msg);
        }

        /// <summary>
        /// Apart from logging, the only result used here is a successful CHIP_SETTING, which
        /// releases the init wait in Update.
        /// </summary>
        private void ApiResultCallback(LibControl.Result result)
        {
            StatusCode sts = (StatusCode)result.statusCode;
            MessageID msgId = (MessageID)result.msgID;

            if (CallBackMessageLog.IsAirohaApiLogEnable)
            {
                CallBackMessageLog.OutputLogExcute(LogTypes.AirohaApiLog, $"msgID={msgId} " +
                                                               $"status={sts} " +
                                                               $"extra1={result.extra1} " +
                                                               $"extra2={result.extra2} " +
                                                               $"extra3={new string(result.extra3)}");

            }

            if (sts == StatusCode.STATUS_SUCCESS)
            {
                if (msgId == MessageID.CHIP_SETTING)
                {
                    waitingChipSettingEvent.Set();
                }
            }
        }

        /// <summary>
        /// Turns SDK status messages into state for Update. REBOOT sets a flag, failures and DFU
        /// success set the final status, NOTIFY PROGRESS reports a percentage, and a successful DFU
        /// info message stores the device version.
        /// </summary>
        private void ResultCallback(Int32 statusCode, Int32 msgID, string msg)
        {
            StatusCode sts = (StatusCode)statusCode;
            MessageID id = (MessageID)msgID;

            // Records a final status and ends the polling loop in Update. Message IDs not defined
            // in MessageID are stored as UNKNOWN. Clearing isRunning stops a later Cancel from
            // calling StopDataTransfer.
            void updateDfuStatus()
            {
                dfuStatus = sts;
                dfuMsg = Enum.IsDefined(typeof(MessageID), id) ? (MessageID)id : MessageID.UNKNOWN;
                isRunning = false;
				
				FwUpdateSharedLib.CallBackMessageLog.OutputUpdateStatusExcute(null, $"{sts}");
            }

            string str = $"status={sts} " +
                         $"msgID={id} " +
                         $"msg={msg}";

            CallBackMessageLog.OutputLogExcute(LogTypes.AirohaResultLog, str);

            switch (sts)
            {
                case StatusCode.STATUS_REBOOT:
					FwUpdateSharedLib.CallBackMessageLog.OutputUpdateStatusExcute(null, "Rebooting...");
                    isReboot = true;
                    break;

                case StatusCode.STATUS_DFU_SUCCESS:
                    // The event is reset before the status is recorded, so the wait after success
                    // in Update waits for fresh DFU info rather than the earlier set.
                    waitingGetFwVersionEvent.Reset();
                    updateDfuStatus();
                    break;

                case StatusCode.STATUS_TIMEOUT:
                case StatusCode.STATUS_CANCEL:
                case StatusCode.STATUS_FAIL:
                case StatusCode.STATUS_DISCONNECT:
                    updateDfuStatus();
                    // Failure statuses also release the version event, so the wait for DFU
                    // info ends at once after a failure.
                    waitingGetFwVersionEvent.Set();
                    break;
                case StatusCode.STATUS_NOTIFY:
                    // A progress message whose text is not an integer is ignored.
                    if(id == MessageID.PROGRESS && int.TryParse(msg, out Int32 progress) == true)
                    {
                        currentProgress = progress;
                        outputProgressFunc(new InternalProgressArgs(ErrorCodes.UPD_ERR_SUCCESS, currentProgress));
                    }
                    break;
                case StatusCode.STATUS_SUCCESS:
                    switch (id)
                    {
                        case MessageID.GET_LOCAL_DFU_INFO:
                        case MessageID.GET_PARTNER_DFU_INFO:
                            // Both local and partner DFU info replies write the same field, so the
                            // later of the two wins.
                            deviceFwVersion = msg;
                            waitingGetFwVersionEvent.Set();
                            break;
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Reads the package header through the SDK and returns its version string. Any package of
        /// type UNKNOWN is rejected. For the headset, a non-empty path is enough. For the dongle,
        /// the connected product must be one of the three dongle categories and the package type
        /// must be DONGLE.
        /// </summary>
        private ErrorCodes AgentFileCheck(string filePath, bool isDongle, out string fwVersion)
        {
            AirohaProductCategory category = (AirohaProductCategory)LibControl.getProductCategory();
            AirohaFotaPackageType type = (AirohaFotaPackageType)LibControl.getDfuBinPackageInfo(filePath, out LibControl.FotaPackageInformation fotaPackageInfo);
            // At most 28 bytes of the version field are read, and the fw_name and ic_name fields
            // below use 64 bytes.
            fwVersion = ByteArrToString(fotaPackageInfo.version, 28);

            CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, $"Product category={category}");
            CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, $"Fota package type={type}");
            CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "Agent file product type=" + ByteArrToString(fotaPackageInfo.fw_name, 64));
            CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "Agent file version=" + fwVersion);
            CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "Agent file IC name=" + ByteArrToString(fotaPackageInfo.ic_name, 64));

            if (type == AirohaFotaPackageType.UNKNOWN)
            {
                return ErrorCodes.UPD_ERR_INVALID_FILE;
            }

            if (!isDongle)
            {
                if (!string.IsNullOrEmpty(filePath))
                {
                    return ErrorCodes.UPD_ERR_SUCCESS;
                }
                return ErrorCodes.UPD_ERR_INVALID_FILE;
            }
            else
            {
                if((category == AirohaProductCategory.AB1565_ULL_DONGLE  || 
                    category == AirohaProductCategory.AB1565_DUAL_DONGLE ||
                    category == AirohaProductCategory.AB1565_LEA_DONGLE) &&
                   type == AirohaFotaPackageType.DONGLE)
                {
                    return ErrorCodes.UPD_ERR_SUCCESS;
                }
                return ErrorCodes.UPD_ERR_INVALID_FILE;
            }
        }

        /// <summary>
        /// Decodes UTF-8 up to the first zero byte within size bytes. For example, "1.2.3" followed
        /// by zeros gives "1.2.3". With no zero, or a first zero at or past size, all size bytes
        /// are decoded. A zero at index 0 gives an empty string. arr must hold at least size bytes.
        /// </summary>
        private string ByteArrToString(byte[] arr, int size)
        {
            string str = string.Empty;
            int n = Array.IndexOf(arr, (byte)0);

            if (n == -1 || n >= size)
            {
                str = Encoding.UTF8.GetString(arr, 0, size);
            }
            else if (0 < n)
            {
                str = Encoding.UTF8.GetString(arr, 0, n);
            }

            return str;
        }
    }
}
