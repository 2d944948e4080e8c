/*
 * OTA event packet: type, event code, parameter length, command-packet count, little-endian opcode
 * at bytes 4 and 5, status at byte 6, then parameters to the end without a checksum.
 * HciCommunication builds one only when the event code is EVENT_CODE_VALUE and byte 3 equals
 * NUM_HCI_COMMAND_PACKETS_VALUE.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// Otaのイベントパケット
    /// </summary>
    internal class OtaEventPacket : HciPacketBase
    {
        public const byte EVENT_CODE_VALUE = 0x0e;
        public const byte NUM_HCI_COMMAND_PACKETS_VALUE = 0x01;

        /// <summary>
        /// イベントコード
        /// </summary>
        public byte EventCode { get; set; }

        /// <summary>
        /// コマンドパケットの送信可能数
        /// </summary>
        public byte NumHciCommandPackets { get; set; }

        /// <summary>
        /// OPコード
        /// </summary>
        public OP_CODE OpCode { get; set; }

        /// <summary>
        /// ステータス（処理結果）
        /// </summary>
        public byte HciStatus { get; set; }

        public OtaEventPacket()
        {
            // These defaults match what the receive path accepts for an OTA event.
            HciPacketType = HCI_PACKET_TYPE.EVENT;
            EventCode = EVENT_CODE_VALUE;
            NumHciCommandPackets = NUM_HCI_COMMAND_PACKETS_VALUE;
        }

        public OtaEventPacket(IReadOnlyList<byte> data) : base(data)
        {
            // Seven bytes cover the fixed fields. Param gets every remaining byte whatever
            // ParamLength says, so a 9-byte packet has 2 parameter bytes.
            if (data.Count < 7)
            {
                throw new ArgumentException();
            }
            EventCode = data[1];
            ParamLength = data[2];
            NumHciCommandPackets = data[3];
            OpCode = (OP_CODE)(ushort)(data[5] << 8
                | data[4]);
            HciStatus = data[6];
            Param = data.Skip(7).ToArray();
        }

        public override byte[] ToArray()
        {
            // Output is Param.Length+7 bytes; ParamLength is copied as stored, so callers must
            // keep it consistent with Param.
            var param = Param ?? new byte[0];

            // パラメータ長 + パケットタイプ + イベントコード + パラメータ長 + 応答パケット数 + OPコード（2） + ステータス
            var data = new byte[param.Length + 7];
            data[0] = (byte)HciPacketType;
            data[1] = EventCode;
            data[2] = ParamLength;
            data[3] = NumHciCommandPackets;
            data[4] = (byte)((ushort)OpCode & 0xff);
            data[5] = (byte)((ushort)OpCode >> 8);
            data[6] = HciStatus;

            Array.Copy(param, 0, data, 7, param.Length);

            return data;
        }
    }
}
