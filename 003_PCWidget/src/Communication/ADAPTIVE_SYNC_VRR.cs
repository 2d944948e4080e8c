/*
 * Byte OFF/ON setting whose JSON form is handled by CustomEnumConverter.
 */
using System.Text.Json.Serialization;
using PCWidget.Utility;

namespace PCWidget.Communication;

[JsonConverter(typeof(CustomEnumConverter<ADAPTIVE_SYNC_VRR>))]
public enum ADAPTIVE_SYNC_VRR : byte
{
    OFF = 0x00,
    ON = 0x01,
}
