namespace PCWidget.Communication
{
    public partial class EciaServerCommunication
    {
        /// <summary>
        /// One client is shared by the whole class and all threads. Its handler is built only here,
        /// once per process.
        /// </summary>
        private static readonly HttpClient httpClient = new HttpClient(new CustomHttpClientHandler());

        /// <summary>
        /// 設定サーバの URL (ロギング)
        /// </summary>
        private static class LoggerConfigUrls
        {
            /// <summary>
            /// Each area pairs its metadata list with a certificate file from the same server
            /// folder.
            /// </summary>
            public static readonly string logMetadataListUrl = "https://config.ecia.example/logger/metadata_list.json";
            public static readonly string logCertificateFileUrl = "https://config.ecia.example/logger/certificate.pem";
        }

        /// <summary>
        /// 設定サーバの URL (オプティング)
        /// </summary>
        private static class OptingManagerConfigUrls
        {
            public static readonly string optingMetaDataListUrl = "https://config.ecia.example/opting/metadata_list.json";
            public static readonly string optingCertificateFileUrl = "https://config.ecia.example/opting/certificate.pem";
        }

        /// <summary>
        /// 設定サーバの URL (プライバシーポリシー)
        /// </summary>
        private static class PpConfigUrls
        {
            public static readonly string ppMetaDataListUrl = "https://config.ecia.example/pp/metadata_list.json";
            public static readonly string ppCertificateFileUrl = "https://config.ecia.example/pp/certificate.pem";
        }
    }
}
