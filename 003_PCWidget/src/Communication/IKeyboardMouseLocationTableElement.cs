/*
 * Exposes a settable byte Location that JsonIgnore keeps out of JSON.
 */
using System.Text.Json.Serialization;

namespace PCWidget.Communication;

public interface IKeyboardMouseLocationTableElement
{
    [JsonIgnore]
    public byte Location { get; set; }
}
