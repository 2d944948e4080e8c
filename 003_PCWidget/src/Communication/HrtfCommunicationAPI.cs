/*
 * Gives the rest of the app the HRTF sign-in and download steps through the singleton Current,
 * which wraps one HrtfCommunication instance. A sign-in waits for the browser redirect, then
 * exchanges its code for a token. GetHrtfDataAsync then downloads the personalized HRTF file with
 * that token and writes it without its leading bytes under the Hki extension. It also starts token
 * deletion and fetches one parameter file per supported model, reporting each step through a
 * callback. GetNewerHrtfDataPolling queries the server's modified time every three seconds until
 * it differs from a known value.
 */
using PCWidget.Model;
using PCWidget.ViewModel;
using System;
using System.Globalization;
using System.IO;
using System.Management;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Serialization;
using Windows.Media.Streaming.Adaptive;

namespace PCWidget.Communication
{
    /// <summary>
    /// HRTFファイル取得用API
    /// </summary>
    public class HrtfCommunicationAPI
    {
        #region 【シングルトン】

        /** \name シングルトンメンバ */
        /// @{

        /// <summary>
        /// シングルトンパターン読み取り専用プロパティ。自クラスのインスタンスを返す
        /// </summary>
        public static HrtfCommunicationAPI Current { get; } = new HrtfCommunicationAPI();

        /// @}

        #endregion

        #region 【インスタンス変数】

        /** \name インスタンス変数 */
        /// @{

        HrtfCommunication hrtfCommunication = new HrtfCommunication();

        /// <summary>
        /// Raised only when GetHrtfDataAsync gets through every model without cancellation, with
        /// Current as sender.
        /// </summary>
        public event EventHandler HrtfAllFileDownloadedEvent;
        #endregion

        #region 【定数】

        /// <summary>
        /// Order matters: GetHrtfDataAsync fetches parameter files in this order and stops at the
        /// first failure, leaving later models unfetched.
        /// </summary>
        private static readonly string[] hrtfSupportModels = new[]
        {
            HeadsetModels.GH_H,
            HeadsetModels.GH_M,
            HeadsetModels.GH_L,
            HeadsetModels.GH_M2_ForHRTF,
            HeadsetModels.GTW_ForHRTF,
            HeadsetModels.GH_H2_ForPersonalizedHRTF,
            HeadsetModels.GH_IE_ForPersonalizedHRTF,
            HeadsetModels.GH_OB_ForHRTF,
        };
        /// <summary>
        /// Reports the eight entries as a count without exposing the list.
        /// </summary>
        public static int HrtfSupportModelsCount { get => hrtfSupportModels.Length; }

        #endregion

        #region 【メソッド】

        /** \name メソッド */
        /// @{

        /// <summary>
        /// Get Current Operating System GEOID Name
        /// </summary>
        /// <remarks>
        /// https://learn.microsoft.com/ja-jp/windows/win32/api/winnls/nf-winnls-getuserdefaultgeoname?redirectedfrom=MSDN
        /// </remarks>
        public string UserDefaultGeoName 
        {
            get
            {
                StringBuilder sb = new(85);
                int nLength = Win32API.GetUserDefaultGeoName(sb, 85);
                // A positive return from the Windows call is taken as success. Otherwise the .NET
                // current region's two-letter ISO code is used. HrtfCommunication compares this
                // with "CN" on every access.
                if (nLength > 0)
                {
                    return sb.ToString();
                }
                else
                {
                    return RegionInfo.CurrentRegion.TwoLetterISORegionName;
                }
            }
        }

        /// <summary>
        /// 外部ブラウザ表示
        /// </summary>
        /// <returns>処理結果</returns>
        public async Task<HttpStatusCode?> GotoNextPageInExternalBrowserAsync()
        {
            //ログインして認証コード取得
            HrtfCommunicationResultArgs<AuthorizationCodeParams> retRedirect = await hrtfCommunication.WaitingForRedirect(true);
            // The redirect result is passed on even on error; GetAccessToken turns it into a
            // status code.
            return await GetAccessToken(retRedirect); 
        }

