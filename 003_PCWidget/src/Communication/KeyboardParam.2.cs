/*
 * Defines the wire vocabulary of the key-setting command: the protocol code 0x0C, the parameter
 * ids that pick which of three keys is addressed, the byte values a key can be assigned, and a
 * packed structure for the values a get returns. The assignable values fall in bands by kind:
 * macro keys from 0x00, special keys from 0x20, mouse actions from 0x40, keyboard keys from 0x61
 * and consumer keys from 0xF0. The structure is laid out sequentially with 1-byte packing, so its
 * fields follow one another in declared order with no padding between them.
 */
using static PCWidget.Communication.KeyboardParam;
using System;
using System.Runtime.InteropServices;
using System.Text.Json.Serialization;
using static PCWidget.Communication.FwCommandModule;
using static PCWidget.Communication.Common;

namespace PCWidget.Communication
{
    /// <summary>
    /// Holds only constants, enums and a nested structure, with no instance state, so its members
    /// are reached through the type name or a using static import.
    /// </summary>
    public class KeyboardParam
    {
        // プロトコルコード : KeySetting
        public const byte KEYSETTING_CODE = 0x0C;


        // パラメータ情報
        public enum Parameter
        {
            // Key1 定義[Input(1Byte Enum)]
            KEY_DEFINE_1 = 0x01,

            // Key2 定義[Input(1Byte Enum)]
            KEY_DEFINE_2 = 0x02,

            // Key3 定義[Input(1Byte Enum)]
            KEY_DEFINE_3 = 0x03,
        }

        /// <summary>
        /// Input(1Byte Enum) 定義値
        /// </summary>
        public enum SetKeyDef
        {
            // Macro key1～12
            MACRO_KEY_1 = 0x00,
            /// <summary>
            /// Each value is one less than its macro number, e.g. MACRO_KEY_2 is 0x01 and
            /// MACRO_KEY_12 is 0x0B.
            /// </summary>
            MACRO_KEY_2 = 0x01,
            MACRO_KEY_3 = 0x02,
            MACRO_KEY_4 = 0x03,
            MACRO_KEY_5 = 0x04,
            MACRO_KEY_6 = 0x05,
            MACRO_KEY_7 = 0x06,
            MACRO_KEY_8 = 0x07,
            MACRO_KEY_9 = 0x08,
            MACRO_KEY_10 = 0x09,
            MACRO_KEY_11 = 0x0A,
            MACRO_KEY_12 = 0x0B,

            // 特殊キー
            SPECIAL_PROFILE_KEY = 0x20,
            SPECIAL_RGB_CHANGING_KEY = 0x21,

            // Mouse button
            MOUSE_LEFT_BUTTON_CLICK = 0x40,
            /// <summary>
            /// Mouse actions run upward from 0x40 in steps of one, ending with the double click at
            /// 0x45.
            /// </summary>
            MOUSE_RIGHT_BUTTON_CLICK = 0x41,
            MOUSE_MIDDLE_BUTTON_CLICK = 0x42,
            MOUSE_BROWSER_FORWARD = 0x43,
            MOUSE_BROWSER_BACK = 0x44,
            MOUSE_DOUBLE_CLICK = 0x45,

            // Keyboard
            A = 0x61,
            /// <summary>
            /// Letters run without gaps, so a letter's value is A (0x61) plus its zero-based
            /// position; for example Z is 0x61 + 25 = 0x7A.
            /// </summary>
            B = 0x62,
            C = 0x63,
            D = 0x64,
            E = 0x65,
            F = 0x66,
            G = 0x67,
            H = 0x68,
            I = 0x69,
            J = 0x6A,
            K = 0x6B,
            L = 0x6C,
            M = 0x6D,
            N = 0x6E,
            O = 0x6F,
            P = 0x70,
            Q = 0x71,
            R = 0x72,
            S = 0x73,
            T = 0x74,
            U = 0x75,
            V = 0x76,
            W = 0x77,
            X = 0x78,
            Y = 0x79,
            Z = 0x7A,

            /// <summary>
            /// Digits start with K_1 at 0x80, and K_0 comes last at 0x89, after K_9, so a value is
            /// not the digit plus a fixed base.
            /// </summary>
            K_1 = 0x80,
            K_2 = 0x81,
            K_3 = 0x82,
            K_4 = 0x83,
            K_5 = 0x84,
            K_6 = 0x85,
            K_7 = 0x86,
            K_8 = 0x87,
            K_9 = 0x88,
            K_0 = 0x89,

            /// <summary>
            /// These named keys continue straight on from K_0, running from 0x8A up to CAPS_LOCK at
            /// 0x9B.
            /// </summary>
            ENTER = 0x8a,
            ESC = 0x8b,
            BACK_SPACE = 0x8c,
            TAB = 0x8d,
            SPACE_BAR = 0x8e,
            MINUS = 0x8f,
            EQUAL = 0x90,
            LEFT_BRACKET = 0x91,
            RIGHT_BRACKET = 0x92,
            BACK_SLASH = 0x93,
            NON_US_NUMBER = 0x94,
            SEMI_COLON = 0x95,
            QUOTE = 0x96,
            GRAVE = 0x97,
            COMMA = 0x98,
            PERIOD = 0x99,
            SLASH = 0x9a,
            CAPS_LOCK = 0x9b,

