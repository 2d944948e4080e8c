/*
 * Holds the headset values that HciCommunication's event table exposes: 2.4 GHz connection status,
 * model information and firmware versions. Each nested class turns its fields into parameter bytes
 * for a given MODEL_ID with GetParam and reads them back from received bytes with SetParam. GTW
 * layouts are longer and add right-side or per-unit fields. Fields keep their initial values until
 * SetParam overwrites them.
 */
using FwUpdateSharedLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace EarbudsFwUpdate
{
    /// <summary>
    /// イヤホンのパラメータクラス
    /// </summary>
    public class HeadsetParam
    {
        /// <summary>
        /// HciCommunication's event table keeps references to these objects from its constructor.
        /// Replacing a field with a new object would leave the table pointing at the old one.
        /// </summary>
        public __2GHzConnectStatus _2GHzConnectStatus = new __2GHzConnectStatus();
        public FwVersion fwVersion = new FwVersion();
        public ModelInfo modelInfo = new ModelInfo();

        /// <summary>
        /// 2.4GHz接続状況クラス
        /// </summary>
        public class __2GHzConnectStatus : IHeadsetParam
        {
            /// <summary>
            /// The status fields below store these values as raw bytes.
            /// </summary>
            public enum Status : byte
            {
                Unconnected = 0x00,
                Connected = 0x01,
                Pairing = 0x02
            }

            /// <summary>
            /// 2.4GHz接続状況
            /// 0x00 : 未接続
            /// 0x01 : 接続
            /// 0x02 : 接続中
            /// </summary>
            public byte connectionStatus = 0x01;

            /// <summary>
            /// 2.4GHz接続状況(右)
            /// 0x00 : 未接続
            /// 0x01 : 接続
            /// 0x02 : 接続中
            /// </summary>
            public byte connectionStatusRight = 0x01;

            /// <summary>
            /// 2.4GHz接続状況のバイト列を取得します
            /// </summary>
            /// <param name="model">ModelID</param>
            /// <returns>バイト列</returns>
            public byte[] GetParam(MODEL_ID model)
            {
                // GTW gets the left and right status (2 bytes); other models get only the first
                // status byte.
                if (model == MODEL_ID.GTW)
                {
                    return new byte[]
                    {
                        connectionStatus,
                        connectionStatusRight,
                    };
                }

                return new byte[]
                {
                    connectionStatus,
                };
            }

            /// <summary>
            /// 2.4GHz接続状況を設定します
            /// </summary>
            /// <param name="param">バイト列</param>
            /// <param name="model">ModelID</param>
            public void SetParam(byte[] param,MODEL_ID model)
            {
                // The byte count, not the model argument, picks the layout. param must hold at
                // least one byte, and bytes after the second are ignored.
                if (param.Length >= 2)
                {
                    this.connectionStatus = param[0];
                    this.connectionStatusRight = param[1];
                }
                else
                {
                    // NOTE: 1バイトのみで返ってくる場合
                    this.connectionStatus = param[0];

                    // NOTE: 右側はUSB給電してないので不明
                    this.connectionStatusRight = 0;
                }
            }

            /// <summary>
            /// 2.4GHz接続状態を取得します
            /// </summary>
            /// <returns></returns>
            public byte[] GetParamAll()
            {
                // Returns both statuses regardless of model.
                return new byte[]
                {
                    connectionStatus,
                    connectionStatusRight,
                };
            }
        }

        /// <summary>
        /// 機種情報クラス
        /// </summary>
        public class ModelInfo : IHeadsetParam
        {
            /// <summary>
            /// 0x04 is the value SetParam tests before reading the GTW extension.
            /// </summary>
            public byte modelID = 0x04;
            public byte destination = 0x03;
            /// <summary>
            /// Sent little-endian at parameter indexes 2-3.
            /// </summary>
            public UInt16 serialNumber = 0xFFFF;
            public byte modelColor = 0xFF;
            public byte modelStatus = 0x00;
            /// <summary>
            /// Each serial string fills one 8-byte slot in the GTW layout.
            /// </summary>
            public String serialNumberDongle = "00000000";
            public String serialNumberLeft = "00000000";
            public String serialNumberRight = "00000000";
            public byte modelColorIdLeft = 0x00;
            public byte modelColorIdRight = 0x00;

            /// <summary>
            /// 機種情報のバイト列を取得します
            /// </summary>
            /// <param name="model">ModelID</param>
            /// <returns>バイト列</returns>
            public byte[] GetParam(MODEL_ID model)
            {
                //1バイト*6
                //ASCII(8バイト)
                //1バイト*2
                byte[] param = new byte[32];
                // The array is 32 bytes for every model; for non-GTW models, bytes 6-31 stay zero.
                param[0] = this.modelID;
                param[1] = this.destination;
                // Little-endian: 0x1234 is sent as 0x34 then 0x12.
                param[2] = (byte)(this.serialNumber & 0x00FF);
                param[3] = (byte)((this.serialNumber & 0xFF00) >> 8);
                param[4] = this.modelColor;
                param[5] = this.modelStatus;

                //GTW拡張
                if (model == MODEL_ID.GTW)
                {
                    // Slots start at 6, 14 and 22, and a string shorter than 8 bytes leaves zero
                    // padding in its slot.
                    ASCIIEncoding.ASCII.GetBytes(this.serialNumberDongle).CopyTo(param, 6);
                    ASCIIEncoding.ASCII.GetBytes(this.serialNumberLeft).CopyTo(param, 6 + 8);
                    ASCIIEncoding.ASCII.GetBytes(this.serialNumberRight).CopyTo(param, 6 + 8 * 2);

                    // The color IDs follow the three slots at indexes 30 and 31, the last two
                    // bytes of the array.
                    param[6 + 8 * 3] = this.modelColorIdLeft;
                    param[6 + 8 * 3 + 1] = this.modelColorIdRight;
                }

                return param;
            }

            /// <summary>
            /// 機種情報を設定します
            /// </summary>
            /// <param name="param">バイト列</param>
            /// <param name="model">ModelID</param>
            public void SetParam(byte[] param, MODEL_ID model)
            {
                // The received model ID byte, not the model argument used by GetParam, selects the
                // GTW extension. param must hold at least 6 bytes, and 32 when byte 0 is 0x04.
                this.modelID = param[0];
                this.destination = param[1];
                this.serialNumber = (ushort)((param[3] << 8) | param[2]);
                this.modelColor = param[4];
                this.modelStatus = param[5];

                // モデルIDが4 = GTWだったら
                if (this.modelID == 0x04)
                {
                    //GTW拡張
                    this.serialNumberDongle = ASCIIEncoding.ASCII.GetString(param.Skip(6).Take(8).ToArray());
                    // Each slot is read as 8 raw bytes, so zero padding written by GetParam comes
                    // back as NUL characters in the string.
                    this.serialNumberLeft = ASCIIEncoding.ASCII.GetString(param.Skip(6 + 8).Take(8).ToArray());
                    this.serialNumberRight = ASCIIEncoding.ASCII.GetString(param.Skip(6 + 16).Take(8).ToArray());

                    this.modelColorIdLeft = param[6 + 24];
                    this.modelColorIdRight = param[6 + 24 + 1];
                }
            }
        }

        /// <summary>
        /// ファームウェアバージョンクラス
        /// </summary>
        public class FwVersion : IHeadsetParam
        {
            /// <summary>
            /// HCI ROM version 11bit
            /// BCD2桁
            /// </summary>
            public byte rxMajorVersion = 0x12;

            /// <summary>
            /// HCI SKW version 12bit
            /// BCD3桁 最上位ビットは常に0
            /// </summary>
            public UInt16 rxMinorVersion = 0x0234;

            /// <summary>
            /// HCI DWN byte representation version 12bit
            /// BCD3桁
            /// </summary>
            public UInt16 rxBuildVersion = 0x0561;

            /// <summary>
            /// EXT5500 ROM version 11bit
            /// BCD2桁 最上位ビットは常に0
            /// </summary>
            public byte txMajorVersion = 0x34;

            /// <summary>
            /// EXT5500 SKW version 12bit
            /// BCD3桁 最上位ビットは常に0
            /// </summary>
            public UInt16 txMinorVersion = 0x0456;

            /// <summary>
            /// EXT5500 DWN byte representation version 12bit
            /// BCD3桁
            /// </summary>
            public UInt16 txBuildVersion = 0x0783;

            /// <summary>
            /// HCI ROM version(Right) 11bit
            /// BCD2桁
            /// </summary>
            public byte rxMajorVersionRight = 0x12;

            /// <summary>
            /// HCI SKW version(Right) 12bit
            /// BCD3桁 最上位ビットは常に0
            /// </summary>
            public UInt16 rxMinorVersionRight = 0x0234;

            /// <summary>
            /// HCI DWN byte representation version(Right) 12bit
            /// BCD3桁
            /// </summary>
            public UInt16 rxBuildVersionRight = 0x0561;


            /// <summary>
            /// ファームウェアのバージョン情報のバイト列を取得します
            /// </summary>
            /// <param name="model">ModelID</param>
            /// <returns>バイト列</returns>
            public byte[] GetParam(MODEL_ID model)
            {
                // Each version packs into 32 bits: major in bits 0-7, minor in bits 8-19, build in
                // bits 20-31, then goes out little-endian. Example: major 0x12, minor 0x234 and
                // build 0x561 give 0x56123412, sent as 12 34 12 56.
                if (model == MODEL_ID.GTW)
                {
                    // Minor and build are masked to 12 bits; major is used whole.
                    var rxVersionUint32 = (UInt32)(((this.rxBuildVersion & 0xFFF) << 20) | ((this.rxMinorVersion & 0xFFF) << 8) | this.rxMajorVersion);
                    var txVersionUint32 = (UInt32)(((this.txBuildVersion & 0xFFF) << 20) | ((this.txMinorVersion & 0xFFF) << 8) | this.txMajorVersion);
                    var rxVersionRightUint32 = (UInt32)(((this.rxBuildVersionRight & 0xFFF) << 20) | ((this.rxMinorVersionRight & 0xFFF) << 8) | this.rxMajorVersionRight);

                    // GTW sends 12 bytes: rx, then tx, then the right-side rx.
                    byte[] param =
                    {
                        (byte)(rxVersionUint32      & 0x000000FF),
                        (byte)((rxVersionUint32>>8) & 0x000000FF),
                        (byte)((rxVersionUint32>>16) & 0x000000FF),
                        (byte)((rxVersionUint32>>24) & 0x000000FF),

                        (byte)(txVersionUint32      & 0x000000FF),
                        (byte)((txVersionUint32>>8) & 0x000000FF),
                        (byte)((txVersionUint32>>16) & 0x000000FF),
                        (byte)((txVersionUint32>>24) & 0x000000FF),

                        (byte)(rxVersionRightUint32      & 0x000000FF),
                        (byte)((rxVersionRightUint32>>8) & 0x000000FF),
                        (byte)((rxVersionRightUint32>>16) & 0x000000FF),
                        (byte)((rxVersionRightUint32>>24) & 0x000000FF),
                    };

                    return param;
                }
                else
                {
                    // Other models send 8 bytes without the right-side version.
                    var rxVersionUint32 = (UInt32)(((this.rxBuildVersion & 0xFFF) << 20) | ((this.rxMinorVersion & 0xFFF) << 8) | this.rxMajorVersion);
                    var txVersionUint32 = (UInt32)(((this.txBuildVersion & 0xFFF) << 20) | ((this.txMinorVersion & 0xFFF) << 8) | this.txMajorVersion);

                    byte[] param =
                    {
                        (byte)(rxVersionUint32      & 0x000000FF),
                        (byte)((rxVersionUint32>>8) & 0x000000FF),
                        (byte)((rxVersionUint32>>16) & 0x000000FF),
                        (byte)((rxVersionUint32>>24) & 0x000000FF),

                        (byte)(txVersionUint32      & 0x000000FF),
                        (byte)((txVersionUint32>>8) & 0x000000FF),
                        (byte)((txVersionUint32>>16) & 0x000000FF),
                        (byte)((txVersionUint32>>24) & 0x000000FF),
                    };

                    return param;
                }
            }

            /// <summary>
            /// ファームウェアのバージョン情報を設定します
            /// </summary>
            /// <param name="param">バイト列</param>
            /// <param name="model">ModelID</param>
            public void SetParam(byte[] param, MODEL_ID model)
            {
                // Byte 2 is shared: its low nibble holds minor bits 8-11 and its high nibble holds
                // build bits 0-3. Example: 34 12 56 at indexes 1-3 rebuild minor 0x234 and build
                // 0x561.
                UInt16 rxMinorH = (UInt16)((UInt16)(param[2] & 0x0F) << 8);
                UInt16 rxBuildH = (UInt16)((UInt16)(param[2] & 0xF0) >> 4);

                // Bytes 4-7 hold tx in the same way, so param must hold at least 8 bytes.
                UInt16 txMinorH = (UInt16)((UInt16)(param[6] & 0x0F) << 8);
                UInt16 txBuildH = (UInt16)((UInt16)(param[6] & 0xF0) >> 4);

                this.rxMajorVersion = param[0];
                this.rxMinorVersion = (UInt16)(rxMinorH | param[1]);
                // Byte 3 carries build bits 4-11, hence the shift by 4.
                this.rxBuildVersion = (UInt16)((param[3] << 4) | rxBuildH);

                this.txMajorVersion = param[4];
                this.txMinorVersion = (UInt16)(txMinorH | param[5]);
                this.txBuildVersion = (UInt16)((param[7] << 4) | txBuildH);

                // The right-side bytes 8 to 11 are read only when param holds them (12 bytes).
                if (param.Length >= 12)
                {
                    UInt16 rxMinorHRight = (UInt16)((UInt16)(param[10] & 0x0F) << 8);
                    UInt16 rxBuildHRight = (UInt16)((UInt16)(param[10] & 0xF0) >> 4);

                    this.rxMajorVersionRight = param[8];
                    this.rxMinorVersionRight = (UInt16)(rxMinorHRight | param[9]);
                    this.rxBuildVersionRight = (UInt16)((param[11] << 4) | rxBuildHRight);
                }
            }

            /// <summary>
            /// ファームウェアバージョン情報を取得します
            /// </summary>
            /// <param name="isLeft">isLeft</param>
            /// <param name="version">version</param>
            /// <param name="versionString">versionString</param>
            /// <returns>取得に成功したかどうか</returns>
            public bool GetVersion(in bool isLeft, out Version version, out string versionString)
            {
                version = null;
                versionString = string.Empty;

                try
                {
                    // isLeft selects the rx fields or their right-side copies; tx values are not
                    // used here.
                    if (isLeft)
                    {
                        version = new Version(this.rxMajorVersion, this.rxMinorVersion, this.rxBuildVersion);
                        // Prints the numeric values in decimal. D2 and D3 are minimum widths, so
                        // major 5 prints as 05 and a build above 999 prints with four digits.
                        versionString = FormattableString.Invariant($"{this.rxMajorVersion:D2}.{this.rxMinorVersion:D3}.{this.rxBuildVersion:D3}");
                    }
                    else
                    {
                        version = new Version(this.rxMajorVersionRight, this.rxMinorVersionRight, this.rxBuildVersionRight);
                        versionString = FormattableString.Invariant($"{this.rxMajorVersionRight:D2}.{this.rxMinorVersionRight:D3}.{this.rxBuildVersionRight:D3}");
                    }

                    return true;
                }
                catch (Exception ex)
                {
                    // ログ出力
                    CallBackMessageLog.OutputLogExcute($"err code：{ErrorCodes.ErrFirmwareVersion} （{ex.Message}）");

                    return false;
                }
            }
        }
    }
}
