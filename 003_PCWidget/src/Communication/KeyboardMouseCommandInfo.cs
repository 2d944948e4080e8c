using System.Collections.Generic;
using System.Linq;

namespace PCWidget.Communication
{
    /// <summary>
    /// Tracks one command sent to the device and the reply packets collected for it, keyed and
    /// ordered by packet value.
    /// </summary>
    public class KeyboardMouseCommandInfo
    {
        public IKeyboardMouseParam Param { get; }
        public readonly SortedDictionary<KeyboardMousePacketValue, byte[]> ReceivePackets = [];
        public System.Func<ushort, KeyboardMousePacketValue, byte, bool, byte> GetLength = null;
        public KeyboardMousePacketLowBitCheckProtocol CheckPacketLowBit = KeyboardMousePacketLowBitCheckProtocol.SmallValueOK;
        public bool AlwaysReceive;
        public KeyboardMouseCommandInfo(
            IKeyboardMouseParam param,
            System.Func<ushort, KeyboardMousePacketValue, byte, bool, byte> getLength = null,
            KeyboardMousePacketLowBitCheckProtocol checkProtocol = KeyboardMousePacketLowBitCheckProtocol.SmallValueOK,
            bool alwaysReceive = false)
        {
            Param = param;
            GetLength = getLength;
            CheckPacketLowBit = checkProtocol;
            AlwaysReceive = alwaysReceive;
        }

        /// <summary>
        /// Returns 0 when no reply shares the packet's high byte; otherwise the low byte of the
        /// last stored key with that high byte plus one, e.g. last low byte 2 gives 3.
        /// </summary>
        public int GetNextReceivePacketNo(KeyboardMousePacketValue packet)
        {
            // 受信パケットがなかったら0番
            if (!ReceivePackets.Any(r => r.Key.HighByte == packet.HighByte))
            {
                return 0;
            }

            // 受信パケットの最後の値ばNoを返す
            return ReceivePackets.Last(r => r.Key.HighByte == packet.HighByte).Key.LowByte + 1;
        }
    }

}
