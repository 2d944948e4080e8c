/*
 * Runs a local HttpListener on one prefix and serves it from a background loop. For each request
 * the loop raises OnNewResponse. If no handler marks the request handled, it lets
 * HrtfCommunicationAPI.Current answer. It then closes the response. Close cancels the loop's token
 * and closes the listener, ending the loop. resetEvent keeps loops in sequence, so a new one
 * starts only after the previous one has released its token source.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

using PCWidget.Model;

namespace PCWidget.Communication
{
    /// <summary>
    /// HTTPサーバ処理クラスです。
    /// </summary>
    public class HrtfHttpServer
    {
        #region Attributes

        /// <summary>
        /// Replaced with a fresh listener by Init on every start attempt.
        /// </summary>
        private HttpListener httpListener;
        /// <summary>
        /// Created for each accept loop; the loop disposes it and sets it to null as it exits.
        /// </summary>
        private CancellationTokenSource tokenSource;

        #endregion

        #region public event

        /// <summary>
        /// 外部サーバからレスポンスを受け取ったら走ります。
        /// </summary>
        public event EventHandler<HrtfHttpServerResponseReceivedEventArgs> OnNewResponse;

        #endregion

        #region Private

        /// <summary>
        /// Starts signaled so the first Start does not block; it is reset while a loop runs and set
        /// once that loop exits.
        /// </summary>
        private ManualResetEventSlim resetEvent = new ManualResetEventSlim(initialState: true);

        #endregion

        public HrtfHttpServer() { }
        /// <summary>
        /// The prefix must be in HttpListener form, for example ending in "/", or Prefixes.Add
        /// throws, which Start catches.
        /// </summary>
        private void Init(string redirectURI)
        {
            httpListener = new HttpListener();
            httpListener.Prefixes.Clear();
            httpListener.Prefixes.Add(redirectURI);
        }
        /// <summary>
        /// サーバを立ち上げるメソッドです。
        /// </summary>
        /// <param name="redirectURI">リダイレクトURLを入力。</param>
        /// <returns>true : サーバーの稼働状態が作成される。false : サーバー稼働状態が作成されない状態(２重起動)</returns>
        public bool Start(string redirectURI)
        {
            // When already listening, it reports success without starting a second loop.
            if (httpListener?.IsListening ?? false) { return true; }
            bool isSucceeded = false;

            try
            {
                Init(redirectURI);
                httpListener.Start();  // サーバの稼働状態を作成
                isSucceeded = true;
            }
            catch (Exception ex)
            {
                Logger.Current.Exception(ex);
                // Cancels any loop still running from an earlier start.
                tokenSource?.Cancel();

                // サーバ起動状態を作成できない場合。すでにintzoneHubが起動中の場合。
                if (ex is HttpListenerException &&
                    (ex as HttpListenerException).NativeErrorCode == 32) { return false; }
            }

            // 上記がうまくいかない場合は再度作成
            if (!isSucceeded)
            {
                // Second attempt with a freshly built listener; if this one also throws, Start
                // returns false.
                try
                {
                    Init(redirectURI);
                    httpListener.Start();  // サーバの稼働状態を作成
                }
                catch (Exception ex)
                {
                    Logger.Current.Exception(ex);
                    tokenSource?.Cancel();
                    return false;
                }
            }
            // Blocks until any earlier loop has finished, so its cleanup of tokenSource cannot
            // null out the new source created next.
            resetEvent.Wait();
            resetEvent.Reset();
            tokenSource = new CancellationTokenSource();
            CancellationToken cancellation = tokenSource.Token;

            Task.Run(() =>
            {
                while (httpListener.IsListening && !cancellation.IsCancellationRequested)
                {
                    try
                    {

                        var contextTask = httpListener.GetContextAsync();                       
                        // Waiting with the token lets Close interrupt a pending accept; the
                        // resulting OperationCanceledException is caught below, and the loop
                        // condition then ends the loop.
                        contextTask.Wait(cancellation);

                        HttpListenerContext context = contextTask.Result;

                        if (context != null)
                        {
                            HrtfHttpServerResponseReceivedEventArgs args = new HrtfHttpServerResponseReceivedEventArgs(context);
                            // Handlers run on the loop thread, so the next request is not accepted
                            // until they return.
                            OnNewResponse?.Invoke(this, args);

                            // A handler that writes its own reply sets IsHandled to skip the
                            // default browser response.
                            if (!args.IsHandled)
                            {
                                HrtfCommunicationAPI.Current.SendResponseToBrowser(args);
                            }

                            //応答を終了
                            context.Response.Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Current.Exception(ex);
                    }
                }
                // Runs only after the loop ends, because listening stopped or cancellation was
                // requested.
                tokenSource.Dispose();
                tokenSource = null;

                resetEvent.Set();
            });

            return true;
        }

        /// <summary>
        /// サーバの稼動状態を閉じるメソッド
        /// </summary>
        public void Close()
        {
            if (tokenSource != null)
            {
                // Cancel wakes the loop's pending wait so it can leave.
                tokenSource.Cancel();
                tokenSource.Dispose();
            }

            if (httpListener != null)
            {
                // Closing the listener makes IsListening false, which also ends the loop.
                httpListener.Close();
            }
        }
    }
}
