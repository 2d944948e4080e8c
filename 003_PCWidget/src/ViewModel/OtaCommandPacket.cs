/*
 * OTA command packet: packet type, little-endian opcode, a parameter length byte, then parameters
 * to the end with no checksum. Parsing and ToArray use the same offsets.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// Otaのコマンドパケット
    /// </summary>
    internal class OtaCommandPacket : HciPacketBase
    {
        /// <summary>
        /// OPコード
        /// </summary>
        public OP_CODE OpCode { get; set; }

        public OtaCommandPacket()
        {
            // パケット種別をコマンドに指定
            HciPacketType = HCI_PACKET_TYPE.COMMAND;
        }

        public OtaCommandPacket(IReadOnlyList<byte> data) : base(data)
        {
            // Four bytes is the bare header; Param takes every byte from index 4 on, regardless of
            // the ParamLength byte.
            if (data.Count < 4)
            {
                throw new ArgumentException();
            }
            OpCode = (OP_CODE)(ushort)((data[2] << 8)
                | data[1]);
            ParamLength = data[3];
            Param = data.Skip(4).ToArray();
        }

        public override byte[] ToArray()
        {
            // Output length is Param.Length+4; ParamLength is written as stored, not taken from
            // Param.
            var param = Param ?? new byte[0];

            // パラメータ長 + パケットタイプ + OPコード（2） + パラメータ長
            var data = new byte[param.Length + 4];
            data[0] = (byte)HciPacketType;
            data[1] = (byte)((ushort)OpCode & 0xff);
            data[2] = (byte)((ushort)OpCode >> 8);
            data[3] = ParamLength;

            Array.Copy(param, 0, data, 4, param.Length);

            return data;
        }
    }
}
