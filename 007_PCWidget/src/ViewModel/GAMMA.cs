/*
 * Declared from high to low; values run from 3 down to 0, so __1point8 is 0 and therefore the
 * default.
 */
namespace PCWidget.ViewModel
{
    using System.Text.Json.Serialization;
    using PCWidget.Utility;

    [JsonConverter(typeof(CustomEnumConverter<GAMMA>))]
    public enum GAMMA : uint
    {
        __2point4 = 0x03,
        __2point2 = 0x02,
        __2point0 = 0x01,
        __1point8 = 0x00
    }
}
