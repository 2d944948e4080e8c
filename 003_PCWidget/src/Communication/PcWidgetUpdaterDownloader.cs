/*
 * Checks for, downloads and launches an updater executable, showing progress in an optional
 * dialog. A single shared instance hooks a progress handler into the base downloader. UpdateTask
 * runs one download at a time, starts the downloaded file with elevation and then shuts the
 * application down. The manual-reset cancelEvent is shared by the handler and UpdateTask: while it
 * is reset, both block on it, which pauses the download until it is set again.
 */
using PCWidget.View;
using PCWidget.Model;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using static PCWidget.Communication.UpdaterBase;
using Application = System.Windows.Application;


namespace PCWidget.Communication
{
    public class PcWidgetUpdaterDownloader : UpdaterBase
    {
        private static readonly string categoryId = "HP002";
        private static readonly string serviceId = "SERVICE_ID_PLACEHOLDER"; // PC Widget for Windows
        private static readonly string UpdateInformationFileUrl = string.Format(@"https://info.update.example/{0}/{1}/info/info.xml", categoryId, serviceId);
        /// <summary>
        /// Local path under the roaming application data folder for the update information file; it
        /// is passed both to the availability check and to the download.
        /// </summary>
        private static readonly string UpdateInformationFileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Sony\INZONE Hub\PcWidgetUpInfo");

        /// <summary>
        /// Destination of the downloaded updater; RunUpdater starts it only if this file exists.
        /// </summary>
        private static readonly string UpdaterFileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Sony\INZONE Hub\PcWidgetUpdater.exe");

        public static PcWidgetUpdaterDownloader Current { get; } = new PcWidgetUpdaterDownloader();

        private PcWidgetUpdaterDownloader()
        {
            ServiceID = serviceId;
            CategoryID = categoryId;
            // Hooked once in the private constructor, so the handler runs for every download made
            // through Current.
            ProgressChanged += HClientDownloader_ProgressChanged;
        }

        private DownloadingUpdateFile? downloadingView = null;
        public DownloadingUpdateFile? DownloadingView
        {
            get => downloadingView;
            set => downloadingView = value;
        }

        private NotifyIcon? notifyIcon = null;
        public NotifyIcon? NotifyIcon
        {
            get => notifyIcon;
            set => notifyIcon = value;
        }

        /// <summary>
        /// Starts signaled so downloads run unpaused; UpdateTask sets it again at each start so a
        /// pause left over from an earlier run cannot stall a new one.
        /// </summary>
        public readonly ManualResetEvent cancelEvent = new(true);

        private void HClientDownloader_ProgressChanged(long? totalFileSize, long totalBytesDownloaded, double? progressPercentage)
        {
            if (progressPercentage.HasValue && downloadingView != null)
            {
                if (progressPercentage >= 100)
                {
                    // Disabled at 100 percent so a finished download can no longer be cancelled
                    // from the dialog; UpdateTask re-enables it for the next run.
                    _ = Application.Current?.Dispatcher?.Invoke<bool>(() => downloadingView.cancelButton.IsEnabled = false);
                }
                // Dispatcher.Invoke is synchronous, so the download thread waits until the UI
                // thread has applied each update; with no application or dispatcher the updates
                // are skipped.
                _ = Application.Current?.Dispatcher?.Invoke<double>(() => downloadingView.progressBar.Value = progressPercentage.Value);
                _ = Application.Current?.Dispatcher?.Invoke<string>(() => downloadingView.progressPercent.Text = string.Format(Properties.StringResources.STR_APP_UPDATE_DL_PROGRESS, progressPercentage));
            }
            cancelEvent.WaitOne();
        }

        /// <summary>
        /// Returns true when the updater was started and also when the file does not exist; only an
        /// exception, such as the user declining the elevation prompt, gives false.
        /// </summary>
        private bool RunUpdater()
        {
            bool ret = true;
            try
            {
                if (File.Exists(UpdaterFileName))
                {
                    ProcessStartInfo psi = new()
                    {
                        FileName = UpdaterFileName,
                        UseShellExecute = true,
                        Verb = "runas"
                    };
                    _ = Process.Start(psi);
                    Logger.Current.ApplicationStatus(ApplicationStatusItem.appupdate, "execute");
                }
            }
            catch (Exception ex)
            {
                Logger.Current.Exception(ex);
                ret = false;
            }
            return ret;
        }

        private readonly Semaphore semaphore = new(1, 1);

        public async void UpdateTask()
        {
            // Allows one UpdateTask at a time; a second call blocks its thread here until the
            // first releases the semaphore at the end.
            _ = semaphore.WaitOne();
            _ = cancelEvent.Set();
            // A fresh token source and a cleared IsCanceled reset the base class's cancel state
            // from any earlier run.
            cancelTokenSource = new CancellationTokenSource();
            IsCanceled = false;
            if (downloadingView != null) _ = Application.Current?.Dispatcher?.Invoke<bool>(() => downloadingView.cancelButton.IsEnabled = true);
            DOWNLOAD_STATUS_TYPE ret = await StartDownloadUpdater(UpdaterFileName, UpdateInformationFileName);
            if (ret == DOWNLOAD_STATUS_TYPE.DOWNLOAD_SUCCESS)
            {
                // After a successful download, waits a second and then on cancelEvent, so a late
                // cancel is still honored: if IsCanceled became true, the updater is not run.
                await Task.Delay(1000);
                cancelEvent.WaitOne();
                if (IsCanceled) ret = DOWNLOAD_STATUS_TYPE.DOWNLOAD_CANCELED;
            }
            if ((ret == DOWNLOAD_STATUS_TYPE.DOWNLOAD_SUCCESS) && RunUpdater())
            {
                // The tray icon is disposed before shutdown so it does not linger in the
                // notification area.
                notifyIcon?.Dispose();
                Application.Current?.Dispatcher?.Invoke(() =>
                {
                    ViewModel.MainViewModel? vm = (ViewModel.MainViewModel?)Application.Current?.MainWindow?.DataContext;
                    vm?.Quit();
                });
                Application.Current?.Dispatcher?.Invoke(() => Application.Current?.Shutdown());
            }
            // Reached after every download outcome, including failure and cancel, so the dialog is
            // closed before the semaphore is released.
            Application.Current?.Dispatcher?.Invoke(() => downloadingView?.CloseThisDialog());
            semaphore.Release();
        }

        public async Task<VERSION_COMPARE_RESULT> GetUpdaterAvailable(string currentVersion)
        {
            // Compares currentVersion against the information file fetched from
            // UpdateInformationFileUrl and stored at UpdateInformationFileName.
            return await _getUpdaterAvailable(UpdateInformationFileUrl, UpdateInformationFileName, currentVersion, null, null, null, false);
        }
    }
}
