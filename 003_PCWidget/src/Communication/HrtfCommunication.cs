/*
 * Runs the browser sign-in with PKCE, then uses the resulting token to fetch personalized HRTF
 * data. WaitingForRedirect starts a local redirect server on the first usable candidate port and
 * opens the authorize URL. It then waits until OnRedirected has checked the returned code and
 * state, or until the user sets IsCancel. GetAccessToken exchanges that code using the same
 * redirectURI and codeVerifier, and stores the token that MakeRequestMessage puts in the Bearer
 * header of media data requests. DeleteAccessToken revokes the token and clears it. The auth
 * server and client ID depend on whether the Windows geo name is "CN".
 */
using PCWidget.Model;
using PCWidget.Properties;
using PCWidget.ViewModel;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Numerics;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using static System.Net.WebRequestMethods;

namespace PCWidget.Communication
{
    /// <summary>
    /// INZONEHub使用HRTFCommunication
    /// </summary>
    public class HrtfCommunication
    {
        #region 【定数】

        /** \enum 定数 */

        /// <summary>
        /// 本番用認証サーバ
        /// </summary>
        const string authenticationServerURL = "https://auth.example";

        /// <summary>
        /// 本番用認証サーバ for China
        /// </summary>
        const string authenticationServerURLForChinese = "https://auth-cn.example";

        /// <summary>
        /// Develop用認証サーバ
        /// </summary>
        const string authenticationServerURLFordevelop = "https://auth-dev.example";

        /// <summary>
        /// Develop用認証サーバ for China
        /// </summary>
        const string authenticationServerURLFordevelopChinese = "https://auth-dev-cn.example";


        /// <summary>
        /// 認証リクエストパス
        /// </summary>
        const string authorizationRequest = "/user/authorize";

        /// <summary>
        /// アクセストークン取得リクエストパス
        /// </summary>
        const string tokenRequest = "/token";

        /// <summary>
        /// アクセストークン削除リクエスト
        /// </summary>
        const string revokeRequest = "/revoke";

        /// <summary>
        /// クライアントID for No Chinese
        /// </summary>
        const string clientIDNoChinese = "YOUR_CLIENT_ID";
        /// <summary>
        /// クライアントID for Chinese
        /// </summary>
        const string clientIDChinese = "YOUR_CLIENT_ID_CN";

        /// <summary>
        /// クライアントID for developサーバ No Chinese
        /// </summary>
        const string clientIDForTestNoChinese = "YOUR_TEST_CLIENT_ID";
        /// <summary>
        /// クライアントID for developサーバ Chinese
        /// </summary>
        const string clientIDForTestChinese = "YOUR_TEST_CLIENT_ID_CN";

        /// <summary>
        /// サーバに返却を要求するレスポンスタイプ
        /// </summary>
        const string responseType = "code";

        /// <summary>
        /// スコープ
        /// </summary>
        const string scope = "profile";

        /// <summary>
        /// Code challenge method
        /// </summary>
        const string codeChallengeMethod = "S256";

        /// <summary>
        /// リダイレクトスキーム
        /// </summary>
        const string redirectURIFormat = "http://localhost:{0}/";

        /// <summary>
        /// grant_type with authorization_code
        /// </summary>
        const string grantType = "authorization_code";

        /// <summary>
        /// grant_type with refresh_token
        /// </summary>
        const string refreshGrantType = "refresh_token";

        /// <summary>
        /// Content-Type with application/x-www-form-urlencoded
        /// </summary>
        const string contentType = "application/x-www-form-urlencoded";

        /// <summary>
        /// token_type_hint with refresh_token
        /// </summary>
        const string refreshTokenType = "refresh_token";

        /// <summary>
        /// develop server liveness
        /// </summary>
        private static readonly bool isDevelopServer = false;

        /// <summary>
        /// Candidate loopback ports for the redirect URI. A sign-in can only start if the redirect
        /// server can bind one of these five.
        /// </summary>
        readonly static int[] redirectPorts = new int[] { 8080, 8082, 8084, 8093, 8094 };

