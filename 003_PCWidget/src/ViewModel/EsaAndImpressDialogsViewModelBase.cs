/*
 * Drives the shared measuring dialog of the ESA and Impress screens through a small state machine
 * of flags (IsStarted, IsMeasuring, IsFinished) and button states bound to the view. The OK
 * command or the Started event moves the dialog from the start image to the measuring image. While
 * measuring, a 50 ms timer advances DetectionProgress, and reaching DetectionProgressMaxValue
 * triggers FinishDetection. FinishDetection either closes the window with a Result and
 * CallbackParam or, in relative mode, shows a completion text and a Next button so that a second
 * OK closes it. Derived classes supply the StartingDetection and CompletedRelativeMeasuring
 * delegates. The static ESACommunication events keep IsLeaving in step with the sensor.
 */
using PCWidget.Communication;
using PCWidget.Model;
using PCWidget.Properties;
using PCWidget.Utility;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// ESAとImpressアプリの画面共通クラス
    /// </summary>
    public abstract class EsaAndImpressDialogsViewModelBase : DialogViewModelBase
    {
        /// <summary>
        /// 画面で計測開始画像・計測中画像が表示される時に呼ばれるメソッド
        /// </summary>
        protected Func<Task<bool?>> StartingDetection;

        /// <summary>
        /// 2つある計測画面でもう1つある計測開始後に呼ばれるメソッド
        /// </summary>
        protected Func<Task<bool?>> CompletedRelativeMeasuring;

        // 左右足がセンサーから離れているか
        private bool isleaving;
        public bool IsLeaving
        {
            get => isleaving;
            set => SetProperty(ref isleaving, value);
        }
        /// <summary>
        /// When true, pressing OK to start also writes an "execute" status entry for ESA to the
        /// logger.
        /// </summary>
        protected bool IsESA { get; set; }

        /// <summary>
        /// 相対計測する場合はtrue
        /// </summary>
        private bool isRelative;
        public bool IsRelative
        {
            get => isRelative;
            set => SetProperty(ref isRelative, value);
        }

        /// <summary>
        /// 計測開始画面が表示時はtrue、計測中、計測終了時はfalse
        /// </summary>
        private bool isStarted;
        public bool IsStarted
        {
            get => isStarted;
            set => SetProperty(ref isStarted, value);
        }

        /// <summary>
        /// 計測完了画像の表示時にtrue、ボタン状態で使用する
        /// </summary>
        private bool isFinished;
        public bool IsFinished
        {
            get => isFinished;
            set => SetProperty(ref isFinished, value);
        }

        /// <summary>
        /// 計測計測中画像表示時はtrue
        /// </summary>
        private bool isMeasuring;
        public bool IsMeasuring
        {
            get => isMeasuring;
            set => SetProperty(ref isMeasuring, value);
        }

        /// <summary>
        /// ボタンの文字列 「計測開始」「Next」
        /// </summary>
        private string okButtonContent = StringResources.STR_BUTTON_MEASUREMENT_START;
        public string OKButtonContent
        {
            get => okButtonContent;
            set => SetProperty(ref okButtonContent, value);
        }

        /// <summary>
        /// OKボタン無効状態の制御
        /// </summary>
        private bool isOKButtonEnabled = true;
        public bool IsOKButtonEnabled
        {
            get => isOKButtonEnabled;
            set => SetProperty(ref isOKButtonEnabled, value);
        }

        /// <summary>
        /// CANCELボタン無効状態の制御
        /// </summary>
        private bool isCancelButtonEnabled = true;
        public bool IsCancelButtonEnabled
        {
            get => isCancelButtonEnabled;
            set => SetProperty(ref isCancelButtonEnabled, value);
        }

        /// <summary>
        /// 計測中説明テキスト
        /// </summary>
        private string esaDetectionStartDescription;
        public string ESADetectionStartDescription
        {
            get => esaDetectionStartDescription;
            set => SetProperty(ref esaDetectionStartDescription, value);
        }

        /// <summary>
        /// 画像
        /// </summary>
        private byte[] esaDetectionStartImageBinary;
        public byte[] ESADetectionStartImageBinary
        {
            get => esaDetectionStartImageBinary;
            set => SetProperty(ref esaDetectionStartImageBinary, value);
        }

        /// <summary>
        /// 画像が計測開始画像の際に表示される
        /// </summary>
        private EventHandler startAnimationPngCallback;
        public EventHandler StartAnimationPngCallback
        {
            get => startAnimationPngCallback;
            set => SetProperty(ref startAnimationPngCallback, value);
        }

        /// <summary>
        /// 画像が計測中画像の際に表示される
        /// </summary>
        private EventHandler mesuringAnimationPngCallback;
        public EventHandler MesuringAnimationPngCallback
        {
            get => mesuringAnimationPngCallback;
            set => SetProperty(ref mesuringAnimationPngCallback, value);
        }

        /// <summary>
        /// ESAの計測開始ボタン、計測完了ボタンコマンド
        /// </summary>
        private RelayCommand mesureStartCommand;
        public RelayCommand MesureStartCommand
        {
            // The command is created lazily on first read, and later reads return the same
            // instance; parameters that are not a DialogCallbackParam are ignored.
            get => mesureStartCommand ?? (mesureStartCommand = new RelayCommand(async (o) =>
            {
                if (o is DialogCallbackParam) // ViewのButtonから受け取ったパラメーター
                {
                    var param = (DialogCallbackParam)o;
                    if (param == DialogCallbackParam.OK)
                    {
                        // A second OK after a relative measurement has finished closes the dialog
                        // with Result true.
                        if (IsFinished)
                        {
                            Result = true;
                            CallbackParam = param;
                            CloseWindow = true;
                            return;
                        }
                        else
                        {
                            // Both buttons stay disabled while StartingDetection runs, which keeps
                            // a second press from starting another detection.
                            IsOKButtonEnabled = false;
                            IsCancelButtonEnabled = false;

                            if (IsESA)
                            {
                                Logger.Current.MdrStatus(MdrStatusItem.esa, "execute");
                            }

                            var resultStart = await StartingDetection();

                            // Null from StartingDetection means abort: timer and handlers are
                            // released and the dialog closes as Close with Result false.
                            if (resultStart is null)
                            {
                                Dispose();
                                Result = false;
                                CallbackParam = DialogCallbackParam.Close;
                                CloseWindow = true;
                                return;
                            }

                            // A false result changes nothing more here, so both buttons remain
                            // disabled until an event such as ForcefulStarting turns them back on.
                            if (resultStart.Value)
                            {
                                StartAnimationPngCallback = null;
                                ESADetectionStartImageBinary = Resources.MEARSURING;
                                MesuringAnimationPngCallback = new EventHandler(AnimationPngCallback);
                                IsMeasuring = true;
                                IsStarted = true;
                            }
                        }
                    }
                    else
                    {
                        // Any non-OK parameter, such as Cancel, ends the measurement through
                        // FinishDetection with that parameter.
                        FinishDetection(param);
                    }
                }
            }, null)); // ボタンの「計測開始」「計測完了」
        }


        /// <summary>
        /// 計測開始（開始計測）通知イベント
        /// </summary>
        protected void OnStartedDetection(object sender, EventArgs e)
        {
            // Performs the same switch to the measuring image as the OK command, and additionally
            // starts the progress timer that can finish the measurement on its own.
            IsOKButtonEnabled = false;
            IsCancelButtonEnabled = false;

            StartAnimationPngCallback = null;
            ESADetectionStartImageBinary = Resources.MEARSURING;
            MesuringAnimationPngCallback = new EventHandler(AnimationPngCallback);
            IsMeasuring = true;
            IsStarted = true;
            StartDetection();
        }

        /// <summary>
        /// 強制開始通知イベント
        /// </summary>
        protected void OnForcefulStarting(object sender, ESACommunication.ForcefulStatingArgs e)
        {
            // The buttons are enabled only when the forced start can be restarted.
            IsOKButtonEnabled = e.Restartable;
            IsCancelButtonEnabled = e.Restartable;
            // Comparing with "== true" means only a true error flag closes the dialog, which it
            // does as Close with Result false.
            if (e.ErrorOccurred == true)
            {
                Dispose();
                Result = false;
                CallbackParam = DialogCallbackParam.Close;
                CloseWindow = true;
            }
        }


        #region ESA画面専用

        /// <summary>
        /// プログレスバーの進捗バー
        /// </summary>
        public double DetectionProgress
        {
            get => detectionProgress;
            set
            {
                // SetProperty returns true only on a real change, so reassigning the same value
                // never runs the finish check.
                if (SetProperty(ref detectionProgress, value))
                {   // 終了時の処理
                    // Each timer tick adds 0.05, so with a maximum of 10 the finish fires after
                    // about 200 ticks, roughly 10 seconds; with the default maximum of 0 the first
                    // tick already finishes.
                    if (DetectionProgressMaxValue <= value)
                    {
                        // This guard stops the finish from running again once the window is
                        // closing or a relative measurement has already completed.
                        if (!CloseWindow && !IsFinished)
                        {
                            FinishDetection(DialogCallbackParam.OK);
                        }
                    }
                }
            }
        }
        private double detectionProgress;

        /// <summary>
        /// プログレスバーの最大値
        /// </summary>
        public int DetectionProgressMaxValue
        {
            get => detectionprogressMaxValue;
            set => SetProperty(ref detectionprogressMaxValue, value);
        }
        /// <summary>
        /// The value stays 0 until it is set, which matters for the comparison in
        /// DetectionProgress.
        /// </summary>
        private int detectionprogressMaxValue;

        /// <summary>
        /// ESA画面のプログレスバー用タイマー
        /// </summary>
        private DispatcherTimer DetectionProgressTimer;

        /// <summary>
        /// 現在(何回目)の計測通知
        /// </summary>
        protected int CurrentMesuringNumber = 1;

        #endregion ESA画面専用


        /// <summary>
        /// モデルのコンストラクター
        /// </summary>
        protected EsaAndImpressDialogsViewModelBase()
        {
            // These handlers are attached to static events, and IsLeaving is seeded from
            // ESACommunication's current state so the view is correct before the first event
            // arrives.
            ESACommunication.LeavingSequence += ESACommunication_LeavingSequence;
            ESACommunication.LeftSequence += ESACommunication_LeftSequence;

            IsLeaving = ESACommunication.IsLeaving;
        }

        ~EsaAndImpressDialogsViewModelBase()
        {
            ESACommunication.LeavingSequence -= ESACommunication_LeavingSequence;
            ESACommunication.LeftSequence -= ESACommunication_LeftSequence;
        }

        /// <summary>
        /// プログレスバーの開始
        /// </summary>
        private void StartDetection()
        {
            // A new timer is created on each call; Dispose stops only the one most recently stored
            // in the field.
            DetectionProgressTimer = new DispatcherTimer();
            DetectionProgressTimer.Interval = TimeSpan.FromMilliseconds(50);
            DetectionProgressTimer.Tick += new EventHandler(DetectionProgressTimerEvent);
            DetectionProgressTimer.Start();
        }

        /// <summary>
        /// プログレスバータイマーイベント
        /// </summary>
        private void DetectionProgressTimerEvent(object sender, EventArgs e)
        {
            Application.Current.Dispatcher.Invoke(
                new Action(() =>
                {
                    // Invoke runs the increment on the application's dispatcher, which also runs
                    // the finish check in the DetectionProgress setter there.
                    DetectionProgress += ((double)0.05);
                }));
        }

        /// <summary>
        /// イベント、プログレスバータイマ解除
        /// </summary>
        private void Dispose()
        {
            StartAnimationPngCallback = null;
            MesuringAnimationPngCallback = null;
            ESADetectionStartImageBinary = null;
            // The timer is null until StartDetection has run, for example when the dialog is
            // aborted before measuring begins.
            if (DetectionProgressTimer != null)
            {
                DetectionProgressTimer.Stop();
            }

            // Removing these handlers stops later Started and ForcefulStarting events from
            // reaching a dialog that is closing.
            ESACommunication.Started -= OnStartedDetection;

            ESACommunication.ForcefulStarting -= OnForcefulStarting;
        }

        /// <summary>
        /// 計測完了イベント
        /// </summary>
        private async void FinishDetection(DialogCallbackParam param)
        {
            // Stopping the timer first means no further progress ticks can call FinishDetection
            // again while CompletedRelativeMeasuring is being awaited.
            Dispose();
            if (IsRelative)
            {
                if (param == DialogCallbackParam.OK)
                {
                    var resultRelative = await CompletedRelativeMeasuring();
                    if (resultRelative != null)
                    {   // 結果(true/false)
                        // On success the dialog stays open in the finished state with a Next
                        // button, and the completion text is formatted with CurrentMesuringNumber,
                        // for example 1 for the first measurement.
                        if (resultRelative.Value)
                        {
                            OKButtonContent = StringResources.STR_BUTTON_NEXT;
                            ESADetectionStartDescription = string.Format(StringResources.STR_ESA_MEASUREMENT_COMPLETE_RELATIVE, CurrentMesuringNumber);
                            IsMeasuring = false;
                            IsFinished = true;
                            IsOKButtonEnabled = true;
                            IsCancelButtonEnabled = true;
                        }
                        else
                        {
                            Result = resultRelative.Value;
                            CallbackParam = DialogCallbackParam.Failed;
                            CloseWindow = true;
                        }
                    }
                    else
                    {
                        // In this branch resultRelative is null, so Result is always false here
                        // and the error is reported as OtherError.
                        Result = resultRelative != null;
                        CallbackParam = DialogCallbackParam.OtherError;
                        CloseWindow = true;
                    }
                }
                else
                {
                    Result = false;
                    CallbackParam = param;
                    CloseWindow = true;
                }
            }
            else
            {
                // In non-relative mode the Result is true only for OK, and the parameter is passed
                // through unchanged.
                Result = param == DialogCallbackParam.OK;
                CallbackParam = param;
                CloseWindow = true;
            }
        }

        private void ESACommunication_LeavingSequence(object sender, EventArgs e)
        {
            IsLeaving = true;
        }

        private void ESACommunication_LeftSequence(object sender, EventArgs e)
        {
            IsLeaving = false;
        }



        /// <summary>
        /// 計測中にダミーイベントで繋げている
        /// null指定でエラーが発生したため
        /// </summary>
        protected void AnimationPngCallback(object sender, EventArgs e)
        {
        }

    }
}
