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

        /// <summary>
        /// サーバー起動
        /// </summary>
        public async void Start()
        {
            //着信を処理
            await Task.Run(() =>
            {
                // The listener is started on the fixed redirect address. A second Start while one
                // is running tries to bind the same prefix again.
                HttpListener httpl = new HttpListener();
                httpl.Prefixes.Add(HrtfApplication.HTTP_ADDRESS);
                httpl.Start();

                HrtfHttpServerResponseReceivedEventArgs args;
                while (true)
                {
                    // Each loop pass builds new event arguments, which wait for the next request
                    // on the listener.
                    args = new HrtfHttpServerResponseReceivedEventArgs(HrtfApplication.HTTP_ADDRESS, httpl);

                    HttpListenerContext context = args.Context;

                    // A logout callback ends the loop with IsSuccess left false, which
                    // WaitingForRedirect reports as Failed1.
                    if (context.Request.RawUrl.Contains("logout/callback?ok"))
                    {
                        //ログアウト成功(WebView2で発生する特有の動きの可能性あり)
                        break;
                    }

                    var url = args.Context.Request.Url;
                    // This only checks that the parameter names appear. Their values and order are
                    // checked later in CheckUrlParams.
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
            // Close only detaches the handlers. The loop is not stopped here, so the listener
            // keeps running until it gets a matching request.
            this.OnNewResponse = null;
        }
    }
}