        /// <summary>
        /// テスト用 BDA サーバのURL
        /// </summary>
        const string BDAServerURLForTest = "https://media-qa.example";
        /// <summary>
        /// 本番用 BDA サーバのURL
        /// </summary>
        const string BDAServerURL = "https://media.example";

        /// <summary>
        /// BDAサーバ モデル固有HRTF設定ファイル有無確認リクエストパス
        /// </summary>
        const string mediadataOptionalRequest = "/media_data/backupfile_brir_gamighp";
        /// <summary>
        /// BDAサーバ モデル固有HRTF設定ファイルダウンロードリクエストパス
        /// </summary>
        const string mediadataDownloadRequest = "/media_data/backupfile_brir_gamighp/download_url";
        /// <summary>
        /// BDAサーバリクエスト用 APIバージョン for Header
        /// </summary>
        const string mediadataHeaderApiString = "x-api-version";
        /// <summary>
        /// BDAサーバリクエスト用 APIバージョン for Header
        /// </summary>
        const string mediadataHeaderApiVersion = "v1";
        /// <summary>
        /// BDAサーバリクエスト用 Authorizationタイプ for Header
        /// </summary>
        const string mediadataHeaderAuthorizationType = "Bearer";

        /// <summary>
        /// 開発用 Immersive Audio Cloudサーバのリクエストパスforドメイン
        /// </summary>
        const string immersiveAudioCloudURLForTest = "https://cloud-dev.example/v1";
        /// <summary>
        /// 本番用 Immersive Audio Cloudサーバのリクエストパスforドメイン
        /// </summary>
        const string immersiveAudioCloudURL = "https://cloud.example/v1";

        /// <summary>
        /// ヘッドセットパラメータ取得パス
        /// </summary>
        const string getDeviceParam = "/device/clearphase/{0}";

        #endregion

        #region 【インスタンス変数】

        /** \name インスタンス変数 */
        /// @{

        /// <summary>
        /// 認証要求のリダイレクトサーバ
        /// </summary>
        HrtfHttpServer redirectServer = new HrtfHttpServer();
        /// <summary>
        /// リダイレクトの結果
        /// </summary>
        HrtfCommunicationResultArgs<AuthorizationCodeParams> redirectResult;
        /// <summary>
        /// リダイレクトサーバが使用するURI
        /// </summary>
        string redirectURI = string.Empty;
        /// <summary>
        /// Waiting for user login cancellation token source
        /// </summary>
        CancellationTokenSource waitingForUserLoginSource;
        /// <summary>
        /// Cancel more Waiting for user login
        /// </summary>
        public bool IsCancel
        {
            get => isCancel;
            set
            {
                isCancel = value;
                // Setting true cancels the token that WaitingForRedirect polls, so its wait ends
                // with whatever redirectResult holds. The token source is created in
                // WaitingForRedirect, so that method must have run first. Setting false afterwards
                // does not undo a cancellation.
                if (value == true)
                    waitingForUserLoginSource.Cancel();
            }
        }
        /// <summary>
        /// キャンセルしたかどうか
        /// </summary>
        private bool isCancel;
        /// <summary>
        /// クライアントID
        /// </summary>
        private string clientID
        {
            get
            {
                // The geo name is read from Windows on every access. "CN" picks the China client
                // ID, and any other value picks the global one, including the region-code
                // fallback. clientID and authenticationServer therefore match only while that
                // setting stays the same.
                if (HrtfCommunicationAPI.Current.UserDefaultGeoName == "CN")
                {
                    return clientIDChinese;
                }
                else
                {
                    return clientIDNoChinese;
                }
            }
        }

        /// <summary>
        /// 認証用変数
        /// </summary>
        string state;
        /// <summary>
        /// The PKCE secret, created with each authorize URL and sent only in the token exchange. It
        /// must survive from GetAuthorizationRequestURL until GetAccessToken.
        /// </summary>
        string codeVerifier;
        /// <summary>
        /// The base64url SHA-256 of codeVerifier, sent in the authorize URL.
        /// </summary>
        string codeChallenge;

