// Stand-in for cmd.exe running the monitor tool set's Update.bat, which starts GLHubUpdateToolCli to flash
// the monitor's hub, scaler and MT9052 chip. It is started as "cmd.exe /c cd/d <folder> & Update.bat <hub>
// <scaler> <mt9052> <com>", reads the firmware file each selected stage batch names, and writes the stage
// log files the library waits for into HubFW. Exit code 0 = all stages written, 1 = batch file missing,
// 2 = firmware file missing or empty.
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace GLHubUpdateToolCli
{
    internal static class Program
    {
        private static readonly string[] StageBatch = { "UpdateHub.bat", "UpdateScaler.bat", "UpdateMT9052.bat" };
        private static readonly string[] StagePath = { "set HubFwPath1=", "set ScalerFwPath1=", "set MT9052FwPath1=" };
        private static readonly string[] StageLog = { "Hub.log", "Scaler.log", "MT9052.log" };

        private static int Main(string[] args)
        {
            string folder = args[Array.IndexOf(args, "cd/d") + 1];
            int batIndex = Array.IndexOf(args, "&") + 1;
            if (File.Exists(Path.Combine(folder, args[batIndex])) == false)
            {
                return 1;
            }
            string verInfo = Path.Combine(folder, "VerInfo.txt");
            string version = File.Exists(verInfo) ? File.ReadAllText(verInfo).Trim() : string.Empty;
            string hubFw = Path.Combine(folder, "HubFW");
            bool scalerDone = false;
            for (int stage = 0; stage < StageBatch.Length; stage++)
            {
                if (args[batIndex + 1 + stage] != "true")
                {
                    continue;
                }
                string batch = Path.Combine(folder, StageBatch[stage]);
                if (File.Exists(batch) == false)
                {
                    return 1;
                }
                string line = File.ReadAllLines(batch).FirstOrDefault(l => l.StartsWith(StagePath[stage]));
                string fwFile = line == null ? null : Path.Combine(folder, line.Substring(StagePath[stage].Length).Replace('\\', '/'));
                if (fwFile == null || File.Exists(fwFile) == false || new FileInfo(fwFile).Length == 0)
                {
                    return 2;
                }
                byte[] image = File.ReadAllBytes(fwFile);
                if (stage == 2 && scalerDone)
                {
                    File.WriteAllText(Path.Combine(hubFw, "Reboot.log"), "Reboot" + Environment.NewLine);
                }
                File.WriteAllText(Path.Combine(hubFw, StageLog[stage]), string.Format("{0} {1} bytes SHA256 {2} Version {3}{4}",
                    Path.GetFileName(fwFile), image.Length, Convert.ToHexString(SHA256.HashData(image)), version, Environment.NewLine));
                scalerDone |= stage == 1;
            }
            return 0;
        }
    }
}
