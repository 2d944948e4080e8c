/*
 * Tells whether a USB key location exists on the keyboard layout of a given language. US excludes
 * RESERVED_1 to RESERVED_7, MUTE and VOLUME_DOWN. JP excludes BACK_SLASH, ALT_R, MUTE, VOLUME_DOWN
 * and RESERVED_7. UK, FR, NOR and DE share one list that excludes RESERVED_1 to RESERVED_5,
 * BACK_SLASH, MUTE and VOLUME_DOWN but keeps RESERVED_6 and RESERVED_7. Every location not on its
 * layout's list must still pass the defined-value and range test.
 */
using System;

using PCWidget.Communication;
using PCWidget.ViewModel;

namespace PCWidget.Utility
{
    /// <summary>
    /// キーボード処理用のメソッド集
    /// </summary>
    public class KeyboardUtility
    {
        /// <summary>
        /// 指定した言語でキーの位置が有効かを取得
        /// </summary>
        /// <param name="location">キーの位置</param>
        /// <param name="language">言語</param>
        /// <returns>trueの場合は有効</returns>
        public static bool IsValidKeyLocation(USB_KEY_LOCATION_TABLE location, MULTI_LANGUAGE? language)
        {
            // The pattern rejects null and unwraps the nullable into lang, and a language with no
            // case below also gives false. For example, JP with ALT_R is false, while UK with
            // ALT_R passes its list and then goes to the range test.
            if (language is not { } lang)
                return false;

            // Each layout excludes the locations it lacks. Other values pass only if they are
            // defined key locations (ESC to RESERVED_7), so a cast integer outside the table and
            // the enum's non-key members are rejected.
            return (lang) switch
            {
                MULTI_LANGUAGE.US => (location) switch
                {
                    USB_KEY_LOCATION_TABLE.RESERVED_1 or
                    USB_KEY_LOCATION_TABLE.RESERVED_2 or
                    USB_KEY_LOCATION_TABLE.RESERVED_3 or
                    USB_KEY_LOCATION_TABLE.RESERVED_4 or
                    USB_KEY_LOCATION_TABLE.RESERVED_5 or
                    USB_KEY_LOCATION_TABLE.MUTE or
                    USB_KEY_LOCATION_TABLE.VOLUME_DOWN or
                    USB_KEY_LOCATION_TABLE.RESERVED_6 or
                    USB_KEY_LOCATION_TABLE.RESERVED_7 => false,
                    _ => Enum.IsDefined(location) && location <= USB_KEY_LOCATION_TABLE.RESERVED_7,
                },
                MULTI_LANGUAGE.JP => (location) switch
                {
                    USB_KEY_LOCATION_TABLE.BACK_SLASH or
                    USB_KEY_LOCATION_TABLE.ALT_R or
                    USB_KEY_LOCATION_TABLE.MUTE or
                    USB_KEY_LOCATION_TABLE.VOLUME_DOWN or
                    USB_KEY_LOCATION_TABLE.RESERVED_7 => false,
                    _ => Enum.IsDefined(location) && location <= USB_KEY_LOCATION_TABLE.RESERVED_7,
                },
                MULTI_LANGUAGE.UK or
                MULTI_LANGUAGE.FR or
                MULTI_LANGUAGE.NOR or
                MULTI_LANGUAGE.DE => (location) switch
                {
                    USB_KEY_LOCATION_TABLE.RESERVED_1 or
                    USB_KEY_LOCATION_TABLE.RESERVED_2 or
                    USB_KEY_LOCATION_TABLE.RESERVED_3 or
                    USB_KEY_LOCATION_TABLE.BACK_SLASH or
                    USB_KEY_LOCATION_TABLE.RESERVED_4 or
                    USB_KEY_LOCATION_TABLE.RESERVED_5 or
                    USB_KEY_LOCATION_TABLE.MUTE or
                    USB_KEY_LOCATION_TABLE.VOLUME_DOWN => false,
                    _ => Enum.IsDefined<USB_KEY_LOCATION_TABLE>(location) && location <= USB_KEY_LOCATION_TABLE.RESERVED_7,
                },
                _ => false,
            };
        }
    }
}
