using System;

namespace FwUpdateSharedLib
{
    /// <summary>
    /// イメージ情報解析クラス.
    /// Layout of the (decrypted) package: a 32-byte header (date at 16, version at 24 big-endian,
    /// image count at 28), one 32-byte entry per image from offset 32, 12 reserved bytes and the
    /// header CRC. Each image's data lies at the offset its entry gives.
    /// </summary>
    public class ImageInfoManage
    {
        private const int TOPHDR_SIZE = 32;
        private const int ENTRY_SIZE = 32;
        private const int POSTRSV_SIZE = 12;
        private const int IMAGENAME_SIZE = 12;

        private const int POS_CNT = 28;

        public ImageInfoManage.ImageEntry[] Entries;

        public ImageInfoManage(byte[] pBuf)
        {
            try
            {
                uint num_image = BitConverter.ToUInt32(pBuf, POS_CNT);
                // The header CRC follows the entries; reading it makes sure the entry table fits
                // in the buffer before any entry is allocated.
                int pos = TOPHDR_SIZE + ENTRY_SIZE * (int)num_image + POSTRSV_SIZE;
                BitConverter.ToUInt32(pBuf, pos);
                Entries = new ImageEntry[num_image];
                for (int i = 0; i < Entries.Length; i++)
                {
                    Entries[i] = new ImageEntry(i, pBuf);
                }
            }
            catch (Exception)
            {
                Entries = null;
            }
        }

        public class ImageEntry
        {
            private const int POS_OFFSET = 0;
            private const int POS_SIZE = 4;
            private const int POS_NAME = 8;
            private const int POS_TX_RX = 22;
            private const int POS_REV = 24;

            public readonly char[] image_name = new char[IMAGENAME_SIZE];
            public readonly bool IsTargetRx;
            public readonly byte[] data;

            /// <summary>
            /// Image version (major bits 24-31, minor bits 12-23, build bits 0-11 of the entry's
            /// revision); null when the entry carries no revision.
            /// </summary>
            public readonly Version VersionForCompare;

            /// <summary>
            /// VersionForCompare as text, for example "1.2.3"; empty when there is none.
            /// </summary>
            public readonly string VersionString = string.Empty;

            /// <summary>
            /// True when the entry carries a revision that the device's version can be compared
            /// with.
            /// </summary>
            public readonly bool IsVersionCompareRequired;

            public ImageEntry(int idx, byte[] pbuf)
            {
                int top = TOPHDR_SIZE + idx * ENTRY_SIZE;
                byte[] wrkBuf = pbuf[top..(top + ENTRY_SIZE)];
                uint offset = BitConverter.ToUInt32(wrkBuf, POS_OFFSET);
                uint size = BitConverter.ToUInt32(wrkBuf, POS_SIZE);
                for (int i = 0; i < image_name.Length; i++)
                {
                    image_name[i] = (char)(wrkBuf[POS_NAME + i]);
                }
                IsTargetRx = wrkBuf[POS_TX_RX] != 0;
                uint revision = BitConverter.ToUInt32(wrkBuf, POS_REV);
                if (revision != 0)
                {
                    VersionForCompare = new Version((int)((revision >> 24) & 0xff), (int)((revision >> 12) & 0xfff), (int)(revision & 0xfff));
                    VersionString = VersionForCompare.ToString();
                    IsVersionCompareRequired = true;
                }
                data = new byte[(int)size];
                Array.Copy(pbuf, offset, data, 0, data.Length);
            }
        }
    }
}
