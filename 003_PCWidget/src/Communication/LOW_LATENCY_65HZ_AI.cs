/*
 * Byte settings for LOW_LATENCY, OVER_CLOCK and LOD; each one starts at 0, and OVER_CLOCK uses 1
 * for HZ_540 and 2 for HZ_720.
 */
using System.Text.Json.Serialization;
using PCWidget.Utility;

namespace PCWidget.Communication;

[JsonConverter(typeof(CustomEnumConverter<LOW_LATENCY>))]
public enum LOW_LATENCY : byte
{
    OFF = 0,
    ON = 1,
}

[JsonConverter(typeof(CustomEnumConverter<OVER_CLOCK>))]
public enum OVER_CLOCK : byte
{
    OFF = 0,
    HZ_540 = 1,
    HZ_720 = 2,
}

[JsonConverter(typeof(CustomEnumConverter<LOD>))]
public enum LOD : byte
{
    ZERO_POINT_SEVEN = 0,
    ONE = 1,
    TWO = 2,
}
