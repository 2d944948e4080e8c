using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace PCWidget.Model
{
    /// <summary>
    /// 各種デバッグログを出力するクラスです。
    /// </summary>
    public class DebugLogger
    {
        /// <summary>
        /// 現在のインスタンスを取得します。
        /// </summary>
        public static DebugLogger Current { get; } = new DebugLogger();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private DebugLogger()
        {
#if DEBUG
            Enabled = true;
#endif
        }

        /// <summary>
        /// ロガーの有効/無効を設定します。
        /// </summary>
        public bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                _enabled = value;
            }
        }

        /// <summary>
        /// 指定したデータを出力します。
        /// 最後は改行が入る。
        /// </summary>
        /// <param name="message">表示データ</param>
        public void WriteLine(string message)
        {
            if (!this.Enabled)
            {
                return;
            }

#if DEBUG
            Console.WriteLine(message);
#else
            _stackTrace.AppendLine(message);
#endif
        }

        /// <summary>
        /// 指定したデータを出力します。
        /// 最後は改行が入る。
        /// </summary>
        /// <param name="format">表示データのフォーマット</param>
        /// <param name="args">表示データの引数</param>
        public void WriteLine(string format, params object[] args)
        {
            if (this.Enabled)
            {
                WriteLine(string.Format(format, args));
            }
        }

        /// <summary>
        /// HCIメッセージの送信
        /// </summary>
        /// <param name="data"></param>
        /// <param name="success"></param>
        public void HciSend(byte[] data, bool success)
        {
            Console.Write("HciSend ");
            foreach (var b in data)
            {
                Console.Write("{0:X2} ", b);
            }
            Console.WriteLine(" [{0}]", success ? "Success" : "Failed");
        }

        /// <summary>
        /// HCIメッセージの受信
        /// </summary>
        /// <param name="data"></param>
        public void HciReceive(byte[] data)
        {
            Console.Write("HciReceive ");
            foreach (var b in data)
            {
                Console.Write("{0:X2} ", b);
            }

            Console.WriteLine();
        }

        /// <summary>
        /// VCPの取得
        /// </summary>
        /// <param name="vcpCode"></param>
        /// <param name="value"></param>
        /// <param name="index"></param>
        /// <param name="success"></param>
        public void GetVCPFeature(byte vcpCode, uint value, int index, bool success)
        {
        }

        /// <summary>
        /// VCPの送信
        /// </summary>
        /// <param name="vcpCode"></param>
        /// <param name="value"></param>
        /// <param name="index"></param>
        /// <param name="success"></param>
        public void SetVCPFeature(byte vcpCode, uint value, int index, bool success)
        {
        }

        /// <summary>
        /// デバッグログを保存します。
        /// </summary>
        public void Flush()
        {
#if RELEASE
            if (_stackTrace.Length > 0)
            {
                string now = string.Format("{0:D4}{1:D2}{2:D2} {3:D2}{4:D2}{5:D2}", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);

                var bytes = Encoding.UTF8.GetBytes(_stackTrace.ToString());

                try
                {
                    using (FileStream fs = new FileStream($"{PCWidget.Constants.PCWIDGET_POWERSHELL_DIRECTORY}\\debug.log", FileMode.Create, FileAccess.Write))
                    using (GZipStream zs = new GZipStream(fs, CompressionMode.Compress))
                    {
                        zs.Write(bytes, 0, bytes.Length);
                    }
                }
                catch (Exception)
                {
                }
            }
#endif
        }

        /// <summary>
        /// スタックトレースを取得します。
        /// </summary>
        private StringBuilder _stackTrace = new StringBuilder();

        /// <summary>
        /// 有効/無効フラグ
        /// </summary>
        private bool _enabled = false;
    }
}
