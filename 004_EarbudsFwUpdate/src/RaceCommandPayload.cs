/*
 * Builds the payload bytes for outgoing RACE commands; RaceData places a payload's ToArray output
 * between its command id and size byte and its CRC.
 */
using System;
using System.Linq;
using System.Text;

namespace EarbudsFwUpdate
{
    public class RaceCommandPayload : RacePayloadBase
    {
        public RaceCommandPayload() : base()
        {
        }
        public RaceCommandPayload(byte[] data) : base(data)
        {
        }
    }

    public class RaceCommandPayloadForRequestFwPackageSendStart : RaceCommandPayload
    {
        public string TransferFWPackageRevision { get; set; }
        public uint TransferFWTotalSize { get; set; }

        public RaceCommandPayloadForRequestFwPackageSendStart() : base()
        {
        }
        public RaceCommandPayloadForRequestFwPackageSendStart(byte[] data) : base(data)
        {
        }

        /// <summary>
        /// Writes the ASCII revision with no length prefix or terminator, then the total size as
        /// four bytes in host order; on a little-endian host 0x00012345 becomes 45 23 01 00.
        /// </summary>
        public override byte[] ToArray()
        {
            return Encoding.ASCII.GetBytes(TransferFWPackageRevision)
                .Concat(BitConverter.GetBytes(TransferFWTotalSize)).ToArray();
        }
    }

    public class RaceCommandPayloadForSetBlockInfo : RaceCommandPayload
    {
        public ushort BlockNumber { get; set; }
        public ushort CRC { get; set; }

        public RaceCommandPayloadForSetBlockInfo() : base()
        {
        }
        /// <summary>
        /// Reads the layout ToArray writes: bytes 0-1 hold the block number in host order, and
        /// bytes 2-3 hold the CRC reversed.
        /// </summary>
        public RaceCommandPayloadForSetBlockInfo(byte[] data) : base(data)
        {
            BlockNumber = BitConverter.ToUInt16(data.Take(2).ToArray());
            CRC = BitConverter.ToUInt16(data.Skip(2).Take(2).Reverse().ToArray());
        }

        public override byte[] ToArray()
        {
            // On a little-endian host the block number goes out low byte first and the CRC high
            // byte first: block 5 with CRC 0x1234 gives 05 00 12 34.
            return BitConverter.GetBytes(BlockNumber).Concat(BitConverter.GetBytes(CRC).Reverse()).ToArray();
        }
    }
}
