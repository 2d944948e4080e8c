/*
 * Boot state byte: Normal 0, OTA 1; 0 is the default.
 */
namespace PCWidget.ViewModel
{
    public enum BOOT_STATUS : byte
    {
        Normal = 0,
        OTA = 1,
    }
}
