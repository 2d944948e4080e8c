using PCWidget.Properties;
using Xunit;

namespace PCWidget.Tests.PcwResources
{
    public class PcwResourcesTests
    {
        [Fact]
        public void StringResources_GiveEachKeyItsOwnName()
        {
            Assert.Equal("STR_APP_NAME", StringResources.STR_APP_NAME);
        }

        [Fact]
        public void SplashLogo_IsAnAnimatedPngThatEnds()
        {
            // The main window opens only when the splash animation completes.
            var apng = new LibAPNG.APNG(Resources.INZONE_LOGO_ANIME);

            Assert.False(apng.IsSimplePNG);
            Assert.True(apng.Frames.Count > 1);
            Assert.NotEqual(0u, apng.NumPlays);
        }
    }
}
