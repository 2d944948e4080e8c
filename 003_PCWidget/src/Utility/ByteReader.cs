/*
 * Reads a byte array in order through one cursor that ReadByte, ReadBytes and ReadAllBytes each
 * move forward; the two count methods give the total length and what lies past the cursor.
 */
using System.Linq;

namespace PCWidget.Utility;
    public class ByteReader
    {
        private byte[] param;
        private int index;

        public ByteReader(byte[] param) 
        {
            this.param = param;
        }

        public byte ReadByte() 
        {
            
            var value = param[index];
            index++;
            return value;
        }

        public byte[] ReadBytes(int count) 
        {
            
            // Take returns fewer than count bytes near the end, yet the cursor still moves by the
            // full count.
            var value = param.Skip(index).Take(count).ToArray();
            index += count;
            return value;
        }

        public byte[] ReadAllBytes() 
        {
            int tmpIndex = index;
            index = param.Length;
            return param.Skip(tmpIndex).ToArray();
        }

        public int GetByteCount() 
        {
            return param.Length;  
        }

        public int GetRemainByteCount()
        {
            return param.Length - index;
        }

    }
