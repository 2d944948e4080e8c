/*
 * Drives an update cycle through the UpdaterBase members. It downloads the latest version, and
 * only when that succeeds does it extract it and re-enable the downloading view's button. It then
 * either applies the update or shows a notice, depending on the auto setting in the HRTF API
 * configuration. Every other download result ends the task with no further action.
 */
using System;
using System.Threading;
using TcaUpdater;
using System.Windows;
using System.Windows.Forms;
using PCWidget.View;
using System.Threading.Tasks;
using PCWidget.Models;
using Reactive.Bindings;
using PCWidget.ViewModels;

namespace PCWidget.Communication
{
    /// <summary>
    /// Updaterのダウンロード、解凍用クラス、コントロールクラス
    /// </summary>
    public class PcWidgetUpdaterDownloader : UpdaterBase
    {
        /// <summary>
        /// ダウンロードキャンセルイベント
        /// </summary>
        public ManualResetEvent cancelEvent = null;

        public static PcWidgetUpdaterDownloader Current { get; } = new PcWidgetUpdaterDownloader();

        public DownloadingUpdateFile DownloadingView { get; set; } = null;

        public NotifyIcon NotifyIcon { get; set; } = null;


        /// <summary>
        /// 更新タスク実行
        /// </summary>
        public async void UpdateTask()
        {
            // ダウンロード実行
            var download_result = await this.DownloadLastVersion();
            // UpdateTask is async void, so the caller does not wait for it and cannot catch an
            // exception it throws.
            switch (download_result)
            {
                case DOWNLOAD_STATUS_TYPE.NEW_UPDATER_NOT_FOUND:
                    break;

                case DOWNLOAD_STATUS_TYPE.DOWNLOAD_FAILED:
                    break;

                case DOWNLOAD_STATUS_TYPE.CANCEL:
                    break;

                case DOWNLOAD_STATUS_TYPE.DOWNLOAD_SUCCESS:
                    // 解凍実行
                    await this.ExtractLastVersion();

                    if (this.DownloadingView != null)
                        this.DownloadingView.IsButtonEnabled = true;

                    // Settings are loaded only when still null, and only on this success path.
                    if (this.settings == null)
                        this.settings = PcWidgetModel.Current.LoadConfig(); //アップデート直後はConfig情報がない事がある

                    // When IsAutoSaveSetting is true the update is applied; anything else only
                    // shows the notice.
                    if (settings.HRTFApiSetting.GetValue().IsAutoSaveSetting == true)
                        this.UpdateApplicationIfNeed();
                    else
                        this.ShowUpdateNotice();

                    break;
            }
        }

        /// <summary>
        /// バージョンの新旧を比較し、新しいlast-versionがあるかを検証する
        /// </summary>
        /// <param name="currentVersion"></param>
        /// <returns></returns>
        public async Task<VERSION_COMPARE_RESULT> GetUpdaterAvailable(string currentVersion)
            => await this.GetUpdaterAvailable(currentVersion, TCA_UPDATER_EXE_NAME);
    }
}
