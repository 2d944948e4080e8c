/*
 * Four levels declared from highest to lowest; each value equals its digit, so __2 is 2.
 */
namespace PCWidget.ViewModel
{
    using System.Text.Json.Serialization;
    using PCWidget.Utility;

    [JsonConverter(typeof(CustomEnumConverter<BLACK_EQUALIZER>))]
    public enum BLACK_EQUALIZER : uint {
        __3 = 0x03,
        __2 = 0x02,
        __1 = 0x01,
        __0 = 0x00
    }
}
