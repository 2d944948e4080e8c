// DllMain.cs

using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Timers;

namespace FwUpdate_HeadSet
{
    /// <summary>
    /// Public entry point. FwUpdate checks the arguments and starts MainProcessThread. That worker
    /// decrypts and parses the package, then runs the Rx stage and the Tx stage. Meanwhile
    /// ThreadForCallback sends cbParam snapshots to the caller's callback until the worker signals
    /// that it is done.
    /// </summary>
    public class DllMain
    {
        /// <summary>
        /// Length of each half of the check value at the start of the decrypted buffer;
        /// GetUpdateData XORs bytes 0..7 with bytes 8..15, so the buffer needs at least 16 bytes.
        /// </summary>
        private const int SIGNATURE_LENGTH = 8;
        /// <summary>
        /// Serves as the 100 ms period of the progress timer, the callback loop and the port probe,
        /// and also as the factor 100 in cbParamManage.AddOpeBytes.
        /// </summary>
        private const int TIMER_CYCLE_TIME = 100;
        /// <summary>
        /// Expected result of XORing the two signature halves, compared byte for byte with
        /// SequenceEqual.
        /// </summary>
        private readonly byte[] SIG_COMP = new byte[] { 0x48, 0x74, 0x6E, 0x55, 0x70, 0x64, 0x74, 0x00 };

        /// <summary>
        /// Decryption key; MainProcessThread passes a clone of it to GetUpdateData.
        /// </summary>
        private readonly byte[] FK = new byte[]
        {
            0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
            0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
        };

        /// <summary>
        /// FwUpdate sets this to blhost.exe in the executing assembly's directory, and
        /// MainProcessThread passes it to TxUpdate.
        /// </summary>
        private string blHostFullPathName = string.Empty;

        /// <summary>
        /// Written by ProcessCancel on the caller's thread and read by the worker and by the
        /// updaters through GetIsCancelled.
        /// </summary>
        ExclusiveValue<bool> IsCancelled = new ExclusiveValue<bool>(false);
        /// <summary>
        /// Set only in MainProcessThread's finally block; it tells ThreadForCallback to send the
        /// last snapshot and exit.
        /// </summary>
        ExclusiveValue<bool> IsCallBackEnd = new ExclusiveValue<bool>(false);
        /// <summary>
        /// Created by the worker thread and null before that, so an early ProcessCancel only sets
        /// the flag.
        /// </summary>
        cbParamManage? CBPrm;
        cbFunc? myCallBack;

        Queue<int> ByteCountQ = new Queue<int>();
        Object lockByteCountQ = new Object();
        /// <summary>
        /// The getter removes and returns the oldest queued count, or 0 when the queue is empty, so
        /// each stored value is read once; the setter appends, and both lock the queue.
        /// </summary>
        private int OperatedBytes
        {
            get
            {
                int val = 0;

                lock (lockByteCountQ)
                {
                    if (0 < ByteCountQ.Count)
                    {
                        val = ByteCountQ.Dequeue();
                    }
                }
                return val;
            }
            set
            {
                lock (lockByteCountQ)
                {
                    ByteCountQ.Enqueue(value);
                }
            }
        }

        /// <summary>
        /// Each value is a progress percentage: entering a phase raises OperatedProgVal to at least
        /// that number, e.g. Ph12_TxUpdateStart lifts it to 82.
        /// </summary>
        public enum ProcessPhase
        {
            Ph00_UpdateStart                = 0,   
            Ph01_RxUpdateStart              = 1,
            Ph02_Image00TransferStart       = 5,
            Ph03_Image01TransferEnd         = 9,
            Ph04_Image02TransferEnd         = 18,
            Ph05_Image03TransferEnd         = 19,
            Ph06_Image04TransferEnd         = 20,
            Ph07_Image06TransferEnd         = 23,
            Ph08_Image07TransferEnd         = 24,
            Ph09_Image08TransferEnd         = 25,
            Ph10_Image09TransferEnd         = 57,
            Ph11_Image10TransferEnd         = 63,
            Ph12_TxUpdateStart              = 82,
            Ph13_Finished                   = 100,
        }

        /// <summary>
        /// After this long in one phase, the timer adds 1 to the progress, so the value keeps
        /// moving during long phases.
        /// </summary>
        private const int OperatedProgressMillisec = 13000;
        private int OperatedProgVal { get; set; }
        int ElapsedMilliSec = 0;
        int NextMilliSec = OperatedProgressMillisec;
        private ProcessPhase ProcePhase;
        /// <summary>
        /// Raised by the OperatedPhase setter and cleared by OnTimedEvent after it restarts the
        /// phase clock.
        /// </summary>
        private bool PhaseChange = false;

