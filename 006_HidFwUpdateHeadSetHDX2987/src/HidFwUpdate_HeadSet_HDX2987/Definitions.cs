using System;

namespace HidFwUpdate_HeadSet_HDX2987;
/// <summary>
/// Kinds of progress report. The last three are the host's names for the final reports.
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
/// Arguments of DllMain.FwUpdate. FileName is the update package; FwUpdate later overwrites
/// FileName, FileName2 and IsVersionCompareRequired for the image it is writing.
/// </summary>
public class DllMainArgs
{
    public string FileName;
    /// <summary>
    /// Partner chip image of a dual-chip headset; empty for one chip.
    /// </summary>
    public string FileName2 = string.Empty;
    public string Version;
    public bool IsDecryptionEnable;
    public ushort VID;
    public ushort PID;
    public bool DoRxUpdate;
    public bool IsVersionCompareRequired;
    public Action<ProgressArgs> Progress;
}
