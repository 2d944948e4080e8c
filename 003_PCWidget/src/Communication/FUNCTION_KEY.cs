/*
 * Byte function-key slot states at 0x00, 0x0F and 0xF0, JSON-converted via CustomEnumConverter.
 */
using System.Text.Json.Serialization;
using PCWidget.Utility;
using System.ComponentModel.DataAnnotations;

namespace PCWidget.Communication;

[JsonConverter(typeof(CustomEnumConverter<FUNCTION_KEY>))]
public enum FUNCTION_KEY : byte
{
    SLOT_INITIALIZED = 0x00,
    NO_FUNCTION = 0x0F,
    DEFAULT_FUNCTION = 0xF0,
}
