using System.Collections.Generic;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// OTA command made of a 16-bit opcode (low byte first) followed directly by the payload, with
    /// no type byte and no checksum.
    /// </summary>
    class OtaCommandPacket : HciPacketBase
    {
        public OP_CODE OpCode { get; set; }

        public OtaCommandPacket()
        {
        }

        public OtaCommandPacket(IReadOnlyList<byte> data)
            : base(data)
        {
            OpCode = (OP_CODE)(ushort)(data[0] | (data[1] << 8));
        }

        public override byte[] ToArray()
        {
            int commandDataLength = CommandData?.Length ?? 0;
            // The buffer is 2 opcode bytes plus the payload, so an empty payload yields two bytes.
            byte[] buf = new byte[2 + commandDataLength];

            const int opCodeIndex = 0;

            buf[opCodeIndex] = (byte)OpCode;    // Op code
            buf[opCodeIndex + 1] = (byte)((ushort)OpCode >> 8);

            CommandData?.CopyTo(buf, opCodeIndex + 2);

            return buf;
        }
    }
}
