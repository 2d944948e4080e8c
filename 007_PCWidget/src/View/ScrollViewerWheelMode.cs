/*
 * Three wheel-handling modes; Normal is 0 and therefore the default.
 */
namespace PCWidget.View
{
    public enum ScrollViewerWheelMode
    {
        Normal = 0,
        OnlyVisible = 1,
        Auto = 2,
    }
}
