/*
 * Runs a local HttpListener on HrtfApplication.HTTP_ADDRESS, the same address sent as
 * redirect_uri, and reports one request through OnNewResponse. Start builds the listener on a
 * thread-pool thread and takes requests one by one. It stops at a logout callback or at a query
 * naming scope, code and state, then raises the event once with that request's args. When Close
 * ends the wait, no event is raised.
 */
using System;
using System.Net;
using System.Threading.Tasks;

namespace PCWidget.Communication
{
    public class HrtfHttpServer
    {
        /// <summary>
        /// resolve中にリクエストを受け取れた時に呼び出すイベント
        /// </summary>
        public event EventHandler<HrtfHttpServerResponseReceivedEventArgs> OnNewResponse;

        private HttpListener listener;

        /// <summary>
        /// サーバー起動
        /// </summary>
        public async void Start()
        {
            //着信を処理
            await Task.Run(() =>
            {
                HttpListener httpl = new HttpListener();
                httpl.Prefixes.Add(HrtfApplication.HTTP_ADDRESS);
                httpl.Start();
                this.listener = httpl;

                HrtfHttpServerResponseReceivedEventArgs args;
                while (true)
                {
                    HttpListenerContext context;
                    try
                    {
                        // A failure while building the args or reading its Context counts as a
                        // stop only once the listener is no longer listening. Other exceptions
                        // propagate out of the task.
                        args = new HrtfHttpServerResponseReceivedEventArgs(HrtfApplication.HTTP_ADDRESS, httpl);

                        context = args.Context;
                    }
                    catch (Exception) when (!httpl.IsListening)
                    {
                        // Close was called while waiting for a request.
                        return;
                    }

                    // The logout callback also ends the loop, and it is reported with IsSuccess
                    // left as the args set it.
                    if (context.Request.RawUrl.Contains("logout/callback?ok"))
                    {
                        //ログアウト成功(WebView2で発生する特有の動きの可能性あり)
                        break;
                    }

                    var url = args.Context.Request.Url;
                    // These are plain substring checks: the three keys only have to appear
                    // somewhere in the query. CheckUrlParams validates order and values later.
                    // Requests that match neither branch are skipped, and the loop waits for the
                    // next one.
                    if (url.Query.Contains(Constants.SCOPE) &&
                        url.Query.Contains(Constants.CODE) &&
                        url.Query.Contains(Constants.STATE))
                    {
                        //ログイン成功
                        args.IsSuccess = true;
                        break;
                    }
                }

                this.OnNewResponse?.Invoke(this, args);
            });
        }

        /// <summary>
        /// サーバー終了
        /// </summary>
        public void Close()
        {
            // Close detaches the handlers and closes the listener, which ends the loop.
            this.OnNewResponse = null;
            var l = this.listener;
            // Clearing the field first means a repeated Close finds null and does nothing.
            this.listener = null;
            l?.Close();
        }
    }
}
