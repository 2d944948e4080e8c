/*
 * A keybind editor view model for one keyboard key: the user picks an action type, then a key,
 * shortcut, mouse button, media key or macro from menu lists, and the choice is written back to
 * the key's status object as a KeySettingInfoElementValue. Static tables define the selectable
 * items, and two instance menus group them into "all" and "mini keyboard" lists. The base class is
 * handed the action types and a factory for the edit tile, and it calls back into the overrides
 * for the menu contents, the initial type and the final parameter. The nested MacroInfo links each
 * shared macro menu item to its macro data, reads missing data from the device, opens the editor,
 * and reports the edited macro through a callback.
 */
using PCWidget.Communication;
using static PCWidget.Communication.KeyboardParam;
using PCWidget.Properties;
using PCWidget.Utility;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// Overrides supply the key-specific parts, and the base class drives them. SetStatus builds
    /// the parameter, GetKeybindMenuContent picks the list for a type, GetSelectedContentType picks
    /// the starting type from the status, and OnKeybindMenuContentsChanged rebuilds the edit tile
    /// when the menu changes.
    /// </summary>
    public class KeyboardKeybindContent : KeybindWithSlotContentBase
    {

        #region control member

        /// <summary>
        /// The action types offered to the user, in display order, each pairing a localized label
        /// with a USER_KEY_TYPE. The constructor passes this list to the base class, and the new
        /// modifier hides the base member of the same name. SPECIAL_KEY is not listed, so a special
        /// key is reached only by picking it from the key list under STANDARD_KEY.
        /// </summary>
        private new static readonly ReadOnlyCollection<EnumItem> CONTENT_TYPES = new ReadOnlyCollection<EnumItem>(
            new List<EnumItem>()
            {
                new(){ Text = StringResources.STR_KEY_ASSIGNMENT_ACTION_DEFAULT, Value = USER_KEY_TYPE.DEFAULT_FUNCTION },
                new(){ Text = StringResources.STR_KEY_ASSIGNMENT_ACTION_KEY, Value = USER_KEY_TYPE.STANDARD_KEY },
                new(){ Text = StringResources.STR_KEY_ASSIGNMENT_ACTION_MOUSE, Value = USER_KEY_TYPE.MOUSE_BUTTON },
                new(){ Text = StringResources.STR_KEY_ASSIGNMENT_ACTION_MACRO, Value = USER_KEY_TYPE.MACRO_KEY },
                new(){ Text = StringResources.STR_KEY_ASSIGNMENT_ACTION_SHORTCUT, Value = USER_KEY_TYPE.COMBINE_KEY },
                new(){ Text = StringResources.STR_KEY_ASSIGNMENT_ACTION_MEDIA, Value = USER_KEY_TYPE.CONSUMER_KEY },
                new(){ Text = StringResources.STR_KEY_ASSIGNMENT_ACTION_NONE, Value = USER_KEY_TYPE.NO_FUNCTION },
            }
        );

        /// <summary>
        /// Maps each physical key position to the standard key code it sends, for the grid of the
        /// "key" group in both menus. Position and code names differ in places, such as TILDE to
        /// REVERSE_SINGLE_QUOTE or PLUS to EQUALS, so an entry's position must not be used as its
        /// code.
        /// </summary>
        protected static new readonly ReadOnlyCollection<KeyboardMouseSilkObject> MINI_KEYBOARD_KEYS = new ReadOnlyCollection<KeyboardMouseSilkObject>(
            new List<KeyboardMouseSilkObject>()
            {
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.ESC, STANDARD_KEY.ESC, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.F1, STANDARD_KEY.F1, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.F2, STANDARD_KEY.F2, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.F3, STANDARD_KEY.F3, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.F4,  STANDARD_KEY.F4, SILK_TYPES.KEYBIND_MINIKEY),
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.F5, STANDARD_KEY.F5, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.F6, STANDARD_KEY.F6, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.F7, STANDARD_KEY.F7, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.F8, STANDARD_KEY.F8, SILK_TYPES.KEYBIND_MINIKEY),
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.F9, STANDARD_KEY.F9, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.F10, STANDARD_KEY.F10, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.F11, STANDARD_KEY.F11, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.F12, STANDARD_KEY.F12, SILK_TYPES.KEYBIND_MINIKEY),
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.TILDE, STANDARD_KEY.REVERSE_SINGLE_QUOTE, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.NUM_1, STANDARD_KEY.ALPHANUMERIC_1, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.NUM_2, STANDARD_KEY.ALPHANUMERIC_2, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.NUM_3, STANDARD_KEY.ALPHANUMERIC_3, SILK_TYPES.KEYBIND_MINIKEY),
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.NUM_4, STANDARD_KEY.ALPHANUMERIC_4, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.NUM_5, STANDARD_KEY.ALPHANUMERIC_5, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.NUM_6, STANDARD_KEY.ALPHANUMERIC_6, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.NUM_7, STANDARD_KEY.ALPHANUMERIC_7, SILK_TYPES.KEYBIND_MINIKEY),
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.NUM_8, STANDARD_KEY.ALPHANUMERIC_8, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.NUM_9, STANDARD_KEY.ALPHANUMERIC_9, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.NUM_0, STANDARD_KEY.ALPHANUMERIC_0, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.MINUS, STANDARD_KEY.MINUS, SILK_TYPES.KEYBIND_MINIKEY),
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.PLUS, STANDARD_KEY.EQUALS, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.BACKSPACE, STANDARD_KEY.BACKSPACE, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.DELETE, STANDARD_KEY.DEL, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.TAB, STANDARD_KEY.TAB, SILK_TYPES.KEYBIND_MINIKEY),
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.Q, STANDARD_KEY.Q, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.W, STANDARD_KEY.W, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.E, STANDARD_KEY.E, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.R, STANDARD_KEY.R, SILK_TYPES.KEYBIND_MINIKEY),
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.T, STANDARD_KEY.T, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.Y, STANDARD_KEY.Y, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.U, STANDARD_KEY.U, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.I, STANDARD_KEY.I, SILK_TYPES.KEYBIND_MINIKEY),
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.O, STANDARD_KEY.O, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.P, STANDARD_KEY.P, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.BRACKET_LEFT, STANDARD_KEY.BRACKET_LEFT, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.BRACKET_RIGHT, STANDARD_KEY.BRACKET_RIGHT, SILK_TYPES.KEYBIND_MINIKEY),
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.BACK_SLASH, STANDARD_KEY.BACK_SLASH, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.INSERT, STANDARD_KEY.INSERT, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.CAP, STANDARD_KEY.CAP, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.A, STANDARD_KEY.A, SILK_TYPES.KEYBIND_MINIKEY),
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.S, STANDARD_KEY.S, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.D, STANDARD_KEY.D, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.F, STANDARD_KEY.F, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.G, STANDARD_KEY.G, SILK_TYPES.KEYBIND_MINIKEY),
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.H, STANDARD_KEY.H, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.J, STANDARD_KEY.J, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.K, STANDARD_KEY.K, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.L, STANDARD_KEY.L, SILK_TYPES.KEYBIND_MINIKEY),
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.SEMICOLON, STANDARD_KEY.SEMICOLON, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.QUOTE, STANDARD_KEY.QUOTE, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.ENTER, STANDARD_KEY.ENTER, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.PAGE_UP, STANDARD_KEY.PGUP, SILK_TYPES.KEYBIND_MINIKEY),
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.SHIFT_L, STANDARD_KEY.L_SHIFT, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.Z, STANDARD_KEY.Z, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.X, STANDARD_KEY.X, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.C, STANDARD_KEY.C, SILK_TYPES.KEYBIND_MINIKEY),
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.V, STANDARD_KEY.V, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.B, STANDARD_KEY.B, SILK_TYPES.KEYBIND_MINIKEY),  new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.N, STANDARD_KEY.N, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.M, STANDARD_KEY.M, SILK_TYPES.KEYBIND_MINIKEY),
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.COMMA, STANDARD_KEY.COMMA, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.PERIOD, STANDARD_KEY.PERIOD, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.SLASH, STANDARD_KEY.SLASH, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.SHIFT_R, STANDARD_KEY.R_SHIFT, SILK_TYPES.KEYBIND_MINIKEY),
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.ARROW_UP,  STANDARD_KEY.UP_ARROW, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.PAGE_DOWN, STANDARD_KEY.PGDN, SILK_TYPES.KEYBIND_MINIKEY),  new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.CTRL_L, STANDARD_KEY.L_CTRL, SILK_TYPES.KEYBIND_MINIKEY),  new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.WIN_L,  STANDARD_KEY.L_WIN, SILK_TYPES.KEYBIND_MINIKEY),
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.ALT_L,  STANDARD_KEY.L_ALT, SILK_TYPES.KEYBIND_MINIKEY),  new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.SPACE,  STANDARD_KEY.SPACE, SILK_TYPES.KEYBIND_MINIKEY),   new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.ALT_R,  STANDARD_KEY.R_ALT, SILK_TYPES.KEYBIND_MINIKEY),  new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.CTRL_R,  STANDARD_KEY.R_CTRL, SILK_TYPES.KEYBIND_MINIKEY),
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.ARROW_LEFT,  STANDARD_KEY.L_ARROW, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.ARROW_DOWN,  STANDARD_KEY.DN_ARROW, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.ARROW_RIGHT,  STANDARD_KEY.R_ARROW, SILK_TYPES.KEYBIND_MINIKEY),
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.RESERVED_1, STANDARD_KEY.RESERVE_24, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.RESERVED_2, STANDARD_KEY.RESERVE_26, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.RESERVED_3, STANDARD_KEY.RESERVE_25, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.RESERVED_4, STANDARD_KEY.RESERVE_23, SILK_TYPES.KEYBIND_MINIKEY),
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.RESERVED_5, STANDARD_KEY.RESERVE_22, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.RESERVED_6, STANDARD_KEY.RESERVE_1, SILK_TYPES.KEYBIND_MINIKEY), new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.RESERVED_7, STANDARD_KEY.RESERVE_2, SILK_TYPES.KEYBIND_MINIKEY)
            }
        );

        /// <summary>
        /// Twenty navigation, lock and modifier keys that form the shortcut group of both menus.
        /// Unlike the two tables above, it does not hide a base member.
        /// </summary>
        protected static readonly ReadOnlyCollection<KeyboardMouseSilkObject> SHORTCUT_KEYS = new ReadOnlyCollection<KeyboardMouseSilkObject>(
            new List<KeyboardMouseSilkObject>()
            {
                new KeyboardMouseSilkObject(STANDARD_KEY.BACKSPACE, SILK_TYPES.KEYBIND_KEY_LIST, true),new KeyboardMouseSilkObject(STANDARD_KEY.DEL, SILK_TYPES.KEYBIND_KEY_LIST, true),new KeyboardMouseSilkObject(STANDARD_KEY.INSERT, SILK_TYPES.KEYBIND_KEY_LIST, true),new KeyboardMouseSilkObject(STANDARD_KEY.HOME, SILK_TYPES.KEYBIND_KEY_LIST, true),new KeyboardMouseSilkObject(STANDARD_KEY.END, SILK_TYPES.KEYBIND_KEY_LIST, true),
                new KeyboardMouseSilkObject(STANDARD_KEY.PGUP, SILK_TYPES.KEYBIND_KEY_LIST, true),new KeyboardMouseSilkObject(STANDARD_KEY.PGDN, SILK_TYPES.KEYBIND_KEY_LIST, true),new KeyboardMouseSilkObject(STANDARD_KEY.PRINT, SILK_TYPES.KEYBIND_KEY_LIST, true),new KeyboardMouseSilkObject(STANDARD_KEY.PAUSE, SILK_TYPES.KEYBIND_KEY_LIST, true),new KeyboardMouseSilkObject(STANDARD_KEY.TAB, SILK_TYPES.KEYBIND_KEY_LIST, true),
                new KeyboardMouseSilkObject(STANDARD_KEY.CAP, SILK_TYPES.KEYBIND_KEY_LIST, true),new KeyboardMouseSilkObject(STANDARD_KEY.L_SHIFT, SILK_TYPES.KEYBIND_KEY_LIST, true),new KeyboardMouseSilkObject(STANDARD_KEY.R_SHIFT, SILK_TYPES.KEYBIND_KEY_LIST, true),new KeyboardMouseSilkObject(STANDARD_KEY.L_CTRL, SILK_TYPES.KEYBIND_KEY_LIST, true),new KeyboardMouseSilkObject(STANDARD_KEY.R_CTRL, SILK_TYPES.KEYBIND_KEY_LIST, true),
                new KeyboardMouseSilkObject(STANDARD_KEY.L_ALT, SILK_TYPES.KEYBIND_KEY_LIST, true),new KeyboardMouseSilkObject(STANDARD_KEY.R_ALT, SILK_TYPES.KEYBIND_KEY_LIST, true),new KeyboardMouseSilkObject(STANDARD_KEY.L_WIN, SILK_TYPES.KEYBIND_KEY_LIST, true),new KeyboardMouseSilkObject(STANDARD_KEY.NUM_LOCK, SILK_TYPES.KEYBIND_KEY_LIST, true),new KeyboardMouseSilkObject(STANDARD_KEY.ENTER, SILK_TYPES.KEYBIND_KEY_LIST, true),
            }
        );

        /// <summary>
        /// SPECIAL_KEY items that are appended to the function group of the key menu only.
        /// SetStatus stores a SPECIAL_KEY code under the SPECIAL_KEY type for single-key
        /// assignments, but the COMBINE_KEY branch writes raw bytes under COMBINE_KEY, so the
        /// shortcut menu leaves these items out.
        /// </summary>
        private static readonly ObservableCollection<KeyboardMouseSilkObject> FUNCTION_KEYS_PLUS = new ObservableCollection<KeyboardMouseSilkObject>(
            new()
            {
                new KeyboardMouseSilkObject(SPECIAL_KEY.PROFILE_CYCLE, SILK_TYPES.KEYBIND_KEY_LIST, true),new KeyboardMouseSilkObject(SPECIAL_KEY.BACKLIGHT_BRIGHTNESS_UP, SILK_TYPES.KEYBIND_KEY_LIST, true),
                new KeyboardMouseSilkObject(SPECIAL_KEY.BACKLIGHT_BRIGHTNESS_DOWN, SILK_TYPES.KEYBIND_KEY_LIST, true),
            }
        );

        /// <summary>
        /// FN_LOCK is added to the shortcut group of the key menu only, for the same reason as
        /// FUNCTION_KEYS_PLUS.
        /// </summary>
        private static readonly ObservableCollection<KeyboardMouseSilkObject> SHORTCUT_KEYS_PLUS = new ObservableCollection<KeyboardMouseSilkObject>(
            new()
            {
                new KeyboardMouseSilkObject(SPECIAL_KEY.FN_LOCK, SILK_TYPES.KEYBIND_KEY_LIST, true),
            }
        );

        /// <summary>
        /// The menu for STANDARD_KEY and SPECIAL_KEY, made of outer tabs (all, key) that each hold
        /// titled lists of silk objects. It is an instance field, so each view model gets new
        /// collections, but the silk objects inside are the same instances held by the static
        /// tables. C# runs instance field initializers before the base constructor, so this menu
        /// already exists when the base constructor calls an override.
        /// </summary>
        private ObservableCollection<KeyValuePair<string, ObservableCollection<KeyValuePair<string, ObservableCollection<KeyboardMouseSilkObject>>>>> KEY_MENU_CONTENTS =  new ObservableCollection<KeyValuePair<string, ObservableCollection<KeyValuePair<string, ObservableCollection<KeyboardMouseSilkObject>>>>>
        {
            new KeyValuePair<string, ObservableCollection<KeyValuePair<string, ObservableCollection<KeyboardMouseSilkObject>>>>(StringResources.STR_KEY_ASSIGNMENT_LIST_ALL, new ObservableCollection<KeyValuePair<string, ObservableCollection<KeyboardMouseSilkObject>>>
                {
                    new KeyValuePair<string, ObservableCollection<KeyboardMouseSilkObject>>(StringResources.STR_KEY_ASSIGNMENT_LIST_ALL_ALPHANUMERIC, new ObservableCollection<KeyboardMouseSilkObject>(ALPHA_NUMERIC_KEYS)),
                    new KeyValuePair<string, ObservableCollection<KeyboardMouseSilkObject>>(StringResources.STR_KEY_ASSIGNMENT_LIST_ALL_SYMBOL, new ObservableCollection<KeyboardMouseSilkObject>(SYMBOL_KEYS)),
                    new KeyValuePair<string, ObservableCollection<KeyboardMouseSilkObject>>(StringResources.STR_KEY_ASSIGNMENT_LIST_ALL_FN, new ObservableCollection<KeyboardMouseSilkObject>(FUNCTION_KEYS.Concat(FUNCTION_KEYS_PLUS))),
                    new KeyValuePair<string, ObservableCollection<KeyboardMouseSilkObject>>(StringResources.STR_KEY_ASSIGNMENT_LIST_ALL_SHORTCUT, new ObservableCollection<KeyboardMouseSilkObject>(SHORTCUT_KEYS.Concat(SHORTCUT_KEYS_PLUS))),
                }),
             new KeyValuePair<string, ObservableCollection<KeyValuePair<string, ObservableCollection<KeyboardMouseSilkObject>>>>(StringResources.STR_KEY_ASSIGNMENT_LIST_KEY,
                new ObservableCollection<KeyValuePair<string, ObservableCollection<KeyboardMouseSilkObject>>>
                {
                    new KeyValuePair<string, ObservableCollection<KeyboardMouseSilkObject>>(StringResources.STR_KEY_ASSIGNMENT_LIST_KEY, new ObservableCollection<KeyboardMouseSilkObject>(MINI_KEYBOARD_KEYS)),
                }),
        };

        /// <summary>
        /// The menu for COMBINE_KEY. It has the same layout as KEY_MENU_CONTENTS, but its function
        /// and shortcut groups use the base lists without the SPECIAL_KEY additions.
        /// </summary>
        private ObservableCollection<KeyValuePair<string, ObservableCollection<KeyValuePair<string, ObservableCollection<KeyboardMouseSilkObject>>>>> SHORTCUT_MENU_CONTENTS = new ObservableCollection<KeyValuePair<string, ObservableCollection<KeyValuePair<string, ObservableCollection<KeyboardMouseSilkObject>>>>>
        {
            new KeyValuePair<string, ObservableCollection<KeyValuePair<string, ObservableCollection<KeyboardMouseSilkObject>>>>(StringResources.STR_KEY_ASSIGNMENT_LIST_ALL, new ObservableCollection<KeyValuePair<string, ObservableCollection<KeyboardMouseSilkObject>>>
                {
                    new KeyValuePair<string, ObservableCollection<KeyboardMouseSilkObject>>(StringResources.STR_KEY_ASSIGNMENT_LIST_ALL_ALPHANUMERIC, new ObservableCollection<KeyboardMouseSilkObject>(ALPHA_NUMERIC_KEYS)),
                    new KeyValuePair<string, ObservableCollection<KeyboardMouseSilkObject>>(StringResources.STR_KEY_ASSIGNMENT_LIST_ALL_SYMBOL, new ObservableCollection<KeyboardMouseSilkObject>(SYMBOL_KEYS)),
                    new KeyValuePair<string, ObservableCollection<KeyboardMouseSilkObject>>(StringResources.STR_KEY_ASSIGNMENT_LIST_ALL_FN, new ObservableCollection<KeyboardMouseSilkObject>(FUNCTION_KEYS)),
                    new KeyValuePair<string, ObservableCollection<KeyboardMouseSilkObject>>(StringResources.STR_KEY_ASSIGNMENT_LIST_ALL_SHORTCUT, new ObservableCollection<KeyboardMouseSilkObject>(SHORTCUT_KEYS)),
                }),
             new KeyValuePair<string, ObservableCollection<KeyValuePair<string, ObservableCollection<KeyboardMouseSilkObject>>>>(StringResources.STR_KEY_ASSIGNMENT_LIST_KEY, new ObservableCollection<KeyValuePair<string, ObservableCollection<KeyboardMouseSilkObject>>>
                {
                    new KeyValuePair<string, ObservableCollection<KeyboardMouseSilkObject>>(StringResources.STR_KEY_ASSIGNMENT_LIST_KEY, new ObservableCollection<KeyboardMouseSilkObject>(MINI_KEYBOARD_KEYS)),
                }),
        };

        /// <summary>
        /// Mouse button choices. The "as string" cast leaves Text null if GetSilk returns something
        /// other than a string. This list is static and GetKeybindMenuContent returns it without a
        /// language update, so each label keeps the value computed when the type was first
        /// initialized.
        /// </summary>
        private static readonly ObservableCollection<EnumItem> MOUSE_MENU_CONTENTS = new ObservableCollection<EnumItem>
        { 
            new EnumItem { Text = KeyboardMouseSilkObjects.GetSilk(MOUSE_BUTTON.MOUSE_LEFT_BUTTON_CLICK) as string, Value = MOUSE_BUTTON.MOUSE_LEFT_BUTTON_CLICK },
            new EnumItem { Text = KeyboardMouseSilkObjects.GetSilk(MOUSE_BUTTON.MOUSE_RIGHT_BUTTON_CLICK) as string, Value = MOUSE_BUTTON.MOUSE_RIGHT_BUTTON_CLICK },
            new EnumItem { Text = KeyboardMouseSilkObjects.GetSilk(MOUSE_BUTTON.MOUSE_MIDDLE_BUTTON_CLICK) as string, Value = MOUSE_BUTTON.MOUSE_MIDDLE_BUTTON_CLICK },
            new EnumItem { Text = KeyboardMouseSilkObjects.GetSilk(MOUSE_BUTTON.MOUSE_4TH_BUTTON_CLICK) as string, Value = MOUSE_BUTTON.MOUSE_4TH_BUTTON_CLICK },
            new EnumItem { Text = KeyboardMouseSilkObjects.GetSilk(MOUSE_BUTTON.MOUSE_5TH_BUTTON_CLICK) as string, Value = MOUSE_BUTTON.MOUSE_5TH_BUTTON_CLICK },
        };

        /// <summary>
        /// The ten macro slots. Because the list is static, every view model shares these
        /// EnumItems, and the constructor reattaches each item's Tag to the MacroInfo of the newest
        /// instance.
        /// </summary>
        private static readonly ObservableCollection<EnumItem> MACRO_MENU_CONTENTS = new ObservableCollection<EnumItem>
        {
            new EnumItem { Text = KeyboardMouseSilkObjects.GetSilk(MACRO_KEY.MACRO_KEY1) as string, Value = MACRO_KEY.MACRO_KEY1 },
            new EnumItem { Text = KeyboardMouseSilkObjects.GetSilk(MACRO_KEY.MACRO_KEY2) as string, Value = MACRO_KEY.MACRO_KEY2 },
            new EnumItem { Text = KeyboardMouseSilkObjects.GetSilk(MACRO_KEY.MACRO_KEY3) as string, Value = MACRO_KEY.MACRO_KEY3 },
            new EnumItem { Text = KeyboardMouseSilkObjects.GetSilk(MACRO_KEY.MACRO_KEY4) as string, Value = MACRO_KEY.MACRO_KEY4 },
            new EnumItem { Text = KeyboardMouseSilkObjects.GetSilk(MACRO_KEY.MACRO_KEY5) as string, Value = MACRO_KEY.MACRO_KEY5 },
            new EnumItem { Text = KeyboardMouseSilkObjects.GetSilk(MACRO_KEY.MACRO_KEY6) as string, Value = MACRO_KEY.MACRO_KEY6 },
            new EnumItem { Text = KeyboardMouseSilkObjects.GetSilk(MACRO_KEY.MACRO_KEY7) as string, Value = MACRO_KEY.MACRO_KEY7 },
            new EnumItem { Text = KeyboardMouseSilkObjects.GetSilk(MACRO_KEY.MACRO_KEY8) as string, Value = MACRO_KEY.MACRO_KEY8 },
            new EnumItem { Text = KeyboardMouseSilkObjects.GetSilk(MACRO_KEY.MACRO_KEY9) as string, Value = MACRO_KEY.MACRO_KEY9 },
            new EnumItem { Text = KeyboardMouseSilkObjects.GetSilk(MACRO_KEY.MACRO_KEY10) as string, Value = MACRO_KEY.MACRO_KEY10 },
        };

        /// <summary>
        /// Media key choices. Like the mouse list, this list is static and gets no language update.
        /// </summary>
        private static readonly ObservableCollection<EnumItem> MEDIA_MENU_CONTENTS = new ObservableCollection<EnumItem>
        {
            new EnumItem { Text = KeyboardMouseSilkObjects.GetSilk(CONSUMER_KEY.PLAY_PAUSE) as string, Value = CONSUMER_KEY.PLAY_PAUSE },
            new EnumItem { Text = KeyboardMouseSilkObjects.GetSilk(CONSUMER_KEY.STOP) as string, Value = CONSUMER_KEY.STOP },
            new EnumItem { Text = KeyboardMouseSilkObjects.GetSilk(CONSUMER_KEY.PRE_TRACK) as string, Value = CONSUMER_KEY.PRE_TRACK },
            new EnumItem { Text = KeyboardMouseSilkObjects.GetSilk(CONSUMER_KEY.NEXT_TRACK) as string, Value = CONSUMER_KEY.NEXT_TRACK },
            new EnumItem { Text = KeyboardMouseSilkObjects.GetSilk(CONSUMER_KEY.MUTE) as string, Value = CONSUMER_KEY.MUTE },
            new EnumItem { Text = KeyboardMouseSilkObjects.GetSilk(CONSUMER_KEY.VOL_INC) as string, Value = CONSUMER_KEY.VOL_INC },
            new EnumItem { Text = KeyboardMouseSilkObjects.GetSilk(CONSUMER_KEY.VOL_DEC) as string, Value = CONSUMER_KEY.VOL_DEC },
        };
        #endregion control member

        /// <summary>
        /// Language for the edit tile. It is get-only and is assigned once in the constructor,
        /// after the base constructor has returned.
        /// </summary>
        public MULTI_LANGUAGE Language
        {
            get;
        }

        #region constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="status">キーボードボタン状態</param>
        public KeyboardKeybindContent(USB_KEY_LOCATION_TABLE location, IKeyboardMouseButtonStatus status, MULTI_LANGUAGE language, Action<DialogCallbackParam> action, IEnumerable<MacroInfo> macroInfos) :
            base(new KeyboardMouseSilkObject(location, SILK_TYPES.KEYBIND_TARGET, true, null, language), status, CONTENT_TYPES, action, GetKeybindTileKeysContent)
        {
            // The base constructor has already run by this point, so Language holds its default
            // value during anything the base constructor did.
            Language = language;
            // Passing null as the old content only subscribes OnSilkEnumChanged to each of the
            // three key code slots of the current tile. If CurrentValueContent is null, the ?.
            // operator passes null for the new content too.
            RefleshSilkEnumChangedHandler(null, this.CurrentValueContent?.KeyCode1Content, new EventHandler<Enum>(OnSilkEnumChanged));
            RefleshSilkEnumChangedHandler(null, this.CurrentValueContent?.KeyCode2Content, new EventHandler<Enum>(OnSilkEnumChanged));
            RefleshSilkEnumChangedHandler(null, this.CurrentValueContent?.KeyCode3Content, new EventHandler<Enum>(OnSilkEnumChanged));
            // Zip pairs the ten shared macro items with the given MacroInfos by position and stops
            // at the shorter sequence. With four infos, only items 1 to 4 are relinked, and items
            // 5 to 10 keep their earlier Tag.
            foreach ((EnumItem macroMenu, MacroInfo macroInfo) in MACRO_MENU_CONTENTS.Zip(macroInfos))
            {
                // The item may still carry a MacroInfo from an earlier view model. Disposing it
                // drops that object's callbacks and references before the item is handed over.
                if (macroMenu.Tag is MacroInfo t)
                {
                    t.Dispose();
                }
                // The two links point both ways. MacroInfo reads its key and label from MacroItem,
                // and ShowMacroEditDialog finds a MacroInfo through the item's Tag.
                macroInfo.MacroItem = macroMenu;
                macroMenu.Tag = macroInfo;
            }
        }


        #endregion constructor

        /// <summary>
        /// parameterのセット
        /// </summary>
        protected override void SetStatus()
        {
            // Turns the edited tile into the status parameter. Single-code types send the first
            // slot's code as a byte, COMBINE_KEY sends all three slots, and the two no-parameter
            // types send only the type.
            switch (SelectedContentType)
            {
                case USER_KEY_TYPE.STANDARD_KEY:
                case USER_KEY_TYPE.MOUSE_BUTTON:
                case USER_KEY_TYPE.CONSUMER_KEY:
                case USER_KEY_TYPE.MACRO_KEY:
                case USER_KEY_TYPE.SPECIAL_KEY:
                    // A SPECIAL_KEY chosen from the key list is stored with key type SPECIAL_KEY, not with
                    // the selected content type. GetSelectedContentType turns SPECIAL_KEY back
                    // into STANDARD_KEY, so this is the only place the special type reaches the
                    // device parameter.
                    if (CurrentValueContent.KeyCode1Content.SilkEnum is SPECIAL_KEY)
                    {
                        // A null slot becomes byte 0. Convert.ToByte on an enum goes through
                        // IConvertible and throws OverflowException for values above 255.
                        Status.SetCurrentParam(new KeyboardParam.KeySettingInfoElementValue(USER_KEY_TYPE.SPECIAL_KEY, Convert.ToByte(CurrentValueContent.KeyCode1Content.SilkEnum ?? (object)0)));
                    }
                    else
                    {
                        // Example: type MOUSE_BUTTON with MOUSE_LEFT_BUTTON_CLICK in slot 1 gives
                        // (MOUSE_BUTTON, that enum's numeric value as a byte).
                        Status.SetCurrentParam(new KeyboardParam.KeySettingInfoElementValue(SelectedContentType, Convert.ToByte(CurrentValueContent.KeyCode1Content.SilkEnum ?? (object)0)));
                    }
                    break;
                case USER_KEY_TYPE.NO_FUNCTION:
                case USER_KEY_TYPE.DEFAULT_FUNCTION:
                    // These types take no key code, so the parameter carries only the type.
                    Status.SetCurrentParam(new KeyboardParam.KeySettingInfoElementValue(SelectedContentType));
                    break;
                case USER_KEY_TYPE.COMBINE_KEY:
                    // The three slots are converted in order 1, 2, 3. An empty slot becomes 0, so
                    // a two-key shortcut stores (COMBINE_KEY, a, b, 0).
                    Status.SetCurrentParam(new KeyboardParam.KeySettingInfoElementValue(SelectedContentType, Convert.ToByte(CurrentValueContent.KeyCode1Content.SilkEnum ?? (object)0), Convert.ToByte(CurrentValueContent.KeyCode2Content.SilkEnum ?? (object)0), Convert.ToByte(CurrentValueContent.KeyCode3Content.SilkEnum ?? (object)0)));
                    break;
                // MEDIA_PLAYER and MOUSE_MOVE, like any type not listed here, leave the status
                // parameter unchanged.
                case USER_KEY_TYPE.MEDIA_PLAYER:
                    break;
                case USER_KEY_TYPE.MOUSE_MOVE:
                    break;
            }

            // Raised for every type, even when no parameter was set, so the OK button state is
            // always re-evaluated after an edit.
            RaisePropertyChanged("IsOKButtonEnabled");
        }

        /// <summary>
        /// PCWidgetTileKeysの初期化とupdate
        /// </summary>
        private static KeyboardKeybindTileKeysContent GetKeybindTileKeysContent(IKeyboardMouseButtonStatus status, KeybindTileKeysContent? previous, Slots selectedSlot, MULTI_LANGUAGE lang = MULTI_LANGUAGE.US)
        {
            // Factory handed to the base class to build the edit tile. If a previous tile exists,
            // the new tile is copied from it for the newly selected slot and language.
            if (previous != null)
            {
                return new KeyboardKeybindTileKeysContent(previous, selectedSlot, lang);
            }
            else if (!status.GetIsChanged())
            {
                // If the status has not been changed, the tile starts empty, using
                // USER_KEY_TYPE.MAX as the "no type" marker.
                return new KeyboardKeybindTileKeysContent(USER_KEY_TYPE.MAX, SILK_TYPES.KEYBIND_CURRENT_EDIT_VALUE, lang);
            }
            else
            {
                // Otherwise the tile shows the parameter already stored in the status.
                return new KeyboardKeybindTileKeysContent(status.GetCurrentParam(null), SILK_TYPES.KEYBIND_CURRENT_EDIT_VALUE, lang);
            }
        }

        /// <summary>
        /// Returns the object that the menu area shows for an action type. The two keyboard menus
        /// get their silk text refreshed to the requested language before being returned, and the
        /// mouse, media and macro lists are returned unchanged.
        /// </summary>
        protected override object? GetKeybindMenuContent(USER_KEY_TYPE contentType, MULTI_LANGUAGE language)
        {
            switch (contentType)
            {
                case USER_KEY_TYPE.STANDARD_KEY:
                case USER_KEY_TYPE.SPECIAL_KEY:
                    // SPECIAL_KEY shares the key menu because special keys appear inside it and
                    // GetSelectedContentType reports them as STANDARD_KEY.
                    UpdateLanguageSilkObject(language, KEY_MENU_CONTENTS);
                    return KEY_MENU_CONTENTS;

                case USER_KEY_TYPE.COMBINE_KEY:
                    UpdateLanguageSilkObject(language, SHORTCUT_MENU_CONTENTS);
                    return SHORTCUT_MENU_CONTENTS;

                case USER_KEY_TYPE.MOUSE_BUTTON:
                    return MOUSE_MENU_CONTENTS;
                case USER_KEY_TYPE.CONSUMER_KEY:
                    return MEDIA_MENU_CONTENTS;
                case USER_KEY_TYPE.MACRO_KEY:
                    return MACRO_MENU_CONTENTS;
                // DEFAULT_FUNCTION returns null, the same as the default branch.
                case USER_KEY_TYPE.DEFAULT_FUNCTION:
                    return null;

                // A new plain object, not null, so the caller can tell "no parameter needed" apart
                // from the null returned for DEFAULT_FUNCTION and unknown types.
                case USER_KEY_TYPE.NO_FUNCTION:  // parameterを必要としない項目が選択された場合
                    return new();

                default:  // memo: parameterを必要としない項目が増えた時(USER_KEY_TYPE.MAX)もここに
                    return null;
            }
        }

        /// <summary>
        /// Picks the type that is selected when the editor opens. Only a changed status with a
        /// KeySettingInfoElementValue parameter gives a specific type. Any other status, including
        /// a changed one with another parameter type, gives DEFAULT_FUNCTION.
        /// </summary>
        protected override USER_KEY_TYPE GetSelectedContentType(IKeyboardMouseButtonStatus status)
        {
            if (status.GetIsChanged())
            {
                if (status.GetCurrentParam(null) is KeySettingInfoElementValue value)
                {
                    // SPECIAL_KEY is not in CONTENT_TYPES, so it is shown as STANDARD_KEY, whose
                    // menu holds the special keys. Example: a stored (SPECIAL_KEY, FN_LOCK) opens
                    // with STANDARD_KEY selected.
                    if (value.KeyType == USER_KEY_TYPE.SPECIAL_KEY)
                    {
                        return USER_KEY_TYPE.STANDARD_KEY;
                    }
                    else
                    {
                        return value.KeyType;
                    }
                }
            }

            return USER_KEY_TYPE.DEFAULT_FUNCTION;
        }

        /// <summary>
        /// The base class updates its menu state first, and then the edit tile is rebuilt for the
        /// new type so that it never shows slots of the previous type.
        /// </summary>
        protected override void OnKeybindMenuContentsChanged()
        {
            base.OnKeybindMenuContentsChanged();
            // SelectedKeyCodes keeps the codes chosen per type and slot. Switching back to a type
            // restores its earlier picks, and a type not visited yet gets an empty tile.
            if (SelectedKeyCodes.TryGetValue(SelectedContentType, out Dictionary<Slots, Enum>? silk))
            {
                CurrentValueContent = new KeyboardKeybindTileKeysContent(SelectedContentType, SILK_TYPES.KEYBIND_CURRENT_EDIT_VALUE, Language, silk);
            }
            else
            {
                CurrentValueContent = new KeyboardKeybindTileKeysContent(SelectedContentType, SILK_TYPES.KEYBIND_CURRENT_EDIT_VALUE, Language);
            }
        }

        /// <summary>
        /// Entry point for macro data arriving from the device. It finds the shared menu item whose
        /// value equals the macro key and passes the data to its MacroInfo.
        /// </summary>
        public void ShowMacroEditDialog(MACRO_KEY macro, MacroKeyInfoElementValue element)
        {
            // Items whose Tag is not a MacroInfo are skipped by OfType. If no item matches,
            // FirstOrDefault gives null and the call below does nothing.
            MacroInfo? macroInfo = MACRO_MENU_CONTENTS.Select(m=>m.Tag).OfType<MacroInfo>().FirstOrDefault(m => macro.Equals(m.MacroItem.Value));
            macroInfo?.ShowMacroEditDialog(element);
        }

        /// <summary>
        /// Per-slot macro state: it holds the macro data, decides whether the data must be read
        /// from the device first, fills the editor parameters, and writes the edited actions back
        /// through macroEditEnd.
        /// </summary>
        public class MacroInfo : ViewModelBase, IDisposable
        {
            public EnumItem MacroItem
            {
                get;
                set;
            }
            public MacroKeyInfoElementValue MacroValue
            {
                get;
                set;
            }
            /// <summary>
            /// True when the macro has no actions. It is re-raised after every load and save, so
            /// the view can mark empty slots.
            /// </summary>
            public bool IsEmpty => MacroValue.MacroKeyActionsNumber == 0;

            /// <summary>
            /// True when the data must be read before editing: the value is missing, or it reports
            /// actions but not all of them are loaded. Example: 3 actions with 0 loaded gives true,
            /// 3 with 3 loaded gives false, and 0 actions gives false, so an empty macro opens at
            /// once.
            /// </summary>
            public bool IsGetParam => MacroValue == null || (MacroValue.MacroKeyActionsNumber != 0 && !(MacroValue.MacroKeyData.Count == MacroValue.MacroKeyActionsNumber));

            private PCWidget.Communication.MULTI_LANGUAGE Language;

            /// <summary>
            /// Called with the macro key to ask for that macro's data. The answer is expected back
            /// through ShowMacroEditDialog.
            /// </summary>
            private Action<MACRO_KEY>? macroEditStart;

            /// <summary>
            /// Called with the macro key and the updated value once the editor is confirmed with
            /// OK.
            /// </summary>
            private Action<MACRO_KEY, MacroKeyInfoElementValue>? macroEditEnd;

            /// <summary>
            /// Set while a read started by EditingMacroCommand is in progress. ShowMacroEditDialog
            /// ignores data unless this flag is set, and ShowMacroEditDialogImpl clears it.
            /// </summary>
            private bool isGettingParam;

            private RelayCommand editingMacroCommand;

            /// <summary>
            /// The command is created lazily and cached in editingMacroCommand, so the view binds
            /// to the same instance every time.
            /// </summary>
            public RelayCommand EditingMacroCommand
            {
                get
                {
                    // The first click starts a device read when data is missing, and the dialog
                    // opens later through ShowMacroEditDialog. The isGettingParam flag keeps a
                    // second click from starting another read while the first is in progress.
                    // Instead, that second click is ignored until the read has answered.
                    return editingMacroCommand ?? (editingMacroCommand = new RelayCommand(_ =>
                    {
                        if (isGettingParam) return;
                        if (IsGetParam && !isGettingParam)
                        {
                            isGettingParam = true;
                            // The dialog does not open here. It opens when the data arrives and
                            // the outer ShowMacroEditDialog forwards it.
                            macroEditStart.Invoke((MACRO_KEY)MacroItem.Value);
                        }
                        else
                        {
                            // The data is already complete or empty, so the editor opens with the
                            // current value and no read.
                            ShowMacroEditDialogImpl(MacroValue);
                        }
                    }));
                }
            }

            private MacroEditorDialogParam macroEditParam = new MacroEditorDialogParam();
            /// <summary>
            /// The editor's input, filled by ShowMacroEditDialogImpl and read back in
            /// OnMacroEditButtonCallback. The setter raises a change notification through
            /// SetProperty.
            /// </summary>
            public MacroEditorDialogParam MacroEditParam
            {
                get => macroEditParam;
                set => SetProperty(ref macroEditParam, value);
            }

            private Action<bool?, DialogCallbackParam, object?>? macroEditButtonCallback;
            /// <summary>
            /// Non-null only while an edit is open. Assigning it raises a change notification, and
            /// clearing it in the callback ends the edit.
            /// </summary>
            public Action<bool?, DialogCallbackParam, object?>? MacroEditButtonCallback
            {
                get => macroEditButtonCallback;
                set => SetProperty(ref macroEditButtonCallback, value);
            }

            /// <summary>
            /// The macro menu item is not set here. The outer constructor assigns MacroItem when it
            /// pairs this object with a menu item.
            /// </summary>
            public MacroInfo(MacroKeyInfoElementValue element, MULTI_LANGUAGE language, Action<MACRO_KEY> editStart, Action<MACRO_KEY, MacroKeyInfoElementValue> editEnd)
            {
                Language = language;
                MacroValue = element;
                macroEditStart = editStart;
                macroEditEnd = editEnd;
            }

            /// <summary>
            /// Only accepts data while a read requested by this object is in progress. Data that
            /// arrives at any other time is dropped.
            /// </summary>
            public void ShowMacroEditDialog(MacroKeyInfoElementValue currentValue)
            {
                if (!isGettingParam) return;
                ShowMacroEditDialogImpl(currentValue);
            }

            private void ShowMacroEditDialogImpl(MacroKeyInfoElementValue currentValue)
            {
                isGettingParam = false;
                // When MacroValue is null, the incoming value becomes MacroValue itself. Otherwise
                // its contents are copied into the existing object through SetParam.
                MacroValue ??= currentValue;
                MacroValue.SetParam(currentValue);
                RaisePropertyChanged(nameof(IsEmpty));

                // The editor gets the slot's label, language and key, and its action list is
                // replaced with one MacroAction per stored action, in stored order.
                MacroEditParam.Name = MacroItem.Text;
                MacroEditParam.Language = Language;
                MacroEditParam.MacroKey = (MACRO_KEY)MacroItem.Value;
                MacroEditParam.Actions.ReplaceRange(MacroValue.MacroKeyData.Select(x => new MacroAction(x)));
                // Set last, after all parameters are filled, so that anything reacting to this
                // change sees a complete MacroEditParam.
                MacroEditButtonCallback = OnMacroEditButtonCallback;
            }

            /// <summary>
            /// Handles the editor's result. The callback is cleared first so the same result is
            /// never handled twice, and any result other than OK leaves the macro unchanged.
            /// </summary>
            private void OnMacroEditButtonCallback(bool? result, DialogCallbackParam callbackParam, object? _)
            {
                MacroEditButtonCallback = null;
                if (DialogCallbackParam.OK != callbackParam) return;

                // Actions are renumbered from 1 in list order, so reordering or deleting in the
                // editor leaves no gaps. Example: after deleting the middle of three actions, the
                // other two become 1 and 2.
                for (int i = 0; i < MacroEditParam.Actions.Count; i++)
                {
                    MacroEditParam.Actions[i].ActionNumber = i + 1;
                }
                var newValue = MacroEditParam.Actions.Select(x => new MacroKeyDataAction(x)).ToList();
                // The count is cast to byte without a check. In the default unchecked context only
                // the low 8 bits are kept, so 256 actions would be stored as 0.
                MacroValue.MacroKeyActionsNumber = (byte)newValue.Count;
                // Every save sets the play mode to PLAY_ONCE, whatever mode the macro had before.
                MacroValue.MacroKeyPlayTime = MACRO_KEY_PLAY_TYPE.PLAY_ONCE;
                MacroValue.MacroKeyData.SetParam(newValue);
                RaisePropertyChanged(nameof(IsEmpty));
                // The key comes from MacroEditParam, which was filled from MacroItem when the
                // editor opened.
                macroEditEnd.Invoke(MacroEditParam.MacroKey, MacroValue);
            }

            /// <summary>
            /// The menu shows this object by its slot label.
            /// </summary>
            public override string ToString()
            {
                return MacroItem.Text;
            }

            /// <summary>
            /// Drops the callbacks and references, including the shared menu item, so that after
            /// the outer constructor has handed the item to a new MacroInfo, this object no longer
            /// acts on that item or calls back.
            /// </summary>
            public void Dispose()
            {
                macroEditStart = null;
                macroEditEnd = null;
                MacroItem = null!;
                MacroValue = null!;
                MacroEditParam = null!;
                MacroEditButtonCallback = null;
            }
        }
    }
}