        public struct DllMainArgs
        {
            public string UpDateFileName;
            public string Version;
            public string ComPortName;
            public cbFunc CallBackFunc;
        }
        
        /// <summary>
        /// Returns 0 as soon as the worker thread starts; the update's result reaches the caller
        /// only through the callback. Errors are checked in this order: 100 file missing, 101 empty
        /// version, 102/107 from ArgComCheck, 104 blhost.exe missing, 103 no callback.
        /// </summary>
        public int FwUpdate(DllMainArgs args)
        {
            // Both flags are reset here so that state left over from an earlier run on this
            // instance does not end the new run at once.
            IsCancelled.Set(false);
            IsCallBackEnd.Set(false);

            if (File.Exists(args.UpDateFileName) == false)
            {
                return 100;
            }

            if (string.IsNullOrEmpty(args.Version))
            {
                return 101;
            }

            string regPortMane = string.Empty;
            int err = ArgComCheck(args.ComPortName, ref regPortMane);
            if (err != 0)
            {
                return err;
            }

            // This is an empty string when no port name was given and ArgComCheck accepted a
            // device in the first BL mode instead.
            HciCommunication.TargetPortName = regPortMane;

            blHostFullPathName = Assembly.GetExecutingAssembly().Location;
            blHostFullPathName = Path.GetDirectoryName(blHostFullPathName) ?? string.Empty;
            blHostFullPathName = Path.Combine(blHostFullPathName, "blhost.exe");

            if (File.Exists(blHostFullPathName) == false){
                return 104;
            }

            if (args.CallBackFunc == null)
            {
                return 103;
            }

            myCallBack = args.CallBackFunc;

            Thread thread = new Thread(MainProcessThread)
            {
                Name = "FwUpdate_HeadSet.MainProcessThread"
            };
            // The DllMainArgs struct is boxed and passed to MainProcessThread, which unboxes it.
            thread.Start(args);

            return 0;
        }

        /// <summary>
        /// Callable from any thread. The updaters and the worker poll the flag; the worker then
        /// returns without an error code, so the final snapshot shows UserCancellation with errCode
        /// 1.
        /// </summary>
        public void ProcessCancel()
        {
            IsCancelled.Set(true);
            CBPrm?.SetStatus(cbStatus.UserCancellation);
        }

        /// <summary>
        /// With no name given, TxUpdate.Exist1stBLModeDevice must report a device, or the result is
        /// 107. With a name, the port must open and still be open after a 100 ms wait; an exception
        /// or a closed port gives 102.
        /// </summary>
        private int ArgComCheck(string prmPortName, ref string regPortName)
        {
            if (string.IsNullOrEmpty(prmPortName))
            {
                if (TxUpdate.Exist1stBLModeDevice() == false)
                {
                    return 107;
                }
                regPortName = string.Empty;
            }
            else
            {
                bool existence = false;

                using (var port = new System.IO.Ports.SerialPort(prmPortName))
                {
                    try
                    {
                        port.Open();
                        Thread.Sleep(TIMER_CYCLE_TIME);
                        if (port.IsOpen)
                        {
                            existence = true;
                        }
                        port.Close();
                    }
                    catch (Exception)
                    {
                        return 102;
                    }
                }
                if (!existence)
                {
                    return 102;
                }
                regPortName = prmPortName;
            }
            return 0;
        }

