/*
 * Holds one lazily created FwUpdaterDownloader, derived from UpdaterBase, as the shared entry
 * point for headset firmware updating. It keeps a log flag, gives the update disclaimer text held
 * by gDFU_s, and takes the settings and update views and view models through write-only
 * properties. It also holds a manual-reset cancel event.
 */
using System.IO.Compression;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using PCWidget.Communication;
using PCWidget.Innzone.Communication;
using PCWidget.Innzone.Features.Audio.Dfu;
using PCWidget.Innzone.Features.Settings;
using PCWidget.Modules;
using PCWidget.Properties;
using PCWidget.ViewModel;
using static PCWidget.Communication.EciaServerCommunication;
using PCWidget.Innzone.Bluetooth;
using PCWidget.Innzone.Features.Audio;
using PCWidget.View;

namespace PCWidget.Communication
{
    public class FwUpdaterDownloader : UpdaterBase
    {
        #region singleton
        static FwUpdaterDownloader current_;
        /// <summary>
        /// Created on the first read of Current and returned unchanged on every later read.
        /// </summary>
        public static FwUpdaterDownloader Current => current_ == null ? current_ = new FwUpdaterDownloader() : current_;
        #endregion

        #region Properties
        bool logEnable_;
        public bool LogEnable
        {
            get => logEnable_;
            set
            {
                logEnable_ = value;
            }
        }
        #endregion

        #region method
        /// <summary>
        /// Returns NO_UPDATE for any pair of version strings. The method has no await, so it
        /// completes synchronously.
        /// </summary>
        public async Task<VERSION_COMPARE_RESULT> GetUpdaterAvailable(string currentVersion1, string currentVersion2)
        {
            return VERSION_COMPARE_RESULT.NO_UPDATE;
        }

        public async Task GetUpdateInformation_for_Boot_or_OTA_device()
        {
        }
        #region Downloader
        /// <summary>
        /// Reads return an empty string, and assigned values are not kept.
        /// </summary>
        public string ComPortName
        {
            get
            {
                return "";
            }
            set
            {
            }
        }

        public string GetUpdateDisclaimerString()
        {
            // Reads the disclaimer text from gDFU_s at each call rather than caching it.
            return gDFU_s.UpdateDisclaimerString;
        }

        /// <summary>
        /// This setter and the other view and view-model setters below take the value and do not
        /// store it.
        /// </summary>
        public HeadsetSettingsViewModel HeadsetViewModel
        {
            set
            {
            }
        }
        public FirmwareUpdateViewModel HeadsetUpdateViewModel
        {
            set
            {
            }
        }
        public FirmwareUpdateView HeadsetUpdateView
        {
            set
            {
            }
        }
        public FirmwareUpdateNotCompletedViewModel HeadsetUpdateNotCompletedViewModel
        {
            set
            {
            }
        }
        public FirmwareUpdateNotCompletedView HeadsetUpdateNotCompletedView
        {
            set
            {
            }
        }
        public MainViewModel MainViewModel
        {
            set
            {
            }
        }

        /// <summary>
        /// Created unsignaled. After Set it stays signaled until Reset, so a single cancel request
        /// is seen by every waiter.
        /// </summary>
        public ManualResetEvent cancelEvent = new ManualResetEvent(false);

        /// <summary>
        /// 接続した時点でUPDATEするバージョンがみつかっている場合．
        /// Main画面からの呼び出し．
        /// </summary>
        public void RunUpdate()
        {
            // Returns immediately without starting an update.
            return;
        }
        #endregion

        #endregion
    }

}
