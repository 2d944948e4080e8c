/*
 * Slider orientation; Vertical is 0, so it is the default.
 */
namespace PCWidget.View
{
    public enum ACTUATION_SLIDER_ORIENTATION
    {
        Vertical,
        Horizontal
    }
}
