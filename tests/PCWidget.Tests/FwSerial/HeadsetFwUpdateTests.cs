/*
 * Runs the headset firmware updater against a simulated dongle and headset on a COM name, with the
 * dongle's flash kept as a file in a shared state folder. The constructor resets the state mode
 * and writes a flash image with a valid partition table. Each test then creates the dongle it
 * needs, builds an encrypted two-image package with MakePackage, and starts FwUpdate through Run.
 * Argument errors come back from FwUpdate at once; an accepted update reports through callbacks,
 * and WaitEnd picks the final one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading;
using FwUpdate_HeadSet;
using Xunit;

namespace PCWidget.Tests.FwSerial
{
    /// <summary>
    /// FwUpdate_HeadSet against the dongle/headset (pseudo terminal), WMI and blhost stand-ins.
    /// </summary>
    public class HeadsetFwUpdateTests : IDisposable
    {
        private const string Version = "01.02.21";
        private const uint HeaderVersion = 0x01002015; // major 1, minor 2, revision 21
        /// <summary>
        /// Written into the flash partition entry and given to the dongle; the resumed test expects
        /// the TX image in flash at this address.
        /// </summary>
        private const uint TxAppAddress = 0x4000;
        private static readonly byte[] Signature = { 0x48, 0x74, 0x6E, 0x55, 0x70, 0x64, 0x74, 0x00 };

        private readonly string root = Directory.CreateTempSubdirectory("fwhs").FullName;
        private readonly string package;
        private readonly List<DllMain.cbParam> calls = new List<DllMain.cbParam>();
        private readonly ManualResetEventSlim done = new ManualResetEventSlim();
        /// <summary>
        /// The images are 1500 and 1024 bytes long with different seeds, so the RX and TX contents
        /// differ.
        /// </summary>
        private readonly byte[] rxImage = Image(1500, 0x11);
        private readonly byte[] txImage = Image(1024, 0x22);
        /// <summary>
        /// Stays null in tests that need no dongle, and Dispose then skips it.
        /// </summary>
        private HeadsetDongle.HeadsetDongle dongle;

        public HeadsetFwUpdateTests()
        {
            package = Path.Combine(root, "FwUpdater.zip");
            // StateFolder lies outside the temporary root and is not deleted. Each constructor
            // therefore resets the mode and rewrites flash.bin, so one test's dongle state does
            // not reach the next.
            Directory.CreateDirectory(HeadsetDongle.HeadsetDongle.StateFolder);
            HeadsetDongle.HeadsetDongle.SetMode(string.Empty);
            WriteFlash(validPartitionTable: true);
        }

        public void Dispose()
        {
            dongle?.Dispose();
            Directory.Delete(root, true);
        }

        /// <summary>
        /// Bytes are seed + 7*i, wrapping at 256; for example, seed 0x11 gives 0x2D at index 4.
        /// Bytes 0–3 are then replaced by HeaderVersion with its bytes reversed, which is 01 00 20
        /// 15 on a little-endian host.
        /// </summary>
        private static byte[] Image(int size, byte seed)
        {
            byte[] data = new byte[size];
            for (int i = 0; i < size; i++)
            {
                data[i] = (byte)(seed + i * 7);
            }
            BitConverter.GetBytes(HeaderVersion).Reverse().ToArray().CopyTo(data, 0);
            return data;
        }

        /// <summary>
        /// The flash is 64 KiB of 0xFF, with the 1 KiB at 0x1000 cleared for the partition table.
        /// Byte 0x1002 is 1 for a valid table and 200 for the broken one. The entry at 0x100C holds
        /// the name "app", TxAppAddress at 0x1020 and 0x2000 at 0x1024.
        /// </summary>
        private static void WriteFlash(bool validPartitionTable)
        {
            byte[] flash = Enumerable.Repeat((byte)0xFF, 0x10000).ToArray();
            Array.Clear(flash, 0x1000, 0x400);
            flash[0x1000 + 2] = (byte)(validPartitionTable ? 1 : 200);
            Encoding.ASCII.GetBytes("app").CopyTo(flash, 0x1000 + 12);
            BitConverter.GetBytes(TxAppAddress).CopyTo(flash, 0x1000 + 12 + 20);
            BitConverter.GetBytes(0x2000u).CopyTo(flash, 0x1000 + 12 + 24);
            File.WriteAllBytes(Path.Combine(HeadsetDongle.HeadsetDongle.StateFolder, "flash.bin"), flash);
        }

        /// <summary>Update package: signature, header, entries (RX image, TX image), images; encrypted and zipped.</summary>
        private void MakePackage(string encryptVersion)
        {
            var images = new (string name, bool rx, byte[] data)[] { ("rx_app", true, rxImage), ("tx_app", false, txImage) };
            // The header takes 32 bytes, each entry 32, then 16 more, so dataStart = 32 + 64 + 16
            // = 112. The RX image sits at 112, the TX image at 1612, and buf is 2636 bytes long.
            int dataStart = 32 + 32 * images.Length + 16;
            var buf = new byte[dataStart + images.Sum(i => i.data.Length)];
            for (int i = 0; i < 8; i++)
            {
                buf[i] = (byte)(0xA0 + i);
                buf[i + 8] = (byte)(buf[i] ^ Signature[i]);
            }
            BitConverter.GetBytes(1700000000L).CopyTo(buf, 16);
            // PackageFile.Plain leaves bytes 24–27 zero, but this header carries HeaderVersion in
            // reversed byte order.
            BitConverter.GetBytes(HeaderVersion).Reverse().ToArray().CopyTo(buf, 24);
            BitConverter.GetBytes((uint)images.Length).CopyTo(buf, 28);
            int offset = dataStart;
            for (int n = 0; n < images.Length; n++)
            {
                int e = 32 + 32 * n;
                BitConverter.GetBytes((uint)offset).CopyTo(buf, e);
                BitConverter.GetBytes((uint)images[n].data.Length).CopyTo(buf, e + 4);
                Encoding.ASCII.GetBytes(images[n].name).CopyTo(buf, e + 8);
                buf[e + 22] = (byte)(images[n].rx ? 1 : 0);
                // Every entry gets revision 5, whatever its image.
                BitConverter.GetBytes(5u).CopyTo(buf, e + 24);
                images[n].data.CopyTo(buf, offset);
                offset += images[n].data.Length;
            }
            // Decrypt.Exec receives the plain buffer, a 16-byte key and the version's ASCII bytes,
            // and its output is what goes into the zip. A package made for "09.09.09" is refused
            // with ERR_NOT_UD_FILE when Run passes Version.
            byte[] encrypted = new Decrypt().Exec(buf, new byte[16], Encoding.ASCII.GetBytes(encryptVersion));
            using ZipArchive zip = ZipFile.Open(package, ZipArchiveMode.Create);
            using Stream s = zip.CreateEntry("FwUpdater.bin").Open();
            // The using declarations close the entry stream and then the archive when the method
            // returns, before any test reads the zip.
            s.Write(encrypted);
        }

        private int Run(DllMain dll, string fileName, string version, string port, Action<DllMain.cbParam> onCall = null)
        {
            // DllMainArgs is declared without new, so it is a struct, and every one of its fields
            // must be assigned here before it is passed.
            DllMain.DllMainArgs arg;
            arg.UpDateFileName = fileName;
            arg.Version = version;
            arg.ComPortName = port;
            arg.CallBackFunc = p =>
            {
                lock (calls) { calls.Add(p); }
                // onCall runs before done is set, so a test can react to a callback, as the cancel
                // test does with ProcessCancel.
                onCall?.Invoke(p);
                if (p.status != DllMain.cbStatus.Progressing) done.Set();
            };
            return dll.FwUpdate(arg);
        }

        private DllMain.cbParam WaitEnd(int seconds)
        {
            Assert.True(done.Wait(TimeSpan.FromSeconds(seconds)), "no final callback");
            // The short pause lets callbacks that follow the first final one arrive. The last
            // recorded call is returned, which may not be the one that set done.
            Thread.Sleep(300);
            lock (calls) { return calls[calls.Count - 1]; }
        }

        [Fact]
        public void FwUpdate_ResumedUpdate_WritesHeadsetAndDongle_AndCompletes()
        {
            // The dongle and headset are still in update mode from an interrupted update.
            dongle = new HeadsetDongle.HeadsetDongle("COM91", "normal") { TxAppAddress = TxAppAddress, TxBootMode = 1, RxBootMode = 1, RxUpdateState = 1 };
            MakePackage(Version);

            Assert.Equal(0, Run(new DllMain(), package, Version, "COM91"));
            DllMain.cbParam last = WaitEnd(300);

            Assert.Equal((DllMain.cbStatus.Completion, 0, 100), (last.status, last.errCode, last.progress));
            Assert.Contains(calls, p => p.status == DllMain.cbStatus.Progressing);
            Assert.Equal(rxImage, dongle.RxImages["rx_app"].data);
            Assert.Equal(HeaderVersion, dongle.RxVersion);
            // Both boot modes, which the test set to 1, must be back at 0 once the update ends.
            Assert.Equal((0, 0), (dongle.TxBootMode, dongle.RxBootMode));
            byte[] flash = File.ReadAllBytes(Path.Combine(HeadsetDongle.HeadsetDongle.StateFolder, "flash.bin"));
            // The TX image is read back from the flash file at TxAppAddress, bytes 0x4000 up to
            // 0x4000 + 1024.
            Assert.Equal(txImage, flash[(int)TxAppAddress..((int)TxAppAddress + txImage.Length)]);
            Assert.Equal("normal", HeadsetDongle.HeadsetDongle.GetMode());
        }

        [Fact]
        public void FwUpdate_CancelledDuringUpdate_EndsAsUserCancellation()
        {
            dongle = new HeadsetDongle.HeadsetDongle("COM92", "normal") { TxAppAddress = TxAppAddress, TxBootMode = 1, RxBootMode = 1, RxUpdateState = 1 };
            MakePackage(Version);
            var dll = new DllMain();

            // ProcessCancel is called from every Progressing callback, so cancellation is
            // requested as soon as the update reports progress.
            Assert.Equal(0, Run(dll, package, Version, "COM92", p => { if (p.status == DllMain.cbStatus.Progressing) dll.ProcessCancel(); }));
            DllMain.cbParam last = WaitEnd(120);

            Assert.Equal((DllMain.cbStatus.UserCancellation, (int)ErrorCodes.CANCELLED), (last.status, last.errCode));
        }

        [Fact]
        public void FwUpdate_PackageForOtherVersion_EndsWithError()
        {
            dongle = new HeadsetDongle.HeadsetDongle("COM93", "normal") { TxAppAddress = TxAppAddress };
            MakePackage("09.09.09");

            Assert.Equal(0, Run(new DllMain(), package, Version, "COM93"));
            DllMain.cbParam last = WaitEnd(30);

            Assert.Equal((DllMain.cbStatus.Error, (int)ErrorCodes.ERR_NOT_UD_FILE), (last.status, last.errCode));
            // An empty log shows that the package was refused before anything was sent to the
            // dongle.
            Assert.Empty(dongle.Log);
        }

        [Fact]
        public void FwUpdate_DongleFlashUnreadable_EndsWithError()
        {
            // Dongle already in its boot loader (no COM port), but its partition table is broken.
            dongle = new HeadsetDongle.HeadsetDongle("COM94", "1stboot") { TxAppAddress = TxAppAddress };
            // Rewrites flash.bin with byte 0x1002 set to 200, after the constructor wrote a valid
            // table.
            WriteFlash(validPartitionTable: false);
            MakePackage(Version);

            // Run still returns 0 here: the broken table shows up only after the update has
            // started, so it arrives as an Error callback.
            Assert.Equal(0, Run(new DllMain(), package, Version, null));
            DllMain.cbParam last = WaitEnd(60);

            Assert.Equal(DllMain.cbStatus.Error, last.status);
            Assert.NotEqual(0, last.errCode);
        }

        [Theory]
        [InlineData("missing package", (int)ErrorCodes.ERR_ARG_UD_FILE)]
        [InlineData("empty version", (int)ErrorCodes.ERR_ARG_FILE_VER)]
        [InlineData("port that cannot be opened", (int)ErrorCodes.ERR_ARG_COM_INVALID)]
        [InlineData("no port and no boot-loader device", (int)ErrorCodes.ERR_NO_TX_DEVICE)]
        public void FwUpdate_BadArguments_ReturnsErrorCode(string kind, int expected)
        {
            MakePackage(Version);
            string fileName = kind == "missing package" ? package + ".none" : package;
            string version = kind == "empty version" ? string.Empty : Version;
            string port = kind == "no port and no boot-loader device" ? null : "COM99";
            // A dongle is created on COM99 only in the first two cases. The unopenable-port case
            // leaves COM99 without one, and the null-port case creates no dongle at all.
            if (kind != "port that cannot be opened" && port != null)
            {
                dongle = new HeadsetDongle.HeadsetDongle(port, "normal");
            }

            // Only the return value is checked, because these errors come back from FwUpdate
            // directly.
            Assert.Equal(expected, Run(new DllMain(), fileName, version, port));
        }
    }
}
