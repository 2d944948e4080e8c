using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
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

        private class InformationFileUpdater : UpdaterBase
        {
            public Task<VERSION_COMPARE_RESULT> Check(string url, string fileName, string currentVersion) =>
                _getUpdaterAvailable(url, fileName, currentVersion);
        }

        /// <summary>
        /// The information file starts with the key lines, each the key followed at once by its
        /// value (__eaidnone); the body after them is digest-checked and chooses the update. A
        /// device older than the body's version gets the update and its URL, an equal one none,
        /// and an unknown __eaid leaves no information at all.
        /// </summary>
        [Theory]
        [InlineData("none", "\n", "1.1.0", UpdaterBase.VERSION_COMPARE_RESULT.NEWER_VERSION_AVAILABLE, "https://download.example/fw-1.2.0.zip")]
        [InlineData("none", "\r\n", "1.1.0", UpdaterBase.VERSION_COMPARE_RESULT.NEWER_VERSION_AVAILABLE, "https://download.example/fw-1.2.0.zip")]
        [InlineData("none", "\n", "1.2.0", UpdaterBase.VERSION_COMPARE_RESULT.NO_UPDATE_REQUIRED, "https://download.example/fw-1.2.0.zip")]
        [InlineData("xor", "\n", "1.1.0", UpdaterBase.VERSION_COMPARE_RESULT.NO_UPDATE_REQUIRED, "")]
        public async Task InformationFileHeaderIsReadAndItsBodyChoosesTheUpdate(string eaid, string lineEnd, string currentVersion,
            UpdaterBase.VERSION_COMPARE_RESULT expected, string expectedUrl)
        {
            string body = "[update]" + lineEnd + "<version>1.2.0</version>" + lineEnd +
                "<updateurl>https://download.example/fw-1.2.0.zip</updateurl>" + lineEnd +
                "<updatecondition>less</updatecondition>" + lineEnd;
            string digest = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(body))).ToLowerInvariant();
            byte[] file = Encoding.UTF8.GetBytes("__eaid" + eaid + lineEnd + "__daidmd5" + lineEnd + "__digest" + digest + lineEnd + body);

            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            string url = $"http://127.0.0.1:{((IPEndPoint)port.LocalEndpoint).Port}/";
            port.Stop();
            using var server = new HttpListener();
            server.Prefixes.Add(url);
            server.Start();
            var serve = Task.Run(async () =>
            {
                var context = await server.GetContextAsync();
                context.Response.ContentLength64 = file.Length;
                await context.Response.OutputStream.WriteAsync(file);
                context.Response.Close();
            });
            string fileName = Path.Combine(Directory.CreateTempSubdirectory("pcwidget-info").FullName, "FwUpInfo");
            var updater = new InformationFileUpdater();

            Assert.Equal(expected, await updater.Check(url + "info.xml", fileName, currentVersion));
            Assert.Equal(expectedUrl, updater.GetDownloadUrl(fileName));
            await serve;
            Directory.Delete(Path.GetDirectoryName(fileName), true);
        }
    }
}
