/*
 * Settings tabs for headset, monitor, mouse and keyboard; with no explicit values they are
 * numbered from 0 in order, so inserting a member shifts every later value.
 */
namespace PCWidget.ViewModel
{
    public enum MENU_TAB_TYPES
    {
        HEADSET_SOUND_SETTINGS,
        HEADSET_SYSTEM_SETTINGS,
        MONITOR_DISPLAY_SETTINGS,
        MONITOR_SYSTEM_SETTINGS,
        MOUSE_KEYBIND_SETTING,
        MOUSE_PERFORMANCE_SETTINGS,
        MOUSE_SYSTEM_SETTINGS,
        KEYBOARD_KEYBIND_SETTING,
        KEYBOARD_PERFORMANCE_SETTINGS,
        KEYBOARD_ILLUMINATION_SETTINGS,
        KEYBOARD_SYSTEM_SETTINGS
    }
}
