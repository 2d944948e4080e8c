using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace PCWidget.Tests
{
    /// <summary>
    /// A temp folder that stands for the user's application data folder (XDG_CONFIG_HOME) while
    /// a collection runs; the previous value comes back afterwards.
    /// </summary>
    public class TempAppDataFolder : IDisposable
    {
        private readonly string previous = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        public readonly string Path = Directory.CreateTempSubdirectory("pcwidget-appdata").FullName;

        /// <summary>
        /// The whole run starts in its own temp folder, so no test writes into the user's folder
        /// (the program's statics, such as the update log file names, take it once).
        /// </summary>
        [ModuleInitializer]
        internal static void UseTempFolderForTheRun()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateTempSubdirectory("pcwidget-run").FullName);
        }

        public TempAppDataFolder()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", previous);
            Directory.Delete(Path, true);
        }
    }
}
