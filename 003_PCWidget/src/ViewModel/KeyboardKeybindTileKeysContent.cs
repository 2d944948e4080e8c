/*
 * Builds the content of a key-binding tile, a key type plus silk objects for up to three key
 * slots. The constructors cover copying earlier content, a caller-supplied slot-to-code map, a
 * KeySettingInfoElementValue read from the keyboard, and placeholders for a newly chosen key type.
 * For keyboard data, ConvertKeyCodeToEnum turns each raw slot byte into the enum that matches the
 * key type before it becomes a silk object.
 */
using PCWidget.Communication;
using System;
using System.Collections.Generic;
using System.Linq;
using static PCWidget.Communication.KeyboardParam;

namespace PCWidget.ViewModel
{
    public class KeyboardKeybindTileKeysContent : KeybindTileKeysContent
    {
        public USER_KEY_TYPE KeyType { get; }
        /// <summary>
        /// Copies through the base constructor; KeyType is carried over only when previous is also
        /// keyboard content, otherwise it stays at default(USER_KEY_TYPE).
        /// </summary>
        public KeyboardKeybindTileKeysContent(KeybindTileKeysContent previous, Slots slot, MULTI_LANGUAGE lang = MULTI_LANGUAGE.US)
            : base(previous, slot, lang)
        {
            if (previous is KeyboardKeybindTileKeysContent keybindContent)
            {
                KeyType = keybindContent.KeyType;
            }
        }

        public KeyboardKeybindTileKeysContent(USER_KEY_TYPE keyType, SILK_TYPES silkType, MULTI_LANGUAGE lang, Dictionary<Slots, Enum> keyCodes)
            : base(lang)
        {
            this.KeyType = keyType;

            // Each map entry fills the slot named by its key, so an empty map sets no slot and no
            // slot is given twice.
            foreach (var code in keyCodes)
            {
                var keyInfo = new KeyboardMouseSilkObject(code.Value, silkType, false, null, lang);
                SetKeyContent(keyInfo, code.Key, keyType);
            }
        }

        public KeyboardKeybindTileKeysContent(object source, SILK_TYPES silkType, MULTI_LANGUAGE lang)
            : base(lang)
        {
            // Any source that is not a KeySettingInfoElementValue, null included, leaves KeyType
            // at its default and sets no slot here.
            if (source is KeySettingInfoElementValue data)
            {
                this.KeyType = data.KeyType;

                // スロット数に応じてキーコードを設定
                foreach (var slotInfo in Enum.GetValues<Slots>().Zip([data.KeyCode1, data.KeyCode2, data.KeyCode3]))
                {
                    // Slots pair with KeyCode1, KeyCode2 and KeyCode3 in declaration order; Zip
                    // stops at the shorter side, so slots beyond three get no code and codes
                    // beyond the slot count are dropped.
                    var slot = slotInfo.First;
                    var keyCode = slotInfo.Second;
                    // The byte is read according to the record's key type: with MOUSE_BUTTON a
                    // KeyCode1 of 0x41 becomes the MOUSE_BUTTON value 0x41, while with NO_FUNCTION
                    // every slot becomes FUNCTION_KEY.NO_FUNCTION whatever the byte.
                    var keyInfo = new KeyboardMouseSilkObject(ConvertKeyCodeToEnum(data.KeyType, keyCode), silkType, false, null, lang);
                    SetKeyContent(keyInfo, slot, this.KeyType);
                }
            }
        }

