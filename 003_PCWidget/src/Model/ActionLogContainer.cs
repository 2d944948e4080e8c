using PCWidget.Communication;

namespace PCWidget.Model
{
    /// <summary>
    /// One usage-log record. Property names are kept in camelCase so they serialize as-is to the
    /// log field names.
    /// </summary>
    public class ActionLogContainer
    {
        /// <summary>
        /// Log definition information VERSION
        /// </summary>
        public string logVersion { get; set; }

        /// <summary>
        /// Log ID
        /// </summary>
        public string logId { get; set; }

        /// <summary>
        /// Time zone
        /// </summary>
        public string timeZone { get; set; }

        /// <summary>
        /// Time stamp when the log occurred
        /// </summary>
        public long timeStamp { get; set; }

        /// <summary>
        /// Local time when the log occurred
        /// </summary>
        public string localTime { get; set; }

        /// <summary>
        /// Administrative division class
        /// </summary>
        public string locationType { get; set; }

        /// <summary>
        /// Administrative division name
        /// </summary>
        public string location { get; set; }

        /// <summary>
        /// Language code
        /// </summary>
        public string languageCode { get; set; }

        /// <summary>
        /// Offline/Online
        /// </summary>
        public string networkType { get; set; }

        /// <summary>
        /// UID class
        /// </summary>
        public string uidType { get; set; }

        /// <summary>
        /// Manufacturer name
        /// </summary>
        public string manufacturer { get; set; }

        /// <summary>
        /// Device type
        /// </summary>
        public string hardType { get; set; }

        /// <summary>
        /// Model name
        /// </summary>
        public string hardModel { get; set; }

        /// <summary>
        /// OS name
        /// </summary>
        public string os { get; set; }

        /// <summary>
        /// OS version
        /// </summary>
        public string osVersion { get; set; }

        /// <summary>
        /// SW name
        /// </summary>
        public string software { get; set; }

        /// <summary>
        /// SW version
        /// </summary>
        public string softwareVersion { get; set; }

        /// <summary>
        /// Service tracking ID
        /// </summary>
        public string serviceId { get; set; }

        /// <summary>
        /// Application tracking ID
        /// </summary>
        public string applicationId { get; set; }

        /// <summary>
        /// Application version
        /// </summary>
        public string versionOfService { get; set; }

        /// <summary>
        /// Device specific information
        /// </summary>
        public ServiceInfo serviceInfo { get; set; }

        /// <summary>
        /// Log type ID
        /// </summary>
        public ActionTypeID actionTypeId { get; set; }

        /// <summary>
        /// Log type name
        /// </summary>
        public string actionTypeName { get; set; }

        /// <summary>
        /// Event details
        /// </summary>
        public Dictionary<string, object> action { get; set; }

        public string clientId { get; set; }
    }
}
