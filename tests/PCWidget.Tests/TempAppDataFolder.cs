using System;
using System.IO;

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
