/*
 * Exposes login and HRTF data calls to the rest of the widget through the Current instance. Each
 * method builds a fresh HrtfCommunication and delegates to it, so only that class's static
 * listener carries over between calls. A login returns OK only when both the redirect check and
 * the token exchange succeed; every other outcome becomes NotFound. HRTF data goes from the
 * server's modified time or download URL into HrtfSettings.GetLocalHrtfResult.
 * GetNewerHrtfDataPolling waits for the server's timestamp to change before it downloads.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace PCWidget.Communication
{
    public class HrtfCommunicationAPI
    {
        /// <summary>
        /// HRTFファイルの準備が終了したら終了するイベント
        /// </summary>
        public event EventHandler HrtfAllFileDownloadedEvent;

        /// <summary>
        /// 既定のGeoName
        /// </summary>
        public string UserDefaultGeoName => HrtfSettings.DefaultGeoName;

        /// <summary>
        /// PCWidgetと通信を行うライブラリコード
        /// </summary>
        public static HrtfCommunicationAPI Current { get; } = new HrtfCommunicationAPI();

        /// <summary>
        /// A.S.I.アカウントログイン画面に遷移するページのURLを取得
        /// </summary>
        /// <returns></returns>
        public string GetAuthorizationRequestURL()
        {
            return new HrtfCommunication().GetAuthorizationRequestURL();
        }

        /// <summary>
        /// A.S.I.アカウントに入力されたURLにアクセスされるまで待つ
        /// </summary>
        /// <param name="url">WebView2で入力されているURL </param>
        /// <returns></returns>
        public async Task<HttpStatusCode> GotoNextPageInExternalBrowserAsync(string url)
        {
            //redirectのURLからcode取得
            var retRedirect = await new HrtfCommunication().WaitingForRedirect(true, url);
            // Any failure of the redirect step, including cancellation or a state mismatch,
            // becomes NotFound, and the specific CommunicationErrorResult is dropped.
            if (!retRedirect.IsSuccess)
                return HttpStatusCode.NotFound;

            var retAccessToken = await new HrtfCommunication().GetAccessToken(retRedirect.Params.code);
            // Only the success flag is used here; the TokenResponseParams returned are not passed
            // on.
            return retAccessToken.IsSuccess ? HttpStatusCode.OK : HttpStatusCode.NotFound;
        }

        /// <summary>
        /// ログインの為にHTTPサーバーを立ち上げて、WebView2画面を開く
        /// </summary>
        /// <returns></returns>
        public async Task<HttpStatusCode> StartUserLoginUseWebView2()
        {
            //redirectのURLからcode取得
            var retRedirect = await new HrtfCommunication().WaitingForRedirect(false);
            // Reaching this point means the listener wait has ended. This method does not close
            // the shared listener; CloseHttpListener does that.
            if (!retRedirect.IsSuccess)
                return HttpStatusCode.NotFound;

            var retAccessToken = await new HrtfCommunication().GetAccessToken(retRedirect.Params.code);
            return retAccessToken.IsSuccess ? HttpStatusCode.OK : HttpStatusCode.NotFound;
        }

        /// <summary>
        /// 保存しているHRTF EQファイルを確認
        /// </summary>
        /// <returns></returns>
        async public Task<HrtfResultParams> TryGetHrtfData()
        {
            //HRTF ファイルの現在の最新日付を取得してローカルにファイルが存在するかを確認
            var ret = await new HrtfCommunication().GetHrtfFileModifiedTime();
            if (!ret.IsSuccess)
                return HrtfResultParams.FromError(ret.Error);

            // The result is built from the server's timestamp, with false as the second argument
            // of GetLocalHrtfResult. GetHrtfDataAsync uses the one-argument form.
            return new HrtfResultParams(HrtfSettings.GetLocalHrtfResult(ret.Params, false));
        }

        /// <summary>
        /// 任意URLのHRTF EQをダウンロード
        /// </summary>
        /// <param name="callback"></param>
        /// <returns></returns>
        async public Task<HrtfResultParams> GetHrtfDataAsync(Action<HrtfResultParams> callback)
        {
            // The directory path is plain concatenation, and CreateDirectory also creates any
            // missing parent folders.
            string fileDir = Constants.DIR_PATH_IN_APPDATA + Constants.HRTF_DIR;
            if (!System.IO.Directory.Exists(fileDir))
                System.IO.Directory.CreateDirectory(fileDir);

            // Every download lands under the same file name, and FileMode.Create in
            // HrtfHttpClient.DownloadFile overwrites an earlier copy.
            string downloadFilePath = fileDir + Constants.SPECIAL_FILE_NAME;
            var ret = await new HrtfCommunication().GetHrtfFileDownloadURL();
            if (!ret.IsSuccess)
                return HrtfResultParams.FromError(ret.Error);

            var retFile = await new HrtfCommunication().DownloadFile(ret.Params.downloadURL, downloadFilePath);
            if (!retFile.IsSuccess)
                return HrtfResultParams.FromError(retFile.Error);

            // Covers a download that reported success but left no file at the path; that case
            // becomes Failed2.
            if (System.IO.File.Exists(downloadFilePath))
            {
                var retFileLocal = new HrtfResultParams(HrtfSettings.GetLocalHrtfResult(new HrtfFileModifiedTimeParams(retFile.Params.ToDateTime())));
                // callback may be null, as on the polling path. When set, it receives the same
                // object that is returned.
                callback?.Invoke(retFileLocal);
                return retFileLocal;
            }
            else
            {
                return HrtfResultParams.FromError(CommunicationErrorResult.Failed2);
            }
        }

        /// <summary>
        /// 古いHRTFファイルがDLされるまで待つ
        /// </summary>
        /// <param name="cancellation">中断用フラグ</param>
        /// <param name="oldTime">現在のファイルのタイムスタンプ</param>
        /// <returns></returns>
        async public Task<HrtfResultParams> GetNewerHrtfDataPolling(CancellationToken cancellation, DateTime oldTime)
        {
            // Throws instead of returning, so a cancelled poll ends with
            // OperationCanceledException, which the caller must catch.
            Action checkIsCanceled = () =>
            {
                if (cancellation.IsCancellationRequested)
                    throw new OperationCanceledException("A continuous API call request was canceled.Createt by Kenta");
            };

            // Cancellation is checked only at the top of each round, and Task.Delay does not take
            // the token. A cancel is therefore noticed up to about 5 s plus one request later.
            while (true)
            {
                //中断されていたら終了
                checkIsCanceled();

                //タイムスタンプが変わっていれば終了
                var ret = await new HrtfCommunication().GetHrtfFileModifiedTime();
                // Any change counts, whether earlier or later than oldTime. A failed request is
                // not an error here; it just leads to another round.
                if (ret.IsSuccess && ret.Params.ToDateTime() != oldTime)
                    break;

                //何もなければ5秒待つ
                //※HRTFファイルの数は数十MBと大容量、Download中にポーリングすると
                //　通信帯域を圧迫して他の通信（Unity上のUVCの声の送出、タイピング音の送出）に
                //　影響を及ぼすため、間隔は長めにしておく。
                await Task.Delay(5000);
            };

            //EQ取得するときにまた、中断されているか確認されるためここではチェックしない
            return await this.GetHrtfDataAsync(null);
        }

        /// <summary>
        /// 任意URLのHRTF情報を削除
        /// </summary>
        public void DeletePersonalizeFiles()
        {
            HrtfSettings.DeletePersonalizeFiles();
        }

        /// <summary>
        /// 連携中断
        /// </summary>
        public void SetCancelUserLogin()
        {
            new HrtfCommunication().IsCancel = true;
        }

        public bool GetCancelUserLogin()
        {
            return new HrtfCommunication().IsCancel;
        }

        /// <summary>
        /// HttpListenerを終了する
        /// 
        /// 画面を閉じるときのみ。他画面に遷移するときは呼ばない
        /// </summary>
        public void CloseHttpListener()
        {
            // A fresh instance works here because the listener it closes is static and shared.
            new HrtfCommunication().CloseHttpListener();
        }

        /// <summary>
        /// 外部ブラウザ用 
        /// WebView2にレスポンスを戻す
        /// </summary>
        /// <param name="e"></param>
        public void SendResponseToBrowser(HrtfHttpServerResponseReceivedEventArgs e)
        {
            new HrtfCommunication().SendResponseToBrowser(e);
        }

        public void DeleteAccessToken()
        {
            // Removes the file at DIR_PATH_IN_APPDATA + JSON_PATH if it exists; a missing file is
            // ignored.
            new HrtfCommunication().DeleteAccessToken();
        }
    }
}
