/*
 * Builds the three-slot key assignment content for a mouse button, always with MULTI_LANGUAGE.US.
 * The content can come from an earlier instance, a slot-to-code dictionary, a profile record, or
 * just a key type. For a profile record, ConvertKeyInfoToSilkInfo decodes it into a USER_KEY_TYPE
 * and up to three enum values. The constructor then pairs those values with the Slots values and
 * passes each to SetKeyContent as a KeyboardMouseSilkObject.
 */
using PCWidget.Communication;
using static PCWidget.Communication.MouseParam;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// マウス用の初期キー割り当て設定の起点となる構成要素
    /// </summary>
    public class MouseKeybindTileKeysContent : KeybindTileKeysContent
    {
        /// <summary>
        /// キー構成が可能な機能タイプ
        /// </summary>
        public USER_KEY_TYPE KeyType { get; }

        /// <summary>
        /// Undo/Redoで使用するインスタンス生成
        /// </summary>
        /// <param name="previous">前回のインスタンス</param>
        /// <param name="slot">記録を適用するスロット</param>
        public MouseKeybindTileKeysContent(KeybindTileKeysContent previous, Slots slot)
            : base(previous, slot, MULTI_LANGUAGE.US)
        {
            // KeyType is copied only from another mouse content; any other previous instance
            // leaves it at its default value.
            if (previous is MouseKeybindTileKeysContent contentBase)
            {
                KeyType = contentBase.KeyType;
            }
        }

        /// <summary>
        /// デフォルトキー割り当て設定のインスタンス生成
        /// </summary>
        public MouseKeybindTileKeysContent(USER_KEY_TYPE keyType, SILK_TYPES silkType, Dictionary<Slots, Enum> keyCodes)
            : base(MULTI_LANGUAGE.US)
        {
            KeyType = keyType;

            // One silk object is made per dictionary entry, and slots missing from the dictionary
            // are not set here.
            foreach (var pair in keyCodes)
            {
                var silkObject = new KeyboardMouseSilkObject(pair.Value, silkType, false, null, MULTI_LANGUAGE.US);
                SetKeyContent(silkObject, pair.Key, keyType);
            }
        }

        /// <summary>
        /// プロファイルより取得したデータの型変換を伴うインスタンス生成
        /// </summary>
        public MouseKeybindTileKeysContent(object source, SILK_TYPES silkType)
            : base(MULTI_LANGUAGE.US)
        {
            // A source that is not a KeyInfoElement leaves KeyType at its default and sets no
            // slot.
            if (source is KeyInfoElement keyInfoElement)
            {
                KeyType = ConvertKeyInfoToSilkInfo(keyInfoElement, out Enum slot1Enum, out Enum slot2Enum, out Enum slot3Enum);

                // The Slots values, in Enum.GetValues order, are paired with the decoded enums.
                // Zip stops at the shorter sequence, so at most three slots are filled, and a slot
                // the decoder did not fill receives its default value.
                foreach (var (slot, silk) in Enum.GetValues<Slots>().Zip(new[] { slot1Enum, slot2Enum, slot3Enum }))
                {
                    var silkObject = new KeyboardMouseSilkObject(silk, silkType, false, null, MULTI_LANGUAGE.US);
                    SetKeyContent(silkObject, slot, KeyType);
                }
            }
        }

        /// <summary>
        /// キー割り当てのスキン要素タイプ有効/無効状態切替操作に使用するインスタンス生成
        /// </summary>
        /// <param name="keyType">キーの機能タイプ</param>
        public MouseKeybindTileKeysContent(USER_KEY_TYPE keyType, SILK_TYPES silkType)
            : base(MULTI_LANGUAGE.US)
        {
            KeyType = keyType;

            // Each type gets placeholder content. A combined key fills all three slots with
            // SLOT_INITIALIZED, a mouse button starts as left click and a consumer key as
            // play/pause, while any other type listed sets only the first slot or none.
            switch (keyType)
            {
                case USER_KEY_TYPE.COMBINE_KEY:
                    KeyCode1Content = new(FUNCTION_KEY.SLOT_INITIALIZED, silkType, true, null, MULTI_LANGUAGE.US);
                    KeyCode2Content = new(FUNCTION_KEY.SLOT_INITIALIZED, silkType, true, null, MULTI_LANGUAGE.US);
                    KeyCode3Content = new(FUNCTION_KEY.SLOT_INITIALIZED, silkType, true, null, MULTI_LANGUAGE.US);
                    break;
                case USER_KEY_TYPE.MOUSE_BUTTON:
                    KeyCode1Content = new(KEYCODE_MOUSE.MOUSE_CLICK_LEFT, silkType, true, null, MULTI_LANGUAGE.US);
                    break;
                case USER_KEY_TYPE.CONSUMER_KEY:
                    KeyCode1Content = new(KEYCODE_CONSUMER.PLAY_PAUSE, silkType, true, null, MULTI_LANGUAGE.US);
                    break;

                // 機能を割り当てないキーにシルク画像を配置できるように、仮データを格納する
                case USER_KEY_TYPE.NO_FUNCTION:
                    KeyCode1Content = new(FUNCTION_KEY.NO_FUNCTION, silkType, true, null, MULTI_LANGUAGE.US);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// プロファイルより取得したデータを、シルク画像設定用のデータへ変換
        /// </summary>
        private static USER_KEY_TYPE ConvertKeyInfoToSilkInfo(KeyInfoElement element, out Enum slot1Enum, out Enum slot2Enum, out Enum slot3Enum)
        {
            // プロファイルのキー設定から機能タイプを取得する
            var usrKeyType = MouseKeybindContent.GetUserKeyType(element);

            // The out values start unset, so a type without a case below, and any slot the chosen
            // case does not fill, comes back as the default value.
            slot1Enum = default;
            slot2Enum = default;
            slot3Enum = default;

            switch (usrKeyType)
            {
                case USER_KEY_TYPE.MOUSE_BUTTON:
                    slot1Enum = (KEYCODE_MOUSE)Enum.ToObject(typeof(KEYCODE_MOUSE), element.KeyCode1);
                    break;

                case USER_KEY_TYPE.CONSUMER_KEY:
                    // The consumer code is 16 bits split over two bytes, with KeyCode2 as the high
                    // byte and KeyCode1 as the low byte: KeyCode1 0x34 and KeyCode2 0x12 give
                    // 0x1234.
                    slot1Enum = (KEYCODE_CONSUMER)Enum.ToObject(typeof(KEYCODE_CONSUMER), (element.KeyCode2 << 8) | element.KeyCode1);
                    break;

                case USER_KEY_TYPE.COMBINE_KEY:
                    {
                        var slotIndex = 0;

                        // The array holds copies of the out values, so the results are written
                        // back to the out parameters after the slots are filled.
                        var slotReflectors = new[] { slot1Enum, slot2Enum, slot3Enum };

                        // KeyCode1 is read as a set of modifier flags, and every nonzero
                        // KEYCODE_MODIFY value it contains is taken in ascending order.
                        var modifiers = Enum.GetValues<KEYCODE_MODIFY>()
                                            .Where(f => f != 0 && ((KEYCODE_MODIFY)element.KeyCode1).HasFlag(f))
                                            .OrderBy(f => f)
                                            .ToList();

                        for (; slotIndex < modifiers.Count(); slotIndex++)
                        {
                            slotReflectors[slotIndex] = modifiers.ElementAt(slotIndex);
                        }

                        // The ordinary key from KeyCode2 goes in the first slot after the
                        // modifiers, and zero means there is no key. Two modifiers and a key fill
                        // slots 1 to 3, while three modifiers leave no room and the key is not
                        // placed.
                        if (slotIndex < 3 && element.KeyCode2 != 0)
                        {
                            slotReflectors[slotIndex] = (STANDARD_KEY)element.KeyCode2;
                        }

                        (slot1Enum, slot2Enum, slot3Enum) = (slotReflectors[0], slotReflectors[1], slotReflectors[2]);

                        break;
                    }

                // A key with no function still gets a value in its first slot, so a silk image can
                // be placed on it.
                case USER_KEY_TYPE.NO_FUNCTION:
                    slot1Enum = FUNCTION_KEY.NO_FUNCTION;
                    break;
            }

            return usrKeyType;
        }
    }
}
