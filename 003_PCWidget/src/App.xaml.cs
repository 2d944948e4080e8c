/*
 * Runs the application's lifetime: startup checks, splash screen, tray icon, single-instance
 * handoff and shutdown. Startup may stop early: for a disabled autostart launch, to relaunch
 * itself unelevated when it holds a full administrator token, or to wake an earlier instance found
 * through a named mutex. Otherwise it logs, checks the OS and driver, reads debug switches, may
 * start an animated splash on its own thread, and builds the hidden main window, the tray icon and
 * MainViewModel. CloseSplashWindow waits for the splash animation to finish, then shows the main
 * window and tray icon; a 30-second timer started on completion also calls it. Exit, session end
 * and the tray Quit item all lead to Termination, which does its cleanup once.
 */
using Microsoft.Toolkit.Uwp.Notifications;
using PCWidget.Communication;
using PCWidget.Model;
using PCWidget.Properties;
using PCWidget.Utility;
using PCWidget.View;
using PCWidget.ViewModel;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using Windows.Networking.Connectivity;

namespace PCWidget
{
    public partial class App : Application
    {
        /// <summary>
        /// Value IsAdministrator compares against the elevation type read from the current process
        /// token.
        /// </summary>
        private const int TokenElevationTypeFull = 2;
        private const int SW_RESTORE = 9;
        /// <summary>
        /// Message WakeupWindow sends to the earlier instance's window after finding it.
        /// </summary>
        private const int WM_APP = 0x8000;
        /// <summary>
        /// Access rights and token arguments passed to the Win32 calls in RunAsDesktopUser.
        /// </summary>
        private const int TOKEN_DUPLICATE = 0x0002;
        private const int TOKEN_ADJUST_PRIVILEGES = 0x0020;
        private const int TOKEN_PRIMARY_ACCESS = 0x018B;
        private const int SE_PRIVILEGE_ENABLED = 0x0002;
        private const int PROCESS_QUERY_INFORMATION = 0x0400;
        private const int SecurityImpersonation = 2;
        private const int TokenPrimary = 1;

        /// <summary>
        /// Held in a field so the named mutex stays open while this instance runs.
        /// </summary>
        private Mutex mutex;
        /// <summary>
        /// Model names from the debug switches; null unless given, and passed as is to
        /// MainViewModel.
        /// </summary>
        private string headsetModel;
        private string mouseModel;
        private string keyboardModel;
        private System.Windows.Forms.NotifyIcon notifyIcon;
        /// <summary>
        /// Dispatcher of the splash thread, set on that thread; CloseSplashWindow closes the splash
        /// through it.
        /// </summary>
        private Dispatcher splashViewDispatcher;
        private SplashView splashView;
        private AnimationPngDrawing apngDrawing;
        /// <summary>
        /// Guarded by splashCloseLock so only one CloseSplashWindow task closes the splash, even
        /// when the timer and another caller both run it.
        /// </summary>
        private bool closingSplash;
        private MainViewModel mainViewModel;
        /// <summary>
        /// Set by WakeupWindow before enumerating, read by the EnumerateWindows callback.
        /// </summary>
        private Process previousProc;
        /// <summary>
        /// Set at the end of Termination so later calls do nothing.
        /// </summary>
        private bool terminated;
        /// <summary>
        /// Recomputed on every network status change.
        /// </summary>
        public bool NetworkConnected;
        public DispatcherTimer splashCloseTimer;

        private object splashCloseLock = new object();
        /// <summary>
        /// Signaled when the splash animation completes; CloseSplashWindow's background task blocks
        /// on it.
        /// </summary>
        private ManualResetEvent splashCompleted = new ManualResetEvent(false);
        /// <summary>
        /// Window of the earlier instance found by EnumerateWindows; stays zero when none matches.
        /// </summary>
        private IntPtr previousHwnd = IntPtr.Zero;

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // "/startup" marks an automatic launch; if auto-launch is turned off in the registry
            // settings, quit without showing anything.
            if (e.Args.Contains("/startup") && !RegistryData.AutoLaunch)
            {
                Shutdown();
                return;
            }

