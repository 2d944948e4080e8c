/*
 * Drives the headset wearing-status detection sequence and the per-side Impress data download over
 * HCI commands sent through the main view model. Each exchange follows one pattern: write request
 * fields into the shared HeadsetParam, reset a ManualResetEventSlim held by the view model, send a
 * SET or GET command, wait on that event with a timeout, then read the reply back from
 * HeadsetParam. Dialog callbacks call the public steps in order: EnterESASequence, CheckESAReady,
 * SendDetectionStart or SendDetectionStartForceful, then EndDetection or
 * IsDetectionCompletedSuccessfully. LeaveESASequence backs out of the mode on any cancel or
 * failure. Results go out as events posted to the WPF dispatcher, and the Impress cache, polling
 * timer and several flags are static, so every instance shares them.
 */
using Microsoft.Win32;
using PCWidget.Model;
using PCWidget.ViewModel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using PCWidget.Properties;

namespace PCWidget.Communication
{
    // SDS-006_ESA_&_MPA_Specification 5. Sequence for ESA を記載
    public class ESACommunication
    {
        #region 初期設定
        /// <summary>
        /// Default wait for the Impress info and data replies and for the extended
        /// detection-parameter notification; also the default timeout of WaitingForResponse.
        /// </summary>
        private const int RESPONSE_WAIT_MS = 3000;
        // HA9TDX-1176 検出パラメータのレスポンス待ちタイムアウト (3.8.4 シーケンス4 4.装着状態検出開始要求を発行)
        private const int DETECTION_PARAM_RESPONSE_WAIT_MS = 9000;
        public static readonly int MODE_OUT_RESPONSE_WAIT_TIME = 10000;  // ESAモードからの復帰要求応答受信を待つ時間[ms]
        private const int MODE_IN_RESPONSE_WAIT_TIME = 5000;  // ESAモードへの移行要求応答受信を待つ時間[ms]
        /// <summary>
        /// Set to true in OnLeaving before the leave work starts and reset to false in OnLeft once
        /// it ends, so other code can see that a leave is in progress.
        /// </summary>
        public static bool IsLeaving { get; set; } = false;
        /// <summary>
        /// Set to true once EnterESASequence has sent the mode-in request; LeaveESASequence sends
        /// the mode-out request only while this is true and clears it afterwards.
        /// </summary>
        public static bool IsMeasuring { get; set; } = false;

        /// <summary>
        /// Checked after nearly every wait in this class: while it is set, a timed-out reply, a
        /// wrong data length or a non-zero ready status is passed over instead of ending the
        /// sequence.
        /// </summary>
        public static bool IsImpressForcely { get; set; } = false; // Impressのデータを強制的に登録するフラグ

        private PCWidget.ViewModel.MainViewModel mainViewModel;
        /// <summary>
        /// Carries both the fields written before each command and the reply values read after the
        /// matching wait returns, so each exchange must finish before the next one overwrites the
        /// same fields.
        /// </summary>
        private PCWidget.ViewModel.HeadsetParam headsetParam;

        /// <summary>
        /// True only when the left status byte equals Connected; GetImpressExcute uses it to decide
        /// whether to query the left side or mark it disconnected.
        /// </summary>
        public bool IsLeftConnected { get { return (headsetParam._2GHzConnectStatus.connectionStatus == (byte)CONNECTION_STATUS.Connected); } }

        private bool IsRightConnected { get { return (headsetParam._2GHzConnectStatus.connectionStatusRight == (byte)CONNECTION_STATUS.Connected); } }

        private string ModelString { get { return headsetParam.part1.modelInfo.DeviceName2nd; } }

        // ESAイヤーピースサイズインデックス
        public byte ESAEarpieceSizeIndex { get; private set; } = 0;

        // ESAイヤーピースシリーズ
        public Tuple<EARPIECE_SERIES, SIZE[]> ESASelectedEarpiece { get; private set; } = GetAbsoluteMeasureEarpiece(EARPIECE_SERIES.HYBRID);  // 絶対的装着状態判定を行うときはNOT_DETERMINED

        /// <summary>
        /// An absolute selection holds exactly one NOT_DETERMINED size, so its length of 1 gives
        /// false; a two-size list gives true, and EndDetection then runs one detection per size.
        /// </summary>
        public bool IsRelative { get { return ESASelectedEarpiece.Item2.Length >= 2; } } // 相対的装着状態判定を行うか

        public static Tuple<EARPIECE_SERIES, SIZE[]> GetAbsoluteMeasureEarpiece(EARPIECE_SERIES series)
        {
            // Pairs the series with a single NOT_DETERMINED size, which is the absolute-judgement
            // shape; the property initialiser above uses it with HYBRID.
            return Tuple.Create(series, new SIZE[] { SIZE.NOT_DETERMINED });
        }
        #endregion
        #region ESAシーケンス イベント
        // ESAシーケンス入室後、モード移行要求が成功した際に発生
        public event EventHandler EnteredSequence;

        // ダイアログでのCancelによって中断時
        public event EventHandler Canceled;

        // Ready時（モード移行開始可）
        public event EventHandler Ready;

        // Ready要求NGだったとき
        public event EventHandler<OPERATION_ERROR_CODE> StartError;

