/*
 * Defines assignment view-model items, one subclass per assignment kind. Each subclass passes its
 * ASSIGN_TYPE to the base constructor wrapped as new AssignTypeInfo(new Assign(type)).
 * Constructors that take KeyboardKeyItem arguments copy them into the base's KeyItem slots, or,
 * for volume, into two properties of its own. Parameterless constructors leave those slots
 * untouched. Every instance starts with its own empty EditedSettings list.
 */
using System.Collections.Generic;
using static PCWidget.Communication.KeyboardParam;
using static PCWidget.View.KeyboardAssign;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// KeyboardAssignItem
    /// </summary>
    public class KeyboardAssignItem : AssignItem
    {
        /// <summary>
        /// Getter-only with an initializer, so the list is never null and cannot be replaced;
        /// callers change its contents in place.
        /// </summary>
        public List<KeySettingInfoElementValue> EditedSettings
        {
            get;
        } = new List<KeySettingInfoElementValue>();

        /// <summary>
        /// The parameterless form defaults to ASSIGN_TYPE.KEY.
        /// </summary>
        public KeyboardAssignItem() 
            : base(new AssignTypeInfo(new Assign(ASSIGN_TYPE.KEY)))
        {
        }

        public KeyboardAssignItem(ASSIGN_TYPE type)
            : base(new AssignTypeInfo(new Assign(type)))
        {
        }
    }

    public class KeyAssignItem : KeyboardAssignItem
    {
        public KeyAssignItem() 
            : base(ASSIGN_TYPE.KEY)
        {
        }

        /// <summary>
        /// assignType lets callers tag the item with a kind other than KEY while still storing
        /// keyItem in KeyItem1.
        /// </summary>
        public KeyAssignItem(KeyboardKeyItem keyItem, ASSIGN_TYPE assignType = ASSIGN_TYPE.KEY)
            : base(assignType)
        {
            KeyItem1 = keyItem;
        }
    }

    /// <summary>
    /// VolumeAssignItem
    /// </summary>
    public class VolumeAssignItem : KeyboardAssignItem
    {
        public VolumeAssignItem()
            : base(ASSIGN_TYPE.KEY)
        {
        }

        /// <summary>
        /// Volume items are also tagged ASSIGN_TYPE.KEY, so the assign type alone does not tell
        /// them apart from KeyAssignItem; only the class does.
        /// </summary>
        public VolumeAssignItem(KeyboardKeyItem upKeyItem, KeyboardKeyItem downKeyItem)
            : base(ASSIGN_TYPE.KEY)
        {
            // The up and down keys are kept in dedicated properties rather than in KeyItem1.
            RedefinedUpKey = upKeyItem;
            RedefinedDownKey = downKeyItem;
        }

        private KeyboardKeyItem _redefinedUpKey;
        public KeyboardKeyItem RedefinedUpKey
        {
            get => _redefinedUpKey;
            set => SetProperty(ref _redefinedUpKey, value);
        }

        private KeyboardKeyItem _redefinedDownKey;
        public KeyboardKeyItem RedefinedDownKey
        {
            get => _redefinedDownKey;
            set => SetProperty(ref _redefinedDownKey, value);
        }

    }

    /// <summary>
    /// SHORTCUTのキー割り当て情報を保持する
    /// </summary>
    public class ShortcutAssignItem : KeyboardAssignItem
    {
        public ShortcutAssignItem()
            : base(ASSIGN_TYPE.SHORTCUT)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ShortcutAssignItem(List<KeyboardKeyItem> redefineds, int maxCount = 3)
            : base(ASSIGN_TYPE.SHORTCUT)
        {
            // Takes at most the first three entries, and a null or short list leaves the rest
            // null. For example, a two-entry list gives KeyItem3 = null, and a fourth entry is
            // ignored.
            KeyItem1 = redefineds?.Count > 0 ? redefineds[0] : null;
            KeyItem2 = redefineds?.Count > 1 ? redefineds[1] : null;
            KeyItem3 = redefineds?.Count > 2 ? redefineds[2] : null;
            // MaxCount is stored as given and is not checked against how many items were copied.
            MaxCount = maxCount;
        }
        private int _maxCount;
        public int MaxCount 
        {
            get => _maxCount;
            set => SetProperty(ref _maxCount, value);
        }

    }


    /// <summary>
    /// MOUSE_BUTTONのキー割り当て情報を保持する
    /// </summary>
    public class MouseButtonAssignItem : KeyboardAssignItem
    {
        public MouseButtonAssignItem()
            : base(ASSIGN_TYPE.MOUSE)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MouseButtonAssignItem(KeyboardKeyItem mouseItem)
            : base(ASSIGN_TYPE.MOUSE)
        {
            KeyItem1 = mouseItem;
        }

    }

    /// <summary>
    /// MEDIA_KEYのキー割り当て情報を保持する
    /// </summary>
    public class MediaKeyAssignItem : KeyboardAssignItem
    {
        public MediaKeyAssignItem()
            : base(ASSIGN_TYPE.MEDIA)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MediaKeyAssignItem(KeyboardKeyItem mediaItem)
            : base(ASSIGN_TYPE.MEDIA)
        {
            KeyItem1 = mediaItem;
        }
    }

    /// <summary>
    /// MACROのキー割り当て情報を保持する
    /// </summary>
    public class MacroAssignKeyItem : KeyboardAssignItem
    {
        public MacroAssignKeyItem()
            : base(ASSIGN_TYPE.MACRO)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MacroAssignKeyItem(KeyboardKeyItem macroItem)
            : base(ASSIGN_TYPE.MACRO)
        {
            KeyItem1 = macroItem;
        }

        /// <summary>
        /// マクロ番号のラベル取得
        /// </summary>
        internal static string GetKeyLabel(PCWidget.Communication.MACRO_KEY target)
        {
            // Casts the enum to its byte value and adds one, so a target whose byte value is 0 is
            // formatted with the number 1 in STR_MACRO_NUMBER.
            return string.Format(Properties.StringResources.STR_MACRO_NUMBER, (byte)target + 1);
        }
    }

}
