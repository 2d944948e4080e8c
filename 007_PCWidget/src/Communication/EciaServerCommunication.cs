/*
 * Downloads configuration files from fixed URLs to local paths and uploads JSON files by HTTP
 * POST, reporting each outcome as an ECIA_RET_CODE. Each Get* method for the logger, opting and
 * privacy-policy areas passes its URL to GetFile, which streams the response body into the target
 * file. SendLogData and SendOptingData build a query string and hand it to PostFile. Both helpers
 * start from NG, set OK only on success, and log any exception instead of throwing it, so callers
 * see only OK or NG.
 */
using PCWidget.Model;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net.Http.Headers;

namespace PCWidget.Communication
{
    public partial class EciaServerCommunication
    {
        #region 定義
        /// <summary>
        /// SUCCESS is an alias of OK, and both are 0; the later members count up from there, so NG
        /// is 1 and UNAUTHORIZED is 7. Every method in this file returns only OK or NG.
        /// </summary>
        public enum ECIA_RET_CODE
        {
            OK = 0,                     // 正常終了
            SUCCESS = OK,
            NG,                         // エラー
            TIMEOUT_ERR,                // タイムアウトエラー
            SYNTAX_ERR,                 // JSONパースエラー
            HTTP_RESPONSE_ERR,          // HTTPレスポンスエラー(ステータスコード<200もしくはステータスコード>299)
            HTTP_PROTOCOL_ERR,          // HTTPプロトコルエラー
            BAD_REQUEST,                // ステータスコード400
            UNAUTHORIZED,               // ステータスコード401
        }


        /// <summary>
        /// Selects which of the three configuration sets GetConfig downloads.
        /// </summary>
        public enum CONFIG_TYPE
        {
            LOG = 0,    // ロギング
            OPTING,     // オプティング
            PP,         // プライバシーポリシー
        }

        /// <summary>
        /// POST送信用URL情報の構造体
        /// </summary>
        private class PostMakeUrlInfo
        {
            /// <summary>
            /// Query values for an opting upload; SendOptingData escapes both before placing them
            /// in the URL.
            /// </summary>
            public string uniqueId;
            public string agreementId;
        }

        /// <summary>
        /// POST送信情報の構造体
        /// </summary>
        private class PostSendInfo
        {
            public string logSignature;  // ログ送信時のSignature
            public long logDateTime;     // ログ送信時のDateTime
        }
        #endregion

        /// <summary>
        /// ファイル取得
        /// </summary>
        /// <param name="url">URL文字列</param>
        /// <param name="savePathName">保存パス</param>
        /// <returns></returns>
        public async Task<ECIA_RET_CODE> GetFile(string url, string savePathName)
        {
            // The result is whatever SaveFile reports; no exception escapes, because SaveFile
            // catches them all.
            return await SaveFile(url, savePathName);
        }

