/*
 * Panel response speed as a byte, from STANDARD at 0 to FASTER at 2.
 */
using System.Text.Json.Serialization;
using PCWidget.Utility;

namespace PCWidget.Communication;

[JsonConverter(typeof(CustomEnumConverter<RESPONSE_TIME>))]
public enum RESPONSE_TIME : byte
{
    STANDARD = 0,
    FAST,
    FASTER,
}
