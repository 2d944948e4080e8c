/*
 * Values are not in declaration order: __16by9 is 0, so default(ASPECT_RATIO) is __16by9, not
 * AUTO_RESIZE.
 */
namespace PCWidget.ViewModel
{
    using System.Text.Json.Serialization;
    using PCWidget.Utility;

    [JsonConverter(typeof(CustomEnumConverter<ASPECT_RATIO>))]
    public enum ASPECT_RATIO : uint
    {
        AUTO_RESIZE = 0x01,
        __16by9 = 0x00,
        __4by3 = 0x02,
        __1by1 = 0x03
    };
}
