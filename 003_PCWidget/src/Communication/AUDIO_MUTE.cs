/*
 * Byte OFF/ON mute flag, JSON-converted by CustomEnumConverter.
 */
using System.Text.Json.Serialization;
using PCWidget.Utility;

namespace PCWidget.Communication;

[JsonConverter(typeof(CustomEnumConverter<AUDIO_MUTE>))]
public enum AUDIO_MUTE : byte
{
    OFF = 0x00,
    ON = 0x01,
}
