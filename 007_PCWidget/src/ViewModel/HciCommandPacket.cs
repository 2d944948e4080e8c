/*
 * Builds and parses HCI command packets. ToArray lays out a packet-type byte, the 16-bit OCF low
 * byte first, one length byte, the CommandData payload and a trailing checksum over the payload
 * alone. The parsing constructor reads OCF from the first two bytes and derives OGF from its top
 * six bits.
 */
namespace PCWidget.ViewModel
{
    class HciCommandPacket : HciPacket
    {
        #region Constants
        //-------------------------------------------------------------------------
        // OCF (Opcode Command Fieldds)
        //-------------------------------------------------------------------------
        public const ushort OCF_VALUE = 0x0000;
        public const byte OGF_VALUE = 0x3f;
        #endregion

        #region Properties
        //-------------------------------------------------------------------------
        // Properties
        //-------------------------------------------------------------------------
        public ushort OCF { get; set; }

        /// <summary>
        /// Not written by ToArray; only the bits already inside OCF reach the serialized bytes.
        /// </summary>
        public byte OGF { get; set; }
        #endregion

        //-------------------------------------------------------------------------
        // Constructor
        //-------------------------------------------------------------------------
        #region Constructor
        public HciCommandPacket()
        {
            // OGF(Opcode Group Fields)
            OGF = 0x3f;
            OCF = OCF_VALUE;
        }

        public HciCommandPacket(System.Collections.Generic.IReadOnlyList<byte> data)
            : base(data)
        {
            OCF = ParseUInt16(data, 0);
            // Takes the top six bits of the opcode: for OCF 0xFC01, 0xFC00 >> 10 gives 0x3F.
            OGF = (byte)((OCF & 0xFC00) >> 10);
        }
        #endregion

        #region Public Methods
        //-------------------------------------------------------------------------
        // Public Methods
        //-------------------------------------------------------------------------
        public override byte[] ToArray()
        {
            int commandDataLength = CommandData?.Length ?? 0;
            // Type byte, two opcode bytes, length byte, payload and checksum; with a 2-byte
            // payload buf is 7 bytes and the checksum lands at index 6.
            byte[] buf = new byte[1 + 2 + 1 + commandDataLength + 1];
            const int ocfIndex = 1;
            const int ogfIndex = 3;

            // パケットタイプ
            buf[0] = (byte)HciMessageType.Command;

            // OCF
            buf[ocfIndex + 0] = (byte)(OCF);
            buf[ocfIndex + 1] = (byte)(OCF >> 8);

            // OGF
            buf[ogfIndex] = (byte)commandDataLength;

            // The payload starts at index 4. The length byte before it keeps only the low eight
            // bits of the count, so it fits payloads up to 255 bytes.
            CommandData?.CopyTo(buf, ogfIndex + 1);

            // Update CheckSum
            buf[buf.Length - 1] = GetCheckSum();

            return buf;
        }
        public override byte GetCheckSum()
        {
            if (CommandData != null)
            {
                // Header bytes are left out of the sum; with no payload the checksum is 0.
                return CalcCheckSum(CommandData, 0, CommandData.Length);
            }
            return 0;
        }
        #endregion
    }
}
