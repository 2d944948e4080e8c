/*
 * Runs a two-stage update: the Rx stage through RACE after HCI checks, then the Tx stage through
 * the HidFwUpdate_HeadSet updater. FwUpdate loads the image, and RxUpdate checks the headset over
 * HCI and starts RACE, whose reports reach OutputProgress(ProgressArgs) because the constructor
 * swapped args.Callback. HeadsetUpdDone triggers an HCI version check and TxUpdate, which closes
 * both ports and runs the dongle updater, whose reports reach the other overload. Every report
 * funnels through OutputProgressExcute, which combines both stages 80/20 and delivers a terminal
 * result once, after the ports close. isRxUpdating and isTxUpdating choose which component Cancel
 * signals.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using FwUpdateSharedLib;
using HidFwUpdate_HeadSet;
using static EarbudsFwUpdate.HeadsetParam;
using CallbackParam = EarbudsFwUpdate.CallbackParam;
using CallBackMessageLog = FwUpdateSharedLib.CallBackMessageLog;

namespace EarbudsFwUpdate
{
    /// <summary>
    /// メイン
    /// </summary>
    public class DllMain
    {
        /// <summary>
        /// The two weights sum to 1, so with both stages in 0–100 the combined value stays in
        /// 0–100; for example, Rx 100 and Tx 50 give 80 + 10 = 90.
        /// </summary>
        internal const double RX_PROGRESS_WEIGHT = 0.8;
        const double TX_PROGRESS_WEIGHT = 0.2;
        const int CLOSE_CHECK_INTERVAL = 100;

        private readonly DllMainArgs earbudsUpdateDllArgs;

        private readonly HidFwUpdate_HeadSet.DllMain dongleUpdateDllObj;
        private readonly HidFwUpdate_HeadSet.DllMainArgs dongleUpdateDllArgs;

        private readonly RaceCommunicationAPI raceCommunication;
        private readonly FwUpdateHciCommunication hciCommunication;

        private readonly System.Action<ProgressArgs> callback;

        /// <summary>
        /// hciInstanceID is the ID the caller passed; raceInstanceID is the first RACE port found
        /// for this VID/PID, or null when there is none.
        /// </summary>
        private readonly string hciInstanceID, raceInstanceID;
        private readonly string idString;

        /// <summary>
        /// Set by FwUpdate; RxUpdate and the HeadsetUpdDone handling read it, so they rely on
        /// FwUpdate having loaded the data.
        /// </summary>
        private ImageInfoManage imageInfoManage;

        private bool isTxUpdating = false;
        private bool isRxUpdating = false;

        private int rxProgress = 0;
        private int txProgress = 0;
        /// <summary>
        /// isNotifiedTermination lets only the first terminal report of a run through; isCanceled
        /// is checked before each stage starts. FwUpdate resets both.
        /// </summary>
        private bool isNotifiedTermination = false;
        private bool isCanceled = true;


        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="args">コールバック等</param>
        public DllMain(DllMainArgs args)
        {
            Assembly self = Assembly.GetExecutingAssembly();
            AssemblyName an = self?.GetName();
            CallBackMessageLog.OutputLogExcute($"{an?.Name} {an?.Version}");

            this.earbudsUpdateDllArgs = args;
            this.dongleUpdateDllObj = new HidFwUpdate_HeadSet.DllMain();
            // The dongle updater runs with DoRxUpdate false and reports to the HidFwUpdate_HeadSet
            // overload of OutputProgress.
            this.dongleUpdateDllArgs = new HidFwUpdate_HeadSet.DllMainArgs()
            {
                VID = args.VID,
                PID = args.PID,
                DoRxUpdate = false,
                FileName = args.FileName,
                IsDecryptionEnable = args.IsDecryptionEnable,
                Progress = OutputProgress,
                Version = args.Version
            };
            this.callback = args.Callback;

            // Replaces the callback in the caller's args object, so the RaceCommunicationAPI built
            // from args reports to this class; the caller's callback was saved first.
            args.Callback = OutputProgress;

            this.idString = FwData.GetIDString(args.VID, args.PID);

            this.hciInstanceID = args.InstanceID;
            this.raceInstanceID = RaceHidDevice.GetPortNames(this.idString)?.FirstOrDefault();
            // args also receives the RACE port ID before RaceCommunicationAPI is built from it,
            // while the HCI side keeps the caller's original ID.
            args.InstanceID = this.raceInstanceID;

            CallBackMessageLog.OutputLogExcute("Race：" + this.raceInstanceID);

            this.raceCommunication = new RaceCommunicationAPI(args);
            this.hciCommunication = new FwUpdateHciCommunication(hciInstanceID);
            // HCI connect status changes are passed on to RACE only during the Rx stage.
            this.hciCommunication.RxConnectStatusChanged += this.HciCommunication_RxConnectStatusChanged;
        }

        /// <summary>
        /// 指定したデータで本体イヤホンのファームウェアを更新する
        /// </summary>
        /// <returns>更新できればtrue</returns>
        public bool FwUpdate()
        {
            if (this.callback == null)
            {
                OutputProgress(CallbackParam.Error, ErrorCodes.CALLBACK_MISSING);
                return false;
            }

            this.isCanceled = false;
            this.isNotifiedTermination = false;

            ErrorCodes error = FwData.GetData(
                earbudsUpdateDllArgs.FileName,
                earbudsUpdateDllArgs.Version,
                earbudsUpdateDllArgs.IsDecryptionEnable,
                this.idString,
                out this.imageInfoManage);

            if (error == ErrorCodes.OK)
            {
                // Returns true once the Rx stage has started; completion, errors and the Tx stage
                // arrive later through the callback.
                this.RxUpdate();
                return true;
            }
            else
            {
                this.OutputProgress(CallbackParam.Error, error);
                return false;
            }
        }

        /// <summary>
        /// 中止する
        /// </summary>
        public void Cancel()
        {
            // During Tx this signals the dongle updater, and during Rx it signals RACE. Otherwise
            // it reports Canceled directly, and the flag stops any stage that has not started yet.
            this.isCanceled = true;

            if (this.isTxUpdating)
            {
                this.dongleUpdateDllObj.ProcessCancel();
            }
            else if (this.isRxUpdating)
            {
                this.raceCommunication.Cancel(ErrorCodes.CANCELED);
            }
            else
            {
                this.OutputProgress(CallbackParam.Canceled, ErrorCodes.CANCELED);
            }
        }

        private void CloseContinueWith(System.Action action)
        {
            // Both ports are closed before the action runs, so the dongle updater and the final
            // callback run with neither port open. The wait polls every CLOSE_CHECK_INTERVAL ms on
            // a background task.
            this.hciCommunication.ClosePort();
            this.raceCommunication.Close();

            Task.Run(() =>
            {
                do
                {
                    Thread.Sleep(CLOSE_CHECK_INTERVAL);
                }
                while (this.raceCommunication.IsOpen || this.hciCommunication.IsOpen);

                action();
            });
        }

        private void RxUpdate()
        {
            this.isTxUpdating = false;

            ErrorCodes error = hciCommunication.CheckUpdateIsPossible();

            if (error == ErrorCodes.OK)
            {
                // Checked after the HCI queries, so a Cancel that arrived during them stops the
                // update before RACE starts.
                if (isCanceled)
                {
                    OutputProgress(CallbackParam.Canceled, ErrorCodes.CANCELED);
                    return;
                }

                this.isRxUpdating = true;

                // The firmware version read by CheckUpdateIsPossible is passed to RACE here.
                ErrorCodes fotaStartRet = this.raceCommunication.Start(this.imageInfoManage, this.hciCommunication.headsetParam.fwVersion);

                if (fotaStartRet != ErrorCodes.OK)
                {
                    this.OutputProgress(CallbackParam.Error, fotaStartRet);
                    return;
                }
            }
            else
            {
                this.OutputProgress(CallbackParam.Error, error);
            }
        }

        private void TxUpdate()
        {
            this.isRxUpdating = false;

            // Runs on a background task, so the RACE callback that led here returns before the
            // ports are closed.
            Task.Run(() =>
            {
                if (isCanceled)
                {
                    OutputProgress(CallbackParam.Canceled, ErrorCodes.CANCELED);
                    return;
                }

                CloseContinueWith(() =>
                {
                    // Checked again because Cancel may arrive while ports close; with both stage
                    // flags false, Cancel has then already reported Canceled itself.
                    if (isCanceled)
                        return;

                    this.isTxUpdating = true;

                    int updateRet = this.dongleUpdateDllObj.FwUpdate(this.dongleUpdateDllArgs);

                    // A non-zero result is passed on as an Error with its raw integer code,
                    // without the logging that ErrorCodes values get.
                    if (updateRet != 0)
                        this.OutputProgressExcute(CallbackParam.Error, updateRet);
                });
            });
        }

        private void OutputProgress(ProgressArgs args)
        {
            switch (args.Msg)
            {
                case CallbackParam.HeadsetUpdDone:
                    {
                        this.isRxUpdating = false;
                        this.rxProgress = CLOSE_CHECK_INTERVAL;

                        var error = (ErrorCodes)args.ErrorCode;
                        // First throws when no image entry is marked IsTargetRx.
                        var rxInfo = this.imageInfoManage.Entries.First(entry => entry.IsTargetRx);

                        if (error == ErrorCodes.OK)
                        {
                            // Internal M8xのバージョン確認(HCI)
                            error = this.hciCommunication.GetFwVersionAfterUpdate(rxInfo);
                        }

                        if (error == ErrorCodes.HEADSET_FWVER_NG)
                        {
                            // 上記関数でもHEADSET_FWVER_NGの場合、ソフトを終了させないためにOKに変更する
                            error = ErrorCodes.OK;

                            this.hciCommunication.headsetParam.fwVersion.GetVersion(true, out Version rxL, out string v1);
                            this.hciCommunication.headsetParam.fwVersion.GetVersion(false, out Version rxR, out string v2);
                            CallBackMessageLog.OutputVersionLogExcute(true, false, "FwVersion(HCI)：" + v1);
                            CallBackMessageLog.OutputVersionLogExcute(false, false, "FwVersion(HCI)：" + v2);
                            CallBackMessageLog.OutputLogExcute($"upg version： {rxInfo.VersionString} " +
                                $"device version(left)： {v1} " + $"device version(right)： {v2}");
                        }

                        // On OK the HeadsetUpdDone message reaches the caller with the combined
                        // progress and the Tx stage starts; any other code ends the update as an
                        // Error.
                        if (error == ErrorCodes.OK)
                        {
                            OutputProgressExcute(args.Msg, (int)error);
                            TxUpdate();
                        }
                        else
                        {
                            this.OutputProgress(CallbackParam.Error, error);
                        }
                    }
                    break;

                case CallbackParam.Procesing:
                case CallbackParam.Error:
                case CallbackParam.Canceled:
                    // For these RACE messages the reported progress becomes the Rx share, and it
                    // is stored before a terminal report so the final progress reflects it.
                    rxProgress = args.Progress;
                    OutputProgressExcute(args.Msg, args.ErrorCode);
                    break;

                case CallbackParam.AllUpdDone:
                default:
                    OutputProgressExcute(args.Msg, args.ErrorCode);
                    break;
            }
        }

        private void OutputProgress(HidFwUpdate_HeadSet.ProgressArgs args)
        {
            switch (args.Msg)
            {
                case HidFwUpdate_HeadSet.CallbackParam.Procesing:
                    // Maps the dongle's 50–100 onto 0–99: 75 gives 50 and 100 gives 99. Tx reaches
                    // 100 only when UpdDone arrives.
                    if (50 <= args.Progress && args.Progress <= 100)
                    {
                        txProgress = Math.Min((args.Progress - 50) * 2, 99);
                    }
                    else
                    {
                        // 進捗表示が50未満（50～部は送信中に挿入してほしい、という要件）であれば0とする
                        txProgress = 0;
                    }

                    OutputProgress(CallbackParam.Procesing, ErrorCodes.OK);
                    break;

                case HidFwUpdate_HeadSet.CallbackParam.UpdDone:
                    this.isTxUpdating = false;
                    txProgress = 100;
                    // UpdDone does not notify the caller here; it closes the RACE FOTA session.
                    raceCommunication.CloseFota();
                    break;

                case HidFwUpdate_HeadSet.CallbackParam.Error:
                    OutputProgress(CallbackParam.Error, (ErrorCodes)args.ErrorCode);
                    break;

                case HidFwUpdate_HeadSet.CallbackParam.Canceled:
                    OutputProgress(CallbackParam.Canceled, ErrorCodes.CANCELED);
                    break;

                default:
                    break;
            }
        }

        private void HciCommunication_RxConnectStatusChanged(object sender, __2GHzConnectStatus e)
        {
            if (this.isRxUpdating)
            {
                raceCommunication.RxConnectStatusChanged(e);
            }
        }

        /// <summary>
        /// Logs the code only for Error and Canceled, then passes it on as an int.
        /// </summary>
        private void OutputProgress(CallbackParam param, ErrorCodes error)
        {
            if (param == CallbackParam.Error || param == CallbackParam.Canceled)
                CallBackMessageLog.OutputLogExcute(error);
            OutputProgressExcute(param, (int)error);
        }

        private void OutputProgressExcute(CallbackParam param, int lastError)
        {
            // Error, Canceled and AllUpdDone end the update and are delivered once, after the
            // ports close; other messages go straight to the caller with the current combined
            // progress.
            switch (param)
            {
                case CallbackParam.Error:
                case CallbackParam.Canceled:
                case CallbackParam.AllUpdDone:
                    this.NotifyUpdateTermination(param, lastError);
                    break;

                case CallbackParam.Procesing:
                default:
                    this.callback(new ProgressArgs(param, lastError, this.GetProgress()));
                    break;
            }
        }

        private int GetProgress()
        {
            // Each share is truncated separately; for example, Rx 55 and Tx 33 give 44 + 6 = 50.
            return (int)(this.rxProgress * RX_PROGRESS_WEIGHT) + (int)(this.txProgress * TX_PROGRESS_WEIGHT);
        }

        private void NotifyUpdateTermination(CallbackParam param, int lastError)
        {
            // Later terminal reports in the same run, such as a Canceled after an Error, are
            // dropped.
            if (!this.isNotifiedTermination)
            {
                // 重複呼出し防止
                this.isNotifiedTermination = true;

                // The caller's callback runs on the background task after both ports report
                // closed, not on the thread that raised the report.
                CloseContinueWith(() =>
                {
                    this.callback(new ProgressArgs(param, lastError, this.GetProgress()));
                });
            }
        }
    }
}
