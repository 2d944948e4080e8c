/*
 * Sends GET or POST requests and downloads files over HTTP, building a new HttpClient on
 * CustomHttpClientHandler for each call. HttpRequest turns a success status into a
 * JSON-deserialized T, and DownloadFile streams a success body into a local file. Both wrap the
 * outcome, usually with the status code, in HrtfCommunicationResultArgs. Failure statuses are
 * logged through HrtfDebug, and exceptions are logged through Logger. Neither method rethrows, so
 * callers check the result object instead of catching.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using System.Text.Json;
using System.Runtime.CompilerServices;

using PCWidget.Model;

namespace PCWidget.Communication
{
    /// <summary>
    /// HTTP全般の処理を行うクラスです。
    /// </summary>
    public class HrtfHttpClient
    {
        /// <summary>
        /// HTTPリクエストを投げて結果を返す
        /// </summary>
        /// <typeparam name="T">返却値の型</typeparam>
        /// <param name="url">URI</param>
        /// <param name="requestType">HTTPリクエストタイプ</param>
        /// <param name="content">送信値</param>
        /// <param name="message">HTTPリクエストメッセージ(CookieContainer使用時)</param>
        public static async Task<HrtfCommunicationResultArgs<T>> HttpRequest<T>(string url, HttpMethod requestType, FormUrlEncodedContent content = null,
            HttpRequestMessage message = null, [CallerMemberName] string callerMethodName = null) where T : class
        {
            // Any exception from sending, reading or deserializing lands in the catch below and
            // becomes an ErrorResult with no status code attached.
            try
            {
                // HttpMethod defines == by its method string, so a separately constructed GET
                // method also takes this branch.
                if (requestType == HttpMethod.Get)
                {
                    // The client is scoped to this branch and disposed when it returns, along with
                    // the handler it owns.
                    using var client = new HttpClient(new CustomHttpClientHandler());
                    HttpResponseMessage response;
                    // A prepared message, such as one built for a CookieContainer, is sent as it
                    // stands, and url is then not used.
                    if (message == null)
                        response = await client.GetAsync(url);
                    else
                        response = await client.SendAsync(message);

                    var responseStatus = response.StatusCode;
                    if (response.IsSuccessStatusCode)
                    {
                        var responseContent = await response.Content.ReadAsStringAsync();
                        // A JSON body of "null" gives a null T, which is still reported as success
                        // below.
                        var resultObject = JsonSerializer.Deserialize<T>(responseContent);

                        response.Dispose();

                        return new HrtfCommunicationResultArgs<T>(true, resultObject, responseStatus);
                    }
                    else
                    {
                        // callerMethodName is filled in by CallerMemberName, so the log names the
                        // method that asked for this request.
                        HrtfDebug.SetErrorLog(response, callerMethodName);
                        response.Dispose();
                        return new HrtfCommunicationResultArgs<T>(HrtfCommunicationResultArgs<T>.ErrorResult, responseStatus);
                    }
                }
                else if (requestType == HttpMethod.Post)
                {
                    using var client = new HttpClient(new CustomHttpClientHandler());

                    HttpResponseMessage response;
                    // Precedence is content first, then message, and with neither of them an empty
                    // POST is sent to url.
                    if (content == null)
                    {
                        if (message == null)
                            response = await client.SendAsync(new HttpRequestMessage(requestType, url));
                        else
                            response = await client.SendAsync(message);
                    }
                    else
                    {
                        // When content is given, any message passed in is not used.
                        response = await client.PostAsync(url, content);
                    }

                    var responseStatus = response.StatusCode;
                    if (response.IsSuccessStatusCode)
                    {
                        var responseContent = await response.Content.ReadAsStringAsync();
                        var resultObject = JsonSerializer.Deserialize<T>(responseContent);

                        response.Dispose();

                        return new HrtfCommunicationResultArgs<T>(true, resultObject, responseStatus);
                    }
                    else
                    {
                        HrtfDebug.SetErrorLog(response, callerMethodName);
                        response.Dispose();
                        return new HrtfCommunicationResultArgs<T>(HrtfCommunicationResultArgs<T>.ErrorResult, responseStatus);
                    }
                }
                else
                {
                    // Methods other than GET and POST are never sent; the result carries status 0.
                    HrtfDebug.SetErrorLog("unexpected error.", callerMethodName);
                    return new HrtfCommunicationResultArgs<T>(HrtfCommunicationResultArgs<T>.ErrorResult, 0);
                }
            }
            catch (Exception ex)
            {
                Logger.Current.Exception(ex);
                return new HrtfCommunicationResultArgs<T>(HrtfCommunicationResultArgs<T>.ErrorResult);
            }
        }

        /// <summary>
        /// インストールファイルがダウンロードできるかをチェックし、問題がなければソフトをダウンロードする
        /// </summary>
        /// <param name="url">ファイル取得先</param>
        /// <param name="downloadFilePath">ダウンロードしたファイルの出力先</param>
        /// <returns>ダウンロードしたファイル名 / ダウンロードに失敗した場合ErrorResult</returns>
        public static async Task<HrtfCommunicationResultArgs<string>> DownloadFile(string url, string downloadFilePath)
        {
            // Declared outside the try blocks so the finally can dispose it on every return path.
            HttpResponseMessage res = null;
            try
            {
                try
                {
                    using var client = new HttpClient(new CustomHttpClientHandler());
                    // ResponseHeadersRead completes once the headers arrive, so the body can be
                    // streamed into the file instead of being buffered in memory first.
                    res = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead); // ファイルのヘッダとサイズを読み込む
                }
                catch (Exception ex)
                {
                    Logger.Current.Exception(ex);
                    return new HrtfCommunicationResultArgs<string>(HrtfCommunicationResultArgs<string>.ErrorResult);
                }

                try
                {
                    if (res.IsSuccessStatusCode)
                    {
                        // File.Create overwrites any existing file at this path.
                        using var fileStream = File.Create(downloadFilePath); // ローカルにダウンロード先を確保
                        using var content = await res.Content.ReadAsStreamAsync();

                        // The copy runs synchronously on the current thread until the whole body
                        // is written.
                        content.CopyTo(fileStream); // ファイルダウンロード
                        fileStream.Flush();

                        // FileStream.Name holds the full path of the created file, and that is
                        // what the caller gets back.
                        return new HrtfCommunicationResultArgs<string>(true, fileStream.Name, res.StatusCode);
                    }
                    else
                    {
                        // Only the status text is logged, with no caller name.
                        HrtfDebug.SetErrorLog(res.StatusCode.ToString(), null);
                        return new HrtfCommunicationResultArgs<string>(HrtfCommunicationResultArgs<string>.ErrorResult, res.StatusCode);
                    }
                }
                catch (Exception e)
                {
                    Logger.Current.Exception(e);
                    return HrtfCommunicationResultArgs<string>.ErrorResult;
                }
            }
            finally
            {
                // res is still null if GetAsync threw, hence the null-conditional.
                res ?.Dispose();
            }
        }
    }
}
