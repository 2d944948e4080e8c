/*
 * NO_DATA is 0, so an unset value reads as no data.
 */
namespace PCWidget.ViewModel
{
    public enum DATA_AVAILABILITY
    {
        NO_DATA = 0,
        GOOD_DATA = 1,
        POOR_DATA = 2,
    }
}
