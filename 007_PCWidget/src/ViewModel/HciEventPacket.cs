/*
 * Builds and parses HCI event packets. ToArray writes the packet-type byte, the event code, the
 * dummy byte, the CommandData payload and a trailing checksum computed over the payload only. The
 * parsing constructor takes the event code and the dummy byte from indices 1 and 2.
 */
namespace PCWidget.ViewModel
{
    class HciEventPacket : HciPacket
    {
        #region Constants
        // イベントコード
        public const byte EVENT_CODE_VALUE = 0xff;
        // Dummy
        public const byte DUMMY_VALUE = 0x00;
        #endregion

        #region Properties
        // イベントコード
        public byte EventCode { get; set; }

        // Dummy
        public byte Dummy { get; set; }
        #endregion

        #region Constructor
        public HciEventPacket()
        {
            // These defaults apply only to packets built in code; parsed packets take both values
            // from the input.
            EventCode = EVENT_CODE_VALUE;
            Dummy = DUMMY_VALUE;
        }

        public HciEventPacket(
            System.Collections.Generic.IReadOnlyList<byte> data)
            : base(data)
        {
            // The input must hold at least three bytes, because fields are read from indices 1 and
            // 2.
            EventCode = data[1];
            Dummy = data[2];
        }
        #endregion

        #region Public Methods
        public override byte[] ToArray()
        {
            int commandDataLength = CommandData?.Length ?? 0;
            // With a 3-byte payload buf is 1+1+1+3+1 = 7 bytes: the payload sits at indices 3 to 5
            // and the checksum at 6.
            byte[] buf = new byte[1 + 1 + 1 + commandDataLength + 1];

            const int eventCodeIndex = 1;
            const int dummyIndex = 2;

            // パケットタイプ
            buf[0] = (byte)HciMessageType.Event;

            // イベントコード
            buf[eventCodeIndex] = EventCode;
            buf[dummyIndex] = Dummy;

            CommandData?.CopyTo(buf, dummyIndex + 1);

            // Update CheckSum
            buf[buf.Length - 1] = GetCheckSum();

            return buf;
        }
        #endregion

        #region Public Methods
        //-------------------------------------------------------------------------
        // Public Methods
        //-------------------------------------------------------------------------
        public override byte GetCheckSum()
        {
            if (CommandData != null)
            {
                return CalcCheckSum(CommandData, 0, CommandData.Length);
            }
            // No payload gives a checksum of 0 rather than a sum over the header.
            return 0;
        }
        #endregion
    }
}
