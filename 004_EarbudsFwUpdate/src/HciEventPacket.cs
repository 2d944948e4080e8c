/*
 * Represents an HCI event packet: a header of type, event code, parameter length and a dummy byte,
 * followed by the HciPacket body. Packets built with the parameterless constructor start with
 * event code 0xFF and dummy 0x00; 0xFF is the only event code ReceiveData accepts.
 */
using System.Collections.Generic;
using System.Linq;

namespace EarbudsFwUpdate
{
    /// <summary>
    /// HCI Eventパケットクラス
    /// </summary>
    class HciEventPacket : HciPacket
    {
        /// <summary>
        /// イヤホンから返ってくるデータはEvent Codeが常に0xFF
        /// </summary>
        public const byte EVENT_CODE_VALUE = 0xFF;

        public const byte DUMMY_VALUE = 0x00;

        public byte EventCode { get; set; }
        public byte Dummy { get; set; }

        #region コンストラクタ
        public HciEventPacket() : base()
        {
            HciPacketType = HCI_PACKET_TYPE.EVENT;
            EventCode = EVENT_CODE_VALUE;
            Dummy = DUMMY_VALUE;
        }

        /// <summary>
        /// デバイスからの受信データをもとに初期化を行うコンストラクタです。
        /// </summary>
        /// <param name="data">デバイスから受信したバイト列</param>
        public HciEventPacket(IReadOnlyList<byte> data) : base(data)
        {
            // Byte 2 is the length the receiver adds to its 3-byte header, so the dummy byte at
            // index 3 is counted inside it.
            EventCode = data[1];
            ParamLength = data[2];
            Dummy = data[3];
        }
        #endregion

        #region メソッド
        public override byte[] ToArray()
        {
            var packet = base.ToArray();

            packet[1] = EventCode;
            packet[2] = ParamLength;
            packet[3] = Dummy;

            return packet;
        }

        public override byte GetCheckSum()
        {
            // Starts at index 3, so the dummy byte is summed along with the body.
            return base.GetCheckSum(3);
        }

        public bool IsSameTransactionPacket(HciEventPacket otherPacket)
        {
            // Address, key ID and parameters are not compared, and otherPacket must not be null.
            return this.EventID == otherPacket.EventID
                && this.EventType == otherPacket.EventType
                && this.TransactionID == otherPacket.TransactionID;
        }
        #endregion
    }
}
