using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace FwUpdateSharedLib
{
    /// <summary>
    /// Reads an update package: the first file of the zip, decrypted when asked, checked by its
    /// signature and parsed into images.
    /// </summary>
    public static class FwData
    {
        private const int SIGNATURE_LENGTH = 8;
        private static readonly byte[] SIG_COMP = new byte[] { 0x48, 0x74, 0x6E, 0x55, 0x70, 0x64, 0x74, 0x00 };

        private static readonly byte[] FK = new byte[]
        {
            0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
            0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
        };

        /// <summary>
        /// Device ID text as it appears in a HID instance ID, for example "VID_054C&amp;PID_0EBF".
        /// </summary>
        public static string GetIDString(ushort vid, ushort pid)
        {
            return $"VID_{vid:X4}&PID_{pid:X4}";
        }

        /// <summary>
        /// Reads the package fileName into images.
        /// With isDecryptionEnable the package is decrypted (TripleDES-CBC) with the package key FK
        /// and the version text as IV.
        /// </summary>
        public static ErrorCodes GetData(string fileName, string version, bool isDecryptionEnable, string idString, out ImageInfoManage images)
        {
            images = null;
            CallBackMessageLog.OutputLogExcute($"GetData {idString} {Path.GetFileName(fileName)} {version}");

            if (File.Exists(fileName) == false)
            {
                CallBackMessageLog.OutputLogExcute("Update file not found.");
                return ErrorCodes.UPD_ERR_FILE_NOT_FOUND;
            }

            byte[] buf = GetUnZipData(fileName);
            if (buf == null || buf.Length < SIGNATURE_LENGTH * 2)
            {
                return ErrorCodes.UPD_ERR_INVALID_FILE;
            }

            if (isDecryptionEnable)
            {
                try
                {
                    buf = Decrypt(buf, FK, Encoding.ASCII.GetBytes(version ?? string.Empty));
                }
                catch (Exception ex)
                {
                    CallBackMessageLog.OutputLogExcute(ex.Message);
                    return ErrorCodes.UPD_ERR_INVALID_FILE;
                }
            }

            // The first 8 bytes XOR the next 8 must give the signature.
            byte[] dDSIG = new byte[SIGNATURE_LENGTH];
            for (int i = 0; i < SIGNATURE_LENGTH && buf.Length >= SIGNATURE_LENGTH * 2; i++)
            {
                dDSIG[i] = (byte)(buf[i] ^ buf[i + SIGNATURE_LENGTH]);
            }
            if (dDSIG.SequenceEqual(SIG_COMP) == false)
            {
                CallBackMessageLog.OutputLogExcute("Update file signature mismatch.");
                return ErrorCodes.UPD_ERR_INVALID_FILE;
            }

            ImageInfoManage imageInfo = new ImageInfoManage(buf);
            if (imageInfo.Entries == null)
            {
                CallBackMessageLog.OutputLogExcute("Update file image table is broken.");
                return ErrorCodes.UPD_ERR_INVALID_FILE;
            }

            images = imageInfo;
            return ErrorCodes.OK;
        }

        private static byte[] GetUnZipData(string fName)
        {
            byte[] buf = null;

            try
            {
                using (FileStream fs = new FileStream(fName, FileMode.Open, FileAccess.Read))
                {
                    using (var archive = new ZipArchive(fs, ZipArchiveMode.Read))
                    {
                        var e = archive.Entries[0];
                        using (var ms = new MemoryStream())
                        {
                            using (var s = e.Open())
                            {
                                s.CopyTo(ms);
                            }
                            buf = ms.ToArray();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CallBackMessageLog.OutputLogExcute(ex.Message);
            }
            return buf;
        }

        private static byte[] Decrypt(byte[] data, byte[] key, byte[] iv)
        {
            // A 16-byte key is two-key TripleDES (K1 K2 K1). The key goes to CreateDecryptor, since
            // the Key property refuses the all-zero key as weak.
            using (TripleDES des = TripleDES.Create())
            using (ICryptoTransform decryptor = des.CreateDecryptor(key, iv))
            {
                return decryptor.TransformFinalBlock(data, 0, data.Length);
            }
        }
    }
}
