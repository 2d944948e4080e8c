using System;
using System.IO;
using Xunit;

namespace PCWidget.Tests.FwHid
{
    /// <summary>
    /// The log sink, the vendor SDK and the folder for temporary images are process-wide, so
    /// these tests run alone. Temporary images go to a temp folder that stands for the user's
    /// application data folder.
    /// </summary>
    [CollectionDefinition(Name, DisableParallelization = true)]
    public class FwHidCollection : ICollectionFixture<FwHidCollection.AppDataFolder>
    {
        public const string Name = "FwHid";

        public class AppDataFolder : IDisposable
        {
            private readonly string previous = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            public readonly string Path = Directory.CreateTempSubdirectory("fwhid-appdata").FullName;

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
