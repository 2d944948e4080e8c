/*
 * Checks that string resources resolve to their key names, that format strings put their values
 * after the key, and that the splash logo resource is an animated PNG that stops.
 */
using System.Linq;
using PCWidget.Communication;
using PCWidget.Properties;
using PCWidget.ViewModel;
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
        public void FormatStrings_ShowTheirValues()
        {
            // 0x30 with 7 is main version M007; the macro slots 0..9 are numbered 1..10.
            Assert.Equal("STR_VERSION M007", MonitorDeviceConfig.GetMainVersionString(new MonitorValueUnion(0x3007)));
            // One label for each MACRO_KEY value from 0 to 9, in order.
            var macros = Enumerable.Range(0, 10).Select(i => new MacroInfo((MACRO_KEY)i).Label).ToList();
            Assert.Equal("STR_MACRO_NUMBER 1", macros[0]);
            Assert.Equal("STR_MACRO_NUMBER 10", macros[9]);
            // Ten distinct labels means no two macro slots share a label.
            Assert.Equal(10, macros.Distinct().Count());
        }

        [Fact]
        public void SplashLogo_IsAnAnimatedPngThatEnds()
        {
            // The main window opens only when the splash animation completes.
            var apng = new LibAPNG.APNG(Resources.INZONE_LOGO_ANIME);

            Assert.False(apng.IsSimplePNG);
            Assert.True(apng.Frames.Count > 1);
            // In APNG a play count of zero means loop forever, so a non-zero count is what lets
            // the animation finish.
            Assert.NotEqual(0u, apng.NumPlays);
        }
    }
}
