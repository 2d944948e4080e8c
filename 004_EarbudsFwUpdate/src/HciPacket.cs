/*
 * Holds the body shared by command and event packets and converts it to and from bytes. Byte 0 is
 * the packet type, and bytes 1-3 are left to the subclass header. Bytes 4-5 hold the key ID, 6 the
 * address, 7 the event ID, 8 the event type and 9-10 the transaction ID. Parameters start at 11,
 * and the checksum is the last byte. Subclass ToArray methods fill bytes 1-3 after calling this
 * one, and GetCheckSum sums that completed array.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EarbudsFwUpdate
{
    public abstract class HciPacket : HciPacketBase
    {
        /// <summary>
        /// キーIDの既定値
        /// </summary>
        public static readonly UInt16 SONY_KEY_ID_VALUE = 0xC396;

        /// <summary>
        /// キーIDを取得ないし設定します
        /// </summary>
        public UInt16 SonyKeyID { get; set; }

        /// <summary>
        /// イベントIDを取得ないし設定します
        /// </summary>
        public EVENT_ID EventID { get; set; }

        /// <summary>
        /// イベントタイプを取得ないし設定します
        /// </summary>
        public EVENT_TYPE EventType { get; set; }

        /// <summary>
        /// トランザクションIDを取得ないし設定します
        /// </summary>
        public UInt16 TransactionID { get; set; }

        /// <summary>
        /// チェックサムを取得ないし設定します
        /// </summary>
        public byte CheckSum { get; set; }

        /// <summary>
        /// Packs both IDs: destination in the high nibble, source in the low nibble. Example: DstID
        /// 1 and SrcID 2 give 0x12.
        /// </summary>
        private Byte address;

        #region プロパティ
        /// <summary>
        /// 宛先アドレスもしくは送信元アドレスを操作するプロパティです
        /// </summary>
        public ADDRESS SrcID
        {
            get
            {
                return (ADDRESS)(address & 0x0F);
            }
            set
            {
                // Only the low 4 bits of value are kept; the destination nibble is unchanged.
                address = (Byte)((address & 0xF0) | ((Byte)value & 0x0F));
            }
        }

        /// <summary>
        /// 宛先アドレスもしくは送信元アドレスを操作するプロパティです
        /// </summary>
        public ADDRESS DstID
        {
            get
            {
                return (ADDRESS)(address >> 4);
            }
            set
            {
                address = (byte)(((byte)value << 4) | (address & 0x0F));
            }
        }
        #endregion
        #region コンストラクタ
        /// <summary>
        /// キーIDに常に既定値を利用するように生成するコンストラクタです。
        /// </summary>
        public HciPacket() : base()
        {
            // キーIDは常にバリューを参照
            SonyKeyID = SONY_KEY_ID_VALUE;
        }

        /// <summary>
        /// デバイスからの受信データをもとに初期化を行うコンストラクタです。
        /// </summary>
        /// <param name="data">デバイスから受信したバイト列</param>
        public HciPacket(IReadOnlyList<byte> data) : base(data)
        {
            // Fewer than 12 bytes cannot hold indexes 0-10 plus a checksum byte.
            if (data.Count < 12)
                throw new ArgumentException();

            // Multi-byte fields are little-endian: bytes 0x96, 0xC3 at indexes 4-5 read as 0xC396.
            SonyKeyID = (ushort)((data[5] << 8) | data[4]);
            address = data[6];
            EventID = (EVENT_ID)data[7];
            EventType = (EVENT_TYPE)data[8];
            TransactionID = (ushort)((data[10] << 8) | data[9]);
            // Parameters are the bytes between index 11 and the checksum. Example: a 15-byte
            // packet gives 3 parameter bytes, indexes 11-13.
            Param = data.Skip(11).Take(data.Count - 12).ToArray();
            CheckSum = data.Last();
        }
        #endregion

        #region メソッド
        public override byte[] ToArray()
        {
            // A null Param is written as no parameters, which gives a 12-byte array.
            var param = Param ?? new byte[0];
            var ret = new byte[param.Length + 12];

            ret[0] = (byte)this.HciPacketType;
            ret[4] = (byte)(SonyKeyID & 0xFF);
            ret[5] = (byte)(SonyKeyID >> 8);
            ret[6] = address;
            ret[7] = (byte)EventID;
            ret[8] = (byte)EventType;
            ret[9] = (byte)(TransactionID & 0x00FF);
            ret[10] = (byte)(TransactionID >> 8);
            // Writes the stored CheckSum; this method does not compute it.
            ret[ret.Length - 1] = CheckSum;

            Array.Copy(param, 0, ret, 11, param.Length);

            return ret;
        }

        public abstract byte GetCheckSum();

        /// <summary>
        /// チェックサムを計算するメソッドです
        /// </summary>
        /// <param name="headerLength"></param>
        /// <returns></returns>
        protected byte GetCheckSum(int headerLength)
        {
            byte[] packet = this.ToArray();
            int sum = 0;
            // Skips the subclass header and stops before the last byte, so the stored CheckSum
            // never affects the sum. Only the low 8 bits are kept; for example, a total of 0x1A3
            // gives 0xA3.
            for (int i = headerLength; i < packet.Length - 1; i++)
            {
                sum = sum + packet[i];
            }

            return (byte)(sum & 0xff);
        }

        #endregion
    }

}
