/*
 * Only 1 and 2 are named, with __1point4 as 2; a zero value matches no member.
 */
namespace PCWidget.ViewModel
{
    using System.Text.Json.Serialization;
    using PCWidget.Utility;

    [JsonConverter(typeof(CustomEnumConverter<DP_VERSION_NUMBER>))]
    public enum DP_VERSION_NUMBER : uint
    {
        __1point4 = 0x02,
        __1point2 = 0x01
    }
}
