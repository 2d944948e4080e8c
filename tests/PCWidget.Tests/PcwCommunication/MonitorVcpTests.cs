/*
 * Checks the per-model VCP tables. It tests which preset modes a model supports, that a model
 * without a table supports nothing, and how preset names saved in profiles map to each model's
 * preset values.
 */
using System;
using PCWidget.Communication;
using Xunit;

namespace PCWidget.Tests.PcwCommunication
{
    public class MonitorVcpTests
    {
        [Theory]
        [InlineData("SDM_U27M90", "CUSTOM2", true)]
        [InlineData("SDM_U27M90", "RPG", false)]
        [InlineData("SDM_27U9M2", "RPG", true)]
        [InlineData("SDM_27Q10S", "RPG", false)]
        [InlineData("SDM_27Q102", "CUSTOM_HDR", true)]
        public void PresetsAreAnalysedAgainstTheModelsTable(string model, string preset, bool supported)
        {
            var presets = MonitorDeviceConfig.GetSupportedVcpParameter("PRESET_MODES", Enum.Parse<CAPABILITY_STRING_MODEL>(model));

            // The same preset can be supported by one model and not by another, as the RPG rows
            // show.
            Assert.Equal(supported, presets.Contains(Enum.Parse<PRESET_MODES>(preset)));
        }

        [Fact]
        public void ModelWithoutTableSupportsNothing()
        {
            Assert.False(MonitorDeviceConfig.IsSupportedVcpCode("PRESET_MODES", CAPABILITY_STRING_MODEL.IGNORE));
            Assert.Empty(MonitorDeviceConfig.GetSupportedVcpCodes(CAPABILITY_STRING_MODEL.IGNORE, MccsCommandType.SET));
        }

        [Fact]
        public void PresetNameInAProfileMapsToTheModelsValue()
        {
            // A stored value can come back under a different name for a given model; here FPS_PLUS
            // comes back as "FPS".
            Assert.Equal("FPS", MonitorDeviceConfig.ConvertToPresetModeTextForProfile(CAPABILITY_STRING_MODEL.SDM_27U9M2, (byte)PRESET_MODES.FPS_PLUS));
            Assert.Equal((byte)PRESET_MODES.FPS_PLUS, MonitorDeviceConfig.ConvertToPresetModeValueForProfile(CAPABILITY_STRING_MODEL.SDM_27Q10L, "FPS_PRO_PLUS"));
            // A preset missing from the model's table has no value, so the conversion throws
            // InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => MonitorDeviceConfig.ConvertToPresetModeValueForProfile(CAPABILITY_STRING_MODEL.SDM_U27M90, "RPG"));
        }
    }
}
