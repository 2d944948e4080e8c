using System;
using System.Diagnostics;
using System.IO;

namespace FwUpdate_HeadSet.blHost
{
    public class blHostBase
    {
        protected string TargetExeFileName { get; set; } = default!;

        protected blHostBase() { }

        public string ExecBlHost(string arg)
        {
            string result = string.Empty;
            try
            {
                if (!File.Exists(TargetExeFileName))
                {
                    return result;
                }

                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = TargetExeFileName;
#if DEBUG
                startInfo.CreateNoWindow = false;
#else
                startInfo.CreateNoWindow = true;
#endif
                startInfo.UseShellExecute = false;
                startInfo.Arguments = arg;
                startInfo.RedirectStandardOutput = true;

                using (Process proc = Process.Start(startInfo)!)
                {
                    result = proc?.StandardOutput.ReadToEnd() ?? String.Empty;
                    proc?.WaitForExit();
                }
            }
            catch (Exception ex)
            {
                CallBackMessageLog.Message(ex.Message);
            }
            return result;
        }
    }
}