        private string authenticationServer { 
            get 
            {
                // Uses the same "CN" rule as clientID, so the authorize, token and revoke requests
                // go to the host that matches the client ID they carry.
                if (HrtfCommunicationAPI.Current.UserDefaultGeoName == "CN")
                {
                    return authenticationServerURLForChinese;
                }
                else
                {
                    return authenticationServerURL;
                }
            } 
        }

        /// <summary>
        /// API 利用Token
        /// </summary>
        TokenResponseParams accessTokenParams;

        /// <summary>
        /// BDAサーバのURL
        /// </summary>
        private string BDAServer { get => BDAServerURL;  }

        /// <summary>
        /// Immersive Audio Cloudサーバのリクエストパスforドメイン
        /// </summary>
        private string immersiveAudioCloud
        {
            get
            {
                // isDevelopServer is a readonly false, so this always yields the production cloud
                // host.
                if (isDevelopServer)
                {
                    return immersiveAudioCloudURLForTest;
                }
                else
                {
                    return immersiveAudioCloudURL;
                }
            }
        }

        #endregion

        #region 【メソッド】

        /** \name メソッド */
        /// @{

        /// <summary>
        /// サーバ起動
        /// </summary>
        /// <returns>処理結果</returns>
        private bool Start()
        {
            //認証で利用するポート取得
            var properties = IPGlobalProperties.GetIPGlobalProperties();
            //TCP通信中のポート
            var connections = properties.GetActiveTcpConnections()
                                        .Select(x => x.LocalEndPoint.Port);
            //TCP Linten中のポート
            var tcpListeners = properties.GetActiveTcpListeners()
                                         .Select(x => x.Port);
            //UDP Linten中のポート
            var udpListeners = properties.GetActiveUdpListeners()
                                         .Select(x => x.Port);

            //テスト対象のポート
            foreach (var port in redirectPorts.Where(x => !tcpListeners.Contains(x))
                                              .OrderBy(x => (connections.Contains(x) ? 1 : 0) | (udpListeners.Contains(x) ? 2 : 0)))
            {
                //リダイレクトURL
                redirectURI = string.Format(redirectURIFormat, port);
                //リダイレクト用サーバ起動
                if (redirectServer.Start(redirectURI))
                {
                    // Reached for the first candidate port the redirect server accepts. Ports with
                    // an active TCP listener were dropped. The rest are sorted by a score: 1 if a
                    // TCP connection uses the port locally, plus 2 if a UDP listener does. The
                    // sort is stable, so ties keep array order. For example, if 8080 has a live
                    // TCP connection and 8082 is idle, 8082 is tried first. redirectURI keeps this
                    // URI for the authorize URL and the token request.
                    return true;
                }
            }
            // No candidate port could be bound. WaitingForRedirect turns this into an error result
            // before any browser is opened.
            return false;
        }

        #region 認証

        /// <summary>
        /// 認証リクエストURL取得
        /// </summary>
        /// <returns>URL</returns>
        private string GetAuthorizationRequestURL()
        {
            //認証用変数を作成
            codeVerifier = RandomDataBase64url(32);
            // 32 random bytes encode to 44 base64 characters; dropping the single '=' gives a
            // 43-character verifier. The challenge is the base64url of the verifier's 32-byte
            // SHA-256, also 43 characters. state has only base64url characters, so unlike
            // redirectURI it needs no escaping in the query.
            codeChallenge = Base64urlencodeNoPadding(Sha256(codeVerifier), false);
            //stateは推奨の128byte
            state = RandomDataBase64url(128, true);

            //URL作成
            return $"{authenticationServer}{authorizationRequest}?response_type={responseType}&client_id={clientID}" +
                $"&redirect_uri={Uri.EscapeDataString(redirectURI)}&scope={scope}&state={state}" +
                $"&code_challenge={codeChallenge}&code_challenge_method={codeChallengeMethod}";
        }