        ///<summary>
        /// メインスレッド
        ///</summary>
        private void MainProcessThread(Object? obj)
        {
            Thread? ThForCallback = null;
            byte[] buf = Array.Empty<byte>();
            int wRet;

            // Created outside the try block so that the finally block can always stop and dispose
            // it.
            System.Timers.Timer tm = new System.Timers.Timer(TIMER_CYCLE_TIME);
            tm.Elapsed += new System.Timers.ElapsedEventHandler(OnTimedEvent);

            try
            {
                DllMainArgs args = (DllMainArgs)obj!;
                // The clone is what goes to GetUpdateData, so the FK field itself is never handed
                // on.
                byte[] key = (byte[])FK.Clone();
                CBPrm = new cbParamManage();
                // Starts this run's progress at phase 0 with a fresh 13 s phase clock before the
                // timer begins ticking.
                SetOperatingPhase(ProcessPhase.Ph00_UpdateStart);
                OperatedProgVal = (int)ProcessPhase.Ph00_UpdateStart;
                ElapsedMilliSec = 0;
                NextMilliSec = OperatedProgressMillisec;
                tm.Start();
                // The callback thread starts before the slow unzip and decrypt, so the caller gets
                // progress from the beginning.
                ThForCallback = new Thread(ThreadForCallback)
                {
                    Name = "FwUpdate_HeadSet.ThreadForCallback"
                };
                ThForCallback.Start();
                int ret = GetUpdateData(args, key, ref buf);
                if (ret != 0)
                {
                    CBPrm.SetErrorCode(ret);
                    return;
                }
                // A cancellation returns without setting an error code; the status set by
                // ProcessCancel is what the final callback reports.
                if (IsCancelled.Get())
                {
                    return;
                }
                
                ImageInfoManage ImageInfoMan = new ImageInfoManage(buf);

                // Header stays null only if parsing it threw; Entries is null if the header or any
                // entry failed to parse.
                if (ImageInfoMan.Header == null)
                {
                    CBPrm.SetErrorCode(201);
                    return;
                }
                if (ImageInfoMan.Entries == null)
                {
                    CBPrm.SetErrorCode(202);
                    return;
                }

                bool MassProduct = false;
                // TxModeConfirm sets MassProduct; when it is true, the whole Rx stage below is
                // skipped.
                wRet = TxUpdate.TxModeConfirm(ref MassProduct);

                if (wRet != 0)
                {
                    CBPrm.SetErrorCode(wRet);
                    return;
                }
                UInt32 sumSize = 0;

                // TotalBytes counts only the images that will be sent. For example, a 100-byte Rx
                // image plus a 300-byte Tx image give 400 normally, but 300 in mass-production
                // mode.
                foreach (var e in ImageInfoMan.Entries)
                {
                    if ((MassProduct) && (e.IsTargetRx)) continue;
                    sumSize += e.size;
                }
                CBPrm.TotalBytes = (int)sumSize;

                // Rx stage: GetUpdateStatus first checks the receiver and may wait for it to wrap
                // up. RxUpdate then runs with the phase and cancel hooks.
                if (MassProduct == false)
                {
                    // Rx更新
                    wRet = GetUpdateStatus();
                    if (wRet != 0)
                    {
                        CBPrm.SetErrorCode(wRet);
                        return;
                    }

                    CallBackMessageLog.Message($"++++++++++ : RX Update Start! ++++++++++");
                    SetOperatingPhase(ProcessPhase.Ph01_RxUpdateStart);
                    RxUpdate RxUpdater = new RxUpdate
                    {
                        NoticePh = SetOperatingPhase
                    };
                    RxUpdater.CancelCheck = GetIsCancelled;

                    wRet = RxUpdater.UpDate(ImageInfoMan, buf);
                    if (wRet != 0)
                    {
                        CBPrm.SetErrorCode(wRet);
                        return;
                    }
                }

                // A second cancel check between the Rx and Tx stages, so a cancel during Rx does
                // not start the Tx update.
                if (IsCancelled.Get())
                {
                    return;
                }
                // Tx更新
                CallBackMessageLog.Message($"++++++++++ : TX Update Start! ++++++++++");
                SetOperatingPhase(ProcessPhase.Ph12_TxUpdateStart);
                TxUpdate TxUpdater = new TxUpdate(blHostFullPathName);
                TxUpdater.NoticePh = SetOperatingPhase;
                TxUpdater.CancelCheck = GetIsCancelled;
                wRet = TxUpdater.UpDate(ImageInfoMan, buf);
                if (wRet != 0)
                {
                    CBPrm.SetErrorCode(wRet);
                    return;
                }
                // Setting the phase to 100 has no effect on what is reported, because SetProg caps
                // it at 99; the Completion status is what sets progress to 100, unless the run was
                // cancelled.
                SetOperatingPhase(ProcessPhase.Ph13_Finished);
                CBPrm.SetStatus(cbStatus.Completion);
            }
            catch
            {
                // Any exception the stages let through is reported as error code 999.
                CBPrm!.SetErrorCode(999);
            }
            finally
            {
                tm.Stop();
                tm.Dispose();
                // Set after the timer stops, so the callback thread sends one final snapshot. Join
                // waits up to 500 ms for that, then returns either way.
                IsCallBackEnd.Set(true);
                ThForCallback?.Join(500);
            }
        }

