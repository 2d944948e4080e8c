using System;
using PCWidget.Communication;
using PCWidget.ViewModel;
using Xunit;

namespace PCWidget.Tests.PcwStart
{
    /// <summary>
    /// The 24-hour cycle gives each FwUpdaterDownloader the model of its connected device
    /// (SetHeadsetServiceID, SetMonitorServiceID, SetMouseServiceID, SetKeyboardServiceID) and
    /// then asks it for an update; the model decides which update information is fetched and
    /// stored. A model without updates has none.
    /// </summary>
    public class UpdateCheckChoiceTests
    {
        [Theory]
        [InlineData("Headset", "GH_M2", @"\GHM2FwUpInfo")]
        [InlineData("Headset", "HDX_2960", @"\FwUpInfo")]
        [InlineData("Headset", "GTW", @"\GTWFwUpInfo")]
        [InlineData("Headset", "GH_H2", @"\H2FwUpInfo")]
        [InlineData("Headset", "GH_IE", null)]
        [InlineData("Headset", "32", null)]
        [InlineData("MonitorMain", "SDM_27Q10S", @"\MnPzUpInfo")]
        [InlineData("MonitorSub", "SDM_F27M30", @"\MnFhdSubUpInfo")]
        [InlineData("MonitorSub", "SDM_27U9M2", null)]
        [InlineData("MouseMouse", "HDX_2991_DONGLE_BOOTLOADER", @"\yy2991MouseFwUpInfo")]
        [InlineData("MouseDongle", "HDX_2991_MOUSE", @"\yy2991DongleFwUpInfo")]
        [InlineData("MouseMouse", "HDX_2992", null)]
        [InlineData("Keyboard", "HDX_2992_BOOTLOADER", @"\yy2992FwUpInfo")]
        [InlineData("Keyboard", "INVALID", null)]
        public void ModelOfTheConnectedDeviceChoosesItsUpdateInformation(string updater, string model, string expectedEnd)
        {
            FwUpdaterDownloader downloader = updater switch
            {
                "Headset" => FwUpdaterDownloader.Headset,
                "MonitorMain" => FwUpdaterDownloader.MonitorMain,
                "MonitorSub" => FwUpdaterDownloader.MonitorSub,
                "MouseMouse" => FwUpdaterDownloader.MouseMouse,
                "MouseDongle" => FwUpdaterDownloader.MouseDongle,
                _ => FwUpdaterDownloader.Keyboard,
            };
            switch (updater)
            {
                case "Headset":
                    downloader.SetHeadsetServiceID((byte)Enum.Parse<MODEL_ID>(model));
                    break;
                case "MonitorMain":
                case "MonitorSub":
                    downloader.SetMonitorServiceID(Enum.Parse<CAPABILITY_STRING_MODEL>(model));
                    break;
                case "MouseMouse":
                case "MouseDongle":
                    downloader.SetMouseServiceID(Enum.Parse<PID>(model));
                    break;
                default:
                    downloader.SetKeyboardServiceID(Enum.Parse<PID>(model));
                    break;
            }

            var fileName = downloader.FwUpdateInformationFileName;

            if (expectedEnd == null)
            {
                Assert.Null(fileName);
            }
            else
            {
                Assert.EndsWith(expectedEnd, fileName);
            }
        }
    }
}
