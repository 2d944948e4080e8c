/*
 * Stores one parameter element per profile and routes packet reads and writes to the element of
 * the profile named by the packet's high byte. Subclasses decide packet lengths through
 * GetMaxPacketOfLength.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PCWidget.Utility;

namespace PCWidget.Communication
{
    public abstract class KeyboardMouseProfileParam<T, P> : Dictionary<PROFILE, T>, IKeyboardMouseParam, IEquatable<KeyboardMouseProfileParam<T, P>>
        where T : IKeyboardMouseParamElement, IEquatable<T>, new()
        where P : Model.KeyboardMouseProfile
    {
        public abstract byte GetMaxPacketOfLength(ushort commandIndex, KeyboardMousePacketValue packet, byte length, bool isOut, byte[] param = null);

        /// <summary>
        /// Returns the param
        /// </summary>
        public virtual byte[] GetParam(ushort commandIndex, KeyboardMousePacketValue packet)
        {
            List<byte> param = new List<byte>();
            // The element appends its bytes to this list, so the returned array is that profile's
            // serialized data for the requested command and page.
            this.GetValueOrNewValue((PROFILE)packet.HighByte).GetParam(param, commandIndex, packet);
            return param.ToArray();
        }

        /// <summary>
        /// Sets the param
        /// </summary>
        public virtual void SetParam(byte[] param, ushort commandIndex, KeyboardMousePacketValue packet)
        {
            // Wrapping the raw bytes in a ByteReader lets the element consume them in sequence
            // across its entries.
            this.GetValueOrNewValue((PROFILE)packet.HighByte).SetParam(new ByteReader(param), commandIndex, packet);
        }

        public bool Equals(KeyboardMouseProfileParam<T, P> other)
        {
            // Key/value pairs are compared in the dictionary's enumeration order.
            return other != null && this.SequenceEqual(other);
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as KeyboardMouseProfileParam<T, P>);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
