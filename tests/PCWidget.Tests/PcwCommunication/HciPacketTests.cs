/*
 * Checks that HCI and OTA command packets survive serialisation with ToArray and parsing by the
 * byte-array constructors. It also checks that byte arrays too short for a packet are refused with
 * ArgumentException.
 */
using System;
using PCWidget.ViewModel;
using Xunit;

namespace PCWidget.Tests.PcwCommunication
{
    public class HciPacketTests
    {
        [Fact]
        public void HeadsetCommandRoundTripsThroughTheWireFormat()
        {
            var sent = new HciCommandPacket
            {
                EventID = EVENT_ID.BATTERY_INFO,
                EventType = EVENT_TYPE.GET,
                TransactionID = 0x1234,
                SrcID = ADDRESS.PC,
                DstID = ADDRESS.RX,
                Param = new byte[] { 0x05, 0x06 },
                ParamLength = 9,
            };
            // The checksum is set after every other field, so it covers their final values. The
            // receiver's recomputed checksum has to equal the one carried in the bytes.
            sent.CheckSum = sent.GetCheckSum();

            var received = new HciCommandPacket(sent.ToArray());

            Assert.Equal(EVENT_ID.BATTERY_INFO, received.EventID);
            Assert.Equal(ADDRESS.PC, received.SrcID);
            Assert.Equal(ADDRESS.RX, received.DstID);
            Assert.Equal((ushort)0x1234, received.TransactionID);
            Assert.Equal(new byte[] { 0x05, 0x06 }, received.Param);
            Assert.Equal(received.GetCheckSum(), received.CheckSum);
        }

        [Fact]
        public void OtaCommandRoundTripsThroughTheWireFormat()
        {
            var sent = new OtaCommandPacket { OpCode = OP_CODE.TX_GET_BOOTMODE, ParamLength = 2, Param = new byte[] { 0xAA, 0xBB } };

            var received = new OtaCommandPacket(sent.ToArray());

            Assert.Equal(sent.OpCode, received.OpCode);
            Assert.Equal(new byte[] { 0xAA, 0xBB }, received.Param);
        }

        [Fact]
        public void TruncatedPacketsAreRejected()
        {
            // 11 bytes are too short for an event packet, and 3 bytes too short for an OTA
            // command.
            Assert.Throws<ArgumentException>(() => new HciEventPacket(new byte[11]));
            Assert.Throws<ArgumentException>(() => new OtaCommandPacket(new byte[3]));
        }
    }
}
