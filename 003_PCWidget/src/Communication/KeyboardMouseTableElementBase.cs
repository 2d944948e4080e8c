/*
 * Keeps table entries in a key-sorted dictionary and converts them to and from packet bytes,
 * leaving sizes and per-entry handling to subclasses. GetParam writes one page of entries picked
 * by the packet's low byte. SetParam walks entries from zero and passes each one to SetParamImpl
 * with the same reader. Both loops end early when the Impl method returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PCWidget.Utility;

namespace PCWidget.Communication
{
    public abstract class KeyboardMouseTableElementBase<K,V> : SortedDictionary<K,V>, IKeyboardMouseParamElement, IEquatable<KeyboardMouseTableElementBase<K,V>> where V : IKeyboardMouseParamElement, IEquatable<V>, new()
    {
        private int StartIndex;
        private int EndIndex;

        protected abstract int MaxPacketDataLength { get; }

        protected abstract int MaxElementCount { get; }

        protected abstract int ElementSize { get; }

        /// <summary>
        /// Entries per page; with a 60-byte page and 5-byte entries, this is 12.
        /// </summary>
        private int ElementCount => MaxPacketDataLength / ElementSize;

        public KeyboardMouseTableElementBase()
        {
            
        }
        
        public void GetParam(List<byte> param, ushort commandIndex, KeyboardMousePacketValue packet)
        {
            // With 12 entries per page, LowByte 1 covers entries 12 to 23, also capped at
            // MaxElementCount.
            StartIndex = packet.LowByte * ElementCount;
            EndIndex = StartIndex + ElementCount;

            for (int loopCount = StartIndex; loopCount < EndIndex && loopCount < MaxElementCount; loopCount++)
            {
                // Break if end of TABLE_INDEX.
                if (!this.GetParamImpl(param, commandIndex, packet, loopCount)) break;
            }
        }

        /// <summary>
        /// tableDataの情報をアプリに登録する
        /// </summary>
        public void SetParam(ByteReader reader, ushort commandIndex, KeyboardMousePacketValue packet)
        {
            StartIndex = 0;
            // Unlike GetParam, this range does not depend on the byte count, so SetParamImpl runs
            // for every entry up to MaxElementCount unless it returns false.
            EndIndex = StartIndex + MaxElementCount;

            for (int loopCount = StartIndex; loopCount < EndIndex; loopCount++)
            {
                // Break if end of TABLE_INDEX.
                if (!this.SetParamImpl(reader, commandIndex, packet, loopCount)) break;
            }
        }

        protected abstract bool GetParamImpl(List<byte> param, ushort commandIndex, KeyboardMousePacketValue packet, int loopCount);

        protected abstract bool SetParamImpl(ByteReader reader, ushort commandIndex, KeyboardMousePacketValue packet, int loopCount);

        public bool Equals(KeyboardMouseTableElementBase<K,V> other)
        {
            // SortedDictionary enumerates by key, so pairs are compared in key order.
            return other != null && this.SequenceEqual(other);
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as KeyboardMouseTableElementBase<K, V>);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(this.Select(data => data.GetHashCode()).ToList());
        }
    }
}