        /// <summary>
        /// サーバからのリダイレクト待機
        /// </summary>
        /// <returns></returns>
        public async Task<HrtfCommunicationResultArgs<AuthorizationCodeParams>> WaitingForRedirect(bool isExternalBrowser)
        {
            // The flag is reset first because the setter cancels only on true. Each wait gets a
            // fresh token source, which both OnRedirected and IsCancel cancel.
            IsCancel = false;
            waitingForUserLoginSource = new CancellationTokenSource();
            CancellationToken waitingForUserLogin = waitingForUserLoginSource.Token;
            //リダイレクト応答処理設定
            redirectServer.OnNewResponse += OnRedirected;
            //リダイレクト用サーバ起動
            if (!Start())
            {
                // Returns before any browser is opened when no redirect port could be bound.
                return HrtfCommunicationResultArgs<AuthorizationCodeParams>.ErrorResult;
            }
            //認証リクエストのブラウザ起動
            if (isExternalBrowser)
            {
                // The URL must be built after Start so it carries the bound redirectURI. When
                // isExternalBrowser is false nothing is built here, so state and codeVerifier keep
                // the values from an earlier call.
                using var process = Process.Start(new ProcessStartInfo(GetAuthorizationRequestURL()) { UseShellExecute = true });
            }
            //リダイレクト待機
            await Task.Run(() =>
            {
                // Polls every 100 ms on a pool thread. The loop ends only when OnRedirected's
                // finally block or IsCancel cancels the source, so there is no timeout.
                while (!waitingForUserLogin.IsCancellationRequested)
                    Thread.Sleep(100);
            });
            //応答処理解除
            redirectServer.OnNewResponse -= OnRedirected;
            //リダイレクトサーバを閉じる
            redirectServer.Close();
            // redirectResult is not reset per call, so after a user cancel it holds an earlier
            // result or null. The API caller checks IsCancel before using it.
            return redirectResult;
        }
        /// <summary>
        /// リダイレクトされた応答処理
        /// </summary>
        /// <param name="e">リダイレクトの内容</param>
        private void OnRedirected(object sender, HrtfHttpServerResponseReceivedEventArgs e)
        {
            try
            {
                //要求の応答確認
                var errorResponse = e.Context.Request.QueryString.Get("error");
                // An error parameter ends handling with an error result. Its description is logged
                // with it.
                if (errorResponse != null)
                {
                    //リダイレクト要求が棄却された
                    HrtfDebug.SetErrorLog($"{errorResponse} {e.Context.Request.QueryString.Get("error_description")}");
                    redirectResult = HrtfCommunicationResultArgs<AuthorizationCodeParams>.ErrorResult;
                    return;
                }
                //要求結果を作成
                AuthorizationCodeParams param = new()
                {
                    code = e.Context.Request.QueryString.Get(responseType),
                    state = e.Context.Request.QueryString.Get("state"),
                };

                // Fallback for redirects whose values are not in the query string. It strips the
                // redirectURI prefix from the Referer URL, splits on '=' and '&', and takes the
                // token after each name. For example, "code=abc&state=xyz" becomes [code, abc,
                // state, xyz], giving code abc and state xyz. A request without a Referer throws
                // and ends in the catch as an error result.
                if (string.IsNullOrEmpty(param.code) || string.IsNullOrEmpty(param.state))
                {
                    // パラメータがクエリ文字列ではなくビルダー部分で取得できる場合用
                    string[] resultStrings = e.Context.Request.UrlReferrer.OriginalString.Replace(redirectURI + "?", string.Empty).Split(new char[] { '=', '&' }, StringSplitOptions.RemoveEmptyEntries);
                    int indexCode = Array.IndexOf(resultStrings, responseType);
                    int indexState = Array.IndexOf(resultStrings, "state");
                    // Both names must be present and followed by a value token; otherwise the
                    // response counts as malformed.
                    if ((indexCode >= 0 && (indexCode + 1) < resultStrings.Length) &&
                        (indexState >= 0 && (indexState + 1) < resultStrings.Length))
                    {
                        indexCode++;
                        indexState++;

                        param.code = resultStrings[indexCode];
                        param.state = resultStrings[indexState];
                    }
                    else
                    {
                        HrtfDebug.SetErrorLog("Malformed authorization response. ");
                        redirectResult = HrtfCommunicationResultArgs<AuthorizationCodeParams>.ErrorResult;
                        return;
                    }
                }

                // Rejects any redirect whose state differs from the one placed in this sign-in's
                // authorize URL. This ties the code to this request.
                if (param.state != state)
                {
                    HrtfDebug.SetErrorLog("Received request with invalid state. ");
                    redirectResult = HrtfCommunicationResultArgs<AuthorizationCodeParams>.ErrorResult;
                    return;
                }

                // Success carries the code and state with status OK; GetAccessToken later
                // exchanges the code.
                redirectResult = new HrtfCommunicationResultArgs<AuthorizationCodeParams>(true, param, HttpStatusCode.OK);
            }
            catch (Exception exception)
            {
                Logger.Current.Exception(exception);
                // Any exception still leaves an error result, so the waiter returns a defined
                // value.
                redirectResult = HrtfCommunicationResultArgs<AuthorizationCodeParams>.ErrorResult;
            }
            finally
            {
                // Runs on every outcome. The browser always gets the page, and cancelling the
                // source is what lets WaitingForRedirect stop polling and return.
                SendResponseToBrowser(e);

                // while文終了
                waitingForUserLoginSource.Cancel();
            }
        }

