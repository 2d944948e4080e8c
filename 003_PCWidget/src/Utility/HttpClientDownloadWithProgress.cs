/*
 * Downloads a URL to a file by streaming the HTTP response body through a FileStream and raising
 * ProgressChanged along the way. StartDownload sends the request,
 * DownloadFileFromHttpResponseMessage checks the status and opens the body stream, and
 * ProcessContentStream copies that stream in 8192-byte chunks, reporting progress through
 * TriggerProgressChanged. The optional constructor token is passed into each read, while the
 * per-call networkCancellationToken bounds every await through WaitAsync. Which of the two fired
 * decides the CANCEL_TYPE that StartDownload turns into its result tuple.
 */
using PCWidget.Communication;
using PCWidget.Model;

namespace PCWidget.Utility;

/// <summary>
/// HTTPを使用してファイルのダウンロードを行うのに機能性を加えたクラス
/// </summary>
class HttpClientDownloadWithProgress
{
    // 中断した理由を取得するためのenum
    public enum CANCEL_TYPE
    {
        NOT_CANCELED        = 0,
        NETWORK_DISCONNECTED= 1,
        TASK_CANCELED       = 2,
        UNDEFINED           = -1,
    }

    /// <summary>
    /// 進捗を得るイベント
    /// </summary>
    /// <param name="totalFileSize">ダウンロードするファイルの全体のファイルサイズ。ダウンロードファイルのファイルサイズが判明していない場合、nullとする。</param>
    /// <param name="totalBytesDownloaded">ダウンロードした合計バイト数</param>
    /// <param name="progressPercentage">ダウンロードの進捗（パーセントで表示）の値。ダウンロードサイズのファイルサイズが判明されていない場合、nullとする</param>
    public delegate void ProgressChangedHandler(long? totalFileSize, long totalBytesDownloaded, double? progressPercentage);

    private readonly string                 _downloadUrl;           // パッケージのダウンロードURL
    private readonly string                 _destinationFilePath;   // ダウンロードしたパッケージの保存パス
    /// <summary>
    /// Optional; when set it is passed into every body read, and a TaskCanceledException it causes
    /// is reported as TASK_CANCELED unless the network token has been cancelled too.
    /// </summary>
    private readonly CancellationToken?     _cancellationToken;     // Interrupt
    

    /// <summary>
    /// Invoked synchronously inside the copy loop, so a slow handler delays the next read.
    /// </summary>
    public event ProgressChangedHandler? ProgressChanged;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="downloadUrl"></param>
    /// <param name="destinationFilePath"></param>
    /// <param name="cancellationToken"></param>
    public HttpClientDownloadWithProgress(
        string              downloadUrl, 
        string              destinationFilePath, 
        CancellationToken?  cancellationToken = null)
    {
        _downloadUrl = downloadUrl;
        _destinationFilePath = destinationFilePath;
        _cancellationToken = cancellationToken;
    }

    /// <summary>
    /// ファイルのダウンロードを開始する
    /// </summary>
    /// <returns></returns>
    public async Task<(bool, HttpResponseMessage?)> StartDownload(CancellationToken networkCancellationToken)
    {
        // カスタムハンドラーを使用したHttpClientを作成
        using HttpClient httpClient = new HttpClient(new CustomHttpClientHandler());
        HttpResponseMessage? response;
        try
        {
            // ResponseHeadersRead lets GetAsync finish once the headers arrive, so the body is
            // streamed instead of buffered. Any failure here, including the network token firing,
            // returns (false, null) before any file is created.
            response = await httpClient.GetAsync(_downloadUrl, HttpCompletionOption.ResponseHeadersRead).WaitAsync(networkCancellationToken);
        }
        catch (Exception e)
        {
            Logger.Current.Exception(e);
            return (false, null);
        }

        try
        {
            // The flag is true only for TASK_CANCELED. A complete download gives (false,
            // response), while NETWORK_DISCONNECTED, UNDEFINED or any exception, such as a
            // non-success status, gives (false, null), so success is told apart by the response
            // and not by the flag.
            switch (await DownloadFileFromHttpResponseMessage(response, networkCancellationToken))
            {
                case CANCEL_TYPE.NOT_CANCELED:
                    return (false, response);

                case CANCEL_TYPE.TASK_CANCELED:
                    return (true, response);

                default:
                    return (false, null);
            }
        }
        catch (Exception e)
        {
            Logger.Current.Exception(e);
            return (false, null);
        }
    }

