/*
 * Holds three key slots for a keybind tile, and the public properties raise change notifications
 * when set. The copy constructor keeps the two unselected slots as the source's own instances and
 * builds a fresh object for the selected slot in the given language. Derived classes store a slot
 * value through SetKeyContent, which filters it through GetKeyContent. A release value becomes
 * either an empty slot or an initialized placeholder. A value accepted by SetSilkObject is kept,
 * and anything else becomes a placeholder or null.
 */
using PCWidget.Communication;
using static PCWidget.Communication.KeyboardParam;
using PCWidget.Utility;
using PCWidget.View;
using System;
using System.Windows.Controls;
using static PCWidget.ViewModel.KeyboardMouseSilkObjects;

namespace PCWidget.ViewModel
{
    public abstract class KeybindTileKeysContent : ObservableObject
    {
        /// <summary>
        /// Backing fields for the slots; a field is null when GetKeyContent finds no usable key or
        /// the source slot was null.
        /// </summary>
        private KeyboardMouseSilkObject keyCode1Content;
        private KeyboardMouseSilkObject keyCode2Content;
        private KeyboardMouseSilkObject keyCode3Content;

        public KeyboardMouseSilkObject KeyCode1Content
        {
            get { return keyCode1Content; }
            set { SetProperty(ref keyCode1Content, value); }
        }

        public KeyboardMouseSilkObject KeyCode2Content
        {
            get { return keyCode2Content; }
            set { SetProperty(ref keyCode2Content, value); }
        }

        public KeyboardMouseSilkObject KeyCode3Content
        {
            get { return keyCode3Content; }
            set { SetProperty(ref keyCode3Content, value); }
        }

        /// <summary>
        /// 初期値で使用するコンストラクタ
        /// </summary>
        /// <param name="lang"></param>
        public KeybindTileKeysContent(MULTI_LANGUAGE lang)
        {
        }

        /// <summary>
        /// コピーして使用するコンストラクタ
        /// </summary>
        /// <param name="source"></param>
        /// <param name="selectedSlot"></param>
        public KeybindTileKeysContent(KeybindTileKeysContent source, Slots selectedSlot, MULTI_LANGUAGE lang)
        {
            // Only the selected slot is rebuilt. A null source slot stays null, and a null
            // SilkEnum becomes SLOT_INITIALIZED. A Slots value other than Slot1 to Slot3 matches
            // no case, so all three fields stay null.
            switch (selectedSlot)
            {
                case Slots.Slot1:
                    keyCode1Content = source.KeyCode1Content == null ? null : new KeyboardMouseSilkObject(
                        (Enum)(source.KeyCode1Content.SilkEnum ?? FUNCTION_KEY.SLOT_INITIALIZED),
                        source.KeyCode1Content.SilkType, language: lang);

                    keyCode2Content = source.KeyCode2Content;
                    keyCode3Content = source.KeyCode3Content;
                    break;

                case Slots.Slot2:
                    keyCode1Content = source.KeyCode1Content;

                    keyCode2Content = source.KeyCode2Content == null ? null : new KeyboardMouseSilkObject(
                        (Enum)(source.KeyCode2Content.SilkEnum ?? FUNCTION_KEY.SLOT_INITIALIZED),
                        source.KeyCode2Content.SilkType, language: lang);

                    keyCode3Content = source.KeyCode3Content;
                    break;

                case Slots.Slot3:
                    keyCode1Content = source.KeyCode1Content;
                    keyCode2Content = source.KeyCode2Content;

                    keyCode3Content = source.KeyCode3Content == null ? null : new KeyboardMouseSilkObject(
                        (Enum)(source.KeyCode3Content.SilkEnum ?? FUNCTION_KEY.SLOT_INITIALIZED),
                        source.KeyCode3Content.SilkType, language: lang);
                    break;
                    
            }
        }

        /// <summary>
        /// Writes the backing field directly instead of the property, so no change notification is
        /// raised here. A slot other than Slot1 to Slot3 is ignored.
        /// </summary>
        protected void SetKeyContent(KeyboardMouseSilkObject src, Slots slot, USER_KEY_TYPE keyType)
        {
            switch (slot)
            {
                case Slots.Slot1:
                    keyCode1Content = GetKeyContent(src, slot, keyType);
                    break;

                case Slots.Slot2:
                    keyCode2Content = GetKeyContent(src, slot, keyType);
                    break;

                case Slots.Slot3:
                    keyCode3Content = GetKeyContent(src, slot, keyType);
                    break;
            }
        }

        /// <summary>
        /// The release checks run first, so a release value never reaches SetSilkObject. For
        /// example, a release with KEYBIND_CURRENT_EDIT_VALUE gives a SLOT_INITIALIZED placeholder,
        /// while a release with KEYBIND_CURRENT_STATIC_VALUE gives null.
        /// </summary>
        private static KeyboardMouseSilkObject? GetKeyContent(KeyboardMouseSilkObject src, Slots slot, USER_KEY_TYPE keyType)
        {
            if ((src.SilkType == SILK_TYPES.KEYBIND_CURRENT_STATIC_VALUE) &&
                (STANDARD_KEY.RELEASE.Equals(src.SilkEnum)))
            {
                return null;
            }

            if ((src.SilkType == SILK_TYPES.KEYBIND_CURRENT_EDIT_VALUE) &&
                (STANDARD_KEY.RELEASE.Equals(src.SilkEnum)))
            {
                // The placeholder is built without the language argument that the copy constructor
                // passes.
                return new KeyboardMouseSilkObject(FUNCTION_KEY.SLOT_INITIALIZED, src.SilkType);
            }

            // SetSilkObject is handed src itself, and on success that same instance is stored
            // rather than a copy.
            if (SetSilkObject(src.SilkEnum, src, language: src.MultiLanguage))
            {
                return src;
            }

            // Only a combine key being edited in Slot2 or Slot3 falls back to a placeholder; in
            // Slot1 the same input ends as null.
            if (IsInitializableSlotType(slot, src.SilkType, keyType))
            {
                return new KeyboardMouseSilkObject(FUNCTION_KEY.SLOT_INITIALIZED, src.SilkType);
            }

            return null;
        }

        private static bool IsInitializableSlotType(Slots slot, SILK_TYPES silkType, USER_KEY_TYPE keyTYpe)
        {
            return (slot != Slots.Slot1) &&
                   (silkType == SILK_TYPES.KEYBIND_CURRENT_EDIT_VALUE) &&
                   (keyTYpe == USER_KEY_TYPE.COMBINE_KEY);
        }
    }
}
