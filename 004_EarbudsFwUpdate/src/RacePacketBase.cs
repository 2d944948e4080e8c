/*
 * Models RACE packets as a class hierarchy that parses a received byte array by fixed offsets and
 * rebuilds bytes with ToArray. Every packet starts with a six-byte header: indicator, type, a
 * 16-bit length and a 16-bit ID. TX subclasses read their fields from byte 6 on. RX subclasses
 * read a target byte at 6, then their data or status from byte 7. Each ToArray appends its own
 * fields after the base header, so for the fields shown here the output follows the offsets they
 * were parsed from.
 */
using System;
using System.Linq;
using System.Text;

namespace EarbudsFwUpdate
{
    public class RacePacketBase
    {
        /// <summary>
        /// TX fields begin right after the six header bytes; RX packets put a target byte there and
        /// start their data one byte later.
        /// </summary>
        protected const int RACE_TX_DATA_INDEX = 6;
        protected const int RACE_RX_DATA_INDEX = 7;

        #region props
        public RACE_INDICATOR Indicator { get; set; }
        public RACE_TYPE RaceType { get; set; }
        public ushort Length { get; set; }
        public RACE_ID ID { get; set; }
        #endregion

        public RacePacketBase()
        {
        }

        public RacePacketBase(byte[] bytes) : this()
        {
            Indicator = (RACE_INDICATOR)Enum.ToObject(typeof(RACE_INDICATOR), bytes[0]);
            RaceType = (RACE_TYPE)bytes[1];
            // Length and ID are read with BitConverter, so they use the machine's byte order;
            // ToArray writes them low byte first.
            Length = BitConverter.ToUInt16(bytes, 2);
            ID = (RACE_ID)Enum.ToObject(typeof(RACE_ID), BitConverter.ToUInt16(bytes, 4));
        }

        /// <summary>
        /// Writes the header as six bytes, with Length and ID low byte first; an ID of 0x1234, for
        /// example, becomes 0x34, 0x12.
        /// </summary>
        public virtual byte[] ToArray()
        {
            return new byte[]
            {
                Convert.ToByte(Indicator),
                Convert.ToByte(RaceType),
                Convert.ToByte(Length & 0xFF),
                Convert.ToByte((Length & 0xFF00) >> 8),
                Convert.ToByte((ushort)ID & 0xFF),
                Convert.ToByte(((ushort)ID & 0xFF00) >> 8),
            };
        }
    }

    /// <summary>
    /// Common parent for TX-side packets; it adds no fields of its own.
    /// </summary>
    public abstract class RaceTxPacketBase : RacePacketBase
    {
        public RaceTxPacketBase() : base()
        {
        }

        public RaceTxPacketBase(byte[] data) : base(data)
        {
        }
    }

    public class RaceTxCommandPacket : RaceTxPacketBase
    {
        #region props
        public byte[] Data { get; set; }
        public MODE Mode { get; set; }
        #endregion

        public RaceTxCommandPacket()
        {
        }

        public RaceTxCommandPacket(byte[] data) : base(data)
        {
            // Data takes bytes 6 and 7 and Mode takes byte 8, so the array needs at least nine
            // bytes.
            Data = data.Skip(RACE_TX_DATA_INDEX).Take(2).ToArray();
            Mode = (MODE)data.Skip(8).Take(1).ToArray()[0];
        }

        public override byte[] ToArray()
        {
            return base.ToArray().Concat(Data).Concat(new byte[] { Convert.ToByte(Mode) }).ToArray();
        }
    }

    public class RaceTxResponsePacket : RaceTxPacketBase
    {
        public RESPONSE_STATUS Status { get; set; }
        public ushort ConfigType { get; set; }
        public RaceTxResponsePacket() : base()
        {
        }

        public RaceTxResponsePacket(byte[] data) : base(data)
        {
            // Status is byte 6 and ConfigType is bytes 7 and 8, so nine bytes are needed in all.
            Status = (RESPONSE_STATUS)data[6];
            ConfigType = BitConverter.ToUInt16(data, 7);
        }

        public override byte[] ToArray()
        {
            return base.ToArray().Concat(new byte[] { Convert.ToByte(Status) }).Concat(BitConverter.GetBytes(ConfigType)).ToArray();
        }

        public bool IsSuccess() => Status == RESPONSE_STATUS.SUCCESS;
    }

    public class RaceRxPacketBase : RacePacketBase
    {
        public TARGET Target { get; set; }
        protected RaceRxPacketBase() : base()
        { }
        protected RaceRxPacketBase(byte[] bytes) : base(bytes)
        {
            // Byte 6 holds the TARGET side the packet belongs to.
            Target = (TARGET)bytes[6];
        }

        public override byte[] ToArray()
        {
            return base.ToArray().Concat(new byte[] { Convert.ToByte(Target) }).ToArray();
        }
    }

    public class RaceRxDataPacket : RaceRxPacketBase
    {
        public RaceDataBase Data { get; set; }

        public RaceRxDataPacket()
        {
        }

        public RaceRxDataPacket(byte[] data)
            : base(data)
        {
            // The range copies everything after the target byte into a new array for the payload
            // parser.
            Data = new RaceDataBase(data[RACE_RX_DATA_INDEX..]);
        }

        public override byte[] ToArray()
        {
            return base.ToArray().Concat(Data.ToArray()).ToArray();
        }
    }

    public class RaceRxCommandPacket : RaceRxPacketBase
    {
        public RaceData Data { get; set; }

        public RaceRxCommandPacket()
        {
        }

        public RaceRxCommandPacket(byte[] bytes) : base(bytes)
        {
            Data = new RaceData(bytes[RACE_RX_DATA_INDEX..]);
        }

        public override byte[] ToArray()
        {
            return base.ToArray().Concat(Data.ToArray()).ToArray();
        }
    }

    public class RaceRxResponsePacket : RaceRxPacketBase
    {
        public RESPONSE_STATUS Status { get; set; }

        public RaceRxResponsePacket(byte[] bytes) : base(bytes)
        {
            // Status follows the target byte, so a response needs at least eight bytes.
            Status = (RESPONSE_STATUS)bytes[7];
        }

        public override byte[] ToArray()
        {
            return base.ToArray().Concat(new byte[] { Convert.ToByte(Status) }).ToArray();
        }

        public bool IsSuccess() => Status == RESPONSE_STATUS.SUCCESS ? true : false;
    }
}
