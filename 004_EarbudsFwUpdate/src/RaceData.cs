/*
 * Models a RACE frame laid out as command id, payload size, payload and a two-byte CRC. The byte
 * constructor splits a received frame into these fields and keeps the raw bytes in Data, and
 * ToArray rebuilds a frame from the fields. GetCRC recomputes the checksum over command id, size
 * and payload through CRCCalcurate, so IsCRCSuccess can compare it with the parsed or assigned
 * CRC.
 */
using System;
using System.Linq;

namespace EarbudsFwUpdate
{
    public class RaceDataBase
    {
        protected const int PAYLOAD_HEADER_SIZE = 2;

        public byte[]? Data { get; set; }

        public RaceDataBase()
        {
        }

        public RaceDataBase(byte[] data)
        {
            Data = data;
        }

        public virtual byte[] ToArray()
        {
            // Data is null for an instance built with the parameterless constructor.
            return Data!;
        }
    }

    public class RaceData : RaceDataBase
    {
        public COMMAND_ID CommandId { get; set; }
        /// <summary>
        /// ToArray writes this as stored rather than taking it from Payload, so it must equal the
        /// payload length when building a frame.
        /// </summary>
        public byte PayloadSize { get; set; }
        public RacePayloadBase? Payload { get; set; }
        public ushort CRC { get; set; }

        public RaceData()
        {
        }

        public RaceData(byte[] bytes) : base(bytes)
        {
            // Needs at least two bytes, or indexing throws. A short tail only shortens the payload
            // through Take, but fewer than two CRC bytes make ToUInt16 throw.
            CommandId = (COMMAND_ID)bytes[0];
            PayloadSize = bytes[1];
            Payload = new RacePayloadBase(bytes.Skip(2).Take(PayloadSize).ToArray());
            // The CRC arrives high byte first and is reversed before a host-order read: bytes 12
            // 34 give 0x1234 on a little-endian host.
            var reverseCRC = bytes.Skip(2 + PayloadSize).Take(2).Reverse().ToArray();
            CRC = BitConverter.ToUInt16(reverseCRC);
        }

        private byte[] targetDataOfCalcurateCRC
        {
            get
            {
                return new byte[] { Convert.ToByte(CommandId), PayloadSize }
                .Concat(Payload!.ToArray()).ToArray();
            }
        }

        public override byte[] ToArray()
        {
            // CRC is written as stored and not recomputed, so assign GetCRC() to it before
            // serializing a new frame.
            return new byte[] { Convert.ToByte(CommandId), PayloadSize }
            .Concat(Payload!.ToArray()).Concat(BitConverter.GetBytes(CRC).Reverse()).ToArray();
        }

        public ushort GetCRC()
        {
            return CRCCalcurate.CRC16CCITT(targetDataOfCalcurateCRC);
        }

        public bool IsCRCSuccess()
        {
            return GetCRC() == CRC;
        }
    }
}
