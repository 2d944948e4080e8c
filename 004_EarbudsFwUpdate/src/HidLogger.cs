/*
 * Formats one HID exchange as a line with a direction tag and hex bytes, for example "[Race-Send]
 * 0A 1B" for bytes 0x0A and 0x1B sent on RACE. The error code and message are added only when an
 * error is given.
 */
using FwUpdateSharedLib;
using System;

namespace EarbudsFwUpdate
{
    /// <summary>
    /// HIDのログ情報
    /// </summary>
    public static class HidLogger
    {
        /// <summary>
        /// ログ出力
        /// </summary>
        /// <param name="isRace">Raceプロトコルログ</param>
        /// <param name="isSend">送信判定</param>
        /// <param name="data">送信データ</param>
        /// <param name="error">Error種別</param>
        /// <param name="msg">エラーメッセージ</param>
        public static void OutputLog(bool isRace, bool isSend, byte[] data, ErrorCodes error, string msg = null)
        {
            // 通信ログ
            var log =  $"[{(isRace ? "Race" : "HCI")}-{(isSend ? "Send" : "Recv")}] {BitConverter.ToString(data).Replace("-", " ")}";

            // エラーログ
            if (error == ErrorCodes.NoError)
            {
                CallBackMessageLog.OutputLogExcute(log ?? "");
            }
            else
            {
                // For an error, the integer value of the code and the optional message follow the
                // hex dump.
                CallBackMessageLog.OutputLogExcute($"{log} (error：{(int)error}) {msg ?? String.Empty}");
            }
        }
    }
}
