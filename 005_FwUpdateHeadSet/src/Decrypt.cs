using System;
using System.Security.Cryptography;

namespace FwUpdate_HeadSet
{
    /// <summary>
    /// 更新ファイルの復号 (AES-128 CTR: 8バイトのIVの後ろに64bitビッグエンディアンのカウンタ)
    /// </summary>
    internal class Decrypt
    {
        private const int BLOCK_SIZE = 16;
        private const int IV_SIZE = 8;

        public byte[] Exec(byte[] data, byte[] key, byte[] iv)
        {
            if (iv.Length != IV_SIZE)
            {
                throw new ArgumentException("iv");
            }
            byte[] result = new byte[data.Length];
            byte[] counter = new byte[BLOCK_SIZE];
            Array.Copy(iv, counter, IV_SIZE);
            using (Aes aes = Aes.Create())
            {
                aes.Key = key;
                for (int pos = 0; pos < data.Length; pos += BLOCK_SIZE)
                {
                    ulong blockNo = (ulong)(pos / BLOCK_SIZE);
                    for (int i = 0; i < 8; i++)
                    {
                        counter[BLOCK_SIZE - 1 - i] = (byte)(blockNo >> (8 * i));
                    }
                    byte[] keyStream = aes.EncryptEcb(counter, PaddingMode.None);
                    for (int i = 0; i < BLOCK_SIZE && pos + i < data.Length; i++)
                    {
                        result[pos + i] = (byte)(data[pos + i] ^ keyStream[i]);
                    }
                }
            }
            return result;
        }
    }
}
