/*
 * Root of the packet types: holds the packet type, parameter length and parameters, and makes each
 * subclass serialize itself through ToArray. When built from received bytes, this class reads only
 * byte 0, so data must not be null and must hold at least one byte.
 */
using System;
using System.Collections.Generic;

namespace EarbudsFwUpdate
{
    public abstract class HciPacketBase
    {
        #region コンストラクタ
        public HciPacketBase()
        {
        }

        /// <summary>
        /// デバイスからの受信データをもとに初期化を行うコンストラクタです。
        /// </summary>
        /// <param name="data"></param>
        public HciPacketBase(IReadOnlyList<byte> data)
        {
            if (data == null)
                throw new ArgumentNullException();

            HciPacketType = (HCI_PACKET_TYPE)data[0];
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// HCIパケットタイプを操作するプロパティです
        /// </summary>
        public HCI_PACKET_TYPE HciPacketType { get; set; }

        /// <summary>
        /// パラメータ長を取得ないし設定します
        /// </summary>
        public byte ParamLength { get; set; }

        /// <summary>
        /// パラメータを取得ないし設定します
        /// </summary>
        public byte[] Param { get; set; }
        #endregion

        /// <summary>
        /// パケットの内容を配列にして返すメソッドです。
        /// デバイスに送信するのに使用します。
        /// </summary>
        /// <returns>バイト列</returns>
        public abstract byte[] ToArray();
    }
}
