/*
 * Headset packet format shared by commands and events. Byte 0 is the packet type and bytes 1 to 3
 * are filled by each subclass. These are followed by the key ID, address, event ID, event type,
 * transaction ID, parameters and a trailing checksum. Parsing and ToArray use the same fixed
 * offsets, so a packet with n parameter bytes is n+12 long. Command and event subclasses differ
 * only in their header bytes and in where checksumming starts.
 */
using PCWidget.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PCWidget.ViewModel
{
    public abstract class HciPacket : HciPacketBase
    {
        /// <summary>
        /// Sony Key ID
        /// </summary>
        public ushort SonyKeyID { get; set; }
        /// <summary>
        /// イベントID
        /// </summary>
        public EVENT_ID EventID { get; set; }
        /// <summary>
        /// イベントタイプ
        /// </summary>
        public EVENT_TYPE EventType { get; set; }
        /// <summary>
        /// 取引ID
        /// </summary>
        public ushort TransactionID { get; set; }
        /// <summary>
        /// チェックサム
        /// </summary>
        public byte CheckSum { get; set; }
        /// <summary>ソースデバイス</summary>
        public ADDRESS SrcID
        {
            get
            {
                // The address byte packs the destination in the high nibble and the source in the
                // low nibble: 0x21 gives DstID 2 and SrcID 1.
                return (ADDRESS)(byte)(address & 0x0f);
            }
            set
            {
                // Only the low nibble changes: setting SrcID 3 on 0x21 gives 0x23.
                address = (byte)(address & 0xf0 | ((byte)value & 0x0f));
            }
        }
        /// <summary>宛先デバイス</summary>
        public ADDRESS DstID
        {
            get
            {
                return (ADDRESS)(byte)(address >> 4);
            }
            set
            {
                address = (byte)(((byte)value & 0x0f) << 4 | (address & 0x0f));
            }
        }

        private byte address;

        /// <summary>
        /// Default key ID set by the parameterless constructor; parsed packets keep whatever bytes
        /// 4 and 5 held.
        /// </summary>
        public static readonly ushort SONY_KEY_ID_VALUE = 0xc396;

        public HciPacket()
        {
            this.SonyKeyID = SONY_KEY_ID_VALUE;
        }

        public HciPacket(IReadOnlyList<byte> data)
            : base(data)
        {
            // Twelve bytes is the size with no parameters. Everything between index 11 and the
            // last byte is parameters, so a 14-byte packet has 2 parameter bytes and its checksum
            // at index 13.
            if (data.Count < 12)
            {
                throw new ArgumentException();
            }
            SonyKeyID = (ushort)(data[5] << 8 | data[4]);
            address = data[6];
            EventID = (EVENT_ID)data[7];
            EventType = (EVENT_TYPE)data[8];
            TransactionID = (ushort)(data[10] << 8
                | data[9]);
            Param = data.Skip(11).Take(data.Count - 12).ToArray();
            CheckSum = data.Last();
        }

        public override byte[] ToArray()
        {
            // ParamLength is written as stored and CheckSum as last assigned; neither is
            // recomputed here from Param.
            var param = Param ?? new byte[0];

            var packet = new byte[param.Length + 12];
            // Bytes 1 to 3 stay zero here and are filled by the subclass override.
            packet[0] = (byte)HciPacketType;
            packet[4] = (byte)(SonyKeyID & 0xff);
            packet[5] = (byte)(SonyKeyID >> 8);
            packet[6] = address;
            packet[7] = (byte)EventID;
            packet[8] = (byte)EventType;
            packet[9] = (byte)(TransactionID & 0xff);
            packet[10] = (byte)(TransactionID >> 8);
            packet[packet.Length - 1] = CheckSum;

            Array.Copy(param, 0, packet, 11, param.Length);

            return packet;
        }

        protected byte GetCheckSum(int headerLength)
        {
            // Sums the serialized bytes from headerLength up to, but not including, the checksum
            // byte and keeps the low 8 bits. The stored CheckSum therefore never affects the
            // result; a sum of 0x1F3 gives 0xF3.
            var packet = ToArray();
            int sum = 0;
            for (int i = headerLength; i < packet.Length - 1; i++)
            {
                sum = sum + packet[i];
            }
            return (byte)(sum & 0xff);
        }

        public abstract byte GetCheckSum();
    }

    internal class HciCommandPacket : HciPacket
    {
        /// <summary>
        /// コマンドコード
        /// </summary>
        public ushort OCF
        {
            get
            {
                // The opcode splits into a 6-bit OGF in the top bits and a 10-bit OCF in the low
                // bits. The default 0xfc00 is OGF 0x3f with OCF 0, and setting OCF 5 gives 0xfc05.
                return (ushort)(opcode & 0x3ff);
            }
            set
            {
                opcode = (ushort)((opcode & 0xfc00) | (value & 0x3ff));
            }
        }

        /// <summary>
        /// グループコード
        /// </summary>
        public byte OGF
        {
            get
            {
                return (byte)(opcode >> 10);
            }
            set
            {
                opcode = (ushort)(((value & 0x3f) << 10)
                    | (opcode & 0x3ff));
            }
        }

        private ushort opcode = 0xfc00;

        public HciCommandPacket()
        {
            HciPacketType = HCI_PACKET_TYPE.COMMAND;
        }

        /// <summary>
        /// The base constructor has already checked for 12 bytes, so header bytes 1 to 3 are
        /// present.
        /// </summary>
        public HciCommandPacket(IReadOnlyList<byte> data) : base(data)
        {
            opcode = (ushort)(data[2] << 8
                | data[1]);
            ParamLength = data[3];
        }

        public override byte[] ToArray()
        {
            var packet = base.ToArray();
            packet[1] = (byte)(opcode & 0xff);
            packet[2] = (byte)(opcode >> 8);
            packet[3] = ParamLength;
            return packet;
        }

        public override byte GetCheckSum()
        {
            // CheckSum計算開始バイト番号（HCIヘッダーの次）
            return GetCheckSum(4);
        }
    }

    internal class HciEventPacket : HciPacket
    {
        public const byte EVENT_CODE_VALUE = 0xff;
        public const byte DUMMY_VALUE = 0x00;

        /// <summary>
        /// イベントコード
        /// </summary>
        public byte EventCode { get; set; }
        /// <summary>
        /// ダミー
        /// </summary>
        public byte Dummy { get; set; }

        public HciEventPacket()
        {
            HciPacketType = HCI_PACKET_TYPE.EVENT;
            EventCode = EVENT_CODE_VALUE;
            Dummy = DUMMY_VALUE;
        }

        public HciEventPacket(IReadOnlyList<byte> data) : base(data)
        {
            EventCode = data[1];
            ParamLength = data[2];
            Dummy = data[3];
        }

        public override byte[] ToArray()
        {
            var packet = base.ToArray();
            packet[1] = EventCode;
            packet[2] = ParamLength;
            packet[3] = Dummy;
            return packet;
        }

        /// <summary>
        /// For events, index 3 is the Dummy byte, so it is included in the sum.
        /// </summary>
        public override byte GetCheckSum()
        {
            // CheckSum計算開始バイト番号（HCIヘッダーの次）
            return GetCheckSum(3);
        }

        /// <summary>
        /// 送られてきたパケットがヘッドセットから返されたものかどうかを判定する
        /// </summary>
        /// <param name="otherPacket">送信するデータのパケット</param>
        /// <returns>trueの場合、送ったデータを受け取った可能性が高い</returns>
        public bool IsSameTransactionPacket(HciEventPacket otherPacket)
        {
            //イベントID、イベントタイプ、取引IDを確認し、違う場合は別物
            if (EventID != otherPacket.EventID || EventType != otherPacket.EventType
                || TransactionID != otherPacket.TransactionID)
            {
                return false;
            }
            // Address, key ID and parameters are ignored; a null otherPacket throws
            // NullReferenceException.
            return true;
        }
    }
}
