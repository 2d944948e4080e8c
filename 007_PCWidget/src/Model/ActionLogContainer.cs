/*
 * Holds one action-log record as a flat set of properties. Logger.Generate fills the fields common
 * to all records. Each Logger method then sets actionTypeId and actionTypeName, and often action,
 * before passing the record to EciaProtocol.RegisterActionLog.
 */
using System.Collections.Generic;

namespace PCWidget.Model
{
    public class ActionLogContainer
    {
        public string logVersion { get; set; }
        public string logId { get; set; }
        public string timeZone { get; set; }
        public long timeStamp { get; set; }
        public string localTime { get; set; }
        public string locationType { get; set; }
        public string location { get; set; }
        public string languageCode { get; set; }
        public string networkType { get; set; }
        public string uidType { get; set; }
        public string manufacturer { get; set; }
        public string hardType { get; set; }
        public string hardModel { get; set; }
        public string os { get; set; }
        public string osVersion { get; set; }
        public string software { get; set; }
        public string softwareVersion { get; set; }
        public string serviceId { get; set; }
        public string applicationId { get; set; }
        public string versionOfService { get; set; }
        /// <summary>
        /// Within Logger, only ConnectDevice sets this, so other records leave it null.
        /// </summary>
        public ServiceInfo serviceInfo { get; set; }
        public ActionTypeID actionTypeId { get; set; }
        public string actionTypeName { get; set; }
        /// <summary>
        /// Holds the per-event key/value pairs, such as targetId and previousId from
        /// DisplayedScreen. It stays null for records such as Launch and DisconnectDevice, which
        /// never assign it.
        /// </summary>
        public Dictionary<string, object> action { get; set; }
        public string clientId { get; set; }
    }
}