        // Ready要求NGでユーザーエラー時
        public event EventHandler<OPERATION_ERROR_CODE> FittingError;

        // Start時(モード移行開始時)
        public static event EventHandler Started;

        // 強制開始時
        public static event EventHandler<ForcefulStatingArgs> ForcefulStarting;

        // 強制開始時にイベントに渡す引数
        public class ForcefulStatingArgs : EventArgs
        {
            public bool Restartable { get; }
            public bool ErrorOccurred { get; }
            /// <summary>
            /// SendDetection passes (false, true) only when the detection-parameter reply times
            /// out, and (true, false) for rejected or declined starts that can be tried again.
            /// </summary>
            public ForcefulStatingArgs(bool restartable, bool error)
            {
                this.Restartable = restartable;
                this.ErrorOccurred = error;
            }
        }

        // AnC調整終了
        public event EventHandler Succeeded;

        // AnC調整取消時
        public event EventHandler Failed;

        // ESAシーケンス退室前 装着状態判定処理中断前
        public static event EventHandler LeavingSequence;

        // ESAシーケンス退室後 装着状態判定処理中断後
        public static event EventHandler LeftSequence;

        // エラーメッセージダイアログ表示要求
        public event EventHandler<StandardMessageDialogMessageArgs> ShowMessage;
        #endregion

        #region ImpressData

        /// <summary>
        /// Impressのデータがあるか
        /// 両側データがあればTrue 片側でもなければFalse
        /// </summary>
        public bool IsImpressDataExist
        {
            get
            {
                // Needs both cache entries to be non-null first (set by InitializeImpressInfo or
                // GetImpressExcute); a side counts when its availability is GOOD_DATA or
                // POOR_DATA.
                return (GetImpressDataExistence(SIDE.LEFT) && GetImpressDataExistence(SIDE.RIGHT));
            }
        }

