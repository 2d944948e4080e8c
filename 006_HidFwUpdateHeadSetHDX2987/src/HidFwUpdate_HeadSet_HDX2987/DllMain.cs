/*
 * Runs a two-stage firmware update on a background task: the receiver (headset) image or images
 * first, then the transmitter (dongle) image. Progress is reported through the caller's callback.
 * FwUpdate loads the image package and writes each image to a file under the user's roaming
 * application-data folder. It then creates one UpdateCore per stage, starts the task and returns
 * at once. Both UpdateCore instances and a reconnect timer write into the shared headsetProgress
 * and dongleProgress fields, which GetProgress averages. ProcessCancel may be called from another
 * thread, and isNotifiedResult lets only one final result reach the caller.
 */
using FwUpdateSharedLib;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace HidFwUpdate_HeadSet_HDX2987;
/// <summary>
/// Struct for progress argument
/// </summary>
public struct ProgressArgs
{
    /// <summary>
    /// callback contents
    /// </summary>
    public CallbackParam Msg;
    /// <summary>
    /// detail error code
    /// </summary>
    public int ErrorCode;
    /// <summary>
    /// Progress rate
    /// </summary>
    public int Progress;
    internal ProgressArgs(CallbackParam msg, int err, int prg)
    {
        Msg = msg;
        ErrorCode = err;
        Progress = prg;
    }
}

/// <summary>
/// DLL entry class
/// </summary>
public class DllMain
{
    /// <summary>
    /// Per-stage progress, 0 to 100. The overall value sent to the caller is their average, so a
    /// finished headset (100) with the dongle at 40 reports 70.
    /// </summary>
    private int dongleProgress = 0;
    private int headsetProgress = 0;
    /// <summary>
    /// Chooses which counter the timer and UpdateCore reports write to. It becomes true once the
    /// headset stage has finished or been skipped.
    /// </summary>
    private bool isHeadsetUpdated = false;
    /// <summary>
    /// Set when a stage reports 100 and the timer is started, so repeated 100 reports do not
    /// restart the timer's 7-second period.
    /// </summary>
    private bool isWaitingReconnect = false;
    /// <summary>
    /// Created stopped (-1, -1) and started only from the internal progress handler. While it runs,
    /// each tick nudges the active stage's counter so progress keeps moving during the device's
    /// reconnect.
    /// </summary>
    private System.Threading.Timer? waitReconnectTimer = null;
    private DllMainArgs? myArgs = null;
    private CancellationTokenSource? cancellation = null;
    private UpdateCore? dongleUpdateObj = null;
    private UpdateCore? headsetUpdateObj = null;
    /// <summary>
    /// Lets only the first Error, Canceled or AllUpdDone message through, so a run never reports
    /// two final results.
    /// </summary>
    private bool isNotifiedResult = false;
    /// <summary>
    /// The image file names embed VID and PID as four hex digits, for example VID 0x1234 and PID
    /// 0x00AB give TX_1234_00AB.bin. myArgs must already be set by FwUpdate before any of these
    /// paths are read.
    /// </summary>
    private string txFwPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Sony\INZONE Hub", $"TX_{myArgs!.VID:X4}_{myArgs.PID:X4}.bin");
    private string rxFwPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Sony\INZONE Hub", $"RX_{myArgs!.VID:X4}_{myArgs.PID:X4}.bin");
    private string rxFwPath2 => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Sony\INZONE Hub", $"RX_{myArgs!.VID:X4}_{myArgs.PID:X4}_2.bin");