        public KeyboardKeybindTileKeysContent(USER_KEY_TYPE keyType, SILK_TYPES silkType, MULTI_LANGUAGE lang)
            : base(lang)
        {
            this.KeyType = keyType;
            switch (keyType)
            {
                // Key types without a case leave every slot content unset.
                default:
                    break;
                case USER_KEY_TYPE.NO_FUNCTION:
                    // The fixed placeholders for no function, mouse, consumer, macro and default
                    // function are built in US language whatever lang is, while the
                    // SLOT_INITIALIZED placeholders use lang.
                    KeyCode1Content = new KeyboardMouseSilkObject(FUNCTION_KEY.NO_FUNCTION, silkType, true, null, MULTI_LANGUAGE.US);
                    break;
                case USER_KEY_TYPE.STANDARD_KEY:
                case USER_KEY_TYPE.SPECIAL_KEY:
                    KeyCode1Content = new KeyboardMouseSilkObject(FUNCTION_KEY.SLOT_INITIALIZED, silkType, true, null, lang);
                    break;
                case USER_KEY_TYPE.COMBINE_KEY:
                    // A combined key starts with all three slots holding the placeholder; every
                    // other type fills only the first slot.
                    KeyCode1Content = new KeyboardMouseSilkObject(FUNCTION_KEY.SLOT_INITIALIZED, silkType, true, null, lang);
                    KeyCode2Content = new KeyboardMouseSilkObject(FUNCTION_KEY.SLOT_INITIALIZED, silkType, true, null, lang);
                    KeyCode3Content = new KeyboardMouseSilkObject(FUNCTION_KEY.SLOT_INITIALIZED, silkType, true, null, lang);
                    break;
                case USER_KEY_TYPE.MOUSE_BUTTON:
                    KeyCode1Content = new KeyboardMouseSilkObject(MOUSE_BUTTON.MOUSE_LEFT_BUTTON_CLICK, silkType, true, null, MULTI_LANGUAGE.US);
                    break;
                case USER_KEY_TYPE.CONSUMER_KEY:
                    KeyCode1Content = new KeyboardMouseSilkObject(CONSUMER_KEY.PLAY_PAUSE, silkType, true, null, MULTI_LANGUAGE.US);
                    break;
                case USER_KEY_TYPE.MACRO_KEY:
                    KeyCode1Content = new KeyboardMouseSilkObject(MACRO_KEY.MACRO_KEY1, silkType, true, null, MULTI_LANGUAGE.US);
                    break;
                case USER_KEY_TYPE.DEFAULT_FUNCTION:
                    KeyCode1Content = new KeyboardMouseSilkObject(FUNCTION_KEY.DEFAULT_FUNCTION, silkType, true, null, MULTI_LANGUAGE.US);
                    break;
            }
        }

        // KEYの種類に合わせてEnumに変換する
        static Enum? ConvertKeyCodeToEnum(USER_KEY_TYPE keyType, byte keyCode)
        {
            switch (keyType)
            {
                case USER_KEY_TYPE.STANDARD_KEY:
                case USER_KEY_TYPE.COMBINE_KEY:
                    // Enum.ToObject does not check that the byte names a defined member, so an
                    // unknown code becomes an unnamed value of the target enum rather than an
                    // error.
                    return (STANDARD_KEY)Enum.ToObject(typeof(STANDARD_KEY), keyCode);
                case USER_KEY_TYPE.MOUSE_BUTTON:
                    return (MOUSE_BUTTON)Enum.ToObject(typeof(MOUSE_BUTTON), keyCode);
                case USER_KEY_TYPE.CONSUMER_KEY:
                    return (CONSUMER_KEY)Enum.ToObject(typeof(CONSUMER_KEY), keyCode);
                case USER_KEY_TYPE.MACRO_KEY:
                    return (MACRO_KEY)Enum.ToObject(typeof(MACRO_KEY), keyCode);
                case USER_KEY_TYPE.SPECIAL_KEY:
                    return (SPECIAL_KEY)Enum.ToObject(typeof(SPECIAL_KEY), keyCode);
                case USER_KEY_TYPE.NO_FUNCTION:
                    return FUNCTION_KEY.NO_FUNCTION;
                case USER_KEY_TYPE.DEFAULT_FUNCTION:
                    return FUNCTION_KEY.DEFAULT_FUNCTION;
            }
            // Reached for any key type without a case, in which case the silk object is built from
            // null.
            return null;
        }
    }
}
