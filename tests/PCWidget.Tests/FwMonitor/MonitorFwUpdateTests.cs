/*
 * Drives the monitor firmware updater end to end inside a per-test temporary tree. The constructor
 * points DllMain's static data paths at that tree and lays out a tool folder whose batch files
 * name HubFW/old.bin. MakePackage zips text files into the package, and Run starts FwUpdate and
 * records every callback. FwUpdate's return value reports the argument and package checks at once.
 * The outcome of an accepted update arrives later through callbacks, and the first non-Progressing
 * one releases done.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Threading;
using FwUpdate_Monitor;
using Xunit;

namespace PCWidget.Tests.FwMonitor
{
    public class MonitorFwUpdateTests : IDisposable
    {
        private const string Version = "0000000000000000000000000000010a";
        /// <summary>
        /// A new, uniquely named folder for each test instance; Dispose deletes it with everything
        /// in it.
        /// </summary>
        private readonly string root = Directory.CreateTempSubdirectory("fwmon").FullName;
        private readonly string package;
        private readonly string tool;
        /// <summary>
        /// Filled from the update callback, which may run on another thread, so each Add is done
        /// under a lock.
        /// </summary>
        private readonly List<DllMain.cbParam> calls = new List<DllMain.cbParam>();
        private readonly ManualResetEventSlim done = new ManualResetEventSlim();

        public MonitorFwUpdateTests()
        {
            // These paths are static, so each test instance sets them again before its run.
            DllMain.AppDataPath = Path.Combine(root, "app");
            DllMain.ProgramDataPath = Path.Combine(root, "prog");
            package = Path.Combine(root, "app", "Maker", "Product", "MnMainUpdater.zip");
            tool = Path.Combine(root, "prog", "Maker", "Product", "GLHubUpdateToolCli");
            Directory.CreateDirectory(Path.GetDirectoryName(package));
            Directory.CreateDirectory(Path.Combine(tool, "HubFW"));
            File.WriteAllText(Path.Combine(tool, "Update.bat"), "call UpdateScaler.bat\r\n");
            // The batch files point the tool at HubFW/old.bin. The success test expects old.bin to
            // be gone afterwards and a Scaler.log in HubFW that names the package image.
            File.WriteAllText(Path.Combine(tool, "UpdateScaler.bat"), "@echo off\r\nset ScalerFwPath1=HubFW/old.bin\r\nGLHubUpdateToolCli.exe %ScalerFwPath1%\r\n");
            File.WriteAllText(Path.Combine(tool, "HubFW", "old.bin"), "old");
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        /// <summary>
        /// Entries are written as text, so "scaler image" becomes a 12-byte entry. The using
        /// declaration closes the archive when the method returns, before Run opens it.
        /// </summary>
        private void MakePackage(params (string name, string text)[] files)
        {
            using ZipArchive zip = ZipFile.Open(package, ZipArchiveMode.Create);
            foreach (var (name, text) in files)
            {
                using StreamWriter writer = new StreamWriter(zip.CreateEntry(name).Open());
                writer.Write(text);
            }
        }

        private int Run(string fileName, string version)
        {
            var arg = new DllMain.DllMainArgs();
            arg.UpDateFileName = fileName;
            arg.Version = version;
            // Any status other than Progressing counts as the end of the update and releases done.
            arg.CallBackFunc = p => { lock (calls) { calls.Add(p); } if (p.status != DllMain.cbStatus.Progressing) done.Set(); };
            // With this target and model, a Scaler_ file is accepted and a Hub_ file fails with
            // ERR_TARGET_CHECK.
            arg.TargetNum = 2;
            arg.Model = DllMain.MonitorModel._27U25M;
            return new DllMain().FwUpdate(arg);
        }

        [Fact]
        public void FwUpdate_FlashesScalerThroughTool_AndCompletes()
        {
            // The program's monitor updaters hand 001 the hook that writes its lines to the monitor log.
            _ = PCWidget.Communication.FwUpdaterDownloader.MonitorSub;
            MakePackage(("Scaler_M9_0110.bin", "scaler image"));

            // A return of 0 only means the request was accepted; the update itself goes on after
            // FwUpdate returns.
            Assert.Equal(0, Run(package, Version));
            Assert.True(done.Wait(TimeSpan.FromSeconds(30)));

            Assert.Contains(calls, p => p.status == DllMain.cbStatus.Progressing && p.progress < 100);
            DllMain.cbParam last = calls[calls.Count - 1];
            Assert.Equal(DllMain.cbStatus.Completion, last.status);
            Assert.Equal(100, last.progress);
            // 12 is the length of "scaler image", the entry's contents.
            Assert.StartsWith("Scaler_M9_0110.bin 12 bytes", File.ReadAllText(Path.Combine(tool, "HubFW", "Scaler.log")));
            Assert.False(File.Exists(Path.Combine(tool, "HubFW", "old.bin")));
            // This log lies in the user's real application-data folder, outside the temporary
            // tree, so Dispose does not remove it.
            Assert.Contains("Scaler Update Start", File.ReadAllText(Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Sony\INZONE Hub\MnSubUpLog.txt")));
        }

        [Fact]
        public void FwUpdate_ToolFailing_EndsWithToolError()
        {
            // An empty image makes the tool run fail, so the update ends with an Error callback
            // instead of Completion.
            MakePackage(("Scaler_M9_0110.bin", ""));

            Assert.Equal(0, Run(package, Version));
            Assert.True(done.Wait(TimeSpan.FromSeconds(30)));

            DllMain.cbParam last = calls[calls.Count - 1];
            Assert.Equal(DllMain.cbStatus.Error, last.status);
            Assert.Equal((int)ErrorCodes.ERR_TOOL_RETURN_ERR_CORD, last.errCode);
        }

        [Theory]
        [InlineData("missing package", (int)ErrorCodes.ERR_ARG_UD_FILE)]
        [InlineData("empty version", (int)ErrorCodes.ERR_ARG_FILE_VER)]
        [InlineData("hub file for scaler target", (int)ErrorCodes.ERR_TARGET_CHECK)]
        [InlineData("two files", (int)ErrorCodes.ERR_MULTIPLE_DATA)]
        [InlineData("not a zip", (int)ErrorCodes.ERR_UNZIP_FAIL)]
        public void FwUpdate_BadInput_ReturnsErrorCode(string kind, int expected)
        {
            string version = Version;
            string fileName = package;
            switch (kind)
            {
                // This path is never created.
                case "missing package": fileName = package + ".none"; break;
                // The package is valid, so only the empty version can cause the error.
                case "empty version": MakePackage(("Scaler_M9.bin", "x")); version = string.Empty; break;
                case "hub file for scaler target": MakePackage(("Hub_0110.bin", "x")); break;
                case "two files": MakePackage(("Scaler_M9.bin", "x"), ("Scaler_M3.bin", "y")); break;
                // A text file at the package path cannot be unzipped.
                case "not a zip": File.WriteAllText(package, "plain text"); break;
            }

            Assert.Equal(expected, Run(fileName, version));
            // Each case fails before an update starts, so the code comes straight back from
            // FwUpdate and no callback is made.
            Assert.Empty(calls);
        }
    }
}
