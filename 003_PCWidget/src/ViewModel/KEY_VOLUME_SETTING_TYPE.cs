/*
 * NoFunction is zero and each other member has its own bit, so Default | INZONE_Chat = 5.
 */
namespace PCWidget.ViewModel
{
    public enum KEY_VOLUME_SETTING_TYPE
    {
        NoFunction = 0,
        Default = (1 << 0),
        INZONE_Volume = (1 << 1),
        INZONE_Chat = (1 << 2),
    }
}
