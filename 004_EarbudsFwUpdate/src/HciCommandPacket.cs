/*
 * Represents an HCI command packet. Its 16-bit opcode splits into a 6-bit OGF (bits 15-10) and a
 * 10-bit OCF (bits 9-0). HciPacket supplies the shared body and checksum, and this class fills the
 * 4-byte command header at indexes 1-3.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EarbudsFwUpdate
{
    /// <summary>
    /// HCI Commandパケットクラス
    /// </summary>
    class HciCommandPacket : HciPacket
    {
        // OGFとOCFを展開して持つメソッド群
        // Bit15-10:OGF
        // Bit9-0  :OCF
        private UInt16 opcode = 0xFC00;

        public UInt16 OCF
        {
            get
            {
                // Example: opcode 0xFC05 reads as OCF 5.
                return (UInt16)(opcode & 0x3FF);
            }
            set
            {
                // Only the low 10 bits of value are kept, so 0x405 is stored as OCF 0x005; the OGF
                // bits stay unchanged.
                opcode = (UInt16)((opcode & 0xFC00) | (value & 0x3FF));
            }
        }

        public byte OGF
        {
            get
            {
                return (byte)(opcode >> 10);
            }
            set
            {
                // The value is masked to 6 bits, so OGF 0x3F produces the default high bits
                // 0xFC00.
                opcode = (UInt16)(((value & 0x3F) << 10) | (opcode & 0x3FF));
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public HciCommandPacket() : base()
        {
            HciPacketType = HCI_PACKET_TYPE.COMMAND;
        }

        /// <summary>
        /// デバイスからの受信データをもとに初期化を行うコンストラクタです。
        /// </summary>
        /// <param name="data">デバイスから受信したバイト列</param>
        public HciCommandPacket(IReadOnlyList<byte> data) : base(data)
        {
            // The opcode is little-endian in bytes 1-2, and byte 3 is the length the receiver
            // added to the 4-byte header.
            opcode = (UInt16)((data[2] << 8) | data[1]);
            ParamLength = data[3];
        }

        #region メソッド
        public override byte[] ToArray()
        {
            var packet = base.ToArray();

            packet[1] = (byte)(opcode & 0x00FF);
            packet[2] = (byte)(opcode >> 8);
            // ParamLength is written as stored; it is not recomputed from Param here.
            packet[3] = ParamLength;

            return packet;
        }

        public override byte GetCheckSum()
        {
            // Index 4 skips the command header, so the sum covers the key ID through the
            // parameters and excludes the trailing checksum byte.
            return base.GetCheckSum(4);
        }
        #endregion

    }
}