        /// <summary>
        /// 認証要求のリダイレクトに応答する
        /// </summary>
        /// <param name="e">リダイレクトの内容</param>
        public void SendResponseToBrowser(HrtfHttpServerResponseReceivedEventArgs e)
        {
            // The check-and-set under the lock sends the page at most once per event, even when
            // this method is also reached through HrtfCommunicationAPI.SendResponseToBrowser.
            lock (this)
            {
                if (e.IsHandled)
                {
                    return;
                }

                e.IsHandled = true;
            }

            try
            {
                //応答作成
                var response = e.Context.Response;
                string responseString = "<html><head><meta charset = \"UTF-8\"><title>" + StringResources.STR_APP_NAME + "</title></head><body>" + StringResources.STR_AFTER_SIGNIN + "</body></html>";
                byte[] buffer = Encoding.UTF8.GetBytes(responseString);
                response.ContentLength64 = buffer.Length;
                //送信
                var output = response.OutputStream;
                // Blocks until the write completes. Closing the stream then ends the response so
                // the browser stops loading.
                output.WriteAsync(buffer, 0, buffer.Length).Wait();
                output.Close();
            }
            catch (Exception exception)
            {
                // Write failures are only logged; OnRedirected has already set the sign-in result
                // before calling this.
                Logger.Current.Exception(exception);
            }
        }

        /// <summary>
        /// HttpListenerのクローズ
        /// </summary>
        public void CloseHttpListener()
        {
            // Lets callers stop the redirect server outside WaitingForRedirect, which also closes
            // it after its wait.
            redirectServer.Close();
        }

        /// <summary>
        /// アクセストークン削除
        /// </summary>
        public async void DeleteAccessToken()
        {
            //リフレッシュトークンの取り消し
            var ret_reflesh = await PostRefleshToken();
            //アクセストークンの取り消し
            var ret_revoke = await PostRevokeToken();
            
            // Both requests above read refresh_token from this field, so GetAccessToken must have
            // stored a token first. The field is cleared whatever the results, so later media data
            // requests need a new sign-in. As an async void method, callers cannot await this and
            // carry on from its first await.
            accessTokenParams = null;
            // Goes through the error log even on success. Status codes are included only when
            // either call failed.
            HrtfDebug.SetErrorLog(ret_reflesh.Result && ret_revoke.Result ? "Access token was deleted." : $"Access token was not deleted. {ret_reflesh.StatusCode} {ret_revoke.StatusCode}");
        }

