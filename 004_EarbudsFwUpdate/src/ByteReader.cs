using System.Linq;

namespace EarbudsFwUpdate
{
    /// <summary>
    /// バイト配列読み込みクラス（ダンプ出力用）
    /// </summary>
    public class ByteReader
    {
        /// <summary>
        /// バイト配列
        /// </summary>
        private byte[] param;

        /// <summary>
        /// バイト配列のインデックス
        /// </summary>
        private int index;


        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="param">バイト配列</param>
        public ByteReader(byte[] param)
        {
            this.param = param;
        }


        /// <summary>
        /// 1バイト読み込む
        /// </summary>
        /// <returns>1バイト読み込んだ値</returns>
        public byte ReadByte()
        {
            // Throws IndexOutOfRangeException once index reaches the array length; nothing checks
            // the remaining length first.
            var ret = param[index];
            index++;
            return ret;
        }

        /// <summary>
        /// 指定したバイト分、読み込む
        /// </summary>
        /// <param name="count">読み込むバイト数</param>
        /// <returns>読み込んだバイト配列</returns>
        public byte[] ReadBytes(int count)
        {
            // Past the end this returns fewer than count bytes (empty at the end), but index still
            // advances by the full count.
            var ret = param.Skip(index).Take(count).ToArray();
            index += count;
            return ret;
        }
    }
}
