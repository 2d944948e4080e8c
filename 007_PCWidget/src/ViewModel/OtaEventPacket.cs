using System.Collections.Generic;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// OTA event carrying a packet count, an opcode and a status ahead of the payload, with no
    /// trailing checksum.
    /// </summary>
    class OtaEventPacket : HciPacketBase
    {
        #region Constants
        // イベントコード
        public const byte EVENT_CODE_VALUE = 0x0e;
        public const byte NUM_HCI_COMMAND_PACKETS_VALUE = 0x01;
        #endregion

        #region Properties
        // イベントコード
        public byte EventCode { get; set; }

        // Number of HCI Command Packets
        public byte NumHciCommandPackets { get; set; }

        // Op Code
        public OP_CODE OpCode { get; set; }

        // HCI Status
        public byte HciStatus { get; set; }
        #endregion

        #region Constructor
        public OtaEventPacket()
        {
            EventCode = EVENT_CODE_VALUE;
            NumHciCommandPackets = NUM_HCI_COMMAND_PACKETS_VALUE;
        }

        public OtaEventPacket(
            System.Collections.Generic.IReadOnlyList<byte> data)
            : base(data)
        {
            // The input needs at least five bytes. Parsing starts at index 0, whereas ToArray puts
            // a type byte in front.
            EventCode = data[0];
            NumHciCommandPackets = data[1];
            OpCode = (OP_CODE)(ushort)(data[2] | (data[3] << 8));
            HciStatus = data[4];
        }
        #endregion

        #region Public Methods
        public override byte[] ToArray()
        {
            int commandDataLength = CommandData?.Length ?? 0;
            // The header is 6 bytes (type, event code, count, 2 opcode bytes and status), so the
            // payload starts at index 6.
            byte[] buf = new byte[1 + 1 + 1 + 2 + 1 + commandDataLength];

            const int eventCodeIndex = 1;
            const int numHciCommandPacketsIndex = 2;
            const int opCodeIndex = 3;
            const int hciStatusIndex = 5;

            // パケットタイプ
            buf[0] = (byte)HciMessageType.Event;

            // イベントコード
            buf[eventCodeIndex] = EventCode;
            buf[numHciCommandPacketsIndex] = NumHciCommandPackets;
            buf[opCodeIndex] = (byte)OpCode;
            buf[opCodeIndex + 1] = (byte)((ushort)OpCode >> 8);
            buf[hciStatusIndex] = HciStatus;

            CommandData?.CopyTo(buf, hciStatusIndex + 1);

            return buf;
        }
        #endregion
    }
}
