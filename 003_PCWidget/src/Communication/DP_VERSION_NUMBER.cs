/*
 * Byte version codes, JSON-converted via CustomEnumConverter; 2.1 is 3, 1.4 is 2, 1.2 is 1.
 */
using System.Text.Json.Serialization;
using PCWidget.Utility;

namespace PCWidget.Communication;

[JsonConverter(typeof(CustomEnumConverter<DP_VERSION_NUMBER>))]
public enum DP_VERSION_NUMBER : byte
{
    __2point1 = 0x03,
    __1point4 = 0x02,
    __1point2 = 0x01,
}
