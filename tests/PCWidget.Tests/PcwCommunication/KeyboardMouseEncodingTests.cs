/*
 * Covers the keyboard and mouse wire encoding. It tests a profile function element written with
 * GetParam and read back with SetParam, and a packet round trip through ToArray. It also tests how
 * KeyboardMouseCommandInfo numbers the next expected reply from the replies already stored.
 */
using System;
using System.Collections.Generic;
using PCWidget.Communication;
using PCWidget.Utility;
using Xunit;

namespace PCWidget.Tests.PcwCommunication
{
    public class KeyboardMouseEncodingTests
    {
        [Fact]
        public void ProfileFunctionIsEncodedAndDecodedInTheDeviceLayout()
        {
            var element = new MouseParam.ProfileFunctionElement { Dpi = 1600, Brightness = 80, Color1Red = 1, Color1Green = 2, Color1Blue = 3 };
            var param = new List<byte>();

            // param starts empty, so after the call it holds only this element's bytes.
            element.GetParam(param, (ushort)MOUSE_COMMAND.SAVE_TO_PROFILE, new KeyboardMousePacketValue((ushort)0));

            // report rate, sensor snap, LOD, DPI step (1600 -> 31, little-endian), motion sync, brightness, R, G, B
            Assert.Equal(new byte[] { 0, 0, 0, 0x1F, 0x00, 0, 80, 1, 2, 3 }, param.ToArray());
            var decoded = new MouseParam.ProfileFunctionElement();
            decoded.SetParam(new ByteReader(param.ToArray()), (ushort)MOUSE_COMMAND.SAVE_TO_PROFILE, new KeyboardMousePacketValue((ushort)0));
            // This passes only if ProfileFunctionElement compares by value, since decoded is a
            // separate instance.
            Assert.Equal(element, decoded);
        }

        [Fact]
        public void UnknownCommandIsNotEncoded()
        {
            var element = new MouseParam.ProfileFunctionElement();

            // GET_CHARGE_STATUS has no encoding for this element and is refused with
            // NotImplementedException.
            Assert.Throws<NotImplementedException>(() => element.GetParam(new List<byte>(), (ushort)MOUSE_COMMAND.GET_CHARGE_STATUS, new KeyboardMousePacketValue((ushort)0)));
        }

        [Fact]
        public void PacketCarriesCommandIndexLengthAndData()
        {
            var sent = new KeyboardMousePacket((ushort)MOUSE_COMMAND.SET_DPI_LEVEL_VALUE, new KeyboardMousePacketValue((ushort)0), 2, new byte[] { 0x1F, 0x00 });

            var received = new KeyboardMousePacket(sent.ToArray());

            Assert.Equal((ushort)MOUSE_COMMAND.SET_DPI_LEVEL_VALUE, received.CommandIndex);
            Assert.Equal(2, received.Length);
            Assert.Equal(new byte[] { 0x1F, 0x00 }, received.Data);
            // Three bytes are too few for the fields the parsing constructor reads, so it fails
            // with IndexOutOfRangeException.
            Assert.Throws<IndexOutOfRangeException>(() => new KeyboardMousePacket(new byte[3]));
        }

        [Fact]
        public void NextReplyNumberFollowsTheRepliesWithTheSameHighByte()
        {
            var info = new KeyboardMouseCommandInfo(null);
            info.ReceivePackets.Add(new KeyboardMousePacketValue { HighByte = 1, LowByte = 0 }, new byte[] { 0x01 });
            info.ReceivePackets.Add(new KeyboardMousePacketValue { HighByte = 1, LowByte = 1 }, new byte[] { 0x02 });
            info.ReceivePackets.Add(new KeyboardMousePacketValue { HighByte = 2, LowByte = 0 }, new byte[] { 0x03 });

            // The expected numbers equal the count of stored replies with the queried HighByte:
            // two for HighByte 1 (LowByte 0 and 1), and one for HighByte 2.
            Assert.Equal(2, info.GetNextReceivePacketNo(new KeyboardMousePacketValue { HighByte = 1, LowByte = 2 }));
            Assert.Equal(1, info.GetNextReceivePacketNo(new KeyboardMousePacketValue { HighByte = 2, LowByte = 1 }));
        }
    }
}
