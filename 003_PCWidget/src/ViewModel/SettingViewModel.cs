/*
 * Backs the settings screen: the app version, the auto-launch toggle, commands that open web pages
 * through the shell, and the privacy-policy agreement state. Each dialog is driven by a pair of
 * bindable properties, a dialog Type and an Action callback. Commands assign the callback, and the
 * handler sets it back to null when the dialog reports its result, so opening the dialog depends
 * on the view reacting to that property change. Assigning EciaProtocol chooses which privacy
 * dialog the button opens. It also starts a background loop that pushes locally changed agreement
 * status to the server. Product registration and tutorial pages share one Type/parameter/callback
 * slot, and a ManualResetEventSlim holds the registration dialog back until the privacy flow has
 * ended.
 */
using PCWidget.Communication;
using PCWidget.Model;
using PCWidget.Properties;
using PCWidget.Utility;
using PCWidget.View;
using System;
using System.Diagnostics;
using System.IO;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// SetProperty, RaisePropertyChanged, ShowMessageDialog and StandardDialogResult are not
    /// declared here, so they come from ViewModelBase.
    /// </summary>
    public class SettingViewModel : ViewModelBase, IUpdateViewModel
    {
        /// <summary>
        /// The tutorial parameters are (current page, page count) tuples, so page 2 is also the
        /// last page.
        /// </summary>
        private const int TUTORIAL_PAGE_COUNT = 2;

        /// <summary>
        /// Stays null until the EciaProtocol setter receives a value. The property getters and
        /// dialog handlers check it for null before use.
        /// </summary>
        private EciaServerProtocol eciaProtocol = null;
        /// <summary>
        /// Set to true whenever the stored agreement status changes locally. The send loop clears
        /// it and opens a new send window.
        /// </summary>
        private bool isHoldAgreeStatusSend = false;
        /// <summary>
        /// Nothing in this class sets it to true. When a caller does, the send loop clears it and
        /// re-checks whether a cached request body is waiting to be sent.
        /// </summary>
        public bool isCheckTimingEvery24h = false;

        public SettingViewModel()
        {
            // Logs the auto-launch state read from the registry at construction time, under the
            // "obtained" trigger, so the setter's "changing" log has a starting point.
            Logger.Current.ApplicationSetting(Logger.TRIGGER_OBTAINED, ApplicationSettingItem.appAutoStart, AutoLaunchToggleButtonChecked ? "on" : "off");
        }

        /// <summary>
        /// The null-conditional chain yields null instead of throwing if the assembly, its name or
        /// its version is missing.
        /// </summary>
        public String SoftwareVer { get { return Assembly.GetExecutingAssembly()?.GetName()?.Version?.ToString(); } }

        public EciaServerProtocol EciaProtocol
        {
            get { return eciaProtocol; }
            set
            {
                SetProperty(ref eciaProtocol, value);
                if (eciaProtocol != null)
                {
                    // A protocol that reports UNSELECTED makes the privacy button open the
                    // first-display dialog, which leads to the improvement dialog, instead of the
                    // settings view.
                    if (eciaProtocol.GetPpAgreementStatus() == EciaServerProtocol.AGREEMENT_STATUS_CODE.UNSELECTED)
                    {
                        PrivacyPolicyButtonDialogType = typeof(PrivacyPolicyFirstDisplay);
                    }
                    else
                    {
                        PrivacyPolicyButtonDialogType = typeof(PrivacyPolicyFromSettingView);
                    }
                    // SendAgreementChangeToEciaServerProcess blocks synchronously on the
                    // protocol's reset event before its first await, so running it through
                    // Task.Run keeps that wait off the caller's thread. Each non-null assignment
                    // starts one such loop.
                    Task.Run(() => SendAgreementChangeToEciaServerProcess());
                }
            }
        }

        #region アプリケーション情報
        private RelayCommand updateButtonCommand;
        public RelayCommand UpdateButtonCommand
        {
            get
            {
                // The command is created on first access and the same instance is returned
                // afterwards. The other commands in this class follow the same lazy pattern.
                return updateButtonCommand ??
                  (updateButtonCommand = new RelayCommand(obj =>
                  {
                      // StandardDialogResult is read straight after this call, so the code relies
                      // on ShowMessageDialog having stored the user's answer by the time it
                      // returns. The updater starts only on Yes.
                      ShowMessageDialog(new StandardMessageDialogMessageArgs(StringResources.STR_START_APP_UPDATE, "STR_START_APP_UPDATE"), MessageBoxButton.YesNo, MessageBoxImage.None, MessageBoxResult.Yes);
                      if (StandardDialogResult == true)
                      {
                          PcWidgetUpdaterDownloader.Current.UpdateTask();
                          // Assigning the callback after the update task starts lets the view show
                          // its update dialog. OnUpdateButtonCallback then clears it.
                          UpdateButtonCallback = OnUpdateButtonCallback;
                      }
                  }));
            }
        }

        private Action<bool?, DialogCallbackParam, object> updateButtonCallback;
        public Action<bool?, DialogCallbackParam, object> UpdateButtonCallback
        {
            get {
                return updateButtonCallback;
            }
            set
            {
                SetProperty(ref updateButtonCallback, value);
            }
        }
        private void OnUpdateButtonCallback(bool? result, DialogCallbackParam callbackParam, object o)
        {
            // Setting the callback back to null ends this request, so the next Yes answer assigns
            // a fresh value.
            UpdateButtonCallback = null;
        }

        private bool canUpdate = false;
        public bool CanUpdate
        {
            get { return canUpdate; }
            set
            {
                SetProperty(ref canUpdate, value);
            }
        }

        /// <summary>
        /// The parameter is ignored; only CanUpdate changes. UpdateDisable mirrors this with false.
        /// </summary>
        public void UpdateNewerAvailable(object p = null)
        {
            CanUpdate = true;
        }

        public void UpdateDisable(object p = null)
        {
            CanUpdate = false;
        }

        #endregion

        #region アプリ設定
        /// <summary>
        /// Reads and writes the registry directly on every access instead of caching the value.
        /// </summary>
        public Boolean AutoLaunchToggleButtonChecked
        {
            get
            {
                return RegistryData.AutoLaunch;
            }
            set
            {
                // Assigning the value the registry already holds writes nothing, logs nothing and
                // raises no change.
                if (RegistryData.AutoLaunch != value)
                {
                    RegistryData.AutoLaunch = value;
                    Logger.Current.ApplicationSetting(Logger.TRIGGER_CHANGING, ApplicationSettingItem.appAutoStart, value ? "on" : "off");
                    RaisePropertyChanged();
                }
            }
        }
        #endregion

        #region サポート
        /// <summary>
        /// Opened by HelpButtonCommand through the shell's start command.
        /// </summary>
        private const String helpUrl = "https://www.vendor.example/hub-support";
        private RelayCommand helpButtonCommand;
        public RelayCommand HelpButtonCommand
        {
            get
            {
                return helpButtonCommand ??
                  (helpButtonCommand = new RelayCommand(obj =>
                  {
                      // Runs "cmd /c start" with the URL so the shell opens it in the default
                      // handler, with no console window. The using block only disposes the process
                      // handle after logging; it does not wait for the browser.
                      var ps = new ProcessStartInfo("cmd", $"/c start {helpUrl}")
                      {
                          CreateNoWindow = true
                      };
                      using (Process.Start(ps))
                      {
                          Logger.Current.ApplicationStatus(ApplicationStatusItem.appSupportPage, "open");
                      }
                  }));
            }
        }

        #endregion

        #region 製品登録ページ
        private const string productRegistUrl = "https://www.vendor.example/product-reg/";
        private RelayCommand productRegistButtonCommand;
        /// <summary>
        /// The device the pending registration or tutorial dialog refers to.
        /// </summary>
        private DEVICE_TYPE productRegistryTargetDevice = DEVICE_TYPE.None;
        private Action<bool?, DialogCallbackParam, object> productRegistCallback;

        /// <summary>
        /// Starts unset. OnPrivacyCallback sets it, and nothing in this class resets it, so once
        /// set, every later Wait returns at once.
        /// </summary>
        public ManualResetEventSlim ProductResistWaiting = new ManualResetEventSlim(false);
        /// <summary>
        /// Serializes CheckShowProductResistDialog, so the registry read and the registry mark for
        /// a model happen together for callers on different threads.
        /// </summary>
        private object ProductResistLock = new object();

        public RelayCommand ProductRegistButtonCommand
        {
            get
            {
                return productRegistButtonCommand ??
                  (productRegistButtonCommand = new RelayCommand(ShowProductRegistPage));
            }
        }

        /// <summary>
        /// The optional parameter lets the same method serve as the RelayCommand action and as a
        /// direct call from OnProductRegistCallback.
        /// </summary>
        private void ShowProductRegistPage(object param = null)
        {
            var ps = new ProcessStartInfo("cmd", $"/c start {productRegistUrl}")
            {
                CreateNoWindow = true
            };
            using (Process.Start(ps))
            {
                Logger.Current.ApplicationStatus(ApplicationStatusItem.productRegistration, "open");
            }
        }

        /// <summary>
        /// The same slot is reused for Tutorial01 and Tutorial02. OnProductRegistCallback restores
        /// it to ProductRegistry.
        /// </summary>
        private Type productRegistryDialogType = typeof(ProductRegistry);
        public Type ProductRegistryDialogType
        {
            get {
                return productRegistryDialogType;
            }
            set
            {
                SetProperty(ref productRegistryDialogType, value);
            }
        }
        /// <summary>
        /// Starts as false. Later it holds either a (show tutorial afterwards, device, model) tuple
        /// for registration or a (page, page count) tuple for the tutorial. The callbacks tell the
        /// two apart by pattern matching on the tuple type.
        /// </summary>
        private object productRegistryExParam = false;
        public object ProductRegistryExParam
        {
            get {
                return productRegistryExParam;
            }
            set
            {
                SetProperty(ref productRegistryExParam, value);
            }
        }
        public DEVICE_TYPE ProductRegistryTargetDevice
        {
            get
            {
                return productRegistryTargetDevice;
            }
            set
            {
                SetProperty(ref productRegistryTargetDevice, value);
            }
        }
        public Action<bool?, DialogCallbackParam, object> ProductRegistCallback
        {
            get
            {
                return productRegistCallback;
            }
            set
            {
                SetProperty(ref productRegistCallback, value);
            }
        }
        /// <summary>
        /// Decides, per model, which one-time dialog to show next. On the first call for a model it
        /// marks the model and queues the registration dialog, then returns without touching the
        /// tutorial. The tutorial then follows from OnProductRegistCallback. Later calls go
        /// straight to the tutorial check when isDisplayTutorial is true. For example, with
        /// tutorials allowed, model X gets registration on its first call, the tutorial (if not yet
        /// shown) on its second, and nothing afterwards.
        /// </summary>
        public void CheckShowProductResistDialog(string model, bool isDisplayTutorial, DEVICE_TYPE device)
        {
            lock (ProductResistLock)
            {
                //製品登録ダイアログが未表示の場合、一度製品登録ダイアログを表示する
                if (RegistryData.GetProductRegistryDialog(model) == false)
                {
                    // The mark is written before the dialog appears, so the registration dialog is
                    // offered only once per model even if it is never answered.
                    RegistryData.SetProductRegistryDialog(model);

                    Task.Run(() =>
                    {
                        // Waits on ProductResistWaiting, which OnPrivacyCallback sets, or the
                        // server check when the privacy choice is already stored. The
                        // registration dialog therefore never appears before the privacy dialog
                        // has closed.
                        ProductResistWaiting.Wait();

                        // The background task must marshal to the UI dispatcher because these
                        // properties are bound to the view.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            ProductRegistryDialogType = typeof(ProductRegistry);
                            // This tuple is handed back as the last argument of
                            // OnProductRegistCallback, which uses it to decide whether to chain
                            // into the tutorial.
                            ProductRegistryExParam = Tuple.Create<bool, DEVICE_TYPE, string>(isDisplayTutorial, device, model);
                            ProductRegistryTargetDevice = device;
                            ProductRegistCallback = OnProductRegistCallback;
                        });
                    });
                    return;
                }

                //チュートリアル表示可能な状態で、チュートリアルが表示されていない場合、チュートリアルを表示する
                if (isDisplayTutorial == true)
                {
                    // Runs inside the lock, so the tutorial check for a model cannot interleave
                    // with another caller's registration check.
                    CheckShowTutorialDialog(model, device);
                }
            }
        }

        /// <summary>
        /// Shows page 1 of the tutorial once per model. Like the registration dialog, the model is
        /// marked before display. Dispatcher.Invoke lets callers on any thread use it.
        /// </summary>
        private void CheckShowTutorialDialog(string model, DEVICE_TYPE device)
        {
            //製品の取説接続チュートリアルが未表示であれば、チュートリアルを表示する
            if (RegistryData.GetTutorialDialog(model) == false)
            {
                RegistryData.SetTutorialDialog(model);

                Logger.Current.ApplicationStatus(ApplicationStatusItem.tutorial, "Referenced");

                Application.Current.Dispatcher.Invoke(() =>
                {
                    ProductRegistryDialogType = typeof(Tutorial01);
                    ProductRegistryExParam = Tuple.Create<int, int>(1, TUTORIAL_PAGE_COUNT);
                    ProductRegistryTargetDevice = device;
                    ProductRegistCallback = OnTutorialCallback;
                });
            }
        }

        private void OnProductRegistCallback(bool? result, DialogCallbackParam callbackParam, object o)
        {
            // Restores the registration type and clears the callback before anything else, so the
            // slot is idle even when a null result returns early.
            ProductRegistryDialogType = typeof(ProductRegistry);
            ProductRegistCallback = null;
            // A null result ends the flow with no web page and no tutorial.
            if (result == null)
            {
                return;
            }

            if (o is Tuple<bool, DEVICE_TYPE, string> exParam)
            {
                if (result == true)
                {
                    //接続モード警告以外の製品登録ダイアログ動作モードの場合のみ、製品登録Webページを開く
                    ShowProductRegistPage();
                }

                // Example: a tuple of (true, device, "X") with callbackParam Close chains into the
                // tutorial for "X". The same tuple with DeviceDisconnected or
                // ConnectionDestinationModeBT stops here. The tutorial can follow whether the
                // result was true or false.
                if ((exParam.Item1 == true) &&
                    (callbackParam != DialogCallbackParam.DeviceDisconnected) &&
                    (callbackParam != DialogCallbackParam.ConnectionDestinationModeBT))
                {
                    CheckShowTutorialDialog(exParam.Item3, exParam.Item2);
                }
            }

            return;
        }

        /// <summary>
        /// Handles page navigation for the two-page tutorial. Next on page 1 swaps in Tutorial02
        /// with (2, 2), and Back on page 2 swaps in Tutorial01 with (1, 2). Open, Close and any
        /// other value leave the callback cleared, which ends the tutorial. Navigation sets the
        /// target device to HeadsetRX | HeadsetTX rather than the device the tutorial started with.
        /// </summary>
        private void OnTutorialCallback(bool? result, DialogCallbackParam callbackParam, object o)
        {
            // Cleared first; only the Next and Back branches assign it again, so the chain
            // continues only while the user navigates.
            ProductRegistCallback = null;
            if(result == null)
            {
                return;
            }

            if (o is Tuple<int, int> exParam)
            {
                switch(callbackParam)
                {
                    case DialogCallbackParam.Open:
                    case DialogCallbackParam.Close:
                        break;
                    case DialogCallbackParam.Back:
                        if(exParam.Item1 == TUTORIAL_PAGE_COUNT)
                        {
                            //ページ２からページ１へ戻るコールバック
                            ProductRegistryDialogType = typeof(Tutorial01);
                            ProductRegistryExParam = Tuple.Create<int, int>(1, TUTORIAL_PAGE_COUNT);
                            ProductRegistryTargetDevice = DEVICE_TYPE.HeadsetRX | DEVICE_TYPE.HeadsetTX;
                            ProductRegistCallback = OnTutorialCallback;
                        }
                        break;
                    case DialogCallbackParam.Next:
                        if(exParam.Item1 == 1)
                        {
                            //ページ１からページ２へ進むコールバック
                            ProductRegistryDialogType = typeof(Tutorial02);
                            ProductRegistryExParam = Tuple.Create<int, int>(TUTORIAL_PAGE_COUNT, TUTORIAL_PAGE_COUNT);
                            ProductRegistryTargetDevice = DEVICE_TYPE.HeadsetRX | DEVICE_TYPE.HeadsetTX;
                            ProductRegistCallback = OnTutorialCallback;
                        }
                        break;
                }
            }

            return;
        }
        #endregion

        #region アンケート
        const string questionnairePageLink = @"https://www.vendor.example/hub-enq";
        private RelayCommand questionnaireButtonCommand;
        public RelayCommand QuestionnaireButtonCommand
        {
            get
            {
                return
                    questionnaireButtonCommand ??
                        (questionnaireButtonCommand = new RelayCommand(obj =>
                        {
                            var ps = new ProcessStartInfo("cmd", $"/c start {questionnairePageLink}")
                            {
                                CreateNoWindow = true
                            };
                            using (Process.Start(ps))
                            {
                                Logger.Current.ApplicationStatus(ApplicationStatusItem.questionnaire, "open");
                            }
                        }));
            }
        }

        #endregion

        #region プライバシーポリシー
        private RelayCommand privacyButtonCommand;
        public RelayCommand PrivacyButtonCommand
        {
            get
            {
                return
                    privacyButtonCommand ??
                        (privacyButtonCommand = new RelayCommand(obj =>
                        {
                            DisplayPrivacyPolicyFromSettingView(false);
                        }));
            }
        }

        /// <summary>
        /// When the first-display dialog is accepted, this chains into the ImprovementDevelopment
        /// dialog with its own callback. In every other case it restores the settings-view dialog,
        /// or the first-display dialog while the status is still UNSELECTED, and clears the
        /// callback. There are no early returns, so the waiting event is always set at the end,
        /// releasing queued registration dialogs whatever the user chose.
        /// </summary>
        private void OnPrivacyCallback(bool? result, DialogCallbackParam callbackParam, object o)
        {
            if (PrivacyPolicyButtonDialogType == typeof(PrivacyPolicyFirstDisplay))
            {
                if ((result == true) && (result != null))
                {
                    PrivacyPolicyButtonDialogType = typeof(ImprovementDevelopment);
                    PrivacyButtonCallback = OnPrivacyToImprovementDialogCallback;
                }
                else
                {
                    PrivacyPolicyButtonDialogType = typeof(PrivacyPolicyFromSettingView);
                    if ((eciaProtocol != null) && (eciaProtocol.GetPpAgreementStatus() == EciaServerProtocol.AGREEMENT_STATUS_CODE.UNSELECTED))
                    {
                        PrivacyPolicyButtonDialogType = typeof(PrivacyPolicyFirstDisplay);
                    }
                    PrivacyButtonCallback = null;
                }
            }
            else
            {
                PrivacyPolicyButtonDialogType = typeof(PrivacyPolicyFromSettingView);
                if ((eciaProtocol != null) && (eciaProtocol.GetPpAgreementStatus() == EciaServerProtocol.AGREEMENT_STATUS_CODE.UNSELECTED))
                {
                    PrivacyPolicyButtonDialogType = typeof(PrivacyPolicyFirstDisplay);
                }
                PrivacyButtonCallback = null;
            }

            ProductResistWaiting.Set();
        }

        /// <summary>
        /// On OK, a true result stores AGREED and a false result stores DISAGREED. The result is
        /// then flagged for the send loop and mirrored into the radio buttons. An OK with a null
        /// result only resets the dialog type. Any other parameter puts the first-display dialog
        /// back, so the next press starts the agreement flow again.
        /// </summary>
        private void OnPrivacyToImprovementDialogCallback(bool? result, DialogCallbackParam callbackParam, object o)
        {
            if (callbackParam == DialogCallbackParam.OK)
            {
                PrivacyPolicyButtonDialogType = typeof(PrivacyPolicyFromSettingView);
                if (result != null)
                {
                    if (eciaProtocol != null)
                    {
                        EciaServerProtocol.AGREEMENT_STATUS_CODE statusCode;
                        //改善開発部分をチェックしている場合は「同意する」にする
                        if ((bool)result)
                        {
                            statusCode = EciaServerProtocol.AGREEMENT_STATUS_CODE.AGREED;
                        }
                        else
                        {
                            statusCode = EciaServerProtocol.AGREEMENT_STATUS_CODE.DISAGREED;
                        }
                        eciaProtocol.SetPpAgreementStatus(statusCode);
                        isHoldAgreeStatusSend = true;
                    }
                    // The status is already stored at this point, so the radio setters find it
                    // unchanged and do not flag a second send. They also keep the other button
                    // consistent.
                    IsRadioButtonAgree = (bool)result ? true : false;
                    IsRadioButtonDisagree = (bool)result ? false : true;
                }
            }
            else
            {
                PrivacyPolicyButtonDialogType = typeof(PrivacyPolicyFirstDisplay);
            }
            PrivacyButtonCallback = null;
        }

        private Action<bool?, DialogCallbackParam, object> privacyButtonCallback;
        public Action<bool?, DialogCallbackParam, object> PrivacyButtonCallback
        {
            get
            {
                return privacyButtonCallback;
            }
            set
            {
                SetProperty(ref privacyButtonCallback, value);
            }
        }

        /// <summary>
        /// Holds the dialog type opened by the privacy button. The EciaProtocol setter, the privacy
        /// callbacks and the radio setters switch it between the settings-view and first-display
        /// dialogs.
        /// </summary>
        private Type privacyPolicyButtonDialogType = typeof(PrivacyPolicyFromSettingView);
        public Type PrivacyPolicyButtonDialogType
        {
            get
            {
                return privacyPolicyButtonDialogType;
            }
            set
            {
                SetProperty(ref privacyPolicyButtonDialogType, value);
            }
        }
        #endregion

        #region 利用規約
        private RelayCommand termsOfUseButtonCommand;
        public RelayCommand TermsOfUseButtonCommand
        {
            get
            {
                return
                    termsOfUseButtonCommand ??
                        (termsOfUseButtonCommand = new RelayCommand(obj =>
                        {
                            // The command only assigns the callback; OnTermsOfUseCallback clears
                            // it again. The license command works the same way.
                            TermsOfUseButtonCallback = OnTermsOfUseCallback;
                        }));
            }
        }

        private void OnTermsOfUseCallback(bool? result, DialogCallbackParam callbackParam, object o)
        {
            TermsOfUseButtonCallback = null;
        }

        private Action<bool?, DialogCallbackParam, object> termsOfUseButtonCallback;
        public Action<bool?, DialogCallbackParam, object> TermsOfUseButtonCallback
        {
            get
            {
                return termsOfUseButtonCallback;
            }
            set
            {
                SetProperty(ref termsOfUseButtonCallback, value);
            }
        }
        #endregion

        #region ライセンス
        private RelayCommand licenseButtonCommand;
        public RelayCommand LicenseButtonCommand
        {
            get
            {
                return
                    licenseButtonCommand ??
                        (licenseButtonCommand = new RelayCommand(obj =>
                        {
                            LicenseButtonCallback = OnLicenseCallback;
                        }));
            }
        }

        private void OnLicenseCallback(bool? result, DialogCallbackParam callbackParam, object o)
        {
            LicenseButtonCallback = null;
        }

        private Action<bool?, DialogCallbackParam, object> licenseButtonCallback;
        public Action<bool?, DialogCallbackParam, object> LicenseButtonCallback
        {
            get
            {
                return licenseButtonCallback;
            }
            set
            {
                SetProperty(ref licenseButtonCallback, value);
            }
        }
        #endregion

        #region プライバシー設定
        /// <summary>
        /// While a protocol is present, the getter recomputes this field from the stored status, so
        /// the field alone matters only before EciaProtocol is assigned.
        /// </summary>
        private bool isRadioButtonAgree = false;
        public bool IsRadioButtonAgree
        {
            get
            {
                if (eciaProtocol != null)
                {
                    EciaServerProtocol.AGREEMENT_STATUS_CODE statusCode = eciaProtocol.GetPpAgreementStatus();
                    isRadioButtonAgree = (statusCode == EciaServerProtocol.AGREEMENT_STATUS_CODE.AGREED) ? true : false;
                }
                return isRadioButtonAgree;
            }
            set
            {
                // Assigning true writes AGREED only if it differs from the stored status, and
                // flags the change for sending. Assigning false only updates the field. Example:
                // with DISAGREED stored, checking Agree stores AGREED and sets the flag. The
                // Disagree getter then already reads false, so the inner assignment is skipped.
                SetProperty(ref isRadioButtonAgree, value);
                if (value == true)
                {
                    if (eciaProtocol != null)
                    {
                        EciaServerProtocol.AGREEMENT_STATUS_CODE statusCode = EciaServerProtocol.AGREEMENT_STATUS_CODE.AGREED;
                        if (eciaProtocol.GetPpAgreementStatus() != statusCode)
                        {
                            eciaProtocol.SetPpAgreementStatus(statusCode);
                            isHoldAgreeStatusSend = true;
                        }
                    }
                    if (IsRadioButtonDisagree == true)
                    {
                        IsRadioButtonDisagree = false;
                    }
                    // After an explicit choice, the privacy button opens the settings-view dialog
                    // instead of the first-display dialog.
                    PrivacyPolicyButtonDialogType = typeof(PrivacyPolicyFromSettingView);
                }
            }
        }

        private bool isRadioButtonDisagree = false;
        public bool IsRadioButtonDisagree
        {
            get
            {
                if (eciaProtocol != null)
                {
                    EciaServerProtocol.AGREEMENT_STATUS_CODE statusCode = eciaProtocol.GetPpAgreementStatus();
                    isRadioButtonDisagree = (statusCode == EciaServerProtocol.AGREEMENT_STATUS_CODE.DISAGREED) ? true : false;
                }
                return isRadioButtonDisagree;
            }
            set
            {
                // Mirrors IsRadioButtonAgree with DISAGREED. Assigning false only stores the
                // field.
                SetProperty(ref isRadioButtonDisagree, value);
                if (value == true)
                {
                    if (eciaProtocol != null)
                    {
                        EciaServerProtocol.AGREEMENT_STATUS_CODE statusCode = EciaServerProtocol.AGREEMENT_STATUS_CODE.DISAGREED;
                        if (eciaProtocol.GetPpAgreementStatus() != statusCode)
                        {
                            eciaProtocol.SetPpAgreementStatus(statusCode);
                            isHoldAgreeStatusSend = true;
                        }
                    }
                    if (IsRadioButtonAgree == true)
                    {
                        IsRadioButtonAgree = false;
                    }
                    PrivacyPolicyButtonDialogType = typeof(PrivacyPolicyFromSettingView);
                }
            }
        }

        /// <summary>
        /// Waits until the protocol's reset event is set, then polls once per second without end. A
        /// send window opens when a cached request body exists at start, when the 24-hour flag
        /// finds one, or when a local change is flagged. While the window is open, it sends only if
        /// the opting manager is active and wininet reports a connection. Success closes the
        /// window. Two failed sends in a row also close it until a flag reopens it; for example,
        /// fail then fail closes it after about two seconds. While offline nothing is sent or
        /// counted, so the window stays open and is retried each second.
        /// </summary>
        private async void SendAgreementChangeToEciaServerProcess()
        {
            int disconnectCount = 0;
            bool isStartTimer = false;
            eciaProtocol.manualResetEvent.WaitOne();
            //PPステータスの有無チェックフラグの確認
            if (eciaProtocol.CheckCachePpRequestBody() == true)
            {
                isStartTimer = true;
            }
            while (true)
            {
                //24時間有無チェックフラグの確認と現在のPPステータスの有無チェックフラグの確認
                if (isCheckTimingEvery24h == true)
                {
                    isCheckTimingEvery24h = false;
                    if(eciaProtocol.CheckCachePpRequestBody() == true)
                    {
                        // Resets the failure count so a new window always allows two attempts.
                        disconnectCount = 0;
                        isStartTimer = true;
                    }
                }

                //同意状態変更PUT処理リトライフラグの確認
                if (isHoldAgreeStatusSend == true)
                {
                    isHoldAgreeStatusSend = false;
                    isStartTimer = true;
                }

                if ((isStartTimer == true) &&
                    (eciaProtocol != null) &&
                    (eciaProtocol.GetOptingManagerActive() == true) &&
                    (InternetGetConnectedState(out _, 0) == true))
                {
                    if (await eciaProtocol.NotifyPpStatusChangedToOpting() == EciaServerCommunication.ECIA_RET_CODE.OK)
                    {
                        disconnectCount = 0;
                        isStartTimer = false;
                    }
                    else
                    {
                        disconnectCount++;
                        if (disconnectCount >= 2)
                        {
                            disconnectCount = 0;
                            isStartTimer = false;
                        }
                    }
                }
                await Task.Delay(1000);
            }
        }

        /// <summary>
        /// Only the boolean result is used; the connection flags are discarded.
        /// </summary>
        [DllImport("wininet.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern bool InternetGetConnectedState(out int lpdwFlags, int dwReserved);
        #endregion

        #region プライバシー設定ハイパーリンク
        /// <summary>
        /// The placeholder that splits the privacy note into plain text, a hyperlink and plain
        /// text.
        /// </summary>
        private static readonly string hereText = "{0}";
        /// <summary>
        /// Computed once when the type initializes. It is -1 when the resource has no placeholder.
        /// </summary>
        private static readonly int hereTextIndex = StringResources.STR_PRIVACY_SETTINGS_NOTE.IndexOf(hereText);

        private RelayCommand settingViewPrivacyNoteHyperLinkCommand;
        public RelayCommand SettingViewPrivacyNoteHyperLinkCommand
        {
            get
            {
                return
                    settingViewPrivacyNoteHyperLinkCommand ??
                        (settingViewPrivacyNoteHyperLinkCommand = new RelayCommand(obj =>
                        {
                            DisplayPrivacyPolicyFromSettingView(true);
                        }));
            }
        }

        /// <summary>
        /// Only clears itself. The hyperlink path therefore never changes the agreement state and
        /// never releases ProductResistWaiting.
        /// </summary>
        private void OnPrivacyNoteHyperLinkCallback(bool? result, DialogCallbackParam callbackParam, object o)
        {
            PrivacyNoteHyperLinkCallback = null;
        }

        private Type hereButtonDialogType = typeof(PrivacyPolicyFromSettingView);
        public Type HereButtonDialogType
        {
            get
            {
                return hereButtonDialogType;
            }
            set
            {
                SetProperty(ref hereButtonDialogType, value);
            }
        }

        private Action<bool?, DialogCallbackParam, object> privacyNoteHyperLinkCallback;
        public Action<bool?, DialogCallbackParam, object> PrivacyNoteHyperLinkCallback
        {
            get
            {
                return privacyNoteHyperLinkCallback;
            }
            set
            {
                SetProperty(ref privacyNoteHyperLinkCallback, value);
            }
        }

        /// <summary>
        /// Text before the placeholder, or the whole note when there is none. Example: for "See {0}
        /// for details." the view gets "See ", then the link text, then " for details." from
        /// SettingViewPrivacyNoteLastText.
        /// </summary>
        public string SettingViewPrivacyNoteFirstText
        {
            get
            {
                return hereTextIndex >= 0 ? StringResources.STR_PRIVACY_SETTINGS_NOTE.Substring(0, hereTextIndex) : StringResources.STR_PRIVACY_SETTINGS_NOTE;
            }
        }

        public string SettingViewPrivacyNoteHyperLinkText
        {
            get
            {
                return StringResources.STR_PRIVACY_POLICY_HERE;
            }
        }

        public string SettingViewPrivacyNoteLastText
        {
            get
            {
                if (hereTextIndex >= 0)
                {
                    string text = StringResources.STR_PRIVACY_SETTINGS_NOTE;
                    int startAt = hereTextIndex + hereText.Length;
                    // Starts just past the placeholder's length, so the placeholder itself is
                    // never shown.
                    return text.Substring(startAt, text.Length - startAt);
                }
                else
                {
                    // When there is no placeholder, the first part already holds the whole note,
                    // so this part stays empty to avoid showing it twice.
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Public entry point for the first-display privacy flow. Its callback, OnPrivacyCallback,
        /// is what eventually sets ProductResistWaiting.
        /// </summary>
        public void DisplayPrivatePolicyFirst()
        {
            PrivacyPolicyButtonDialogType = typeof(PrivacyPolicyFirstDisplay);
            PrivacyButtonCallback = OnPrivacyCallback;
        }

        /// <summary>
        /// The privacy dialog needs the downloaded description file at PpDescriptionPath. If the
        /// file is missing, an error message is shown and the matching callback is cleared instead.
        /// isHyperLink selects between the hyperlink slot and the privacy button slot.
        /// </summary>
        private void DisplayPrivacyPolicyFromSettingView(bool isHyperLink)
        {
            if (File.Exists(EciaServerProtocol.PpDescriptionPath))
            {
                if (isHyperLink)
                {
                    PrivacyNoteHyperLinkCallback = OnPrivacyNoteHyperLinkCallback;
                }
                else
                {
                    PrivacyButtonCallback = OnPrivacyCallback;
                }
            }
            else
            {
                ShowMessageDialog(new StandardMessageDialogMessageArgs(StringResources.STR_ERROR_PP_NETWORK_ERROR, "STR_ERROR_PP_NETWORK_ERROR"), MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK);
                if (isHyperLink)
                {
                    PrivacyNoteHyperLinkCallback = null;
                }
                else
                {
                    PrivacyButtonCallback = null;
                }
            }
        }
        #endregion

        #region UUID
        /// <summary>
        /// Read from the registry on every get.
        /// </summary>
        public string UUID { get { return RegistryData.UUID; } }
        #endregion
    }
}
