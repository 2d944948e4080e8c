/*
 * With no explicit values, PRESET is 0, CUSTOM 1 and OFF 2.
 */
namespace PCWidget.ViewModel
{
    public enum LIGHTHING_EFFECT_MODE
    {
        PRESET,
        CUSTOM,
        OFF,
    }
}
