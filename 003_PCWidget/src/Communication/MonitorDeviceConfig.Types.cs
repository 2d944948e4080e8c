using PCWidget.Utility;
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace PCWidget.Communication
{
    internal static partial class MonitorDeviceConfig
    {
        /// <summary>
        /// モニタデバイスの点滅指定に関する定数を表します。
        /// </summary>
        public readonly struct MonitorFlash
        {
            /// <summary>
            /// 点滅させる輝度レベル
            /// </summary>
            public static readonly byte Brightness = 15;
            /// <summary>
            /// 点滅の開始待ち時間 (msec) を表します。
            /// </summary>
            public static readonly int WaitMsecBeforeStart = 100;
            /// <summary>
            /// 点滅の輝度レベルによって待ち時間を指定する変数です。
            /// </summary>
            /// <remarks>
            /// <para>Brightness を Starndard とHiRange に分けて、それぞれの値で待ち時間をしていしたいため、
            /// 配列にしています。</para>
            /// </remarks>
            public static readonly int[] WaitMsec = new int[] {
                100, // Brightness のインデックスが Standard の時に使用されます。
                100  // Brightness のインデックスが HiRange の時に使用されます。
            };
            /// <summary>
            /// Flushコマンド発行後の次のコマンド発行までのインターバル(msec)
            /// </summary>
            /// <remarks>
            /// 輝度レベルの変更前後も併せて使用する。
            /// </remarks>
            public static readonly int WaitMsecInreval = 100;
        }

        #region ValueRange class
        //バイト値の美範囲
        private class SupportedParamInfo
        {
            #region property
            public List<Enum> SupportedParams { get; }
            public byte MinValue { get; }
            public byte MaxValue { get; }
            /// <summary>
            /// パラメータの刻み値
            /// </summary>
            public int Step { get; } = 1;
            #endregion
            #region constarctor

            /// <summary>
            /// 列挙型版
            /// </summary>
            /// <param name="supportedParams"></param>
            public SupportedParamInfo(List<Enum> supportedParams)
            {
                //それぞれのdata値を配列で保存しておく
                SupportedParams = supportedParams;
                // Min and Max compare the boxed enum values, so every entry must be of one enum
                // type; an empty list throws, and a value outside 0 to 255 makes Convert.ToByte
                // throw OverflowException.
                MinValue = Convert.ToByte(SupportedParams.Min());
                MaxValue = Convert.ToByte(SupportedParams.Max());
            }

            /// <summary>
            /// min ~ max の数値版
            /// </summary>
            /// <param name="min"></param>
            /// <param name="max"></param>
            public SupportedParamInfo(byte min, byte max, int step = 1)
            {
                // A null SupportedParams marks a plain numeric range, so readers must test for
                // null before treating the parameter as an enum list.
                SupportedParams = null;    //ここをnullにして切り分けています
                MinValue = min;
                MaxValue = max;
                // Step sets the spacing of accepted values inside MinValue to MaxValue, for
                // example 0 to 100 with step 5 gives 21 values.
                Step = step;
            }
            #endregion
        }

        /// <summary>
        /// Range of a table-valued VCP code: the values the table holds, from the lowest to the highest.
        /// </summary>
        private class LookUpTable : SupportedParamInfo
        {
            public LookUpTable(int count, byte[] getValues, byte[] setValues)
                : base(getValues.Take(count).Min(), getValues.Take(count).Max())
            {
            }
        }

        /// <summary>
        /// Range of a continuous VCP code: min to max in steps.
        /// </summary>
        private class Continuous : SupportedParamInfo
        {
            public Continuous(byte min, byte max, int step) : base(min, max, step)
            {
            }
        }

        //各VCPコードが受け付けるバイト値の範囲
        private class VCPInfo
        {
            //VCPコード
            public string VcpCode { get; }
            //VCPコードで指定したものが持っているMccsCommandType
            public List<MccsCommandType> SupportedCommandType { get; }
            public SupportedParamInfo ParamInfo { get; }

            /// <summary>
            /// The supported command types and the value range are kept as given, so several VCP
            /// codes may share one instance.
            /// </summary>
            public VCPInfo(string vcp, List<MccsCommandType> supportedType, SupportedParamInfo paramInfo)
            {
                VcpCode = vcp;
                SupportedCommandType = supportedType;
                ParamInfo = paramInfo;
            }

            public VCPInfo(string vcp, MccsCommandType[] supportedType, SupportedParamInfo paramInfo = null)
                : this(vcp, supportedType.ToList(), paramInfo)
            {
            }

            #region override-1
            public override string ToString()
            {
                return VcpCode.ToString();
            }
            #endregion
        }
        #endregion
    }
}
