/*
 * Runs the client side of an authorization-code login against the MY_HOME_URL server and sends the
 * HRTF requests that follow it. GetAuthorizationRequestURL builds the login page address, and its
 * redirect_uri points at the local listener. WaitingForRedirect either checks a URL handed to it
 * or starts the static HrtfHttpServer and waits for that server's event. CheckUrlParams pulls
 * scope, code and state out of the redirect query, and GetAccessToken trades the code for tokens.
 * The other calls send authorized GET requests through HrtfHttpClient. Only the static httpServer
 * is shared between instances; IsCancel belongs to one instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using System.Text.Json;
using Microsoft.Win32;
using System.Net.Http;
using System.Web;

namespace PCWidget.Communication
{
    public partial class HrtfCommunication
    {
        /// <summary>
        /// ブラウザからのリクエストを受け取るHTTPサーバー
        /// </summary>
        private static readonly HrtfHttpServer httpServer = new HrtfHttpServer();

        /// <summary>
        /// 連携を中断
        /// </summary>
        public bool IsCancel { get; set; }

        /// <summary>
        /// A.S.I.アカウントログイン画面に遷移するページのURLを取得
        /// </summary>
        /// <returns></returns>
        public string GetAuthorizationRequestURL()
        {
            UriBuilder builder = new UriBuilder(Constants.MY_HOME_URL);
            // Setting Path replaces any path that MY_HOME_URL carries, and clearing Query drops
            // any query it had, so only the scheme, host and port of the constant survive.
            builder.Path = "inzp-api-user-login/oauth2/authorize";
            builder.Query = string.Empty;

            // ParseQueryString on an empty string returns a writable collection. Its ToString
            // URL-encodes the pairs as key=value, joined by '&' in the order they were added.
            NameValueCollection nvc = HttpUtility.ParseQueryString(string.Empty);
            nvc.Add(Constants.RESPONSE_TYPE, Constants.RESPONSE_TYPE_VALUE_CODE);
            nvc.Add(Constants.CLIENT_ID, Constants.HRTF_CLIENT_ID);
            // The redirect_uri sent here must match the one GetAccessToken posts later, so both
            // calls take it from GetRedirectURI.
            nvc.Add(Constants.REDIRECT_URI, this.GetRedirectURI());
            nvc.Add(Constants.SCOPE, Constants.APPLICATION_SCOPE);
            // CheckUrlParams later requires the redirect to carry back exactly the value that
            // GetVirifyStateKey returns.
            nvc.Add(Constants.STATE, this.GetVirifyStateKey());
            builder.Query = nvc.ToString();

            return builder.Uri.ToString();
        }

        /// <summary>
        /// A.S.I.アカウントにログインする画面のパラメータredirect_uriを取得
        /// </summary>
        /// <returns>redirect_uriの値</returns>
        public string GetRedirectURI() => HrtfApplication.HTTP_ADDRESS;

        /// <summary>
        /// A.S.I.アカウントに入力されたURLにアクセスされるまで待つ
        /// </summary>
        /// <param name="isExternalBrowser">
        /// true:ユーザーが選択した外部ブラウザで表示
        /// false:PCWidget内部のWebView2で表示
        /// </param>
        /// <param name="url">URLに指定されたredirect_uriで指定したURL ※引数にnullを指定すると、ここからHttpListenerを起動する</param>
        /// <returns></returns>
        public async Task<HrtfCommunicationResultArgs<AuthorizationCodeParams>> WaitingForRedirect(bool isExternalBrowser, string url = null)
        {
            Uri uri = null;
            // Checks the URL held in uri up to RETRY_COUNT times, 500 ms apart, and returns the
            // first successful parse. The do-while makes at least one check even when RETRY_COUNT
            // is zero or less. A set IsCancel leaves the loop before checking, and every failed or
            // cancelled path ends as Failed3. Thread.Sleep blocks whichever thread runs this: with
            // a RETRY_COUNT of 3 and no match, the caller waits about 1.5 s.
            Func<HrtfCommunicationResultArgs<AuthorizationCodeParams>> checkUri = () =>
            {
                //HttpListenerがリクエストを受け取るタイミングが遅い場合があるため
                //状態が正しいかをチェックして違う場合は何度かチェックする
                int retry = 0;
                do
                {
                    if (this.IsCancel) break;
                    var retFin = this.CheckUrlParams(uri);
                    if (retFin.IsSuccess)
                        return retFin;

                    System.Threading.Thread.Sleep(500);
                    ++retry;
                } while (retry < Constants.RETRY_COUNT);

                return new HrtfCommunicationResultArgs<AuthorizationCodeParams>(CommunicationErrorResult.Failed3);
            };

            // With a URL supplied, the listener is never started; the URL is only parsed and
            // checked. new Uri throws on a string that is not an absolute URI.
            if (url != null)
            {
                uri = new Uri(url);
                return checkUri();
            }

            HrtfHttpServerResponseReceivedEventArgs httpArgs = null;
            // The handler is attached before Start so that a request arriving at once is not lost.
            // It stays attached until CloseHttpListener clears the event.
            httpServer.OnNewResponse += (sender, e) => httpArgs = e;
            // Start returns at its first await, so the server loop runs in the background while
            // this method polls.
            httpServer.Start();

            //リクエストを受け取るか中断されるまで待つ
            await Task.Run(() =>
            {
                // Polls every 500 ms on a thread-pool thread. The wait has no time limit of its
                // own: it ends only when the event fires or when IsCancel is set on this same
                // instance.
                while (httpArgs == null && !this.IsCancel)
                    System.Threading.Thread.Sleep(500);
            });

            // No event (cancelled) or args flagged IsFinished map to Timeout. An event without
            // IsSuccess maps to Failed1; HrtfHttpServer sets IsSuccess only when scope, code and
            // state all appear in the query.
            if (httpArgs == null || httpArgs.IsFinished)
            {
                return new HrtfCommunicationResultArgs<AuthorizationCodeParams>(CommunicationErrorResult.Timeout);
            }
            else if (!httpArgs.IsSuccess)
            {
                return new HrtfCommunicationResultArgs<AuthorizationCodeParams>(CommunicationErrorResult.Failed1);
            }

            // The browser gets its answer before the query is validated, so it is answered even
            // when CheckUrlParams then fails.
            this.SendResponseToBrowser(httpArgs);
            uri = httpArgs.RedirectUrl;
            return checkUri();
        }

        /// <summary>
        /// WebView2にレスポンスを戻す
        /// </summary>
        /// <param name="e"></param>
        public void SendResponseToBrowser(HrtfHttpServerResponseReceivedEventArgs e)
        {
            e.Response(Constants.HTTP_RESPONSE_CODE_REDIRECT_URL);
        }

        /// <summary>
        /// HttpListenerを終了する
        /// 
        /// 画面を閉じるときのみ。他画面に遷移するときは呼ばない
        /// </summary>
        public void CloseHttpListener()
        {
            // Closes the static server that all instances share, so any instance can stop a
            // listener that another instance started. It also drops every OnNewResponse handler.
            httpServer.Close();
        }

        /// <summary>
        /// 認可認証で取得した codeを使い、access_token を 取得します。
        ///
        ///　code は、取得後、最初のリクエストのみ有効です。
        ///　２回目以降は、refresh_token を使って、access_token を取得願います。
        /// </summary>
        /// <param name="code">
        /// A.S.I.アカウントログイン後にリダイレクトされたURLの一部に含まれるcode
        ///
        /// code=に続く文字列の間
        /// </param>
        /// <returns></returns>
        public async Task<HrtfCommunicationResultArgs<TokenResponseParams>> GetAccessToken(string code)
        {
            //※2回目以降はcodeは使えないため、Postに失敗する
            //access_token を取得するには、 認可コードフロー認証で取得した、code を使います。
            if (code == null || code.Length == 0)
                return HrtfCommunicationResultArgs<TokenResponseParams>.FromError(CommunicationErrorResult.Failed3);

            // The client credentials travel in the Authorization header, built by
            // GetEncodedClitntIdAndSecret, while the form body also carries client_id.
            Dictionary<string, string> headers = new Dictionary<string, string>()
            {
                {Constants.AUTHORIZATION_KEY, this.GetEncodedClitntIdAndSecret()}
            };
            // FormUrlEncodedContent sends these pairs as an application/x-www-form-urlencoded
            // body.
            FormUrlEncodedContent content = new FormUrlEncodedContent(new Dictionary<string, string>()
            {
                {Constants.GRANT_TYPE, Constants.GRANT_TYPE_VALUE_AUTHORIZATION_CODE},
                {Constants.CODE, code},
                {Constants.REDIRECT_URI, this.GetRedirectURI()},
                {Constants.CLIENT_ID, Constants.HRTF_CLIENT_ID}
            });

            // A message is supplied, so HttpRequest goes ahead with the POST. A non-200 reply
            // comes back as its status code, and a 200 reply is deserialized into
            // TokenResponseParams.
            return await HrtfHttpClient.HttpRequest<TokenResponseParams>(
                Constants.MY_HOME_URL + Constants.TOKEN_URL,
                HttpMethod.Post,
                content,
                HrtfHttpClient.GetHttpRequestMessageWithAuthorization(headers));
        }

        public void DeleteAccessToken()
        {

            // The path is plain concatenation, so the separator must already end
            // DIR_PATH_IN_APPDATA or begin JSON_PATH.
            var path = Constants.DIR_PATH_IN_APPDATA + Constants.JSON_PATH;
            // A missing file is not an error; the method then does nothing.
            if (System.IO.File.Exists(path))
            {
                System.IO.File.Delete(path);
            }
        }

        /// <summary>
        /// 所有するアバターのHRTFを作成するために必要な http_file_path(Hrtf DL先) を取得
        /// </summary>
        /// <returns></returns>
        public async Task<HrtfCommunicationResultArgs<DownLoadURLParam>> GetHrtfFileDownloadURL()
        {
            // HttpRequest refuses a GET without a message (Failed2, with no network call), so the
            // Authorization header from GetAuthorization has to be supplied this way.
            HttpRequestMessage message = HrtfHttpClient.GetHttpRequestMessageWithAuthorization(
                new Dictionary<string, string>() { { Constants.AUTHORIZATION_KEY, this.GetAuthorization() } });
            return await HrtfHttpClient.HttpRequest<DownLoadURLParam>(
                Constants.MY_HOME_URL + Constants.DOWNLOAD_URL,
                HttpMethod.Get,
                null,
                message);
        }

        /// <summary>
        /// HRTF ファイルの現在の最新日付を取得
        /// </summary>
        /// <returns></returns>
        public async Task<HrtfCommunicationResultArgs<HrtfFileModifiedTimeParams>> GetHrtfFileModifiedTime()
        {
            HttpRequestMessage message = HrtfHttpClient.GetHttpRequestMessageWithAuthorization(
                new Dictionary<string, string>() { { Constants.AUTHORIZATION_KEY, this.GetAuthorization() } });
            // Same pattern as the download URL request. The polling loop in HrtfCommunicationAPI
            // compares Params.ToDateTime() of this result against its old timestamp.
            return await HrtfHttpClient.HttpRequest<HrtfFileModifiedTimeParams>(
                Constants.MY_HOME_URL + Constants.LAST_MODIFIED_URL,
                HttpMethod.Get,
                null,
                message);
        }

        /// <summary>
        /// 選択したモデル(ASIC/DSIC)の.asstファイルをダウンロードするURLを取得
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<HrtfCommunicationResultArgs<DownLoadURLParam>> GetModelParamDownloadURL(string model)
            => await this.UpdateDownloadURLFromLocal(Constants.DOWNLOAD_URL + Constants.QUERY_START + Constants.QUERY_TARGET + Constants.QUERY_EQUAL + model);

        /// <summary>
        /// 任意のパスにファイルをダウンロード
        /// </summary>
        /// <param name="url"></param>
        /// <param name="downloadFilePath"></param>
        /// <returns></returns>
        public async Task<HrtfCommunicationResultArgs<string>> DownloadFile(string url, string downloadFilePath)
            => await HrtfHttpClient.DownloadFile(url, downloadFilePath);


        /// <summary>
        /// Extracts scope, code and state from the raw query with regexes. It succeeds only if all
        /// three are found and state equals GetVirifyStateKey(); any miss returns Failed3.
        /// </summary>
        private HrtfCommunicationResultArgs<AuthorizationCodeParams> CheckUrlParams(Uri uri)
        {
            HrtfCommunicationResultArgs<AuthorizationCodeParams> ret = new HrtfCommunicationResultArgs<AuthorizationCodeParams>(new AuthorizationCodeParams());
            HrtfCommunicationResultArgs<AuthorizationCodeParams> failed = new HrtfCommunicationResultArgs<AuthorizationCodeParams>(CommunicationErrorResult.Failed3);
            System.Text.RegularExpressions.Match match;
            // Uri.Query keeps the leading '?' and the percent-escaping, and the values below are
            // taken as they stand, without decoding.
            string query = uri.Query;
            // The lazy match stops at the first '&' after the key, so scope and state need a
            // following parameter and cannot be last in the query.
            if ((match = new Regex("(?<=" + Constants.SCOPE + "=).*?(?=&)").Match(query)).Success)
                ret.Params.scope = match.Value;
            else
                return failed;

            // Code is read through the end of the query, so it must be the last parameter. For
            // example, ?{SCOPE}=a&{STATE}=b&{CODE}=c gives scope a, state b and code c. With code
            // earlier in the query, its value would take in the rest of the query.
            if ((match = new Regex("(?<=" + Constants.CODE + "=).*?$").Match(query)).Success)
                ret.Params.code = match.Value;
            else
                return failed;

            if ((match = new Regex("(?<=" + Constants.STATE + "=).*?(?=&)").Match(query)).Success)
                ret.Params.state = match.Value;
            else
                return failed;

            //取得したセッションキーが正しいかを確認
            if (ret.Params.state != this.GetVirifyStateKey())
                return failed;

            return ret;
        }
    }
}