        /// <summary>
        /// 認証コードからアクセストークン取得
        /// </summary>
        /// <returns>処理結果</returns>
        private async Task<HttpStatusCode?> GetAccessToken(HrtfCommunicationResultArgs<AuthorizationCodeParams> retRedirect)
        {
            //ログイン中止かブラウザエラー
            if (this.GetCancelUserLogin() || retRedirect == null || retRedirect.Response == null || string.IsNullOrEmpty(retRedirect.Response.code))
            {
                // Cancel, no result, or no code all give default(HttpStatusCode), a non-null 0
                // that no real HTTP status has. The cancel check comes first because a cancelled
                // wait can return a stale redirectResult.
                return default(HttpStatusCode);
            }
            //認証コードを使って正当性オーケー？
            if (retRedirect.Result)
            {
                //アクセストークン取得
                var result = await hrtfCommunication.GetAccessToken(retRedirect.Response.code);

                // The status of the code-for-token exchange, which also stores the token for later
                // requests.
                return result.StatusCode;
            }
            // Reached when a code is present but Result is false; the redirect's own status is
            // returned.
            return retRedirect.StatusCode;
        }

        /// <summary>
        /// HRTFの問い合わせ
        /// </summary>
        /// <returns>HRTF問い合わせ処理結果</returns>
        public async Task<HrtfResultParams> TryGetHrtfData()
        {
            // One status query. Its modified-time record travels as the result's extra parameter
            // for the polling code.
            HrtfCommunicationResultArgs<HrtfFileModifiedTimeParams> retModifiedTimeGet  = await hrtfCommunication.GetHrtfFileModifiedTime();
            return new HrtfResultParams(retModifiedTimeGet.StatusCode, retModifiedTimeGet.Response);
        }

        /// <summary>
        /// HRTF取得
        /// </summary>
        /// <param name="callback">進捗状態通知コールバック</param>
        /// <param name="cancellation">"キャンセルトークン"</param>
        /// <returns>HRTF取得結果</returns>
        public async Task<HrtfResultParams> GetHrtfDataAsync(Action<HrtfResultParams> callback, CancellationToken cancellation)
        {
            try
            {
                // Needs the token from a completed sign-in, since this request carries the Bearer
                // header.
                HrtfCommunicationResultArgs<DownLoadURLParam> hrtfFileDownload = await hrtfCommunication.GetHrtfFileDownloadURL();
                if (hrtfFileDownload.Result)
                {
                    // The callback is invoked after each successful step and must not be null.
                    callback.Invoke(new HrtfResultParams(hrtfFileDownload.StatusCode));

                    //ダウンロード先
                    //共通フォルダ以下の固定パス
                    string downloadFile = hrtfFileDownload.Response?.download_url;
                    string downloadFilePath = MakeHrtfFilePath();
                    HrtfCommunicationResultArgs<string> retHrtfFileDownload = await hrtfCommunication.DownloadFile(downloadFile, downloadFilePath);
                    if (retHrtfFileDownload.Result)
                    {
                        // ヘッダ除去
                        byte[] allFile = await File.ReadAllBytesAsync(downloadFilePath);
                        // The first 52 bytes (32 + 20) are dropped and the rest copied. For
                        // example, a 1,052-byte download gives a 1,000-byte file. A download
                        // shorter than 52 bytes makes a negative array size, which throws and ends
                        // in the catch with status 0.
                        int outFileBytes = allFile.Length - 32 - 20;
                        byte[] outFile = new byte[outFileBytes];
                        Array.Copy(allFile, 52, outFile, 0, outFileBytes);
                        // Written under the download's path plus the Hki extension; the raw
                        // download is then deleted.
                        await File.WriteAllBytesAsync(downloadFilePath + HrtfFileExtensions.Hki, outFile);

                        // ワーク用DLファイルのクリーニング
                        if (File.Exists(downloadFilePath))
                        {
                            File.Delete(downloadFilePath);
                        }

                        callback.Invoke(new HrtfResultParams(retHrtfFileDownload.StatusCode));
                    }
                    else
                    {
                        return new HrtfResultParams(retHrtfFileDownload.StatusCode);
                    }
                }
                else
                {
                    return new HrtfResultParams(hrtfFileDownload.StatusCode);
                }
                // Not awaited, since it is async void, so revocation runs while the model files
                // download. Those requests go to the cloud host without the token, so they do not
                // depend on it.
                hrtfCommunication.DeleteAccessToken();
                //取得した設定ファイルをヘッドセットに保存
                foreach (string model in hrtfSupportModels)
                {
                    var (success, result) = await DownloadModelParamFile(model, (ret) => callback(ret));
                    if (!success)
                    {
                        // The first failing model ends the run with its status. Files already
                        // fetched stay on disk.
                        return result;
                    }

                    // Cancellation is checked only between models, so a running download finishes
                    // first. The personalized file is then deleted and the last model's status
                    // returned.
                    if (cancellation.IsCancellationRequested)
                    {
                        DeletePersonalizeFiles();
                        return new HrtfResultParams(result.StatusCode);
                    }
                }

                // Catches a cancel that arrives after the last in-loop check. The method still
                // reports OK below, but no completion event is raised.
                if (cancellation.IsCancellationRequested)
                {
                    DeletePersonalizeFiles();
                }
                else
                {
                    HrtfAllFileDownloadedEvent?.Invoke(Current, new EventArgs());
                }
                callback.Invoke(new HrtfResultParams(HttpStatusCode.OK));
                return new HrtfResultParams(HttpStatusCode.OK);
            }
            catch (Exception exception)
            {
                Logger.Current.Exception(exception);
                // Any exception reports status 0 without calling the callback.
                return new HrtfResultParams(default(HttpStatusCode));
            }
        }

