/*
 * OFF is 0 and each CURSORn carries the value n, so (CROSS_HAIR)5 is CURSOR5; values above 8 name
 * no member.
 */
namespace PCWidget.ViewModel
{
    using System.Text.Json.Serialization;
    using PCWidget.Utility;

    [JsonConverter(typeof(CustomEnumConverter<CROSS_HAIR>))]
    public enum CROSS_HAIR : uint {
        OFF          = 0x00,
        CURSOR1 = 0x01,
        CURSOR2 = 0x02,
        CURSOR3 = 0x03,
        CURSOR4 = 0x04,
        CURSOR5 = 0x05,
        CURSOR6 = 0x06,
        CURSOR7 = 0x07,
        CURSOR8 = 0x08
    }
}
