using Xunit;

namespace PCWidget.Tests.FwHid
{
    /// <summary>
    /// The log sink, the vendor SDK and the folder for temporary images are process-wide, so
    /// these tests run alone. Temporary images go to a temp folder that stands for the user's
    /// application data folder.
    /// </summary>
    [CollectionDefinition(Name, DisableParallelization = true)]
    public class FwHidCollection : ICollectionFixture<TempAppDataFolder>
    {
        public const string Name = "FwHid";
    }
}
