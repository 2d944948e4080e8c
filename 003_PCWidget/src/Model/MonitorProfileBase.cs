namespace PCWidget.Model;

/// <summary>
/// Only the model name is read from this base type, so the model check can run before the full
/// profile is parsed.
/// </summary>
public class MonitorProfileBase
{
    /// <summary>
    /// モデル名
    /// </summary>
    public string ModelSeries { get; set; }
}
