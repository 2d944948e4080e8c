/*
 * Tests of the HidFwUpdate_HeadSet library against a HeadsetDevice whose headset chip is target 1
 * (054C/0EBF). FwUpdate returns a code at once; the reports then arrive on the Progress delegate
 * into a blocking queue, which HeadsetDevice.WaitForEnd drains until IsEnd. The assertions check
 * the final report and which firmware bytes were written into each chip.
 */
using FwUpdateSharedLib;
using System.Collections.Concurrent;
using System.Linq;
using Xunit;
using HeadSet = HidFwUpdate_HeadSet;

namespace PCWidget.Tests.FwHid
{
    /// <summary>
    /// 002: headset (GH_M2) and dongle update through the vendor SDK.
    /// </summary>
    [Collection(FwHidCollection.Name)]
    public class HeadsetFwUpdateTests
    {
        /// <summary>
        /// The three kinds that end a run; WaitForEnd stops at the first of them.
        /// </summary>
        private static bool IsEnd(HeadSet.ProgressArgs a) =>
            a.Msg == HeadSet.CallbackParam.AllUpdDone || a.Msg == HeadSet.CallbackParam.Error || a.Msg == HeadSet.CallbackParam.Canceled;

        /// <summary>
        /// Version must be HeadsetDevice.Version, the string that HeadsetDevice.Package encrypts
        /// with.
        /// </summary>
        private static HeadSet.DllMainArgs Args(string file, BlockingCollection<HeadSet.ProgressArgs> reports) => new()
        {
            FileName = file,
            IsDecryptionEnable = true,
            Version = HeadsetDevice.Version,
            VID = 0x054C,
            PID = 0x0EBF,
            Progress = reports.Add,
            DoRxUpdate = true,
        };

        [Fact]
        public void FwUpdate_WritesHeadsetThenDongleAndEndsComplete()
        {
            // Target 1 holds the headset chip and target 0 the dongle.
            using var headset = new HeadsetDevice(0x054C, 0x0EBF, 1);
            var reports = new BlockingCollection<HeadSet.ProgressArgs>();

            var dll = new HeadSet.DllMain();
            int ret = dll.FwUpdate(Args(headset.Package(), reports));

            Assert.Equal(0, ret);
            var list = HeadsetDevice.WaitForEnd(reports, IsEnd);
            dll.ProcessCancel(); // a cancel after the end (the earbuds library does so) changes nothing
            Assert.Equal(HeadSet.CallbackParam.CompleteConfirm, list.Last().Msg);
            Assert.Equal(100, list.Last().Progress);
            var kinds = list.Select(a => a.Msg).ToList();
            // HeadsetUpdDone must come before DongleUpdDone in the report sequence.
            Assert.True(kinds.IndexOf(HeadSet.CallbackParam.HeadsetUpdDone) < kinds.IndexOf(HeadSet.CallbackParam.DongleUpdDone));
            Assert.Equal(HeadsetDevice.HeadsetFw, headset.Device.Chips[1].Firmware);
            Assert.Equal(HeadsetDevice.DongleFw, headset.Device.Chips[0].Firmware);
            Assert.Equal("1.1.0", headset.Device.Chips[1].Version);
        }

        [Fact]
        public void FwUpdate_HeadsetVersionUnreadable_EndsWithErrorAndLeavesTheFirmware()
        {
            // An empty version string makes the headset version unreadable; the run ends in
            // UpdateError with UPD_ERR_OTHER_FAIL and writes nothing to the headset.
            using var headset = new HeadsetDevice(0x054C, 0x0EBF, 1, headsetVersion: "");
            var reports = new BlockingCollection<HeadSet.ProgressArgs>();

            Assert.Equal(0, new HeadSet.DllMain().FwUpdate(Args(headset.Package(), reports)));

            var last = HeadsetDevice.WaitForEnd(reports, IsEnd).Last();
            Assert.Equal(HeadSet.CallbackParam.UpdateError, last.Msg);
            Assert.Equal((int)ErrorCodes.UPD_ERR_OTHER_FAIL, last.ErrorCode);
            Assert.Null(headset.Device.Chips[1].Firmware);
        }

        [Fact]
        public void ProcessCancel_DuringTransfer_EndsCanceledAndLeavesTheFirmware()
        {
            using var headset = new HeadsetDevice(0x054C, 0x0EBF, 1);
            // A 300 ms step slows the transfer, so the cancel lands while it is still running.
            headset.Device.TransferStepMilliseconds = 300;
            var reports = new BlockingCollection<HeadSet.ProgressArgs>();
            var dll = new HeadSet.DllMain();

            Assert.Equal(0, dll.FwUpdate(Args(headset.Package(), reports)));
            // Waits up to 30 s for the first report, which must be Procesing, before cancelling.
            Assert.True(reports.TryTake(out var first, 30000));
            Assert.Equal(HeadSet.CallbackParam.Procesing, first.Msg);
            dll.ProcessCancel();

            var last = HeadsetDevice.WaitForEnd(reports, IsEnd).Last();
            Assert.Equal(HeadSet.CallbackParam.UserCancelConfirm, last.Msg);
            Assert.Equal((int)ErrorCodes.UPD_ERR_USER_CANCEL, last.ErrorCode);
            // Neither the headset nor the dongle has received firmware after the cancel.
            Assert.Null(headset.Device.Chips[1].Firmware);
            Assert.Null(headset.Device.Chips[0].Firmware);
        }

        [Fact]
        public void FwUpdate_DamagedPackage_IsRefusedAtOnce()
        {
            using var headset = new HeadsetDevice(0x054C, 0x0EBF, 1);
            var reports = new BlockingCollection<HeadSet.ProgressArgs>();

            // DamagedPackage flips byte 0 of the plain package. The error is returned straight
            // from FwUpdate, and no report is ever queued.
            int ret = new HeadSet.DllMain().FwUpdate(Args(headset.DamagedPackage(), reports));

            Assert.Equal((int)ErrorCodes.UPD_ERR_INVALID_FILE, ret);
            Assert.Equal(0, reports.Count);
        }
    }
}