        /// <summary>
        /// ポーリングによる HRTF ファイル取得
        /// </summary>
        /// <param name="cancellation">"キャンセルトークン"</param>
        /// <returns>HRTF取得ポーリング処理結果</returns>
        public async Task<HrtfResultParams> GetNewerHrtfDataPolling(CancellationToken cancellation, DateTime oldTime)
        {
            // Returned unchanged, with status 0, if cancellation comes before the first query.
            HrtfResultParams tryNewerTimeGet = new HrtfResultParams(default(HttpStatusCode));
            while (true)
            {
                if (cancellation.IsCancellationRequested)
                {
                    return tryNewerTimeGet;
                }

                // The 3-second wait comes before each query, so the first query runs 3 seconds
                // after the call. The token is checked on both sides of the wait.
                await Task.Run(() => Thread.Sleep(3000));

                if (cancellation.IsCancellationRequested)
                {
                    return tryNewerTimeGet;
                }

                tryNewerTimeGet = await TryGetHrtfData();
                // An OK status with a parseable modified_time equal to oldTime keeps polling. A
                // different time returns the full result with its ExParam. A missing or
                // unparseable time returns status 0.
                if (tryNewerTimeGet.StatusCode == HttpStatusCode.OK)
                {
                    var retHrtfFileModifiedTimeParams = tryNewerTimeGet.ExParam as HrtfFileModifiedTimeParams;
                    if (retHrtfFileModifiedTimeParams != null)
                    {
                        if (DateTime.TryParse(retHrtfFileModifiedTimeParams.modified_time, out var newTime))
                        {
                            // 更新されていなければポーリング継続
                            if (oldTime == newTime)
                            {
                                continue;
                            }
                            else
                            {
                                return tryNewerTimeGet;
                            }
                        }
                        else
                        {
                            return new HrtfResultParams(default(HttpStatusCode));
                        }
                    }
                    return new HrtfResultParams(default(HttpStatusCode));
                }
                //BDAサーバにHRTFファイルが登録されていない
                else if (tryNewerTimeGet.StatusCode == HttpStatusCode.NotFound)
                {
                    // 404 means no file is registered yet, so polling continues.
                    continue;
                }
                else
                {
                    // Any other status stops polling and is returned without the extra parameter.
                    break;
                }
            }

            return new HrtfResultParams(tryNewerTimeGet.StatusCode);
        }

        /// <summary>
        /// Deletes only the personalized Hki file; per-model parameter files are kept. Failures are
        /// logged, not thrown.
        /// </summary>
        public void DeletePersonalizeFiles()
        {
            try
            {
                if (File.Exists(HrtfFileNames.PersonalizeHkiFilePath)) File.Delete(HrtfFileNames.PersonalizeHkiFilePath);
            }
            catch (Exception exception)
            {
                Logger.Current.Exception(exception);
            }
        }

        /// <summary>
        /// ブラウザでのログインをキャンセルしたらtrue
        /// </summary>
        public void SetCancelUserLogin() { hrtfCommunication.IsCancel = true; }

