/*
 * Builds and parses OTA commands as one opcode byte followed by the CommandData payload, with no
 * type byte or checksum; a 2-byte payload gives 3 bytes.
 */
using System.Collections.Generic;

namespace PCWidget.ViewModel
{
    class OtaCommandPacket : HciPacketBase
    {
        public OP_CODE OpCode { get; set; }

        public OtaCommandPacket()
        {
        }

        public OtaCommandPacket(IReadOnlyList<byte> data)
            : base(data)
        {
            // Needs at least one byte; the opcode comes from index 0.
            OpCode = (OP_CODE)data[0];
        }

        public override byte[] ToArray()
        {
            int commandDataLength = CommandData?.Length ?? 0;
            byte[] buf = new byte[1 + commandDataLength];

            const int opCodeIndex = 0;

            buf[opCodeIndex] = (byte)OpCode;    // Op code

            CommandData?.CopyTo(buf, opCodeIndex + 1);

            return buf;
        }
    }
}
