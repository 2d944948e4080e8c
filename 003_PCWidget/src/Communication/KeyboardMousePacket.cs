/*
 * Builds and parses keyboard/mouse USB packets whose 4-byte header holds command, index, packet
 * and length, in that order. KeyboardMousePacket adds an optional payload after the header.
 * KeyboardMouseSetResponsePacket reads a status word from that payload and, on NG, an error code.
 * Parsing goes through the byte-list constructors, and building goes through the commandIndex
 * constructor and ToArray.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PCWidget.Communication
{
    public abstract class KeyboardMousePacketBase : UsbPacket
    {
        public const int COMMAND_INDEX = 0;
        public const int INDEX_INDEX = COMMAND_INDEX + 1;
        public const int PACKET_INDEX = INDEX_INDEX + 1;
        public const int LENGTH_INDEX = PACKET_INDEX + 1;

        public const int COMMAND_MIN_LENGTH = 4;

        /// <summary>
        /// Index is packed into the high byte and Command into the low byte: Index 0x02 with
        /// Command 0x10 gives 0x0210, and the setter splits it back.
        /// </summary>
        public ushort CommandIndex
        {
            get { return (ushort)((Index << 8) | (byte)Command); }    // 前側が局所アドレス(Index)、後側が命令種(Command)
            set
            {
                Command = (COMMAND)(value & 0x00FF);
                Index = (byte)((value & 0xFF00) >> 8);
            }
        }
        public COMMAND Command { get; private set; }

        public byte Index { get; private set; }

        /// <summary>
        /// HIDデバイスのモード選択情報。下位バイトがモード選択情報、上位バイトがProfile情報
        /// </summary>
        public KeyboardMousePacketValue Packet { get; }

        public byte Length { get; }

        public KeyboardMousePacketBase(ushort commandIndex, KeyboardMousePacketValue packet, byte length)
        {
            this.CommandIndex = commandIndex;
            this.Packet = packet;
            this.Length = length;
        }

        public KeyboardMousePacketBase(IReadOnlyList<byte> data)
        {
            // Fewer than four bytes cannot hold the header, so null or short input throws before
            // any field is read.
            if (data == null || data.Count < COMMAND_MIN_LENGTH)
                throw new IndexOutOfRangeException();

            Command  = (COMMAND)data[COMMAND_INDEX];
            Index    =  data[INDEX_INDEX];
            Packet   = new KeyboardMousePacketValue((ushort)data[PACKET_INDEX]);
            Length   =  data[LENGTH_INDEX];
        }

        public override byte[] ToArray()
        {
            // Only the low byte of Packet.Field goes on the wire, which matches the single byte
            // that the parsing constructor reads.
            return new byte[]
            {
                (byte)Command,
                Index,
                (byte)Packet.Field,
                Length,
            };
        }
    }

    public class KeyboardMousePacket : KeyboardMousePacketBase
    {
        public byte[] Data { get; }

        public KeyboardMousePacket(ushort commandIndex, KeyboardMousePacketValue packet, byte length, byte[] data) :
             base(commandIndex, packet, length)
        {
            Data = data;
        }

        public KeyboardMousePacket(IReadOnlyList<byte> data) : base(data)
        {
            // Data stays null when the input is exactly the header, and ToArray then returns the
            // header alone.
            if (COMMAND_MIN_LENGTH < data.Count)
                Data = data.Skip(COMMAND_MIN_LENGTH).ToArray();
        }

        public override byte[] ToArray()
        {
            byte[] buff =  base.ToArray();
            if (Data != null)
                return buff.Concat(this.Data).ToArray();
            else
                return buff;
        }        
    }

    class KeyboardMouseSetResponsePacket : KeyboardMousePacket
    {
        public RECEIVE_STATUS Status { get; }
        public ERROR_CODE ErrorCode { get; }

        public KeyboardMouseSetResponsePacket(IReadOnlyList<byte> data) : base(data)
        {
            if (data.Count > COMMAND_MIN_LENGTH)
            {
                // Status is the two bytes right after the header, read in BitConverter's machine
                // byte order; if only one byte is there, ToInt16 throws.
                this.Status = (RECEIVE_STATUS)(ushort)(BitConverter.ToInt16(data.Skip(COMMAND_MIN_LENGTH).ToArray(), 0));
                if (Status == RECEIVE_STATUS.NG)
                    this.ErrorCode = (ERROR_CODE)data[COMMAND_MIN_LENGTH + 2];
            }            
        }
    }
}
