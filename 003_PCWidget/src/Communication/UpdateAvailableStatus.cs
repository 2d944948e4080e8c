/*
 * Update availability: 0 means none, 1 means a newer one exists.
 */
namespace PCWidget.Communication
{
    public enum UpdateAvailableStatus
    {
        NOT_AVAILABLE = 0,
        NEWER_AVAILABLE = 1,
    }
}
