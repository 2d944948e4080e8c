/*
 * Builds a fixed table of twenty-one editing, navigation and modifier keys for one keyboard layer,
 * as part of the MainLayout view model. Each entry carries a key identifier, a running number from
 * 1 to 21, its on-screen label, two KEYSIZE values, a placement, a USB_KEY_LOCATION_TABLE value
 * cast from an integer, and the layer it belongs to. The static method reads no instance state of
 * MainLayout. Because of that, any caller can build the table for any KEYBOARD_LAYER value without
 * touching the rest of the partial class.
 */
using System;
using System.Windows;
using PCWidget.Communication;
using PCWidget.View;

namespace PCWidget.ViewModel
{
    public partial class MainLayout
    {
        /// <summary>
        /// Returns a new collection on every call, so two calls never hand back the same instance,
        /// even for the same layer. The userKeyType argument is stamped both onto the collection
        /// and onto every entry, so all of them always agree on the layer. The generic Enum type
        /// parameter lets STANDARD_KEY members and the SPECIAL_KEY.FN_LOCK entry sit in one
        /// collection. Nothing here checks userKeyType, so whatever value is passed in is stored
        /// unchanged.
        /// </summary>
        private static KeyboardLayouts<KeyboardLayoutInfo, Enum> CreateKeyboardShortcutLayout(KEYBOARD_LAYER userKeyType)
        {
            // The collection initializer compiles to one Add call per entry, made in source order.
            // As a result, the entries are added in the same order as their running numbers. The
            // collection itself is typed STANDARD, while every entry is typed INHERITANCE. Every
            // entry also uses Keyboard | Mouse as its device flags, horizontal orientation and an
            // EDIT placement. R_SHIFT is the only entry whose Placement also receives a second
            // argument, 60d. Labels that contain "\r\n" are split over two text lines, for example
            // "Pg\r\nUp" shows as "Pg" above "Up". Labels without it, such as "Pause", stay on a
            // single line. To add a key, append another KeyboardLayoutInfo here and give it the
            // next running number.
            return new KeyboardLayouts<KeyboardLayoutInfo, Enum>(userKeyType, KEY_LIST_FUNCTION_TYPE.STANDARD)
            {
                new KeyboardLayoutInfo(
                    STANDARD_KEY.BACKSPACE,
                    1,
                    [new KeyLabelInfo("←", null, false, 0d)],
                    KEYSIZE.KEY_E28,
                    new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E28,
                    (USB_KEY_LOCATION_TABLE)28,
                    userKeyType,
                    KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                    KEY_LIST_FUNCTION_TYPE.INHERITANCE,
                    System.Windows.Controls.Orientation.Horizontal
                ),
                new KeyboardLayoutInfo(
                    STANDARD_KEY.DEL,
                    2,
                    [new KeyLabelInfo("Del", null, false, 0d)],
                    KEYSIZE.KEY_E28,
                    new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E28,
                    (USB_KEY_LOCATION_TABLE)29,
                    userKeyType,
                    KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                    KEY_LIST_FUNCTION_TYPE.INHERITANCE,
                    System.Windows.Controls.Orientation.Horizontal
                ),
                new KeyboardLayoutInfo(
                    STANDARD_KEY.INSERT,
                    3,
                    [new KeyLabelInfo("Ins", null, false, 0d)],
                    KEYSIZE.KEY_E28,
                    new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E28,
                    (USB_KEY_LOCATION_TABLE)46,
                    userKeyType,
                    KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                    KEY_LIST_FUNCTION_TYPE.INHERITANCE,
                    System.Windows.Controls.Orientation.Horizontal
                ),
                new KeyboardLayoutInfo(
                    STANDARD_KEY.HOME,
                    4,
                    [new KeyLabelInfo("HM", null, false, 0d)],
                    KEYSIZE.KEY_E28,
                    new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E28,
                    (USB_KEY_LOCATION_TABLE)29,
                    userKeyType,
                    KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                    KEY_LIST_FUNCTION_TYPE.INHERITANCE,
                    System.Windows.Controls.Orientation.Horizontal
                ),
                new KeyboardLayoutInfo(
                    STANDARD_KEY.END,
                    5,
                    [new KeyLabelInfo("End", null, false, 0d)],
                    KEYSIZE.KEY_E28,
                    new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E28,
                    (USB_KEY_LOCATION_TABLE)46,
                    userKeyType,
                    KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                    KEY_LIST_FUNCTION_TYPE.INHERITANCE,
                    System.Windows.Controls.Orientation.Horizontal
                ),
                new KeyboardLayoutInfo(
                    STANDARD_KEY.PGUP,
                    6,
                    [new KeyLabelInfo("Pg\r\nUp", null, false, 0d)],
                    KEYSIZE.KEY_E28,
                    new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E28,
                    (USB_KEY_LOCATION_TABLE)30,
                    userKeyType,
                    KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                    KEY_LIST_FUNCTION_TYPE.INHERITANCE,
                    System.Windows.Controls.Orientation.Horizontal
                ),
                new KeyboardLayoutInfo(
                    STANDARD_KEY.PGDN,
                    7,
                    [new KeyLabelInfo("Pg\r\nDn", null, false, 0d)],
                    KEYSIZE.KEY_E28,
                    new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E28,
                    (USB_KEY_LOCATION_TABLE)47,
                    userKeyType,
                    KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                    KEY_LIST_FUNCTION_TYPE.INHERITANCE,
                    System.Windows.Controls.Orientation.Horizontal
                ),
                new KeyboardLayoutInfo(
                    STANDARD_KEY.PRINT,
                    8,
                    [new KeyLabelInfo("Prt\r\nSc", null, false, 0d)],
                    KEYSIZE.KEY_E28,
                    new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E28,
                    (USB_KEY_LOCATION_TABLE)30,
                    userKeyType,
                    KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                    KEY_LIST_FUNCTION_TYPE.INHERITANCE,
                    System.Windows.Controls.Orientation.Horizontal
                ),
                new KeyboardLayoutInfo(
                    STANDARD_KEY.PAUSE,
                    9,
                    [new KeyLabelInfo("Pause", null, false, 0d)],
                    KEYSIZE.KEY_E40,
                    new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E40,
                    (USB_KEY_LOCATION_TABLE)48,
                    userKeyType,
                    KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                    KEY_LIST_FUNCTION_TYPE.INHERITANCE,
                    System.Windows.Controls.Orientation.Horizontal
                ),
                new KeyboardLayoutInfo(
                    STANDARD_KEY.TAB,
                    10,
                    [new KeyLabelInfo("Tab", null, false, 0d)],
                    KEYSIZE.KEY_E28,
                    new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E36,
                    (USB_KEY_LOCATION_TABLE)32,
                    userKeyType,
                    KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                    KEY_LIST_FUNCTION_TYPE.INHERITANCE,
                    System.Windows.Controls.Orientation.Horizontal
                ),
                new KeyboardLayoutInfo(
                    STANDARD_KEY.CAP,
                    11,
                    [new KeyLabelInfo("Caps\r\nLock", null, false, 0d)],
                    KEYSIZE.KEY_E36,
                    new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E36,
                    (USB_KEY_LOCATION_TABLE)49,
                    userKeyType,
                    KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                    KEY_LIST_FUNCTION_TYPE.INHERITANCE,
                    System.Windows.Controls.Orientation.Horizontal
                ),
                new KeyboardLayoutInfo(
                    STANDARD_KEY.L_SHIFT,
                    12,
                    [new KeyLabelInfo("L\r\nShift", null, false, 0d)],
                    KEYSIZE.KEY_E36,
                    new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E36,
                    (USB_KEY_LOCATION_TABLE)62,
                    userKeyType,
                    KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                    KEY_LIST_FUNCTION_TYPE.INHERITANCE,
                    System.Windows.Controls.Orientation.Horizontal
                ),
                new KeyboardLayoutInfo(
                    STANDARD_KEY.R_SHIFT,
                    13,
                    [new KeyLabelInfo("R\r\nShift", null, false, 0d)],
                    KEYSIZE.KEY_E36,
                    new Placement(PlacementType.EDIT, 60d),
                    KEYSIZE.KEY_E36,
                    (USB_KEY_LOCATION_TABLE)73,
                    userKeyType,
                    KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                    KEY_LIST_FUNCTION_TYPE.INHERITANCE,
                    System.Windows.Controls.Orientation.Horizontal
                ),
                new KeyboardLayoutInfo(
                    STANDARD_KEY.L_CTRL,
                    14,
                    [new KeyLabelInfo("L\r\nCtrl", null, false, 0d)],
                    KEYSIZE.KEY_E32,
                    new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E32,
                    (USB_KEY_LOCATION_TABLE)75,
                    userKeyType,
                    KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                    KEY_LIST_FUNCTION_TYPE.INHERITANCE,
                    System.Windows.Controls.Orientation.Horizontal
                ),
                new KeyboardLayoutInfo(
                    STANDARD_KEY.R_CTRL,
                    15,
                    [new KeyLabelInfo("R\r\nCtrl", null, false, 0d)],
                    KEYSIZE.KEY_E32,
                    new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E32,
                    (USB_KEY_LOCATION_TABLE)82,
                    userKeyType,
                    KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                    KEY_LIST_FUNCTION_TYPE.INHERITANCE,
                    System.Windows.Controls.Orientation.Horizontal
                ),
                new KeyboardLayoutInfo(
                    STANDARD_KEY.L_ALT,
                    16,
                    [new KeyLabelInfo("L\r\nAlt", null, false, 0d)],
                    KEYSIZE.KEY_E32,
                    new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E32,
                    (USB_KEY_LOCATION_TABLE)77,
                    userKeyType,
                    KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                    KEY_LIST_FUNCTION_TYPE.INHERITANCE,
                    System.Windows.Controls.Orientation.Horizontal
                ),
                new KeyboardLayoutInfo(
                    STANDARD_KEY.R_ALT,
                    17,
                    [new KeyLabelInfo("R\r\nAlt", null, false, 0d)],
                    KEYSIZE.KEY_E32,
                    new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E32,
                    (USB_KEY_LOCATION_TABLE)80,
                    userKeyType,
                    KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                    KEY_LIST_FUNCTION_TYPE.INHERITANCE,
                    System.Windows.Controls.Orientation.Horizontal
                ),
                new KeyboardLayoutInfo(
                    STANDARD_KEY.L_WIN,
                    18,
                    [new KeyLabelInfo("Win", null, false, 0d)],
                    KEYSIZE.KEY_E32,
                    new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E32,
                    (USB_KEY_LOCATION_TABLE)76,
                    userKeyType,
                    KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                    KEY_LIST_FUNCTION_TYPE.INHERITANCE,
                    System.Windows.Controls.Orientation.Horizontal
                ),
                new KeyboardLayoutInfo(
                    STANDARD_KEY.NUM_LOCK,
                    19,
                    [new KeyLabelInfo("Num\r\nLock", null, false, 0d)],
                    KEYSIZE.KEY_E36,
                    new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E36,
                    (USB_KEY_LOCATION_TABLE)79,
                    userKeyType,
                    KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                    KEY_LIST_FUNCTION_TYPE.INHERITANCE,
                    System.Windows.Controls.Orientation.Horizontal
                ),
                new KeyboardLayoutInfo(
                    STANDARD_KEY.ENTER,
                    20,
                    [new KeyLabelInfo("Enter", null, false, 0d)],
                    KEYSIZE.KEY_E40,
                    new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E40,
                    (USB_KEY_LOCATION_TABLE)61,
                    userKeyType,
                    KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                    KEY_LIST_FUNCTION_TYPE.INHERITANCE,
                    System.Windows.Controls.Orientation.Horizontal
                ),
                new KeyboardLayoutInfo(
                    SPECIAL_KEY.FN_LOCK,
                    21,
                    [new KeyLabelInfo("Fn\r\nLock", null, false, 0d)],
                    KEYSIZE.KEY_E36,
                    new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E36,
                    (USB_KEY_LOCATION_TABLE)28,
                    userKeyType,
                    KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                    KEY_LIST_FUNCTION_TYPE.INHERITANCE,
                    System.Windows.Controls.Orientation.Horizontal
                ),
            };
        }
    }
}
