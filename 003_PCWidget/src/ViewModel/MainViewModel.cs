/*
 * Builds the application's main view model: it creates the headset, monitor, mouse, keyboard and
 * volume-knob communication objects, subscribes to their events, builds each settings view model
 * and binds it to a view made at field initialization, and registers the shared firmware update
 * windows with every updater. Headset commands pass through two Rx subjects that batch requested
 * values before SendHciCommand, and questionnaire checks are throttled on the task pool. A Discord
 * dispatcher thread, a window message hook, a foreground event hook and monitor enumeration (demo
 * or real) are started inside a try that logs any failure and shuts the application down.
 * MenuItems is one flat list where each device tab is followed by its menu tabs. Adds and removes
 * go through ChangeDeviceTabCritical and then AlignDeviceTabItems, and a menuSelectionChanging
 * flag stops selection handlers from re-entering while IsSelected is being set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Threading;
using PCWidget.Communication;
using PCWidget.Utility;
using PCWidget.View;
using Microsoft.Win32;
using System.Runtime.CompilerServices;
using PCWidget.Model;
using System.Collections.ObjectModel;
using Microsoft.Toolkit.Uwp.Notifications;
using System.Runtime.InteropServices;

namespace PCWidget.ViewModel
{
    public partial class MainViewModel : ViewModelBase
    {
        /// <summary>
        /// The six waits below start unsignaled, so a Wait on any of them blocks until other code
        /// calls Set. Being manual-reset, each stays signaled after that until it is Reset.
        /// </summary>
        public ManualResetEventSlim hsESAModeInOutNtfyWaiting = new ManualResetEventSlim(false);
        public ManualResetEventSlim hsESADetectionParamNtfyWaiting = new ManualResetEventSlim(false);
        public ManualResetEventSlim hsESADetectionExParamNtfyWaiting = new ManualResetEventSlim(false);
        public ManualResetEventSlim hsImpressInfoRetWaiting = new ManualResetEventSlim(false);
        public ManualResetEventSlim hsImpressDataRetWaiting = new ManualResetEventSlim(false);
        public ManualResetEventSlim hsMicVolumeResponseWaiting = new ManualResetEventSlim(false);

        private bool IsFirstLaunch = true;

        /// <summary>
        /// All five notification switches start enabled, and this constructor leaves them
        /// unchanged.
        /// </summary>
        private bool mouseUpdateNotification = true;
        private bool keyboardUpdateNotification = true;
        private bool headsetBatteryToastNotification = true;
        private bool headsetUpdateNotification = true;
        private bool headsetDefaultSoundDeviceNotification = true;
        /// <summary>
        /// This event starts signaled, so the first WaitOne returns at once until something calls
        /// Reset.
        /// </summary>
        private ManualResetEvent getConfigResetEvent = new ManualResetEvent(true);

        /// <summary>
        /// 再起動後初回立ち上がり時のみ await することを想定しています
        /// デバイスタブ生成と同期化して、該当デバイスが無い場合はその時点でデバイスタブを隠す仕組みです
        /// </summary>
        public ManualResetEvent networkResetEvent = new ManualResetEvent(App.IsNetworkConnected());
        private ManualResetEvent eciaResetEvent = new ManualResetEvent(false);
        private ManualResetEventSlim productResistResetEvent = new ManualResetEventSlim(false);
        private ManualResetEventSlim questionareResetEvent = new ManualResetEventSlim(false);

        /// <summary>
        /// This starts signaled, so the first WaitOne passes and resets it automatically. Every
        /// later waiter then blocks until Set, which lets waiters through one at a time.
        /// </summary>
        private AutoResetEvent widgetUpdResetEvent = new AutoResetEvent(true);
        
        
        /// <summary>
        /// TimeSpan(0, 0, 10) is hours, minutes, seconds, so each of these four update-check
        /// intervals is 10 seconds.
        /// </summary>
        private readonly System.TimeSpan hsUpdateCheckInterval = new System.TimeSpan(0, 0, 10);
        private readonly System.TimeSpan mnUpdateCheckInterval = new System.TimeSpan(0, 0, 10);
        private readonly System.TimeSpan mouseUpdateCheckInterval = new System.TimeSpan(0, 0, 10);
        private readonly System.TimeSpan kbUpdateCheckInterval = new System.TimeSpan(0, 0, 10);

        private List<MonitorDeviceTab> connectedMonitorDevices = new List<MonitorDeviceTab>();
        /// <summary>
        /// A Mutex created this way is unnamed and not initially owned, so it only guards this
        /// process. A Mutex has thread affinity and must be released on the thread that acquired
        /// it.
        /// </summary>
        private Mutex headSetAndMonitorExclusive = new Mutex();

        /// <summary>
        /// The Discord thread sets this after it has stored its dispatcher. The constructor waits
        /// on it so that discordCommunicationDispatcher is assigned before construction goes on.
        /// </summary>
        private ManualResetEventSlim discordCommunicationThreadLaunched = new ManualResetEventSlim(false);

        /// <summary>
        /// These views are built by field initializers, which run before the constructor body. That
        /// lets the constructor assign their DataContext and pre-measure them.
        /// </summary>
        private WelcomeToTelveNorView welcomeToInzoneHubView = new WelcomeToTelveNorView();
        private SoundQualitySettingsView soundQualitySettingsView = new SoundQualitySettingsView();
        private HeadsetSettingsView headsetSettingsView = new HeadsetSettingsView();
        private HeadsetErrorMessageView headsetErrorMessageView = new HeadsetErrorMessageView();
        private FirmwareUpdateView firmwareUpdateView = new FirmwareUpdateView();
        private FirmwareUpdateNotCompletedView firmwareUpdateNotCompletedView = new FirmwareUpdateNotCompletedView();

        private MonitorSettingsView monitorSettingsView = new MonitorSettingsView();

        private MouseKeySettingView mouseKeySettingView = new MouseKeySettingView();
        private MouseFunctionSettingsView mouseFunctionSettingsView = new MouseFunctionSettingsView();
        private MouseDeviceSettingsView mouseDeviceSettingsView = new MouseDeviceSettingsView();
        private MouseErrorMesssageView mouseErrorMessageView = new MouseErrorMesssageView();

        private KeyboardKeySettingView keyboardKeySettingsView = new KeyboardKeySettingView();
        private KeyboardIlluminationSettingsView keyboardIlluminationSettingsView = new KeyboardIlluminationSettingsView();
        private KeyboardActuationSettingsView keyboardActuationSettingsView = new KeyboardActuationSettingsView();
        private KeyboardDeviceSettingsView keyboardDeviceSettingsView = new KeyboardDeviceSettingsView();
        private KeyboardErrorMessageView keyboardErrorMessageView = new KeyboardErrorMessageView();

        private AppSyncView appSyncView = new AppSyncView();

        /// <summary>
        /// SettingView must supply its own DataContext, because the constructor casts it back to
        /// SettingViewModel instead of creating one.
        /// </summary>
        private SettingView settingView = new SettingView();

        /// <summary>
        /// The three window commands ignore their parameter and always act on the application's
        /// main window, whichever control invokes them.
        /// </summary>
        public RelayCommand MinimizeWindowCommand { get; } =
            new RelayCommand(
                _ => SystemCommands.MinimizeWindow(Application.Current?.MainWindow)
            );

        public RelayCommand MaximizeWindowCommand { get; } =
            new RelayCommand(
                _ => SystemCommands.MaximizeWindow(Application.Current?.MainWindow)
            );

        public RelayCommand RestoreWindowCommand { get; } =
            new RelayCommand(
                _ => SystemCommands.RestoreWindow(Application.Current?.MainWindow)
            );

        /// <summary>
        /// Device tabs and menu tabs share this one collection: AddMenuItems appends a device tab
        /// and then each of its menu tabs.
        /// </summary>
        public ObservableCollection<MenuItemBase> MenuItems { get; } = new ObservableCollection<MenuItemBase>();

        /// <summary>
        /// Order matters in this constructor. Communication objects must exist before the view
        /// models that take them or their headsetParam, and the settings view models must exist
        /// before AppSyncViewModel and FirmwareUpdateNotCompletedViewModel, which receive them. A
        /// null model argument is simply stored as a null debug model.
        /// </summary>
        public MainViewModel(string? headsetModel, string? mouseModel, string? keyboardModel, System.Windows.Forms.NotifyIcon notifyIcon)
        {
            headsetDebugModel = headsetModel;
            mouseDebugModel = mouseModel;
            keyboardDebugModel = keyboardModel;

            eciaProtocol = PCWidget.Model.Logger.Current.EciaProtocol;
            // If SettingView's DataContext is null, this cast gives null and the assignment at the
            // EciaProtocol line throws outside the try below, so the exception reaches the caller.
            settingViewModel = (SettingViewModel)settingView.DataContext;
            this.notifyIcon = notifyIcon;

            questionnaireQueue = new Subject<object>();
            // Throttle restarts its timer on every item, so CheckQuestionnaireExecute runs only
            // after a full questionnaireInterval with no new item. For example, three items pushed
            // within one interval give a single check. ObserveOn moves that check to a task pool
            // thread, not the UI thread.
            questionnaireQueue
                .Throttle(questionnaireInterval)
                .ObserveOn(TaskPoolScheduler.Default)
                .Subscribe(x => CheckQuestionnaireExecute());

            settingViewModel.EciaProtocol = eciaProtocol;

            // Task.Run starts the 24-hour cycle without awaiting it, so the constructor goes on at
            // once and does not observe any exception it throws.
            Task.Run(() => Task24hCycleProcess());

            hciQueue = new Subject<int>();
            // Buffer gathers every value pushed during each hciSendInterval window into one list,
            // and Where drops windows that saw no values. For example, pushing 3 and then 5 within
            // one window results in a single SendHciCommand call with [3, 5].
            hciQueue.Buffer(hciSendInterval)
                .Where(x => x.Any())
                .Subscribe(x => SendHciCommand(x));

            hciQueueNonInterval = new Subject<int>();
            // With a 1 ms window, values are passed on almost at once, but values pushed within
            // the same millisecond still arrive in one SendHciCommand call.
            hciQueueNonInterval.Buffer(TimeSpan.FromMilliseconds(1))
                .Where(x => x.Any())
                .Subscribe(x => SendHciCommand(x));

            hciCommunication = new PcWidgetCommunication();
            // These handlers are attached before any view model receives
            // hciCommunication.headsetParam, so no event raised after this point goes unhandled
            // here.
            hciCommunication.HciDataReceived += HciDataReceived;
            hciCommunication.HciEnumeration += HciEnumeration;
            hciCommunication.HciError += HciError;
            hciCommunication.HciHeadsetError += HciHeadsetError;

            monitorDeviceCommunication = new MonitorDeviceCommunication();

            mouseCommunication = new MouseCommunication();
            // Mouse and keyboard share the same three handler methods, so HidError,
            // HidDataReceived and HidGetProfileCompleted receive events from both devices.
            mouseCommunication.HidError += HidError;
            mouseCommunication.HidDataReceived += HidDataReceived;
            mouseCommunication.HidGetProfileCompleted += HidGetProfileCompleted;

            keyboardCommunication = new KeyboardCommunication();
            keyboardCommunication.HidError += HidError;
            keyboardCommunication.HidDataReceived += HidDataReceived;
            keyboardCommunication.HidGetProfileCompleted += HidGetProfileCompleted;

            keyboardVolumeCommunication = new KeyboardVolumeKnobCommunication();
            // The volume knob reports only received data, and it goes to a separate handler,
            // VolumeDataReceived.
            keyboardVolumeCommunication.HidDataReceived += VolumeDataReceived;

            welcomeToInzoneHubViewModel = new WelcomeToInzoneHubViewModel();
            welcomeToInzoneHubView.DataContext = welcomeToInzoneHubViewModel;
            // The welcome view is the first page shown, until other code changes CurrentPage.
            CurrentPage = welcomeToInzoneHubView;

            // The sound quality and headset settings view models are both given
            // hciCommunication.headsetParam from the same communication object.
            soundQualitySettingsViewModel = new SoundQualitySettingsViewModel(this, hciCommunication.headsetParam);
            soundQualitySettingsView.DataContext = soundQualitySettingsViewModel;

            headsetSettingsViewModel = new HeadsetSettingsViewModel(this, hciCommunication.headsetParam);
            headsetSettingsView.DataContext = headsetSettingsViewModel;

            headsetErrorMessageViewModel = new HeadsetErrorMessageViewModel();
            headsetErrorMessageView.DataContext = headsetErrorMessageViewModel;

            // The picture mode view model is built first because MonitorSettingsViewModel takes it
            // as an argument. Both also take monitorDeviceCommunication. No DataContext is set on
            // monitorSettingsView here.
            pictureModeSettingsViewModel = new PictureModeSettingsViewModel(this, monitorDeviceCommunication);

            monitorSettingsViewModel = new MonitorSettingsViewModel(this, monitorDeviceCommunication, pictureModeSettingsViewModel);

            mouseKeySettingViewModel = new MouseKeySettingViewModel(this, mouseCommunication);
            mouseKeySettingView.DataContext = mouseKeySettingViewModel;

            mouseFunctionSettingsViewModel = new MouseFunctionSettingsViewModel(this, mouseCommunication);
            mouseFunctionSettingsView.DataContext = mouseFunctionSettingsViewModel;

            mouseDeviceSettingsViewModel = new MouseDeviceSettingsViewModel(this, mouseCommunication);
            mouseDeviceSettingsView.DataContext = mouseDeviceSettingsViewModel;

            // The mouse and keyboard error views use the same view model type as the headset error
            // view, each with its own instance.
            mouseErrorMessageViewModel = new HeadsetErrorMessageViewModel();
            mouseErrorMessageView.DataContext = mouseErrorMessageViewModel;

            keyboardActuationSettingsViewModel = new KeyboardActuationSettingsViewModel(this, keyboardCommunication);
            keyboardActuationSettingsView.DataContext = keyboardActuationSettingsViewModel;

            keyboardIlluminationSettingsViewModel = new KeyboardIlluminationSettingsViewModel(this, keyboardCommunication);
            keyboardIlluminationSettingsView.DataContext = keyboardIlluminationSettingsViewModel;

            keyboardKeySettingViewModel = new KeyboardKeySettingViewModel(this, keyboardCommunication);
            keyboardKeySettingsView.DataContext = keyboardKeySettingViewModel;

            keyboardDeviceSettingsViewModel = new KeyboardDeviceSettingsViewModel(this, keyboardCommunication);
            keyboardDeviceSettingsView.DataContext = keyboardDeviceSettingsViewModel;

            keyboardErrorMessageViewModel = new HeadsetErrorMessageViewModel();
            keyboardErrorMessageView.DataContext = keyboardErrorMessageViewModel;

            // AppSyncViewModel takes the mouse key, keyboard key, sound quality and picture mode
            // view models, so it must be created after all four. It is kept only as appSyncView's
            // DataContext.
            var appSyncViewModel = new AppSyncViewModel(this, monitorDeviceCommunication, mouseKeySettingViewModel, keyboardKeySettingViewModel,
                soundQualitySettingsViewModel, pictureModeSettingsViewModel);

            appSyncView.DataContext = appSyncViewModel;

            firmwareUpdateViewModel = new FirmwareUpdateViewModel(hciCommunication.headsetParam);
            firmwareUpdateView.DataContext = firmwareUpdateViewModel;

            // This view model takes headsetSettingsViewModel.HeadsetUpdate and
            // mouseDeviceSettingsViewModel.MouseUpdate, so those two view models must be built
            // before this line.
            firmwareUpdateNotCompletedViewModel = new FirmwareUpdateNotCompletedViewModel(
                this,
                headsetSettingsViewModel.HeadsetUpdate,
                hciCommunication.headsetParam.part1.modelInfo,
                mouseDeviceSettingsViewModel.MouseUpdate,
                mouseCommunication);
            firmwareUpdateNotCompletedView.DataContext = firmwareUpdateNotCompletedViewModel;

            // 最後にプロファイルを更新する
            MonitorProfileCollection.Current.Init(this, pictureModeSettingsViewModel);

            // レイアウトの初回処理をたくさんやると低スペックPCでモニターデバイスタブ表示期間が長くなるため、
            // 事前にダミーでレイアウトを作成して master 承認コメントでいただいたように、重さを最初にまとめてしまいます
            // UIがフリーズしているように見えますが、これでスピンコントロールを生成した後に、速やかに初期表示が行われるようになると思います

            Grid grid = new Grid();

            grid.Children.Add(mouseKeySettingView);
            // The grid is never shown, but Measure at 1160 by 768 and Arrange at the desired size
            // still run the view's full layout pass.
            grid.Measure(new Size(1160, 768));
            grid.Arrange(new Rect(0, 0, grid.DesiredSize.Width, grid.DesiredSize.Height));
            // Clear detaches the view again. A WPF element can have only one parent, so the view
            // could not be hosted later as CurrentPage while it was still in this grid.
            grid.Children.Clear();

            grid.Children.Add(keyboardKeySettingsView);
            grid.Measure(new Size(1160, 768));
            grid.Arrange(new Rect(0, 0, grid.DesiredSize.Width, grid.DesiredSize.Height));
            grid.Children.Clear();

            grid.Children.Add(keyboardActuationSettingsView);
            grid.Measure(new Size(1160, 768));
            grid.Arrange(new Rect(0, 0, grid.DesiredSize.Width, grid.DesiredSize.Height));
            grid.Children.Clear();

            grid.Children.Add(keyboardIlluminationSettingsView);
            grid.Measure(new Size(1160, 768));
            grid.Arrange(new Rect(0, 0, grid.DesiredSize.Width, grid.DesiredSize.Height));
            grid.Children.Clear();
            grid = null;

            // Multicast handlers run in the order they were added, so on each enumeration event
            // MainViewModel's HciEnumeration runs first and the sound quality handler runs after
            // it.
            hciCommunication.HciEnumeration += soundQualitySettingsViewModel.OnHciEnumeration;

            // FW アップデート ウインドウ用のインスタンスを登録
            PCWidget.Communication.FwUpdaterDownloader.Headset.UpdateViewModel = firmwareUpdateViewModel;
            // The headset updater and, below, the two monitor, two mouse and keyboard updaters all
            // get the same update view, not-completed view, both view models and this instance.
            // All six therefore drive one shared set of update windows.
            PCWidget.Communication.FwUpdaterDownloader.Headset.UpdateView = firmwareUpdateView;
            PCWidget.Communication.FwUpdaterDownloader.Headset.UpdateNotCompletedViewModel = firmwareUpdateNotCompletedViewModel;
            PCWidget.Communication.FwUpdaterDownloader.Headset.UpdateNotCompletedView = firmwareUpdateNotCompletedView;
            PCWidget.Communication.FwUpdaterDownloader.Headset.MainViewModel = this;

            PCWidget.Communication.FwUpdaterDownloader.MonitorMain.UpdateViewModel = firmwareUpdateViewModel;
            PCWidget.Communication.FwUpdaterDownloader.MonitorMain.UpdateView = firmwareUpdateView;
            PCWidget.Communication.FwUpdaterDownloader.MonitorMain.UpdateNotCompletedViewModel = firmwareUpdateNotCompletedViewModel;
            PCWidget.Communication.FwUpdaterDownloader.MonitorMain.UpdateNotCompletedView = firmwareUpdateNotCompletedView;
            PCWidget.Communication.FwUpdaterDownloader.MonitorMain.MainViewModel = this;

            PCWidget.Communication.FwUpdaterDownloader.MonitorSub.UpdateViewModel = firmwareUpdateViewModel;
            PCWidget.Communication.FwUpdaterDownloader.MonitorSub.UpdateView = firmwareUpdateView;
            PCWidget.Communication.FwUpdaterDownloader.MonitorSub.UpdateNotCompletedViewModel = firmwareUpdateNotCompletedViewModel;
            PCWidget.Communication.FwUpdaterDownloader.MonitorSub.UpdateNotCompletedView = firmwareUpdateNotCompletedView;
            PCWidget.Communication.FwUpdaterDownloader.MonitorSub.MainViewModel = this;

            PCWidget.Communication.FwUpdaterDownloader.MouseDongle.UpdateViewModel = firmwareUpdateViewModel;
            PCWidget.Communication.FwUpdaterDownloader.MouseDongle.UpdateView = firmwareUpdateView;
            PCWidget.Communication.FwUpdaterDownloader.MouseDongle.UpdateNotCompletedViewModel = firmwareUpdateNotCompletedViewModel;
            PCWidget.Communication.FwUpdaterDownloader.MouseDongle.UpdateNotCompletedView = firmwareUpdateNotCompletedView;
            PCWidget.Communication.FwUpdaterDownloader.MouseDongle.MainViewModel = this;

            PCWidget.Communication.FwUpdaterDownloader.MouseMouse.UpdateViewModel = firmwareUpdateViewModel;
            PCWidget.Communication.FwUpdaterDownloader.MouseMouse.UpdateView = firmwareUpdateView;
            PCWidget.Communication.FwUpdaterDownloader.MouseMouse.UpdateNotCompletedViewModel = firmwareUpdateNotCompletedViewModel;
            PCWidget.Communication.FwUpdaterDownloader.MouseMouse.UpdateNotCompletedView = firmwareUpdateNotCompletedView;
            PCWidget.Communication.FwUpdaterDownloader.MouseMouse.MainViewModel = this;

            PCWidget.Communication.FwUpdaterDownloader.Keyboard.UpdateViewModel = firmwareUpdateViewModel;
            PCWidget.Communication.FwUpdaterDownloader.Keyboard.UpdateView = firmwareUpdateView;
            PCWidget.Communication.FwUpdaterDownloader.Keyboard.UpdateNotCompletedViewModel = firmwareUpdateNotCompletedViewModel;
            PCWidget.Communication.FwUpdaterDownloader.Keyboard.UpdateNotCompletedView = firmwareUpdateNotCompletedView;
            PCWidget.Communication.FwUpdaterDownloader.Keyboard.MainViewModel = this;

            // Everything from the window hook to the AppSync tab runs inside this try. Anything
            // that fails here is logged instead of thrown, so earlier construction steps stay in
            // effect.
            try
            {
                // WindowInteropHelper throws if MainWindow is null. That case lands in the catch
                // below.
                var wih = new WindowInteropHelper(System.Windows.Application.Current?.MainWindow);
                // EnsureHandle creates the Win32 window handle even if the main window has not
                // been shown yet, so the message hook can be attached during construction.
                wih.EnsureHandle();
                handleWindow = wih.Handle;
                source = HwndSource.FromHwnd(handleWindow);
                source.AddHook(new HwndSourceHook(WndProc));
                // Profile collection changes for mouse and keyboard both go to the same
                // AppSyncData handler.
                MouseProfileCollection.Current.CollectionChanged += AppSyncData.KeyboardMouseProfileCollectionChanged;
                KeyboardProfileCollection.Current.CollectionChanged += AppSyncData.KeyboardMouseProfileCollectionChanged;

                // Discord側の通信用スレッド開始
                var discordThread = new Thread(() =>
                {
                    // The thread creates its own dispatcher here and installs a matching
                    // synchronization context, so awaits started on this thread resume on it.
                    discordCommunicationDispatcher = Dispatcher.CurrentDispatcher;
                    SynchronizationContext.SetSynchronizationContext(
                        new DispatcherSynchronizationContext(discordCommunicationDispatcher));

                    // When the main dispatcher begins shutting down, this dispatcher is shut down
                    // at idle priority, which ends Dispatcher.Run and lets the thread exit.
                    // IsBackground also keeps the thread from holding the process open.
                    Application.Current.Dispatcher.ShutdownStarted += new EventHandler((object? sender, EventArgs e) =>
                    {
                        discordCommunicationDispatcher.BeginInvokeShutdown(DispatcherPriority.ApplicationIdle);
                    });
                    // Set must come before Dispatcher.Run, because Run blocks for the thread's
                    // whole life. Signaling after it would leave the constructor's Wait blocked.
                    discordCommunicationThreadLaunched.Set();
                    Dispatcher.Run();
                });
                discordThread.Name = "DiscordCommunicationDispatcherThread";
                discordThread.IsBackground = true;
                discordThread.Start();
                discordCommunicationThreadLaunched.Wait();

                // InvokeAsync queues FindDeviceHeadset on the UI dispatcher instead of calling it,
                // so the headset search does not run inside this constructor.
                _ = Application.Current.Dispatcher.InvokeAsync(new Action(FindDeviceHeadset));
                // SystemEvents is static, so this subscription keeps the view model reachable for
                // as long as the handler stays attached.
                SystemEvents.PowerModeChanged += SystemEvents_PowerModeChanged;

                // Keeping the delegate in a field keeps it reachable for as long as the native
                // hook may call it.
                winEventDelegate = new Win32API.WinEventDelegate(WinEventProc);
                foregroundEventHandlerHook = Win32API.SetWinEventHook(3, 23, IntPtr.Zero, winEventDelegate, 0, 0, 0);
                // A zero handle means the hook was not installed. The error is logged and
                // construction goes on without it.
                if (foregroundEventHandlerHook == IntPtr.Zero)
                {
                    PCWidget.Model.Logger.Current.Win32Error("SetWinEventHook failed.", Marshal.GetLastWin32Error());
                }
                monitorDeviceEnumerator = new MonitorDeviceEnumerator();
                // With demo models configured, no device notification is registered and the
                // real-device events are not attached. Instead, each demo model is passed straight
                // to the change handler as an opened device, followed by one FinishMonitorOpen
                // event.
                if (MonitorDeviceEnumerator.DEMO_MODEL.Count > 0)
                {
                    // 疑似デバイス処理
                    var handle = IntPtr.Zero;
                    int i = 0;
                    foreach (var model in MonitorDeviceEnumerator.DEMO_MODEL)
                    {
                        MonitorDeviceEnumerator_MonitorDeviceChanged(this, new PCWidget.Communication.MonitorDeviceChangedArgs(handle, i, model, true, null));
                        // For example, two demo models get handles 0 and 1 and indices 0 and 1.
                        handle = new IntPtr(handle.ToInt32() + 1);
                        ++i;
                    }
                    MonitorDeviceEnumerator_MonitorDeviceChanged(this, new PCWidget.Communication.MonitorDeviceChangedArgs(MonitorDeviceChangedStatus.FinishMonitorOpen));
                }
                else
                {
                    // 実デバイス処理
                    monitorDeviceEnumerator.RegisterDeviceNotification();
                    // RegisterDeviceNotification is called before these two handlers are attached.
                    monitorDeviceEnumerator.MonitorDeviceChanged += MonitorDeviceEnumerator_MonitorDeviceChanged;
                    monitorDeviceEnumerator.HdrStatusChanged += MonitorDeviceEnumerator_HdrStatusChanged;
                }
                // Saved app sync data is loaded before the AppSync tab is added, and that tab is
                // added through the same path as any device tab.
                AppSyncData.Load();
                AddDeviceTab(new AppSyncTab(new AppSyncTabArgs()));
                soundQualitySettingsViewModel.SoundProfiles.CollectionChanged += (s, e) => AppSyncData.SoundProfileCollectionChanged();
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so the constructor still returns.
                // Shutdown is requested only when an Application instance exists.
                PCWidget.Model.Logger.Current.Exception(ex);
                if(Application.Current != null)
                    Application.Current.Shutdown();
            }
        }

        /// <summary>
        /// The border starts at zero thickness and the window starts enabled.
        /// </summary>
        private Thickness borderThickness = new Thickness(0);
        private bool windowIsEnabled = true;

        /// <summary>
        /// A selection event that arrives while menuSelectionChanging is set is ignored, which
        /// stops the IsSelected writes below from re-entering this handler. When items are added,
        /// the current selection is first reapplied to every tab. If CheckKeyboardMouseUnsave then
        /// fails, the method returns and the previous selection stays in place.
        /// </summary>
        public void MenuSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (!menuSelectionChanging)
            {
                if (e.AddedItems.Count > 0)
                {
                    // UpdateMenuSelection sets and clears menuSelectionChanging itself, so the
                    // flag is clear again when the check below runs.
                    UpdateMenuSelection();

                    // WidgetUIがキーボードで書込中(「ゲーム用プロファイル更新中です」)の場合は変更不可
                    if (!CheckKeyboardMouseUnsave())
                    {
                        return;
                    }
                }
                // 選択変更中はMenuItemChangeイベントの再帰を防止する
                menuSelectionChanging = true;
                // A removed item that is still the current device or menu item is marked selected
                // again. Deselection alone therefore never clears the current selection, even when
                // AddedItems is empty.
                foreach (var item in e.RemovedItems)
                {
                    if (item is DeviceTabItemBase)
                    {
                        if (item == SelectedDevice)
                            ((DeviceTabItemBase)item).IsSelected = true;
                    }
                    else if (item is MenuTab)
                    {
                        if (item == SelectedMenuItem)
                            ((MenuTab)item).IsSelected = true;
                    }
                }
                menuSelectionChanging = false;

                // Example: clicking menu tab B while A is current gives AddedItems [B] and
                // RemovedItems [A]. A is marked selected again above, then SelectedMenuItem
                // becomes B here.
                foreach (var item in e.AddedItems)
                {
                    if (item is DeviceTabItemBase)
                    {
                        SelectedDevice = (DeviceTabItemBase)item;
                    }
                    else if (item is MenuTab)
                    {
                        SelectedMenuItem = (MenuTab)item;
                    }
                }
            }
        }

        /// <summary>
        /// ダイアログ表示後の処理で使われています
        /// </summary>
        private void UpdateMenuSelection()
        {
            // Every device tab except SelectedDevice and every menu tab except SelectedMenuItem is
            // deselected first, and then those two are selected. If either of them is null, every
            // tab of that kind ends up deselected.
            menuSelectionChanging = true;
            // 選択変更中はMenuItemChangeイベントの再帰を防止する
            foreach (var tab in MenuItems.OfType<DeviceTabItemBase>().Where(x => x != SelectedDevice))
            {
                tab.IsSelected = false;
            }
            foreach (var tab in MenuItems.OfType<MenuTab>().Where(x => x != SelectedMenuItem))
            {
                tab.IsSelected = false;
            }

            if (SelectedDevice != null)
                SelectedDevice.IsSelected = true;

            if (SelectedMenuItem != null)
                SelectedMenuItem.IsSelected = true;

            menuSelectionChanging = false;
        }

        /// <summary>
        /// The device tab goes in first, followed by each of its menu tabs in order. For example,
        /// tab T with menus M1 and M2 appends T, M1, M2. Nothing checks for duplicates, so adding
        /// the same tab twice adds its entries twice.
        /// </summary>
        private void AddMenuItems(DeviceTabItemBase tab)
        {
            MenuItems.Add(tab);
            foreach (var menuTab in tab.MenuTabItems)
            {
                MenuItems.Add(menuTab);
            }
        }

        /// <summary>
        /// While IsUnsavedDeviceView is true, the currently selected device is passed to
        /// AlignDeviceTabItems instead of preferredTab, so the device with unsaved changes keeps
        /// its place. The caller parameter is filled automatically with the calling member's name,
        /// but this body does not read it.
        /// </summary>
        private void AddDeviceTab(DeviceTabItemBase tab, DeviceTabItemBase? preferredTab = null, [CallerMemberName] string? caller = null)
        {
            ChangeDeviceTabCritical(() =>
            {
                AddMenuItems(tab);
                AlignDeviceTabItems(IsUnsavedDeviceView ? selectedDevice : preferredTab);
            });
        }

        /// <summary>
        /// All tabs are added first, and AlignDeviceTabItems runs once at the end instead of once
        /// per tab.
        /// </summary>
        private void AddDeviceTab(IEnumerable<DeviceTabItemBase> tabs, DeviceTabItemBase? preferredTab = null, [CallerMemberName] string? caller = null)
        {
            ChangeDeviceTabCritical(() =>
            {
                foreach (var tab in tabs)
                {
                    AddMenuItems(tab);
                }
                AlignDeviceTabItems(IsUnsavedDeviceView ? selectedDevice : preferredTab);
            });
        }

        /// <summary>
        /// A null tab is ignored, and entries already missing from MenuItems are skipped by Remove
        /// without error. If the removed tab was the selected device, SelectedDevice is set to
        /// null.
        /// </summary>
        private void RemoveMenuItems(DeviceTabItemBase tab)
        {
            if (tab != null)
            {
                MenuItems.Remove(tab);
                foreach (var menuTab in tab.MenuTabItems)
                {
                    MenuItems.Remove(menuTab);
                }
                if (tab == SelectedDevice)
                    SelectedDevice = null;
            }
        }

        /// <summary>
        /// Unlike AddDeviceTab, this passes preferredTab to AlignDeviceTabItems without checking
        /// IsUnsavedDeviceView.
        /// </summary>
        public void RemoveDeviceTab(DeviceTabItemBase tab, DeviceTabItemBase? preferredTab = null, [CallerMemberName] string? caller = null)
        {
            ChangeDeviceTabCritical(() =>
            {
                RemoveMenuItems(tab);
                AlignDeviceTabItems(preferredTab);
            });
        }

        private void RemoveDeviceTab(IEnumerable<DeviceTabItemBase> tabs, DeviceTabItemBase? preferredTab = null, [CallerMemberName] string? caller = null)
        {
            ChangeDeviceTabCritical(() =>
            {
                // Tabs are removed from the last to the first using Count and ElementAt. For
                // example, [A, B, C] removes C, B, A and then aligns once. A List is indexed
                // directly, while a lazy sequence is enumerated again at each step.
                for (int i = tabs.Count() - 1; i >= 0; --i)
                {
                    RemoveMenuItems(tabs.ElementAt(i));
                }
                AlignDeviceTabItems(preferredTab);
            });
        }
    }
}
