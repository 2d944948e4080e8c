/*
 * Byte input source codes DP 0x0F, USB_C 0x10, HDMI1 0x11, HDMI2 0x12; JSON via
 * CustomEnumConverter.
 */
using System.Text.Json.Serialization;
using PCWidget.Utility;

namespace PCWidget.Communication;

[JsonConverter(typeof(CustomEnumConverter<INPUT_SOURCES>))]
public enum INPUT_SOURCES : byte
{
    HDMI1 = 0x11,
    HDMI2 = 0x12,
    DP = 0x0F,
    USB_C = 0x10,
}
