/*
 * Sends requests to the server and wraps the replies in HrtfCommunicationResultArgs. HttpRequest
 * fills in a caller-supplied HttpRequestMessage, which carries the auth headers, and sends it. On
 * status 200 it deserializes the JSON body into T; any other status is logged under the caller's
 * name and returned as a status-code result. DownloadFile fetches a URL and writes the body to a
 * file. Exceptions from sending, reading or deserializing are not caught here and reach the
 * caller.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.IO;

namespace PCWidget.Communication
{
    public partial class HrtfHttpClient
    {
        /// <summary>
        /// A.S.I.サーバーにリクエストを送信
        /// トークン情報ももつ
        /// </summary>
        /// <typeparam name="T">返却用情報</typeparam>
        /// <param name="url">リクエストURL</param>
        /// <param name="requestType">HTTP送信種別(GET/POST)</param>
        /// <param name="content">パラメータ</param>
        /// <param name="message">ヘッダーのパラメータ off line/ on line切り分け用</param>
        /// <param name="callerMethodName">関数名</param>
        /// <returns></returns>
        public static async Task<HrtfCommunicationResultArgs<T>> HttpRequest<T>(
            string url,
            HttpMethod requestType,
            FormUrlEncodedContent content = null,
            HttpRequestMessage message = null,
            [CallerMemberName] string callerMethodName = null) where T : class
        {
            // A GET without a prepared message is refused as Failed2 before any network traffic.
            // Other methods get a bare new message.
            if (message == null)
            {
                if (requestType == HttpMethod.Get)
                    return new HrtfCommunicationResultArgs<T>(
                        CommunicationErrorResult.Failed2);

                message = new HttpRequestMessage();
            }

            message.Method = requestType;
            // new Uri throws on a relative or malformed url, and any Method or RequestUri already
            // on the message is overwritten.
            message.RequestUri = new Uri(url);
            if (content != null)
                message.Content = content;

            // Each call creates its own HttpClient; nothing is shared between requests.
            var tClient = new HttpClient();
            HttpResponseMessage response = await tClient.SendAsync(message);

            // GET, POST and any other method run the same checks. Only 200 counts as success, so
            // 201 or 204 come back as failures through FromCode. CallerMemberName fills
            // callerMethodName, so a call from GetAccessToken logs under Hrtf_GetAccessToken.
            switch (requestType.Method)
            {
                case "GET": default:
                    {
                        HttpStatusCode code;
                        if ((code = response.StatusCode) != HttpStatusCode.OK)
                        {
                            HrtfDebug.SetErrorLog(response, callerMethodName);
                            return HrtfCommunicationResultArgs<T>.FromCode(code);
                        }

                        // Deserialize returns null for a JSON body of null and throws on a body
                        // that is not valid JSON for T.
                        return new HrtfCommunicationResultArgs<T>(
                            System.Text.Json.JsonSerializer.Deserialize<T>(await response.Content.ReadAsStringAsync()));
                    }

                case "POST":
                    {
                        HttpStatusCode code;
                        if ((code = response.StatusCode) != HttpStatusCode.OK)
                        {
                            HrtfDebug.SetErrorLog(response, callerMethodName);
                            return HrtfCommunicationResultArgs<T>.FromCode(code);
                        }

                        return new HrtfCommunicationResultArgs<T>(System.Text.Json.JsonSerializer.Deserialize<T>(await response.Content.ReadAsStringAsync()));
                    }
            }
        }

        /// <summary>
        /// ファイルダウンロード
        /// </summary>
        /// <param name="url">リクエストURL</param>
        /// <param name="downloadFilePath">ダウンロードしたファイルを保管するディレクトリ</param>
        /// <returns></returns>
        public static async Task<HrtfCommunicationResultArgs<string>> DownloadFile(string url, string downloadFilePath)
        {
            var tClient = new HttpClient();
            // GetAsync reads the whole body into memory before it returns, and that buffered
            // stream is then copied to disk.
            HttpResponseMessage response = await tClient.GetAsync(url);

            if (response.StatusCode != HttpStatusCode.OK)
            {
                // The empty caller name logs under the bare tag Hrtf_.
                HrtfDebug.SetErrorLog(response, "");
                return HrtfCommunicationResultArgs<string>.FromCode(response.StatusCode);
            }

            // FileMode.Create overwrites an existing file. A non-200 reply returns before this
            // point, so an older file at the path stays as it was.
            using (var fileStream = new FileStream(downloadFilePath, FileMode.Create))
            {
                var contentStream = await response.Content.ReadAsStreamAsync();
                contentStream.CopyTo(fileStream);
                contentStream.Close();
            }
            // A success result carries a fixed text, not the path or any file data.
            return new HrtfCommunicationResultArgs<string>("success");
        }
    }
}