            // An elevated instance starts an unelevated copy with the same arguments and quits;
            // the copy then passes this check.
            if (IsAdministrator())
            {
                // Relaunch the application with the desktop user's token
                string fileName = Process.GetCurrentProcess().MainModule.FileName;
                // Arguments are rejoined with single spaces, e.g. ["/startup", "/headset", "A"]
                // becomes "/startup /headset A".
                string args = string.Join(' ', e.Args);
                RunAsDesktopUser(fileName, args);
                Shutdown();
                return;
            }

            // The mutex is requested with initial ownership; createdNew is false when another
            // process already holds it.
            mutex = new Mutex(true, "INZONEHub", out bool createdNew);
            if (!createdNew)
            {
                // Null when no other process with this name is running, in which case this
                // instance just quits.
                Process previous = GetPreviousProcess();
                if (previous != null)
                {
                    WakeupWindow(previous);
                }
                Shutdown();
                return;
            }

            // Logging and the exception handler start only after the single-instance check, so an
            // instance that hands off logs nothing.
            Logger.Current.Launch();
            Logger.Current.SystemInfo();
            Exit += Application_Exit;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            if (!OperatingSystem.IsWindowsVersionAtLeast(10, 0, 0, 0))
            {
                Logger.Current.Error(StringResources.STR_ERROR_SUPPORTED_OS, ErrorCode.OsIsNotSupported);
                ShowMessageDialog(new StandardMessageDialogMessageArgs(StringResources.STR_ERROR_SUPPORTED_OS, "STR_ERROR_SUPPORTED_OS"), MessageBoxButton.OK, MessageBoxImage.Error);
                Shutdown();
                return;
            }

            // Parsed before the driver check because /headset or /dummyport let the app run
            // without the driver installed.
            ParseDebugArguments(e.Args);

            // Quits only when no debug headset, no dummy port and no installed driver is recorded.
            if (string.IsNullOrEmpty(headsetModel) && string.IsNullOrEmpty(AudioDeviceEnumerator.DummyPort) && !RegistryData.Installed)
            {
                Logger.Current.Error(StringResources.STR_ERROR_NO_DRIVER, ErrorCode.DriverIsNotInstalled);
                ShowMessageDialog(new StandardMessageDialogMessageArgs(StringResources.STR_ERROR_NO_DRIVER, "STR_ERROR_NO_DRIVER"), MessageBoxButton.OK, MessageBoxImage.Error);
                Shutdown();
                return;
            }

            // No splash for an autostart launch; CloseSplashWindow then only shows the tray icon.
            if (!e.Args.Contains("/startup"))
            {
                // The splash screen runs on its own UI thread
                Thread splashThread = new Thread(() =>
                {
                    // Gives the splash thread its own synchronization context so async
                    // continuations started there return to its dispatcher.
                    SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(Dispatcher.CurrentDispatcher));
                    splashViewDispatcher = Dispatcher.CurrentDispatcher;
                    splashViewDispatcher.ShutdownFinished += SplashViewDispatcher_ShutdownFinished;
                    splashView = new SplashView();
                    // Closing the splash shuts its dispatcher down, which ends Dispatcher.Run and
                    // the thread and raises ShutdownFinished.
                    splashView.Closed += (o, args) => Dispatcher.CurrentDispatcher.BeginInvokeShutdown(DispatcherPriority.Background);
                    splashView.Show();
                    apngDrawing = new AnimationPngDrawing();
                    // SplashView_Completed is the callback for the end of the animation.
                    apngDrawing.StartAnimation(SplashView_Completed, splashView.logo, PCWidget.Properties.Resources.INZONE_LOGO_ANIME);
                    Dispatcher.Run();
                })
                {
                    Name = "SplashThread"
                };
                // WPF windows need an STA thread; as a background thread it does not keep the
                // process alive.
                splashThread.SetApartmentState(ApartmentState.STA);
                splashThread.IsBackground = true;
                splashThread.Priority = ThreadPriority.Highest;
                splashThread.Start();
            }

            // Created but not shown here; CloseSplashWindow shows it once the splash is done.
            MainWindow = new MainView();

