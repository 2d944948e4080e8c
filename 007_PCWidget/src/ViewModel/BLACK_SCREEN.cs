/*
 * Two uint screen states with no JSON converter attribute; zero is NORMAL.
 */
namespace PCWidget.ViewModel
{
    public enum BLACK_SCREEN : uint
    {
        NORMAL = 0x00,
        BLACK = 0x01
    }
}