        /// <summary>
        /// ログインがキャンセルされたならtrue
        /// </summary>
        public bool GetCancelUserLogin() { return hrtfCommunication.IsCancel; }

        /// <summary>
        /// Close HttpListener
        /// </summary>
        public void CloseHttpListener() { hrtfCommunication.CloseHttpListener(); }

        /// <summary>
        /// 認証要求のリダイレクトにブラウザへ応答する
        /// </summary>
        public void SendResponseToBrowser(HrtfHttpServerResponseReceivedEventArgs e)
        {
            hrtfCommunication.SendResponseToBrowser(e);
        }

        /// <summary>
        /// HRTF取得・削除に伴うアクセストークンの削除
        /// </summary>
        public void DeleteAccessToken()
        {
            // Returns before revocation completes, because the wrapped method is async void.
            hrtfCommunication.DeleteAccessToken();
        }

        /// <summary>
        /// Make HRTF file path for HRTF file download
        /// </summary>
        /// <returns>HRTFファイルダウンロードファイルパス</returns>
        private string MakeHrtfFilePath()
        {
            //返却用の共通フォルダ以下の固定パスファイル名
            string retPath = Path.Combine(HrtfFileNames.HrtfPersonalizeFolderPath, HrtfFileNames.PersonalizeBin);
            // Creates the target folder if needed so DownloadFile can write to this fixed path.
            string folderPath = Path.GetDirectoryName(retPath);
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }

            return retPath;
        }

        /// <summary>
        /// Make Data file path for ヘッドセットモデル固有パラメータファイルダウンロードファイルパス
        /// </summary>
        /// <param name="modelName">モデル名</param>
        /// <returns>モデル固有・eq_xxファイルダウンロードファイルパス</returns>
        private string MakeDeviceParamFilePath(string modelName)
        {
            //返却用の共通フォルダ以下の固定パスファイル名
            string retPath = modelName + HrtfFileExtensions.Ba;
            // The local file name uses the raw model name while the URL gets an escaped one. This
            // gives one file per model in the model-specific folder.
            string retFilePath = Path.Combine(HrtfFileNames.ModelSpecificBaFolderPath, retPath);
            if (!Directory.Exists(HrtfFileNames.ModelSpecificBaFolderPath))
            {
                Directory.CreateDirectory(HrtfFileNames.ModelSpecificBaFolderPath);
            }

            return retFilePath;
        }

        /// <summary>
        /// モデル固有パラメータファイル問い合わせ・取得
        /// </summary>
        /// <param name="model">リクエストモデル</param>
        /// <param name="callback">進捗状態通知コールバック</param>
        /// <returns>パラメータファイルダウンロード結果</returns>
        private async Task<(bool, HrtfResultParams)> DownloadModelParamFile(string model, Action<HrtfResultParams> callback)
        {
            //パラメータ取得
            HrtfCommunicationResultArgs<DownLoadURLParam> retDeviceParamDownload = await hrtfCommunication.GetModelParamDownloadURL(Uri.EscapeDataString(model));
            // Two steps: URL lookup, then download. Either failure returns false with that step's
            // status, which stops GetHrtfDataAsync's model loop.
            if (retDeviceParamDownload.Result)
            {
                callback.Invoke(new HrtfResultParams(retDeviceParamDownload.StatusCode));

                //ダウンロード先
                //共通フォルダ以下の固定パス
                string downloadFileURL = retDeviceParamDownload.Response?.download_url;
                string downloadLocalPath = MakeDeviceParamFilePath(model);
                HrtfCommunicationResultArgs<string> retHrtfFileDownload = await hrtfCommunication.DownloadFile(downloadFileURL, downloadLocalPath);
                if (retHrtfFileDownload.Result)
                {
                    // Reported only when the download succeeded; the tuple below carries the
                    // outcome either way.
                    callback.Invoke(new HrtfResultParams(retHrtfFileDownload.StatusCode));
                }
                return (retHrtfFileDownload.Result, new HrtfResultParams(retHrtfFileDownload.StatusCode));
            }

            return (retDeviceParamDownload.Result, new HrtfResultParams(retDeviceParamDownload.StatusCode));
        }
#endregion
    }
}
