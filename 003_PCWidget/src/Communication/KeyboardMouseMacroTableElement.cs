/*
 * Holds a keyboard/mouse macro as an ordered list of actions and converts it to and from packet
 * bytes in 5-byte entries. GetParam writes one page of actions chosen by the packet's low byte.
 * SetParam(ByteReader) rebuilds actions from a received byte run, and SetParam(IList) copies
 * another macro's actions. StartIndex and EndIndex are overwritten on each call, so they hold only
 * the range of the latest pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PCWidget.Utility;

namespace PCWidget.Communication
{
    public class KeyboardMouseMacroTableElement : List<KeyboardParam.MacroKeyDataAction>, IKeyboardMouseParamElement, IEquatable<KeyboardMouseMacroTableElement>
    {
        public const int MaxPacketDataLength = 60;
        public const int MaxElementCount = 100;
        public const int ElementSize = 5;
        public const int MACRO_BYTE_SIZE = ElementSize;

        private int StartIndex;
        private int EndIndex;

        /// <summary>
        /// Entries per packet page: 60 / 5 = 12.
        /// </summary>
        private int ElementCount => MaxPacketDataLength / ElementSize;

        /// <summary>
        /// Upper bound on the actions GetParam writes; no method here changes it.
        /// </summary>
        public byte ActionCount;

        public void GetParam(List<byte> param, ushort commandIndex, KeyboardMousePacketValue packet)
        {
            // LowByte 2 selects entries 24 through 35, and the loop also stops at entry 100.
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
            // The entry count is the byte count rounded down: 23 bytes give 4 entries, and the
            // last 3 bytes are not read.
            EndIndex = StartIndex + reader.GetByteCount() / ElementSize;

            for (int loopCount = StartIndex; loopCount < EndIndex && loopCount < MaxElementCount; loopCount++)
            {
                // Break if end of TABLE_INDEX.
                if (!this.SetParamImpl(reader, commandIndex, packet, loopCount)) break;
            }
        }

        public void SetParam(IList<KeyboardParam.MacroKeyDataAction> other)
        {
            // Extra actions are trimmed first, so the loop below only updates or appends and ends
            // at other's length.
            if (this.Count > other.Count)
            {
                this.RemoveRange(other.Count, this.Count - other.Count);
            }

            for (int i = 0; i < other.Count; i++)
            {
                // Existing actions are updated in place; extra ones are added as DeepCopy results
                // rather than as other's references.
                if (i < this.Count)
                    this[i].SetParam(other[i]);
                else
                    this.Add(other[i].DeepCopy());
            }
        }

        protected bool GetParamImpl(List<byte> param, ushort commandIndex, KeyboardMousePacketValue packet, int loopCount)
        {
            if (loopCount < (int)this.ActionCount)
            {
                // ActionNumber is 1-based, so entry 0 looks for action 1. A missing action writes
                // no bytes but still returns true.
                this.FirstOrDefault(m => m.ActionNumber == loopCount + 1)?.GetParam(param, commandIndex, packet);
                return true;
            }
            else
            {
                return false;
            }
        }

        protected bool SetParamImpl(ByteReader reader, ushort commandIndex, KeyboardMousePacketValue packet, int loopCount)
        {
            if (!this.Exists(m => m.ActionNumber == loopCount + 1))
            {
                // A missing action is inserted at the entry's position so that the indexer below
                // reaches it; each call reads one entry from the shared reader.
                this.Insert(loopCount, new KeyboardParam.MacroKeyDataAction() { ActionNumber = loopCount + 1 });
            }
            this[loopCount].SetParam(reader, commandIndex, packet);

            return true;
        }

        public bool Equals(KeyboardMouseMacroTableElement other)
        {
            return other != null && this.SequenceEqual(other);
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as KeyboardMouseMacroTableElement);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(this.Select(data => data.GetHashCode()).ToList());
        }
    }
}
