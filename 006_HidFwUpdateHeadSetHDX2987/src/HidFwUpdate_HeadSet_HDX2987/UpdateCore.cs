/*
 * Runs one firmware update through the LibControl SDK and turns the SDK's asynchronous callbacks
 * into a single blocking ErrorCodes result. Update registers the callbacks, initializes the SDK
 * and waits on two events set from the callbacks: first the CHIP_SETTING reply, then the device's
 * firmware version. It then sets the package files, optionally compares versions, and polls
 * dfuStatus, which ResultCallback writes, until a terminal status arrives. Cancel and Close can
 * run on other threads; cancelLock keeps Cancel from racing the start of the transfer, and
 * closeLock makes the SDK close only once. Update must run before Cancel or Close do any work,
 * since both act only on flags that Update sets.
 */
using AirohaDeviceControl;
using FwUpdateSharedLib;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;

namespace HidFwUpdate_HeadSet_HDX2987
{
    /// <summary>
    /// Control Class
    /// </summary>
    internal class UpdateCore
    {
        /// <summary>
        /// 等待target version回應的Event
        /// </summary>
        private ManualResetEventSlim waitingGetFwVersionEvent;

        /// <summary>
        /// 等待chip_setting回應的Event
        /// </summary>
        private ManualResetEventSlim waitingChipSettingEvent;

        /// <summary>
        /// 等待target version回應的Event Timeout值
        /// </summary>
        private const int waitingGetFwVersionTimeout = 7000;

        /// <summary>
        /// 等待chip_setting回應的Event Timeout值
        /// </summary>
        private const int waitingChipSettingTimeout = 7000;
        /// <summary>
        /// Passed to setBatteryLevel before the package files are set.
        /// </summary>
        private const int BATTERY_LEVEL = 20;
        /// <summary>
        /// Passed to applyNewFirmware each time the transfer loop sees a reboot status.
        /// </summary>
        private const int APPLY_BATTERY_LEVEL = 20;

        /// <summary>
        /// Progress的結果
        /// </summary>
        private int currentProgress;

        /// <summary>
        /// 是否已呼叫initailizeAirohaSDK()
        /// </summary>
        private bool isInitialized;

        /// <summary>
        /// 是否已啟動FW Update
        /// </summary>
        private bool isRunning;

        /// <summary>
        /// 是否收到重啟Event
        /// </summary>
        private bool isReboot;

        /// <summary>
        /// 目前Target Device的FW Version
        /// </summary>
        private string deviceFwVersion;

        /// <summary>
        /// FW Update Result
        /// </summary>
        private StatusCode dfuStatus = StatusCode.STATUS_UNKNOWN;

        /// <summary>
        /// FW Update失敗的MessageID
        /// </summary>
        private MessageID dfuMsg = MessageID.UNKNOWN;

        /// <summary>
        /// 回呼進度資訊的Function
        /// </summary>
        private readonly Action<InternalProgressArgs> outputProgressFunc;
        /// <summary>
        /// Passed to setTargetDevice and accepted only as 0, 1 or 6. A value of 0 makes
        /// AgentFileCheck apply the dongle package rules, and the value is also part of the key for
        /// the version-compare list.
        /// </summary>
        private readonly byte target;

        /// <summary>
        /// 與Update、Cancel互斥用的Lock Object
        /// </summary>
        private object cancelLock = new object();

        /// <summary>
        /// Close用的Lock Object
        /// </summary>
        private object closeLock = new object();
        /// <summary>
        /// The delegates are stored in fields, so the exact instances handed to the register calls
        /// stay referenced for the lifetime of this object.
        /// </summary>
        private readonly LibControl.SDK_ResultCallback resultCallback;
        private readonly LibControl.SDK_ApiResultCallback apiCallback;
        private readonly LibControl.SDK_LogCallback logCallback;

        /// <summary>
        /// 可進行版本檢查的VID/PID + Target
        /// </summary>
        private readonly List<KeyValuePair<KeyValuePair<ushort, ushort>, byte>> versionComparePIDs = new List<KeyValuePair<KeyValuePair<ushort, ushort>, byte>>
        {
            new KeyValuePair<KeyValuePair<ushort, ushort>, byte>(new KeyValuePair<ushort, ushort>(0x054C, 0x0FA8), 0x06),
            new KeyValuePair<KeyValuePair<ushort, ushort>, byte>(new KeyValuePair<ushort, ushort>(0x054C, 0x0EBF), 0x01),
        };

