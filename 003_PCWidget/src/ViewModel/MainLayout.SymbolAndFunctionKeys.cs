/*
 * Builds two key tables for the MainLayout partial class: one with ten punctuation keys, and one
 * with function keys F1 to F24 plus three keys labelled with Fn. Each method takes a
 * KEYBOARD_LAYER and creates a new KeyboardLayouts container tagged with that layer and
 * KEY_LIST_FUNCTION_TYPE.STANDARD. It then adds KeyboardLayoutInfo entries in order and passes the
 * same layer into every entry. The two methods share no state and need no call order, and each
 * call returns a fresh collection for its layer. Every entry pairs a key code with a running
 * number, display labels, size and placement arguments, and a USB location entry.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using Microsoft.Win32;
using System.Windows.Input;
using PCWidget.View;
using PCWidget.Communication;
using static PCWidget.View.KeyboardAssign;

namespace PCWidget.ViewModel
{
    public partial class MainLayout
    {
        /// <summary>
        /// Returns the punctuation table for the given layer: ten entries numbered 1 through 10 in
        /// the order written. The number is passed as its own argument and is not taken from the
        /// entry's position, so moving a line does not change its number. Every entry passes
        /// KEYSIZE.KEY_E28 for both size arguments, an EDIT placement, and both Keyboard and Mouse
        /// device flags. The backquote entry pairs STANDARD_KEY.REVERSE_SINGLE_QUOTE with
        /// USB_KEY_LOCATION_TABLE.TILDE, not with a location of the same name. The backslash label
        /// is an escaped C# literal that holds one backslash character.
        /// </summary>
        private static KeyboardLayouts<KeyboardLayoutInfo, Enum> CreateSymbolLayout(KEYBOARD_LAYER userKeyType)
        {
            // The collection-initializer syntax compiles to one Add call per element on the object
            // just built, in the listed order. It therefore fills the container the same way as
            // the explicit Add calls in CreateFunctionLayout. It needs KeyboardLayouts to
            // implement IEnumerable and to expose an accessible Add method. The comma after the
            // last entry is legal C# and adds nothing. The entries here pass no function-type
            // argument of their own, unlike the two brightness entries in the function table.
            return new KeyboardLayouts<KeyboardLayoutInfo, Enum>(userKeyType, KEY_LIST_FUNCTION_TYPE.STANDARD)
            {
                // マイナス
                new KeyboardLayoutInfo(
                    Communication.STANDARD_KEY.MINUS, 1,
                    new List<KeyLabelInfo> {
                        new KeyLabelInfo("-")
                    },
                    KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.MINUS,
                    userKeyType, KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse
                ),
                // スラッシュ
                new KeyboardLayoutInfo(
                    Communication.STANDARD_KEY.SLASH, 2,
                    new List<KeyLabelInfo> {
                        new KeyLabelInfo("/")
                    },
                    KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.SLASH,
                    userKeyType, KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse
                ),
                // バックスラッシュ
                new KeyboardLayoutInfo(
                    Communication.STANDARD_KEY.BACK_SLASH, 3,
                    new List<KeyLabelInfo> {
                        new KeyLabelInfo("\\")
                    },
                    KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.BACK_SLASH,
                    userKeyType, KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse
                ),
                // コンマ
                new KeyboardLayoutInfo(
                    Communication.STANDARD_KEY.COMMA, 4,
                    new List<KeyLabelInfo> {
                        new KeyLabelInfo(",")
                    },
                    KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.COMMA,
                    userKeyType, KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse
                ),
                // ピリオド
                new KeyboardLayoutInfo(
                    Communication.STANDARD_KEY.PERIOD, 5,
                    new List<KeyLabelInfo> {
                        new KeyLabelInfo(".")
                    },
                    KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.PERIOD,
                    userKeyType, KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse
                ),
                // セミコロン
                new KeyboardLayoutInfo(
                    Communication.STANDARD_KEY.SEMICOLON, 6,
                    new List<KeyLabelInfo> {
                        new KeyLabelInfo(";")
                    },
                    KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.SEMICOLON,
                    userKeyType, KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse
                ),
                // 左ブラケット
                new KeyboardLayoutInfo(
                    Communication.STANDARD_KEY.BRACKET_LEFT, 7,
                    new List<KeyLabelInfo> {
                        new KeyLabelInfo("[")
                    },
                    KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.BRACKET_LEFT,
                    userKeyType, KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse
                ),
                // 右ブラケット
                new KeyboardLayoutInfo(
                    Communication.STANDARD_KEY.BRACKET_RIGHT, 8,
                    new List<KeyLabelInfo> {
                        new KeyLabelInfo("]")
                    },
                    KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.BRACKET_RIGHT,
                    userKeyType, KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse
                ),
                // クォート
                new KeyboardLayoutInfo(
                    Communication.STANDARD_KEY.QUOTE, 9,
                    new List<KeyLabelInfo> {
                        new KeyLabelInfo("'")
                    },
                    KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.QUOTE,
                    userKeyType, KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse
                ),
                // バッククォート
                new KeyboardLayoutInfo(
                    Communication.STANDARD_KEY.REVERSE_SINGLE_QUOTE, 10,
                    new List<KeyLabelInfo> {
                        new KeyLabelInfo("`")
                    },
                    KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.TILDE,
                    userKeyType, KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse
                ),
            };
        }

        /// <summary>
        /// Returns the function-key table for the given layer: 27 entries numbered 1 to 27. F1 to
        /// F12 each pass the USB location entry of the same name. F13 to F24 reuse the entries of
        /// F1 to F12 in sequence. For example, F13 (number 13) passes USB_KEY_LOCATION_TABLE.F1 and
        /// F24 (number 24) passes F12. The location argument alone therefore does not set F1 apart
        /// from F13; the key code and number do. F16 builds its Placement with an extra argument of
        /// 0, and it is the only entry in this file that does so. All 24 function keys carry both
        /// Keyboard and Mouse device flags.
        /// </summary>
        private static KeyboardLayouts<KeyboardLayoutInfo, Enum> CreateFunctionLayout(KEYBOARD_LAYER userKeyType)
        {
            // The container is created first and then filled by separate Add calls, so the entries
            // land in the same order as the statements. The three entries after F24 differ from
            // the others. They use SPECIAL_KEY codes instead of STANDARD_KEY, point at the
            // RESERVED_1 to RESERVED_3 locations, and set only the Keyboard device flag. The Tab
            // entry's label holds a carriage return and line feed, so its text is split across two
            // lines. Each brightness entry has two labels: the text "Fn+", then one with a null
            // first argument and a KEYSILK_ name. Each also passes
            // KEY_LIST_FUNCTION_TYPE.INHERITANCE and Orientation.Vertical.
            KeyboardLayouts<KeyboardLayoutInfo, Enum> kbLayouts = new KeyboardLayouts<KeyboardLayoutInfo, Enum>(userKeyType, KEY_LIST_FUNCTION_TYPE.STANDARD);

            //F1
            kbLayouts.Add(new KeyboardLayoutInfo(
                    Communication.STANDARD_KEY.F1, 1,
                    new List<KeyLabelInfo> {
                        new KeyLabelInfo("F1")
                    },
                    KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.F1,
                    userKeyType, KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse
                )
            );

            //F2
            kbLayouts.Add(new KeyboardLayoutInfo(
                    Communication.STANDARD_KEY.F2, 2,
                    new List<KeyLabelInfo> {
                        new KeyLabelInfo("F2")
                    },
                    KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.F2,
                    userKeyType, KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse
                )
            );

            //F3
            kbLayouts.Add(new KeyboardLayoutInfo(
                    Communication.STANDARD_KEY.F3, 3,
                    new List<KeyLabelInfo> {
                        new KeyLabelInfo("F3")
                    },
                    KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.F3,
                    userKeyType, KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse
                )
            );

            //F4
            kbLayouts.Add(new KeyboardLayoutInfo(
                    Communication.STANDARD_KEY.F4, 4,
                    new List<KeyLabelInfo> {
                        new KeyLabelInfo("F4")
                    },
                    KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.F4,
                    userKeyType, KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse
                )
            );

            //F5
            kbLayouts.Add(new KeyboardLayoutInfo(
                    Communication.STANDARD_KEY.F5, 5,
                    new List<KeyLabelInfo> {
                        new KeyLabelInfo("F5")
                    },
                    KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.F5,
                    userKeyType, KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse
                )
            );

            //F6
            kbLayouts.Add(new KeyboardLayoutInfo(
                    Communication.STANDARD_KEY.F6, 6,
                    new List<KeyLabelInfo> {
                        new KeyLabelInfo("F6")
                    },
                    KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.F6,
                    userKeyType, KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse
                )
            );

            //F7
            kbLayouts.Add(new KeyboardLayoutInfo(
                    Communication.STANDARD_KEY.F7, 7,
                    new List<KeyLabelInfo> {
                        new KeyLabelInfo("F7")
                    },
                    KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.F7,
                    userKeyType, KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse
                )
            );

            //F8
            kbLayouts.Add(new KeyboardLayoutInfo(
                    Communication.STANDARD_KEY.F8, 8,
                    new List<KeyLabelInfo> {
                        new KeyLabelInfo("F8")
                    },
                    KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.F8,
                    userKeyType, KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse
                )
            );

            //F9
            kbLayouts.Add(new KeyboardLayoutInfo(
                    Communication.STANDARD_KEY.F9, 9,
                    new List<KeyLabelInfo> {
                        new KeyLabelInfo("F9")
                    },
                    KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.F9,
                    userKeyType, KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse
                )
            );

            //F10
            kbLayouts.Add(new KeyboardLayoutInfo(
                    Communication.STANDARD_KEY.F10, 10,
                    new List<KeyLabelInfo> {
                        new KeyLabelInfo("F10")
                    },
                    KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.F10,
                    userKeyType, KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse
                )
            );

            //F11
            kbLayouts.Add(new KeyboardLayoutInfo(
                    Communication.STANDARD_KEY.F11, 11,
                    new List<KeyLabelInfo> {
                        new KeyLabelInfo("F11")
                    },
                    KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.F11,
                    userKeyType, KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse
                )
            );

            //F12
            kbLayouts.Add(new KeyboardLayoutInfo(
                    Communication.STANDARD_KEY.F12, 12,
                    new List<KeyLabelInfo> {
                        new KeyLabelInfo("F12")
                    },
                    KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.F12,
                    userKeyType, KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse
                )
            );

            //F13
            kbLayouts.Add(new KeyboardLayoutInfo(
                    Communication.STANDARD_KEY.F13, 13,
                    new List<KeyLabelInfo> {
                        new KeyLabelInfo("F13")
                    },
                    KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.F1,
                    userKeyType, KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse
                )
            );

            //F14
            kbLayouts.Add(new KeyboardLayoutInfo(
                    Communication.STANDARD_KEY.F14, 14,
                    new List<KeyLabelInfo> {
                        new KeyLabelInfo("F14")
                    },
                    KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.F2,
                    userKeyType, KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse
                )
            );

            //F15
            kbLayouts.Add(new KeyboardLayoutInfo(
                    Communication.STANDARD_KEY.F15, 15,
                    new List<KeyLabelInfo> {
                        new KeyLabelInfo("F15")
                    },
                    KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.F3,
                    userKeyType, KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse
                )
            );

            //F16
            kbLayouts.Add(new KeyboardLayoutInfo(
                    Communication.STANDARD_KEY.F16, 16,
                    new List<KeyLabelInfo> {
                        new KeyLabelInfo("F16")
                    },
                    KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT, 0),
                    KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.F4,
                    userKeyType, KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse
                )
            );

            //F17
            kbLayouts.Add(new KeyboardLayoutInfo(
                    Communication.STANDARD_KEY.F17, 17,
                    new List<KeyLabelInfo> {
                        new KeyLabelInfo("F17")
                    },
                    KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.F5,
                    userKeyType, KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse
                )
            );

            //F18
            kbLayouts.Add(new KeyboardLayoutInfo(
                    Communication.STANDARD_KEY.F18, 18,
                    new List<KeyLabelInfo> {
                        new KeyLabelInfo("F18")
                    },
                    KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.F6,
                    userKeyType, KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse
                )
            );

            //F19
            kbLayouts.Add(new KeyboardLayoutInfo(
                    Communication.STANDARD_KEY.F19, 19,
                    new List<KeyLabelInfo> {
                        new KeyLabelInfo("F19")
                    },
                    KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.F7,
                    userKeyType, KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse
                )
            );

            //F20
            kbLayouts.Add(new KeyboardLayoutInfo(
                    Communication.STANDARD_KEY.F20, 20,
                    new List<KeyLabelInfo> {
                        new KeyLabelInfo("F20")
                    },
                    KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.F8,
                    userKeyType, KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse
                )
            );

            //F21
            kbLayouts.Add(new KeyboardLayoutInfo(
                    Communication.STANDARD_KEY.F21, 21,
                    new List<KeyLabelInfo> {
                        new KeyLabelInfo("F21")
                    },
                    KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.F9,
                    userKeyType, KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse
                )
            );

            //F22
            kbLayouts.Add(new KeyboardLayoutInfo(
                    Communication.STANDARD_KEY.F22, 22,
                    new List<KeyLabelInfo> {
                        new KeyLabelInfo("F22")
                    },
                    KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.F10,
                    userKeyType, KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse
                )
            );

            //F23
            kbLayouts.Add(new KeyboardLayoutInfo(
                    Communication.STANDARD_KEY.F23, 23,
                    new List<KeyLabelInfo> {
                        new KeyLabelInfo("F23")
                    },
                    KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.F11,
                    userKeyType, KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse
                )
            );

            //F24
            kbLayouts.Add(new KeyboardLayoutInfo(
                    Communication.STANDARD_KEY.F24, 24,
                    new List<KeyLabelInfo> {
                        new KeyLabelInfo("F24")
                    },
                    KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.F12,
                    userKeyType, KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse
                )
            );

            //Tab for Profile Cycle.
            kbLayouts.Add(new KeyboardLayoutInfo(
                    Communication.SPECIAL_KEY.PROFILE_CYCLE, 25,
                    new List<KeyLabelInfo> {
                        new KeyLabelInfo("Fn+\r\nTab")
                    },
                    KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.RESERVED_1,
                    userKeyType, KeybindDeviceType.Keyboard
                )
            );
            //Backlight Brightness Up
            kbLayouts.Add(new KeyboardLayoutInfo(
                    Communication.SPECIAL_KEY.BACKLIGHT_BRIGHTNESS_UP, 26,
                    new List<KeyLabelInfo> {
                        new KeyLabelInfo("Fn+"),
                        new KeyLabelInfo(null, "KEYSILK_KEY_UP",false, -2.0d)
                    },
                    KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.RESERVED_2,
                    userKeyType, KeybindDeviceType.Keyboard,KEY_LIST_FUNCTION_TYPE.INHERITANCE,Orientation.Vertical
                )
            );
            //Backlight Brightness Down
            kbLayouts.Add(new KeyboardLayoutInfo(
                    Communication.SPECIAL_KEY.BACKLIGHT_BRIGHTNESS_DOWN, 27,
                    new List<KeyLabelInfo> {
                        new KeyLabelInfo("Fn+"),
                        new KeyLabelInfo(null, "KEYSILK_KEY_DOWN",false, -2.0d)
                    },
                    KEYSIZE.KEY_E28, new Placement(PlacementType.EDIT),
                    KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.RESERVED_3,
                    userKeyType, KeybindDeviceType.Keyboard, KEY_LIST_FUNCTION_TYPE.INHERITANCE, Orientation.Vertical
                )
            );

            // The returned collection is created inside this call and holds only the 27 entries
            // added above. Nothing is cached. Each call allocates a new container, along with new
            // KeyboardLayoutInfo, KeyLabelInfo, list and Placement objects for the layer passed
            // in.
            return kbLayouts;
        }
    }
}
