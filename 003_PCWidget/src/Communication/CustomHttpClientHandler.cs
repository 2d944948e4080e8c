namespace PCWidget.Communication
{
    /// <summary>
    /// The message handler every HttpClient of the program is built on; one instance per client.
    /// </summary>
    public class CustomHttpClientHandler : HttpClientHandler
    {
    }
}
