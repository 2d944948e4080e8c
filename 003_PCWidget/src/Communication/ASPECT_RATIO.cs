/*
 * Byte aspect-ratio codes, JSON-converted by CustomEnumConverter; members are not in value order.
 */
using System.Text.Json.Serialization;
using PCWidget.Utility;

namespace PCWidget.Communication;

[JsonConverter(typeof(CustomEnumConverter<ASPECT_RATIO>))]
public enum ASPECT_RATIO : byte
{
    AUTO_RESIZE = 0x01,
    /// <summary>
    /// Zero, the enum's default, is SIXTEEN_BY_NINE, not the first-listed member.
    /// </summary>
    SIXTEEN_BY_NINE = 0x00,
    FOUR_BY_THREE = 0x02,
    ORIGINAL = 0x03,
}