    /// <summary>
    /// responseを元にダウンロードを行い、ファイルに保存する
    /// </summary>
    /// <param name="response"></param>
    /// <returns></returns>
    private async Task<CANCEL_TYPE> DownloadFileFromHttpResponseMessage(HttpResponseMessage response, CancellationToken networkCancellationToken)
    {
        CANCEL_TYPE ret             = CANCEL_TYPE.NOT_CANCELED;                           // 返却値
        // Throws for a non-success status before the file is opened, so nothing is written;
        // StartDownload catches the exception.
        response.EnsureSuccessStatusCode();

        // Null when the server sends no Content-Length header; progress events then carry a null
        // total and a null percentage.
        long? totalDownloadSize     = response.Content.Headers.ContentLength;           // ダウンロードするファイルサイズを取得
        using (Stream contentStream = await response.Content.ReadAsStreamAsync())       // 受信する準備ができたコンテンツの一部のStreamを非同期に取得する。
        {
            ret = await this.ProcessContentStream(totalDownloadSize, contentStream, networkCancellationToken);                // ダウンロードを実行し、ファイルに保存する。             
        }
        return ret;
    }
    /// <summary>
    /// ストリームからダウンロードを行い、ファイルに保存する
    /// </summary>
    /// <param name="totalDownloadSize"></param>
    /// <param name="contentStream"></param>
    /// <returns></returns>
    private async Task<CANCEL_TYPE> ProcessContentStream(long? totalDownloadSize, Stream contentStream, CancellationToken networkCancellationToken)
    {
        CANCEL_TYPE ret         = CANCEL_TYPE.NOT_CANCELED;     // 返却値
        long totalBytesRead     = 0L;                           // ダウンロードした合計byte数
        long readCount          = 0L;                           // 読み込み回数をカウント
        byte[] buffer           = new byte[8192];               // データ読み込み用バッファ
        bool isMoreToRead       = true;                         // byte数の読み込みがまだあったらTrue

        // Reports zero bytes before the first read, so listeners get a starting event.
        TriggerProgressChanged(totalDownloadSize, totalBytesRead);

        // using でstreamを管理することで、例外などでストリーム破棄に失敗しても、リソースを解放してくれる。
        using (FileStream fileStream = new FileStream(_destinationFilePath, FileMode.Create, FileAccess.Write, FileShare.None, 8192, true))
        {
            // FileMode.Create truncates an existing file, and FileShare.None blocks other opens
            // until the stream closes. Each pass reads one chunk, then either stops at end of
            // stream or writes the chunk.
            do
            {
                var bytesRead = 0;
                try
                {
                    if (_cancellationToken.HasValue)    // webのキャンセルが可能だった場合
                    {
                        // The stored token cancels the read itself, while WaitAsync stops waiting
                        // when the network token fires.
                        bytesRead = await contentStream.ReadAsync(buffer, 0, buffer.Length, _cancellationToken.Value).WaitAsync(networkCancellationToken);
                    }
                    else
                    {
                        bytesRead = await contentStream.ReadAsync(buffer, 0, buffer.Length).WaitAsync(networkCancellationToken);
                    }
                }
                catch (TaskCanceledException e)                
                {
                    // キャンセルされた原因がネットワークの切断かタスクのキャンセルかを返却する
                    if(networkCancellationToken.IsCancellationRequested)
                    {
                        ret = CANCEL_TYPE.NETWORK_DISCONNECTED;
                    }
                    else
                    {
                        ret = CANCEL_TYPE.TASK_CANCELED;
                    }

                    Logger.Current.Exception(e);
                    break;
                }
                catch (Exception e)
                {
                    // Any other failure stops the loop with UNDEFINED, and the partly written file
                    // is left in place.
                    ret = CANCEL_TYPE.UNDEFINED;
                    Logger.Current.Exception(e);
                    break;
                }

                if (bytesRead == 0)
                {
                    // シーケンスの末尾に達した時点でEOF(指定したバイト数読み込む前に終端に達してしまい、ストリームから何も読めなくなったこと)としてbytesRead 
                    // が 0になる。 
                    isMoreToRead = false;
                }
                else
                {
                    try
                    {
                        // Write failures are classified the same way as read failures.
                        await fileStream.WriteAsync(buffer, 0, bytesRead).WaitAsync(networkCancellationToken);
                    }
                    catch (TaskCanceledException e)                
                    {
                        // キャンセルされた原因がネットワークの切断かタスクのキャンセルかを返却する
                        if(networkCancellationToken.IsCancellationRequested)
                        {
                            ret = CANCEL_TYPE.NETWORK_DISCONNECTED;
                        }
                        else
                        {
                            ret = CANCEL_TYPE.TASK_CANCELED;
                        }

                        Logger.Current.Exception(e);
                        break;
                    }
                    catch (Exception e)
                    {
                        ret = CANCEL_TYPE.UNDEFINED;
                        Logger.Current.Exception(e);
                        break;
                    }

                    // The total and the write count advance only after a successful write, and an
                    // event fires every tenth write: with full 8192-byte chunks the tenth write
                    // reports 81920 bytes.
                    totalBytesRead += bytesRead;
                    readCount += 1;
                    // ファイルに書き込んだら合計byte数(totalBytesRead)を更新
                    if (readCount % 10 == 0)
                        TriggerProgressChanged(totalDownloadSize, totalBytesRead);
                }

            } while (isMoreToRead);
        }
        // Runs after the FileStream is disposed, so the file is closed before the last event.
        // After an early stop it reports the partial count.
        TriggerProgressChanged(totalDownloadSize, totalBytesRead);

        return ret;
    }

    /// <summary>
    /// 進捗状況をイベントで送信する
    /// </summary>
    /// <param name="totalDownloadSize"></param>
    /// <param name="totalBytesRead"></param>
    private void TriggerProgressChanged(long? totalDownloadSize, long totalBytesRead)
    {

        if (this.ProgressChanged == null)
        {
            return;
        }

        double? progressPercentage = null;
        if (totalDownloadSize.HasValue)
        {
            // Rounded to two decimals: 1000 bytes of a 3000-byte file gives 33.33.
            progressPercentage = Math.Round((double)totalBytesRead / totalDownloadSize.Value * 100, 2);
        }


        this.ProgressChanged(totalDownloadSize, totalBytesRead, progressPercentage);
    }
}
