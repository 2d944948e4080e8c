/*
 * Power saving switch as a byte: OFF is 0, and ON follows as 1.
 */
using System.Text.Json.Serialization;
using PCWidget.Utility;

namespace PCWidget.Communication;

[JsonConverter(typeof(CustomEnumConverter<POWER_SAVING>))]
// power: 電力
// saving: 節約
public enum POWER_SAVING : byte
{
    OFF = 0,
    ON,
}
