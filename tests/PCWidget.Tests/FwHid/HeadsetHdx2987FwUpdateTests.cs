/*
 * Runs the same scenarios as the GH_M2 tests, for the HidFwUpdate_HeadSet_HDX2987 library with the
 * headset as target 6. It adds a package carrying a partner image for a dual-chip headset, and a
 * case where the headset is already at the package version. Errors and cancels here report
 * DongleUpdateJobError and DongleUpdateJobCanceled rather than the UPD_ERR codes of the other
 * library. A damaged package is only required to give a nonzero return.
 */
using FwUpdateSharedLib;
using System.Collections.Concurrent;
using System.Linq;
using Xunit;
using H2 = HidFwUpdate_HeadSet_HDX2987;

namespace PCWidget.Tests.FwHid
{
    /// <summary>
    /// 006: headset (GH_H2, one or two chips) and dongle update through the vendor SDK.
    /// </summary>
    [Collection(FwHidCollection.Name)]
    public class HeadsetHdx2987FwUpdateTests
    {
        // 054C/0FA8 addresses the headset as target 6 and compares versions there.
        private const ushort VID = 0x054C;
        private const ushort PID = 0x0FA8;
        private const byte HEADSET_TARGET = 6;

        private static bool IsEnd(H2.ProgressArgs a) =>
            a.Msg == H2.CallbackParam.AllUpdDone || a.Msg == H2.CallbackParam.Error || a.Msg == H2.CallbackParam.Canceled;

        private static H2.DllMainArgs Args(string file, BlockingCollection<H2.ProgressArgs> reports) => new()
        {
            FileName = file,
            IsDecryptionEnable = true,
            Version = HeadsetDevice.Version,
            VID = VID,
            PID = PID,
            Progress = reports.Add,
            DoRxUpdate = true,
        };

        /// <summary>
        /// Runs once with the headset image alone and once with the partner image placed before it
        /// in the package.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void FwUpdate_WritesHeadsetThenDongleAndEndsComplete(bool dualChip)
        {
            using var headset = new HeadsetDevice(VID, PID, HEADSET_TARGET);
            var reports = new BlockingCollection<H2.ProgressArgs>();

            var dll = new H2.DllMain();
            int ret = dll.FwUpdate(Args(headset.Package(dualChip), reports));

            Assert.Equal(0, ret);
            var list = HeadsetDevice.WaitForEnd(reports, IsEnd);
            dll.ProcessCancel(); // a cancel after the end changes nothing
            Assert.Equal(H2.CallbackParam.CompleteConfirm, list.Last().Msg);
            Assert.Equal(100, list.Last().Progress);
            Assert.Contains(list, a => a.Msg == H2.CallbackParam.HeadsetUpdDone);
            Assert.Equal(HeadsetDevice.HeadsetFw, headset.Device.Chips[HEADSET_TARGET].Firmware);
            // The partner image lands in PartnerFirmware only for the dual-chip package; otherwise
            // that stays null.
            Assert.Equal(dualChip ? HeadsetDevice.PartnerFw : null, headset.Device.Chips[HEADSET_TARGET].PartnerFirmware);
            Assert.Equal(HeadsetDevice.DongleFw, headset.Device.Chips[0].Firmware);
        }

        [Fact]
        public void FwUpdate_HeadsetAlreadyNewest_SkipsItAndEndsComplete()
        {
            // The headset already reports 1.1.0, the package's version, so no headset firmware is
            // written, while the dongle at 1.0.0 is still updated.
            using var headset = new HeadsetDevice(VID, PID, HEADSET_TARGET, headsetVersion: "1.1.0");
            var reports = new BlockingCollection<H2.ProgressArgs>();

            Assert.Equal(0, new H2.DllMain().FwUpdate(Args(headset.Package(), reports)));

            var last = HeadsetDevice.WaitForEnd(reports, IsEnd).Last();
            Assert.Equal(H2.CallbackParam.CompleteConfirm, last.Msg);
            Assert.Null(headset.Device.Chips[HEADSET_TARGET].Firmware);
            Assert.Equal(HeadsetDevice.DongleFw, headset.Device.Chips[0].Firmware);
        }

        [Fact]
        public void FwUpdate_HeadsetVersionUnreadable_EndsWithErrorAndLeavesTheFirmware()
        {
            // An empty version string makes the headset version unreadable; the code expected is
            // DongleUpdateJobError, where the other library gives UPD_ERR_OTHER_FAIL.
            using var headset = new HeadsetDevice(VID, PID, HEADSET_TARGET, headsetVersion: "");
            var reports = new BlockingCollection<H2.ProgressArgs>();

            Assert.Equal(0, new H2.DllMain().FwUpdate(Args(headset.Package(), reports)));

            var last = HeadsetDevice.WaitForEnd(reports, IsEnd).Last();
            Assert.Equal(H2.CallbackParam.UpdateError, last.Msg);
            Assert.Equal((int)ErrorCodes.DongleUpdateJobError, last.ErrorCode);
            Assert.Null(headset.Device.Chips[HEADSET_TARGET].Firmware);
        }

        [Fact]
        public void ProcessCancel_DuringTransfer_EndsCanceledAndLeavesTheFirmware()
        {
            using var headset = new HeadsetDevice(VID, PID, HEADSET_TARGET);
            // Slows each transfer step so the cancel after the first report lands mid-transfer.
            headset.Device.TransferStepMilliseconds = 300;
            var reports = new BlockingCollection<H2.ProgressArgs>();
            var dll = new H2.DllMain();

            Assert.Equal(0, dll.FwUpdate(Args(headset.Package(), reports)));
            Assert.True(reports.TryTake(out var first, 30000));
            Assert.Equal(H2.CallbackParam.Procesing, first.Msg);
            dll.ProcessCancel();

            var last = HeadsetDevice.WaitForEnd(reports, IsEnd).Last();
            Assert.Equal(H2.CallbackParam.UserCancelConfirm, last.Msg);
            // A cancel gives DongleUpdateJobCanceled here, where the other library gives
            // UPD_ERR_USER_CANCEL.
            Assert.Equal((int)ErrorCodes.DongleUpdateJobCanceled, last.ErrorCode);
            Assert.Null(headset.Device.Chips[HEADSET_TARGET].Firmware);
        }

        [Fact]
        public void FwUpdate_DamagedPackage_IsRefusedAtOnce()
        {
            using var headset = new HeadsetDevice(VID, PID, HEADSET_TARGET);
            var reports = new BlockingCollection<H2.ProgressArgs>();

            int ret = new H2.DllMain().FwUpdate(Args(headset.DamagedPackage(), reports));

            // Only a nonzero return is required, not a specific error code, and no report may be
            // queued.
            Assert.NotEqual(0, ret);
            Assert.Equal(0, reports.Count);
        }
    }
}
