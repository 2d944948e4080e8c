/*
 * Each test runs an earbuds update from start to end. It builds an encrypted zip holding a dongle
 * image and an earbuds image in a temp folder, and sets an Earbuds object as
 * HidDeviceBase.StandIn. It then starts DllMain.FwUpdate and drains the progress reports from a
 * blocking queue until a final one arrives. The dongle is a FotaDevice attached to DeviceList for
 * the whole test. Dispose takes the dongle off, clears StandIn and deletes the folder. The
 * assertions check the last report and the firmware versions left on the earbuds and on the dongle
 * chip.
 */
using AirohaDeviceControl;
using AirohaSAPI;
using AirohaSAPI.Structures;
using EarbudsDevice;
using EarbudsFwUpdate;
using FirmwareUpdateLib;
using FwUpdateSharedLib;
using PCWidget.Tests.FwHid;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace PCWidget.Tests.FwEarbuds
{
    /// <summary>
    /// 004 updates the earbuds over RACE, then the dongle through 002, on a package made here.
    /// The dongle's vendor SDK and the log sink are process-wide, so these run in the FwHid
    /// collection.
    /// </summary>
    [Collection(FwHidCollection.Name)]
    public class EarbudsFwUpdateTests : IDisposable
    {
        private const ushort VID = 0x054C;
        private const ushort PID = 0x0EC6;
        /// <summary>
        /// Revision written into the earbuds entry by default, and the firmware both earbuds must
        /// report after a full update.
        /// </summary>
        private static readonly Version PackageVersion = new Version(1, 2, 3);
        // Three 4096-byte blocks, the last one short.
        private static readonly byte[] EarbudsImage = Enumerable.Range(0, 10000).Select(i => (byte)(i * 7 + i / 256)).ToArray();

        /// <summary>
        /// The cast keeps only the low byte, so the pattern starts again at index 256 (0xD0 ^ 256 =
        /// 0x1D0, which gives 0xD0).
        /// </summary>
        private static readonly byte[] DongleImage = Enumerable.Range(0, 300).Select(i => (byte)(0xD0 ^ i)).ToArray();

        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own folder, which
        /// Dispose deletes with everything in it.
        /// </summary>
        private readonly string dir = Directory.CreateTempSubdirectory("fwearbuds").FullName;
        /// <summary>
        /// Filled by the default callback that NewDllMain sets and emptied by WaitForEnd; tests
        /// with their own callback still forward each report here.
        /// </summary>
        private readonly BlockingCollection<ProgressArgs> reports = new BlockingCollection<ProgressArgs>();
        private readonly FotaDevice dongle = new FotaDevice { VID = VID, PID = PID, ProductCategory = AirohaProductCategory.AB1565_ULL_DONGLE };

        public EarbudsFwUpdateTests()
        {
            // The dongle chip starts at 1.0.0, below the 1.1.0 dongle entry in the package, and
            // UpdatesEarbudsThenDongle expects 1.1.0 afterwards.
            dongle.Chips[(byte)TargetDevice.DEVICE_DONGLE] = new FotaChip { Version = "1.0.0" };
            DeviceList.Attach(dongle);
        }

        public void Dispose()
        {
            // Cleared first so that a later test in the collection does not reach this test's
            // earbuds.
            HidDeviceBase.StandIn = null;
            DeviceList.Detach(dongle);
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// The returned object is used both for the assertions and for its HciPortName, which
        /// NewDllMain passes as InstanceID.
        /// </summary>
        private Earbuds PlugIn(Version firmware)
        {
            var earbuds = new Earbuds(VID, PID, firmware);
            HidDeviceBase.StandIn = earbuds;
            return earbuds;
        }

        /// <summary>
        /// Each call builds a fresh package, at PackageVersion unless earbudsVersion is given.
        /// Version is the same string that Package passes to PackageFile.Encrypt.
        /// </summary>
        private DllMain NewDllMain(Earbuds earbuds, Action<ProgressArgs> callback = null, Version earbudsVersion = null)
        {
            return new DllMain(new DllMainArgs
            {
                FileName = Package(earbudsVersion ?? PackageVersion),
                IsDecryptionEnable = true,
                Version = "01.02.03",
                VID = VID,
                PID = PID,
                InstanceID = earbuds.HciPortName,
                Callback = callback ?? reports.Add,
            });
        }

        /// <summary>
        /// Each TryTake waits up to 60 s. The loop stops at the first AllUpdDone, Error or
        /// Canceled. If no report comes within that time, it throws instead of returning a partial
        /// list.
        /// </summary>
        private List<ProgressArgs> WaitForEnd()
        {
            var list = new List<ProgressArgs>();
            while (reports.TryTake(out var report, TimeSpan.FromSeconds(60)))
            {
                list.Add(report);
                // The tests then expect a final Msg of CompleteConfirm, UpdateError or
                // UserCancelConfirm, so they rely on that value being one of the three matched
                // here.
                if (report.Msg is CallbackParam.AllUpdDone or CallbackParam.Error or CallbackParam.Canceled)
                {
                    return list;
                }
            }
            throw new TimeoutException("no final report");
        }

        [Fact]
        public void UpdatesEarbudsThenDongle()
        {
            var earbuds = PlugIn(new Version(1, 0, 0));

            // FwUpdate returning true only means the run has started; the outcome comes through
            // the reports.
            Assert.True(NewDllMain(earbuds).FwUpdate());

            var list = WaitForEnd();
            // The tuple compares message, error code and progress at once, so a failure shows all
            // three.
            Assert.Equal((CallbackParam.CompleteConfirm, 0, 100), (list[^1].Msg, list[^1].ErrorCode, list[^1].Progress));
            Assert.Contains(list, r => r.Msg == CallbackParam.HeadsetUpdDone);
            Assert.Equal(PackageVersion, earbuds.LeftFirmware);
            Assert.Equal(PackageVersion, earbuds.RightFirmware);
            Assert.False(earbuds.InFota);
            Assert.Equal("1.1.0", dongle.Chips[(byte)TargetDevice.DEVICE_DONGLE].Version);
        }

        [Fact]
        public void EarbudsAlreadyCurrentGoOnToDongle()
        {
            // The earbuds already match the package, yet the run still reports HeadsetUpdDone and
            // goes on to the dongle.
            var earbuds = PlugIn(PackageVersion);

            Assert.True(NewDllMain(earbuds).FwUpdate());

            var list = WaitForEnd();
            Assert.Equal(CallbackParam.CompleteConfirm, list[^1].Msg);
            Assert.Contains(list, r => r.Msg == CallbackParam.HeadsetUpdDone);
            Assert.False(earbuds.InFota);
        }

        [Fact]
        public void EarbudsNotConnectedEndsInError()
        {
            var earbuds = PlugIn(new Version(1, 0, 0));
            // The update still starts (FwUpdate returns true); the missing link only shows as an
            // UpdateError report with NO_PAIRING.
            earbuds.Connected = false;

            Assert.True(NewDllMain(earbuds).FwUpdate());

            var end = WaitForEnd()[^1];
            Assert.Equal((CallbackParam.UpdateError, (int)ErrorCodes.NO_PAIRING), (end.Msg, end.ErrorCode));
            Assert.False(earbuds.InFota);
        }

        [Fact]
        public void CancelDuringTransferEndsCanceledAndRetryResumes()
        {
            var earbuds = PlugIn(new Version(1, 0, 0));
            // Declared before the lambda so the callback can call Cancel on it; reports arrive
            // only after FwUpdate is called, by which time it is set.
            DllMain dllMain = null;
            bool cancel = true;
            dllMain = NewDllMain(earbuds, report =>
            {
                // The flag makes the cancel happen once, on the first Procesing report with
                // progress above 0, so the second FwUpdate on the same object can finish.
                if (cancel && report.Msg == CallbackParam.Procesing && report.Progress > 0)
                {
                    cancel = false;
                    dllMain.Cancel();
                }
                reports.Add(report);
            });

            Assert.True(dllMain.FwUpdate());
            var canceled = WaitForEnd()[^1];
            Assert.Equal((CallbackParam.UserCancelConfirm, (int)ErrorCodes.CANCELED), (canceled.Msg, canceled.ErrorCode));
            Assert.Equal(new Version(1, 0, 0), earbuds.LeftFirmware);

            // The same DllMain is started again after the cancel and must bring both earbuds to
            // PackageVersion.
            Assert.True(dllMain.FwUpdate());
            Assert.Equal(CallbackParam.CompleteConfirm, WaitForEnd()[^1].Msg);
            Assert.Equal(PackageVersion, earbuds.LeftFirmware);
            Assert.Equal(PackageVersion, earbuds.RightFirmware);
        }

        [Fact]
        public void NewerPackageAfterCancelDuringSubTransferSendsSubFromFirstBlock()
        {
            var earbuds = PlugIn(new Version(1, 0, 0));
            DllMain dllMain = null;
            bool cancel = true;
            dllMain = NewDllMain(earbuds, report =>
            {
                // Main's transfer is done at 37; the first Sub block takes the figure past 40.
                if (cancel && report.Msg == CallbackParam.Procesing && report.Progress > 40)
                {
                    cancel = false;
                    dllMain.Cancel();
                }
                reports.Add(report);
            });

            Assert.True(dllMain.FwUpdate());
            Assert.Equal(CallbackParam.UserCancelConfirm, WaitForEnd()[^1].Msg);

            var newer = new Version(1, 2, 4);
            // The new package goes into its own folder named 1.2.4, so it does not overwrite the
            // first package, and a new DllMain is used.
            Assert.True(NewDllMain(earbuds, earbudsVersion: newer).FwUpdate());
            Assert.Equal(CallbackParam.CompleteConfirm, WaitForEnd()[^1].Msg);
            Assert.Equal(newer, earbuds.LeftFirmware);
            Assert.Equal(newer, earbuds.RightFirmware);
        }

        /// <summary>
        /// Package of the dongle image and the earbuds image, encrypted as 003 has 004 read it.
        /// </summary>
        private string Package(Version earbudsVersion)
        {
            // The second argument of Add comes back as IsTargetRx (see FwDataTests). The dongle
            // image carries a FotaBinHeader, while the earbuds image is added raw.
            var package = new PackageFile()
                .Add("AB1565_dgl", false, PackageFile.Revision(1, 1, 0), FotaBinHeader.Build("DONGLE", "1.1.0", "AB1565", AirohaFotaPackageType.DONGLE, DongleImage))
                .Add("GTW_buds", true, PackageFile.Revision(earbudsVersion.Major, earbudsVersion.Minor, earbudsVersion.Build), EarbudsImage);
            // The zip goes into a subfolder named after the earbuds version. It is encrypted with
            // PackageFile.Key and "01.02.03", the Version that NewDllMain passes.
            return PackageFile.WriteZip(Directory.CreateDirectory(Path.Combine(dir, earbudsVersion.ToString())).FullName, PackageFile.Encrypt(package.Plain(), PackageFile.Key, "01.02.03"));
        }
    }
}
