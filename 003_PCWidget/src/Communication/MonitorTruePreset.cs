/*
 * Saturation and professional mode codes; PROFESSIONAL_MODE_STATUS is an int whose ENABLE sets
 * only bit 4 (0x10).
 */
using System.Text.Json.Serialization;
using PCWidget.Utility;

namespace PCWidget.Communication;

[JsonConverter(typeof(CustomEnumConverter<SATURATION_MODE>))]
public enum SATURATION_MODE : byte
{
    STANDARD = 0x01,
    ADVANCED = 0x02,
}

public enum PROFESSIONAL_MODE_STATUS : int
{
    ENABLE = 0x10,
    DISABLE = 0x00,
}