            /// <summary>
            /// F1 to F12 take 0xB0 to 0xBB; the navigation and keypad blocks that follow run on
            /// without gaps up to KEYPAD_EQUAL at 0xDD.
            /// </summary>
            F1 = 0xB0,
            F2 = 0xB1,
            F3 = 0xB2,
            F4 = 0xB3,
            F5 = 0xB4,
            F6 = 0xB5,
            F7 = 0xB6,
            F8 = 0xB7,
            F9 = 0xB8,
            F10 = 0xB9,
            F11 = 0xBA,
            F12 = 0xBB,

            PRINT_SCREEN = 0xBC,
            SCROLL_LOCK = 0xBD,
            PAUSE = 0xBE,
            INSERT = 0xBF,

            HOME = 0xC0,
            PAGE_UP = 0xC1,
            DELETE = 0xC2,
            END = 0xC3,
            PAGE_DOWN = 0xC4,
            ARROW_RIGHT = 0xC5,
            ARROW_LEFT = 0xC6,
            ARROW_DOWN = 0xC7,
            ARROW_UP = 0xC8,
            NUM_LOCK = 0xC9,

            KEYPAD_SLASH = 0xCA,
            KEYPAD_ASTERISK = 0xCB,
            KEYPAD_MINUS = 0xCC,
            KEYPAD_PLUS = 0xCD,
            KEYPAD_ENTER = 0xCE,
            KEYPAD_1 = 0xCF,
            KEYPAD_2 = 0xD0,
            KEYPAD_3 = 0xD1,
            KEYPAD_4 = 0xD2,
            KEYPAD_5 = 0xD3,
            KEYPAD_6 = 0xD4,
            KEYPAD_7 = 0xD5,
            KEYPAD_8 = 0xD6,
            KEYPAD_9 = 0xD7,
            KEYPAD_0 = 0xD8,
            KEYPAD_PERIOD = 0xD9,

            NON_US_BACK_SLASH = 0xDA,
            APPLICATION = 0xDB,
            POWER = 0xDC,
            KEYPAD_EQUAL = 0xDD,

            /// <summary>
            /// F13 to F24 take 0xE0 to 0xEB, and KEYPAD_COMMA sits apart at 0xEE.
            /// </summary>
            F13 = 0xE0,
            F14 = 0xE1,
            F15 = 0xE2,
            F16 = 0xE3,
            F17 = 0xE4,
            F18 = 0xE5,
            F19 = 0xE6,
            F20 = 0xE7,
            F21 = 0xE8,
            F22 = 0xE9,
            F23 = 0xEA,
            F24 = 0xEB,
            KEYPAD_COMMA = 0xEE,

            /// <summary>
            /// The modifier values 0xE0 to 0xE7 are the same numbers as F13 to F20, and SLEEP and
            /// WAKE share 0xE8 and 0xE9 with F21 and F22; enum members with equal values are one
            /// value at run time, so a byte of 0xE0 matches both F13 and CTRL_LEFT, and turning it
            /// back into a name yields only one of them.
            /// </summary>
            CTRL_LEFT = 0xE0,
            SHIFT_LEFT = 0xE1,
            ALT_LEFT = 0xE2,
            WIN_LEFT = 0xE3,
            CTRL_RIGHT = 0xE4,
            SHIFT_RIGHT = 0xE5,
            ALT_RIGHT = 0xE6,
            WIN_RIGHT = 0xE7,

            SLEEP = 0xE8,
            WAKE = 0xE9,


            // Consumer
            PLAY_PAUSE = 0xF0,
            /// <summary>
            /// Consumer keys fill 0xF0 to 0xFF, the top of the byte range, so MY_SOFTWARE is the
            /// largest value in the enum.
            /// </summary>
            STOP = 0xF1,
            PREVIOUS = 0xF2,
            NEXT = 0xF3,
            VOLUME_UP = 0xF4,
            VOLUME_DOWN = 0xF5,
            BROWSER_SEARCH = 0xF6,
            BROWSER_FORWARD = 0xF7,
            BROWSER_STOP = 0xF8,
            BROWSER_REFRESH = 0xF9,
            LOCK_COMPUTER = 0xFA,
            RECORDER = 0xFB,
            BROWSER_FAVORITES = 0xFC,
            MUTE_TOGGLE = 0xFD,
            BROWSER_HOME = 0xFE,
            MY_SOFTWARE = 0xFF,
        }

        /// <summary>
        /// KeySetting Get設定値 構造体
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct KeySettingInfoElementValue
        {
            /// <summary>
            /// The declared parameterless constructor makes new KeySettingInfoElementValue() run
            /// the field initializer, so reserved starts as an 8-byte array;
            /// default(KeySettingInfoElementValue) and fresh array elements skip constructors and
            /// leave reserved null. Marshaling copies reserved as exactly 8 inline bytes.
            /// </summary>
            public KeySettingInfoElementValue()
            {
            }

            // キー種類
            // 0x00 : Standard key
            // 0x01 : Mouse button
            // 0x02 : Consumer key
            // 0x03 : Macro key
            // 0x04 : Special key
            // 0xFF : Fefault function
            [System.Text.Json.Serialization.JsonConverter(typeof(Communication.JsonByteEnumConverter<PCWidget.Communication.USER_KEY_TYPE>))]
            public USER_KEY_TYPE KeyType;

            // Key code1
            public byte KeyCode1;

            // Key code2
            public byte KeyCode2;

            // Key code3
            public byte KeyCode3;

            // 予備
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            [System.Text.Json.Serialization.JsonConverter(typeof(Communication.JsonByteArrayHexConverter))]
            public byte[] reserved = new byte[8];
        }
    }
}
