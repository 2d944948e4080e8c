/*
 * Eight members with implicit values 0 to 7 in declared order: one keyboard base entry followed by
 * keybind and macro-edit variants.
 */
namespace PCWidget.ViewModel
{
    /// <summary>
    /// DynamicResource
    /// </summary>
    public enum SILK_TYPES
    {
        KEYBOARD_BASE,
        KEYBIND_TARGET,
        KEYBIND_CURRENT_STATIC_VALUE,
        KEYBIND_CURRENT_EDIT_VALUE,
        KEYBIND_KEY_LIST,
        KEYBIND_MINIKEY,
        MACRO_EDIT,
        KEYBIND_ASSIGN_CURRENT
    }
}
