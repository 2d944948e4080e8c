using System;
using System.IO;
using System.Linq;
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
            public Task<VERSION_COMPARE_RESULT> Check(string url, string fileName, string currentVersion1,
                string currentVersion2 = null, string currentVersion3 = null) =>
                _getUpdaterAvailable(url, fileName, currentVersion1, currentVersion2, currentVersion3);
        }

        /// <summary>
        /// Serves an information file in the README's header form, with one [update] of the given
        /// version, once on a loopback port, and checks the versions against it.
        /// </summary>
        private static async Task<UpdaterBase.VERSION_COMPARE_RESULT> CheckAgainstServedFile(InformationFileUpdater updater,
            string fileName, string eaid, string lineEnd, string bodyVersion, params string[] versions)
        {
            string body = "[update]" + lineEnd + $"<version>{bodyVersion}</version>" + lineEnd +
                $"<updateurl>https://download.example/fw-{bodyVersion}.zip</updateurl>" + lineEnd +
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
            var result = await updater.Check(url + "info.xml", fileName, versions[0], versions.ElementAtOrDefault(1), versions.ElementAtOrDefault(2));
            await serve;
            return result;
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
            string fileName = Path.Combine(Directory.CreateTempSubdirectory("pcwidget-info").FullName, "FwUpInfo");
            var updater = new InformationFileUpdater();

            Assert.Equal(expected, await CheckAgainstServedFile(updater, fileName, eaid, lineEnd, "1.2.0", currentVersion));
            Assert.Equal(expectedUrl, updater.GetDownloadUrl(fileName));
            Directory.Delete(Path.GetDirectoryName(fileName), true);
        }

        /// <summary>
        /// A cancel made while no download runs ends the next download only; the one after it runs.
        /// </summary>
        [Fact]
        public async Task CancelBeforeADownloadEndsThatDownloadOnly()
        {
            string fileName = Path.Combine(Directory.CreateTempSubdirectory("pcwidget-info").FullName, "FwUpInfo");
            var updater = new InformationFileUpdater();
            updater.CancelUpdating();

            Assert.Equal(UpdaterBase.VERSION_COMPARE_RESULT.NO_UPDATE_REQUIRED, await updater.Check("http://127.0.0.1:9/info.xml", fileName, "1.1.0"));
            // The next check asks the (closed) port again instead of ending as cancelled.
            await Assert.ThrowsAsync<System.Net.Http.HttpRequestException>(() => updater.Check("http://127.0.0.1:9/info.xml", fileName, "1.1.0"));
            Directory.Delete(Path.GetDirectoryName(fileName), true);
        }

        /// <summary>
        /// The device checks of MainViewModel (CheckHsFwCanUpdate, CheckMnFwCanUpdate,
        /// CheckMouseFwCanUpdate) cannot run without WPF, so each case builds the versions those
        /// checks pass to GetUpdaterAvailable and checks them against a body in the README's form.
        /// Headset: transmitter, receiver, and the right receiver only while it is connected, from
        /// the HCI firmware version and 2.4 GHz status payloads (version 01.002.003 = 01 02 30 00).
        /// Monitor: high byte.low byte of its raw main/sub value. Mouse and dongle: the hex parts
        /// MouseVersion/DongleVersion give.
        /// </summary>
        [Theory]
        [InlineData("HDX_2960", "0102300001023000", "01", "01.002.003", UpdaterBase.VERSION_COMPARE_RESULT.NO_UPDATE_REQUIRED)]
        [InlineData("HDX_2960", "0102200001023000", "01", "01.002.003", UpdaterBase.VERSION_COMPARE_RESULT.NEWER_VERSION_AVAILABLE)]
        [InlineData("GTW", "010230000102300001022000", "0101", "01.002.003", UpdaterBase.VERSION_COMPARE_RESULT.NEWER_VERSION_AVAILABLE)]
        [InlineData("Monitor", "3007", null, "48.8", UpdaterBase.VERSION_COMPARE_RESULT.NEWER_VERSION_AVAILABLE)]
        [InlineData("Monitor", "3008", null, "48.8", UpdaterBase.VERSION_COMPARE_RESULT.NO_UPDATE_REQUIRED)]
        [InlineData("Monitor", "0105", null, "1.6", UpdaterBase.VERSION_COMPARE_RESULT.NEWER_VERSION_AVAILABLE)]
        [InlineData("Monitor", "0106", null, "1.6", UpdaterBase.VERSION_COMPARE_RESULT.NO_UPDATE_REQUIRED)]
        [InlineData("Mouse", "1.0.0.A", null, "1.0.0.B", UpdaterBase.VERSION_COMPARE_RESULT.NEWER_VERSION_AVAILABLE)]
        [InlineData("Mouse", "1.0.0.B", null, "1.0.0.B", UpdaterBase.VERSION_COMPARE_RESULT.NO_UPDATE_REQUIRED)]
        public async Task DeviceCheckVersionsAgainstTheBody(string device, string current, string status, string bodyVersion,
            UpdaterBase.VERSION_COMPARE_RESULT expected)
        {
            string[] versions;
            switch (device)
            {
                case "HDX_2960":
                case "GTW":
                    var headset = new HeadsetParam();
                    var model = Enum.Parse<MODEL_ID>(device);
                    headset.fwVersion.SetParam(Convert.FromHexString(current), model);
                    headset._2GHzConnectStatus.SetParam(Convert.FromHexString(status), model);
                    var fw = headset.fwVersion;
                    versions = [fw.TxVersion, fw.RxVersion, headset._2GHzConnectStatus.connectionStatusRight == 1 ? fw.RxVersionRight : null];
                    break;
                case "Monitor":
                    var value = new MonitorValueUnion(Convert.ToUInt16(current, 16));
                    versions = [FormattableString.Invariant($"{value.HighByte}.{value.LowByte}")];
                    break;
                default:
                    versions = [current];
                    break;
            }
            string fileName = Path.Combine(Directory.CreateTempSubdirectory("pcwidget-info").FullName, "FwUpInfo");

            Assert.Equal(expected, await CheckAgainstServedFile(new InformationFileUpdater(), fileName, "none", "\n", bodyVersion, versions));
            Directory.Delete(Path.GetDirectoryName(fileName), true);
        }
    }
}
