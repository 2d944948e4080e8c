/*
 * Drives firmware updates for headsets, monitors (main and sub targets), mice (mouse and dongle
 * parts) and keyboards, with one shared instance per target kind built by the static properties
 * below. Each instance's fixed currentType, together with the model field set by the matching
 * Set...ServiceID method, selects through switch-based properties the information URL, the local
 * information, disclaimer and updater file paths, the log file and the stored downloaded version.
 * RunUpdate starts TaskUpdateProcess on a worker thread, which takes a semaphore, stops regular
 * device communication, switches the main page to the update view, downloads the updater package
 * unless a recorded one exists, and hands the file to the library for that model. The libraries
 * then report progress, completion or failure through callbacks that move the progress bar, delete
 * the used package, restore the views and restart device communication.
 */
using FwUpdate_HeadSet;
using FwUpdate_Monitor;
using PCWidget.Model;
using PCWidget.View;
using PCWidget.ViewModel;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Management;
using System.Reflection;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace PCWidget.Communication
{
    /// <summary>
    /// Relies on UpdaterBase for ServiceID, CategoryID, IsCanceled, informationDict,
    /// applyConditionIndex, the ProgressChanged event and the download and information helpers it
    /// calls. The constructor is private, so the six static properties are the only instances, and
    /// each keeps its own state between runs.
    /// </summary>
    public class FwUpdaterDownloader : UpdaterBase
    {
        /// <summary>
        /// Each instance fixes currentType at construction; the model fields set later choose which
        /// device of that kind is served. Callers set the model through the matching
        /// Set...ServiceID method before GetUpdaterAvailable or RunUpdate, otherwise the
        /// constructor's starting model is used.
        /// </summary>
        public static FwUpdaterDownloader Headset { get; } = new FwUpdaterDownloader(UPDATE_FW_TYPES.HEADSET);
        public static FwUpdaterDownloader MonitorMain { get; } = new FwUpdaterDownloader(UPDATE_FW_TYPES.MONITOR_MAIN);
        public static FwUpdaterDownloader MonitorSub { get; } = new FwUpdaterDownloader(UPDATE_FW_TYPES.MONITOR_SUB);
        public static FwUpdaterDownloader MouseMouse { get; } = new FwUpdaterDownloader(UPDATE_FW_TYPES.MOUSE_MOUSE);
        public static FwUpdaterDownloader MouseDongle { get; } = new FwUpdaterDownloader(UPDATE_FW_TYPES.MOUSE_DONGLE);
        public static FwUpdaterDownloader Keyboard { get; } = new FwUpdaterDownloader(UPDATE_FW_TYPES.KEYBOARD);

        /// <summary>
        /// Selects the branch in the switches on currentType. MONITOR_MAIN and MONITOR_SUB share
        /// one monitor model but use different files, service IDs and library targets; MOUSE_MOUSE
        /// and MOUSE_DONGLE likewise share the HDX_2991 PIDs but differ in files and device type.
        /// </summary>
        private enum UPDATE_FW_TYPES
        {
            HEADSET,
            MONITOR_MAIN,
            MONITOR_SUB,
            MOUSE_MOUSE,
            MOUSE_DONGLE,
            KEYBOARD
        }

        /// <summary>
        /// Cast to int for the monitor library's TargetNum, so the declaration order gives
        /// AUTOSELECT 0, HUB 1, SCALAR 2 and MT9052 3; reordering the members changes the numbers
        /// sent to the library.
        /// </summary>
        private enum UPDATE_MNFW_TARGET_NUM
        {
            AUTOSELECT,
            HUB,
            SCALAR,
            MT9052
        }

        /// <summary>
        /// Read only by the two HID headset updates, which switch on their libraries' extra log
        /// flag when it is true.
        /// </summary>
        private bool isLogEnable;

        /// <summary>
        /// Serial port given to the COM headset library. When it is null, UpdateCOMHeadset starts
        /// the library only if a device matching DEVID_1STBOOT_MODE is present, and then passes a
        /// null port.
        /// </summary>
        private string comPort;
        /// <summary>
        /// hsDllObj is created anew for each COM headset update, while mnDllObj is created once in
        /// the monitor constructors and reused for every monitor update of that instance.
        /// </summary>
        private FwUpdate_HeadSet.DllMain hsDllObj;
        private FwUpdate_Monitor.DllMain mnDllObj;
        /// <summary>
        /// Latch for the HID, earbud and keyboard/mouse runs: reset to false when a run starts, set
        /// by the first error or cancel callback, so later failure callbacks of the same run are
        /// ignored and the failure is handled once.
        /// </summary>
        private bool isErrorOccured;
        /// <summary>
        /// Assigned only in the constructor, so every path property and switch of an instance
        /// always follows the same device kind.
        /// </summary>
        private UPDATE_FW_TYPES currentType;

        /// <summary>
        /// Only the field matching currentType matters for an instance. A null or unhandled model
        /// makes the URL and path properties return null for that kind, which in turn makes the
        /// download and File.Exists checks fail.
        /// </summary>
        public MODEL_ID? headsetModel;
        public CAPABILITY_STRING_MODEL? monitorModel;
        public PID? keyboardMouseModel;

        /// <summary>
        /// Set from outside through write-only properties. Each is null-checked in
        /// ShowCompleteDialog, so an unset view model simply skips the completion dialog; mouse and
        /// dongle share mouseViewModel.
        /// </summary>
        private IFwUpdateViewModelBase headsetViewModel;
        private IFwUpdateViewModelBase monitorViewModel;
        private IFwUpdateViewModelBase mouseViewModel;
        private IFwUpdateViewModelBase keyboardViewModel;

        /// <summary>
        /// DisplayUpdateView only acts when mainViewModel and updateView are both set, and it then
        /// writes updateViewModel.CurrentMode, so these objects are expected to be wired together
        /// before RunUpdate.
        /// </summary>
        private FirmwareUpdateViewModel updateViewModel;
        private FirmwareUpdateView updateView;
        private FirmwareUpdateNotCompletedViewModel updateNotCompletedViewModel;
        private FirmwareUpdateNotCompletedView updateNotCompletedView;
        private MainViewModel mainViewModel;
        /// <summary>
        /// Page shown before the update view opened. A completed main-monitor update returns to it;
        /// DisplayPreviousView clears it at the end of every run.
        /// </summary>
        private UIElement previousView;

        #region <Search Queries>
        /// <summary>
        /// WMI namespace used both for the parent-process lookup and for the boot-mode device
        /// search.
        /// </summary>
        private const string DEV_SEARCH_SCOPE = @"root\CIMV2";
        /// <summary>
        /// Lists the PnP entities of one device class; Exist1stBLModeDevice scans their PNPDeviceID
        /// values for DEVID_1STBOOT_MODE.
        /// </summary>
        private const string DEV_1STBM_SEARCH_QUERY = @"SELECT * FROM Win32_PnPEntity WHERE ClassGuid=""{745a17a0-74d3-11d0-b6fe-00a0c90f57da}""";

        /// <summary>
        /// Compared as a substring of the upper-cased PNPDeviceID, so this constant must stay in
        /// upper case for a match to be possible.
        /// </summary>
        private const string DEVID_1STBOOT_MODE = @"VID_054C&PID_0E61";
        #endregion

        #region <Service ID>
        /// <summary>
        /// Category segment of the information URL. The mouse, dongle and keyboard URLs and
        /// constructors reuse hsCategoryId rather than a category of their own.
        /// </summary>
        private static readonly string hsCategoryId = "HP002";
        private static readonly string mnCategoryId = "GM001";

        /// <summary>
        /// ServiceID values assigned by the Set...ServiceID methods; each also forms the service
        /// segment of the matching information URL below.
        /// </summary>
        private static readonly string ghhmServiceId = "MDRID295900";
        private static readonly string ghm2ServiceId = "MDRID297600";
        private static readonly string gtwServiceId = "MDRID297701";
        private static readonly string h2ServiceId = "MDRID298700";
        private static readonly string mnUhdMainServiceId = "SDU27M90M00";
        private static readonly string mnUhdSubServiceId = "SDU27M90S00";
        private static readonly string mnFhdMainServiceId = "SDF27M30M00";
        private static readonly string mnFhdSubServiceId = "SDF27M30S00";
        private static readonly string mnPxMk2ServiceId = "SDM-27U9M2M00";
        private static readonly string mnPzServiceId = "SDM-27Q10SM00";
        private static readonly string mnPzLServiceId = "SDM-27Q10LM00";
        private static readonly string mnPzPlusServiceId = "SDM-27Q102M00";
        private static readonly string yy2991MouseServiceId = "MDRID299100";
        private static readonly string yy2991DongleServiceId = "MDRID299400";
        private static readonly string yy2992ServiceId = "MDRID299200";
        #endregion
        #region <Information file URL> 
        /// <summary>
        /// Built once when the type initialises, as host/category/service/info/info.xml. Static
        /// readonly fields initialise in textual order, so the category and service fields must
        /// stay declared above these, otherwise string.Format would receive null and produce a URL
        /// with an empty segment.
        /// </summary>
        private static readonly string GhHMUpdateInformationFileUrl =
            string.Format("https://info.update.vendor.example/{0}/{1}/info/info.xml", hsCategoryId, ghhmServiceId);
        private static readonly string GhM2UpdateInformationFileUrl =
            string.Format("https://info.update.vendor.example/{0}/{1}/info/info.xml", hsCategoryId, ghm2ServiceId);
        private static readonly string GTWUpdateInformationFileUrl =
            string.Format("https://info.update.vendor.example/{0}/{1}/info/info.xml", hsCategoryId, gtwServiceId);
        private static readonly string H2UpdateInformationFileUrl =
            string.Format("https://info.update.vendor.example/{0}/{1}/info/info.xml", hsCategoryId, h2ServiceId);
        private static readonly string MnUhdMainUpdateInformationFileUrl =
            string.Format("https://info.update.vendor.example/{0}/{1}/info/info.xml", mnCategoryId, mnUhdMainServiceId);
        private static readonly string MnUhdSubUpdateInformationFileUrl =
            string.Format("https://info.update.vendor.example/{0}/{1}/info/info.xml", mnCategoryId, mnUhdSubServiceId);
        private static readonly string MnFhdMainUpdateInformationFileUrl =
            string.Format("https://info.update.vendor.example/{0}/{1}/info/info.xml", mnCategoryId, mnFhdMainServiceId);
        private static readonly string MnFhdSubUpdateInformationFileUrl =
            string.Format("https://info.update.vendor.example/{0}/{1}/info/info.xml", mnCategoryId, mnFhdSubServiceId);
        private static readonly string MnPxMk2UpdateInformationFileUrl =
            string.Format("https://info.update.vendor.example/{0}/{1}/info/info.xml", mnCategoryId, mnPxMk2ServiceId);
        private static readonly string MnPzUpdateInformationFileUrl =
            string.Format("https://info.update.vendor.example/{0}/{1}/info/info.xml", mnCategoryId, mnPzServiceId);
        private static readonly string MnPzLUpdateInformationFileUrl =
            string.Format("https://info.update.vendor.example/{0}/{1}/info/info.xml", mnCategoryId, mnPzLServiceId);
        private static readonly string MnPzPlusUpdateInformationFileUrl =
            string.Format("https://info.update.vendor.example/{0}/{1}/info/info.xml", mnCategoryId, mnPzPlusServiceId);
        private static readonly string YY2991DongleUpdateInformationFileUrl =
            string.Format("https://info.update.vendor.example/{0}/{1}/info/info.xml", hsCategoryId, yy2991DongleServiceId);
        private static readonly string YY2991MouseUpdateInformationFileUrl =
            string.Format("https://info.update.vendor.example/{0}/{1}/info/info.xml", hsCategoryId, yy2991MouseServiceId);
        private static readonly string YY2992UpdateInformationFileUrl =
            string.Format("https://info.update.vendor.example/{0}/{1}/info/info.xml", hsCategoryId, yy2992ServiceId);
        #endregion

        #region <Save file path>
        /// <summary>
        /// Local files under the user's roaming application-data folder, one set per model: the
        /// information file, the disclaimer file and the downloaded updater package. HDX_2959 and
        /// HDX_2960 share the GhHM set.
        /// </summary>
        private static readonly string GhHMFwUpdateInformationFileName =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Sony\INZONE Hub\FwUpInfo");
        private static readonly string GhHMFwUpdateDisclaimerFileName =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Sony\INZONE Hub\FwDiscInfo");
        private static readonly string GhHMFwUpdaterFileName =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Sony\INZONE Hub\FwUpdater.zip");

        private static readonly string GhM2FwUpdateInformationFileName =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Sony\INZONE Hub\GHM2FwUpInfo");    // GH-M2
        private static readonly string GhM2FwUpdateDisclaimerFileName =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Sony\INZONE Hub\GHM2FwDiscInfo");
        private static readonly string GhM2FwUpdaterFileName =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Sony\INZONE Hub\GHM2FwUpdater.zip");

        private static readonly string GTWFwUpdateInformationFileName =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Sony\INZONE Hub\GTWFwUpInfo");    // GTW
        private static readonly string GTWFwUpdateDisclaimerFileName =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Sony\INZONE Hub\GTWFwDiscInfo");
        private static readonly string GTWFwUpdaterFileName =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Sony\INZONE Hub\GTWFwUpdater.zip");

        private static readonly string H2FwUpdateInformationFileName =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Sony\INZONE Hub\H2FwUpInfo");    // H2
        private static readonly string H2FwUpdateDisclaimerFileName =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Sony\INZONE Hub\H2FwDiscInfo");
        private static readonly string H2FwUpdaterFileName =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Sony\INZONE Hub\H2FwUpdater.zip");

        /// <summary>
        /// One log per device kind, shared by every model of that kind; dllMessageFunc appends each
        /// library message to it.
        /// </summary>
        private static readonly string HsFwUpdateLogFileName =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Sony\INZONE Hub\FwUpLog.txt");

        private static readonly string MnUhdMainFwUpdateInformationFileName =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Sony\INZONE Hub\MnMainUpInfo");
        private static readonly string MnUhdMainFwUpdateDisclaimerFileName =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Sony\INZONE Hub\MnMainDiscInfo");
        private static readonly string MnUhdMainFwUpdaterFileName =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Sony\INZONE Hub\MnMainUpdater.zip");

        private static readonly string MnFhdMainFwUpdateInformationFileName =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Sony\INZONE Hub\MnFhdMainUpInfo");
        private static readonly string MnFhdMainFwUpdateDisclaimerFileName =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Sony\INZONE Hub\MnFhdMainDiscInfo");
        private static readonly string MnFhdMainFwUpdaterFileName =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Sony\INZONE Hub\MnFhdMainUpdater.zip");

        private static readonly string MnMainFwUpdateLogFileName =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Sony\INZONE Hub\MnMainUpLog.txt");

        private static readonly string MnUhdSubFwUpdateInformationFileName =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Sony\INZONE Hub\MnSubUpInfo");
        private static readonly string MnUhdSubFwUpdateDisclaimerFileName =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Sony\INZONE Hub\MnSubDiscInfo");
        private static readonly string MnUhdSubFwUpdaterFileName =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Sony\INZONE Hub\MnSubUpdater.zip");

        private static readonly string MnFhdSubFwUpdateInformationFileName =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Sony\INZONE Hub\MnFhdSubUpInfo");
        private static readonly string MnFhdSubFwUpdateDisclaimerFileName =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Sony\INZONE Hub\MnFhdSubDiscInfo");
        private static readonly string MnFhdSubFwUpdaterFileName =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Sony\INZONE Hub\MnFhdSubUpdater.zip");

        private static readonly string MnSubFwUpdateLogFileName =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Sony\INZONE Hub\MnSubUpLog.txt");

        /// <summary>
        /// These newer monitor models have information and disclaimer files but no updater package
        /// path, which matches FwUpdaterFileName returning null for them.
        /// </summary>
        private static readonly string MnPxMk2FwUpdateInformationFileName =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Sony\INZONE Hub\MnPxMk2UpInfo");
        private static readonly string MnPxMk2FwUpdateDisclaimerFileName =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Sony\INZONE Hub\MnPxMk2DiscInfo");

        private static readonly string MnPzFwUpdateInformationFileName =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Sony\INZONE Hub\MnPzUpInfo");
        private static readonly string MnPzFwUpdateDisclaimerFileName =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Sony\INZONE Hub\MnPzDiscInfo");

        private static readonly string MnPzLFwUpdateInformationFileName =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Sony\INZONE Hub\MnPzLUpInfo");
        private static readonly string MnPzLFwUpdateDisclaimerFileName =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Sony\INZONE Hub\MnPzLDiscInfo");

        private static readonly string MnPzPlusFwUpdateInformationFileName =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Sony\INZONE Hub\MnSDM-27Q102UpInfo");
        private static readonly string MnPzPlusFwUpdateDisclaimerFileName =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Sony\INZONE Hub\MnSDM-27Q102DiscInfo");

        private static readonly string YY2991DongleFwUpdateInformationFileName =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Sony\INZONE Hub\yy2991DongleFwUpInfo");
        private static readonly string YY2991DongleFwUpdateDisclaimerFileName =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Sony\INZONE Hub\yy2991DongleFwDiscInfo");
        /// <summary>
        /// Unlike the headset and monitor packages, the mouse, dongle and keyboard packages are not
        /// stored with a .zip extension.
        /// </summary>
        private static readonly string YY2991DongleFwUpdaterFileName =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Sony\INZONE Hub\yy2991DongleFwUpdater.sfp");

        private static readonly string YY2991MouseFwUpdateInformationFileName =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Sony\INZONE Hub\yy2991MouseFwUpInfo");
        private static readonly string YY2991MouseFwUpdateDisclaimerFileName =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Sony\INZONE Hub\yy2991MouseFwDiscInfo");
        private static readonly string YY2991MouseFwUpdaterFileName =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Sony\INZONE Hub\yy2991MouseFwUpdater.sfw");

        /// <summary>
        /// Mouse and dongle runs both append to this single log.
        /// </summary>
        private static readonly string MouseFwUpdateLogFileName =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Sony\INZONE Hub\MouseUpLog.txt");

        private static readonly string YY2992FwUpdateInformationFileName =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Sony\INZONE Hub\yy2992FwUpInfo");
        private static readonly string YY2992FwUpdateDisclaimerFileName =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Sony\INZONE Hub\yy2992FwDiscInfo");
        private static readonly string YY2992FwUpdaterFileName =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Sony\INZONE Hub\yy2992FwUpdater.sfp");

        private static readonly string KeyboardFwUpdateLogFileName =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Sony\INZONE Hub\KeyboardUpLog.txt");

        #region <Monitor Update Tools paths>
        /// <summary>
        /// Source is a GLHubUpdateToolCli folder beside the running assembly;
        /// CopyMonitorUpdateTools copies it to the machine-wide CommonApplicationData destination
        /// before each monitor flash, and the monitor callback deletes it afterwards.
        /// </summary>
        private static readonly string GLHubToolCopySrcPath = Path.Combine(
            Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "GLHubUpdateToolCli");
        private static readonly string GLHubToolCopyDstPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Sony\INZONE Hub\GLHubUpdateToolCli");
        #endregion 
        #endregion

        /// <summary>
        /// A true constant, so every if on it always takes its branch and the libraries' log output
        /// is always hooked to dllMessageFunc.
        /// </summary>
        private const bool IS_MESSAGE_TO_LOGFILE = true;

        /// <summary>
        /// Resolves the information URL from currentType and the matching model field, returning
        /// null when the model is unset or unhandled. For example, MONITOR_SUB with SDM_27Q10S
        /// returns null because only SDM_U27M90 and SDM_F27M30 have sub entries.
        /// </summary>
        private string UpdateInformationFileUrl
        {
            get
            {
                switch (currentType)
                {
                    case UPDATE_FW_TYPES.HEADSET:
                        switch (headsetModel)
                        {
                            case MODEL_ID.HDX_2959:
                            case MODEL_ID.HDX_2960:
                                return GhHMUpdateInformationFileUrl;
                            case MODEL_ID.GH_M2:
                                return GhM2UpdateInformationFileUrl;
                            case MODEL_ID.GTW:
                                return GTWUpdateInformationFileUrl;
                            case MODEL_ID.GH_H2:
                                return H2UpdateInformationFileUrl;
                        }
                        return null;
                    case UPDATE_FW_TYPES.MONITOR_MAIN:
                        switch (monitorModel)
                        {
                            case CAPABILITY_STRING_MODEL.SDM_U27M90:
                                return MnUhdMainUpdateInformationFileUrl;
                            case CAPABILITY_STRING_MODEL.SDM_F27M30:
                                return MnFhdMainUpdateInformationFileUrl;
                            case CAPABILITY_STRING_MODEL.SDM_27U9M2:
                                return MnPxMk2UpdateInformationFileUrl;
                            case CAPABILITY_STRING_MODEL.SDM_27Q10S:
                                return MnPzUpdateInformationFileUrl;
                            case CAPABILITY_STRING_MODEL.SDM_27Q10L:
                                return MnPzLUpdateInformationFileUrl;
                            case CAPABILITY_STRING_MODEL.SDM_27Q102:
                                return MnPzPlusUpdateInformationFileUrl;
                        }
                        return null;
                    case UPDATE_FW_TYPES.MONITOR_SUB:
                        switch (monitorModel)
                        {
                            case CAPABILITY_STRING_MODEL.SDM_U27M90:
                                return MnUhdSubUpdateInformationFileUrl;
                            case CAPABILITY_STRING_MODEL.SDM_F27M30:
                                return MnFhdSubUpdateInformationFileUrl;
                        }
                        return null;
                    case UPDATE_FW_TYPES.MOUSE_MOUSE:
                        // Both mouse kinds accept any of the four HDX_2991 PIDs, so a device seen
                        // as mouse, dongle or either bootloader still resolves to the mouse or
                        // dongle URL by currentType alone.
                        switch (keyboardMouseModel)
                        {
                            case PCWidget.Communication.PID.HDX_2991_MOUSE:
                            case PCWidget.Communication.PID.HDX_2991_DONGLE:
                            case PCWidget.Communication.PID.HDX_2991_MOUSE_BOOTLOADER:
                            case PCWidget.Communication.PID.HDX_2991_DONGLE_BOOTLOADER:
                                return YY2991MouseUpdateInformationFileUrl;
                        }
                        return null;
                    case UPDATE_FW_TYPES.MOUSE_DONGLE:
                        switch (keyboardMouseModel)
                        {
                            case PCWidget.Communication.PID.HDX_2991_MOUSE:
                            case PCWidget.Communication.PID.HDX_2991_DONGLE:
                            case PCWidget.Communication.PID.HDX_2991_MOUSE_BOOTLOADER:
                            case PCWidget.Communication.PID.HDX_2991_DONGLE_BOOTLOADER:
                                return YY2991DongleUpdateInformationFileUrl;
                        }
                        return null;
                    case UPDATE_FW_TYPES.KEYBOARD:
                        switch (keyboardMouseModel)
                        {
                            case PCWidget.Communication.PID.HDX_2992:
                            case PCWidget.Communication.PID.HDX_2992_BOOTLOADER:
                                return YY2992UpdateInformationFileUrl;
                        }
                        return null;
                }
                return null;
            }
        }

        /// <summary>
        /// Public path of the local information file, also used as the key into informationDict and
        /// applyConditionIndex by CheckExistInfomation and TaskUpdateProcess. It is null under the
        /// same conditions as the URL, which makes CheckExistInfomation skip the fetch.
        /// </summary>
        public string FwUpdateInformationFileName
        {
            get
            {
                switch (currentType)
                {
                    case UPDATE_FW_TYPES.HEADSET:
                        switch (headsetModel)
                        {
                            case MODEL_ID.HDX_2959:
                            case MODEL_ID.HDX_2960:
                                return GhHMFwUpdateInformationFileName;
                            case MODEL_ID.GH_M2:
                                return GhM2FwUpdateInformationFileName;
                            case MODEL_ID.GTW:
                                return GTWFwUpdateInformationFileName;
                            case MODEL_ID.GH_H2:
                                return H2FwUpdateInformationFileName;
                        }
                        break;
                    case UPDATE_FW_TYPES.MONITOR_MAIN:
                        switch (monitorModel)
                        {
                            case CAPABILITY_STRING_MODEL.SDM_U27M90:
                                return MnUhdMainFwUpdateInformationFileName;
                            case CAPABILITY_STRING_MODEL.SDM_F27M30:
                                return MnFhdMainFwUpdateInformationFileName;
                            case CAPABILITY_STRING_MODEL.SDM_27U9M2:
                                return MnPxMk2FwUpdateInformationFileName;
                            case CAPABILITY_STRING_MODEL.SDM_27Q10S:
                                return MnPzFwUpdateInformationFileName;
                            case CAPABILITY_STRING_MODEL.SDM_27Q10L:
                                return MnPzLFwUpdateInformationFileName;
                            case CAPABILITY_STRING_MODEL.SDM_27Q102:
                                return MnPzPlusFwUpdateInformationFileName;
                        }
                        break;
                    case UPDATE_FW_TYPES.MONITOR_SUB:
                        switch (monitorModel)
                        {
                            case CAPABILITY_STRING_MODEL.SDM_U27M90:
                                return MnUhdSubFwUpdateInformationFileName;
                            case CAPABILITY_STRING_MODEL.SDM_F27M30:
                                return MnFhdSubFwUpdateInformationFileName;
                        }
                        break;
                    case UPDATE_FW_TYPES.MOUSE_MOUSE:
                        switch (keyboardMouseModel)
                        {
                            case PCWidget.Communication.PID.HDX_2991_MOUSE:
                            case PCWidget.Communication.PID.HDX_2991_DONGLE:
                            case PCWidget.Communication.PID.HDX_2991_MOUSE_BOOTLOADER:
                            case PCWidget.Communication.PID.HDX_2991_DONGLE_BOOTLOADER:
                                return YY2991MouseFwUpdateInformationFileName;
                        }
                        break;
                    case UPDATE_FW_TYPES.MOUSE_DONGLE:
                        switch (keyboardMouseModel)
                        {
                            case PCWidget.Communication.PID.HDX_2991_MOUSE:
                            case PCWidget.Communication.PID.HDX_2991_DONGLE:
                            case PCWidget.Communication.PID.HDX_2991_MOUSE_BOOTLOADER:
                            case PCWidget.Communication.PID.HDX_2991_DONGLE_BOOTLOADER:
                                return YY2991DongleFwUpdateInformationFileName;
                        }
                        break;
                    case UPDATE_FW_TYPES.KEYBOARD:
                        switch (keyboardMouseModel)
                        {
                            case PCWidget.Communication.PID.HDX_2992:
                            case PCWidget.Communication.PID.HDX_2992_BOOTLOADER:
                                return YY2992FwUpdateInformationFileName;
                        }
                        break;
                }
                return null;
            }
        }

        /// <summary>
        /// Same selection as the information path; the result is passed to the information fetch
        /// and read back by GetUpdateDisclaimerString.
        /// </summary>
        private string FwUpdateDisclaimerFileName
        {
            get
            {
                switch (currentType)
                {
                    case UPDATE_FW_TYPES.HEADSET:
                        switch (headsetModel)
                        {
                            case MODEL_ID.HDX_2959:
                            case MODEL_ID.HDX_2960:
                                return GhHMFwUpdateDisclaimerFileName;
                            case MODEL_ID.GH_M2:
                                return GhM2FwUpdateDisclaimerFileName;
                            case MODEL_ID.GTW:
                                return GTWFwUpdateDisclaimerFileName;
                            case MODEL_ID.GH_H2:
                                return H2FwUpdateDisclaimerFileName;
                        }
                        break;
                    case UPDATE_FW_TYPES.MONITOR_MAIN:
                        switch (monitorModel)
                        {
                            case CAPABILITY_STRING_MODEL.SDM_U27M90:
                                return MnUhdMainFwUpdateDisclaimerFileName;
                            case CAPABILITY_STRING_MODEL.SDM_F27M30:
                                return MnFhdMainFwUpdateDisclaimerFileName;
                            case CAPABILITY_STRING_MODEL.SDM_27U9M2:
                                return MnPxMk2FwUpdateDisclaimerFileName;
                            case CAPABILITY_STRING_MODEL.SDM_27Q10S:
                                return MnPzFwUpdateDisclaimerFileName;
                            case CAPABILITY_STRING_MODEL.SDM_27Q10L:
                                return MnPzLFwUpdateDisclaimerFileName;
                            case CAPABILITY_STRING_MODEL.SDM_27Q102:
                                return MnPzPlusFwUpdateDisclaimerFileName;
                        }
                        break;
                    case UPDATE_FW_TYPES.MONITOR_SUB:
                        switch (monitorModel)
                        {
                            case CAPABILITY_STRING_MODEL.SDM_U27M90:
                                return MnUhdSubFwUpdateDisclaimerFileName;
                            case CAPABILITY_STRING_MODEL.SDM_F27M30:
                                return MnFhdSubFwUpdateDisclaimerFileName;
                        }
                        break;
                    case UPDATE_FW_TYPES.MOUSE_MOUSE:
                        switch (keyboardMouseModel)
                        {
                            case PCWidget.Communication.PID.HDX_2991_MOUSE:
                            case PCWidget.Communication.PID.HDX_2991_DONGLE:
                            case PCWidget.Communication.PID.HDX_2991_MOUSE_BOOTLOADER:
                            case PCWidget.Communication.PID.HDX_2991_DONGLE_BOOTLOADER:
                                return YY2991MouseFwUpdateDisclaimerFileName;
                        }
                        break;
                    case UPDATE_FW_TYPES.MOUSE_DONGLE:
                        switch (keyboardMouseModel)
                        {
                            case PCWidget.Communication.PID.HDX_2991_MOUSE:
                            case PCWidget.Communication.PID.HDX_2991_DONGLE:
                            case PCWidget.Communication.PID.HDX_2991_MOUSE_BOOTLOADER:
                            case PCWidget.Communication.PID.HDX_2991_DONGLE_BOOTLOADER:
                                return YY2991DongleFwUpdateDisclaimerFileName;
                        }
                        break;
                    case UPDATE_FW_TYPES.KEYBOARD:
                        switch (keyboardMouseModel)
                        {
                            case PCWidget.Communication.PID.HDX_2992:
                            case PCWidget.Communication.PID.HDX_2992_BOOTLOADER:
                                return YY2992FwUpdateDisclaimerFileName;
                        }
                        break;
                }
                return null;
            }
        }

        /// <summary>
        /// Path where the updater package is downloaded and from which the flashing libraries read
        /// it.
        /// </summary>
        private string FwUpdaterFileName
        {
            get
            {
                switch (currentType)
                {
                    case UPDATE_FW_TYPES.HEADSET:
                        switch (headsetModel)
                        {
                            case MODEL_ID.HDX_2959:
                            case MODEL_ID.HDX_2960:
                                return GhHMFwUpdaterFileName;
                            case MODEL_ID.GH_M2:
                                return GhM2FwUpdaterFileName;
                            case MODEL_ID.GTW:
                                return GTWFwUpdaterFileName;
                            case MODEL_ID.GH_H2:
                                return H2FwUpdaterFileName;
                        }
                        break;
                    case UPDATE_FW_TYPES.MONITOR_MAIN:
                        switch (monitorModel)
                        {
                            case CAPABILITY_STRING_MODEL.SDM_U27M90:
                                return MnUhdMainFwUpdaterFileName;
                            case CAPABILITY_STRING_MODEL.SDM_F27M30:
                                return MnFhdMainFwUpdaterFileName;
                            case CAPABILITY_STRING_MODEL.SDM_27U9M2:
                            // These main-monitor models return null explicitly, and an unknown
                            // model also ends in null. File.Exists(null) is false, so
                            // TaskUpdateProcess never treats a package as already present for
                            // them.
                            case CAPABILITY_STRING_MODEL.SDM_27Q10S:
                            case CAPABILITY_STRING_MODEL.SDM_27Q10L:
                            case CAPABILITY_STRING_MODEL.SDM_27Q102:
                                return null;
                        }
                        break;
                    case UPDATE_FW_TYPES.MONITOR_SUB:
                        switch (monitorModel)
                        {
                            case CAPABILITY_STRING_MODEL.SDM_U27M90:
                                return MnUhdSubFwUpdaterFileName;
                            case CAPABILITY_STRING_MODEL.SDM_F27M30:
                                return MnFhdSubFwUpdaterFileName;
                        }
                        break;
                    case UPDATE_FW_TYPES.MOUSE_MOUSE:
                        switch (keyboardMouseModel)
                        {
                            case PCWidget.Communication.PID.HDX_2991_MOUSE:
                            case PCWidget.Communication.PID.HDX_2991_DONGLE:
                            case PCWidget.Communication.PID.HDX_2991_MOUSE_BOOTLOADER:
                            case PCWidget.Communication.PID.HDX_2991_DONGLE_BOOTLOADER:
                                return YY2991MouseFwUpdaterFileName;
                        }
                        break;
                    case UPDATE_FW_TYPES.MOUSE_DONGLE:
                        switch (keyboardMouseModel)
                        {
                            case PCWidget.Communication.PID.HDX_2991_MOUSE:
                            case PCWidget.Communication.PID.HDX_2991_DONGLE:
                            case PCWidget.Communication.PID.HDX_2991_MOUSE_BOOTLOADER:
                            case PCWidget.Communication.PID.HDX_2991_DONGLE_BOOTLOADER:
                                return YY2991DongleFwUpdaterFileName;
                        }
                        break;
                    case UPDATE_FW_TYPES.KEYBOARD:
                        switch (keyboardMouseModel)
                        {
                            case PCWidget.Communication.PID.HDX_2992:
                            case PCWidget.Communication.PID.HDX_2992_BOOTLOADER:
                                return YY2992FwUpdaterFileName;
                        }
                        break;
                }
                return null;
            }
        }

        /// <summary>
        /// Chosen by currentType alone, so it is non-null for each of the six kinds, which
        /// dllMessageFunc relies on.
        /// </summary>
        private string FwUpdateLogFileName
        {
            get
            {
                switch (currentType)
                {
                    case UPDATE_FW_TYPES.HEADSET:
                        return HsFwUpdateLogFileName;
                    case UPDATE_FW_TYPES.MONITOR_MAIN:
                        return MnMainFwUpdateLogFileName;
                    case UPDATE_FW_TYPES.MONITOR_SUB:
                        return MnSubFwUpdateLogFileName;
                    case UPDATE_FW_TYPES.MOUSE_MOUSE:
                    case UPDATE_FW_TYPES.MOUSE_DONGLE:
                        return MouseFwUpdateLogFileName;
                    case UPDATE_FW_TYPES.KEYBOARD:
                        return KeyboardFwUpdateLogFileName;
                }
                return null;
            }
        }

        /// <summary>
        /// Version of the downloaded package, kept per device kind in RegistryData. All models of a
        /// kind share one slot, so TaskUpdateProcess trusts it only together with the model's
        /// package file existing; an empty value means nothing usable was downloaded.
        /// </summary>
        private string DownloadedFwUpdaterVersion
        {
            get
            {
                switch (currentType)
                {
                    case UPDATE_FW_TYPES.HEADSET:
                        return RegistryData.DownloadedFwUpdaterVersion;
                    case UPDATE_FW_TYPES.MONITOR_MAIN:
                        return RegistryData.DownloadedMnMainFwUpdaterVersion;
                    case UPDATE_FW_TYPES.MONITOR_SUB:
                        return RegistryData.DownloadedMnSubFwUpdaterVersion;
                    case UPDATE_FW_TYPES.MOUSE_MOUSE:
                        return RegistryData.DownloadedMouseMouseFwUpdaterVersion;
                    case UPDATE_FW_TYPES.MOUSE_DONGLE:
                        return RegistryData.DownloadedMouseDongleFwUpdaterVersion;
                    case UPDATE_FW_TYPES.KEYBOARD:
                        return RegistryData.DownloadedKeyboardFwUpdaterVersion;
                }
                return null;
            }
            // Writes only the slot for this instance's kind; RemoveUpdateFile writes an empty
            // string here after each completed flash or cancelled download.
            set
            {
                switch (currentType)
                {
                    case UPDATE_FW_TYPES.HEADSET:
                        RegistryData.DownloadedFwUpdaterVersion = value;
                        break;
                    case UPDATE_FW_TYPES.MONITOR_MAIN:
                        RegistryData.DownloadedMnMainFwUpdaterVersion = value;
                        break;
                    case UPDATE_FW_TYPES.MONITOR_SUB:
                        RegistryData.DownloadedMnSubFwUpdaterVersion = value;
                        break;
                    case UPDATE_FW_TYPES.MOUSE_MOUSE:
                        RegistryData.DownloadedMouseMouseFwUpdaterVersion = value;
                        break;
                    case UPDATE_FW_TYPES.MOUSE_DONGLE:
                        RegistryData.DownloadedMouseDongleFwUpdaterVersion = value;
                        break;
                    case UPDATE_FW_TYPES.KEYBOARD:
                        RegistryData.DownloadedKeyboardFwUpdaterVersion = value;
                        break;
                }
            }
        }

        /// <summary>
        /// Created signalled, so cancelEvent.WaitOne in TaskUpdateProcess returns at once unless
        /// code outside this class has reset it; while reset, the worker thread holds after the
        /// download until the event is set again.
        /// </summary>
        public ManualResetEvent cancelEvent = new ManualResetEvent(true);
        /// <summary>
        /// Count 1 of 1, so only one TaskUpdateProcess per instance runs at a time; a second
        /// RunUpdate on the same instance blocks its worker thread until the first releases.
        /// Different instances have separate semaphores and do not exclude each other.
        /// </summary>
        Semaphore semaphore = new Semaphore(1, 1);
        /// <summary>
        /// Last progress value sent to the UI; -1 means none yet, so the first SetProgress call
        /// always updates. It is reset to -1 after completion or failure.
        /// </summary>
        int rateBk = -1;
        /// <summary>
        /// Static, so log writes from every instance are serialised, which matters because mouse
        /// and dongle share one log file.
        /// </summary>
        private static readonly object logFileLock = new object();


        /// <summary>
        /// Gives each kind its starting model, category and ServiceID: the headset model byte 0x02
        /// through SetHeadsetServiceID, monitors SDM_U27M90, and mouse and keyboard PID.INVALID,
        /// which matches no case, so their ServiceID is not assigned here. Only the monitor kinds
        /// create their library object in the constructor.
        /// </summary>
        private FwUpdaterDownloader(UPDATE_FW_TYPES type)
        {
            currentType = type;
            switch (type)
            {
                case UPDATE_FW_TYPES.HEADSET:
                    SetHeadsetServiceID(0x02);
                    CategoryID = hsCategoryId;
                    break;
                case UPDATE_FW_TYPES.MONITOR_MAIN:
                case UPDATE_FW_TYPES.MONITOR_SUB:
                    SetMonitorServiceID(CAPABILITY_STRING_MODEL.SDM_U27M90);
                    CategoryID = mnCategoryId;
                    mnDllObj = new FwUpdate_Monitor.DllMain();
                    if (IS_MESSAGE_TO_LOGFILE)
                    {
                        FwUpdate_Monitor.CallBackMessageLog.cbMsgAddr = dllMessageFunc;
                    }
                    break;
                case UPDATE_FW_TYPES.MOUSE_MOUSE:
                case UPDATE_FW_TYPES.MOUSE_DONGLE:
                    CategoryID = hsCategoryId;
                    SetMouseServiceID(PCWidget.Communication.PID.INVALID);
                    break;
                case UPDATE_FW_TYPES.KEYBOARD:
                    CategoryID = hsCategoryId;
                    SetKeyboardServiceID(PCWidget.Communication.PID.INVALID);
                    break;
            }
            // Routes the base class's download progress to the same progress bar the flashing
            // later uses.
            ProgressChanged += HClientDownloader_ProgressChanged;
        }

        public bool LogEnable
        {
            get => isLogEnable;
            set => isLogEnable = value;
        }

        /// <summary>
        /// Ignores reports without a percentage or outside 0 to 100; the cast truncates, so 99.7
        /// shows as 99.
        /// </summary>
        private void HClientDownloader_ProgressChanged(long? totalFileSize, long totalBytesDownloaded, double? progressPercentage)
        {
            if (progressPercentage.HasValue && 0 <= progressPercentage && progressPercentage <= 100)
                SetUIProgress((int)progressPercentage);
        }

        /// <summary>
        /// Checks the current model's information file against up to three installed version
        /// strings. GetLatestUpdateInformation calls the same helper with null versions and true as
        /// the final flag, while this call passes false.
        /// </summary>
        public async Task<VERSION_COMPARE_RESULT> GetUpdaterAvailable(string currentVersion1, string currentVersion2 = null, string currentVersion3 = null)
        {
            return await _getUpdaterAvailable(UpdateInformationFileUrl, FwUpdateInformationFileName, currentVersion1, currentVersion2, currentVersion3,
                FwUpdateDisclaimerFileName, false);
        }

        /// <summary>
        /// Skips the network call when a version is recorded and the package file exists; otherwise
        /// it fetches the latest information for the current model.
        /// </summary>
        public async Task GetUpdateInformation_for_Boot_or_OTA_device()
        {
            if (string.IsNullOrEmpty(DownloadedFwUpdaterVersion) ||
                !File.Exists(FwUpdaterFileName))
            {
                await GetLatestUpdateInformation();
            }
        }

        public string GetUpdateDisclaimerString()
        {
            return GetDisclaimerStringsFromFile(FwUpdateDisclaimerFileName);
        }

        public string ComPortName { get => comPort; set => comPort = value; }

        /// <summary>
        /// Passed to the HID and earbud libraries and formatted as four hex digits each in
        /// DisplayUpdateView, e.g. VID 0x1234 and PID 0x00AB give VID_1234&amp;PID_00AB.
        /// </summary>
        public UInt16 VID { get; set; }

        public UInt16 PID { get; set; }

        /// <summary>
        /// Passed only to the earbud library.
        /// </summary>
        public string InstanceID { get; set; }

        /// <summary>
        /// Deletes the package and clears the recorded version together, so the pair that
        /// TaskUpdateProcess checks stays consistent and the next run downloads again.
        /// </summary>
        private void RemoveUpdateFile()
        {
            if (File.Exists(FwUpdaterFileName))
            {
                File.Delete(FwUpdaterFileName);
            }
            DownloadedFwUpdaterVersion = string.Empty;
        }

        /// <summary>
        /// Write-only setters that wire this updater to the UI objects it drives; nothing in the
        /// class exposes them back.
        /// </summary>
        public IFwUpdateViewModelBase HeadsetViewModel
        {
            set => headsetViewModel = value;
        }

        public IFwUpdateViewModelBase MonitorViewModel
        {
            set => monitorViewModel = value;
        }

        public IFwUpdateViewModelBase MouseViewModel
        {
            set => mouseViewModel = value;
        }

        public IFwUpdateViewModelBase KeyboardViewModel
        {
            set => keyboardViewModel = value;
        }

        public FirmwareUpdateViewModel UpdateViewModel
        {
            set => updateViewModel = value;
        }

        public FirmwareUpdateView UpdateView
        {
            set => updateView = value;
        }

        public FirmwareUpdateNotCompletedViewModel UpdateNotCompletedViewModel
        {
            set => updateNotCompletedViewModel = value;
        }

        public FirmwareUpdateNotCompletedView UpdateNotCompletedView
        {
            set => updateNotCompletedView = value;
        }

        public MainViewModel MainViewModel
        {
            set => mainViewModel = value;
        }

        /// <summary>
        /// Locks the menu, hides the device tabs and chooses the update view's mode for the current
        /// kind and model, then shows the update page. Called from the worker thread in
        /// TaskUpdateProcess; only the final page change is marshalled through the current page's
        /// Dispatcher.
        /// </summary>
        private void DisplayUpdateView()
        {
            if (mainViewModel != null && updateView != null)
            {
                mainViewModel.IsFwUpdating = true;
                mainViewModel.MenuIsEnabled = false;
                // Skipping the not-completed page keeps previousView pointing at the page from
                // before the first failed attempt, so a retry from the failure screen still
                // returns to the original page.
                if (mainViewModel.CurrentPage != updateNotCompletedView)
                {
                    previousView = mainViewModel.CurrentPage;
                }
                switch (currentType)
                {
                    case UPDATE_FW_TYPES.HEADSET:
                        mainViewModel.SetHeadsetServiceID();
                        if (mainViewModel.HeadsetDevice != null)
                        {
                            mainViewModel.HeadsetDevice.IsMenuTabVisible = false;
                            mainViewModel.HeadsetDevice.IsDeviceStatusVisible = false;
                        }
                        // The formatted VID/PID string, e.g. VID_1234&PID_00AB, decides between
                        // the TWS and the plain headset layout of the update view.
                        if (AudioDeviceEnumerator.IsBuds($"VID_{VID:X4}&PID_{PID:X4}"))
                        {
                            updateViewModel.CurrentMode = FirmwareUpdateViewModel.UPDATE_VIEW_MODE.TWS;
                        }
                        else {
                            updateViewModel.CurrentMode = FirmwareUpdateViewModel.UPDATE_VIEW_MODE.HEADSET;
                        }
                        break;
                    case UPDATE_FW_TYPES.MONITOR_MAIN:
                    case UPDATE_FW_TYPES.MONITOR_SUB:
                        // true selects the main-monitor service in the main view model, false the
                        // sub service.
                        mainViewModel.SetMonitorServiceID(currentType == UPDATE_FW_TYPES.MONITOR_MAIN);
                        mainViewModel.SelectedMonitorDevice.IsMenuTabVisible = false;
                        mainViewModel.SelectedMonitorDevice.IsDeviceStatusVisible = false;
                        if (currentType == UPDATE_FW_TYPES.MONITOR_MAIN)
                        {
                            // Only SDM_U27M90 and SDM_F27M30 set a mode here; for other models
                            // CurrentMode keeps the value it already held.
                            switch (monitorModel)
                            {
                                case CAPABILITY_STRING_MODEL.SDM_U27M90:
                                    updateViewModel.CurrentMode = FirmwareUpdateViewModel.UPDATE_VIEW_MODE.MONITOR_UHD_MAIN;
                                    break;
                                case CAPABILITY_STRING_MODEL.SDM_F27M30:
                                    updateViewModel.CurrentMode = FirmwareUpdateViewModel.UPDATE_VIEW_MODE.MONITOR_FHD_MAIN;
                                    break;
                            }
                        }
                        else
                        {
                            switch (monitorModel)
                            {
                                case CAPABILITY_STRING_MODEL.SDM_U27M90:
                                    updateViewModel.CurrentMode = FirmwareUpdateViewModel.UPDATE_VIEW_MODE.MONITOR_UHD_SUB;
                                    break;
                                case CAPABILITY_STRING_MODEL.SDM_F27M30:
                                    updateViewModel.CurrentMode = FirmwareUpdateViewModel.UPDATE_VIEW_MODE.MONITOR_FHD_SUB;
                                    break;
                            }
                        }
                        break;
                    case UPDATE_FW_TYPES.MOUSE_MOUSE:
                        mainViewModel.SetMouseServiceID(false);
                        updateViewModel.CurrentMode = FirmwareUpdateViewModel.UPDATE_VIEW_MODE.MOUSE_MOUSE;
                        break;
                    case UPDATE_FW_TYPES.MOUSE_DONGLE:
                        mainViewModel.SetMouseServiceID(true);
                        updateViewModel.CurrentMode = FirmwareUpdateViewModel.UPDATE_VIEW_MODE.MOUSE_DONGLE;
                        break;
                    case UPDATE_FW_TYPES.KEYBOARD:
                        mainViewModel.SetKeyboardServiceID();
                        updateViewModel.CurrentMode = FirmwareUpdateViewModel.UPDATE_VIEW_MODE.KEYBOARD;
                        break;
                }
                // The anonymous method returns the assigned page only so it fits a value-returning
                // Invoke overload; the assignment itself runs on the page's UI thread.
                mainViewModel.CurrentPage.Dispatcher.Invoke(delegate 
                {
                    return mainViewModel.CurrentPage = updateView;
                });
            }
        }

        /// <summary>
        /// Acts only while the update view is the current page, so a failure reported after the
        /// page has already changed does nothing. It unlocks the menu and sets the not-completed
        /// mode, but never assigns CurrentPage itself.
        /// </summary>
        private void DisplayUpdateFailedView()
        {
            if (mainViewModel != null && mainViewModel.CurrentPage == updateView)
            {
                mainViewModel.IsFwUpdating = false;
                mainViewModel.MenuIsEnabled = true;
                switch (currentType)
                {
                    case UPDATE_FW_TYPES.HEADSET:
                        if (mainViewModel.HeadsetDevice != null)
                        {
                            // On failure the device tabs stay hidden, unlike DisplayPreviousView
                            // after a cancel, which shows monitor tabs again.
                            mainViewModel.HeadsetDevice.IsMenuTabVisible = false;
                            mainViewModel.HeadsetDevice.IsDeviceStatusVisible = false;
                        }
                        updateNotCompletedViewModel.CurrentMode = FirmwareUpdateNotCompletedViewModel.UPDATE_VIEW_MODE.HEADSET;
                        break;
                    case UPDATE_FW_TYPES.MONITOR_MAIN:
                    case UPDATE_FW_TYPES.MONITOR_SUB:
                        mainViewModel.SelectedMonitorDevice.IsMenuTabVisible = false;
                        mainViewModel.SelectedMonitorDevice.IsDeviceStatusVisible = false;
                        if (currentType == UPDATE_FW_TYPES.MONITOR_MAIN)
                        {
                            updateNotCompletedViewModel.CurrentMode = FirmwareUpdateNotCompletedViewModel.UPDATE_VIEW_MODE.MONITOR_MAIN;
                        }
                        else
                        {
                            updateNotCompletedViewModel.CurrentMode = FirmwareUpdateNotCompletedViewModel.UPDATE_VIEW_MODE.MONITOR_SUB;
                        }
                        break;
                    case UPDATE_FW_TYPES.MOUSE_MOUSE:
                        updateNotCompletedViewModel.CurrentMode = FirmwareUpdateNotCompletedViewModel.UPDATE_VIEW_MODE.MOUSE_MOUSE;
                        break;
                    case UPDATE_FW_TYPES.MOUSE_DONGLE:
                        updateNotCompletedViewModel.CurrentMode = FirmwareUpdateNotCompletedViewModel.UPDATE_VIEW_MODE.MOUSE_DONGLE;
                        break;
                    case UPDATE_FW_TYPES.KEYBOARD:
                        updateNotCompletedViewModel.CurrentMode = FirmwareUpdateNotCompletedViewModel.UPDATE_VIEW_MODE.KEYBOARD;
                        break;
                }
            }
        }

        /// <summary>
        /// For headset, mouse and keyboard the device tab is removed, since the device goes away
        /// after flashing and is found again. Monitors only have their tabs shown again; after a
        /// main update they stay hidden and the page shown before the update comes back.
        /// </summary>
        private void DisplayPreviousView(bool isMonitorMainCompleteEvent)
        {
            if (mainViewModel != null)
            {
                switch (currentType)
                {
                    case UPDATE_FW_TYPES.HEADSET:
                        if (mainViewModel.HeadsetDevice != null)
                        {
                            mainViewModel.RemoveDeviceTab(mainViewModel.HeadsetDevice);
                        }
                        break;
                    case UPDATE_FW_TYPES.MONITOR_MAIN:
                    case UPDATE_FW_TYPES.MONITOR_SUB:
                        if (!isMonitorMainCompleteEvent && mainViewModel.SelectedMonitorDevice != null)
                        {
                            mainViewModel.SelectedMonitorDevice.IsMenuTabVisible = true;
                            mainViewModel.SelectedMonitorDevice.IsDeviceStatusVisible = true;
                        }
                        break;
                    case UPDATE_FW_TYPES.MOUSE_MOUSE:
                    case UPDATE_FW_TYPES.MOUSE_DONGLE:
                        if (mainViewModel.MouseDevice != null)
                        {
                            mainViewModel.RemoveDeviceTab(mainViewModel.MouseDevice);
                        }
                        break;
                    case UPDATE_FW_TYPES.KEYBOARD:
                        if (mainViewModel.KeyboardDevice != null)
                        {
                            mainViewModel.RemoveDeviceTab(mainViewModel.KeyboardDevice);
                        }
                        break;
                }
                mainViewModel.IsFwUpdating = false;
                mainViewModel.MenuIsEnabled = true;
                if (isMonitorMainCompleteEvent && previousView != null)
                {
                    // Queued after the page choice that IsFwUpdating starts, which would show the
                    // not-completed page for the monitor's hidden menus.
                    var view = previousView;
                    // The page is captured in a local first because previousView is cleared on the
                    // next line, before this queued action runs.
                    Application.Current?.Dispatcher?.InvokeAsync(() => mainViewModel.CurrentPage = view);
                }
                // Cleared on every path, so the next update records its own starting page.
                previousView = null;
            }
        }

        /// <summary>
        /// Runs on the UI thread through SetUIProgress; the resource format is filled with the
        /// value and 100, e.g. 42 gives the text for 42 of 100. Exceptions are logged rather than
        /// thrown back into the Dispatcher.
        /// </summary>
        private void uiProgress(int progress)
        {
            if (updateViewModel != null)
            {
                try
                {
                    updateViewModel.UpdatingProgressValue = progress;
                    updateViewModel.CurrentProgress = string.Format(Properties.StringResources.STR_FW_UPDATE_PROGRESS, progress, 100);
                }
                catch (Exception e)
                {
                    Logger.Current.Exception(e);
                }
            }
        }

        /// <summary>
        /// The explicit delegate type lets Dispatcher.Invoke(Delegate, object) carry the int
        /// argument.
        /// </summary>
        private delegate void uiProgressDelegate(int progress);
        private void SetUIProgress(int progress)
        {
            // Blocks the caller until the UI thread applies the value; with no current Application
            // or dispatcher the null-conditional chain skips the update silently.
            Application.Current?.Dispatcher?.Invoke(new uiProgressDelegate(uiProgress), progress);
        }

        /// <summary>
        /// Shows the completion dialog of the view model for this kind; mouse and dongle share
        /// mouseViewModel.
        /// </summary>
        private void ShowCompleteDialog()
        {
            switch (currentType)
            {
                case UPDATE_FW_TYPES.HEADSET:
                    if (headsetViewModel != null)
                    {
                        headsetViewModel.ShowUpdateCompleteDialog();
                    }
                    break;
                case UPDATE_FW_TYPES.MONITOR_MAIN:
                case UPDATE_FW_TYPES.MONITOR_SUB:
                    if (monitorViewModel != null)
                    {
                        monitorViewModel.ShowUpdateCompleteDialog();
                    }
                    break;
                case UPDATE_FW_TYPES.MOUSE_MOUSE:
                case UPDATE_FW_TYPES.MOUSE_DONGLE:
                    if (mouseViewModel != null)
                    {
                        mouseViewModel.ShowUpdateCompleteDialog();
                    }
                    break;
                case UPDATE_FW_TYPES.KEYBOARD:
                    if (keyboardViewModel != null)
                    {
                        keyboardViewModel.ShowUpdateCompleteDialog();
                    }
                    break;
            }
        }

        /// <summary>
        /// Queries WMI Win32_Process for the parent of the given process, returning null when no
        /// row comes back, e.g. when the process has already exited. ParentProcessId is a uint32
        /// property in WMI, which the unboxing cast to uint expects.
        /// </summary>
        private static uint? GetParentProcessId(int myProcId)
        {
            string query = string.Format("SELECT ParentProcessId FROM Win32_Process WHERE ProcessId = {0}", myProcId);
            using (ManagementObjectSearcher search = new ManagementObjectSearcher(DEV_SEARCH_SCOPE, query))
            {
                using (ManagementObjectCollection.ManagementObjectEnumerator results = search.Get().GetEnumerator())
                {
                    if (!results.MoveNext()) return null;
                    return (uint)results.Current["ParentProcessId"];
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread through UpdateCompleteActions. When a screen saver is running it
        /// holds the bar at 99, waits for each .scr process whose parent is winlogon to exit, then
        /// queues 100; afterwards it shows the completion dialog and restores the view.
        /// </summary>
        private void UpdateCompleteTask()
        {
            //Screensavar wating for 100% prorgess bar
            UInt64 buf = 1;
            // buf starts at 1 but the call overwrites it, so the wait branch runs only when the
            // call succeeds and reports 1.
            bool isGetSettingComplete = Win32API.SystemParametersInfoA(Win32API.SPI_GETSCREENSAVERRUNNING, 0, ref buf, 0);
            if ((buf == 1) && isGetSettingComplete)
            {
                foreach (Process process in Process.GetProcesses())
                {
                    // ProcessName drops only an .exe extension, so a screen saver process keeps
                    // .scr in its name and GetExtension finds it.
                    string ext = System.IO.Path.GetExtension(process.ProcessName);
                    if (ext != null && ext.Equals(".scr"))
                    {
                        uint? parentpid = GetParentProcessId(process.Id);
                        if (parentpid != null && Process.GetProcessById((int)parentpid).ProcessName.Equals("winlogon"))
                        {
                            SetUIProgress(99);
                            // WaitForExit has no timeout and this method runs inside
                            // Dispatcher.Invoke, so the UI thread stays here until that screen
                            // saver process ends.
                            process.WaitForExit();
                        }
                    }
                }
                // Queued at ApplicationIdle, so the 100 is drawn after the dispatcher's
                // higher-priority pending work, including what this method queues next.
                Application.Current?.Dispatcher?.InvokeAsync(() =>
                {
                    SetUIProgress(100);
                }, DispatcherPriority.ApplicationIdle);
            }
            ShowCompleteDialog();
            // A finished main-monitor update passes true, which keeps the monitor tabs hidden and
            // returns to the page shown before the update.
            if (currentType == UPDATE_FW_TYPES.MONITOR_MAIN)
            {
                DisplayPreviousView(true);
            }
            else
            {
                DisplayPreviousView(false);
            }
        }

        /// <summary>
        /// Blocking Invoke: a library thread calling this waits until the completion work,
        /// including any screen-saver wait, is done; when already on the UI thread the work runs
        /// inline.
        /// </summary>
        private void UpdateCompleteActions()
        {
            Application.Current?.Dispatcher?.Invoke(() =>
            {
                UpdateCompleteTask();
            });
        }

        #region <Exist 1stBL mode device>
        /// <summary>
        /// Returns true on the first device from the class query whose upper-cased PNPDeviceID
        /// contains DEVID_1STBOOT_MODE; entries without a string ID are skipped, and an empty
        /// result gives false.
        /// </summary>
        static bool Exist1stBLModeDevice()
        {
            bool ret = false;
            var query_results = new ManagementObjectSearcher(DEV_SEARCH_SCOPE, DEV_1STBM_SEARCH_QUERY).Get();
            foreach (ManagementBaseObject item in query_results)
            {
                string pnpDeviceId = item.Properties["PNPDeviceID"].Value as string;
                if (pnpDeviceId != null)
                {
                    if (pnpDeviceId.ToUpper(CultureInfo.InvariantCulture).Contains(DEVID_1STBOOT_MODE))
                    {
                        ret = true;
                        break;
                    }
                }
            }
            return ret;
        }
        #endregion

        /// <summary>
        /// Returns whether the flash was started. A missing package shows the network error; a
        /// false from the model's update method shows the connection error here, so callers need
        /// not show another. An unparsable recorded version is logged and leaves ver null, which
        /// ConvertVersionString turns into an empty string.
        /// </summary>
        private bool StartHeadsetUpdate(string updaterFileName)
        {
            bool ret = false;
            if (!File.Exists(updaterFileName))
            {
                mainViewModel.ShowMessageDialog(new StandardMessageDialogMessageArgs(Properties.StringResources.STR_UPDATE_ERROR_NETWORK, "STR_UPDATE_ERROR_NETWORK"), MessageBoxButton.OK, MessageBoxImage.Error);
                return ret;
            }
            string version = DownloadedFwUpdaterVersion;
            Version ver = null;
            try
            {
                ver = new Version(version);
            }
            catch (Exception e)
            {
                Logger.Current.Exception(e);
            }
            // A headsetModel that is null or matches none of these cases leaves ret false, which
            // leads to the connection error below.
            switch (headsetModel)
            {
                case MODEL_ID.HDX_2959:
                case MODEL_ID.HDX_2960:
                    ret = UpdateCOMHeadset(ver);
                    break;
                case MODEL_ID.GH_M2:
                    ret = UpdateHIDHeadset(ver);
                    break;
                case MODEL_ID.GTW:
                    ret = UpdateEarBuds(ver);
                    break;
                case MODEL_ID.GH_H2:
                    ret = UpdateHIDHeadsetForH2(ver);
                    break;
            }
            if (!ret)
            {
                mainViewModel.ShowMessageDialog(new StandardMessageDialogMessageArgs(Properties.StringResources.STR_UPDATE_ERROR_CONNECTION, "STR_UPDATE_ERROR_CONNECTION"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return ret;
        }

        /// <summary>
        /// Success means FwUpdate returned 0; progress and the final result of the flash come
        /// through hsDllCallBackFunc.
        /// </summary>
        private bool UpdateCOMHeadset(Version version)
        {
            bool ret = false;
            FwUpdate_HeadSet.DllMain.DllMainArgs arg;
            arg.UpDateFileName = FwUpdaterFileName;
            // Headset format, e.g. Version 1.2.3 becomes 01.02.03.
            arg.Version = ConvertVersionString(version, true);
            if (comPort != null)
            {
                arg.ComPortName = comPort;
            }
            else
            {
                // Without a known port the library is started only when a device in the boot mode
                // identified by DEVID_1STBOOT_MODE is present; otherwise the connection error is
                // shown and nothing starts.
                if (!Exist1stBLModeDevice())
                {
                    mainViewModel.ShowMessageDialog(new StandardMessageDialogMessageArgs(Properties.StringResources.STR_UPDATE_ERROR_CONNECTION, "STR_UPDATE_ERROR_CONNECTION"), MessageBoxButton.OK, MessageBoxImage.Error);
                    return ret;
                }
                arg.ComPortName = null;
            }
            arg.CallBackFunc = hsDllCallBackFunc;
            hsDllObj = new FwUpdate_HeadSet.DllMain();
            if (IS_MESSAGE_TO_LOGFILE)
            {
                // A static hook on the library, so it is pointed at this instance's log before
                // each COM headset update.
                FwUpdate_HeadSet.CallBackMessageLog.cbMsgAddr = dllMessageFunc;
            }
            if (hsDllObj.FwUpdate(arg) == 0)
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Clears the error latch, then starts the HID library with the package, decryption on, the
        /// device VID and PID and HIDUpdateCallback; 0 from FwUpdate means the update began,
        /// anything else gives StartHeadsetUpdate's connection error.
        /// </summary>
        private bool UpdateHIDHeadset(Version version)
        {
            isErrorOccured = false;
            HidFwUpdate_HeadSet.DllMainArgs arg = new()
            {
                FileName = FwUpdaterFileName,
                IsDecryptionEnable = true,
                Version = ConvertVersionString(version, true),
                VID = VID,
                PID = PID,
                Progress = HIDUpdateCallback,
                DoRxUpdate = true
            };
            if (IS_MESSAGE_TO_LOGFILE)
            {
                if (isLogEnable)
                {
                    HidFwUpdate_HeadSet.CallBackMessageLog.IsAirohaLogEnable = true;
                }
                HidFwUpdate_HeadSet.CallBackMessageLog.IsAirohaApiLogEnable = true;
                HidFwUpdate_HeadSet.CallBackMessageLog.IsAirohaResultLogEnable = true;
                HidFwUpdate_HeadSet.CallBackMessageLog.OutputLogFunc = dllMessageFunc;
            }
            HidFwUpdate_HeadSet.DllMain dllmain = new();
            return dllmain.FwUpdate(arg) == 0;
        }

        /// <summary>
        /// Returns true whatever FwUpdate does, so StartHeadsetUpdate never shows its connection
        /// error for this model. InstanceID is passed only to this library, and its log hook
        /// belongs to the shared library rather than a headset-specific one.
        /// </summary>
        private bool UpdateEarBuds(Version version)
        {
            isErrorOccured = false;
            EarbudsFwUpdate.DllMainArgs arg = new()
            {
                FileName = FwUpdaterFileName,
                IsDecryptionEnable = true,
                Version = ConvertVersionString(version, true),
                VID = VID,
                PID = PID,
                Callback = EarBudsUpdateCallback,
                InstanceID = InstanceID,
            };
            if (IS_MESSAGE_TO_LOGFILE)
            {
                FwUpdateSharedLib.CallBackMessageLog.OutputLogFunc = dllMessageFunc;
            }
            EarbudsFwUpdate.DllMain dllmain = new(arg);
            // A start that fails at once (an unreadable package) is also reported through
            // EarBudsUpdateCallback, which then handles the failure alone.
            dllmain.FwUpdate();
            return true;
        }

        /// <summary>
        /// Same flow as UpdateHIDHeadset with a separate library and its own callback, so H2
        /// results never reach HIDUpdateCallback.
        /// </summary>
        private bool UpdateHIDHeadsetForH2(Version version)
        {
            isErrorOccured = false;
            HidFwUpdate_HeadSet_HDX2987.DllMainArgs arg = new()
            {
                FileName = FwUpdaterFileName,
                IsDecryptionEnable = true,
                Version = ConvertVersionString(version, true),
                VID = VID,
                PID = PID,
                Progress = HIDUpdateCallbackForH2,
                DoRxUpdate = true
            };
            if (IS_MESSAGE_TO_LOGFILE)
            {
                if (isLogEnable)
                {
                    HidFwUpdate_HeadSet_HDX2987.CallBackMessageLog.IsAirohaLogEnable = true;
                }
                HidFwUpdate_HeadSet_HDX2987.CallBackMessageLog.IsAirohaApiLogEnable = true;
                HidFwUpdate_HeadSet_HDX2987.CallBackMessageLog.IsAirohaResultLogEnable = true;
                HidFwUpdate_HeadSet_HDX2987.CallBackMessageLog.OutputLogFunc = dllMessageFunc;
            }
            HidFwUpdate_HeadSet_HDX2987.DllMain dllmain = new();
            return dllmain.FwUpdate(arg) == 0;
        }

        /// <summary>
        /// Progress reports return early. Completion and every other status end the run and then
        /// restart communication, closing all USB devices first. Any status other than Progressing
        /// or Completion counts as a failure, and UserCancellation among them is handled as a
        /// cancel.
        /// </summary>
        private void hsDllCallBackFunc(FwUpdate_HeadSet.DllMain.cbParam param)
        {
            if (param.status == FwUpdate_HeadSet.DllMain.cbStatus.Progressing)
            {
                SetProgress(param.progress);
                return;
            }
            else if (param.status == FwUpdate_HeadSet.DllMain.cbStatus.Completion)
            {
                ProcessAfterUpdateComplete();
            }
            else
            {
                // rateBk still holds the last progress shown, so the log records how far the flash
                // got; ProcessAfterUpdateFailed resets it to -1 right after.
                Logger.Current.Error($"Update error {param.errCode} progress {rateBk}", ErrorCode.HeadsetUpdateError);
                ProcessAfterUpdateFailed(param.status == FwUpdate_HeadSet.DllMain.cbStatus.UserCancellation, param.errCode);
            }
            RestartComAccess(true);
        }

        /// <summary>
        /// Marshals onto the UI thread with InvokeAsync, so the library thread is not blocked.
        /// Every message updates progress and is logged; CompleteConfirm finishes the run, while
        /// UpdateError or UserCancelConfirm fails it only once per run.
        /// </summary>
        private void HIDUpdateCallback(HidFwUpdate_HeadSet.ProgressArgs args)
        {
            _ = Application.Current?.Dispatcher?.InvokeAsync(() =>
            {
                SetProgress(args.Progress);
                dllMessageFunc($"{args.Msg} {args.ErrorCode} {args.Progress}");
                if (args.Msg == HidFwUpdate_HeadSet.CallbackParam.CompleteConfirm)
                {
                    ProcessAfterUpdateComplete();
                    RestartComAccess(true);
                }
                else if ((args.Msg == HidFwUpdate_HeadSet.CallbackParam.UpdateError
                    || args.Msg == HidFwUpdate_HeadSet.CallbackParam.UserCancelConfirm) & !isErrorOccured)
                {
                    // Set before the failure handling, so a second error report queued behind this
                    // one finds the latch set and is ignored.
                    isErrorOccured = true;
                    Logger.Current.Error($"Update error {args.ErrorCode} progress {args.Progress}", ErrorCode.HeadsetUpdateError);
                    ProcessAfterUpdateFailed(args.Msg == HidFwUpdate_HeadSet.CallbackParam.UserCancelConfirm, args.ErrorCode);
                    RestartComAccess(true);
                }
            });
        }

        /// <summary>
        /// Same handling as HIDUpdateCallback for the earbud library's messages, sharing the
        /// isErrorOccured latch; an immediate start failure also arrives here.
        /// </summary>
        private void EarBudsUpdateCallback(EarbudsFwUpdate.ProgressArgs args)
        {
            _ = Application.Current?.Dispatcher?.InvokeAsync(() =>
            {
                SetProgress(args.Progress);
                dllMessageFunc($"{args.Msg} {args.ErrorCode} {args.Progress}");
                if (args.Msg == EarbudsFwUpdate.CallbackParam.CompleteConfirm)
                {
                    ProcessAfterUpdateComplete();
                    RestartComAccess(true);
                }
                else if ((args.Msg == EarbudsFwUpdate.CallbackParam.UpdateError
                    || args.Msg == EarbudsFwUpdate.CallbackParam.UserCancelConfirm) & !isErrorOccured)
                {
                    isErrorOccured = true;
                    Logger.Current.Error($"Update error {args.ErrorCode} progress {args.Progress}", ErrorCode.HeadsetUpdateError);
                    ProcessAfterUpdateFailed(args.Msg == EarbudsFwUpdate.CallbackParam.UserCancelConfirm, args.ErrorCode);
                    RestartComAccess(true);
                }
            });
        }

        /// <summary>
        /// Same handling as HIDUpdateCallback for the H2 library's messages.
        /// </summary>
        private void HIDUpdateCallbackForH2(HidFwUpdate_HeadSet_HDX2987.ProgressArgs args)
        {
            _ = Application.Current?.Dispatcher?.InvokeAsync(() =>
            {
                SetProgress(args.Progress);
                dllMessageFunc($"{args.Msg} {args.ErrorCode} {args.Progress}");
                if (args.Msg == HidFwUpdate_HeadSet_HDX2987.CallbackParam.CompleteConfirm)
                {
                    ProcessAfterUpdateComplete();
                    RestartComAccess(true);
                }
                else if ((args.Msg == HidFwUpdate_HeadSet_HDX2987.CallbackParam.UpdateError
                    || args.Msg == HidFwUpdate_HeadSet_HDX2987.CallbackParam.UserCancelConfirm) & !isErrorOccured)
                {
                    isErrorOccured = true;
                    Logger.Current.Error($"Update error {args.ErrorCode} progress {args.Progress}", ErrorCode.HeadsetUpdateError);
                    ProcessAfterUpdateFailed(args.Msg == HidFwUpdate_HeadSet_HDX2987.CallbackParam.UserCancelConfirm, args.ErrorCode);
                    RestartComAccess(true);
                }
            });
        }

        /// <summary>
        /// Called first in TaskUpdateProcess, so regular device communication stops before the
        /// update page appears and the flash starts.
        /// </summary>
        private void StopComAccess()
        {
            if (mainViewModel != null)
            {
                mainViewModel.SetComCommunicateOff();
            }
        }

        /// <summary>
        /// With isCloseAll every open USB device is closed before communication resumes; the
        /// monitor paths pass false and keep those connections open.
        /// </summary>
        private void RestartComAccess(bool isCloseAll = true)
        {
            if (mainViewModel != null)
            {
                if (isCloseAll)
                {
                    mainViewModel.CloseAllUsbDevices();
                }
                mainViewModel.SetComCommunicateOn();
            }
        }

        /// <summary>
        /// Copies every file, overwriting existing ones, then recurses into subdirectories when
        /// asked. A missing source returns without creating the destination. Subdirectories are
        /// listed before the destination is created, so a destination inside the source is not
        /// copied into itself.
        /// </summary>
        private static void CopyDirectory(string sourceDir, string destinationDir, bool recursive)
        {
            var dir = new DirectoryInfo(sourceDir);
            if (!dir.Exists)
                return;

            DirectoryInfo[] dirs = dir.GetDirectories();
            Directory.CreateDirectory(destinationDir);

            foreach (FileInfo file in dir.GetFiles())
            {
                string targetFilePath = Path.Combine(destinationDir, file.Name);
                file.CopyTo(targetFilePath, true);
            }
            if (recursive)
            {
                foreach (DirectoryInfo subDir in dirs)
                {
                    string newDestinationDir = Path.Combine(destinationDir, subDir.Name);
                    CopyDirectory(subDir.FullName, newDestinationDir, true);
                }
            }
        }

        /// <summary>
        /// Deletes the copied tool folder recursively; failures such as a missing folder or a file
        /// still in use are logged rather than thrown.
        /// </summary>
        private void DeleteGLHubDirectory()
        {
            try
            {
                Directory.Delete(GLHubToolCopyDstPath, true);
            }
            catch (Exception e)
            {
                Logger.Current.Exception(e);
            }
        }

        /// <summary>
        /// Removing an earlier copy first means files no longer in the source do not linger in the
        /// destination.
        /// </summary>
        private void CopyMonitorUpdateTools()
        {
            if (Directory.Exists(GLHubToolCopyDstPath))
            {
                DeleteGLHubDirectory();
            }
            CopyDirectory(GLHubToolCopySrcPath, GLHubToolCopyDstPath, true);
        }

        private void DeleteMonitorUpdateTools()
        {
            DeleteGLHubDirectory();
        }

        /// <summary>
        /// Runs on the worker thread. After checking the package it asks the main view model to
        /// prepare the monitor and blocks on the event, requires the monitor's SOFTWARE_UPDATE
        /// parameter to read READY, builds the library arguments, copies the tools and starts the
        /// flash.
        /// </summary>
        private bool StartMonitorUpdate(string updaterFileName)
        {
            bool ret = false;
            if (!File.Exists(updaterFileName))
            {
                mainViewModel.ShowMessageDialog(new StandardMessageDialogMessageArgs(Properties.StringResources.STR_UPDATE_ERROR_NETWORK, "STR_UPDATE_ERROR_NETWORK"), MessageBoxButton.OK, MessageBoxImage.Error);
                return ret;
            }

            using (AutoResetEvent ar = new AutoResetEvent(false))
            {
                mainViewModel.PrepairMonitorUpdate(currentType == UPDATE_FW_TYPES.MONITOR_MAIN, ar);
                // WaitOne has no timeout, so this thread waits until the event passed to
                // PrepairMonitorUpdate is set.
                ar.WaitOne();
            }

            // This is Ready to update?
            if (mainViewModel.SelectedMonitorDevice.Params["SOFTWARE_UPDATE"].LowByte != Convert.ToByte(SOFTWARE_UPDATE_STATUS.READY))
            {
                // Only the low byte of SOFTWARE_UPDATE is compared with READY; any other state
                // stops here with the connection error, before any tools are copied.
                mainViewModel.ShowMessageDialog(new StandardMessageDialogMessageArgs(Properties.StringResources.STR_UPDATE_ERROR_CONNECTION, "STR_UPDATE_ERROR_CONNECTION"), MessageBoxButton.OK, MessageBoxImage.Error);
                return ret;
            }

            string version = DownloadedFwUpdaterVersion;
            Version ver = null;
            try
            {
                ver = new Version(version);
            }
            catch (Exception e)
            {
                Logger.Current.Exception(e);
            }
            var arg = new FwUpdate_Monitor.DllMain.DllMainArgs();
            arg.UpDateFileName = FwUpdaterFileName;
            // Monitor format: 28 zeros then Major and Minor as two lowercase hex digits each, e.g.
            // 1.10 gives the zeros followed by 010a; a null ver gives an empty string.
            arg.Version = ConvertVersionString(ver, false);
            arg.CallBackFunc = mnDllCallBackFunc;
            arg.ShowCmdWind = false;
            // Starting values; main then switches to SCALAR and sub to MT9052, and the model stays
            // _27Q10S for monitor models without a case below.
            arg.TargetNum = (int)UPDATE_MNFW_TARGET_NUM.AUTOSELECT;
            arg.Model = FwUpdate_Monitor.DllMain.MonitorModel._27Q10S;
            
            if (currentType == UPDATE_FW_TYPES.MONITOR_MAIN)
            {
                arg.TargetNum = (int)UPDATE_MNFW_TARGET_NUM.SCALAR;
                switch (monitorModel)
                {
                    case CAPABILITY_STRING_MODEL.SDM_U27M90:
                        arg.Model = FwUpdate_Monitor.DllMain.MonitorModel._27U25M;
                        break;
                    case CAPABILITY_STRING_MODEL.SDM_F27M30:
                        arg.Model = FwUpdate_Monitor.DllMain.MonitorModel._4K_HDR;
                        break;
                }
            }
            else if (currentType == UPDATE_FW_TYPES.MONITOR_SUB)
            {
                arg.TargetNum = (int)UPDATE_MNFW_TARGET_NUM.MT9052;
                switch (monitorModel)
                {
                    case CAPABILITY_STRING_MODEL.SDM_U27M90:
                        arg.Model = FwUpdate_Monitor.DllMain.MonitorModel._27U25M;
                        break;
                    case CAPABILITY_STRING_MODEL.SDM_F27M30:
                        arg.Model = FwUpdate_Monitor.DllMain.MonitorModel._4K_HDR;
                        break;
                }
            }

            // Copy tools
            CopyMonitorUpdateTools();

            // On a non-zero start code the error is shown and the copied tools are removed at
            // once.
            if (mnDllObj.FwUpdate(arg) == 0)
            {
                ret = true;
            }
            else
            {
                mainViewModel.ShowMessageDialog(new StandardMessageDialogMessageArgs(Properties.StringResources.STR_UPDATE_ERROR_CONNECTION, "STR_UPDATE_ERROR_CONNECTION"), MessageBoxButton.OK, MessageBoxImage.Error);
                DeleteMonitorUpdateTools();
            }
            return ret;
        }

        /// <summary>
        /// Mirrors hsDllCallBackFunc for the monitor library, but also deletes the copied tools
        /// when a run ends and restarts communication without closing all USB devices.
        /// </summary>
        private void mnDllCallBackFunc(FwUpdate_Monitor.DllMain.cbParam param)
        {
            if (param.status == FwUpdate_Monitor.DllMain.cbStatus.Progressing)
            {
                SetProgress(param.progress);
                return;
            }
            else if (param.status == FwUpdate_Monitor.DllMain.cbStatus.Completion)
            {
                ProcessAfterUpdateComplete();
            }
            else
            {
                ProcessAfterUpdateFailed(param.status == FwUpdate_Monitor.DllMain.cbStatus.UserCancellation, param.errCode);
            }
            DeleteMonitorUpdateTools();
            RestartComAccess(false);
        }

        /// <summary>
        /// Converts the raw byte to MODEL_ID only when the enum defines it, otherwise stores null.
        /// ServiceID changes only on the headset instance, and there an unknown model sets it to an
        /// empty string.
        /// </summary>
        public void SetHeadsetServiceID(byte hsModelValue)
        {
            MODEL_ID? model = null;
            // Enum.IsDefined with a byte argument requires MODEL_ID's underlying type to be byte;
            // with another underlying type it throws ArgumentException.
            if (Enum.IsDefined(typeof(MODEL_ID), hsModelValue))
                model = (MODEL_ID)Enum.ToObject(typeof(MODEL_ID), hsModelValue);
            headsetModel = model;
            switch (currentType)
            {
                case UPDATE_FW_TYPES.HEADSET:
                    switch (model)
                    {
                        case MODEL_ID.HDX_2959:
                        case MODEL_ID.HDX_2960:
                            ServiceID = ghhmServiceId;
                            break;
                        case MODEL_ID.GH_M2:
                            ServiceID = ghm2ServiceId;
                            break;
                        case MODEL_ID.GTW:
                            ServiceID = gtwServiceId;
                            break;
                        case MODEL_ID.GH_H2:
                            ServiceID = h2ServiceId;
                            break;
                        default:
                            ServiceID = string.Empty;
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Stores the model on any instance but sets ServiceID only for the two monitor kinds; a
        /// sub instance given a model without a sub entry keeps its previous ServiceID.
        /// </summary>
        public void SetMonitorServiceID(CAPABILITY_STRING_MODEL mnModel)
        {
            monitorModel = mnModel;
            switch (currentType)
            {
                case UPDATE_FW_TYPES.MONITOR_MAIN:
                    switch (mnModel)
                    {
                        case CAPABILITY_STRING_MODEL.SDM_U27M90:
                            ServiceID = mnUhdMainServiceId;
                            break;
                        case CAPABILITY_STRING_MODEL.SDM_F27M30:
                            ServiceID = mnFhdMainServiceId;
                            break;
                        case CAPABILITY_STRING_MODEL.SDM_27U9M2:
                            ServiceID = mnPxMk2ServiceId;
                            break;
                        case CAPABILITY_STRING_MODEL.SDM_27Q10S:
                            ServiceID = mnPzServiceId;
                            break;
                        case CAPABILITY_STRING_MODEL.SDM_27Q10L:
                            ServiceID = mnPzLServiceId;
                            break;
                        case CAPABILITY_STRING_MODEL.SDM_27Q102:
                            ServiceID = mnPzPlusServiceId;
                            break;
                    }
                    break;
                case UPDATE_FW_TYPES.MONITOR_SUB:
                    switch (mnModel)
                    {
                        case CAPABILITY_STRING_MODEL.SDM_U27M90:
                            ServiceID = mnUhdSubServiceId;
                            break;
                        case CAPABILITY_STRING_MODEL.SDM_F27M30:
                            ServiceID = mnFhdSubServiceId;
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Only the HDX_2991 PIDs set ServiceID. Any other PID leaves the previous ServiceID in
        /// place while the model is still changed.
        /// </summary>
        public void SetMouseServiceID(PID pid)
        {
            keyboardMouseModel = pid;
            switch (currentType)
            {
                case UPDATE_FW_TYPES.MOUSE_MOUSE:
                    switch (pid)
                    {
                        case PCWidget.Communication.PID.HDX_2991_MOUSE:
                        case PCWidget.Communication.PID.HDX_2991_DONGLE:
                        case PCWidget.Communication.PID.HDX_2991_MOUSE_BOOTLOADER:
                        case PCWidget.Communication.PID.HDX_2991_DONGLE_BOOTLOADER:
                            ServiceID = yy2991MouseServiceId;
                            break;
                    }
                    break;
                case UPDATE_FW_TYPES.MOUSE_DONGLE:
                    switch (pid)
                    {
                        case PCWidget.Communication.PID.HDX_2991_MOUSE:
                        case PCWidget.Communication.PID.HDX_2991_DONGLE:
                        case PCWidget.Communication.PID.HDX_2991_MOUSE_BOOTLOADER:
                        case PCWidget.Communication.PID.HDX_2991_DONGLE_BOOTLOADER:
                            ServiceID = yy2991DongleServiceId;
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Sets ServiceID for the two HDX_2992 PIDs regardless of currentType; any other PID
        /// changes the model but leaves ServiceID as it was.
        /// </summary>
        public void SetKeyboardServiceID(PID pid)
        {
            keyboardMouseModel = pid;
            switch (pid)
            {
                case PCWidget.Communication.PID.HDX_2992:
                case PCWidget.Communication.PID.HDX_2992_BOOTLOADER:
                    ServiceID = yy2992ServiceId;
                    break;
            }
        }

        /// <summary>
        /// The dongle instance flashes with device type Dongle and the mouse instance with Mouse;
        /// the error dialogs follow the same pattern as the other Start methods.
        /// </summary>
        private bool StartMouseUpdate(string updaterFileName)
        {
            bool ret = false;
            if (!File.Exists(updaterFileName))
            {
                mainViewModel.ShowMessageDialog(new StandardMessageDialogMessageArgs(Properties.StringResources.STR_UPDATE_ERROR_NETWORK, "STR_UPDATE_ERROR_NETWORK"), MessageBoxButton.OK, MessageBoxImage.Error);
                return ret;
            }
            ret = UpdateKeyboardMouse(updaterFileName, currentType == UPDATE_FW_TYPES.MOUSE_DONGLE ?
                KeyboardMouseFwUpdateDll.HDXDeviceTypes.Dongle : KeyboardMouseFwUpdateDll.HDXDeviceTypes.Mouse);
            if (!ret)
            {
                mainViewModel.ShowMessageDialog(new StandardMessageDialogMessageArgs(Properties.StringResources.STR_UPDATE_ERROR_CONNECTION, "STR_UPDATE_ERROR_CONNECTION"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return ret;
        }

        private bool StartKeyboardUpdate(string updaterFileName)
        {
            bool ret = false;
            if (!File.Exists(updaterFileName))
            {
                mainViewModel.ShowMessageDialog(new StandardMessageDialogMessageArgs(Properties.StringResources.STR_UPDATE_ERROR_NETWORK, "STR_UPDATE_ERROR_NETWORK"), MessageBoxButton.OK, MessageBoxImage.Error);
                return ret;
            }
            ret = UpdateKeyboardMouse(updaterFileName, KeyboardMouseFwUpdateDll.HDXDeviceTypes.Keyboard);
            if (!ret)
            {
                mainViewModel.ShowMessageDialog(new StandardMessageDialogMessageArgs(Properties.StringResources.STR_UPDATE_ERROR_CONNECTION, "STR_UPDATE_ERROR_CONNECTION"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return ret;
        }

        /// <summary>
        /// Shared by mouse, dongle and keyboard runs. It flashes the file passed in, which is
        /// FwUpdaterFileName when reached through StartUpdateInstall, and 0 from FwUpdate means the
        /// update began.
        /// </summary>
        private bool UpdateKeyboardMouse(string updaterFileName, KeyboardMouseFwUpdateDll.HDXDeviceTypes deviceType)
        {
            isErrorOccured = false;
            KeyboardMouseFwUpdateDll.DllMainArgs arg = new()
            {
                FileName = updaterFileName,
                Progress = KeyboardMouseUpdateCallback,
                TargetDevice = deviceType
            };
            if (IS_MESSAGE_TO_LOGFILE)
            {
                FwUpdateSharedLib.CallBackMessageLog.OutputLogFunc = dllMessageFunc;
            }
            KeyboardMouseFwUpdateDll.DllMain dllmain = new();
            return dllmain.FwUpdate(arg) == 0;
        }

        /// <summary>
        /// Unlike the headset callbacks, only UpdateError counts as a failure, always reported as
        /// not cancelled; mouse runs are logged under the keyboard error code as well.
        /// </summary>
        private void KeyboardMouseUpdateCallback(KeyboardMouseFwUpdateDll.ProgressArgs args)
        {
            _ = Application.Current?.Dispatcher?.InvokeAsync(() =>
            {
                SetProgress(args.Progress);
                dllMessageFunc($"{args.Msg} {args.ErrorCode} {args.Progress}");
                if (args.Msg == KeyboardMouseFwUpdateDll.CallbackParam.CompleteConfirm)
                {
                    ProcessAfterUpdateComplete();
                    RestartComAccess(true);
                }
                else if (args.Msg == KeyboardMouseFwUpdateDll.CallbackParam.UpdateError && !isErrorOccured)
                {
                    isErrorOccured = true;
                    Logger.Current.Error($"Update error {args.ErrorCode} progress {args.Progress}", ErrorCode.KeyboardUpdateError);
                    ProcessAfterUpdateFailed(false, args.ErrorCode);
                    RestartComAccess(true);
                }
            });
        }

        /// <summary>
        /// Skips a value equal to the last stored one, clamps to 0 to 100 and stores the clamped
        /// value. e.g. 130 shows 100 and stores 100, so a following 100 is skipped while another
        /// 130 is sent again.
        /// </summary>
        private void SetProgress(int prog)
        {
            int prg = prog;
            if (prg != rateBk)
            {
                prg = Math.Max(0, prg);
                prg = Math.Min(100, prg);
                SetUIProgress(prg);
                rateBk = prg;
            }
        }

        /// <summary>
        /// Deletes the package and clears the version so the next update downloads afresh, hides
        /// the update notification for headset, mouse or keyboard (monitors have no case here),
        /// then runs the completion UI through UpdateCompleteActions.
        /// </summary>
        private void ProcessAfterUpdateComplete()
        {
            rateBk = -1;
            RemoveUpdateFile();
            switch (currentType)
            {
                case UPDATE_FW_TYPES.HEADSET:
                    mainViewModel.HideHeadsetUpdateNotifycation();
                    break;
                case UPDATE_FW_TYPES.MOUSE_MOUSE:
                case UPDATE_FW_TYPES.MOUSE_DONGLE:
                    mainViewModel.HideMouseUpdateNotifycation();
                    break;
                case UPDATE_FW_TYPES.KEYBOARD:
                    mainViewModel.HideKeyboardUpdateNotifycation();
                    break;
            }
            UpdateCompleteActions();
        }

        /// <summary>
        /// A cancel returns straight to the previous view; any other failure shows the connection
        /// error and switches the view model to the not-completed mode.
        /// </summary>
        private void ProcessAfterUpdateFailed(bool isCanceled, int err)
        {
            rateBk = -1;

            if (isCanceled)
            {
                DisplayPreviousView(false);
            }
            else
            {
                mainViewModel.ShowMessageDialog(new StandardMessageDialogMessageArgs(Properties.StringResources.STR_UPDATE_ERROR_CONNECTION, "STR_UPDATE_ERROR_CONNECTION"), MessageBoxButton.OK, MessageBoxImage.Error);
                DisplayUpdateFailedView();
            }
        }

        private void dllMessageFunc(string message)
        {
            // Messages come from the libraries' threads, so the file is written under a lock.
            lock (logFileLock)
            {
                // AppendAllText creates the log file when it is missing, but not its folder.
                File.AppendAllText(FwUpdateLogFileName, message + Environment.NewLine);
            }
        }

        /// <summary>
        /// Returns at once; the update runs on a thread-pool thread and reports only through the
        /// UI, so callers get no result from it.
        /// </summary>
        public void RunUpdate()
        {
            Task.Run(() =>
            {
                TaskUpdateProcess();
            });
        }

        /// <summary>
        /// A null version gives an empty string. Headset form uses Major, Minor and Build as
        /// two-digit decimals, e.g. 2.5.13 gives 02.05.13; a version without a build part has Build
        /// -1, which formats as -01. The monitor form is 28 zeros plus Major and Minor as two
        /// lowercase hex digits.
        /// </summary>
        private string ConvertVersionString(Version currentVersion, bool isHeadset)
        {
            string versionString = string.Empty;
            if (currentVersion != null)
            {
                if (isHeadset)
                {
                    versionString = string.Format("{0:D2}.{1:D2}.{2:D2}", currentVersion.Major, currentVersion.Minor, currentVersion.Build);
                }
                else
                {
                    versionString = string.Format("0000000000000000000000000000{0:x2}{1:x2}", currentVersion.Major, currentVersion.Minor);
                }
            }
            return versionString;
        }

        /// <summary>
        /// Dispatches by currentType; mouse and dongle share StartMouseUpdate. Each Start method
        /// shows its own error dialog, so a false result needs no further message.
        /// </summary>
        private bool StartUpdateInstall(string updaterFileName)
        {
            bool startInstall = false;

            switch (currentType)
            {
                case UPDATE_FW_TYPES.HEADSET:
                    startInstall = StartHeadsetUpdate(updaterFileName);
                    break;
                case UPDATE_FW_TYPES.MONITOR_MAIN:
                case UPDATE_FW_TYPES.MONITOR_SUB:
                    startInstall = StartMonitorUpdate(updaterFileName);
                    break;
                case UPDATE_FW_TYPES.MOUSE_MOUSE:
                case UPDATE_FW_TYPES.MOUSE_DONGLE:
                    startInstall = StartMouseUpdate(updaterFileName);
                    break;
                case UPDATE_FW_TYPES.KEYBOARD:
                    startInstall = StartKeyboardUpdate(updaterFileName);
                    break;
            }
            return startInstall;
        }

        /// <summary>
        /// Fetches with null versions and true as the final flag, in contrast to
        /// GetUpdaterAvailable, which passes false.
        /// </summary>
        private async Task GetLatestUpdateInformation()
        {
            await _getUpdaterAvailable(UpdateInformationFileUrl, FwUpdateInformationFileName, null, null, null,
                FwUpdateDisclaimerFileName, true);
        }

        /// <summary>
        /// Fetches only when the model has an information path and the cached entry for it is
        /// missing or empty, so that TaskUpdateProcess can read informationDict for that path after
        /// the download.
        /// </summary>
        internal async Task CheckExistInfomation()
        {
            if (!string.IsNullOrEmpty(FwUpdateInformationFileName))
            {
                if (!informationDict.ContainsKey(FwUpdateInformationFileName) ||
                    string.IsNullOrEmpty(informationDict[FwUpdateInformationFileName]))
                {
                    await GetLatestUpdateInformation();
                }
            }
        }

        /// <summary>
        /// Whole update run on a worker thread. It reuses a package when both a recorded version
        /// and the file exist; otherwise it downloads with cancel enabled, records the version,
        /// waits on cancelEvent and discards the download if IsCanceled is set. A complete package
        /// is installed; otherwise the run returns to the previous view on cancel or the failure
        /// view, and communication restarts. A started flash is finished by the library callbacks.
        /// </summary>
        private async void TaskUpdateProcess()
        {
            DOWNLOAD_STATUS_TYPE downloaded = DOWNLOAD_STATUS_TYPE.DOWNLOAD_FAILED;
            bool startInstall = false;

            // Reset at the start so a cancel from an earlier run does not affect this one.
            IsCanceled = false;

            // Taken before any UI change, so a second run on this instance waits here; released at
            // the end of the method.
            semaphore.WaitOne();
            StopComAccess();
            SetUIProgress(0);
            DisplayUpdateView();
            // Without an update view model nothing is downloaded or installed and downloaded stays
            // DOWNLOAD_FAILED, so the failure branch below runs.
            if (updateViewModel != null)
            {
                // Cancel is offered only while downloading, not for a reused package or during
                // installation.
                updateViewModel.CancelButtonEnable = false;
                if (!string.IsNullOrEmpty(DownloadedFwUpdaterVersion) && File.Exists(FwUpdaterFileName))
                {
                    downloaded = DOWNLOAD_STATUS_TYPE.DOWNLOAD_COMPLETE;
                }
                else
                {
                    updateViewModel.CancelButtonEnable = true;
                    updateViewModel.CurrentStatus = Properties.StringResources.STR_FW_UPDATE_DOWNLOADING;

                    await CheckExistInfomation();
                    downloaded = await StartDownloadUpdater(FwUpdaterFileName, FwUpdateInformationFileName);
                    if (downloaded == DOWNLOAD_STATUS_TYPE.DOWNLOAD_COMPLETE)
                    {
                        // Reads the version from the cached information text for this file's
                        // chosen condition index; a null result is stored as empty, which makes
                        // the next run download again.
                        string version = GetVersionFromInformation(informationDict[FwUpdateInformationFileName], applyConditionIndex[FwUpdateInformationFileName]);
                        DownloadedFwUpdaterVersion = version ?? string.Empty;
                        await Task.Delay(1000);
                    }
                    updateViewModel.CancelButtonEnable = false;
                    // Holds here while cancelEvent is reset; IsCanceled is checked only after the
                    // event is set again.
                    cancelEvent.WaitOne();

                    if (IsCanceled)
                    {
                        downloaded = DOWNLOAD_STATUS_TYPE.DOWNLOAD_CANCELED;
                        RemoveUpdateFile();
                    }
                }

                if (downloaded == DOWNLOAD_STATUS_TYPE.DOWNLOAD_COMPLETE)
                {
                    updateViewModel.CurrentStatus = Properties.StringResources.STR_FW_UPDATE_INSTALLING;
                    startInstall = StartUpdateInstall(FwUpdaterFileName);
                }
            }
            // Reached when no download completed or the install did not start; a flash that did
            // start ends through the library callbacks instead.
            if (!(downloaded == DOWNLOAD_STATUS_TYPE.DOWNLOAD_COMPLETE && startInstall))
            {
                if (downloaded == DOWNLOAD_STATUS_TYPE.DOWNLOAD_CANCELED)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        DisplayPreviousView(false);
                    });
                }
                else
                {
                    // DisplayUpdateFailedView acts only while the update view is still the current
                    // page.
                    Application.Current.Dispatcher.Invoke(DisplayUpdateFailedView);
                }
                bool isMonitor = currentType == UPDATE_FW_TYPES.MONITOR_MAIN || currentType == UPDATE_FW_TYPES.MONITOR_SUB;
                // Monitor runs restart communication without closing all USB devices, as
                // mnDllCallBackFunc does.
                RestartComAccess(!isMonitor);
            }
            semaphore.Release();
        }
    }
}
