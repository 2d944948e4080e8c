using System;
using System.IO;
using Xunit;

namespace PCWidget.Tests.PcwViewModel
{
    /// <summary>
    /// App Sync keeps its list and its file path in statics, and the file path is taken from the
    /// user's application data folder once; these tests run alone with that folder in a temp
    /// folder.
    /// </summary>
    [CollectionDefinition(Name, DisableParallelization = true)]
    public class PcwViewModelCollection : ICollectionFixture<PcwViewModelCollection.AppDataFolder>
    {
        public const string Name = "PcwViewModel";

        public class AppDataFolder : IDisposable
        {
            private readonly string previous = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            public readonly string Path = Directory.CreateTempSubdirectory("pcwvm-appdata").FullName;

            public AppDataFolder()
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
}