        /// <summary>
        /// アクセストークン取得
        /// </summary>
        /// <param name="code">コード</param>
        /// <returns>アクセストークン取得結果</returns>
        public async Task<HrtfCommunicationResultArgs<TokenResponseParams>> GetAccessToken(string code)
        {
            // redirect_uri and code_verifier must be exactly the values from this sign-in's Start
            // and GetAuthorizationRequestURL. No new sign-in may start between the redirect and
            // this exchange.
            string requestURL = authenticationServer + tokenRequest;
            //認証要求内容作成
            FormUrlEncodedContent content = new(new Dictionary<string, string>
            {
                { "grant_type", grantType },
                { responseType, code },
                { "redirect_uri", redirectURI },
                { "client_id", clientID },
                { "code_verifier", codeVerifier },
            });

            using (content)
            {
                //認証要求送信
                var ret_AccessToken = await HrtfHttpClient.HttpRequest<TokenResponseParams>(requestURL, HttpMethod.Post, content, null);
                // Stored whether or not Result is true. MakeRequestMessage and DeleteAccessToken
                // read this field.
                accessTokenParams = ret_AccessToken.Response;
                return ret_AccessToken;
            }
        }

        /// <summary>
        /// リフレッシュトークン取り消し
        /// </summary>
        /// <returns>リフレッシュトークン取り消し結果</returns>
        private async Task<HrtfCommunicationResultArgs<TokenResponseParams>> PostRefleshToken()
        {
            // Sends the refresh_token grant with the stored refresh token to the token endpoint.
            // DeleteAccessToken calls this before the revoke.
            string requestURL = authenticationServer + tokenRequest;
            //認証要求内容作成
            FormUrlEncodedContent content = new(new Dictionary<string, string>
            {
                { "Content-Type", contentType },
                { "grant_type", refreshTokenType },
                { refreshTokenType, accessTokenParams.refresh_token },
                { "client_id", clientID }
            });

            using (content)
            {
                //認証要求送信
                return await HrtfHttpClient.HttpRequest<TokenResponseParams>(requestURL, HttpMethod.Post, content, null);
            }
        }