        /// <summary>
        /// Impressの取得に成功したか
        /// </summary>
        public bool IsGoodData
        {
            get
            {
                // Unlike GetImpressDataExistence, only GOOD_DATA counts here; POOR_DATA exists but
                // is not treated as good.
                if (impressInfoDictionary[SIDE.LEFT].DataAvailability == (byte)(DATA_AVAILABILITY.GOOD_DATA) &&
                    impressInfoDictionary[SIDE.RIGHT].DataAvailability == (byte)(DATA_AVAILABILITY.GOOD_DATA))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// ImpressのData
        /// Impressの取得に成功している場合取得したデータを返す、以外はnullを返す
        /// </summary>
        public Dictionary<SIDE, byte[]> ImpressData
        {
            get
            {
                // Returns a new dictionary that holds references to the cached arrays; the result
                // is null before both entries exist, or when either side is not GOOD_DATA.
                if (IsInitializedImpressInfo)
                {
                    if (IsGoodData)
                    {
                        return new()
                        {
                            {SIDE.LEFT, impressInfoDictionary[SIDE.LEFT].Data},
                            {SIDE.RIGHT, impressInfoDictionary[SIDE.RIGHT].Data},
                        };
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
        }
        #endregion
        /// <summary>
        /// impressDataを格納する辞書
        /// Keyに左右側それぞれのデータを格納する
        /// </summary>
        private static readonly Dictionary<SIDE, ImpressDataInfomation> impressInfoDictionary = new()
        {
            [SIDE.LEFT] = null,
            [SIDE.RIGHT] = null,
        };

        /// <summary>
        /// Impressのデータ管理用のクラス
        /// </summary>
        private class ImpressDataInfomation
        {
            /// <summary>
            /// Raw availability byte from the info reply, compared against DATA_AVAILABILITY
            /// values.
            /// </summary>
            public byte DataAvailability;
            /// <summary>
            /// Byte count announced by the info reply; GetImpressData rejects a data reply whose
            /// count differs, unless IsImpressForcely is set.
            /// </summary>
            public UInt16 DataLength;
            /// <summary>
            /// Null until GetImpressData stores an array, and replaced only when newly received
            /// bytes differ from the current content.
            /// </summary>
            public byte[] Data;

            /// <summary>
            /// Data is left null; a fresh entry therefore always takes the next received array.
            /// </summary>
            public ImpressDataInfomation(byte dataAvailability, UInt16 datalength)
            {
                this.DataAvailability = dataAvailability;
                this.DataLength = datalength;
            }
        }

        /// <summary>
        /// Impressのキャッシュデータが初期化されているか
        /// </summary>
        private bool IsInitializedImpressInfo
        {
            get
            {
                // Only checks that both entries exist, not whether they hold any data.
                return impressInfoDictionary.All(i => i.Value != null);
            }
        }

        #region ESAシーケンスの事前準備 周期コマンド設定
        // 3.3.3.9項：PC向け装着状態判定中アプリケーション実装ガイドラインに記載
        private static readonly TimeSpan ESA_GET_COMMAND_INTERVAL = TimeSpan.FromSeconds(10);  // 10s毎
        /// <summary>
        /// Static, so one timer serves every instance; a DispatcherTimer raises Tick on the
        /// dispatcher of the thread that created it.
        /// </summary>
        private static readonly DispatcherTimer esaGetPollingTimer = new()
        {
            Interval = ESA_GET_COMMAND_INTERVAL
        };
        static ESACommunication()
        {
            // Hooking the handler in the static constructor attaches it exactly once, so starting
            // and stopping the timer repeatedly never stacks handlers.
            esaGetPollingTimer.Tick += GetESAWearingStatusPolling;
        }
        private static void GetESAWearingStatusPolling(object sender, EventArgs e)
        {
            // Being static, this method reaches the view model through the main window's
            // DataContext rather than the instance field; it does nothing when that is not a
            // MainViewModel. It is also called directly with null arguments to poll once right
            // away.
            if (Application.Current.MainWindow?.DataContext is MainViewModel mainViewModel)
            { mainViewModel.SendHciCommand(EVENT_TYPE.GET, EVENT_ID.WEARING_STATUS_DETECTOR_STATUS); }
        }
        #endregion

        public ESACommunication(MainViewModel mainViewModel, HeadsetParam headsetParam)
        {
            this.mainViewModel = mainViewModel;
            this.headsetParam = headsetParam;
        }
        #region シーケンスの流れ
        // 入室ボタン押下時
        public async Task EnterESASequence(bool? result, object o)
        {
            // A null result means the entry dialog was cancelled; the sequence is left without any
            // message.
            if (result == null)
            {
                // User cancelled
                LeaveESASequence(null, null);
                return;
            }

            // Any payload other than the earpiece tuple ends the sequence silently.
            if (!(o is Tuple<EARPIECE_SERIES, SIZE[]> sizes))
            {
                LeaveESASequence(null, null);
                return;
            }

            // The selection and a zero index are stored before the false check, so the relative
            // loop in EndDetection always starts at the first size.
            ESASelectedEarpiece = sizes;
            ESAEarpieceSizeIndex = 0;

            if (result == false)
            {
                // Uncheck 'Do not show this window again.'
                // Do nothing
                LeaveESASequence(null, null);
                return;
            }

            // An empty size list cannot be measured and ends the sequence with the generic error
            // message.
            if (!(sizes.Item2.Length >= 1))
            {
                LeaveESASequence(StringResources.STR_ERROR_OTHER, "STR_ERROR_OTHER");
                return;
            }
            // Convert.ToByte throws OverflowException for more than 255 sizes.
            headsetParam.wearingStatusDetectorStatus.numOfSelectedEarpieces = Convert.ToByte(sizes.Item2.Length);
            headsetParam.wearingStatusDetectorStatus.detectionModeStatus = (byte)1;  // Start
            // Reset before sending so that a notification left over from an earlier exchange
            // cannot satisfy the wait below.
            mainViewModel.hsESAModeInOutNtfyWaiting.Reset();
            mainViewModel.SendHciCommand(EVENT_TYPE.SET, EVENT_ID.WEARING_STATUS_DETECTOR_STATUS);
            // Set before awaiting, so a leave triggered during or after the wait still sends the
            // mode-out request.
            IsMeasuring = true; //計測中でモードOUTが必要
            // On success the status is polled once at once and then every 10 s until
            // LeaveESASequence stops the timer.
            if (await WaitingForResponse(mainViewModel.hsESAModeInOutNtfyWaiting, MODE_IN_RESPONSE_WAIT_TIME) == true)
            {
                GetESAWearingStatusPolling(null, null);
                esaGetPollingTimer.Start();
                OnEntered();
            }
            else
            {
                // With the forced flag a mode-in timeout is treated like success.
                if (IsImpressForcely)
                {
                    GetESAWearingStatusPolling(null, null);
                    esaGetPollingTimer.Start();
                    OnEntered();
                }
                else
                {
                    LeaveESASequence(StringResources.STR_ERROR_OTHER, "STR_ERROR_OTHER");
                }
            }
        }

        // Ready要求
        // H/Pで取得済みのイヤーピースサイズのリストを用いて着用検知前の装着状態判定（絶対的／相対的装着状態判定）を呼び出し
        public bool? CheckESAReady(bool? result, DialogCallbackParam param, bool isLeaveWhenTrue = true)
        {
            // Return values: true means the dialog was accepted (the sequence is left when
            // isLeaveWhenTrue), null means the sequence was left because of a close, cancel,
            // disconnection, BT mode or error, and false means Ready was raised and detection can
            // start.
            if (result == true)
            {
                if (param == DialogCallbackParam.Close)
                {
                    LeaveESASequence(null, null);
                    return null;
                }

                // User closed the window after entering the beginning of the sequence,
                // which means that it does not need to leave after requesting to move to the mode (the default setting).
                // When the user checks 'Do not show this window again.' and enters the beginning of the sequence,
                // it does not need to leave after receiving the mode-out-response, while it needs to leave
                // when the wearing status detector has detected DISPLACED_INCORRECTLY (Disconnected to 2.4GHz).
                if (isLeaveWhenTrue)
                {
                    // 停止要求(モードOUT)
                    LeaveESASequence(null, null);
                }
                return true;
            }

            // Home Pageで取得済みのサイズリストで検出モードに入る
            if (result == null || param == DialogCallbackParam.DeviceDisconnected || param == DialogCallbackParam.ConnectionDestinationModeBT)
            {
                // User cancelled
                // || 接続がBT接続になっていた
                LeaveESASequence(null, null);
                return null;
            }

            // These are the values from the most recent detector-status reply, filled by the
            // polling GET; both being zero is the only state treated as ready.
            byte status = headsetParam.wearingStatusDetectorStatus.status;
            byte resultCode = headsetParam.wearingStatusDetectorStatus.resultCode;
            if (status == 0 && resultCode == 0)
            {
                OnReady();
            }
            else
            {
                // Under the forced flag a bad status still raises Ready and returns false, the
                // same result as the normal path.
                if (IsImpressForcely)
                {
                    OnReady();
                    return false;
                }
                // 異常
                LeaveESASequence(StringResources.STR_ERROR_OTHER, "STR_ERROR_OTHER");
                return null;
            }
            return false;
        }

        public void LeaveESASequence(string msg, string eciaLogName = null, bool uiEnable = true, Action leftAction = null)
        {
            // The UI is disabled synchronously first and re-enabled only from the background task,
            // and only when uiEnable is true.
            this.mainViewModel.TaskUiDisableAsync("LeaveESASequence");

            // ポーリングの早期停止
            OnLeaving();
            // The mode-out exchange runs on a thread-pool task, so this method returns at once and
            // any error dialog below can appear before the leave has finished.
            Task.Run(async () =>
            {
                esaGetPollingTimer.Stop();

                if (IsMeasuring)
                {
                    mainViewModel.hsESAModeInOutNtfyWaiting.Reset();
                    headsetParam.wearingStatusDetectorStatus.detectionModeStatus = (byte)0;
                    mainViewModel.SendHciCommand(EVENT_TYPE.SET, EVENT_ID.WEARING_STATUS_DETECTOR_STATUS);
                    // The wait result is ignored: after a reply or after the 10 s timeout, the
                    // leave continues the same way.
                    await WaitingForResponse(mainViewModel.hsESAModeInOutNtfyWaiting, MODE_OUT_RESPONSE_WAIT_TIME);
                }
                IsMeasuring = false;

                if (uiEnable)
                {
                    mainViewModel.TaskUiEnableAsync("LeaveESASequence");
                }

                // leftAction runs on the pool thread, before LeftSequence is raised and IsLeaving
                // is cleared.
                if (leftAction != null) { leftAction(); }
                OnLeft();
            });

            if (msg != null)
            { ShowErrorMessage(msg, eciaLogName); }
        }

        // ダイアログ表示
        private void ShowErrorMessage(string msg, string eciaLogName)
        {
            // Invoke blocks the caller until the ShowMessage handlers have run on the UI thread;
            // nothing happens when no Application or Dispatcher exists.
            Application.Current?.Dispatcher?.Invoke(() =>
            {
                // Avoid occuring error in CanExecute when closing ESA sequence
                ShowMessage?.Invoke(
                    this,
                    new StandardMessageDialogMessageArgs(msg, eciaLogName)
                );
            });
        }
        // 計測開始要求
        // H/Pで取得済みの情報から着用検知開始
        public async Task<bool?> SendDetectionStart()
        {
            // Relative mode sends the size at the current index, so index 1 of a two-size list
            // sends the second size; absolute mode sends 255 instead.
            byte eSAEarpiece = IsRelative ? (byte)ESASelectedEarpiece.Item2[ESAEarpieceSizeIndex] : (byte)255;

            headsetParam.wearingStatusDetectorParam.earpieceSeriesOfCurrentDetection = (byte)ESASelectedEarpiece.Item1;
            // The index and series go with every request, so the device can tell which step of a
            // relative run it is measuring.
            headsetParam.wearingStatusDetectorParam.indexOfCurrentDetection = (byte)ESAEarpieceSizeIndex;
            headsetParam.wearingStatusDetectorParam.earpieceSizeOfCurrentDetection = eSAEarpiece; // note: 255 = 0xFF for absolute measurement
            return await SendDetection(false);
        }

        // forceで通常より早い検出を実施する場合
        public async Task<bool?> SendDetectionStartForceful(bool? result)
        {
            //画面閉じるときはここに来ない
            if (result == null)
            {
                // 停止要求(モードOUT)
                LeaveESASequence(null, null);
                // A null result leaves the sequence and reports false, not null.
                return false;
            }

            // 確認ダイアログで取り消したとき
            if (!(bool)result)
            {
                // The user declined the forced start; handlers are told they may restart and that
                // no error occurred.
                OnForcefulStarting(true, false);
                return false;
            };
            return await SendDetection(true);
        }

        /// <summary>
        /// ready要求で準備を行った後、検出開始要求を行いresultを受け取る
        /// </summary>
        private async Task<bool?> SendDetection(bool isForceful)
        {
            OPERATION operation = isForceful ?
                                  OPERATION.DETECTION_START_FORCEFUL :  // After receiving this event by MDR, it does not display error messages to user even if LEFT_CONNECTION_ERROR event occurs
                                  OPERATION.DETECTION_START;
            GetPascalCaseText(operation);
            headsetParam.wearingStatusDetectorParam.operation = (byte)operation;
            // Reset before sending so the wait below only ends on the reply to this request.
            mainViewModel.hsESADetectionParamNtfyWaiting.Reset();
            mainViewModel.SendHciCommand(EVENT_TYPE.SET, EVENT_ID.WEARING_STATUS_DETECTOR_PARAM);

            // A timeout, unless forced, shows the generic error and returns null without leaving
            // the sequence; a forced start also tells ForcefulStarting handlers that an error
            // occurred and that a restart is not possible.
            if (await WaitingForResponse(mainViewModel.hsESADetectionParamNtfyWaiting, DETECTION_PARAM_RESPONSE_WAIT_MS) == false
                && IsImpressForcely == false)
            {
                // エラーになった場合の処理
                ShowErrorMessage(StringResources.STR_ERROR_OTHER, "STR_ERROR_OTHER");

                if (isForceful)
                    OnForcefulStarting(false, true);
                return null;
            }

            // Both events are reset after this reply, so the waits in EndDetection and
            // IsDetectionCompletedSuccessfully only succeed on notifications that arrive later.
            mainViewModel.hsESADetectionParamNtfyWaiting.Reset();
            mainViewModel.hsESADetectionExParamNtfyWaiting.Reset();

            OPERATION_STATUS operationStatus = (OPERATION_STATUS)headsetParam.wearingStatusDetectorParam.operationStatus;
            OPERATION_ERROR_CODE operationErrorCode = (OPERATION_ERROR_CODE)headsetParam.wearingStatusDetectorParam.operationErrorCode;
            // Only DETECTION_STARTED together with NO_ERROR counts as a normal start; every other
            // combination falls into the branches below.
            if (operationStatus == OPERATION_STATUS.DETECTION_STARTED && operationErrorCode == OPERATION_ERROR_CODE.NO_ERROR)
            {
                OnStarted();
                return true;
            }
            else if (operationErrorCode == OPERATION_ERROR_CODE.LEFT_FITTING_ERROR || operationErrorCode == OPERATION_ERROR_CODE.RIGHT_FITTING_ERROR || operationErrorCode == OPERATION_ERROR_CODE.BOTH_FITTING_ERROR)
            {
                // In a forced start, fitting errors are reported as FUNCTION_UNAVAILABLE_ERROR and
                // the start is marked restartable; otherwise the actual fitting error code goes to
                // FittingError.
                if (isForceful)
                {
                    //HA9TDX-1188-1 ver32 仕様修正: この場合もエラーコードを渡す
                    //フィッティングレベルが起動できる状態じゃない場合
                    OnStartError(OPERATION_ERROR_CODE.FUNCTION_UNAVAILABLE_ERROR);
                    OnForcefulStarting(true, false);
                    return false;
                }
                else
                {
                    // Put On ConnectionStatus NG またはフィット状態が不十分
                    OnFittingError(operationErrorCode);
                    return false;
                }
            }
            else if (operationErrorCode == OPERATION_ERROR_CODE.LEFT_CONNECTION_ERROR || operationErrorCode == OPERATION_ERROR_CODE.RIGHT_CONNECTION_ERROR || operationErrorCode == OPERATION_ERROR_CODE.FUNCTION_UNAVAILABLE_ERROR)
            {
                // Connection and function-unavailable errors raise both StartError and
                // ForcefulStarting, whether or not the start was forced.
                OnStartError(operationErrorCode);
                OnForcefulStarting(true, false);
                return false; //HA9TDX-1176 ver32 仕様修正：enter呼ぶとここは必ず通る
            }
            else if (isForceful)
            {
                //HA9TDX-1178:強制開始要求のレスポンスのコードが0以外のときの対処
                OnStartError(OPERATION_ERROR_CODE.FUNCTION_UNAVAILABLE_ERROR);
                // A forced start with any other non-success reply is reported like an unavailable
                // function.
                OnForcefulStarting(true, false);
                return false;
            }
            else if (IsImpressForcely)
            {
                // The forced-Impress flag treats any other reply as a successful start.
                OnStarted();
                return true;
            }
            else
            {
                // エラーになったあとの処理を行う
                ShowErrorMessage(StringResources.STR_ERROR_OTHER, "STR_ERROR_OTHER");
            }

            // Overall result: true means started, false means rejected with events already raised,
            // and null means an error dialog was shown.
            return null;
        }

        // EndOrCancel状態通知受信後
        public async Task EndDetection(bool? result, DialogCallbackParam callbackParam)
        {
            // A null result leaves the sequence; true skips the switch and goes straight to
            // waiting for the completion notification.
            if (result == null)
            {
                // 停止要求(モードOUT)
                LeaveESASequence(null, null);
                return;
            }

            // With a false result only OK continues to the waits below; every other button ends
            // here through an event or a leave.
            if ((bool)result == false)
            {
                switch (callbackParam)
                {
                    case DialogCallbackParam.OK:
                        break;
                    case DialogCallbackParam.Cancel:
                        OnCanceled();
                        return;
                    case DialogCallbackParam.Failed:
                        OnFailed();
                        return;
                    case DialogCallbackParam.OtherError:
                    case DialogCallbackParam.Close:
                    case DialogCallbackParam.DeviceDisconnected:
                    case DialogCallbackParam.ConnectionDestinationModeBT:
                        LeaveESASequence(null, null);
                        return;
                    default:
                        // Unlisted callback values leave the sequence with the generic error.
                        LeaveESASequence(StringResources.STR_ERROR_OTHER, "STR_ERROR_OTHER");
                        return;
                }
            }

            // Waits for the completion notification on the event that SendDetection reset after
            // its reply.
            if (await WaitingForResponse(mainViewModel.hsESADetectionParamNtfyWaiting, DETECTION_PARAM_RESPONSE_WAIT_MS) == false && IsImpressForcely == false)
            {
                // エラーになった場合の処理
                LeaveESASequence(StringResources.STR_ERROR_OTHER, "STR_ERROR_OTHER");
                return;
            }

            // An unsuccessful completion raises Failed and skips the remaining sizes and the
            // extended wait.
            if (headsetParam.wearingStatusDetectorParam.operationStatus == ((byte)OPERATION_STATUS.DETECTION_COMPLETED_UNSUCCESSFULLY))
            {
                OnFailed();
                return;
            }

            if (IsRelative)
            {
                // Pre-increment moves to the next size before the comparison: with three sizes the
                // index becomes 1 and then 2, each time re-entering CheckESAReady with false for
                // the next detection, and on the third completion it reaches 3 and falls through.
                if (++ESAEarpieceSizeIndex < ESASelectedEarpiece.Item2.Length)
                {
                    CheckESAReady(false, callbackParam);
                    return;
                }
            }

            // The extended parameters are awaited only after the last size, so Succeeded fires
            // once per whole run.
            if (await WaitingForResponse(mainViewModel.hsESADetectionExParamNtfyWaiting, RESPONSE_WAIT_MS) == false && IsImpressForcely == false)
            {
                // エラーになった場合の処理
                LeaveESASequence(StringResources.STR_ERROR_OTHER, "STR_ERROR_OTHER");
                return;
            }

            OnSucceeded();
        }

        public async Task<bool?> IsDetectionCompletedSuccessfully()
        {
            // The event is not reset first, so a notification that already arrived after
            // SendDetection's reset satisfies the wait at once.
            bool result = await WaitingForResponse(mainViewModel.hsESADetectionParamNtfyWaiting, DETECTION_PARAM_RESPONSE_WAIT_MS);
            if (result == false)
            {
                //force=trueも探してのResult=falseの場合のみこちらが優先でパスされる
                if (IsImpressForcely == true)
                    return true;

                // エラーになった場合の処理
                LeaveESASequence(StringResources.STR_ERROR_OTHER, "STR_ERROR_OTHER");
                return null;
            }
            // True only for DETECTION_COMPLETED_SUCCESSFULLY; any other reported status returns
            // false without leaving.
            return headsetParam.wearingStatusDetectorParam.operationStatus == ((byte)OPERATION_STATUS.DETECTION_COMPLETED_SUCCESSFULLY);
        }
        #endregion
        #region Event
        private void OnEntered()
        {
            // The window is disabled on the caller's thread right away, while the event itself is
            // queued to the dispatcher.
            mainViewModel.WindowIsEnabled = false;
            Application.Current?.Dispatcher?.InvokeAsync(() =>
            {
                EnteredSequence?.Invoke(this, null);
            });
        }
        private void OnCanceled()
        {
            //キャンセルダイアログを表示後に再度モードイン要求が行われた場合はcanceledになっているにも関わらず
            //ウィンドウが操作できないことがあったので整理
            if (headsetParam.wearingStatusDetectorParam.operationStatus == (byte)OPERATION_STATUS.DETECTION_STARTED)
            {
                //キャンセルは検知モード終了コマンドの送信ではなく
                //手動操作による検知モード終了コマンドの送信であるため、操作の処理を呼び出して送信
                headsetParam.wearingStatusDetectorParam.operation = (byte)OPERATION.DETECTION_CANCEL;
                mainViewModel.SendHciCommand(EVENT_TYPE.SET, EVENT_ID.WEARING_STATUS_DETECTOR_PARAM);
            }
            Application.Current?.Dispatcher?.InvokeAsync(() =>
            {
                Canceled?.Invoke(this, new EventArgs());
            });
        }

        private void OnReady()
        {
            // Like OnEntered, this disables the window before the queued Ready event runs.
            mainViewModel.WindowIsEnabled = false;
            Application.Current?.Dispatcher?.InvokeAsync(() =>
            {
                Ready?.Invoke(this, null);
            });
        }

        private void OnStartError(OPERATION_ERROR_CODE error)
        {
            Application.Current?.Dispatcher?.InvokeAsync(() =>
            {
                StartError?.Invoke(this, error);
            });
        }

        private void OnFittingError(OPERATION_ERROR_CODE error)
        {
            Application.Current?.Dispatcher?.InvokeAsync(() =>
            {
                FittingError?.Invoke(this, error);
            });
        }

        private void OnStarted()
        {
            Application.Current?.Dispatcher?.InvokeAsync(() =>
            {
                Started?.Invoke(this, null);
            });
        }

        private void OnForcefulStarting(bool restartable, bool error)
        {
            Application.Current?.Dispatcher?.InvokeAsync(() =>
            {
                ForcefulStarting?.Invoke(this, new ForcefulStatingArgs(restartable, error));
            });
        }

        private void OnSucceeded()
        {
            Application.Current?.Dispatcher?.InvokeAsync(() =>
            {
                Succeeded?.Invoke(this, null);
            });
        }

        private void OnFailed()
        {
            Application.Current?.Dispatcher?.InvokeAsync(() =>
            {
                Failed?.Invoke(this, null);
            });
        }

        private void OnLeaving()
        {
            IsLeaving = true;
            // A blocking Invoke is used so LeavingSequence handlers finish before LeaveESASequence
            // starts its background task and stops polling.
            Application.Current.Dispatcher.Invoke(() =>
            {
                LeavingSequence?.Invoke(this, null);
            });
        }

        /// <summary>
        /// HSからモードアウトに関する通知が来た直後の処理
        /// </summary>
        private void OnLeft()
        {
            //HA9TDX-694 退室中フラグを戻していいタイミングまで戻して
            //退室中にモードイン前提の動作しないようにする(Start解除させない)ように修正
            IsLeaving = false;
            // IsLeaving is cleared before LeftSequence is queued, so handlers already see the
            // sequence as left.
            Application.Current?.Dispatcher?.InvokeAsync(() =>
            {
                LeftSequence?.Invoke(this, null);
            });
        }
        #endregion
        #region Impress
        public void InitializeImpressInfo()
        {
            // If either entry is missing, both are replaced with empty entries; when both exist,
            // the cached data is kept.
            if (IsInitializedImpressInfo == false)
            {
                impressInfoDictionary[SIDE.LEFT] = new(0, 0);
                impressInfoDictionary[SIDE.RIGHT] = new(0, 0);
            }
        }

        public void DeleteImpressInfo()
        {
            // Availability is kept and only the length and bytes are cleared, so
            // IsImpressDataExist still reports the earlier availability.
            if (impressInfoDictionary[SIDE.LEFT] != null)
            {
                impressInfoDictionary[SIDE.LEFT].DataLength = 0;
                impressInfoDictionary[SIDE.LEFT].Data = null;
            }

            if (impressInfoDictionary[SIDE.RIGHT] != null)
            {
                impressInfoDictionary[SIDE.RIGHT].DataLength = 0;
                impressInfoDictionary[SIDE.RIGHT].Data = null;
            }
        }

        /// <summary>
        /// ImpressのInfoとDataを両側取得する
        /// </summary>
        /// <returns>正常終了時はTrue、終了が原因の失敗時はnull、エラーで失敗時はfalseを返す</returns>
        public Task<bool?> GetImpress()
        {
            Mouse.OverrideCursor = Cursors.Wait;
            // GetImpressExcute is returned without being awaited; callers await the task for the
            // result described above.
            Task<bool?> result = GetImpressExcute();
            Mouse.OverrideCursor = null;
            return result;
        }

        private async Task<bool?> GetImpressExcute()
        {
            Dictionary<SIDE, bool> isDisconnected = new()
            {
                { SIDE.LEFT, false},
                { SIDE.RIGHT, false},
            };

            // Sides are queried one after the other because both use the same impressInfo fields
            // and the same wait event.
            SIDE side = SIDE.LEFT;
            if (IsLeftConnected)
            {
                if ((await GetImpressInfo(side)) == false)
                {
                    // GetImpressInfo has already left the sequence on failure, so null is returned
                    // straight away.
                    return null; ;
                }
            }
            else
            {
                // A disconnected side without an info entry gets an empty one, so later reads of
                // DataAvailability on it do not hit null.
                impressInfoDictionary[side] ??= new(0, 0);
                // A disconnected side with no entry gets an empty one, so the availability reads
                // below do not hit null.
                isDisconnected[side] = true;
            }

            side = SIDE.RIGHT;
            if (IsRightConnected)
            {
                if ((await GetImpressInfo(side)) == false)
                {
                    return null;
                }
            }
            else
            {
                impressInfoDictionary[side] ??= new(0, 0);
                isDisconnected[side] = true;
            }

            //片側でも切れている場合
            if (isDisconnected.Any(i => i.Value))
            {
                // Only the first disconnected side is examined, left before right, using the
                // availability cached from an earlier run.
                KeyValuePair<SIDE, bool> disconnectSide = isDisconnected.First(i => i.Value);
                if (GetImpressDataExistence(disconnectSide.Key))
                {
                    // 強制的にCIAで取得したデータを書き込んで計測し直す場合はこっち
                    return false; //3.8.4 シーケンス4 2.の処理へ行く
                }
                else
                {
                    //GETINFOしているがすでにキャンセルしている場合
                    return true;
                }
            }

            // Data is fetched only when both sides answered their info request.
            side = SIDE.LEFT;
            if ((await GetImpressData(side)) == false)
            {
                return null;
            }

            side = SIDE.RIGHT;
            if ((await GetImpressData(side)) == false)
            {
                return null;
            }

            return true;
        }

        /// <summary>
        /// 指定したサイドのImpressの情報を取得する
        /// </summary>
        /// <param name="side"></param>
        /// <returns></returns>
        private async Task<bool> GetImpressInfo(SIDE side)
        {
            // The side must be written before sending, since the GET request is built from this
            // shared field.
            headsetParam.impressInfo.side = (byte)side;
            mainViewModel.hsImpressInfoRetWaiting.Reset();
            mainViewModel.SendHciCommand(EVENT_TYPE.GET, EVENT_ID.IMPRESS_INFO);
            // On a timeout the sequence is left unless the forced flag is set; in that case the
            // entry below is built from whatever impressInfo already holds.
            if (await WaitingForResponse(mainViewModel.hsImpressInfoRetWaiting, RESPONSE_WAIT_MS) == false
                && IsImpressForcely == false)
            {
                // エラーになった場合の処理
                LeaveESASequence(StringResources.STR_ERROR_OTHER, "STR_ERROR_OTHER");
                return false;
            };

            switch ((SIDE)side)
            {
                case SIDE.LEFT:
                    Logger.Current.MdrSetting(Logger.TRIGGER_CHANGING, MdrSettingItem.impressDataAvailabilityLeft, headsetParam);
                    break;
                case SIDE.RIGHT:
                    Logger.Current.MdrSetting(Logger.TRIGGER_CHANGING, MdrSettingItem.impressDataAvailabilityRight, headsetParam);
                    break;
            }

            // A new entry replaces the old one and drops its Data, so the next GetImpressData
            // stores the freshly received bytes.
            impressInfoDictionary[side] = new(headsetParam.impressInfo.dataAvailability, headsetParam.impressInfo.dataLength);
            return true;
        }

        /// <summary>
        /// 受け取ったデータがすでに取得しているデータと異なっていたら更新する
        /// </summary>
        /// <param name="side"></param>
        /// <returns></returns>
        private async Task<bool> GetImpressData(SIDE side)
        {
            // Sides whose availability is neither GOOD_DATA nor POOR_DATA are skipped and still
            // count as success.
            if (impressInfoDictionary[side].DataAvailability == (byte)DATA_AVAILABILITY.GOOD_DATA
                || impressInfoDictionary[side].DataAvailability == (byte)DATA_AVAILABILITY.POOR_DATA)
            {
                // The list is cleared before sending so the count check below only sees bytes from
                // this reply.
                headsetParam.impressData.data.Clear();
                headsetParam.impressData.side = (byte)side;
                mainViewModel.hsImpressDataRetWaiting.Reset();
                mainViewModel.SendHciCommand(EVENT_TYPE.SET, EVENT_ID.IMPRESS_DATA);
                if (await WaitingForResponse(mainViewModel.hsImpressDataRetWaiting, RESPONSE_WAIT_MS) == false
                    && IsImpressForcely == false)
                {
                    // エラーになった場合の処理
                    LeaveESASequence(StringResources.STR_ERROR_OTHER, "STR_ERROR_OTHER");
                    return false;
                };

                // The received count must equal the announced DataLength, for example 0 bytes
                // against an announced 128 leaves the sequence, unless the forced flag is set.
                if (headsetParam.impressData.data.Count != impressInfoDictionary[side].DataLength
                    && IsImpressForcely == false)
                {
                    // 受信したデータ数
                    LeaveESASequence(StringResources.STR_ERROR_OTHER, "STR_ERROR_OTHER");
                    return false;
                }

                // ToArray takes a snapshot, so later changes to the shared list do not reach the
                // cache.
                var data = headsetParam.impressData.data.ToArray();
                // The cache is written only when it is empty or the bytes differ, so identical
                // data keeps the existing array.
                if (impressInfoDictionary[side].Data == null || !impressInfoDictionary[side].Data.SequenceEqual(data))
                {
                    // 同値ではないので更新する
                    impressInfoDictionary[side].Data = data;
                }
            }
            return true;
        }

        private bool GetImpressDataExistence(SIDE side)
        {
            // Requires a non-null entry for the side; both GOOD_DATA and POOR_DATA count as
            // existing data.
            return impressInfoDictionary[side].DataAvailability == (byte)DATA_AVAILABILITY.GOOD_DATA ||
                impressInfoDictionary[side].DataAvailability == (byte)DATA_AVAILABILITY.POOR_DATA;
        }
        #endregion
        protected Task<bool> WaitingForResponse(ManualResetEventSlim resetEvent, int timeout = RESPONSE_WAIT_MS)
        {
            // The blocking Wait runs on a thread-pool thread so the UI thread keeps running while
            // the cursor shows a wait state; the task yields true only if the event was set before
            // the timeout.
            return Task.Run<bool>(async () =>
            {
                // Set a cursor overriding the mouse cursor
                await Application.Current?.Dispatcher?.InvokeAsync(() =>
                {
                    Mouse.OverrideCursor = Cursors.Wait;
                });

                var ret = resetEvent.Wait(timeout);

                // Restore the mouse cursor
                await Application.Current?.Dispatcher?.InvokeAsync(() =>
                {
                    Mouse.OverrideCursor = null;
                });

                return ret;
            });
        }

        protected string GetPascalCaseText(Enum enumValue)
        {
            // Splits on '-' and '_', drops empty pieces, capitalises each first letter and
            // lowercases the rest, so DETECTION_START becomes DetectionStart.
            return string.Concat(enumValue.ToString().Split(new char[]
            {
                '-',
                '_'
            }, StringSplitOptions.RemoveEmptyEntries)
            .Select(word => word.Substring(0, 1).ToUpper(CultureInfo.InvariantCulture)
            + word[1..].ToLower(CultureInfo.InvariantCulture)));
        }
    }
}
