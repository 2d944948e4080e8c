/*
 * Holds the data shapes used by the HTTP server and its token and download exchanges. These are
 * event arguments that carry a listener context and a handled flag, a generic result wrapper, and
 * plain classes whose properties mirror JSON fields.
 */
using System;
using System.Net;
using System.Text.Json;

namespace PCWidget.Communication;

public class HrtfHttpServerResponseReceivedEventArgs : EventArgs
{
	public HttpListenerContext Context { get; init; }
	public bool IsHandled { get; set; }
}

#pragma warning disable CA1010
public class HrtfCommunicationResultArgs<T> where T : class
{
    public bool Result { get; set; } = false;
    public HttpStatusCode StatusCode { get; set; } = HttpStatusCode.BadRequest;
    public T? Response { get; }

    public HrtfCommunicationResultArgs(T? response)
    {
	    this.Response = response;
    }

	/// <summary>
	/// One shared instance per closed type T, with a null response. Its settable Result and
	/// StatusCode are seen by every user of that instance.
	/// </summary>
	public readonly static HrtfCommunicationResultArgs<T> ErrorResult = new HrtfCommunicationResultArgs<T>(null);
}
#pragma warning restore CA1010

public class HrtfResultParams
{
	public HttpStatusCode StatusCode { get; init; } = HttpStatusCode.BadRequest;
	public object? ExParam { get; init; } = null;
}

public class TokenResponseParams
{
	/// <summary>
	/// The snake-case property names match the JSON field names as written, which System.Text.Json
	/// binds by default without attributes.
	/// </summary>
	public string? access_token { get; set; }
	public string? token_type { get; set; }
	public int expires_in { get; set; }
	public string? refresh_token { get; set; }
}

public class TokenResponseParam
{
	public string? token { get; set; }
}

public class DownLoadURLParam
{
	public string? download_url { get; set; }
}

public class AuthorizationCodeParams
{
	public string? code { get; set; }
	public string? state { get; set; }
}

public class HrtfFileModifiedTimeParams
{
	public string? media_data_key { get; set; }
	public string? modified_time {get; set;} // Read only
}
