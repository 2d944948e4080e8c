/*
 * Event argument types for HID traffic: a received packet, a failure with its result code and raw
 * bytes, a command to send, and the completion of a profile read. KeyboardMouseSendCommandArgs has
 * value equality, so two separately built but identical commands match, for example as keys in
 * hash-based collections.
 */
using PCWidget.ViewModel;
using System;

namespace PCWidget.Communication
{
    public class HidDataEventArgs : EventArgs
    {
        public KeyboardMousePacket Packet { get; set; }

        public HidDataEventArgs(KeyboardMousePacket packet)
        {
            Packet = packet;
        }
    }

    public class HidErrorEventArgs : EventArgs
    {
        public RESULT Result { get; }
        public byte[] Packet { get; set; }

        public HidErrorEventArgs(RESULT result, byte[] packet)
        {
            Result = result;
            Packet = packet;
        }
    }

    public class KeyboardMouseSendCommandArgs : IEquatable<KeyboardMouseSendCommandArgs>
    {
        public ushort CommandIndex { get; }
        public byte Profile { get; }
        public byte PacketLowByte { get; }
        public byte Location { get; }
        public IKeyboardMouseLocationTableElement LocationTable { get; }
        public bool IsSetRetry { get; }

        public KeyboardMouseSendCommandArgs(ushort commandIndex, byte profile, byte packetLowByte, byte location = 0x0, IKeyboardMouseLocationTableElement locationTable = null, bool isRetry = false)
        {
            this.CommandIndex = commandIndex;
            this.Profile = profile;
            this.PacketLowByte = packetLowByte;
            this.Location = location;
            this.LocationTable = locationTable;
            IsSetRetry = isRetry;
        }

        /// <summary>
        /// IsSetRetry is left out, so a retry of a command equals its first send. LocationTable is
        /// typed as an interface, so == compares references, not contents.
        /// </summary>
        public bool Equals(KeyboardMouseSendCommandArgs other)
            => other != null
            && this.CommandIndex == other.CommandIndex
            && this.Profile == other.Profile
            && this.PacketLowByte == other.PacketLowByte
            && this.Location == other.Location
            && this.LocationTable == other.LocationTable;

        public override bool Equals(object obj) => Equals(obj as KeyboardMouseSendCommandArgs);

        /// <summary>
        /// Hashes the same five fields that Equals compares, so equal instances always hash alike.
        /// </summary>
        public override int GetHashCode() => HashCode.Combine(this.CommandIndex, this.Profile, this.PacketLowByte, this.Location, this.LocationTable);
    }

    public class HidGetProfileCompletedArgs : HidDataEventArgs
    {
        public bool AllGetProfile { get; }

        /// <summary>
        /// The all parameter defaults to false, so AllGetProfile is true only when a caller passes
        /// true.
        /// </summary>
        public HidGetProfileCompletedArgs(KeyboardMousePacket packet, bool all = false) : base(packet)
        {
            this.AllGetProfile = all;
        }
    }
}
