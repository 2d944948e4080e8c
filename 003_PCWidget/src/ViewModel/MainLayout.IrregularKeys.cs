/*
 * Defines a fixed list of 23 key entries: right Windows, Scroll Lock, the numeric keypad, Menu,
 * Power, Equal and two special mode keys. Each call returns a fresh KeyboardLayouts built by a
 * collection initializer. The collection is typed over Enum, so STANDARD_KEY and SPECIAL_KEY
 * entries sit in one list. All entries share the layer argument, -1, first size KEY_E32, edit
 * placement, keyboard-and-mouse device flags, inheritance function type and horizontal
 * orientation. They differ only in key, label, second size and location.
 */
using System;
using PCWidget.Communication;
using PCWidget.Utility;
using PCWidget.View;
using System.Windows.Controls;

namespace PCWidget.ViewModel
{
    public partial class MainLayout
    {
        /// <summary>
        /// userKeyType goes both to the collection and to each of the 23 entries, so one call
        /// yields a layout bound to a single layer. The collection itself is created with
        /// KEY_LIST_FUNCTION_TYPE.STANDARD, while every entry carries INHERITANCE.
        /// </summary>
        private static KeyboardLayouts<KeyboardLayoutInfo, Enum> CreateIrregularLayout(KEYBOARD_LAYER userKeyType)
        {
            // The second size varies by group: keypad digits 0 to 9 use KEY_E28; keypad slash,
            // asterisk, minus, plus, Enter and period use KEY_E40; Scroll Lock uses KEY_E48; Power
            // and Equal use KEY_E38; right Windows and Menu use KEY_E32; and the two special mode
            // keys use LIST_LABEL. For example, NUM_1 gets KEY_E28 and NUM_SLASH gets KEY_E40.
            // Two-word labels embed \r\n, so their text carries a line break between the words. A
            // new entry must keep the same positional argument order.
            return new(userKeyType, KEY_LIST_FUNCTION_TYPE.STANDARD)
            {
                new(STANDARD_KEY.R_WIN, -1, [ new KeyLabelInfo("RWin")], KEYSIZE.KEY_E32,
                    new Placement(PlacementType.EDIT), KEYSIZE.KEY_E32, USB_KEY_LOCATION_TABLE.R_WIN, userKeyType,
                    KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse, KEY_LIST_FUNCTION_TYPE.INHERITANCE,
                    Orientation.Horizontal),
                new(STANDARD_KEY.SCROLL, -1, [ new KeyLabelInfo("Scroll\r\nLock")], KEYSIZE.KEY_E32,
                    new Placement(PlacementType.EDIT), KEYSIZE.KEY_E48, USB_KEY_LOCATION_TABLE.SCROLL_LOCK,
                    userKeyType, KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                    KEY_LIST_FUNCTION_TYPE.INHERITANCE, Orientation.Horizontal),
                new(STANDARD_KEY.NUM_SLASH, -1, [ new KeyLabelInfo("Num\r\n/") ], KEYSIZE.KEY_E32,
                    new Placement(PlacementType.EDIT), KEYSIZE.KEY_E40, USB_KEY_LOCATION_TABLE.SCROLL_LOCK,
                    userKeyType, KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                    KEY_LIST_FUNCTION_TYPE.INHERITANCE, Orientation.Horizontal),
                new(STANDARD_KEY.NUM_ASTERISK, -1, [ new KeyLabelInfo("Num\r\n*") ], KEYSIZE.KEY_E32,
                    new Placement(PlacementType.EDIT), KEYSIZE.KEY_E40, USB_KEY_LOCATION_TABLE.SCROLL_LOCK,
                    userKeyType, KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                    KEY_LIST_FUNCTION_TYPE.INHERITANCE, Orientation.Horizontal),
                new(STANDARD_KEY.NUM_MINUS, -1, [ new KeyLabelInfo("Num\r\n-") ], KEYSIZE.KEY_E32,
                    new Placement(PlacementType.EDIT), KEYSIZE.KEY_E40, USB_KEY_LOCATION_TABLE.SCROLL_LOCK,
                    userKeyType, KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                    KEY_LIST_FUNCTION_TYPE.INHERITANCE, Orientation.Horizontal),
                new(STANDARD_KEY.NUM_PLUS, -1, [ new KeyLabelInfo("Num\r\n+") ], KEYSIZE.KEY_E32,
                    new Placement(PlacementType.EDIT), KEYSIZE.KEY_E40, USB_KEY_LOCATION_TABLE.SCROLL_LOCK,
                    userKeyType, KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                    KEY_LIST_FUNCTION_TYPE.INHERITANCE, Orientation.Horizontal),
                new(STANDARD_KEY.NUM_ENTER, -1, [ new KeyLabelInfo("Num\r\nEnter") ], KEYSIZE.KEY_E32,
                    new Placement(PlacementType.EDIT), KEYSIZE.KEY_E40, USB_KEY_LOCATION_TABLE.SCROLL_LOCK,
                    userKeyType, KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                    KEY_LIST_FUNCTION_TYPE.INHERITANCE, Orientation.Horizontal),
                new(STANDARD_KEY.NUM_1, -1, [ new KeyLabelInfo("Num\r\n1") ], KEYSIZE.KEY_E32,
                    new Placement(PlacementType.EDIT), KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.SCROLL_LOCK,
                    userKeyType, KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                    KEY_LIST_FUNCTION_TYPE.INHERITANCE, Orientation.Horizontal),
                new(STANDARD_KEY.NUM_2, -1, [ new KeyLabelInfo("Num\r\n2") ], KEYSIZE.KEY_E32,
                    new Placement(PlacementType.EDIT), KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.SCROLL_LOCK,
                    userKeyType, KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                    KEY_LIST_FUNCTION_TYPE.INHERITANCE, Orientation.Horizontal),
                new(STANDARD_KEY.NUM_3, -1, [ new KeyLabelInfo("Num\r\n3") ], KEYSIZE.KEY_E32,
                    new Placement(PlacementType.EDIT), KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.SCROLL_LOCK,
                    userKeyType, KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                    KEY_LIST_FUNCTION_TYPE.INHERITANCE, Orientation.Horizontal),
                new(STANDARD_KEY.NUM_4, -1, [ new KeyLabelInfo("Num\r\n4") ], KEYSIZE.KEY_E32,
                    new Placement(PlacementType.EDIT), KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.SCROLL_LOCK,
                    userKeyType, KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                    KEY_LIST_FUNCTION_TYPE.INHERITANCE, Orientation.Horizontal),
                new(STANDARD_KEY.NUM_5, -1, [ new KeyLabelInfo("Num\r\n5") ], KEYSIZE.KEY_E32,
                    new Placement(PlacementType.EDIT), KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.SCROLL_LOCK,
                    userKeyType, KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                    KEY_LIST_FUNCTION_TYPE.INHERITANCE, Orientation.Horizontal),
                new(STANDARD_KEY.NUM_6, -1, [ new KeyLabelInfo("Num\r\n6") ], KEYSIZE.KEY_E32,
                    new Placement(PlacementType.EDIT), KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.SCROLL_LOCK,
                    userKeyType, KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                    KEY_LIST_FUNCTION_TYPE.INHERITANCE, Orientation.Horizontal),
                new(STANDARD_KEY.NUM_7, -1, [ new KeyLabelInfo("Num\r\n7") ], KEYSIZE.KEY_E32,
                    new Placement(PlacementType.EDIT), KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.SCROLL_LOCK,
                    userKeyType, KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                    KEY_LIST_FUNCTION_TYPE.INHERITANCE, Orientation.Horizontal),
                new(STANDARD_KEY.NUM_8, -1, [ new KeyLabelInfo("Num\r\n8") ], KEYSIZE.KEY_E32,
                    new Placement(PlacementType.EDIT), KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.SCROLL_LOCK,
                    userKeyType, KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                    KEY_LIST_FUNCTION_TYPE.INHERITANCE, Orientation.Horizontal),
                new(STANDARD_KEY.NUM_9, -1, [ new KeyLabelInfo("Num\r\n9") ], KEYSIZE.KEY_E32,
                    new Placement(PlacementType.EDIT), KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.SCROLL_LOCK,
                    userKeyType, KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                    KEY_LIST_FUNCTION_TYPE.INHERITANCE, Orientation.Horizontal),
                new(STANDARD_KEY.NUM_0, -1, [ new KeyLabelInfo("Num\r\n0") ], KEYSIZE.KEY_E32,
                    new Placement(PlacementType.EDIT), KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.SCROLL_LOCK,
                    userKeyType, KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                    KEY_LIST_FUNCTION_TYPE.INHERITANCE, Orientation.Horizontal),
                new(STANDARD_KEY.NUM_PERIOD, -1, [ new KeyLabelInfo("Num\r\n.") ], KEYSIZE.KEY_E32,
                    new Placement(PlacementType.EDIT), KEYSIZE.KEY_E40, USB_KEY_LOCATION_TABLE.SCROLL_LOCK,
                    userKeyType, KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                    KEY_LIST_FUNCTION_TYPE.INHERITANCE, Orientation.Horizontal),
                new(STANDARD_KEY.MENU, -1, [ new KeyLabelInfo("Menu")], KEYSIZE.KEY_E32,
                    new Placement(PlacementType.EDIT), KEYSIZE.KEY_E32, USB_KEY_LOCATION_TABLE.SCROLL_LOCK, userKeyType,
                    KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse, KEY_LIST_FUNCTION_TYPE.INHERITANCE,
                    Orientation.Horizontal),
                new(STANDARD_KEY.POWER, -1, [ new KeyLabelInfo("Power")], KEYSIZE.KEY_E32,
                    new Placement(PlacementType.EDIT), KEYSIZE.KEY_E38, USB_KEY_LOCATION_TABLE.SCROLL_LOCK, userKeyType,
                    KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse, KEY_LIST_FUNCTION_TYPE.INHERITANCE,
                    Orientation.Horizontal),
                new(STANDARD_KEY.EQUAL, -1, [ new KeyLabelInfo("Equal")], KEYSIZE.KEY_E32,
                    new Placement(PlacementType.EDIT), KEYSIZE.KEY_E38, USB_KEY_LOCATION_TABLE.R_WIN, userKeyType,
                    KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse, KEY_LIST_FUNCTION_TYPE.INHERITANCE,
                    Orientation.Horizontal),
                new(SPECIAL_KEY.PERFORMANCE_MODE, -1, [ new KeyLabelInfo("Peformance Mode")], KEYSIZE.KEY_E32,
                    new Placement(PlacementType.EDIT), KEYSIZE.LIST_LABEL, USB_KEY_LOCATION_TABLE.R_WIN,
                    userKeyType, KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                    KEY_LIST_FUNCTION_TYPE.INHERITANCE, Orientation.Horizontal),
                new(SPECIAL_KEY.LIGHTING_CONFIG_MODE, -1,
                    [ new KeyLabelInfo("Lighting Config Mode")], KEYSIZE.KEY_E32,
                    new Placement(PlacementType.EDIT), KEYSIZE.LIST_LABEL, USB_KEY_LOCATION_TABLE.R_WIN,
                    userKeyType, KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                    KEY_LIST_FUNCTION_TYPE.INHERITANCE, Orientation.Horizontal)
            };
        }
    }
}
