// ImageInfo.cs

using System;

namespace FwUpdate_HeadSet
{
    /// <summary>
    /// イメージ情報解析クラス.
    /// </summary>
    public class ImageInfoManage
    {
        /// <summary>
        /// Package layout: a 32-byte top header, then num_image entries of 32 bytes each, then 12
        /// reserved bytes, then a CRC32.
        /// </summary>
        private const int TOPHDR_SIZE = 32;
        private const int ENTRY_SIZE = 32;
        private const int POSTRSV_SIZE = 12;
        private const int IMAGENAME_SIZE = 12;

        public ImageInfoManage.InfoHeader Header;
        public ImageInfoManage.ImageEntry[] Entries;

        /// <summary>
        /// If parsing the header throws, Header stays null and Entries is null; if any entry
        /// throws, only Entries is null. DllMain maps these to errors 201 and 202.
        /// </summary>
        public ImageInfoManage(byte[] pBuf)
        {
            try
            {
                Header = new InfoHeader(pBuf);
                Entries = new ImageEntry[Header.num_image];
                for (int i = 0; i< Entries.Length; i++)
                {
                    Entries[i] = new ImageEntry(i, pBuf);
                }
            }
            catch (Exception)
            {
                Entries = null!;
            }
        }
        public class NumericVersion
        {
            int Maj;
            int Min;
            int Rev;

            private NumericVersion()
            {
            }

            /// <summary>
            /// Splits the packed version into fields: bits 24–31 give Maj, 12–23 give Min, 0–11
            /// give Rev. For example, 0x01002003 gives 1, 2, 3.
            /// </summary>
            public NumericVersion(uint pSrc)
            {
                Maj = (int)((pSrc >> 24) & 0xff);
                Min = (int)((pSrc >> 12) & 0xfff);
                Rev = (int)((pSrc >> 0) & 0xfff);
            }
        }
        public class InfoHeader
        {
            private const int POS_DATE = 16;
            private const int POS_VER = 24;
            private const int POS_CNT = 28;

            public readonly bool IsValid;
            public readonly DateTime date;
            public readonly uint version;
            public readonly uint num_image;
            public readonly uint crc32;
            InfoHeader()
            {
            }
            /// <summary>
            /// Reads the date at byte 16 as Unix seconds, with DateTime in UTC. The four version
            /// bytes at 24 are reversed before BitConverter, so they are read in the opposite byte
            /// order from the other fields. The image count is at byte 28. The CRC offset follows
            /// the entry table: 3 images give 32 + 96 + 12 = 140.
            /// </summary>
            public InfoHeader(byte[] buf)
            {
                Int64 utime = BitConverter.ToInt64(buf, POS_DATE);
                date = DateTimeOffset.FromUnixTimeSeconds(utime).DateTime;
                byte[] verbuf = (byte[])buf[POS_VER..POS_CNT].Clone();
                Array.Reverse(verbuf);
                version = BitConverter.ToUInt32(verbuf);
                num_image = BitConverter.ToUInt32(buf, POS_CNT);
                int pos = TOPHDR_SIZE + ENTRY_SIZE * (int)num_image + POSTRSV_SIZE;
                crc32 = BitConverter.ToUInt32(buf, pos);
                IsValid = true;
            }

            public NumericVersion GetNumericVersion()
            {
                return new NumericVersion(version);
            }
        }

        public class ImageEntry
        {
            private const int POS_OFFSET = 0;
            private const int POS_SIZE = 4;
            private const int POS_NAME = 8;
            private const int POS_TX_RX = 22;
            private const int POS_IN_EXT = 23;
            private const int POS_REV = 24;
            private const int POS_CRC = 28;

            public readonly bool IsValid;
            public readonly uint offset;
            public readonly uint size;
            public readonly char[] image_name = new char[IMAGENAME_SIZE];
            public readonly bool IsTargetRx;
            public readonly bool IsTargetExt;
            public readonly uint revision;
            public readonly uint crc32;
            public readonly byte[] data;
            private ImageEntry()
            {
            }
            
            /// <summary>
            /// Entry idx starts at 32 + 32 * idx. Its offset and size locate the image inside the
            /// whole package buffer. A slice or copy past the end throws, and the ImageInfoManage
            /// constructor catches it.
            /// </summary>
            public ImageEntry(int idx, byte[] pbuf)
            {
                int top = TOPHDR_SIZE + idx * ENTRY_SIZE;
                byte[] wrkBuf = pbuf[top..(top + ENTRY_SIZE)];
                if (wrkBuf.Length < ENTRY_SIZE)
                {
                    throw new System.Exception();
                }
                offset = BitConverter.ToUInt32(wrkBuf, POS_OFFSET);
                size = BitConverter.ToUInt32(wrkBuf, POS_SIZE);
                // Each of the 12 name bytes is widened straight to a char.
                for (int i = 0; i < image_name.Length; i++)
                {
                    image_name[i] = (char)(wrkBuf[POS_NAME + i]);
                }
                // Any non-zero flag byte counts as true.
                IsTargetRx = wrkBuf[POS_TX_RX] != 0;
                IsTargetExt = wrkBuf[POS_IN_EXT] != 0;
                revision = BitConverter.ToUInt32(wrkBuf, POS_REV);
                crc32 = BitConverter.ToUInt32(wrkBuf, POS_CRC);
                data = new byte[(int)size];
                Array.Copy(pbuf, offset, data, 0, data.Length);
                IsValid = true;
            }
            /// <summary>
            /// Trailing NUL padding is removed from the 12-character name.
            /// </summary>
            public string GetStringName()
            {
                string wrkStr = new string(image_name).TrimEnd('\0');
                return wrkStr;
            }
        }
    }
}
