using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace PCWidget.Utility
{
    /// <summary>
    /// Trace log of the member that was entered.
    /// </summary>
    public static class LogWrapper
    {
        public static void Info([CallerFilePath] string filePath = "", [CallerMemberName] string memberName = "")
        {
            Trace.WriteLine(string.Format("{0}.{1}", Path.GetFileNameWithoutExtension(filePath), memberName));
        }
    }
}
