/*
 * Writes HRTF errors to the debug log under the tag "Hrtf_" plus the caller's name; a null caller
 * gives just "Hrtf_".
 */
using System.Net.Http;

namespace PCWidget.Communication
{
    /// <summary>
    /// デバック画面に表示するログを記録
    /// </summary>
    public static class HrtfDebug
    {
        /// <summary>
        /// エラーログの記録
        /// </summary>
        /// <param name="error"></param>
        public static void SetErrorLog(string error, string caller = null)
        {
            Debug.DebugUtil.Log("Hrtf_" + caller, "Error = " + error, "デバック");
        }

        public static void SetErrorLog(HttpResponseMessage response, string caller)
        {
            // Reads the response body synchronously through .Result and blocks until the whole
            // body has arrived.
            Debug.DebugUtil.Log("Hrtf_" + caller, "Error = " + response.Content.ReadAsStringAsync().Result, "デバック");
        }
    }
}
