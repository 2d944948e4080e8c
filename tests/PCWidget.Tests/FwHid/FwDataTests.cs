/*
 * Tests FwData.GetData, which reads a package zip into an ImageInfoManage. It is given a plain and
 * an encrypted package that should be read, and several missing or damaged ones, each of which
 * must give an error code and null images. A last test checks that lines logged through
 * FwUpdateSharedLib reach the sink set on HidFwUpdate_HeadSet. Each test instance writes into its
 * own temp folder, which Dispose deletes.
 */
using FwUpdateSharedLib;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Xunit;

namespace PCWidget.Tests.FwHid
{
    [Collection(FwHidCollection.Name)]
    public class FwDataTests : IDisposable
    {
        private readonly string dir = Directory.CreateTempSubdirectory("fwdata").FullName;

        public void Dispose() => Directory.Delete(dir, true);

        /// <summary>
        /// The first entry has a false flag and revision 0; the second has a true flag and revision
        /// 1.2.3. The assertions below show how these come back: as IsTargetRx and as whether a
        /// version comparison is required.
        /// </summary>
        private static PackageFile TwoImages() => new PackageFile()
            .Add("TX_IMAGE", false, 0, new byte[] { 1, 2, 3 })
            .Add("AB1577am_du", true, PackageFile.Revision(1, 2, 3), new byte[] { 9, 8, 7, 6 });

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void GetData_ReadsTheImagesOfAPackage(bool encrypted)
        {
            byte[] plain = TwoImages().Plain();
            string file = PackageFile.WriteZip(dir, encrypted ? PackageFile.Encrypt(plain, PackageFile.Key, "01.02.03") : plain);

            // The decryption flag follows the theory data, and "01.02.03" is the same string the
            // package was encrypted with.
            var err = FwData.GetData(file, "01.02.03", encrypted, FwData.GetIDString(0x054C, 0x0EBF), out ImageInfoManage images);

            Assert.Equal(ErrorCodes.OK, err);
            Assert.Equal(2, images.Entries.Length);
            Assert.False(images.Entries[0].IsTargetRx);
            Assert.Equal(new byte[] { 1, 2, 3 }, images.Entries[0].data);
            Assert.False(images.Entries[0].IsVersionCompareRequired);
            Assert.True(images.Entries[1].IsTargetRx);
            // image_name is a char array; the expected string shows the name followed by one NUL
            // character.
            Assert.Equal("AB1577am_du\0", new string(images.Entries[1].image_name));
            Assert.Equal(new byte[] { 9, 8, 7, 6 }, images.Entries[1].data);
            // Revision(1, 2, 3) comes back both as a Version and as the string "1.2.3"; revision 0
            // on the first entry gave no comparison at all.
            Assert.Equal(new Version(1, 2, 3), images.Entries[1].VersionForCompare);
            Assert.Equal("1.2.3", images.Entries[1].VersionString);
            Assert.True(images.Entries[1].IsVersionCompareRequired);
        }

        /// <summary>
        /// Each row holds a file name, the content (null writes nothing), whether to zip it,
        /// whether GetData should decrypt, and the error expected.
        /// </summary>
        public static IEnumerable<object[]> BrokenPackages()
        {
            byte[] plain = TwoImages().Plain();
            byte[] badSignature = (byte[])plain.Clone();
            // Byte 3 of the plain package has all its bits flipped; the package is zipped but not
            // encrypted.
            badSignature[3] ^= 0xFF;
            yield return new object[] { "missing", null, true, false, ErrorCodes.UPD_ERR_FILE_NOT_FOUND };
            yield return new object[] { "not a zip", Encoding.ASCII.GetBytes("plain text"), false, false, ErrorCodes.UPD_ERR_INVALID_FILE };
            yield return new object[] { "bad signature", badSignature, true, false, ErrorCodes.UPD_ERR_INVALID_FILE };
            yield return new object[] { "image cut short", plain[..^2], true, false, ErrorCodes.UPD_ERR_INVALID_FILE };
            // The content is encrypted with a 16-byte key other than PackageFile.Key, and GetData
            // is asked to decrypt it.
            yield return new object[] { "other key", PackageFile.Encrypt(plain, Encoding.ASCII.GetBytes("FEDCBA9876543210"), "01.02.03"), true, true, ErrorCodes.UPD_ERR_INVALID_FILE };
        }

        [Theory]
        [MemberData(nameof(BrokenPackages))]
        public void GetData_RefusesAMissingOrDamagedPackage(string what, byte[] content, bool zipped, bool encrypted, ErrorCodes expected)
        {
            // The file name comes from the row. For "missing" the path is left pointing at a file
            // that is never written, and for zipped content it is replaced by the path WriteZip
            // returns.
            string file = Path.Combine(dir, what + ".zip");
            if (content != null && zipped)
            {
                file = PackageFile.WriteZip(dir, content);
            }
            else if (content != null)
            {
                File.WriteAllBytes(file, content);
            }

            var err = FwData.GetData(file, "01.02.03", encrypted, FwData.GetIDString(0x054C, 0x0EBF), out ImageInfoManage images);

            Assert.Equal(expected, err);
            // Every failure leaves images null as well as returning the code.
            Assert.Null(images);
        }

        [Fact]
        public void LogLinesOfEveryLibraryReachTheSinkTheHostSet()
        {
            var lines = new List<string>();
            // The sink is set only on HidFwUpdate_HeadSet, yet lines sent through
            // FwUpdateSharedLib must reach it, and the HDX2987 library must hold the same
            // delegate.
            HidFwUpdate_HeadSet.CallBackMessageLog.OutputLogFunc = lines.Add;
            try
            {
                FwUpdateSharedLib.CallBackMessageLog.OutputLogExcute("plain");
                FwUpdateSharedLib.CallBackMessageLog.OutputLogExcute(ErrorCodes.UPD_ERR_INVALID_FILE);
                FwUpdateSharedLib.CallBackMessageLog.OutputVersionLogExcute(true, false, "v1");
                FwUpdateSharedLib.CallBackMessageLog.OutputUpdateStatusExcute(updateMsg: "Rebooting...");
                Assert.Same(HidFwUpdate_HeadSet.CallBackMessageLog.OutputLogFunc, HidFwUpdate_HeadSet_HDX2987.CallBackMessageLog.OutputLogFunc);
            }
            finally
            {
                // Reset in finally so that no later test in the collection logs into this list.
                HidFwUpdate_HeadSet.CallBackMessageLog.OutputLogFunc = null;
            }
            // With the sink null, this line is not collected, which is why exactly four lines are
            // expected.
            FwUpdateSharedLib.CallBackMessageLog.OutputLogExcute("dropped");

            Assert.Equal(4, lines.Count);
            Assert.Equal("plain", lines[0]);
            Assert.Contains("UPD_ERR_INVALID_FILE", lines[1]);
            Assert.Contains("v1", lines[2]);
            Assert.Contains("Rebooting...", lines[3]);
        }
    }
}