            // Marshals to the UI thread. Each argument whose key parses to a defined
            // NotificationType goes to the view model with its value. IsDefined rejects numeric
            // keys such as "99" that TryParse accepts but that name no member. Toasts arriving
            // before mainViewModel is set are ignored.
            ToastNotificationManagerCompat.OnActivated += toastArgs =>
            {
                ToastArguments args = ToastArguments.Parse(toastArgs.Argument);
                Current.Dispatcher.Invoke(() =>
                {
                    foreach (var pair in args)
                    {
                        if (Enum.TryParse(pair.Key, out ToastNotificationBase.NotificationType type)
                            && Enum.IsDefined(typeof(ToastNotificationBase.NotificationType), type)
                            && mainViewModel != null)
                        {
                            mainViewModel.ToastNotificationClicked(type, pair.Value);
                        }
                    }
                });
            };

            // A profile load failure only shows an error; startup continues.
            if (!SoundProfileCollection.Current.Load())
            {
                ShowMessageDialog(new StandardMessageDialogMessageArgs(StringResources.STR_ERROR_PROFILE_FILE_CANT_READ, "STR_ERROR_PROFILE_FILE_CANT_READ"), MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK, MessageBoxOptions.None);
            }

            // Starts hidden; it becomes visible when the splash is closed or skipped.
            notifyIcon = new System.Windows.Forms.NotifyIcon
            {
                ContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(),
                Icon = PCWidget.Properties.Resources.APP_ICON,
                Text = StringResources.STR_APP_NAME,
                Visible = false
            };
            notifyIcon.ContextMenuStrip.Items.Add(StringResources.STR_APP_OPEN, null, NotifyIcon_OpenClick);
            notifyIcon.ContextMenuStrip.Items.Add(StringResources.STR_APP_QUIT, null, NotifyIcon_QuitClick);
            notifyIcon.MouseClick += NotifyIcon_MouseClick;
            notifyIcon.MouseDoubleClick += NotifyIcon_MouseDoubleClick;

            NetworkConnected = IsNetworkConnected();
            PcWidgetUpdaterDownloader.Current.NotifyIcon = notifyIcon;

            // An English UI uses a font bundled in the application resources, loaded by pack URI.
            if (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "en")
            {
                MainWindow.FontFamily = new FontFamily(new Uri("pack://application:,,,/"), "./Resources/sst_font_pack/#SST Std Medium#SST Std");
            }

            mainViewModel = new MainViewModel(headsetModel, mouseModel, keyboardModel, notifyIcon);
            MainWindow.DataContext = mainViewModel;

