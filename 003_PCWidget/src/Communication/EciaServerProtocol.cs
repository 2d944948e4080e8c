/*
 * Downloads and verifies server configuration for three areas (logging, opting, privacy policy)
 * and keeps the privacy-policy state in local files under the roaming application-data folder.
 * GetConfig fetches a signed metadata list and a certificate, checks the RSA signature, then
 * downloads the first listed config file and checks its SHA-256 digest. VerCheckAndDownloadPp
 * reads the PP config that GetConfig saved, downloads the region- and language-specific RTF,
 * rewrites a "key: value\n" version file and resets the agreement file to unselected. If the
 * opting config allows it, it then posts the status through NotifyPpStatusChangedToOpting. Logging
 * is enabled only when the log config flag is set and the agreement file says "agreed";
 * SendLogToServer posts a log file with a time-salted hash.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;
using System.Globalization;
using PCWidget.Model;

namespace PCWidget.Communication
{
    /// <summary>
    /// ECIA Server プロトコル処理クラス
    /// </summary>
    public class EciaServerProtocol
    {
        /// <summary>
        /// ECIA Server通信クラス
        /// </summary>
        private readonly EciaServerCommunication eciaCom;
        /// <summary>
        /// ロギング系メタ情報ファイルの保存先フルパス
        /// </summary>
        private readonly string LogListPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Sony\\INZONE Hub\\LogMetaList");
        /// <summary>
        /// ロギング系証明書ファイルの保存先フルパス
        /// </summary>
        private readonly string LogCertPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Sony\\INZONE Hub\\LogCertificate");
        /// <summary>
        /// ロギング系コンフィグファイルの保存先フルパス
        /// </summary>
        private readonly string LogConfPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Sony\\INZONE Hub\\LogConfig");
        /// <summary>
        /// オプティング系メタ情報ファイルの保存先フルパス
        /// </summary>
        private readonly string OptListPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Sony\\INZONE Hub\\OptMetaList");
        /// <summary>
        /// オプティング系証明書ファイルの保存先フルパス
        /// </summary>
        private readonly string OptCertPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Sony\\INZONE Hub\\OptCertificate");
        /// <summary>
        /// オプティング系コンフィグファイルの保存先フルパス
        /// </summary>
        private readonly string OptConfPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Sony\\INZONE Hub\\OptConfig");
        /// <summary>
        /// プライバシーポリシー系メタ情報ファイルの保存先フルパス
        /// </summary>
        private readonly string PpListPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Sony\\INZONE Hub\\PpMetaList");
        /// <summary>
        /// プライバシーポリシー系証明書ファイルの保存先フルパス
        /// </summary>
        private readonly string PpCertPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Sony\\INZONE Hub\\PpCertificate");
        /// <summary>
        /// プライバシーポリシー系コンフィグファイルの保存先フルパス
        /// </summary>
        private readonly string PpConfPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Sony\\INZONE Hub\\PpConfig");
        /// <summary>
        /// プライバシーポリシー保存先フルパス
        /// </summary>
        private readonly string PpDescPath = PpDescriptionPath;
        /// <summary>
        /// プライバシーポリシーバージョン情報ファイルの保存先フルパス
        /// </summary>
        private readonly string PpCurVerInfoPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Sony\\INZONE Hub\\PpVersion");
        /// <summary>
        /// プライバシーポリシー同意情報ファイルの保存先フルパス
        /// </summary>
        private readonly string PpCurAgreeInfoPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Sony\\INZONE Hub\\PpAgreement");
        /// <summary>
        /// オプティングキャッシュ情報ファイルの保存先フルパス
        /// </summary>
        private readonly string PpBodyPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Sony\\INZONE Hub\\ConsentInfo.txt");
        /// <summary>
        /// ダイアログ表示完了通知用イベント
        /// </summary>
        public ManualResetEvent manualResetEvent = new ManualResetEvent(false);

        /// <summary>
        /// Region codes are checked in the order JP, NA, EU, CN by
        /// GetPpDescriptionCurLanguageFileName, using exact, case-sensitive Array.IndexOf matches.
        /// A region in none of these arrays falls into the WW group.
        /// </summary>
        private readonly string[] REGION_ISO_JP = new[] { "JP" };
        private readonly string[] REGION_ISO_NA = new[] { "US", "CA" };
        /// <summary>
        /// Every region listed here gets an "_eu" policy file. The language part still comes from
        /// LANGUAGE_ISO_EU, so "GB" with culture "en" gives "en_eu.rtf".
        /// </summary>
        private readonly string[] REGION_ISO_EU = new[] { "AT", "BE", "CY", "CZ", "DE", "DK", "EE", "FI", "FR", "GR", "HU", "IE", "IT", "LT", "LU", "LV", "MT", "NL", "PL", "PT", "RO", "SI", "SK", "ES", "SE", "GB", "IS", "LI", "NO", "CH" };
        private readonly string[] REGION_ISO_CN = new[] { "CN" };
        /// <summary>
        /// Each LANGUAGE_ISO_xx array is paired by index with the FILENAME_HEAD_xx array of the
        /// same group, so each pair must keep the same length and order. For example, "zh-TW" at
        /// index 3 of LANGUAGE_ISO_WW selects "tw" at index 3 of FILENAME_HEAD_WW.
        /// </summary>
        private readonly string[] LANGUAGE_ISO_EU = new[] { "de", "fr", "it", "es", "nl", "sv", "fi", "pl", "pt" };
        private readonly string[] LANGUAGE_ISO_CN = new[] { "zh-CN" };
        private readonly string[] LANGUAGE_ISO_WW = new[] { "pt-BR", "tr", "ru", "zh-TW", "ko" };
        /// <summary>
        /// EU prefixes equal the culture codes themselves, while CN and WW map to different
        /// prefixes, e.g. "zh-CN" to "cn" and "ko" to "kr".
        /// </summary>
        private readonly string[] FILENAME_HEAD_EU = new[] { "de", "fr", "it", "es", "nl", "sv", "fi", "pl", "pt" };
        private readonly string[] FILENAME_HEAD_CN = new[] { "cn" };
        private readonly string[] FILENAME_HEAD_WW = new[] { "pt-br", "tr", "ru", "tw", "kr" };

        /// <summary>
        /// Shared by every JSON read in the class. Property names match case-insensitively,
        /// comments and trailing commas are tolerated, and quoted numbers are accepted. The indent
        /// and encoder settings only affect writing.
        /// </summary>
        private static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions()
        {
            PropertyNameCaseInsensitive = true,
            ReadCommentHandling = JsonCommentHandling.Skip,
            WriteIndented = true,
            AllowTrailingCommas = true,
            NumberHandling = JsonNumberHandling.AllowReadingFromString,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };

        /// <summary>
        /// プライバシーポリシー同意ステータス
        /// </summary>
        public enum AGREEMENT_STATUS_CODE
        {
            /// <summary>
            /// These values are stored in the agreement file as the words "unselected", "agreed"
            /// and "disagreed". Any other word read back maps to UNSELECTED.
            /// </summary>
            UNSELECTED = 0, // 未選択
            AGREED,         // 同意
            DISAGREED       // 不同意
        }

        /// <summary>
        /// プライバシーポリシー地域
        /// </summary>
        private enum PP_REGION_TYPE
        {
            /// <summary>
            /// The region group picks the file suffix in GetPpDescriptionCurLanguageFileName: _jp,
            /// _na, _eu, _cn or _ww.
            /// </summary>
            JP = 0,         // 日本
            NA,             // 北米
            EU,             // 欧州
            CN,             // 中国
            WW,             // 上記地域以外
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public EciaServerProtocol()
        {
            // Each instance has its own communication object, and every server request made in
            // this class goes through it.
            eciaCom = new EciaServerCommunication();
        }

        /// <summary>
        /// JSONファイルの読み込み
        /// </summary>
        /// <param name="jsonPath">JSONファイルのパス</param>
        /// <returns>デシリアライズ結果、読み込めなければnull</returns>
        private static T ReadJsonFile<T>(string jsonPath) where T : class
        {
            // A missing file returns null without logging. A read or parse failure is logged and
            // also returns null, so callers cannot tell the two cases apart.
            try
            {
                if (File.Exists(jsonPath))
                {
                    // All text files in this class are read and written with Encoding.Default, so
                    // readers and writers agree on the encoding.
                    return JsonSerializer.Deserialize<T>(File.ReadAllText(jsonPath, Encoding.Default), jsonOptions);
                }
            }
            catch (Exception ex)
            {
                Logger.Current.Exception(ex);
            }
            return default(T);
        }

        /// <summary>
        /// メタ情報とダウンロードファイルをセットにした取得
        /// </summary>
        /// <param name="type">コンフィグ種別</param>
        /// <returns>TRUE : 取得成功、FALSE : 取得失敗</returns>
        public async Task<bool> GetConfig(EciaServerCommunication.CONFIG_TYPE type)
        {
            // ret becomes true only if every step succeeds: metadata download, certificate
            // download, signature check, config download and digest match.
            bool ret = false;
            // Both codes start as NG. If the metadata download fails, the certificate request is
            // skipped, getRet2 stays NG, and the main download is blocked.
            EciaServerCommunication.ECIA_RET_CODE getRet1 = EciaServerCommunication.ECIA_RET_CODE.NG;
            EciaServerCommunication.ECIA_RET_CODE getRet2 = EciaServerCommunication.ECIA_RET_CODE.NG;
            // Every non-default branch assigns all three paths, and the default branch returns
            // first, so they are set before the shared check below.
            string listPath;
            string certPath;
            string savePath;

            //型による分岐
            switch (type)
            {
                // Each case only chooses its three file paths and the matching metadata and
                // certificate requests; the verification after the switch is shared.
                case EciaServerCommunication.CONFIG_TYPE.LOG:
                    listPath = LogListPath;
                    certPath = LogCertPath;
                    savePath = LogConfPath;
                    // メタ情報取得
                    getRet1 = await eciaCom.GetLogMetadataList(listPath);
                    if (getRet1 == EciaServerCommunication.ECIA_RET_CODE.OK)
                    {
                        // 証明書取得
                        getRet2 = await eciaCom.GetLogCertificateFile(certPath);
                    }
                    break;
                case EciaServerCommunication.CONFIG_TYPE.OPTING:
                    listPath = OptListPath;
                    certPath = OptCertPath;
                    savePath = OptConfPath;
                    // メタ情報取得
                    getRet1 = await eciaCom.GetOptingMetadataList(listPath);
                    if (getRet1 == EciaServerCommunication.ECIA_RET_CODE.OK)
                    {
                        // 証明書取得
                        getRet2 = await eciaCom.GetOptingCertificateFile(certPath);
                    }
                    break;
                case EciaServerCommunication.CONFIG_TYPE.PP:
                    listPath = PpListPath;
                    certPath = PpCertPath;
                    savePath = PpConfPath;
                    // メタ情報取得
                    getRet1 = await eciaCom.GetPpMetadataList(listPath);
                    if (getRet1 == EciaServerCommunication.ECIA_RET_CODE.OK)
                    {
                        // 証明書取得
                        getRet2 = await eciaCom.GetPpCertificateFile(certPath);
                    }
                    break;
                // An unknown type returns false without contacting the server.
                default:
                    // 何もせず終了
                    return ret;
            }

            // メタ情報と証明書が両方とも取得できていたらメインファイルのダウンロード開始
            if (getRet1 == EciaServerCommunication.ECIA_RET_CODE.OK && getRet2 == EciaServerCommunication.ECIA_RET_CODE.OK)
            {
                // Parses the metadata file just downloaded. A missing or malformed file gives null
                // and the method ends with false.
                MetadataList? toplist = ReadJsonFile<MetadataList>(listPath);

                // The list's signature must verify against the downloaded certificate before the
                // list is trusted to supply a URL and digest.
                if (toplist is not null && CheckCertificate(toplist, certPath))
                {
                    try
                    {
                        // The list field holds a JSON array as text with escaped quotes. Turning
                        // each \" into " makes it parseable, e.g. [{\"url\":\"a\"}] becomes
                        // [{"url":"a"}].
                        var str = toplist.list.Replace("\\\"", "\"");
                        Metadata[]? metadata = JsonSerializer.Deserialize<Metadata[]>(str, jsonOptions);

                        // Only the first metadata entry is used. An empty array or a null result
                        // ends with false.
                        if (metadata is not null && metadata.Length > 0)    // _default以外がそもそも存在しない
                        {
                            // コンフィグファイル取得
                            EciaServerCommunication.ECIA_RET_CODE dlRet = await eciaCom.GetFile(metadata![0].url, savePath);
                            // The config is saved to savePath, and CheckDigest then hashes that
                            // saved file and compares the result with the first entry's digest.
                            if (dlRet == EciaServerCommunication.ECIA_RET_CODE.OK)
                            {
                                // ダイジェスト値の比較
                                if (CheckDigest(metadata![0].digest, savePath))
                                {
                                    ret = true;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Failures while parsing the inner list, downloading or hashing are logged
                        // and leave ret false.
                        Logger.Current.Exception(ex);
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// 証明書の検証処理
        /// </summary>
        /// <param name="metadataList">メタ情報ファイルデータクラス</param>
        /// <param name="certPath">証明書ファイルのパス</param>
        /// <returns>TRUE : 検証成功、FALSE : 検証失敗</returns>
        private bool CheckCertificate(MetadataList metadataList, string certPath)
        {
            // Verification hashes the normalized list text with SHA-256 and checks the Base64
            // signature against it, using the RSA public key from the first PEM block in the
            // certificate file.
            bool ret = false;
            // JSONのリストが空でなく、署名が空でないことの確認
            if (!String.IsNullOrEmpty(metadataList?.list))
            {
                if (!String.IsNullOrEmpty(metadataList?.signature))
                {
                    try
                    {
                        var certRaw = File.ReadAllText(certPath, Encoding.Default);
                        int certIndex = 0;
                        int endIndex = 0;
                        // Backslashes and whitespace are stripped before hashing, so the signature
                        // must cover the stripped form. For example, {\"url\": \"x\"} is hashed as
                        // {"url":"x"}.
                        string list = RemoveBlankStrings(metadataList.list);
                        // リストをSHA256ハッシュ化する
                        byte[] listToDigest = SHA256.Create().ComputeHash(Encoding.Default.GetBytes(list));
                        // The markers are stripped the same way as the certificate text so that
                        // they still match: the space disappears and "BEGIN CERTIFICATE" becomes
                        // "BEGINCERTIFICATE".
                        string kStart = RemoveBlankStrings("-----BEGIN CERTIFICATE-----");
                        string kEnd = RemoveBlankStrings("-----END CERTIFICATE-----");
                        string srcStr = null;
                        srcStr = RemoveBlankStrings(certRaw);
                        // certIndex points just past the begin marker, at the first Base64
                        // character of the certificate body.
                        certIndex = SearchForNextIndexOfStrings(srcStr, kStart);
                        // ファイル内に開始タグがあるか確認
                        if (certIndex >= 0)
                        {
                            // The end-marker search starts at certIndex, so an end marker that
                            // appears before the begin marker is never matched.
                            endIndex = srcStr.IndexOf(kEnd, certIndex);
                            // 終了タグがあるか確認
                            if (endIndex >= 0)
                            {
                                // Only the Base64 body between the markers remains. Line breaks
                                // were removed earlier, so it decodes as one string, and only the
                                // first certificate block in the file is used.
                                srcStr = srcStr.Substring(certIndex, endIndex - certIndex);
                                // 署名情報を抜き出す
                                byte[] sign = Convert.FromBase64String(metadataList.signature);
                                X509Certificate2 Cert = new X509Certificate2(Convert.FromBase64String(srcStr));
                                // 証明書から公開鍵を取得
                                var formatter = new RSAPKCS1SignatureDeformatter(Cert.PublicKey.GetRSAPublicKey());
                                // 暗号ハッシュ関数
                                formatter.SetHashAlgorithm("SHA256");
                                // ハッシュ値と署名情報を比較
                                ret = formatter.VerifySignature(listToDigest, sign);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any read, decode or cryptographic exception is logged, and the method
                        // returns false.
                        Logger.Current.Exception(ex);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// ダイジェスト値の比較
        /// </summary>
        /// <param name="digest">ダイジェスト値</param>
        /// <param name="confPath">ダウンロードしたConfigファイルのパス</param>
        /// <returns>TRUE : 比較成功、FALSE : 比較失敗</returns>
        private bool CheckDigest(string digest, string confPath)
        {
            // The result starts as true and is set to false on a digest mismatch or an exception.
            bool ret = true;
            try
            {
                byte[] dlData = File.ReadAllBytes(confPath);
                byte[] hash = SHA256.Create().ComputeHash(dlData);
                // The hash is formatted as 64 lowercase hex characters and compared
                // case-sensitively. An uppercase or null digest never matches and gives false.
                if (!(String.Join(string.Empty, hash.Select(x => x.ToString("x2")).ToArray())).Equals(digest))
                {
                    ret = false;
                }
            }
            catch (Exception ex)
            {
                Logger.Current.Exception(ex);
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// 文字列から不要な文字列を取り除く処理
        /// </summary>
        /// <param name="str">処理したい文字列</param>
        /// <returns>"\"、"\r"、"\n"、"\t"、"半角スペース"が処理されたあとの文字列</returns>
        private static string RemoveBlankStrings(string str)
        {
            // Removes backslashes, CR, LF, tab and the ASCII space only; other whitespace
            // characters stay. A null input throws.
            return str.Replace("\\", String.Empty).Replace("\r", String.Empty).Replace("\n", String.Empty)
                .Replace("\t", String.Empty).Replace(" ", String.Empty);
        }

        /// <summary>
        /// 文字列の中から指定した文字列が存在する位置を探し、存在した場合次の文字列の開始位置を返す。
        /// </summary>
        /// <param name="src">検索対象の文字列</param>
        /// <param name="searchStr">検索したい文字列</param>
        /// <param name="startIdx">検索開始位置(初期値-1:文字列の先頭から)</param>
        /// <returns>検索した文字列が存在した場合、その文字列を除いた先頭位置、存在しなければ-1を返す</returns>
        private int SearchForNextIndexOfStrings(string src, string searchStr, int startIdx = -1)
        {
            // Returns the index just after the match. For example, "version: 1.2\n" searched for
            // "version: " matches at 0 and returns 9. A startIdx of 0 or less, including the
            // default -1, searches from the start; a startIdx at or past the end returns -1.
            int nextIdx = -1;

            // 検索開始想定位置がソース文字列を超えていなければ↓
            if (src.Length > startIdx)
            {
                int searchedIdx;
                if (startIdx <= 0)
                {
                    // 文字列の先頭から検索
                    searchedIdx = src.IndexOf(searchStr);
                }
                else
                {
                    searchedIdx = src.IndexOf(searchStr, startIdx);
                }

                // 存在した場合は、次要素の存在開始位置をNextに格納する
                if (searchedIdx >= 0)
                {
                    nextIdx = searchedIdx + searchStr.Length;
                }
            }
            return nextIdx;
        }

        /// <summary>
        /// Reads the value of a key in the "key: value\n" files: the text from after the key up to
        /// the next LF. In "version: 1.2\nregion: JP\n", the key "region: " matches at 13, the
        /// value starts at 21 and LF is at 23, so "JP" is returned. The first match wins, and a
        /// final line without a trailing LF returns null.
        /// </summary>
        private string GetStringFromInfo(string strCurInfo, string searchStr)
        {
            int version_idx = SearchForNextIndexOfStrings(strCurInfo, searchStr, -1);
            // 存在した場合は、次要素の存在開始位置、終了位置で示す
            if (version_idx >= 0)
            {
                int return_idx = strCurInfo.IndexOf("\n", version_idx);
                if (return_idx >= 0)
                {
                    return strCurInfo.Substring(version_idx, return_idx - version_idx);
                }
            }
            return null;
        }

        /// <summary>
        /// 後打ちプライバシーポリシー処理に関連するデータを作成
        /// </summary>
        private long GetCurrentUtcTimeMsec()
        {
            // Gives the current UTC time in Unix milliseconds. It is used for agreement and
            // download stamps, request times and the log hash salt.
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }
        /// <summary>
        /// Parses the "version: " value with the invariant culture so that "1.5" reads the same on
        /// every locale. A missing file or key gives 0, and unparsable text is logged and also
        /// gives 0.
        /// </summary>
        private decimal GetPpVersionFromInfo()
        {
            decimal ret = default;
            try
            {
                if (File.Exists(PpCurVerInfoPath))
                {
                    var strCurInfo = File.ReadAllText(PpCurVerInfoPath, Encoding.Default);
                    var version_str = GetStringFromInfo(strCurInfo, "version: ");
                    if (version_str != null)
                    {
                        ret = Decimal.Parse(version_str!, CultureInfo.InvariantCulture);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Current.Exception(ex);
            }
            return ret;
        }
        /// <summary>
        /// Reads agreement_id from the version file, which VerCheckAndDownloadPp fills from the
        /// config's first agreement id. Returns null when the file or key is missing.
        /// </summary>
        private string GetPpAgreementIdFromInfo()
        {
            string ret = null;
            try
            {
                if (File.Exists(PpCurVerInfoPath))
                {
                    var strCurInfo = File.ReadAllText(PpCurVerInfoPath, Encoding.Default);
                    ret = GetStringFromInfo(strCurInfo, "agreement_id: ");
                }
            }
            catch (Exception ex)
            {
                Logger.Current.Exception(ex);
            }
            return ret;
        }
        /// <summary>
        /// Reads agree_date_time from the agreement file as Unix milliseconds. Returns 0 when the
        /// file or key is missing or the value is not a valid Int64.
        /// </summary>
        private long GetPpAgreementTimeFromInfo()
        {
            long ret = 0;
            try
            {
                if (File.Exists(PpCurAgreeInfoPath))
                {
                    var strCurInfo = File.ReadAllText(PpCurAgreeInfoPath, Encoding.Default);
                    var agree_datetime_str = GetStringFromInfo(strCurInfo, "agree_date_time: ");
                    if (agree_datetime_str != null)
                    {
                        ret = Int64.Parse(agree_datetime_str!);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Current.Exception(ex);
            }
            return ret;
        }
        /// <summary>
        /// Reads the download_time stamp that VerCheckAndDownloadPp writes.
        /// NotifyPpStatusChangedToOpting uses it as the request time while nothing has been
        /// selected.
        /// </summary>
        private long GetPpDownloadTimeFromInfo()
        {
            long ret = 0;
            try
            {
                if (File.Exists(PpCurVerInfoPath))
                {
                    var strCurInfo = File.ReadAllText(PpCurVerInfoPath, Encoding.Default);
                    var dlDateTime_str = GetStringFromInfo(strCurInfo, "download_time: ");
                    if (dlDateTime_str != null)
                    {
                        ret = Int64.Parse(dlDateTime_str!);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Current.Exception(ex);
            }
            return ret;
        }
        /// <summary>
        /// The comparison is exact: "Agreed", or "agreed\r" from a CRLF file, maps to UNSELECTED,
        /// the same as a missing file or key.
        /// </summary>
        public AGREEMENT_STATUS_CODE GetPpAgreementStatus()
        {
            AGREEMENT_STATUS_CODE ret = AGREEMENT_STATUS_CODE.UNSELECTED;
            try
            {
                if (File.Exists(PpCurAgreeInfoPath))
                {
                    var strCurInfo = File.ReadAllText(PpCurAgreeInfoPath, Encoding.Default);
                    var agreement_str = GetStringFromInfo(strCurInfo, "agreement: ");
                    if (agreement_str == "agreed")
                    {
                        ret = AGREEMENT_STATUS_CODE.AGREED;
                    }
                    else if (agreement_str == "disagreed")
                    {
                        ret = AGREEMENT_STATUS_CODE.DISAGREED;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Current.Exception(ex);
            }
            return ret;
        }
        /// <summary>
        /// Writes the status with an ordinal word, e.g. DISAGREED becomes "disagreed". A new file
        /// written with AGREED, version 2, id "a1" and time 1000 becomes "version: 2\nagreement_id:
        /// a1\nagree_date_time: 1000\nagreement: agreed\n". UNSELECTED on a new file writes only
        /// the agreement line.
        /// </summary>
        public void SetPpAgreementStatus(AGREEMENT_STATUS_CODE status)
        {
            string status_str = "unselected";
            string strWrite = String.Empty;

            if (status == AGREEMENT_STATUS_CODE.AGREED)
            {
                status_str = "agreed";
            }
            else if (status == AGREEMENT_STATUS_CODE.DISAGREED)
            {
                status_str = "disagreed";
            }

            try
            {
                if (File.Exists(PpCurAgreeInfoPath))
                {
                    // プライバシーポリシー同意状態情報ファイルが存在していたら、最後に削除した位置を探索して追記する
                    var strCurInfo = File.ReadAllText(PpCurAgreeInfoPath, Encoding.Default);

                    // For AGREED, the content is rebuilt from the version file plus the current
                    // time and the old text is dropped. The lookup below then finds no agreement
                    // line, so one is appended.
                    if (status == AGREEMENT_STATUS_CODE.AGREED)
                    {
                        var version_data = GetPpVersionFromInfo();
                        var agreement_id_data = GetPpAgreementIdFromInfo();
                        var utc = GetCurrentUtcTimeMsec();
                        strCurInfo = String.Format(CultureInfo.InvariantCulture, "version: {0}\n" + "agreement_id: {1}\n" + "agree_date_time: {2}\n",
                            version_data, agreement_id_data, utc);
                    }

                    var agreement_str = GetStringFromInfo(strCurInfo, "agreement: ");
                    // 探索位置が-1以外だったらもともとある場所にAppend、-1だったらTailに対してAppendする。
                    if (agreement_str != null)
                    {
                        // String.Replace works on the whole content, so each occurrence of the old
                        // value word is swapped, not only the one on the agreement line.
                        strCurInfo = strCurInfo.Replace(agreement_str, status_str);
                    }
                    else
                    {
                        strCurInfo += String.Format("agreement: {0}\n", status_str);
                    }
                    strWrite = strCurInfo;
                }
                else
                {
                    // プライバシーポリシー保存状態情報ファイルに追記する
                    if (status != AGREEMENT_STATUS_CODE.UNSELECTED)
                    {
                        var version_data = GetPpVersionFromInfo();
                        var agreement_id_data = GetPpAgreementIdFromInfo();
                        var utc = GetCurrentUtcTimeMsec();
                        strWrite = String.Format(CultureInfo.InvariantCulture, "version: {0}\n" + "agreement_id: {1}\n" + "agree_date_time: {2}\n",
                            version_data, agreement_id_data, utc);
                    }
                    strWrite += String.Format("agreement: {0}\n", status_str);
                }

                // The whole file is overwritten. An I/O failure is logged, and the earlier file
                // content stays as it was.
                File.WriteAllText(PpCurAgreeInfoPath, strWrite, Encoding.Default);
            }
            catch (Exception ex)
            {
                Logger.Current.Exception(ex);
            }
        }
        /// <summary>
        /// Builds the request JSON by string concatenation with no escaping, so the values must not
        /// contain quotes or backslashes. is_agreed is true only for AGREED; DISAGREED and
        /// UNSELECTED both give false. Any earlier body file is overwritten.
        /// </summary>
        private void MakePpRequestBody(AGREEMENT_STATUS_CODE status, long utc, string matchInfo, string agreeId, string uniqueId)
        {
            string is_agreed_str = (status == AGREEMENT_STATUS_CODE.AGREED) ? "true" : "false";
            string writeData =
                            "{" +
                            "\"id\":" + String.Format("\"{0}\",", uniqueId) +
                            "\"agreementid\":" + String.Format("\"{0}\",", agreeId) +
                            "\"agreement\":{" +
                                "\"is_agreed\":" + String.Format("{0},", is_agreed_str) +
                                "\"requested_at\":" + String.Format("{0}", utc) +
                            "}," +
                            "\"attributes\":{}," +
                            "\"ids\":{" +
                                String.Format("\"uuid\":\"{0}\"", matchInfo) +
                            "}" +
                            "}";
            File.WriteAllText(PpBodyPath, writeData, Encoding.Default);
        }
        /// <summary>
        /// Clears the cache by writing empty text instead of deleting the file, and
        /// CheckCachePpRequestBody treats an empty file as no cache.
        /// </summary>
        private void DeleteCachePpRequestBody()
        {
            File.WriteAllText(PpBodyPath, String.Empty, Encoding.Default);
        }
        /// <summary>
        /// Returns true only when a body exists that has not been cleared after a successful send.
        /// </summary>
        public bool CheckCachePpRequestBody()
        {
            bool ret = false;
            try
            {
                if (File.Exists(PpBodyPath))
                {
                    var strCurInfo = File.ReadAllText(PpBodyPath);
                    if (!String.IsNullOrEmpty(strCurInfo))
                    {
                        ret = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Current.Exception(ex);
            }
            return ret;
        }

        /// <summary>
        /// オプティングの有効/無効取得処理
        /// </summary>
        /// <returns></returns>
        public bool GetOptingManagerActive()
        {
            // Returns false when the opting config is missing or unparsable, or when its flag is
            // null.
            var OptConfig = ReadJsonFile<OptingConfig>(OptConfPath);
            if (OptConfig == null)
                return false;
            return OptConfig.opting_manager_active ?? false;
        }

        /// <summary>
        /// ロギングの有効/無効取得処理
        /// </summary>
        /// <returns></returns>
        public bool GetLoggerActive()
        {
            // Both conditions must hold: the log config flag is true and the agreement file says
            // "agreed".
            var LogConfig = ReadJsonFile<LogConfig>(LogConfPath);
            var ret = LogConfig?.logger_active ?? false;
            var ppAgreementStatus = GetPpAgreementStatus();
            return ret && (ppAgreementStatus == AGREEMENT_STATUS_CODE.AGREED);
        }

        /// <summary>
        /// Returns true to keep the log. Only the first "invalidate" rule on the string field
        /// "location" under the key "serviceInfo" is applied. With no config or no such rule, the
        /// result is true. Errors such as a bad pattern or a null location are logged and also give
        /// true. The config file is read again on every call.
        /// </summary>
        public bool FilterLog(ActionLogContainer log)
        {
            try
            {
                var LogConfig = ReadJsonFile<LogConfig>(LogConfPath);
                if (LogConfig?.action_log_operations is not null)
                {
                    foreach (var pair in LogConfig.action_log_operations)
                    {
                        foreach (var operation in pair.Value)
                        {
                            if (pair.Key == "serviceInfo")
                            {
                                if (operation.operation == "invalidate" &&
                                    operation.name == "location" &&
                                    operation.type == "string")
                                {
                                    // The first matching rule decides the result and later rules
                                    // are ignored. For example, the pattern "^menu" with the
                                    // location "menu/top" matches, so the method returns false.
                                    return !Regex.Match(log.location, operation.value).Success;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Current.Exception(ex);
            }

            return true;
        }

        /// <summary>
        /// プライバシーポリシー変更を受け、オプティング送信を実行する
        /// </summary>
        public async Task<EciaServerCommunication.ECIA_RET_CODE> NotifyPpStatusChangedToOpting()
        {
            // Nothing is sent unless the downloaded policy file exists. In that case the method
            // returns NG.
            EciaServerCommunication.ECIA_RET_CODE eRet = EciaServerCommunication.ECIA_RET_CODE.NG;
            try
            {
                if (File.Exists(PpDescPath))
                {
                    AGREEMENT_STATUS_CODE curAgreement = GetPpAgreementStatus();
                    var OptConfig = ReadJsonFile<OptingConfig>(OptConfPath);
                    var agreeId = GetPpAgreementIdFromInfo();
                    // The agreement time is used as the request time, but while the status is
                    // UNSELECTED it is replaced by the policy download time.
                    var utc = GetPpAgreementTimeFromInfo();
                    var uniqueId = RegistryData.UUID;

                    if (GetPpAgreementStatus() == AGREEMENT_STATUS_CODE.UNSELECTED)
                    {
                        utc = GetPpDownloadTimeFromInfo();
                    }

                    // matchInfo is the lowercase hex SHA-256 of the UUID bytes.
                    byte[] matchArray = Encoding.Default.GetBytes(uniqueId);
                    byte[] hash0 = SHA256.Create().ComputeHash(matchArray);
                    String matchInfo = String.Join(string.Empty, hash0.Select(x => x.ToString("x2")).ToArray());
                    // The parameters are (status, utc, matchInfo, agreeId, uniqueId), and the
                    // arguments passed are (curAgreement, utc, uniqueId, agreeId, matchInfo). As a
                    // result, the body's "id" holds the hash and "ids.uuid" holds the raw UUID.
                    MakePpRequestBody(curAgreement, utc, uniqueId, agreeId, matchInfo);

                    // 同意していてもいなくても送信する
                    eRet = await eciaCom.SendOptingData(PpBodyPath, OptConfig?.endpoint, matchInfo, agreeId);
                    if (eRet == EciaServerCommunication.ECIA_RET_CODE.OK)
                    {
                        // The cache is cleared only after an OK send, so a failed send leaves the
                        // body for CheckCachePpRequestBody to find.
                        DeleteCachePpRequestBody();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Current.Exception(ex);
            }
            return eRet;
        }

        /// <summary>
        /// ログ機能が使えるかどうか。<br />
        /// サーバからconfigのキャッシュが取れるかでのみ判断し、セキュリティレベルの検証等は行わない。
        /// </summary>
        public bool IsLogFunctionEnable
        {
            get
            {
                // Gives the same result as GetLoggerActive, which already requires AGREED, but
                // reads the agreement file twice.
                var ppAgreementStatus = GetPpAgreementStatus();
                var loggerActive = GetLoggerActive();
                bool ret = false;
                if (ppAgreementStatus == AGREEMENT_STATUS_CODE.AGREED && loggerActive)
                {
                    ret = true;
                }
                return ret;
            }
        }

        /// <summary>
        /// ロギングデータ送信処理
        /// </summary>
        /// <param name="logDataPath">送信データパス</param>
        /// <returns></returns>
        public async Task<EciaServerCommunication.ECIA_RET_CODE> SendLogToServer(string logDataPath)
        {
            EciaServerCommunication.ECIA_RET_CODE ret = EciaServerCommunication.ECIA_RET_CODE.NG;

            try
            {
                // エンドポイントの取得
                string? url = default;
                // The endpoint must be under the "_default" key. Without it, the method returns NG
                // before reading the log file.
                LogConfig? logConfig = ReadJsonFile<LogConfig>(LogConfPath);
                if (logConfig?.endpoints?.TryGetValue("_default", out url) != true)
                {
                    // なければ何もしない
                    return ret;
                }

                long utc = GetCurrentUtcTimeMsec();

                // ハッシュ計算
                byte[] fileData = File.ReadAllBytes(logDataPath);
                SHA256 sha256 = SHA256.Create();
                byte[] hash0 = sha256.ComputeHash(fileData);
                String strHashSrc = String.Join(string.Empty, hash0.Select(x => x.ToString("x2")).ToArray());
                string matchInfo = String.Empty;
                // Five hex characters are picked from the 64-character file hash, indexed by the
                // five lowest decimal digits of utc. For utc 98765, the digits 5, 6, 7, 8 and 9
                // pick the characters at those positions. Each index is 0 to 9, so it always falls
                // inside the hash.
                int cal = (int)(utc % 10);
                matchInfo = matchInfo + strHashSrc.Substring(cal, 1);
                cal = (int)((utc / 10) % 10);
                matchInfo = matchInfo + strHashSrc.Substring(cal, 1);
                cal = (int)((utc / 100) % 10);
                matchInfo = matchInfo + strHashSrc.Substring(cal, 1);
                cal = (int)((utc / 1000) % 10);
                matchInfo = matchInfo + strHashSrc.Substring(cal, 1);
                cal = (int)((utc / 10000) % 10);
                matchInfo = matchInfo + strHashSrc.Substring(cal, 1);
                // The salt becomes utc text plus the 64-character hash plus the 5 picked
                // characters, all passed as a format string. Digits and hex contain no braces, so
                // the text is unchanged. It is then hashed again into 64 lowercase hex characters.
                matchInfo = String.Format(utc.ToString() + strHashSrc + matchInfo);
                byte[] matchArray = Encoding.Default.GetBytes(matchInfo);
                hash0 = sha256.ComputeHash(matchArray);
                matchInfo = String.Join(string.Empty, hash0.Select(x => x.ToString("x2")).ToArray());

                ret = await eciaCom.SendLogData(logDataPath, url!, matchInfo, utc);
            }
            catch (Exception ex)
            {
                Logger.Current.Exception(ex);
            }

            return ret;
        }

        /// <summary>
        /// プライバシーポリシー保存先（ファイルパス）
        /// </summary>
        public static string PpDescriptionPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Sony\\INZONE Hub\\PrivacyPolicy.rtf");

        /// <summary>
        /// プライバシーポリシーのカルチャファイル名取得処理
        /// </summary>
        /// <param name="region"></param>
        /// <returns></returns>
        private string GetPpDescriptionCurLanguageFileName(string region, string culture)
        {
            // Chooses the file name from the region group first and the culture second. JP and NA
            // ignore the culture. ("DE","de") gives "de_eu.rtf", ("DE","en") gives "en_eu.rtf",
            // ("BR","pt-BR") gives "pt-br_ww.rtf" and ("BR","pt") gives "en_ww.rtf".
            int indexFind;

            // カルチャ名からPP地域区分を抽出
            PP_REGION_TYPE ppRegion = PP_REGION_TYPE.WW;
            if (Array.IndexOf(REGION_ISO_JP, region) != -1)
            {
                ppRegion = PP_REGION_TYPE.JP;
            }
            else if (Array.IndexOf(REGION_ISO_NA, region) != -1)
            {
                ppRegion = PP_REGION_TYPE.NA;
            }
            else if (Array.IndexOf(REGION_ISO_EU, region) != -1)
            {
                ppRegion = PP_REGION_TYPE.EU;
            }
            else if (Array.IndexOf(REGION_ISO_CN, region) != -1)
            {
                ppRegion = PP_REGION_TYPE.CN;
            }

            // This default stays in place for a WW region whose culture is not in LANGUAGE_ISO_WW.
            string postFix = "en_ww.rtf";
            switch (ppRegion)
            {
                case PP_REGION_TYPE.JP:
                    postFix = "ja_jp.rtf";
                    break;
                case PP_REGION_TYPE.NA:
                    postFix = "en_na.rtf";
                    break;
                case PP_REGION_TYPE.EU:
                    indexFind = Array.IndexOf(LANGUAGE_ISO_EU, culture);
                    if (indexFind != -1)
                    {
                        postFix = $"{FILENAME_HEAD_EU[indexFind]}_eu.rtf";
                    }
                    else
                    {
                        postFix = "en_eu.rtf";
                    }
                    break;
                case PP_REGION_TYPE.CN:
                    indexFind = Array.IndexOf(LANGUAGE_ISO_CN, culture);
                    if (indexFind != -1)
                    {
                        postFix = $"{FILENAME_HEAD_CN[indexFind]}_cn.rtf";
                    }
                    else
                    {
                        postFix = "en_cn.rtf";
                    }
                    break;
                case PP_REGION_TYPE.WW:
                    indexFind = Array.IndexOf(LANGUAGE_ISO_WW, culture);
                    if (indexFind != -1)
                    {
                        postFix = $"{FILENAME_HEAD_WW[indexFind]}_ww.rtf";
                    }
                    break;
            }
            return postFix;
        }

        /// <summary>
        /// ISO3166-1の国コード＋ISO639の言語コードを半角ハイフンで接続したものを取得
        /// </summary>
        public static string GetUICulture
        {
            get
            {
                // Returns the two-letter language, with two exceptions. Brazilian Portuguese keeps
                // its full name, so "pt-PT" gives "pt" and "pt-BR" gives "pt-BR". Chinese maps to
                // "zh-CN" for the listed simplified names and to "zh-TW" for every other name,
                // such as "zh-Hant-HK".
                string ret = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
                if (ret == "pt")
                {
                    var name = CultureInfo.CurrentUICulture.Name;
                    if (name == "pt-BR")
                    {
                        ret = name;
                    }
                }
                else if (ret == "zh")
                {
                    var name = CultureInfo.CurrentUICulture.Name;
                    if (Array.IndexOf(new string[] { "zh", "zh-Hans", "zh-CN", "zh-Hans-HK", "zh-Hans-MO", "zh-SG", "zh-CHS" }, name) != -1)
                    {
                        ret = "zh-CN";
                    }
                    else
                    {
                        ret = "zh-TW";
                    }
                }
                return ret;
            }
        }

        /// <summary>
        /// プライバシーポリシーの更新確認とDL
        /// </summary>
        public async Task<bool> VerCheckAndDownloadPp()
        {
            bool ret = false;
            // Region and culture are stored in the version file, so a change in either one
            // triggers a new download even if the version is the same.
            string region = Logger.TwoLetterISORegionName;
            string culture = GetUICulture;

            try
            {
                var PpConfig = ReadJsonFile<PpConfig>(PpConfPath);
                // Returns false until GetConfig for the PP type has saved a config with a URL.
                if (String.IsNullOrEmpty(PpConfig?.url))
                {
                    return ret;
                }

                string version = PpConfig?.version ?? String.Empty;
                // Uses the first agreement id, or empty text for an empty list. A null list throws
                // ArgumentNullException, which is logged and returns false.
                string agreementId = PpConfig?.agreement_id_list.FirstOrDefault(String.Empty)!;
                EciaServerCommunication.ECIA_RET_CODE res;

                // 現行プライバシーポリシーのバージョン等の確認
                if (File.Exists(PpCurVerInfoPath))
                {
                    var strCurInfo = File.ReadAllText(PpCurVerInfoPath, Encoding.Default);
                    var version_str = GetStringFromInfo(strCurInfo, "version: ");
                    if (version_str == null)
                    {
                        version_str = String.Empty;
                    }
                    var region_str = GetStringFromInfo(strCurInfo, "region: ") ?? String.Empty;
                    var culture_str = GetStringFromInfo(strCurInfo, "culture: ") ?? String.Empty;

                    // The version is compared as text, so "1.0" and "1" differ and cause a
                    // download.
                    if (version_str.Equals(version) && region_str == region && culture_str == culture)
                    {
                        // サーバ上バージョン、リージョン、公用語から取得した情報と取得済みバージョン、リージョン、公用語が同じだったら処理しない
                        return ret;
                    }
                }

                string ppDescFileName = GetPpDescriptionCurLanguageFileName(region, culture);
                // The URL is plain concatenation, so the config URL must end where the file name
                // can follow, e.g. a value ending in "/" followed by "ja_jp.rtf". A failed
                // download is retried exactly once.
                res = await eciaCom.GetFile(PpConfig!.url + ppDescFileName, PpDescPath);
                if (res != EciaServerCommunication.ECIA_RET_CODE.OK)
                {
                    // エラーだったらもう一回だけやってみる
                    res = await eciaCom.GetFile(PpConfig!.url + ppDescFileName, PpDescPath);
                }
                if (res == EciaServerCommunication.ECIA_RET_CODE.OK)
                {
                    // 完了したらバージョンファイルを更新する
                    var utc = GetCurrentUtcTimeMsec();
                    // Each field ends with LF because GetStringFromInfo needs the LF to find the
                    // end of a value.
                    string strWrite = String.Format(CultureInfo.InvariantCulture, "version: {0}\n" + "agreement_id: {1}\n" + "download_time: {2}\n" + "region: {3}\n" + "culture: {4}\n",
                        version, agreementId, utc, region, culture);
                    File.WriteAllText(PpCurVerInfoPath, strWrite, Encoding.Default);

                    // ダウンロードに成功した場合は、プライバシーポリシーの保持情報をリセット
                    SetPpAgreementStatus(AGREEMENT_STATUS_CODE.UNSELECTED);

                    // The result of the opting send does not change ret, which is already true
                    // once the download has succeeded.
                    if (GetOptingManagerActive())
                    {
                        // プライバシーポリシー変更を速報オプティングとして送信する
                        res = await NotifyPpStatusChangedToOpting();
                    }
                    ret = true;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and return false. A version file that was already rewritten
                // stays on disk.
                Logger.Current.Exception(ex);
            }
            return ret;
        }
    }
}
