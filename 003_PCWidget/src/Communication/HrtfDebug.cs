/*
 * Formats HRTF communication failures into one error-log entry, optionally prefixed with the
 * failing caller's name. The entry is capped in length and logged under HrtfCommunicationError.
 */
using PCWidget.Model;
using System.Net.Http;
using System.Text;

namespace PCWidget.Communication
{
    public static class HrtfDebug
    {
        const int MAX_LOG_LENGTH = 256;

        /// <summary>
        /// ログ記録
        /// </summary>
        /// <param name="error">エラー要因</param>
        /// <param name="caller">呼出元の関数名</param>
        public static void SetErrorLog(string error, string caller = null)
        {
            StringBuilder stringBuilder = new StringBuilder();
            if (caller is not null)
            {
                stringBuilder.Append(caller);
                stringBuilder.AppendLine(" is failed. ");
            }
            stringBuilder.AppendLine(error);
            if (stringBuilder.Length > MAX_LOG_LENGTH)
            {
                // Keeps exactly 256 characters: the first 255 plus the final one. For example, a
                // 300-character entry loses 44 characters starting at index 255, so its trailing
                // newline survives.
                stringBuilder.Remove(MAX_LOG_LENGTH - 1, stringBuilder.Length - MAX_LOG_LENGTH);
            }
            Logger.Current.Error(stringBuilder.ToString(), ErrorCode.HrtfCommunicationError);
        }

        public static void SetErrorLog(HttpResponseMessage response, string caller)
        {
            SetErrorLog($"StatusCode={response.StatusCode} ", caller);
        }
    }
}