        /// <summary>
        /// アクセストークン取り消し
        /// </summary>
        /// <returns>アクセストークン取り消し結果</returns>
        private async Task<HrtfCommunicationResultArgs<TokenResponseParam>> PostRevokeToken()
        {
            // Revokes the stored refresh token at the revoke endpoint, with a hint naming its
            // token type.
            string requestURL = authenticationServer + revokeRequest;
            //認証要求内容作成
            FormUrlEncodedContent content = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "Content-Type", contentType },
                { "token", accessTokenParams.refresh_token },
                { "client_id", clientID },
                { "token_type_hint", refreshTokenType },
            });

            using (content)
            {
                //認証要求送信
                return await HrtfHttpClient.HttpRequest<TokenResponseParam>(requestURL, HttpMethod.Post, content, null);
            }
        }
        #endregion

        #region Mediadataサーバ
        /// <summary>
        /// HRTFファイルのDLリンク取得
        /// </summary>
        /// <returns>取得結果</returns>
        public async Task<HrtfCommunicationResultArgs<DownLoadURLParam>> GetHrtfFileDownloadURL()
        {
            // Media data requests need the API version and Bearer headers from MakeRequestMessage.
            // The message is disposed once the awaited request returns.
            string requestURL = BDAServer + mediadataDownloadRequest;
            HttpRequestMessage request = MakeRequestMessage(requestURL);
            using (request)
            {
                return await HrtfHttpClient.HttpRequest<DownLoadURLParam>(requestURL, HttpMethod.Get, null, request);
            }
        }

        /// <summary>
        /// BDAサーバ保持HRTFファイルの最終更新日取得
        /// </summary>
        /// <returns>取得結果</returns>
        public async Task<HrtfCommunicationResultArgs<HrtfFileModifiedTimeParams>> GetHrtfFileModifiedTime()
        {
            // Same header rules as GetHrtfFileDownloadURL. The modified_time in this result is
            // what the API's polling compares.
            string requestURL = BDAServer + mediadataOptionalRequest;
            HttpRequestMessage request = MakeRequestMessage(requestURL);
            using (request)
            {
                return await HrtfHttpClient.HttpRequest<HrtfFileModifiedTimeParams>(requestURL, HttpMethod.Get, null, request);
            }
        }
        #endregion

        #region Immersive Audio Cloudサーバ
        /// <summary>
        /// ヘッドセットパラメータバイナリファイルのDLリンク取得
        /// </summary>
        /// <param name="model">Model name</param>
        /// <returns>取得結果</returns>
        public async Task<HrtfCommunicationResultArgs<DownLoadURLParam>> GetModelParamDownloadURL(string model)
        {
            // The model goes into the path as given, so the caller must escape it. This host gets
            // no request message, so no Bearer token, and it does not depend on accessTokenParams.
            string endPoint = string.Format(getDeviceParam, model);

            return await HrtfHttpClient.HttpRequest<DownLoadURLParam>(immersiveAudioCloud + endPoint, HttpMethod.Get, null, null);
        }

        /// <summary>
        /// バイナリファイルダウンロード
        /// </summary>
        /// <param name="url">URL</param>
        /// <param name="downloadFilePath">Download file path</param>
        /// <returns>結果</returns>
        public async Task<HrtfCommunicationResultArgs<string>> DownloadFile(string url, string downloadFilePath)
        {
            return await HrtfHttpClient.DownloadFile(url, downloadFilePath);
        }
        #endregion
        /// <summary>
        /// BDAサーバへのリクエストメッセージ作成
        /// </summary>
        /// <param name="url">アクセスURL</param>
        /// <returns>生成したリクエストメッセージ</returns>
        private HttpRequestMessage MakeRequestMessage(string url)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, url);
            //共通Header付与
            request.Headers.Add(mediadataHeaderApiString, mediadataHeaderApiVersion);
            // Needs a stored token: accessTokenParams is null before GetAccessToken and after
            // DeleteAccessToken, and reading access_token from null throws here.
            request.Headers.Authorization = new(mediadataHeaderAuthorizationType, accessTokenParams.access_token);
            return request;
        }

        /// <summary>
        /// ランダムデータを base64urlencode
        /// </summary>
        /// <param name="length">出力サイズ</param>
        /// <param name="isTriming"> true:出力サイズと同じ文字数に切り詰める </param>
        /// <returns>生成したランダムデータ</returns>
        private string RandomDataBase64url(uint length, bool isTriming = false)
        {
            using var randomNumberGenerator = RandomNumberGenerator.Create();
            var buffer = new byte[length];
            // Bytes come from the cryptographic generator because they become the PKCE verifier
            // and the state value.
            randomNumberGenerator.GetBytes(buffer);

            return Base64urlencodeNoPadding(buffer, isTriming);
        }

        /// <summary>
        /// 文字列をSHA256ハッシュ化する
        /// </summary>
        /// <param name="inputStirng">ハッシュ源の文字列</param>
        /// <returns></returns>
        private byte[] Sha256(string inputStirng)
        {
            // ASCII is lossless here because the verifier holds only base64url characters.
            var byteArray = Encoding.ASCII.GetBytes(inputStirng);
            using var sha256 = SHA256.Create();
            var hash = sha256.ComputeHash(byteArray);

            return hash;
        }

        /// <summary>
        /// パディング無しBase64urlencode
        /// </summary>
        /// <param name="buffer">変換元bytes</param>
        /// <param name="isTriming"> change mode convert trim.</param>
        /// <returns>変換後の文字列</returns>
        private string Base64urlencodeNoPadding(byte[] buffer, bool isTriming)
        {
            string base64 = Convert.ToBase64String(buffer);
            if (isTriming)
            {
                // Trimming happens before the character replacement and cuts to as many characters
                // as there were bytes. Base64 is always at least that long (4 characters per 3
                // bytes), so Substring stays in range. For example, 128 bytes encode to 172
                // characters and are cut to 128, which also drops the padding.
                base64 = base64.Substring(0, buffer.Length);
            }
            // '+' and '/' become '-' and '_', and any '=' padding is removed, leaving the URL-safe
            // alphabet.
            base64 = base64.Replace("+", "-");
            base64 = base64.Replace("/", "_");
            base64 = base64.Replace("=", string.Empty);
            return base64;
        }
        /// @}
        #endregion
    }
}