    /// <summary>
    /// Execute Fw update
    /// </summary>
    /// <param name="args">DllMainArgs</param>
    /// <returns>ErrorCodes</returns>
    public int FwUpdate(DllMainArgs args)
    {
        // A new token source is created per run. ProcessCancel signals it, and the background task
        // checks it before each stage.
        cancellation = new CancellationTokenSource();
        myArgs = args;

        // A non-NoError result from loading the package is returned directly, before any file is
        // written or any callback is made.
        var e = FwUpdateSharedLib.FwData.GetData(args.FileName, args.Version, args.IsDecryptionEnable, FwUpdateSharedLib.FwData.GetIDString(args.VID, args.PID), out var imageMng);

        if (e != FwUpdateSharedLib.ErrorCodes.NoError)
        {
            return (int)e;
        }
        // Three entries mean the receiver side has two images. With any other count, only the
        // first Rx entry is used for the headset.
        var isRemoteDual = (imageMng.Entries.Length == 3);

        // The first entry not aimed at Rx is the dongle image and the first Rx entry is the
        // headset image. In the dual case, the third entry is taken by position as the second
        // receiver image.
        var txInfo = imageMng.Entries.FirstOrDefault(entry => (!entry.IsTargetRx));
        var rxInfo = imageMng.Entries.FirstOrDefault(entry => (entry.IsTargetRx));
        FwUpdateSharedLib.ImageInfoManage.ImageEntry? rxInfo2 = null;
        if (isRemoteDual)
        {
            rxInfo2 = imageMng.Entries[2];
        }

        try
        {
            // Creates the folder on first use. A failure writing any image returns
            // DongleUpdateJobError before the task is started.
            if (!Directory.Exists(Path.GetDirectoryName(txFwPath)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(txFwPath));
            }
            File.WriteAllBytes(txFwPath, txInfo.data);
            CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, txFwPath);
            File.WriteAllBytes(rxFwPath, rxInfo.data);
            CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, rxFwPath);
            if (isRemoteDual)
            {
                File.WriteAllBytes(rxFwPath2, rxInfo2.data);
                CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, rxFwPath2);
            }
        }
        catch (Exception ex)
        {
            CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, ex.Message);
            return (int)ErrorCodes.DongleUpdateJobError;
        }

        // Without a progress callback, neither progress nor the final result could be delivered,
        // so no update is started.
        if (args.Progress == null)
        {
            return (int)ErrorCodes.ModifiedInputInvalidArgument;
        }

        // Resets per-run state, so calling FwUpdate again on the same instance starts from zero.
        dongleProgress = 0;
        headsetProgress = 0;
        isHeadsetUpdated = false;
        isWaitingReconnect = false;
        isNotifiedResult = false; // Suppress two messages, if OutputProgress is executed
        // This one VID/PID pair gives the headset UpdateCore part value 6. Every other device uses
        // 1, and the dongle always uses 0.
        var resultName = (args.VID == 0x054C && args.PID == 0x0FA8);
        var part = (byte)(resultName ? 6 : 1);
        headsetUpdateObj = new UpdateCore(OutputProgress, part/*headset*/);
        dongleUpdateObj = new UpdateCore(OutputProgress, 0);
        // Runs on a thread-pool thread and adds 1 per tick to the active stage's counter. It is
        // capped at 99 so that only a stage's real completion sets 100.
        waitReconnectTimer = new Timer((n) =>
        {
            if (isHeadsetUpdated)
            {
                dongleProgress = Math.Min(dongleProgress + 1, 99);
            }
            else
            {
                headsetProgress = Math.Min(headsetProgress + 1, 99);
            }
            OutputProgress(CallbackParam.Procesing, ErrorCodes.NoError, GetProgress());
        }, null, -1, -1);

        // FwUpdate returns NoError as soon as this task is queued. The real outcome arrives only
        // through the Progress callback.
        Task.Run(() =>
        {
            CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "Update task is launched");
            ErrorCodes headsetErr, dongleErr;
            var isHeadsetStarted = false;
            var isDongleStarted = false;
            // When DoRxUpdate is false, the headset stage is skipped and counted as success, so
            // the dongle stage still runs.
            if (args.DoRxUpdate)
            {
                if (cancellation.Token.IsCancellationRequested)
                {
                    headsetErr = ErrorCodes.DongleUpdateJobCanceled;
                }
                else
                {
                    isHeadsetStarted = true;
                    CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "==================================================");
                    CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "Headset update start.");

                    // Each receiver file is assigned to FileName (main) or FileName2 (partner) by
                    // comparing its image_name, including the trailing NUL char, with the two
                    // fixed names. A mismatch is only logged.
                    if (isRemoteDual)
                    {
                        CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "rx1_image_name =" + new string(rxInfo.image_name));
                        CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "rx2_image_name =" + new string(rxInfo2.image_name));

                        var mainFileName = string.Empty;
                        var partnerFileName = string.Empty;
                        if (new string(rxInfo.image_name) == ("AB1571_dual" + (char)0)) { partnerFileName = rxFwPath; }
                        if (new string(rxInfo2.image_name) == ("AB1571_dual" + (char)0)) { partnerFileName = rxFwPath2; }
                        if (new string(rxInfo.image_name) == ("AB1577am_du" + (char)0)) { mainFileName = rxFwPath; }
                        if (new string(rxInfo2.image_name) == ("AB1577am_du" + (char)0)) { mainFileName = rxFwPath2; }
                        if (mainFileName is null || partnerFileName is null)
                        {
                            CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "Invalid file combination");
                        }
                        if (mainFileName == partnerFileName)
                        {
                            CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "Invalid file combination");
                        }

                        CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "Agent file main    =" + ((string)mainFileName ?? "null"));
                        CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "Agent file partner =" + ((string)partnerFileName ?? "null"));

                        args.FileName = mainFileName;
                        args.FileName2 = partnerFileName;
                        // In the dual case, a version comparison is requested only if both
                        // receiver images ask for it.
                        args.IsVersionCompareRequired = rxInfo!.IsVersionCompareRequired && rxInfo2!.IsVersionCompareRequired;
                    }
                    else
                    {
                        args.FileName = rxFwPath;
                        args.FileName2 = string.Empty;
                        args.IsVersionCompareRequired = rxInfo.IsVersionCompareRequired;
                    }

                    headsetErr = UpdateExcute(args, cancellation.Token, headsetUpdateObj);
                    CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "==================================================");
                }
                // NoUpdateRequired counts as success. The headset counter is set to 100 and the
                // error is mapped to NoError, so the dongle stage proceeds.
                if (headsetErr == ErrorCodes.NoUpdateRequired)
                {
                    headsetProgress = 100;
                    OutputProgress(CallbackParam.Procesing, ErrorCodes.NoError, GetProgress());
                    headsetErr = ErrorCodes.NoError;
                }
            }
            else
            {
                headsetErr = ErrorCodes.NoError;
            }
            // Later timer ticks and UpdateCore reports now go to the dongle counter. The timer is
            // stopped and the flag cleared so the dongle's own report of 100 can start the timer
            // again.
            isHeadsetUpdated = true;
            waitReconnectTimer.Change(-1, -1);
            isWaitingReconnect = false;

            // The dongle is updated only when nothing is canceled and the headset succeeded.
            // Otherwise dongleErr copies headsetErr so the final result carries the headset
            // failure.
            if (cancellation.Token.IsCancellationRequested)
            {
                dongleErr = ErrorCodes.DongleUpdateJobCanceled;
            }
            else if (headsetErr == ErrorCodes.NoError)
            {
                headsetProgress = 100;
                OutputProgress(CallbackParam.HeadsetUpdDone, headsetErr, GetProgress());
                isDongleStarted = true;
                CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "==================================================");
                CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "Dongle update start.");
                args.FileName = txFwPath;
                args.FileName2 = string.Empty;
                args.IsVersionCompareRequired = false;
                dongleErr = UpdateExcute(args, cancellation.Token, dongleUpdateObj);
                CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "==================================================");
            }
            else
            {
                dongleErr = headsetErr;
            }
            // The timer is stopped and disposed before the final callbacks, so no tick can report
            // progress after the result.
            waitReconnectTimer.Change(-1, -1);
            waitReconnectTimer.Dispose();
            isWaitingReconnect = false;
            // As with the headset, NoUpdateRequired is treated as success and the dongle counter
            // is forced to 100.
            if (dongleErr == ErrorCodes.NoUpdateRequired || dongleErr == ErrorCodes.NoError)
            {
                dongleProgress = 100;
                OutputProgress(CallbackParam.DongleUpdDone, ErrorCodes.NoError, GetProgress());
                dongleErr = ErrorCodes.NoError;
            }

            // The image files are removed whatever the outcome. A deletion error is only logged
            // and does not change the result.
            try
            {
                if (File.Exists(txFwPath))
                {
                    File.Delete(txFwPath);
                    CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, Path.GetFileName(txFwPath) + " deleted.");
                }
                if (File.Exists(rxFwPath))
                {
                    File.Delete(rxFwPath);
                    CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, Path.GetFileName(rxFwPath) + " deleted.");
                }
                if (File.Exists(rxFwPath2))
                {
                    File.Delete(rxFwPath2);
                    CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, Path.GetFileName(rxFwPath2) + " deleted.");
                }
            }
            catch (Exception ex)
            {
                CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, ex.Message);
            }

            // After disposal, a ProcessCancel call either finds null or hits the
            // ObjectDisposedException it catches.
            cancellation.Dispose();
            cancellation = null;

            CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, "Update task is terminated");
            // The final message is sent only after cleanup.
            if (dongleErr == ErrorCodes.NoError && headsetErr == ErrorCodes.NoError)
            {
                OutputProgress(CallbackParam.AllUpdDone, ErrorCodes.NoError, GetProgress());
            }
            else
            {
                CallbackParam msg;
                ErrorCodes err;
                // A cancel in either stage takes priority over any other error. For example, if
                // the headset succeeded and the dongle was canceled, Canceled is sent.
                if (dongleErr == ErrorCodes.DongleUpdateJobCanceled || headsetErr == ErrorCodes.DongleUpdateJobCanceled)
                {
                    msg = CallbackParam.Canceled;
                    err = ErrorCodes.DongleUpdateJobCanceled;
                }
                else
                {
                    msg = CallbackParam.Error;
                    // Otherwise the error sent is that of the last stage that started. A dongle
                    // failure is reported even when the headset ran first.
                    if (isHeadsetStarted)
                    {
                        if (isDongleStarted)
                        {
                            err = dongleErr;
                        }
                        else
                        {
                            err = headsetErr;
                        }
                    }
                    else
                    {
                        if (isDongleStarted)
                        {
                            err = dongleErr;
                        }
                        else
                        {
                            err = ErrorCodes.DongleUpdateJobCanceled;
                        }
                    }
                }
                OutputProgress(msg, err, GetProgress());
            }
        });
        return (int)ErrorCodes.NoError;
    }

    /// <summary>
    /// Cancel fw update
    /// </summary>
    public void ProcessCancel()
    {
        // The background task may dispose the token source at the same moment, which is why the
        // disposal exception is swallowed here.
        try
        {
            cancellation?.Cancel();
        }
        catch (ObjectDisposedException)
        {
            // The update task has already finished and released the token source.
        }
        // Both stages are told to cancel, whichever of them is running.
        dongleUpdateObj?.Cancel();
        headsetUpdateObj?.Cancel();
    }

    /// <summary>
    /// Runs one stage. Any exception is logged and turned into DongleUpdateJobError. Close in
    /// finally releases the UpdateCore after success, failure or cancel.
    /// </summary>
    private ErrorCodes UpdateExcute(DllMainArgs args, CancellationToken token, UpdateCore updateCore)
    {
        try
        {
            var ret = updateCore.Update(args, token);
            CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, $"err = {ret}");
            return ret;
        }
        catch (Exception ex)
        {
            CallBackMessageLog.OutputLogExcute(LogTypes.FwUpdateDllLog, ex.Message);
            return ErrorCodes.DongleUpdateJobError;
        }
        finally
        {
            updateCore.Close();
        }
    }

    /// <summary>
    /// Progress handler given to both UpdateCore instances. A stage's own report is clamped to 95,
    /// and a report of 100 starts the timer, which then moves the value toward 99. Example: the
    /// headset reports 100 while the dongle is at 0, so headsetProgress becomes 95 and the caller
    /// sees 47.
    /// </summary>
    private void OutputProgress(InternalProgressArgs args)
    {
        var msg = CallbackParam.Procesing;
        var err = args.ErrorCode;
        if (args.Progress == 100 && !isWaitingReconnect)
        {
            isWaitingReconnect = true;
            waitReconnectTimer!.Change(7000, 7000);
        }
        var prg = Math.Min(args.Progress, 95);
        if (isHeadsetUpdated)
        {
            dongleProgress = prg;
        }
        else
        {
            headsetProgress = prg;
        }
        OutputProgress(msg, err, GetProgress());
    }

    /// <summary>
    /// Final messages pass once, per isNotifiedResult. Intermediate messages always pass, and any
    /// other CallbackParam value is dropped without a callback.
    /// </summary>
    private void OutputProgress(CallbackParam msg, ErrorCodes err, int prog)
    {
        switch (msg)
        {
            case CallbackParam.Error:
            case CallbackParam.Canceled:
            case CallbackParam.AllUpdDone:
                if (isNotifiedResult)
                {
                    return;
                }
                isNotifiedResult = true;
                break;
            case CallbackParam.Procesing:
            case CallbackParam.DongleUpdDone:
            case CallbackParam.HeadsetUpdDone:
                break;
            default:
                return;
        }
        myArgs!.Progress(new ProgressArgs(msg, (int)err, prog));
    }

    /// <summary>
    /// Integer division truncates, so counters of 95 and 0 give 47. The Min keeps the result at or
    /// below 100.
    /// </summary>
    private int GetProgress()
    {
        return Math.Min((dongleProgress + headsetProgress) / 2, 100);
    }
}

/// <summary>
/// The progress form used by UpdateCore reports, which carries no message kind. DllMain converts it
/// to a Procesing message in OutputProgress.
/// </summary>
internal struct InternalProgressArgs
{
    public ErrorCodes ErrorCode;
    public int Progress;
    internal InternalProgressArgs(ErrorCodes err, int prg)
    {
        ErrorCode = err;
        Progress = prg;
    }
}
