using Xunit;

namespace PCWidget.Tests.PcwViewModel
{
    /// <summary>
    /// App Sync keeps its list and its file path in statics, and the file path is taken from the
    /// user's application data folder once; these tests run alone with that folder in a temp
    /// folder.
    /// </summary>
    [CollectionDefinition(Name, DisableParallelization = true)]
    public class PcwViewModelCollection : ICollectionFixture<TempAppDataFolder>
    {
        public const string Name = "PcwViewModel";
    }
}
