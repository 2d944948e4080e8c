namespace EarbudsFwUpdate
{
    /// <summary>
    /// CRC計算
    /// </summary>
    internal static class CRCCalcurate
    {
        private const ushort CRC16CCITT_POLYNOMIAL = 0x1021;
        private const ushort CRC16CCITT_INITIAL = 0xFFFF;

        /// <summary>
        /// CRC-16/CCITT (polynomial 0x1021, initial value 0xFFFF, MSB first, no final XOR).
        /// </summary>
        /// <param name="data">計算対象</param>
        /// <returns>CRC</returns>
        public static ushort CRC16CCITT(byte[] data)
        {
            ushort crc = CRC16CCITT_INITIAL;
            foreach (byte b in data)
            {
                crc ^= (ushort)(b << 8);
                for (int i = 0; i < 8; i++)
                {
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ CRC16CCITT_POLYNOMIAL) : (ushort)(crc << 1);
                }
            }
            return crc;
        }
    }
}
