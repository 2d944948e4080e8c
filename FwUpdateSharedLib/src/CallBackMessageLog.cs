using System;

namespace FwUpdateSharedLib
{
    /// <summary>
    /// The one log sink of the firmware-update libraries. The host program sets OutputLogFunc;
    /// every library writes through it, and nothing is written while it is null.
    /// </summary>
    public static class CallBackMessageLog
    {
        /// <summary>
        /// ログ出力時に呼び出されるメソッド
        /// </summary>
        public static Action<string> OutputLogFunc { get; set; }

        /// <summary>
        /// ログ出力を実行
        /// </summary>
        /// <param name="log">ログの内容</param>
        public static void OutputLogExcute(string log)
        {
            OutputLogFunc?.Invoke(log);
        }

        /// <summary>
        /// エラーコードのログ出力を実行
        /// </summary>
        public static void OutputLogExcute(ErrorCodes error)
        {
            OutputLogExcute($"ErrorCode={(int)error}({error})");
        }

        /// <summary>
        /// Version log. isLeft: left (true), right (false) or not applicable (null).
        /// isDevice: version read from the device before (true) or after (false) the update, or
        /// the package version (null).
        /// </summary>
        public static void OutputVersionLogExcute(bool? isLeft, bool? isDevice, string msg)
        {
            string kind = isDevice == null ? "Package" : (isDevice == true ? "Device" : "Updated");
            OutputLogExcute($"[Version{SideName(isLeft)}][{kind}] {msg}");
        }

        /// <summary>
        /// Update status log. isLeft: left (true), right (false) or not applicable (null).
        /// </summary>
        public static void OutputUpdateStatusExcute(bool? isLeft = null, string updateMsg = null)
        {
            OutputLogExcute($"[UpdateStatus{SideName(isLeft)}] {updateMsg}");
        }

        private static string SideName(bool? isLeft)
        {
            return isLeft == null ? string.Empty : (isLeft == true ? "(L)" : "(R)");
        }
    }
}
