/*
 * Two byte resolution options, 0x10 and 0x11, JSON-converted via CustomEnumConverter.
 */
using System.Text.Json.Serialization;
using PCWidget.Utility;

namespace PCWidget.Communication;

[JsonConverter(typeof(CustomEnumConverter<INCH24_5_RESOLUTION>))]
public enum INCH24_5_RESOLUTION : byte
{
    PIXEL_2368X1332_PIXELBYPIXEL = 0x10,
    PIXEL_1920X1080 = 0x11,
}
