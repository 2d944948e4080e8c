/*
 * Watches the main window's messages for display, device and power changes and rebuilds the list
 * of attached monitors on a dedicated dispatcher thread. Window messages and power events funnel
 * into EnqueueWndProcMsg, which cancels any retry in progress and pushes into a throttled Rx
 * subject. Once messages go quiet for the throttle interval, EnumerateMonitorDevice runs on that
 * thread. Each pass asks Windows for every HMONITOR and starts a thread-pool task per handle that
 * reads each physical monitor's capability string. It raises MonitorDeviceChanged for every kept
 * monitor between StartMonitorOpen and FinishMonitorOpen notifications. RegisterDeviceNotification
 * must run before any of this, and UnregisterDeviceNotification undoes it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;
using Microsoft.Win32;
using PCWidget.Model;
using PCWidget.Utility;
using PCWidget.ViewModel;
using static PCWidget.ViewModel.Win32API;

namespace PCWidget.Communication
{
    internal class MonitorDeviceEnumerator
    {
        #region property
        /// <summary>
        /// モニターの情報取得リトライのインターバル(msec)。
        /// </summary>
        private const int RETRY_INTERVAL = 300;

        /// <summary>
        /// Number of capability reads tried per physical monitor. With RETRY_INTERVAL at 300 ms,
        /// the default of 10 allows up to about 3 seconds of waiting before giving up.
        /// </summary>
        public static int RETRY_OPEN_COUNT { get; set; } = 10;

        private HwndSource? source;

        /// <summary>
        /// WndProcプロシージャに転送されたメッセージキュー。
        /// </summary>
        private Subject<WndProcMassageArgs>? wndProcMsgQueue;

        /// <summary>
        /// モニタデバイスの列挙タスク。
        /// </summary>
        private List<Task> monitorEnumTasks;

        /// <summary>
        /// True from the start of an enumeration pass until all its tasks finish. This lets display
        /// and power events still trigger work while the collection is still empty.
        /// </summary>
        public bool IsMonitorOpening;

        /// <summary>
        /// Monitors found in the current pass. Tasks add to it from thread-pool threads, hence the
        /// concurrent bag, and each pass starts by clearing it.
        /// </summary>
        private ConcurrentBag<MonitorDeviceChangedArgs> monitorCollection = new ConcurrentBag<MonitorDeviceChangedArgs>();

        private List<(string DeviceName, bool IsHDR)> monitorHdrStatus = [];

        /// <summary>
        /// Set by EnqueueWndProcMsg to cut short retry waits in the running pass so a new pass can
        /// begin; reset at the start of each pass.
        /// </summary>
        private ManualResetEventSlim enumrationCancelEvent = new ManualResetEventSlim(false);

        /// <summary>
        /// Power setting registered for notifications and matched against incoming
        /// WM_POWERBROADCAST data to track whether the display is on.
        /// </summary>
        private static Guid GUID_CONSOLE_DISPLAY_STATE = new Guid(0x6FE69556, 0x704A, 0x47A0, 0x8F, 0x24, 0xC2, 0x8D, 0x93, 0x6F, 0xDA, 0x47);
        private nint powerSettingHandle;

        /// <summary>
        /// Quiet period for the throttle: 4000 ms plus WAIT_FOR_VIDEO_PROCESS. With the default of
        /// 0, a burst of messages triggers one pass 4 seconds after the last message; with 1000, it
        /// waits 5 seconds.
        /// </summary>
        private static TimeSpan ENUMERATE_MONITOR_DEVICE_INTERVAL { get { return TimeSpan.FromMilliseconds(4000 + WAIT_FOR_VIDEO_PROCESS); } }
        private DISPLAYCONFIG_TOPOLOGY_ID MultiMonitorMode { get; set; } = DISPLAYCONFIG_TOPOLOGY_ID.DISPLAYCONFIG_TOPOLOGY_FORCE_UINT32;

        public static List<CAPABILITY_STRING_MODEL> DEMO_MODEL { get; } = new List<CAPABILITY_STRING_MODEL>();

        public static uint WAIT_FOR_VIDEO_PROCESS { get; set; } = 0;

        /// <summary>
        /// When true, monitors whose capability string matches no known model are still reported,
        /// as unrecognized entries.
        /// </summary>
        public static bool IS_ALL_MONITOR { get; set; } = false;

        /// <summary>
        /// ディスプレイの電源がONかどうかを取得するフラグ変数。
        /// </summary>
        public static bool IsDisplayOn { get; private set; } = true;
        public event EventHandler<MonitorDeviceChangedArgs>? MonitorDeviceChanged;

        public event EventHandler<EventArgs>? HdrStatusChanged;

        public bool IsHDRMonitorContained => PhysicalMonitorDeviceControl.EnumerateHDRStatus().Any(x => x.IsHDR);

        /// <summary>
        /// SONY のモニターが接続されている可能性があるかどうか。
        /// </summary>
        private bool sonyMonitorMayBeConnected => IsMonitorOpening || !monitorCollection.IsEmpty;
        #endregion

        #region Nestedtype
        /// <summary>
        /// WndProcプロシージャから転送されたメッセージキューに格納する値を保持する構造体。
        /// </summary>
        private struct WndProcMassageArgs
        {
            public int Massage { get; }
            public nint WParam { get; }
            public nint LParam { get; }

            public WndProcMassageArgs(int msg, nint wp, nint lp)
            {
                Massage = msg;
                WParam = wp;
                LParam = lp;
            }
        }
        #endregion

        #region constructor
        /// <summary>
        /// Starts a background thread that runs its own dispatcher loop, which becomes
        /// enumrationDispatcher. Every enumeration pass is queued onto it, so waits and retries
        /// stay off the UI thread. The loop is shut down when the application's dispatcher begins
        /// shutting down.
        /// </summary>
        public MonitorDeviceEnumerator()
        {
            monitorEnumTasks = new List<Task>();
            var enumration = new Thread(() =>
            {
                enumrationDispatcher = Dispatcher.CurrentDispatcher;
                Application.Current.Dispatcher.ShutdownStarted += (o, e) =>
                {
                    enumrationDispatcher.BeginInvokeShutdown(DispatcherPriority.Background);
                };
                Dispatcher.Run();
            })
            {
                Name = "enumrationThread",
                IsBackground = true, // IsBackground = true を設定することで、メインスレッドが終了すると自動的に終了
            };
            enumration.Start();
        }
        #endregion

        #region method

        public void RegisterDeviceNotification()
        {
            monitorCollection.Clear();

            // Baseline topology, so a later WM_DISPLAYCHANGE counts as a mode change only when the
            // topology really differs.
            MultiMonitorMode = PhysicalMonitorDeviceControl.GetMultiMonitorMode();

            var mainWindow = new WindowInteropHelper(Application.Current?.MainWindow);
            source = HwndSource.FromHwnd(mainWindow.EnsureHandle());
            DeviceNotification.RegisterMonitorDeviceNotification(mainWindow.Handle);
            // Failure is only logged and registration continues. Without it no display on/off
            // broadcasts arrive, so IsDisplayOn keeps its last value.
            powerSettingHandle = RegisterPowerSettingNotification(mainWindow.Handle, ref GUID_CONSOLE_DISPLAY_STATE, 0);
            if (powerSettingHandle == IntPtr.Zero)
            {
                Logger.Current.Win32Error(nameof(RegisterPowerSettingNotification) + " failed.", Marshal.GetLastWin32Error());
            }
            source.AddHook(WndProc);

            //PC(Windows)の電源状態が変更すると呼ばれるイベント
            SystemEvents.PowerModeChanged += SystemEvents_PowerModeChanged;


            // The subject and its throttle are created on the UI dispatcher after the hook is in
            // place; messages arriving before then are skipped by the null-conditional OnNext. The
            // first pass is queued directly, without waiting for the throttle.
            Application.Current.Dispatcher.InvokeAsync(() =>
            {

                wndProcMsgQueue = new Subject<WndProcMassageArgs>();
                wndProcMsgQueue.Throttle(ENUMERATE_MONITOR_DEVICE_INTERVAL).Subscribe(x =>
                {
                    // Throttle emits only the last message after the quiet period, so a burst of
                    // display or device changes yields a single pass on the enumeration thread.
                    enumrationDispatcher.InvokeAsync(EnumerateMonitorDevice);
                });
                enumrationDispatcher.InvokeAsync(EnumerateMonitorDevice);
            });
        }

        /// <summary>
        /// Reverses registration. Clearing the subject field makes later EnqueueWndProcMsg calls
        /// skip the push.
        /// </summary>
        public void UnregisterDeviceNotification()
        {
            //PCの電源状態が変更すると呼ばれるイベント
            SystemEvents.PowerModeChanged -= SystemEvents_PowerModeChanged;

            DeviceNotification.UnRegisterMonitorDeviceNotification();
            if (powerSettingHandle != IntPtr.Zero)
            {
                _ = UnregisterPowerSettingNotification(powerSettingHandle);
            }
            if (source != null)
            {
                source.RemoveHook(WndProc);
                source = null;
            }
            wndProcMsgQueue?.Dispose();
            wndProcMsgQueue = null;
        }

        private Dispatcher enumrationDispatcher;

        /// <summary>
        /// Runs on the enumeration thread, and the order of steps matters. The cancel event is
        /// reset so new retries can wait, and the HDR snapshot is taken synchronously on the UI
        /// thread. The collection is cleared before StartMonitorOpen, and FinishMonitorOpen is
        /// raised only after every per-handle task has ended, so listeners see all arrivals between
        /// the two notifications.
        /// </summary>
        private void EnumerateMonitorDevice()
        {
            enumrationCancelEvent.Reset();
            IsMonitorOpening = true;
            Logger.Current.DisplayInfo();

            Application.Current.Dispatcher.Invoke(() =>
            {
                monitorHdrStatus = new List<(string DeviceName, bool IsHDR)>(PhysicalMonitorDeviceControl.EnumerateHDRStatus());
            });

            monitorCollection.Clear();
            MonitorDeviceChanged?.Invoke(this, new MonitorDeviceChangedArgs(MonitorDeviceChangedStatus.StartMonitorOpen));

            // While the display is off no monitor is enumerated, so the pass only reports start
            // and finish with an empty collection. EnumDisplayMonitors calls MonitorEnum
            // synchronously on this thread for each HMONITOR, filling monitorEnumTasks.
            if (IsDisplayOn && !EnumDisplayMonitors(IntPtr.Zero, null, MonitorEnum, IntPtr.Zero))
            {
                Logger.Current.Win32Error(nameof(EnumDisplayMonitors) + " failed.", Marshal.GetLastWin32Error());
            }

            Task.WaitAll(monitorEnumTasks.ToArray());
            monitorEnumTasks.ForEach(task => task.Dispose());
            monitorEnumTasks.Clear();

            IsMonitorOpening = false;
            MonitorDeviceChanged?.Invoke(this, new MonitorDeviceChangedArgs(MonitorDeviceChangedStatus.FinishMonitorOpen));

        }
        ///<summary>ウィンドウプロシージャ。</summary>
        ///<param name="hwnd">ウィンドウのハンドル。</param>
        ///<param name="msg">メッセージの識別子。</param>
        ///<param name="wParam">メッセージの最初のパラメータ。</param>
        ///<param name="lParam">メッセージの 2 番目のパラメータ。</param> 
        ///<param name="handled">true：メッセージ処理済み、false：メッセージ未処理。</param>
        ///<returns>メッセージ処理の結果。メッセージの値に依存します。</returns>
        private nint WndProc(nint hwnd, int msg, nint wParam, nint lParam, ref bool handled)
        {
            // Only three message kinds are acted on. The hook always returns zero and leaves
            // handled false, so the window's own processing still sees every message.
            switch (msg)
            {
                case WM_DISPLAYCHANGE:
                    OnDisplayChange(msg, wParam, lParam);
                    break;
                case WM_DEVICECHANGE:
                    OnDeviceChange(msg, wParam, lParam);
                    break;
                case WM_POWERBROADCAST:
                    OnPowerBroadcast(msg, wParam, lParam);
                    break;
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// キューに格納されたWM_DISPLAYCHANGE メッセージを取り出して処理します。
        /// </summary>
        /// <param name="msg">メッセージID。</param>
        /// <param name="wParam">第1パラメータ。</param>
        /// <param name="lParam">第2パラメータ。</param>
        private void OnDisplayChange(int msg, nint wParam, nint lParam)
        {
            if (sonyMonitorMayBeConnected)
            {
                // A topology change triggers a full re-enumeration; otherwise only the HDR state
                // is compared.
                if (SetMultiMonitorMode())
                {
                    MonitorDeviceChanged?.Invoke(this, new MonitorDeviceChangedArgs(MonitorDeviceChangedStatus.RaiseEvent));
                    EnqueueWndProcMsg(msg, wParam, lParam);
                }
                else
                {
                    var hdrStatusChanged = false;
                    var newHdrStatusList = PhysicalMonitorDeviceControl.EnumerateHDRStatus();
                    foreach (var newHdrStatus in newHdrStatusList)
                    {
                        // Only a device already in the snapshot, with a non-empty name, whose HDR
                        // flag flipped counts. For example, old (A, false) and new (A, true) sets
                        // the flag, while a new (B, true) alone does not.
                        if (monitorHdrStatus.Any(x => !string.IsNullOrEmpty(x.DeviceName) && x.DeviceName == newHdrStatus.DeviceName && x.IsHDR != newHdrStatus.IsHDR))
                        {
                            hdrStatusChanged = true;
                        }
                    }
                    if (hdrStatusChanged)
                    {
                        HdrStatusChanged?.Invoke(this, new EventArgs());
                    }
                    monitorHdrStatus = new List<(string DeviceName, bool IsHDR)>(newHdrStatusList);
                }
            }
        }

        /// <summary>
        /// キューに格納されたWM_DEVICECHANGE メッセージを取り出して処理します。
        /// </summary>
        /// <param name="msg">メッセージID。</param>
        /// <param name="wParam">第1パラメータ。</param>
        /// <param name="lParam">第2パラメータ。</param>
        private void OnDeviceChange(int msg, nint wParam, nint lParam)
        {
            //デバイスの状態が変わったとき
            int deviceChangeMsg = wParam.ToInt32();

            // Only arrival or removal of a monitor device starts a pass. The topology is refreshed
            // too, but its result is ignored because a pass follows either way.
            if ((deviceChangeMsg == DBT_DEVICEARRIVAL || deviceChangeMsg == DBT_DEVICEREMOVECOMPLETE)
                 && DeviceNotification.IsMonitor(lParam))
            {
                MonitorDeviceChanged?.Invoke(this, new MonitorDeviceChangedArgs(MonitorDeviceChangedStatus.RaiseEvent));
                SetMultiMonitorMode();
                EnqueueWndProcMsg(msg, wParam, lParam);
            }
        }

        /// <summary>
        /// キューに格納されたWM_POWERBROADCAST メッセージを取り出して処理します。
        /// </summary>
        /// <param name="msg">メッセージID。</param>
        /// <param name="wParam">第1パラメータ。</param>
        /// <param name="lParam">第2パラメータ。</param>
        /// <remarks>
        /// Power broadcast message.
        /// </remarks>
        private void OnPowerBroadcast(int msg, nint wParam, nint lParam)
        {
            if (wParam.ToInt32() == PBT_POWERSETTINGCHANGE)
            {
                // lParam points at a POWERBROADCAST_SETTING; only the display-state setting
                // registered earlier is handled.
                if (Marshal.PtrToStructure(lParam, typeof(POWERBROADCAST_SETTING)) is POWERBROADCAST_SETTING pbs)
                {
                    if (pbs.PowerSetting == GUID_CONSOLE_DISPLAY_STATE)
                    {
                        switch (pbs.Data)
                        {
                            // Data 0 marks the display off, which stops later enqueues and
                            // capability retries. Data 1 marks it on and, if a monitor may be
                            // present, starts a new pass. Other values leave IsDisplayOn
                            // unchanged.
                            case 0:
                                IsDisplayOn = false;
                                break;
                            case 1:
                                IsDisplayOn = true;
                                if (sonyMonitorMayBeConnected)
                                {
                                    MonitorDeviceChanged?.Invoke(this, new MonitorDeviceChangedArgs(MonitorDeviceChangedStatus.RaiseEvent));
                                    EnqueueWndProcMsg(msg, wParam, lParam);
                                }
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// PCの電源状態が変更すると呼ばれるイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            // Resume queues a pass with an empty message, since no window message carries it;
            // Suspend only tells listeners, without enumerating.
            var powerMode = e.Mode;
            switch (powerMode)
            {
                //Resumeの場合
                case Microsoft.Win32.PowerModes.Resume:
                    EnqueueWndProcMsg(0, IntPtr.Zero, IntPtr.Zero);
                    break;
                case Microsoft.Win32.PowerModes.Suspend:
                    MonitorDeviceChanged?.Invoke(this, new MonitorDeviceChangedArgs(MonitorDeviceChangedStatus.RaiseEvent));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// WndProcプロシージャから受け取ったメッセージをキューに格納します。
        /// </summary>
        /// <param name="msg">メッセージID。</param>
        /// <param name="wp">WindowsメッセージのwParam値。</param>
        /// <param name="lp">WindowsメッセージのlParam値。</param>
        private void EnqueueWndProcMsg(int msg, nint wp, nint lp)
        {
            // The cancel event is set even when the display is off, so a running pass stops
            // retrying at once.
            enumrationCancelEvent.Set();
            if (IsDisplayOn)
            {
                // ディスプレイが OFF の時に取得できないので、 OFF の時は取得しない
                wndProcMsgQueue?.OnNext(new WndProcMassageArgs(msg, wp, lp));
            }
        }

        /// <summary>
        /// Returns true only when the topology read now differs from the stored one, storing the
        /// new value, so a second call right after returns false.
        /// </summary>
        private bool SetMultiMonitorMode()
        {
            var newMultiMonitorMode = PhysicalMonitorDeviceControl.GetMultiMonitorMode();
            if (MultiMonitorMode == newMultiMonitorMode)
            {
                return false;
            }
            else
            {
                MultiMonitorMode = newMultiMonitorMode;
                return true;
            }
        }

        /// <summary>
        /// CallbackMonitorEnumProc delegateメソッド。
        /// </summary>
        /// <param name="hMonitor">列挙されたモニターのハンドル。GetMonitorInfo に渡すことができます。</param>
        /// <param name="hdcMonitor">IntPtr.Zero</param>
        /// <param name="lprcMonitor">NULL</param>
        /// <param name="dwData">IntPtr.Zero</param>
        /// <returns> true：次のモニターの情報の列挙を続行。false：次のモニターの情報の列挙を停止。</returns>
        /// <remarks>
        /// 前回、ここから呼び出す CapabilitiesRequestAndCapabilitiesReply メソッドで
        /// そのプロパティのVCP、TCPコードを取得していましたが、
        /// 64bit OSでは、GetCapabilitiesStringLength メソッドによる、長さの取得に失敗(タイムアウト)することがあり、
        /// 32bit OSでは、起動直後の取得に失敗(タイムアウト)することがあったため、
        /// GetPhysicalMonitorsFromHMONITOR メソッドを使った処理は別タスクで実行することにしました。
        /// </remarks>
        private bool MonitorEnum(nint hMonitor, nint hdcMonitor, RECT lprcMonitor, nint dwData)
        {
            // Returns true to keep enumeration going. The capability read is put on the thread
            // pool so a slow monitor does not hold up the callback or the other monitors.
            monitorEnumTasks.Add(Task.Run(() => GetMonitorInfoTask(hMonitor)));
            return true;
        }

        /// <summary>
        /// HMONITORから物理モニタの情報を取得する処理を実行するメソッド。
        /// </summary>
        /// <param name="handleMonitor">HMONITORのハンドル。</param>
        private void GetMonitorInfoTask(nint handleMonitor)
        {
            PHYSICAL_MONITOR[] physicalMonitorArray = PhysicalMonitorDeviceControl.GetPhysicalMonitorsFromHMONITOR(handleMonitor);
            try
            {
                if (physicalMonitorArray != null)
                {
                    // Each physical monitor of the handle is read in parallel. Its position in the
                    // array is passed as the index that, together with the handle, identifies it
                    // later.
                    Parallel.ForEach(physicalMonitorArray, p => GetMonitorInfo(handleMonitor, p, physicalMonitorArray.ToList().IndexOf(p)));
                }
                else
                {
                    Logger.Current.Win32Error(nameof(GetPhysicalMonitorsFromHMONITOR) + " failed.", Marshal.GetLastWin32Error());
                }
            }
            catch (Exception e)
            {
                Logger.Current.Exception(e);
            }
            finally
            {
                PhysicalMonitorDeviceControl.DestroyPhysicalMonitors(physicalMonitorArray);
            }
        }

        /// <summary>
        /// HMONITORから取得した物理モニター情報からCapabilitiesReply文字列を取得して保存する。
        /// </summary>
        /// <param name="hMonitor">HMONITORのハンドル。</param>
        /// <param name="physicalMonitor">#PHYSICAL_MONITOR構造体。</param>
        private void GetMonitorInfo(nint hMonitor, PHYSICAL_MONITOR physicalMonitor, int index)
        {
            string monitorInfo = string.Empty;

            // A failed or cancelled read adds nothing and raises no event for this monitor.
            if (GetCapabilitiesRequestAndCapabilitiesReply(physicalMonitor.hPhysicalMonitor, ref monitorInfo, hMonitor, index))
            {
                MonitorDeviceChangedArgs? mon = null;
                // Takes the first model whose value, written as "0x" plus the enum's hexadecimal
                // text, occurs in the capability string; matching stops there.
                foreach (var model in Enum.GetValues<CAPABILITY_STRING_MODEL>())
                {
                    if (monitorInfo.Contains("0x" + model.ToString("X")))
                    {
                        mon = new MonitorDeviceChangedArgs(hMonitor, index, model);
                        break;
                    }
                }
                // With IS_ALL_MONITOR, an unmatched monitor is kept as IGNORE, named by the text
                // inside "model(...)". For "...model(AB12)...", startIndex points just after
                // "model(", length is 4 and the name is "AB12". A missing ")" gives a negative
                // length and, like a missing "model(", leaves the name null.
                if (mon == null && IS_ALL_MONITOR)
                {
                    var pos = monitorInfo.IndexOf("model(", StringComparison.OrdinalIgnoreCase);
                    if (0 <= pos)
                    {
                        var startIndex = pos + "model(".Length;
                        var length = monitorInfo.IndexOf(')', startIndex) - startIndex;
                        if (0 <= length)
                        {
                            mon = new MonitorDeviceChangedArgs(hMonitor, index, CAPABILITY_STRING_MODEL.IGNORE, false, monitorInfo[startIndex..(startIndex + length)]);
                        }
                    }
                    mon ??= new MonitorDeviceChangedArgs(hMonitor, index, CAPABILITY_STRING_MODEL.IGNORE, false, null);
                }
                if (mon != null)
                {
                    // Added before the event, so by the time listeners react the collection is
                    // non-empty and counts as a possibly connected monitor.
                    monitorCollection.Add(mon);
                    MonitorDeviceChanged?.Invoke(this, mon);
                }
            }
        }

        /// <summary>
        /// プロパティのVCP、TCPコードを取得して保存するメソッド
        /// </summary>
        /// <param name="hPhysicalMonitor">物理モニタのハンドル。</param>
        /// <param name="monitorInfo"></param>
        /// <param name="hMonitor"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        private bool GetCapabilitiesRequestAndCapabilitiesReply(nint hPhysicalMonitor, ref string monitorInfo, nint hMonitor, int index)
        {
            // Each failure waits RETRY_INTERVAL before the next try. The loop ends early when the
            // display turns off or when EnqueueWndProcMsg sets the cancel event. It returns false
            // in both cases, and after the last failure.
            for (int i = 0; i < RETRY_OPEN_COUNT && IsDisplayOn; ++i)
            {
                //VCP、TCPコードを取得する
                if (PhysicalMonitorDeviceControl.CapabilitiesRequestAndCapabilitiesReply(hPhysicalMonitor, ref monitorInfo,
                                                                                          hMonitor, index))
                {
                    return true;
                }
                //リトライ
                if (enumrationCancelEvent.Wait(RETRY_INTERVAL))
                {
                    break;
                }
            }
            return false;
        }
        #endregion

    }
}
