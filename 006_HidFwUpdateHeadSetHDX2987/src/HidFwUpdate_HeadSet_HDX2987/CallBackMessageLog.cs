using System;

namespace HidFwUpdate_HeadSet_HDX2987;
/// <summary>
/// Output log
/// </summary>
public static class CallBackMessageLog
{
    /// <summary>
    /// Output log function
    /// </summary>
    public static Action<string>? OutputLogFunc
    {
        // Forwards to the shared library's delegate, so setting it here or there changes the same
        // log sink.
        get => FwUpdateSharedLib.CallBackMessageLog.OutputLogFunc;
        set => FwUpdateSharedLib.CallBackMessageLog.OutputLogFunc = value;
    }

    /// <summary>
    /// Whether result log is output or not
    /// </summary>
    public static bool IsAirohaResultLogEnable { get; set; } = true;
    /// <summary>
    /// Whether AirohaApiLog is output or not
    /// </summary>
    public static bool IsAirohaApiLogEnable { get; set; } = true;
    /// <summary>
    /// Whether AirohaLog is output or not
    /// </summary>
    public static bool IsAirohaLogEnable { get; set; } = true;

    internal static void OutputLogExcute(LogTypes param, string log)
    {
        if (OutputLogFunc != null)
        {
            // Vendor log types get their type name as a prefix, e.g. "[AirohaLog] text". Any other
            // type is dropped. Nothing is output while OutputLogFunc is null.
            if (param == LogTypes.AirohaResultLog || param == LogTypes.AirohaApiLog || param == LogTypes.AirohaLog)
            {
                log = "[" + param + "] " + log;
                FwUpdateSharedLib.CallBackMessageLog.OutputLogExcute(log);
            }
            else if (param == LogTypes.FwUpdateDllLog)
            {
                FwUpdateSharedLib.CallBackMessageLog.OutputLogExcute(log);
            }
        }
    }

    internal static void OutputVersionLogExcute(bool? isLeft, bool? isDevice, string msg)
    {
        FwUpdateSharedLib.CallBackMessageLog.OutputVersionLogExcute(isLeft, isDevice, msg);
    }

    internal static void OutputUpdateStatusExcute(bool? isLeft = null, string updateMsg = null)
    {
        FwUpdateSharedLib.CallBackMessageLog.OutputUpdateStatusExcute(isLeft, updateMsg);
    }
}
