namespace FwUpdate_HeadSet
{
    /// <summary>
    /// チャンク書き込み確認用CRC32 (IEEE 802.3)
    /// </summary>
    internal class CRC32
    {
        public uint Exec(byte[] data)
        {
            return System.IO.Hashing.Crc32.HashToUInt32(data);
        }
    }
}
