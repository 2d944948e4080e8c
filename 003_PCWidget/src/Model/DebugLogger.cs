/*
 * Gives the process one shared debug logger. Every method is marked Conditional on
 * DEBUG_OPTION_ENABLE, so calls to them, including evaluation of their arguments, are left out of
 * builds without that symbol; the bodies shown are empty.
 */
using System.Diagnostics;
using PCWidget.Communication;

namespace PCWidget.Model
{
    public class DebugLogger
    {
        public static DebugLogger Current { get; } = new DebugLogger();

        public bool Enabled { get; set; }

        #region Methods

        [Conditional("DEBUG_OPTION_ENABLE")]
        public void WriteLine(string message)
        {

        }

        [Conditional("DEBUG_OPTION_ENABLE")]
        public void WriteLine(string format, params object[] args)
        {
        }

        [Conditional("DEBUG_OPTION_ENABLE")]
        public void HciSend(byte[] data, bool success, string logHeader)
        {
        }

        [Conditional("DEBUG_OPTION_ENABLE")]
        public void HciReceive(byte[] data, string logHeader)
        {

        }

        [Conditional("DEBUG_OPTION_ENABLE")]
        internal void VCPCommand(MccsCommand command, bool success, int errorCode = 0)
        {
        }

        [Conditional("DEBUG_OPTION_ENABLE")]
        public void Flush()
        {
        }

        #endregion
    }
}
