/*
 * Plain data shapes for JSON settings: a signed metadata list, a url and digest for each entry,
 * PpConfig agreement data, and switches and endpoints for opting and logging.
 */
using System.Collections.Generic;

namespace PCWidget.Model;
public class Metadata
{
    public string url { get; set; }
    public string digest { get; set; }
}
public class MetadataList
{
    public string list { get; set; }
    public string signature { get; set; }
}
public class PpConfig
{
    public string version { get; set; }
    public string url { get; set; }
    public string[] agreement_id_list { get; set; }
}
public class OptingConfig
{
    /// <summary>
    /// Nullable, so a missing value stays null instead of reading as false.
    /// </summary>
    public bool? opting_manager_active { get; set; }
    public string endpoint { get; set; }
}
public class LogConfig
{
    public bool? logger_active { get; set; }
    public Dictionary<string, string> endpoints { get; set; }
    public Dictionary<string, Operation[]> action_log_operations { get; set; }

    public class Operation
    {
        public string operation { get; set; }
        public string name { get; set; }
        public string type { get; set; }
        public string value { get; set; }
    }
}