            // Subscribed last because the handler dereferences mainViewModel.
            NetworkInformation.NetworkStatusChanged += NetworkInformation_NetworkStatusChanged;
        }

        /// <summary>
        /// Debug switches: /headset, /mouse and /keyboard name a model whose real device search is
        /// skipped, /dummyport names a headset port, /monitor adds a demo monitor model (for
        /// example /monitor SDM_U27M90) and /allmonitor lists monitors of every maker.
        /// </summary>
        private void ParseDebugArguments(string[] args)
        {
            // value is the next argument or null at the end. Each switch that takes a value skips
            // it, e.g. ["/headset", "H1", "/allmonitor"] sets headsetModel to "H1", jumps past
            // "H1", then sets IS_ALL_MONITOR. Unknown switches are ignored.
            for (int i = 0; i < args.Length; ++i)
            {
                string value = i + 1 < args.Length ? args[i + 1] : null;
                // Switch names match in any letter case.
                switch (args[i].ToLowerInvariant())
                {
                    case "/headset":
                        headsetModel = value;
                        ++i;
                        break;
                    case "/mouse":
                        mouseModel = value;
                        ++i;
                        break;
                    case "/keyboard":
                        keyboardModel = value;
                        ++i;
                        break;
                    case "/dummyport":
                        AudioDeviceEnumerator.DummyPort = value;
                        ++i;
                        break;
                    case "/monitor":
                        // A name that does not parse to a CAPABILITY_STRING_MODEL is skipped
                        // without error.
                        if (Enum.TryParse(value, out CAPABILITY_STRING_MODEL model))
                        {
                            MonitorDeviceEnumerator.DEMO_MODEL.Add(model);
                        }
                        ++i;
                        break;
                    case "/allmonitor":
                        MonitorDeviceEnumerator.IS_ALL_MONITOR = true;
                        break;
                }
            }
        }

        /// <summary>
        /// True only when an internet connection profile exists and reports internet access; a
        /// local-only network or no profile gives false.
        /// </summary>
        public static bool IsNetworkConnected()
        {
            bool connected = false;
            ConnectionProfile profile = NetworkInformation.GetInternetConnectionProfile();
            if (profile != null && profile.GetNetworkConnectivityLevel() == NetworkConnectivityLevel.InternetAccess)
            {
                connected = true;
            }
            return connected;
        }

        /// <summary>
        /// With internet access, both network events are set, the update check is retried and the
        /// reconnect is logged; without it, both events are reset.
        /// </summary>
        private void NetworkInformation_NetworkStatusChanged(object sender)
        {
            NetworkConnected = IsNetworkConnected();
            if (NetworkConnected)
            {
                mainViewModel.networkResetEvent.Set();
                DiscordCommunication.Current.networkResetEvent.Set();
                mainViewModel.RetryCheckUpdate();
                Logger.Current.ConnectNetwork();
            }
            else
            {
                mainViewModel.networkResetEvent.Reset();
                DiscordCommunication.Current.networkResetEvent.Reset();
            }
        }

        /// <summary>
        /// The wait runs on a thread-pool task because WaitOne blocks until the splash animation
        /// completes. The lock lets only the first caller close the splash. The main window is
        /// shown on the app dispatcher, then the splash is closed through its own dispatcher
        /// because it belongs to the splash thread. With no splash, only the tray icon is made
        /// visible.
        /// </summary>
        public void CloseSplashWindow()
        {
            if (splashView != null)
            {
                Task.Run(() =>
                {
                    splashCompleted.WaitOne();

                    bool close = false;
                    lock (splashCloseLock)
                    {
                        if (!closingSplash)
                        {
                            closingSplash = true;
                            close = true;
                        }
                    }

                    if (close)
                    {
                        // Null-conditional so nothing is queued once the application or its
                        // dispatcher is gone.
                        Current?.Dispatcher?.InvokeAsync(() =>
                        {
                            MainWindow.Show();
                            MainWindow.ForceActivate();
                            notifyIcon.Visible = true;
                            splashViewDispatcher.InvokeAsync(() =>
                            {
                                splashView.Close();
                                splashView = null;
                            });
                        });
                    }
                });
                return;
            }

            if (notifyIcon != null)
            {
                notifyIcon.Visible = true;
            }
        }

        /// <summary>
        /// Drops the animation and queues a GC.Collect at ApplicationIdle on the main dispatcher to
        /// reclaim what the splash thread used.
        /// </summary>
        private void SplashViewDispatcher_ShutdownFinished(object sender, EventArgs e)
        {
            splashViewDispatcher.ShutdownFinished -= SplashViewDispatcher_ShutdownFinished;
            apngDrawing = null;
            Current?.Dispatcher?.InvokeAsync(() => GC.Collect(), DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// Releases CloseSplashWindow's wait and starts a 30-second timer that calls
        /// CloseSplashWindow.
        /// </summary>
        private void SplashView_Completed(object sender, EventArgs e)
        {
            splashCompleted.Set();
            splashCloseTimer = new DispatcherTimer();
            splashCloseTimer.Interval = TimeSpan.FromSeconds(30);
            splashCloseTimer.Tick += SplashCloseTimer_Tick;
            splashCloseTimer.Start();
        }

        private void SplashCloseTimer_Tick(object sender, EventArgs e)
        {
            // Stopped first so the timer fires only once.
            splashCloseTimer.Stop();
            CloseSplashWindow();
        }

        /// <summary>
        /// Logs the crash, detaches Application_Exit so Termination is not run from Exit
        /// afterwards, and removes the tray icon.
        /// </summary>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Logger.Current.Exception((Exception)e.ExceptionObject);
            Logger.Current.Termination();
            Exit -= Application_Exit;
            DisposeNotifyIcon();
        }

        /// <summary>
        /// Runs once. While the view model exits, a shutdown-block reason is registered on the main
        /// window and removed after cleanup. The handle stays zero when there is no main window,
        /// and then no reason is registered.
        /// </summary>
        private void Termination()
        {
            if (!terminated)
            {
                IntPtr handle = IntPtr.Zero;
                if (MainWindow != null)
                {
                    handle = new WindowInteropHelper(MainWindow).Handle;
                    Win32API.ShutdownBlockReasonCreate(handle, string.Empty);
                }

                mainViewModel?.Exit();
                Logger.Current.Termination();
                DisposeNotifyIcon();

                if (handle != IntPtr.Zero)
                {
                    Win32API.ShutdownBlockReasonDestroy(handle);
                }
                terminated = true;
            }
        }

        /// <summary>
        /// Logoff or shutdown cleans up here; the terminated flag keeps a later Exit from repeating
        /// it.
        /// </summary>
        protected override void OnSessionEnding(SessionEndingCancelEventArgs e)
        {
            base.OnSessionEnding(e);
            Termination();
        }

        private void Application_Exit(object sender, ExitEventArgs e)
        {
            Termination();
        }

        /// <summary>
        /// Hides the icon before disposing it and its image; clearing the field makes repeat calls
        /// do nothing.
        /// </summary>
        private void DisposeNotifyIcon()
        {
            if (notifyIcon != null)
            {
                notifyIcon.Visible = false;
                notifyIcon.Icon?.Dispose();
                notifyIcon.Icon = null;
                notifyIcon.Dispose();
                notifyIcon = null;
            }
        }

        /// <summary>
        /// A minimized window is restored only when it is visible, then shown and activated.
        /// </summary>
        private void NotifyIcon_OpenClick(object sender, EventArgs e)
        {
            if (MainWindow?.WindowState == WindowState.Minimized)
            {
                if (MainWindow?.IsVisible ?? false)
                {
                    SystemCommands.RestoreWindow(MainWindow);
                }
            }
            ShowWindowWithNotifyIconAction();
        }

        /// <summary>
        /// Termination runs before Shutdown; the Exit handler that follows finds terminated set and
        /// returns at once.
        /// </summary>
        private void NotifyIcon_QuitClick(object sender, EventArgs e)
        {
            ((MainViewModel)MainWindow.DataContext).Quit();
            Termination();
            Shutdown();
        }

        /// <summary>
        /// A single left click only brings forward a window that is already visible and refreshes
        /// monitor settings; a hidden window needs the double click or Open.
        /// </summary>
        private void NotifyIcon_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                if (MainWindow?.IsVisible ?? false)
                {
                    if (MainWindow?.WindowState == WindowState.Minimized)
                    {
                        SystemCommands.RestoreWindow(MainWindow);
                    }
                    Current?.Dispatcher?.InvokeAsync(() => MainWindow?.ForceActivate());
                    mainViewModel?.GetAllMonitorSettings();
                }
            }
        }

        private void NotifyIcon_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                ShowWindowWithNotifyIconAction();
            }
        }

        /// <summary>
        /// Activation is queued on the dispatcher so it runs after the visibility change; monitor
        /// settings are refreshed each time.
        /// </summary>
        private void ShowWindowWithNotifyIconAction()
        {
            if (MainWindow != null)
            {
                MainWindow.Visibility = Visibility.Visible;
                Current?.Dispatcher?.InvokeAsync(() => MainWindow.ForceActivate());
                mainViewModel?.GetAllMonitorSettings();
            }
        }

        /// <summary>
        /// First process with this process's name and a different id, or null.
        /// </summary>
        private Process GetPreviousProcess()
        {
            Process curProcess = Process.GetCurrentProcess();
            return Process.GetProcessesByName(curProcess.ProcessName).FirstOrDefault(x => x.Id != curProcess.Id);
        }

        /// <summary>
        /// Callback for EnumWindows: returning 0 stops the enumeration, 1 continues. A window
        /// matches when it belongs to previousProc and its title equals the app name. The buffer
        /// gets length + 1 for the terminating null. A Win32Exception is logged and stops the
        /// enumeration.
        /// </summary>
        private int EnumerateWindows(IntPtr hWnd, int lParam)
        {
            try
            {
                uint processId = 0;
                if (Win32API.GetWindowThreadProcessId(hWnd, ref processId) != 0 && processId == previousProc.Id)
                {
                    int length = Win32API.GetWindowTextLength(hWnd);
                    if (length > 0)
                    {
                        StringBuilder title = new StringBuilder(length + 1);
                        Win32API.GetWindowText(hWnd, title, title.Capacity);
                        if (title.ToString().Equals(StringResources.STR_APP_NAME))
                        {
                            previousHwnd = hWnd;
                            return 0;
                        }
                    }
                }
                return 1;
            }
            catch (Win32Exception ex)
            {
                Logger.Current.Exception(ex);
                return 0;
            }
        }

        /// <summary>
        /// Finds the earlier instance's window, restores it if minimized and sends it WM_APP;
        /// nothing happens when no window matched.
        /// </summary>
        private void WakeupWindow(Process target)
        {
            try
            {
                previousProc = target;
                Win32API.EnumWindows(EnumerateWindows, 0);
                if (previousHwnd == IntPtr.Zero)
                {
                    return;
                }

                if (Win32API.IsIconic(previousHwnd))
                {
                    Win32API.ShowWindowAsync(previousHwnd, SW_RESTORE);
                }
                Win32API.SendMessage(previousHwnd, WM_APP, IntPtr.Zero, IntPtr.Zero);
            }
            catch (Win32Exception ex)
            {
                Logger.Current.Exception(ex);
            }
        }

        /// <summary>
        /// Reads the token's elevation type into unmanaged memory as an int; only the full type
        /// counts, so a limited or default token, or a failed query, gives false.
        /// </summary>
        private bool IsAdministrator()
        {
            int size = Marshal.SizeOf<int>();
            IntPtr elevationType = Marshal.AllocHGlobal(size);
            if (Win32API.GetTokenInformation(WindowsIdentity.GetCurrent().Token, Win32API.TOKEN_INFORMATION_CLASS.TokenElevationType, elevationType, (uint)size, out uint returnLength)
                && Marshal.ReadInt32(elevationType) == TokenElevationTypeFull)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// First enables SeIncreaseQuotaPrivilege on this process's token; any failure there is
        /// logged and returns. Then it duplicates the shell window's process token as a primary
        /// token and starts the program with it. The working folder is the executable's folder.
        /// Handles opened in each phase are closed in its finally block.
        /// </summary>
        private void RunAsDesktopUser(string fileName, string args)
        {
            IntPtr hProcessToken = IntPtr.Zero;
            try
            {
                if (!Win32API.OpenProcessToken(Win32API.GetCurrentProcess(), TOKEN_ADJUST_PRIVILEGES, ref hProcessToken))
                {
                    Logger.Current.Win32Error("OpenProcessToken failed", Marshal.GetLastWin32Error());
                    return;
                }

                Win32API.TOKEN_PRIVILEGES privileges = new Win32API.TOKEN_PRIVILEGES
                {
                    PrivilegeCount = 1,
                    Privileges = new Win32API.LUID_AND_ATTRIBUTES[1]
                };
                if (!Win32API.LookupPrivilegeValue(null, "SeIncreaseQuotaPrivilege", ref privileges.Privileges[0].Luid))
                {
                    Logger.Current.Win32Error("LookupPrivilegeValue failed", Marshal.GetLastWin32Error());
                    return;
                }

                privileges.Privileges[0].Attributes = SE_PRIVILEGE_ENABLED;
                if (!Win32API.AdjustTokenPrivileges(hProcessToken, false, ref privileges, 0, IntPtr.Zero, IntPtr.Zero))
                {
                    Logger.Current.Win32Error("AdjustTokenPrivileges failed", Marshal.GetLastWin32Error());
                    return;
                }
            }
            catch (Exception ex)
            {
                Logger.Current.Exception(ex);
            }
            finally
            {
                if (hProcessToken != IntPtr.Zero)
                {
                    Win32API.CloseHandle(hProcessToken);
                }
            }

            // No shell window means no desktop user process to borrow a token from, so nothing is
            // launched.
            IntPtr hShellWnd = Win32API.GetShellWindow();
            if (hShellWnd == IntPtr.Zero)
            {
                Logger.Current.Win32Error("GetShellWindow failed", Marshal.GetLastWin32Error());
                return;
            }

            IntPtr hShellProcess = IntPtr.Zero;
            IntPtr hShellProcessToken = IntPtr.Zero;
            IntPtr hPrimaryToken = IntPtr.Zero;
            try
            {
                if (Win32API.GetWindowThreadProcessId(hShellWnd, out int shellProcessId) == 0)
                {
                    Logger.Current.Win32Error("GetWindowThreadProcessId failed", Marshal.GetLastWin32Error());
                    return;
                }

                hShellProcess = Win32API.OpenProcess(PROCESS_QUERY_INFORMATION, false, shellProcessId);
                if (hShellProcess == IntPtr.Zero)
                {
                    Logger.Current.Win32Error("OpenProcess failed", Marshal.GetLastWin32Error());
                    return;
                }

                if (!Win32API.OpenProcessToken(hShellProcess, TOKEN_DUPLICATE, ref hShellProcessToken))
                {
                    Logger.Current.Win32Error("OpenProcessToken failed", Marshal.GetLastWin32Error());
                    return;
                }

                if (!Win32API.DuplicateTokenEx(hShellProcessToken, TOKEN_PRIMARY_ACCESS, IntPtr.Zero, SecurityImpersonation, TokenPrimary, out hPrimaryToken))
                {
                    Logger.Current.Win32Error("DuplicateTokenEx failed", Marshal.GetLastWin32Error());
                    return;
                }

                Win32API.STARTUPINFO startupInfo = default;
                Win32API.PROCESS_INFORMATION processInfo = default;
                // The path is quoted and the arguments appended, e.g. "<exe path>" /startup.
                string commandLine = "\"" + fileName + "\" " + args;
                // The application name is null, so the program is taken from the first token of
                // commandLine.
                if (!Win32API.CreateProcessWithTokenW(hPrimaryToken, 0, null, commandLine, 0, IntPtr.Zero, Path.GetDirectoryName(fileName), ref startupInfo, out processInfo))
                {
                    Logger.Current.Win32Error("CreateProcessWithTokenW failed", Marshal.GetLastWin32Error());
                }
            }
            catch (Exception ex)
            {
                Logger.Current.Exception(ex);
            }
            finally
            {
                if (hShellProcessToken != IntPtr.Zero)
                {
                    Win32API.CloseHandle(hShellProcessToken);
                }
                if (hPrimaryToken != IntPtr.Zero)
                {
                    Win32API.CloseHandle(hPrimaryToken);
                }
                if (hShellProcess != IntPtr.Zero)
                {
                    Win32API.CloseHandle(hShellProcess);
                }
            }
        }

        /// <summary>
        /// Arguments go straight to the dialog view model. By reflection, the log records the name
        /// of the StringResources property whose value equals the message, or null when none
        /// matches. The dialog is modal and topmost.
        /// </summary>
        private void ShowMessageDialog(params object[] args)
        {
            StandardMessageDialogWindow window = new StandardMessageDialogWindow();
            StandardMessageDialogViewModel viewmodel = new StandardMessageDialogViewModel(args);
            Logger.Current.DisplayedDialog(typeof(StringResources).GetProperties().FirstOrDefault(p =>
            {
                string value = p.GetValue(typeof(StringResources)) as string;
                return value != null && value == viewmodel.Message;
            })?.Name);
            viewmodel.DialogPage = new StandardMessageDialog();
            window.DataContext = viewmodel;
            window.Topmost = true;
            window.ShowDialog();
        }
    }
}
