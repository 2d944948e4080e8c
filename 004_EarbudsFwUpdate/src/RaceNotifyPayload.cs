/*
 * Decodes the payloads of frames received from the buds. The base class reads the response status
 * from byte 0, and each subclass reads its own fields from the bytes after it.
 */
using System;
using System.Linq;
using System.Text;

namespace EarbudsFwUpdate
{
    public class RaceNotifyPayload : RacePayloadBase
    {
        protected const int RESPONSE_SIZE = 1;

        public RESPONSE_STATUS Response { get; set; }

        public RaceNotifyPayload(byte[] payload) : base(payload)
        {
            // An empty payload makes this index throw, so every subclass needs at least one byte.
            Response = (RESPONSE_STATUS)payload[0];
        }
    }

    public class RaceNotifyPayloadForGetDeviceInfo : RaceNotifyPayload
    {
        public string CurrentFWPackageRevision { get; set; }

        public RaceNotifyPayloadForGetDeviceInfo(byte[] data) : base(data)
        {
            // Every byte after the status byte becomes revision text, trailing bytes included.
            CurrentFWPackageRevision = Encoding.ASCII.GetString(data[1..]);
        }
    }

    public class RaceNotifyPayloadForNextBlockSendRequest : RaceNotifyPayload
    {
        public ushort Blocknumber { get; set; }

        public RaceNotifyPayloadForNextBlockSendRequest(byte[] data) : base(data)
        {
            // Bytes 1-2 are read in host order; on a little-endian host, 05 00 is block 5.
            Blocknumber = BitConverter.ToUInt16(data.Skip(1).Take(2).ToArray());
        }
    }

    public class RaceNotifyPayloadForUpdateStatusCheck : RaceNotifyPayload
    {
        public UPDATE_STATUS Status { get; set; }
        public string TransferFWPackageRevision { get; set; }
        public ushort Blocknumber { get; set; }

        /// <summary>
        /// Layout: byte 1 is the status, bytes 2-33 are a 32-byte ASCII revision kept whole, and
        /// bytes 34-35 are the block number, so a full payload is 36 bytes.
        /// </summary>
        public RaceNotifyPayloadForUpdateStatusCheck(byte[] data) : base(data)
        {
            Status = (UPDATE_STATUS)data[1];
            TransferFWPackageRevision = Encoding.ASCII.GetString(data.Skip(2).Take(32).ToArray());
            Blocknumber = BitConverter.ToUInt16(data.Skip(34).Take(2).ToArray());
        }
    }
}
