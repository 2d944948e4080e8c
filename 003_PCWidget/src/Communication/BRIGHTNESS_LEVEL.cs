/*
 * Brightness in eleven byte steps, JSON-converted via CustomEnumConverter; each value times ten
 * gives the percent in its name, so 0x05 is PERCENT_50 and 0x0A is PERCENT_100.
 */
using System.Text.Json.Serialization;
using PCWidget.Utility;

namespace PCWidget.Communication;

[JsonConverter(typeof(CustomEnumConverter<BRIGHTNESS_LEVEL>))]
public enum BRIGHTNESS_LEVEL : byte
{
    PERCENT_0 = 0x00,
    PERCENT_10 = 0x01,
    PERCENT_20 = 0x02,
    PERCENT_30 = 0x03,
    PERCENT_40 = 0x04,
    PERCENT_50 = 0x05,
    PERCENT_60 = 0x06,
    PERCENT_70 = 0x07,
    PERCENT_80 = 0x08,
    PERCENT_90 = 0x09,
    PERCENT_100 = 0x0A,
}
