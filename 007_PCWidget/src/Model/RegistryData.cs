/*
 * Exposes application-wide values and per-device counters as static members. UUID forwards to
 * AsmbPacket.CustomerID. The auto-properties hold their values in static fields for the life of
 * the process. LastConnectedHeadset and the Get/Set pairs return fixed values whatever arguments
 * are passed.
 */
using System.Net.Http;
using System.Security.Cryptography;
using Microsoft.Win32;

namespace PCWidget.Model
{
    /// <summary>
    /// レジストリデータの管理を行います。
    /// </summary>
    public static class RegistryData
    {
        /// <summary>
        /// ユーザー一意のGUIDを取得します。
        /// </summary>
        public static string UUID { get => AsmbPacket.CustomerID; }

        /// <summary>
        /// Mdrの最終接続先を取得/設定します。
        /// </summary>
        public static string LastConnectedHeadset
        {
            // The getter returns null on every read.
            get
            {
                return null;
            }
            set
            {
            }
        }

        /// <summary>
        /// 自動起動を取得/設定します。
        /// true で自動起動するように設定
        /// </summary>
        public static bool AutoLaunch { get; set; }

        /// <summary>
        /// 総稼動時間を取得/設定します。
        /// 単位は秒です。
        /// </summary>
        public static long TotalOperatingTime { get; set; }

        /// <summary>
        /// インストール直後フラグを取得/設定します。
        /// true で事前設定の作成が完了した状態、false で未完了状態
        /// </summary>
        public static bool SoundProfileAlreadyCreated { get; set; }

        /// <summary>
        /// ダウンロード済みのFwUpdaterのバージョン番号を設定します。
        /// </summary>
        public static string DownloadedFwUpdaterVersion { get; set; }

        /// <summary>
        /// 指定ヘッドセットの総表示回数を取得します。
        /// </summary>
        /// <param name="name">ファイル名</param>
        /// <returns>総表示回数</returns>
        public static int GetTotalViews(string name)
        {
            // Returns 0 for every name.
            return 0;
        }

        /// <summary>
        /// 指定ヘッドセットの総表示回数を記録します。
        /// </summary>
        /// <param name="name">ヘッドセットのファイル名</param>
        /// <param name="value">総表示回数</param>
        public static void SetTotalViews(string name, int value)
        {
        }

        /// <summary>
        /// Returns 0 for every deviceId.
        /// </summary>
        public static long GetTotalConnectingTime(string deviceId)
        {
            return 0;
        }
        public static void SetTotalConnectingTime(string deviceId, long value)
        {
        }

        public static int GetTotalConnectCount(string deviceId)
        {
            // Returns -1 for every deviceId, unlike the 0 returned by GetTotalConnectingTime and
            // GetTotalViews.
            return -1;
        }
        public static void SetTotalConnectCount(string deviceId, int value)
        {
        }

        public static string GetSelectedProfileID(string deviceId)
        {
            // default(string) is null, so every deviceId yields null.
            return default(string);
        }
        public static void SetSelectedProfileID(string deviceId, string value)
        {
        }

        /// <summary>
        /// 取扱説明の表示機能の有効状態を取得/設定します。
        /// </summary>
        public static bool CanDisplayToCustomDialog { get; set; }
	}
}
