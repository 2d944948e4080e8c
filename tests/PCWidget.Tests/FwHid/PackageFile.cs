/*
 * Builds update-package bytes for tests, then optionally encrypts them and writes them into a zip.
 * Images are queued in order with Add. Plain lays out a 32-byte header, one 32-byte table entry
 * per image, a 16-byte gap and then the image bytes back to back. Encrypt and WriteZip take that
 * result further, and Revision packs version numbers for the entries' revision field.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;

namespace PCWidget.Tests.FwHid
{
    /// <summary>
    /// Builds update packages in the layout FwData.GetData reads.
    /// </summary>
    internal class PackageFile
    {
        /// <summary>
        /// Header bytes 8–15 are this value XORed with bytes 0–7, so XORing the two halves gives it
        /// back.
        /// </summary>
        private static readonly byte[] SIG_COMP = { 0x48, 0x74, 0x6E, 0x55, 0x70, 0x64, 0x74, 0x00 };

        /// <summary>
        /// FwData's package key: 16 zero bytes.
        /// </summary>
        public static readonly byte[] Key = new byte[16];

        private readonly List<(string name, bool isRx, uint revision, byte[] data)> images = new();

        /// <summary>
        /// Returns the same instance so that several Add calls can be chained; Plain lays the
        /// images out in the order they were added.
        /// </summary>
        public PackageFile Add(string name, bool isRx, uint revision, byte[] data)
        {
            images.Add((name, isRx, revision, data));
            return this;
        }

        public byte[] Plain()
        {
            // Example: two images of 100 and 50 bytes give tableEnd = 32 + 64 + 16 = 112, entry
            // offsets of 112 and 212, and a 262-byte result.
            int tableEnd = 32 + 32 * images.Count + 12 + 4;
            byte[] b = new byte[tableEnd];
            for (int i = 0; i < 8; i++)
            {
                b[i] = (byte)(0xA0 + i);
                b[i + 8] = (byte)(b[i] ^ SIG_COMP[i]);
            }
            BitConverter.GetBytes((long)1700000000).CopyTo(b, 16);
            BitConverter.GetBytes(images.Count).CopyTo(b, 28);
            var data = new List<byte>();
            for (int i = 0; i < images.Count; i++)
            {
                int top = 32 + 32 * i;
                BitConverter.GetBytes(tableEnd + data.Count).CopyTo(b, top);
                BitConverter.GetBytes(images[i].data.Length).CopyTo(b, top + 4);
                // A name has 14 bytes before the RX flag at entry byte 22; longer names are
                // overwritten there or run into later fields.
                Encoding.ASCII.GetBytes(images[i].name).CopyTo(b, top + 8);
                b[top + 22] = (byte)(images[i].isRx ? 1 : 0);
                BitConverter.GetBytes(images[i].revision).CopyTo(b, top + 24);
                data.AddRange(images[i].data);
            }
            var all = new List<byte>(b);
            all.AddRange(data);
            return all.ToArray();
        }

        /// <summary>
        /// Uses the 3DES defaults (CBC with PKCS7 padding), so the output is padded up to a
        /// multiple of 8 bytes. The version's ASCII bytes serve as the IV and must be exactly 8
        /// bytes long.
        /// </summary>
        public static byte[] Encrypt(byte[] plain, byte[] key, string version)
        {
            using var des = TripleDES.Create();
            using var encryptor = des.CreateEncryptor(key, Encoding.ASCII.GetBytes(version));
            return encryptor.TransformFinalBlock(plain, 0, plain.Length);
        }

        /// <summary>
        /// Create mode fails if FwUpdater.zip already exists in dir. The archive is disposed before
        /// the path is returned, so the file is complete.
        /// </summary>
        public static string WriteZip(string dir, byte[] content)
        {
            string path = Path.Combine(dir, "FwUpdater.zip");
            using (var archive = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                using var s = archive.CreateEntry("FwUpdater.bin").Open();
                s.Write(content);
            }
            return path;
        }

        /// <summary>
        /// Revision(1, 2, 21) = 0x01000000 | 0x2000 | 0x15 = 0x01002015. Minor and build get 12
        /// bits each, so larger values bleed into the field above.
        /// </summary>
        public static uint Revision(int major, int minor, int build) => (uint)((major << 24) | (minor << 12) | build);
    }
}
