// PartitionTableManage.cs

using System;
using System.Security.Cryptography;

namespace FwUpdate_HeadSet
{
    public class PartitionTableManage
    {
        public static readonly UInt32 PART_TBL_ADDR = 0x1000;
        /// <summary>
        /// A 12-byte header plus room for six 72-byte entries: 12 + 432 = 444 bytes.
        /// </summary>
        public static readonly UInt32 PART_TBL_SIZE = 12 + (72 * 2 * 3);

        private const int MAXIMG_PER_PART = 9;
        private const int PARTNAME_LEN = 16;
        private const int HEADER_SIZE = 12;
        private const int ENTRY_SIZE = 72;

        public PartitionTableManage.PartTableHeader Header;
        public PartitionTableManage.PartTableEntry[] Entries;

        private PartitionTableManage()
        {
        }

        /// <summary>
        /// Entries follow the header back to back, entry n starting at 12 + 72 * n. A buffer too
        /// short for partCnt entries throws on the slice and leaves both Header and Entries null.
        /// </summary>
        public PartitionTableManage(byte[] pBuf)
        {
            try
            {
                Header = new PartTableHeader(pBuf);
                int entryPos = HEADER_SIZE;
                int entryCnt = Header.partCnt;
                Entries = new PartTableEntry[entryCnt];
                for (int ecnt = 0; ecnt < entryCnt; ecnt++)
                {
                    Entries[ecnt] = new PartTableEntry(pBuf[entryPos..(entryPos + ENTRY_SIZE)]);
                    entryPos += ENTRY_SIZE;
                }
            }
            catch (Exception)
            {
                Header = null!;
                Entries = null!;
            }

        }

        public class PartTableHeader
        {
            private const int POS_PART_CNT = 2;
            private const int POS_ACT_IDX = 3;
            private const int POS_VER = 4;

            public readonly bool IsValid;
            public readonly Byte partCnt;
            public readonly Byte actPartIdx;
            public readonly Byte version;
            private PartTableHeader()
            {
            }

            /// <summary>
            /// partCnt, actPartIdx and version are single bytes at offsets 2, 3 and 4.
            /// </summary>
            public PartTableHeader(byte[] buf)
            {
                partCnt = buf[POS_PART_CNT];
                actPartIdx = buf[POS_ACT_IDX];
                version = buf[POS_VER];
                IsValid = true;
            }
        }
        public class PartTableEntry
        {
            private const int POS_NAME = 0;
            private const int POS_ADDR = 20;
            private const int POS_SIZE = 24;
            private const int POS_OFFSET_TOP = 28;

            public readonly bool IsValid;
            public readonly UInt32 stAddr;
            public readonly UInt32 size;
            public readonly Char[] name = new Char[PARTNAME_LEN];
            public readonly UInt32[] imgOffset = new UInt32[MAXIMG_PER_PART];
            private PartTableEntry()
            {
            }

            /// <summary>
            /// A buffer shorter than 72 bytes returns early, leaving IsValid false and all numbers
            /// zero.
            /// </summary>
            public PartTableEntry(byte[] buf)
            {
                if (buf.Length < ENTRY_SIZE)
                {
                    return;
                }

                // The 16 name bytes are widened straight to chars.
                for (int namePos = 0; namePos < name.Length; namePos++)
                {
                    name[namePos] = (char)(buf[POS_NAME + namePos]);
                }
                stAddr = BitConverter.ToUInt32(buf, POS_ADDR);
                size = BitConverter.ToUInt32(buf, POS_SIZE);
                // Nine UInt32 image offsets fill bytes 28..63 of the entry; bytes 64..71 are not
                // read.
                int pos = POS_OFFSET_TOP;
                for (int idx = 0; idx < MAXIMG_PER_PART; idx++) 
                {
                    imgOffset[idx] = BitConverter.ToUInt32(buf, pos);
                    pos += sizeof(UInt32);
                }
                IsValid = true;
            }

            /// <summary>
            /// Trailing NUL padding is removed from the 16-character name.
            /// </summary>
            public string GetStringName()
            {
                string wrkStr = new string(name).TrimEnd('\0');
                return wrkStr;
            }
        }

    }
}
