/*
 * A single trigger value, EXCUTE = 1; zero names no member.
 */
namespace PCWidget.ViewModel
{
    public enum FACTORY_RESET : uint
    {
        EXCUTE = 0x01
    }
}
