using System;

namespace HidFwUpdate_HeadSet
{
    /// <summary>
    /// Kinds of progress report. The last three are the host's and the earbuds library's names
    /// for the final reports.
    /// </summary>
    public enum CallbackParam
    {
        Procesing,
        Error,
        Canceled,
        DongleUpdDone,
        HeadsetUpdDone,
        AllUpdDone,
        CompleteConfirm = AllUpdDone,
        UpdDone = AllUpdDone,
        UpdateError = Error,
        UserCancelConfirm = Canceled,
    }

    /// <summary>
    /// Kinds of log line.
    /// </summary>
    internal enum LogTypes
    {
        FwUpdateDllLog,
        AirohaLog,
        AirohaApiLog,
        AirohaResultLog,
    }

    /// <summary>
    /// Arguments of DllMain.FwUpdate. FileName is the update package; FwUpdate later overwrites it
    /// with the path of the image it is writing.
    /// </summary>
    public class DllMainArgs
    {
        public string FileName;
        public string Version;
        public bool IsDecryptionEnable;
        public ushort VID;
        public ushort PID;
        public bool DoRxUpdate;
        public Action<ProgressArgs> Progress;
    }
}