        /// <summary>
        /// ファイル保存
        /// </summary>
        /// <param name="url">URL文字列</param>
        /// <param name="fileName">保存ファイルのフルパス名</param>
        /// <returns></returns>
        private async Task<ECIA_RET_CODE> SaveFile(string url, string fileName)
        {
            // Starts as NG so that any path that does not finish the copy reports NG: a non-2xx
            // status, a null stream or any exception.
            ECIA_RET_CODE retCode = ECIA_RET_CODE.NG;

            try
            {
                // The using block disposes the response, which releases the connection once the
                // body has been copied or an exception leaves the block.
                using (HttpResponseMessage response = await httpClient.GetAsync(url))
                {
                    //レスポンスが取得できること
                    response.EnsureSuccessStatusCode();
                    //ストリームが空でないこと
                    using (Stream content = await response.Content.ReadAsStreamAsync())
                    {
                        if (content != null)
                        {
                            // FileMode.Create overwrites an existing file. FileShare.None keeps
                            // other openers out until the copy ends. The last argument is a 64 KiB
                            // file buffer.
                            using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None, 65536))
                            {
                                await content.CopyToAsync(fs);
                                // OK is set only after the whole body has been copied into the
                                // file.
                                retCode = ECIA_RET_CODE.OK;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // EnsureSuccessStatusCode throws on a non-2xx status, so HTTP failures, network
                // failures and file I/O failures all end here, are logged, and leave NG.
                Logger.Current.Exception(e);
            }
            return retCode;
        }

        #region Log 
        /// <summary>
        /// ログメタデータリスト取得(ECOBY Logger)
        /// </summary>
        /// <param name="savePathName">保存パス</param>
        /// <returns></returns>
        public async Task<ECIA_RET_CODE> GetLogMetadataList(string savePathName)
        {
            return await GetFile(LoggerConfigUrls.logMetadataListUrl, savePathName);
        }

        /// <summary>
        /// ログ証明書ファイル取得(ECOBY Logger)
        /// </summary>
        /// <param name="savePathName">保存パス</param>
        /// <returns></returns>
        public async Task<ECIA_RET_CODE> GetLogCertificateFile(string savePathName)
        {
            return await GetFile(LoggerConfigUrls.logCertificateFileUrl, savePathName);
        }

        /// <summary>
        /// ログ送信(ECOBY Logger)
        /// </summary>
        /// <param name="loadPathName">アップロードファイルフルパス</param>
        /// <returns></returns>
        public async Task<ECIA_RET_CODE> SendLogData(string loadPathName, string configBaseUrl, string signature, long dateTime)
        {
            var info = new PostSendInfo { logSignature = signature, logDateTime = dateTime };
            // The signature is URL-escaped and the time is written as a decimal number. For
            // example, signature "a b" and time 5 give ?logSignature=a%20b&logDateTime=5 appended
            // to configBaseUrl.
            string url = $"{configBaseUrl}?logSignature={Uri.EscapeDataString(info.logSignature)}&logDateTime={info.logDateTime}";
            return await PostFile(url, loadPathName);
        }

        #endregion

        #region Opting
        /// <summary>
        /// メタデータリスト取得(Opting Manager)
        /// </summary>
        /// <param name="savePathName">保存パス</param>
        /// <returns></returns>
        public async Task<ECIA_RET_CODE> GetOptingMetadataList(string savePathName)
        {
            return await GetFile(OptingManagerConfigUrls.optingMetaDataListUrl, savePathName);
        }

        /// <summary>
        /// 証明書ファイル取得(Opting Manager)
        /// </summary>
        /// <param name="savePathName">保存パス</param>
        /// <returns></returns>
        public async Task<ECIA_RET_CODE> GetOptingCertificateFile(string savePathName)
        {
            return await GetFile(OptingManagerConfigUrls.optingCertificateFileUrl, savePathName);
        }

        /// <summary>
        /// オプティングデータ送信(Opting Manager)
        /// </summary>
        /// <param name="loadPathName">アップロードファイルフルパス</param>
        /// <returns></returns>
        public async Task<ECIA_RET_CODE> SendOptingData(string loadPathName, string configBaseUrl, string unique, string agreement)
        {
            var info = new PostMakeUrlInfo { uniqueId = unique, agreementId = agreement };
            // Uri.EscapeDataString throws on null. This runs before PostFile's try, so a null
            // unique or agreement reaches the caller as an exception rather than NG.
            string url = $"{configBaseUrl}?uniqueId={Uri.EscapeDataString(info.uniqueId)}&agreementId={Uri.EscapeDataString(info.agreementId)}";
            return await PostFile(url, loadPathName);
        }

        /// <summary>
        /// ファイルの内容 (JSON) を POST する。2xx の応答なら OK、それ以外と例外は NG
        /// </summary>
        private async Task<ECIA_RET_CODE> PostFile(string url, string loadPathName)
        {
            // Stays NG unless a 2xx response arrives.
            ECIA_RET_CODE retCode = ECIA_RET_CODE.NG;
            try
            {
                // The whole file is read into memory before sending. A missing or unreadable file
                // throws inside the try and yields NG.
                using (var content = new ByteArrayContent(File.ReadAllBytes(loadPathName)))
                {
                    // The content type is fixed to JSON, whatever the file holds.
                    content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                    using (HttpResponseMessage response = await httpClient.PostAsync(url, content))
                    {
                        // Unlike SaveFile, a non-2xx status does not throw here; it simply leaves
                        // NG.
                        if (response.IsSuccessStatusCode)
                        {
                            retCode = ECIA_RET_CODE.OK;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Current.Exception(e);
            }
            return retCode;
        }
        #endregion

        #region PP
        /// <summary>
        /// プライバシーポリシーメタデータリスト取得
        /// </summary>
        /// <param name="savePathName">保存パス</param>
        /// <returns></returns>
        public async Task<ECIA_RET_CODE> GetPpMetadataList(string savePathName)
        {
            return await GetFile(PpConfigUrls.ppMetaDataListUrl, savePathName);
        }

        /// <summary>
        /// プライバシーポリシー証明書ファイル取得
        /// </summary>
        /// <param name="savePathName">保存パス</param>
        /// <returns></returns>
        public async Task<ECIA_RET_CODE> GetPpCertificateFile(string savePathName)
        {
            return await GetFile(PpConfigUrls.ppCertificateFileUrl, savePathName);
        }

        #endregion
    }
}