        /// <summary>
        /// Runs every 100 ms on a timer thread. It restarts the phase clock after a phase change,
        /// lifts the progress to the current phase's value, and adds 1 for each 13 s spent in the
        /// phase.
        /// </summary>
        private void OnTimedEvent(Object? sender, ElapsedEventArgs e)
        {
            if (PhaseChange)
            {
                ElapsedMilliSec = 0;
                NextMilliSec = OperatedProgressMillisec;
                PhaseChange = false;
            }
            if (OperatedProgVal < (int)OperatedPhase)
            {
                OperatedProgVal = (int)OperatedPhase;
            }

            // The check runs before ElapsedMilliSec grows, so the first increment comes when
            // ElapsedMilliSec is 13100, the next at 26100, and so on.
            if (NextMilliSec < ElapsedMilliSec)
            {
                OperatedProgVal++;
                NextMilliSec += OperatedProgressMillisec;
            }
            ElapsedMilliSec += TIMER_CYCLE_TIME;
        }


        /// <summary>
        /// Setting the value raises PhaseChange, so the next timer tick restarts the per-phase
        /// timing.
        /// </summary>
        private ProcessPhase OperatedPhase
        {
            get { return ProcePhase; }
            set
            {
                PhaseChange = true;
                ProcePhase = value;
            }
        }

        private void SetOperatingPhase(ProcessPhase Phase)
        {
            OperatedPhase = Phase;
        }

        private bool GetIsCancelled()
        {
            return IsCancelled.Get();
        }

        ///<summary>
        // コールバック
        ///</summary>
        private void ThreadForCallback()
        {
            try 
            {
                // cnt counts 0 up to 10 over ten sleeps and reports on the eleventh. That gives a
                // progress callback about every 1.1 s.
                int cnt = 0;
                while (true)
                {
                    Thread.Sleep(TIMER_CYCLE_TIME);
                    // Once the worker has finished, one snapshot holding the final status and
                    // errCode is sent, then the loop ends.
                    if (IsCallBackEnd.Get())
                    {
                        myCallBack!.Invoke(CBPrm!.GetParam());
                        break;
                    }
                    if (cnt < 10) 
                    {
                        cnt++;
                    }
                    else
                    {
                        cnt = 0;
                        int curVal = OperatedProgVal;
                        // SetProg ignores the value unless the status is still Progressing, and
                        // caps it at 99.
                        CBPrm!.SetProg(curVal);
                        myCallBack!.Invoke(CBPrm.GetParam());
                    }
                }
            }
            catch
            {
                // If the callback throws, the loop ends and 999 is recorded; this thread sends no
                // further callback.
                CBPrm!.SetErrorCode(999);
            }
            return;
        }

