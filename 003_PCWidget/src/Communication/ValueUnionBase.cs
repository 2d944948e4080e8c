/*
 * Treats a 16-bit Field as a high part and a low part, split at the bit position that the derived
 * class gives through SeparateBit. Both parts are read and written as bytes, and equality and
 * hashing compare them.
 */
using System;
using System.Globalization;

namespace PCWidget.Communication
{
    /// <summary>
    /// 上位/下位Byte操作用共用体
    /// </summary>
    public abstract class ValueUnionBase : IEquatable<ValueUnionBase>
    {
        /// <summary>
        /// SeparateBit is virtual-dispatched here, before any derived constructor body runs, so it
        /// must not depend on derived instance state. SeparateBit 8 gives lowByteMask 0xFF and
        /// highByteMask 0xFF00.
        /// </summary>
        public ValueUnionBase()
        {
            lowByteMask = (int)Math.Pow(2, SeparateBit) - 1;
            highByteMask = lowByteMask << SeparateBit;
        }

        public ValueUnionBase(ushort field) : this()
        {
            Field = field;
        }

        public bool Equals(ValueUnionBase other)
        {
            return other != null
                && HighByte == other.HighByte
                && LowByte == other.LowByte;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ValueUnionBase);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(HighByte, LowByte);
        }

        /// <summary>
        /// ビット長
        /// </summary>
        protected abstract int SeparateBit { get; }

        /// <summary>
        /// 値
        /// </summary>
        public UInt16 Field { get; private set; }

        /// <summary>
        /// 上位Byteベースマスク値
        /// </summary>
        private int highByteMask { get; }

        /// <summary>
        /// 下位Byteベースマスク値
        /// </summary>
        private int lowByteMask { get; }

        /// <summary>
        /// 上位Byte値
        /// </summary>
        public Byte HighByte
        {
            // Setting recombines the value with the current LowByte. With SeparateBit 8, low 0x34
            // and value 0x12, Field becomes 0x1234. With SeparateBit 9, a value of 255 gives
            // 130560, which exceeds ushort, so Convert.ToUInt16 throws OverflowException.
            get { return Convert.ToByte((Field & highByteMask) >> SeparateBit, CultureInfo.InvariantCulture); }
            set { Field = Convert.ToUInt16((value << SeparateBit) + LowByte, CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// 下位Byte値
        /// </summary>
        public Byte LowByte
        {
            // Getting throws OverflowException when the masked value exceeds 255, which is
            // possible only when SeparateBit is above 8. Setting adds the value without masking
            // it.
            get { return Convert.ToByte(Field & lowByteMask, CultureInfo.InvariantCulture); }
            set { Field = Convert.ToUInt16((HighByte << SeparateBit) + value, CultureInfo.InvariantCulture); }
        }
    }
}
