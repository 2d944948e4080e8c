/*
 * Common base for parsed and outgoing HCI packets, holding the packet type, parameter length and
 * parameter bytes that every subclass fills.
 */
using System;
using System.Collections.Generic;

namespace PCWidget.ViewModel
{
    public abstract class HciPacketBase : PCWidget.Communication.UsbPacket
    {
        /// <summary>
        /// パケットタイプ
        /// </summary>
        public HCI_PACKET_TYPE HciPacketType { get; set; }
        /// <summary>
        /// パラメーター長(byte)
        /// </summary>
        public byte ParamLength { get; set; }
        /// <summary>
        /// パラメーター部
        /// </summary>
        public byte[] Param { get; set; }
        public HciPacketBase()
        {
        }
        public HciPacketBase(IReadOnlyList<byte> data)
        {
            if (data == null)
            {
                // Null is rejected before byte 0 is read as the packet type; subclasses check the
                // length afterward.
                throw new ArgumentNullException();
            }
            HciPacketType = (HCI_PACKET_TYPE)data[0];
        }
    }
}