        ///<summary>
        /// Rx更新状態確認
        ///</summary>
        private int GetUpdateStatus()
        {
            // Buffer for the 22-byte update-status reply.
            byte[] getBuf = new byte[22];

            using (var theObj = RxUpdateCommunication.GetOpendRxComObj())
            {
                List<byte> SendData = new List<byte>();

                SendData.Clear();

                // A non-zero result from the status command is passed straight back as the error
                // code.
                Int32 ret = theObj.RxCommandSendReceive1ShotForUpdStat(ref getBuf, null, false);
                if (ret != 0)
                {
                    return ret;
                }
                // A reply starting with 255, 128 counts as success without the further checks.
                if (getBuf[0] == 255 && getBuf[1] == 128)
                {
                    return 0;
                }
                // Any other non-zero first byte fails with 405.
                if (getBuf[0] != 0x00)
                {
                    return 405;
                }
                // A second byte of 0x02 makes the code wait in WrapUpWait before the Rx update
                // goes on; other values pass straight through.
                if (getBuf[1] == 0x02)
                {
                    ret = theObj.WrapUpWait(ref getBuf);
                    if (ret != 0)
                    {
                        return ret;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Reads the first entry of the zip archive in full. Any exception, such as a missing file,
        /// a bad archive or an empty one, is logged and gives null, which GetUpdateData turns into
        /// 302.
        /// </summary>
        private byte[]? GetUnZipData(string fName)
        {
            byte[]? buf = null;

            try
            {
                using (FileStream fs = new FileStream(fName, FileMode.Open, FileAccess.Read))
                {
                    using (var archive = new ZipArchive(fs, ZipArchiveMode.Read))
                    {
                        var e = archive.GetEntry(archive.Entries[0].Name);
                        using (var reader = new BinaryReader(e!.Open()))
                        {
                            buf = reader.ReadBytes((int)e.Length);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CallBackMessageLog.Message(ex.Message);
            }
            return buf;
        }
        /// <summary>
        /// Unzips, decrypts and checks the package; it returns 302, 105 or 106 on failure and
        /// leaves buf null in that case.
        /// </summary>
        private int GetUpdateData(DllMainArgs arg, byte[] k, ref byte[] buf)
        {
            byte[]? fBuf;
            byte[]? matDecBuf;
            buf = null!;

            fBuf = GetUnZipData(arg.UpDateFileName);
            if (fBuf == null)
            {
                return 302;
            }

            // Fewer than 16 bytes could not hold both 8-byte signature halves that the loop below
            // reads.
            if (fBuf.Length < 16)
            {
                return 105;
            }

            Decrypt decrypt = new Decrypt();

            // The IV is the ASCII bytes of the Version argument, so that argument takes part in
            // decryption.
            byte[] iv = Encoding.ASCII.GetBytes(arg.Version);

            matDecBuf = decrypt.Exec(fBuf, k, iv);
            byte[] dDSIG = new byte[SIGNATURE_LENGTH];

            // For i = 0..7, dDSIG[i] is the decrypted byte i XORed with byte i + 8.
            for (int i = 0; i < SIGNATURE_LENGTH; i++)
            {
                dDSIG[i] = (byte)(matDecBuf[i] ^ matDecBuf[i + SIGNATURE_LENGTH]);
            }

            if (dDSIG.SequenceEqual(SIG_COMP) == false)
            {
                return 106;
            }

            // The whole decrypted buffer is returned, signature bytes included; ImageInfoManage
            // counts its offsets from the start of this buffer.
            buf = matDecBuf;

            return 0;
        }

        ///<summary>
        /// パラメータ管理クラス
        ///</summary>
        private class cbParamManage
        {
            /// <summary>
            /// cbParam is a struct, so GetParam returns a copy; a snapshot already passed to the
            /// callback does not change later.
            /// </summary>
            private cbParam param;
            public int TotalBytes { get; set; }
            private int opeBytes;
            public int GetOpeBytes()
            {
                return opeBytes;
            }
            /// <summary>
            /// Only counts while the status is Progressing. progress = 100 * opeBytes / TotalBytes,
            /// e.g. 250 of 1000 gives 25; a total of 0 gives 0.
            /// </summary>
            public void AddOpeBytes(int val)
            {
                if (param.status != cbStatus.Progressing)
                {
                    return;
                }
                opeBytes += val;
                if (TotalBytes != 0)
                {
                    param.progress = TIMER_CYCLE_TIME * opeBytes / TotalBytes;
                }
                else
                {
                    param.progress = 0;
                }
            }

            /// <summary>
            /// Ignored once the status has left Progressing. The cap at 99 means 100 only comes
            /// from SetStatus(Completion).
            /// </summary>
            public void SetProg(int val)
            {
                if (param.status != cbStatus.Progressing)
                {
                    return;
                }

                if (99 < val) { val = 99; }
                param.progress = val;
            }

            public cbParamManage()
            {
                Init();
            }
            public cbParam GetParam()
            {
                return param;
            }

            /// <summary>
            /// UserCancellation forces errCode 1. Completion sets progress to 100 only when errCode
            /// is not 1.
            /// </summary>
            public void SetStatus(cbStatus sts)
            {
                param.status = sts;
                if (sts == cbStatus.UserCancellation)
                {
                    param.errCode = 1;
                }
                if ((param.status == cbStatus.Completion) &&
                    (param.errCode != 1))
                {
                    param.progress = 100;
                }
            }
            /// <summary>
            /// Code 1 keeps the current status, as with a cancellation; any other code switches the
            /// status to Error.
            /// </summary>
            public void SetErrorCode(int code)
            {
                if (code != 1)
                {
                    param.status = cbStatus.Error;
                }
                param.errCode = code;
            }
            /// <summary>
            /// Starts a fresh run: Progressing, zero progress, no error and no byte counts.
            /// </summary>
            public void Init()
            {
                param = new cbParam();
                param.status = cbStatus.Progressing;
                param.progress = 0;
                param.errCode = 0;
                TotalBytes = 0;
                opeBytes = 0;
            }
        }

        public enum cbStatus
        {
            /// <summary>
            /// Completion is 0, so a default cbParam reads as complete; Init sets Progressing
            /// explicitly.
            /// </summary>
            Completion,
            Progressing,
            Error,
            UserCancellation,
        }

        public struct cbParam
        {
            public cbStatus status;
            public int progress;
            public int errCode;
        }

        /// <summary>
        /// Called on the callback thread with a copy of the current cbParam.
        /// </summary>
        public delegate void cbFunc(cbParam prm);
        public delegate void cbMessage(string msg);
    }

}