        /// <summary>
        /// Creates the three callback delegates once here, so every Update call registers the same
        /// instances.
        /// </summary>
        internal UpdateCore(Action<InternalProgressArgs> outputProgress, byte target)
        {
            this.target = target;
            this.outputProgressFunc = outputProgress;
            resultCallback = ResultCallback;
            apiCallback = ApiResultCallback;
            logCallback = LogCallback;
        }

        /// <summary>
        /// Closes the SDK on finalization if Update initialized it and nothing closed it since.
        /// </summary>
        ~UpdateCore()
        {
            Close();
        }

        /// <summary>
        /// FW Update
        /// </summary>
        internal ErrorCodes Update(DllMainArgs args, CancellationToken token)
        {
            // Resets the state from any earlier run, because ResultCallback and the polling loop
            // read these fields.
            isInitialized = false;
            isRunning = false;
            isReboot = false;
            dfuStatus = StatusCode.STATUS_UNKNOWN;

            if (CallBackMessageLog.IsAirohaLogEnable)
            {
                CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "registerSetLogEnqueueCallback start.");
                LibControl.registerSetLogEnqueueCallback(logCallback);
                CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "registerSetLogEnqueueCallback end.");
            }

            // The event must exist before the API callback is registered, because
            // ApiResultCallback sets it when CHIP_SETTING arrives.
            waitingChipSettingEvent = new ManualResetEventSlim(false);
            CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "registerUpdateApiResultCallback start.");
            LibControl.registerUpdateApiResultCallback(apiCallback);
            CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "registerUpdateApiResultCallback end.");

            // 執行InitAirohaSDK
            CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, $"initializeAirohaSDK start. {args.VID:X4}/{args.PID:X4}");
            // This is set before the initialize call, so Close still calls closeAirohaSDK and
            // unregisters the callbacks when initialization returns failure.
            isInitialized = true;
            // A return value of 1 means success; any other value ends the update before anything
            // is waited on.
            if (LibControl.initializeAirohaSDK(args.VID, args.PID) != 1)
            {
                return ErrorCodes.CONNECT_TARGET_DEVICE_FAIL;
            }
            CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "initializeAirohaSDK success.");

            CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "wait CHIP_SETTING start.");
            // Waits up to 7000 ms for ApiResultCallback to report a successful CHIP_SETTING.
            if (!waitingChipSettingEvent.Wait(waitingChipSettingTimeout))
            {
                CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "wait CHIP_SETTING timeout.");
                return ErrorCodes.EVENT_NOT_FOUND;
            }
            CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "wait CHIP_SETTING end.");

            // Target 0, 1 or 6 is forwarded; any other value returns TARGET_NOT_FOUND before
            // requestDFUInfo is sent.
            switch (target)
            {
                case 0:
                case 1:
                case 6:
                    CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, $"setTargetDevice start. {target}");
                    LibControl.setTargetDevice(target);
                    CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "setTargetDevice end.");
                    break;
                default:
                    return ErrorCodes.TARGET_NOT_FOUND;
            }

            CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "registerUpdateResultCallback start.");
            // The result callback is registered only after the target is set. From here on, its
            // status reports drive dfuStatus, isReboot and the progress output.
            LibControl.registerUpdateResultCallback(resultCallback);
            CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "registerUpdateResultCallback end.");

            // 呼叫requestDFUInfo()取得Target Device的FW Version
            waitingGetFwVersionEvent = new ManualResetEventSlim(false);
            CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "requestDFUInfo start.");
            // The reply arrives in ResultCallback, which stores the version string in the field
            // deviceFwVersion and sets waitingGetFwVersionEvent.
            LibControl.requestDFUInfo();
            CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "requestDFUInfo end.");
            // Waits up to waitingGetFwVersionTimeout for ResultCallback to set the event on
            // GET_HS_INFO/GET_DONGLE_INFO success or on a TIMEOUT, CANCEL, FAIL or DISCONNECT
            // status.
            if (!waitingGetFwVersionEvent.Wait(waitingGetFwVersionTimeout))
            {
                CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "wait DFU info timeout.");
                // Timing out here means neither a version report nor a failure status arrived
                // within 7000 ms.
                return ErrorCodes.DFU_INFO_FAIL;
            }

            // requestDFUInfo失敗的情況
            if (dfuStatus != StatusCode.STATUS_UNKNOWN)
            {
                // dfuStatus leaves STATUS_UNKNOWN only through UpdateDfuStatus, so any value here
                // means a failure status ended the wait.
                return ErrorCodes.DFU_INFO_FAIL;
            }

            CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "setDfuMode(1) start.");
            // DFU mode and battery level are set before the package check and the file paths.
            LibControl.setDfuMode(1);
            CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "setDfuMode(1) end.");

            CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, $"setBatteryLevel({BATTERY_LEVEL}) start.");
            LibControl.setBatteryLevel(BATTERY_LEVEL);
            CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "setBatteryLevel end.");

            // Set DFU File
            string deviceFwVersion = string.Empty;
            // The local deviceFwVersion hides the field. After this call the local holds the
            // package version, and this.deviceFwVersion keeps the version the device reported.
            ErrorCodes agentFileResult = AgentFileCheck(args.FileName, target == 0, out deviceFwVersion);
            if (agentFileResult != ErrorCodes.SUCCESS)
            {
                CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, $"AgentFileCheck result={agentFileResult}");
                return agentFileResult;
            }

            // With a second file, the first is set as the agent file and the second as the partner
            // file. Without one, the partner path is set to empty.
            if (!string.IsNullOrEmpty(args.FileName2))
            {
                // The package-info results are used only for logging here; the return values are
                // not checked.
                LibControl.getDfuBinPackageInfo(args.FileName, out LibControl.FotaPackageInformation pInfo1);
                LibControl.getDfuBinPackageInfo(args.FileName2, out LibControl.FotaPackageInformation pInfo2);

                CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "Agent file main    =" + args.FileName);
                CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "Agent file main product type=" + ByteArrToString(pInfo1.fw_name, 64));
                CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "Agent file main IC name=" + ByteArrToString(pInfo1.ic_name, 64));
                CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "Agent file main version=" + ByteArrToString(pInfo1.version, 28));

                CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "Agent file partner =" + args.FileName2);
                CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "Agent file partner product type=" + ByteArrToString(pInfo2.fw_name, 64));
                CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "Agent file partner IC name=" + ByteArrToString(pInfo2.ic_name, 64));
                CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "Agent file partner version=" + ByteArrToString(pInfo2.version, 28));

                CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "setDfuAgentFilepath start.");
                LibControl.setDfuAgentFilepath(args.FileName);
                CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "setDfuAgentFilepath end.");

                CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "setDfuPartnerFilepath start.");
                LibControl.setDfuPartnerFilepath(args.FileName2);
                CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "setDfuPartnerFilepath end.");
            }
            else
            {
                CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "setDfuAgentFilepath start.");
                LibControl.setDfuAgentFilepath(args.FileName);
                CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "setDfuAgentFilepath end.");

                LibControl.setDfuPartnerFilepath(string.Empty);
            }

            // Logs the package version first, then the version the device reported.
            CallBackMessageLog.OutputVersionLogExcute(null, null, "getBinPackageInfo：" + deviceFwVersion);
            CallBackMessageLog.OutputVersionLogExcute(null, true, "requestDfuInfo：" + this.deviceFwVersion);

            // Check FW Version
            try
            {
                // The versions are compared only when the caller asks for it and the exact (VID,
                // PID, target) triple is in versionComparePIDs.
                if (args.IsVersionCompareRequired && versionComparePIDs.Contains(new KeyValuePair<KeyValuePair<ushort, ushort>, byte>(new KeyValuePair<ushort, ushort>(args.VID, args.PID), target)))
                {
                    // Replace removes every 'v' character. For example, "v1.2.3" becomes "1.2.3".
                    var fileVersion = deviceFwVersion.Replace("v", string.Empty);
                    var originalVersion = this.deviceFwVersion.Replace("v", string.Empty); ;


                    Version version1 = new(fileVersion);
                    Version version2 = new(originalVersion);


                    // Device version 1.2.3 against file version 1.2.3 gives CompareTo 0, so the
                    // update is skipped. Device 1.2.3 against file 1.3.0 gives -1, so it goes on.
                    if (version2.CompareTo(version1) >= 0)
                    {
                        return ErrorCodes.DEVICE_FW_IS_NEWEST;
                    }
                }
            }
            catch (Exception ex)
            {
                CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, ex.Message ?? "");
                // A version string that Version cannot parse is a failure, since the versions
                // cannot be compared.
                return ErrorCodes.DongleUpdateJobError;
            }

            // After the pause, dfuStatus is checked again, so a failure status reported during the
            // pause stops the update before the transfer starts.
            Thread.Sleep(1000);

            if (dfuStatus != StatusCode.STATUS_UNKNOWN)
            {
                return ErrorCodes.DFU_INFO_FAIL;
            }

            // Under cancelLock, either Cancel ran first and the token check returns USER_CANCEL,
            // or isRunning is set before Cancel can look at it, so StopDataTransfer applies to a
            // running transfer.
            lock (cancelLock)
            {
                if (token.IsCancellationRequested)
                {
                    return ErrorCodes.USER_CANCEL;
                }

                CallBackMessageLog.OutputUpdateStatusExcute(updateMsg: "Transferring...");
                CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "startDataTransfer");
                isRunning = true;
                LibControl.startDataTransfer();
            }

            // Polls once per second. The loop ends only when ResultCallback records a TIMEOUT,
            // CANCEL, FAIL, DISCONNECT or DFU_SUCCESS status.
            while (true)
            {
                Thread.Sleep(1000);

                // The flag is cleared before applyNewFirmware is called, so each reboot status
                // leads to exactly one call.
                if (isReboot)
                {
                    isReboot = false;
                    CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, $"applyNewFirmware({APPLY_BATTERY_LEVEL}) start.");
                    LibControl.applyNewFirmware(APPLY_BATTERY_LEVEL);
                    CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, $"applyNewFirmware({APPLY_BATTERY_LEVEL}) end.");
                }

                if (dfuStatus != StatusCode.STATUS_UNKNOWN)
                {
                    break;
                }
            }

            // The STATUS_UNKNOWN and STATUS_REBOOT cases cannot reach this switch, because the
            // loop exits only on the statuses listed.
            switch (dfuStatus)
            {
                case StatusCode.STATUS_DFU_SUCCESS:
                    // ResultCallback reset this event on DFU_SUCCESS. The wait therefore gives up
                    // to 7000 ms for a new version report before the version is logged, and
                    // SUCCESS is returned whether or not the report arrives.
                    waitingGetFwVersionEvent.Wait(waitingGetFwVersionTimeout);
                    CallBackMessageLog.OutputVersionLogExcute(null, false, "registerUpdateResultCallback：" + this.deviceFwVersion);
                    return ErrorCodes.SUCCESS;
                case StatusCode.STATUS_TIMEOUT:
                    return ErrorCodes.TARGET_CONNECT_TIMEOUT;
                case StatusCode.STATUS_FAIL:
                    return ErrorCodes.DFU_FAIL;
                case StatusCode.STATUS_DISCONNECT:
                    return ErrorCodes.USB_DISCONNECT;
                case StatusCode.STATUS_CANCEL:
                    // A cancel counts as the user's only when the SDK message is DFU_USER_CANCEL;
                    // any other cancel maps to DFU_FAIL.
                    return dfuMsg == MessageID.DFU_USER_CANCEL ? ErrorCodes.USER_CANCEL : ErrorCodes.DFU_FAIL;
                default:
                    return ErrorCodes.UNKNOWN_ERROR;
            }
        }

        /// <summary>
        /// 終止FW Update
        /// </summary>
        internal void Cancel()
        {
            // isRunning is tested and cleared under cancelLock, so only one of several concurrent
            // Cancel calls stops the transfer.
            var isCancel = false;
            lock (cancelLock)
            {
                if (isRunning)
                {
                    isRunning = false;
                    isCancel = true;
                    CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "StopDataTransfer start.");
                    LibControl.StopDataTransfer();
                    CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "StopDataTransfer end.");
                }
            }

            if (isCancel)
            {
                // Close runs outside the lock because Close can call back into Cancel. By then
                // isRunning is false, so that inner Cancel does nothing and the two calls do not
                // loop.
                Close();
            }
        }

        /// <summary>
        /// 關閉並釋放SDK
        /// </summary>
        internal void Close()
        {
            // The decisions are made under closeLock and the SDK calls are made after it is
            // released. Clearing isInitialized means only the first Close closes the SDK.
            var isSdkCancel = false;
            var isSdkClose = false;
            lock (closeLock)
            {
                if (isInitialized)
                {
                    isInitialized = false;
                    isSdkClose = true;
                    // The pause is taken while holding closeLock, before isRunning is read.
                    Thread.Sleep(1000);
                    if (isRunning)
                    {
                        isSdkCancel = true;
                    }
                }
            }

            if (isSdkCancel)
            {
                // Stops a running transfer before the SDK is closed.
                Cancel();
                Thread.Sleep(1000);
            }

            if (isSdkClose)
            {
                CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "closeAirohaSDK start");
                LibControl.closeAirohaSDK();
                CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "closeAirohaSDK end");

                // Unregisters all three callbacks after the close, so no later SDK report reaches
                // this object.
                LibControl.registerUpdateResultCallback(null);
                LibControl.registerUpdateApiResultCallback(null);
                LibControl.registerSetLogEnqueueCallback(null);
            }
        }

        /// <summary>
        /// Log Callback
        /// </summary>
        private void LogCallback(string tag, string msg)
        {
            CallBackMessageLog.OutputLogExcute(LogTypes.AirohaLog, "tag=" + tag + " msg=" + msg);
        }

        /// <summary>
        /// API Result Callback
        /// </summary>
        private void ApiResultCallback(LibControl.Result result)
        {
            // The raw integers are cast directly to the enums, so values outside the defined
            // members pass through as plain numbers.
            StatusCode sts = (StatusCode)result.statusCode;
            MessageID msgid = (MessageID)result.msgID;

            if (CallBackMessageLog.IsAirohaApiLogEnable)
            {
                CallBackMessageLog.OutputLogExcute(LogTypes.AirohaApiLog, $"msgID={msgid} " +
              $"status={sts} " +
              $"extra1={result.extra1} " +
              $"extra2={result.extra2} " +
              $"extra3={new string(result.extra3)}");
            }
            // Only a successful CHIP_SETTING result releases the first wait in Update; every other
            // API result is only logged.
            if (sts == StatusCode.STATUS_SUCCESS && msgid == MessageID.CHIP_SETTING)
            {
                waitingChipSettingEvent.Set();
            }
        }

        /// <summary>
        /// Result Callback
        /// </summary>
        private void ResultCallback(int statusCode, int msgID, string msg)
        {

            StatusCode sts = (StatusCode)statusCode;
            MessageID id = (MessageID)msgID;

            CallBackMessageLog.OutputLogExcute(LogTypes.AirohaResultLog, "status=" + sts + " msgID=" + id + " msg=" + msg);

            // Records a terminal status, which the polling loop in Update checks for. It also
            // clears isRunning, so a later Cancel does not call StopDataTransfer.
            void UpdateDfuStatus()
            {
                dfuStatus = sts;
                // A message ID outside the MessageID members is stored as UNKNOWN, so the cancel
                // mapping in Update treats it as a DFU failure.
                dfuMsg = Enum.IsDefined(id) ? id : MessageID.UNKNOWN;
                isRunning = false;
                CallBackMessageLog.OutputUpdateStatusExcute(updateMsg: $"{sts}");
            }

            switch (sts)
            {
                case StatusCode.STATUS_REBOOT:
                    CallBackMessageLog.OutputUpdateStatusExcute(updateMsg: $"Rebooting...");
                    // Only sets a flag; the polling loop in Update calls applyNewFirmware on its
                    // own thread.
                    isReboot = true;
                    break;
                case StatusCode.STATUS_DFU_SUCCESS:
                    // The reset makes the final wait in Update wait for a version report that
                    // comes after this success.
                    waitingGetFwVersionEvent.Reset();
                    UpdateDfuStatus();
                    break;
                case StatusCode.STATUS_TIMEOUT:
                case StatusCode.STATUS_CANCEL:
                case StatusCode.STATUS_FAIL:
                case StatusCode.STATUS_DISCONNECT:
                    UpdateDfuStatus();
                    // Ends the wait in Update at once when requestDFUInfo fails.
                    waitingGetFwVersionEvent.Set();
                    break;
                case StatusCode.STATUS_NOTIFY:
                    // Progress is taken from msg as an integer; a msg that does not parse is
                    // ignored, and no progress is sent.
                    if (id == MessageID.PROGRESS && int.TryParse(msg, out int prog))
                    {
                        this.currentProgress = prog;
                        outputProgressFunc(new InternalProgressArgs(ErrorCodes.SUCCESS, this.currentProgress));
                    }
                    break;
                case StatusCode.STATUS_SUCCESS:
                    // A hub or dongle info report stores the version and releases the version
                    // wait, both after requestDFUInfo and after DFU success.
                    if (id is MessageID.GET_HS_INFO or MessageID.GET_DONGLE_INFO)
                    {
                        this.deviceFwVersion = msg;
                        waitingGetFwVersionEvent.Set();
                    }
                    break;
            }
        }

        /// <summary>
        /// Reads the product category from the connected device and the package type and version
        /// from the file. The version is returned through fwVersion before any validation, so the
        /// caller gets it even on failure.
        /// </summary>
        private ErrorCodes AgentFileCheck(string filePath, bool isDongle, out string fwVersion)
        {
            AirohaProductCategory productCategory = (AirohaProductCategory)LibControl.getProductCategory();
            AirohaFotaPackageType fotaPackageType = (AirohaFotaPackageType)LibControl.getDfuBinPackageInfo(filePath, out LibControl.FotaPackageInformation pInfo);
            fwVersion = ByteArrToString(pInfo.version, 28);

            CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, $"Product category={productCategory}");
            CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, $"Fota package type={fotaPackageType}");
            CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "Agent file product type=" + ByteArrToString(pInfo.fw_name, 64));
            CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "Agent file version=" + fwVersion);
            CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "Agent file IC name=" + ByteArrToString(pInfo.ic_name, 64));

            // A package type the SDK cannot identify is rejected for every target.
            if (fotaPackageType == AirohaFotaPackageType.UNKNOWN)
            {
                return ErrorCodes.INVALID_AGENT_FILE;
            }

            // For targets other than 0, any known package type is accepted as long as the path is
            // not null or empty.
            if (!isDongle)
            {
                if (!string.IsNullOrEmpty(filePath))
                {
                    return ErrorCodes.SUCCESS;
                }
                return ErrorCodes.INVALID_AGENT_FILE;
            }

            // Target 0 needs a device in one of the five dongle categories and a package of type
            // DONGLE; every other combination returns INVALID_AGENT_FILE.
            switch (productCategory)
            {
                case AirohaProductCategory.AB1565_ULL_DONGLE:
                case AirohaProductCategory.AB1565_DUAL_DONGLE:
                case AirohaProductCategory.AB1565_LEA_DONGLE:
                case AirohaProductCategory.AB157x_ULL_DONGLE:
                case AirohaProductCategory.AB157x_LEA_DONGLE:
                    if (fotaPackageType == AirohaFotaPackageType.DONGLE)
                    {
                        return ErrorCodes.SUCCESS;
                    }
                    break;
            }

            return ErrorCodes.INVALID_AGENT_FILE;
        }

        /// <summary>
        /// Decodes a fixed-size, zero-terminated UTF-8 field. For bytes 'A','B',0 it finds zero at
        /// index 2 and returns "AB". With a zero at index 0 it returns empty.
        /// </summary>
        private string ByteArrToString(byte[] arr, int size)
        {
            string result = string.Empty;
            // IndexOf searches the whole array. A zero at or beyond size is treated as no
            // terminator, and exactly size bytes are decoded, so arr must hold at least size
            // bytes.
            int i = Array.IndexOf(arr, (byte)0);
            if (i == -1 || i >= size)
            {
                result = Encoding.UTF8.GetString(arr, 0, size);
            }
            else
            {
                if (i > 0)
                {
                    result = Encoding.UTF8.GetString(arr, 0, i);
                }
            }
            return result;
        }
    }
}
