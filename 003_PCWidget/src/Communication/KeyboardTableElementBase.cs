/*
 * Maps loop indexes onto USB key-location keys for keyboard tables and can shift the
 * MUTE..VOLUME_DOWN range past the volume keys. The continuation variant reads a run of keys. The
 * location variant writes a single key chosen by its Location byte, puts that byte in front, and
 * stops after it. Entries are fetched with GetValueOrNewValue and serialized by the element type
 * T.
 */
using System;
using System.Collections.Generic;
using PCWidget.Communication;
using PCWidget.Utility;

namespace PCWidget.Communication
{
    public abstract class KeyboardTableElementBase<T> : KeyboardMouseTableElementBase<USB_KEY_LOCATION_TABLE, T> where T : IKeyboardMouseParamElement, IEquatable<T>, new()
    {
        public KeyboardTableElementBase() : base()
        {
            // Two keys past the volume block, at MUTE + 3 and MUTE + 4, are added up front; Add
            // does not collide on the newly created dictionary.
            this.Add((USB_KEY_LOCATION_TABLE)((byte)USB_KEY_LOCATION_TABLE.MUTE + VOLUME_KEY_COUNT), new T());
            this.Add((USB_KEY_LOCATION_TABLE)((byte)USB_KEY_LOCATION_TABLE.MUTE + VOLUME_KEY_COUNT + 1), new T());
        }

        private const int VOLUME_KEY_COUNT = 3;

        protected abstract bool IsSkipVolumeKey { get; }

        protected override bool GetParamImpl(List<byte> param, ushort commandIndex, KeyboardMousePacketValue packet, int loopCount)
        {
            // Change the index if skip volume key.
            USB_KEY_LOCATION_TABLE key = (USB_KEY_LOCATION_TABLE)(byte)(loopCount);
            // When volume keys are skipped, indexes in the MUTE..VOLUME_DOWN range move up by three
            // to the keys after them.
            if (this.IsSkipVolumeKey && (byte)USB_KEY_LOCATION_TABLE.MUTE <= (byte)key && (byte)key <= (byte)USB_KEY_LOCATION_TABLE.VOLUME_DOWN)
            {
                key = (USB_KEY_LOCATION_TABLE)((byte)key + VOLUME_KEY_COUNT);
            }

            this.GetValueOrNewValue(key).GetParam(param, commandIndex, packet);
            return true;
        }

        protected override bool SetParamImpl(ByteReader reader, ushort commandIndex, KeyboardMousePacketValue packet, int loopCount)
        {
            // Change the index if skip volume key.
            var key = (USB_KEY_LOCATION_TABLE)(byte)(loopCount);
            // This is the same remapping as in GetParamImpl, so a key written and read with the
            // same IsSkipVolumeKey setting lands on the same entry.
            if (this.IsSkipVolumeKey && (byte)USB_KEY_LOCATION_TABLE.MUTE <= (byte)key && (byte)key <= (byte)USB_KEY_LOCATION_TABLE.VOLUME_DOWN)
            {
                key = (USB_KEY_LOCATION_TABLE)((byte)key + VOLUME_KEY_COUNT);
            }

            this.GetValueOrNewValue(key).SetParam(reader, commandIndex, packet);
            return true;
        }
    }

    public abstract class KeyboardMouseKeyLocationTableContinuationElement<T> : KeyboardTableElementBase<T>
        where T : IKeyboardMouseParamElement, IEquatable<T>, new()
    {
        /// <summary>
        /// Always returns true, so the base SetParam loop runs on to MaxElementCount.
        /// </summary>
        protected override bool SetParamImpl(ByteReader reader, ushort commandIndex, KeyboardMousePacketValue packet, int loopCount)
        {
            // Skip loop number.
            base.SetParamImpl(reader, commandIndex, packet, loopCount);
            return true;
        }
    }

    public abstract class KeyboardMouseKeyLocationTableElement<T> : KeyboardTableElementBase<T>, IKeyboardMouseLocationTableElement
        where T : IKeyboardMouseParamElement, IEquatable<T>, new()
    {
        public byte Location { get; set; }

        /// <summary>
        /// Location is written first and then used in place of loopCount to pick the key, so only
        /// that one key's data follows it. Returning false ends the GetParam loop after this entry.
        /// </summary>
        protected override bool GetParamImpl(List<byte> param, ushort commandIndex, KeyboardMousePacketValue packet, int loopCount)
        {
            // Add keyboard mouse local address.
            param.Add(this.Location);

            base.GetParamImpl(param, commandIndex, packet, this.Location);

            // Exit because there is no data.
            return false;
        }
    }
}
