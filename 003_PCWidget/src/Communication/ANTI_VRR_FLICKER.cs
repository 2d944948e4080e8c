/*
 * Four byte levels, OFF through EXTREME as 0 to 3, JSON-converted by CustomEnumConverter.
 */
using System.Text.Json.Serialization;
using PCWidget.Utility;

namespace PCWidget.Communication;

[JsonConverter(typeof(CustomEnumConverter<ANTI_VRR_FLICKER>))]
public enum ANTI_VRR_FLICKER : byte
{
    OFF = 0x00,
    MID = 0x01,
    HIGH = 0x02,
    EXTREME = 0x03,
}
