/*
 * Int-backed illumination states NORMAL, SETTING, SAVED, CANCELLED, valued 0 to 3.
 */
namespace PCWidget.Communication;

public enum ILLUMINATION_MODES
{
    NORMAL,
    SETTING,
    SAVED,
    CANCELLED,
}
