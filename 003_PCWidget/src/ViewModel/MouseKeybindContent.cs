/*
 * Supplies the mouse-specific pieces of a key-assignment view model built on
 * KeybindWithSlotContentBase: the four selectable content types, the key or button menus shown for
 * each type, and the factory that turns a button's current parameter into an editable tile value.
 * The constructor hands the content-type list and the static GetKeybindTileKeysContent factory to
 * the base class, then hooks change handlers onto the three key-code slots of the edit value. When
 * the selected content type changes, OnKeybindMenuContentsChanged rebuilds the edit value, either
 * from the codes kept for that type in SelectedKeyCodes or from scratch. GetKeybindMenuContent and
 * GetUserKeyType map a content type to a menu, and a firmware KeyInfoElement to a content type.
 * All menu data except the per-instance shortcut tree is built once in the static constructor and
 * shared by every instance.
 */
using PCWidget.Communication;
using PCWidget.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// The instance field SHORTCUT_MENU_CONTENTS reads the static SHORTCUT_KEYS and
    /// MINI_KEYBOARD_KEYS in its initializer; this is sound only because C# finishes the static
    /// constructor before any instance initializer runs. Each instance gets its own
    /// ObservableCollection copies, but the copies hold the same KeyboardMouseSilkObject references
    /// as the shared static lists. The tree has two top-level entries: an "all" group with four
    /// sub-lists (alphanumeric, symbol, function and shortcut keys), and a "key" group whose single
    /// sub-list is the mini-keyboard layout.
    /// </summary>
    public class MouseKeybindContent : KeybindWithSlotContentBase
    {
        // 定数群
        private static readonly ReadOnlyCollection<EnumItem> CONTENT_TYPES;
        /// <summary>
        /// ショートカット設定キー選択値リスト
        /// </summary>
        protected static readonly ReadOnlyCollection<KeyboardMouseSilkObject> SHORTCUT_KEYS;
        /// <summary>
        /// ミニケーボード設定キー一覧
        /// </summary>
        protected static readonly ReadOnlyCollection<KeyboardMouseSilkObject> MINI_KEYBOARD_KEYS;
        /// <summary>
        /// マウスボタン一覧
        /// </summary>
        private static readonly ObservableCollection<EnumItem> MOUSE_MENU_CONTENTS;
        /// <summary>
        /// メディア群
        /// </summary>
        private static readonly ObservableCollection<EnumItem> MEDIA_MENU_CONTENTS;
        /// <summary>
        /// ショートカット群
        /// </summary>
        private ObservableCollection<KeyValuePair<string,
                                                  ObservableCollection<KeyValuePair<string,
                                                  ObservableCollection<KeyboardMouseSilkObject>>>>>
        SHORTCUT_MENU_CONTENTS = new ObservableCollection<KeyValuePair<string,
                                                             ObservableCollection<KeyValuePair<string,
                                                             ObservableCollection<KeyboardMouseSilkObject>>>>>()
        {
            new KeyValuePair<string,
                ObservableCollection<KeyValuePair<string,
                ObservableCollection<KeyboardMouseSilkObject>>>>
                (StringResources.STR_KEY_ASSIGNMENT_LIST_ALL,
                new ObservableCollection <KeyValuePair<string, ObservableCollection<KeyboardMouseSilkObject>>>
                {
                    new KeyValuePair<string, ObservableCollection<KeyboardMouseSilkObject>>
                      (StringResources.STR_KEY_ASSIGNMENT_LIST_ALL_ALPHANUMERIC, new ObservableCollection<KeyboardMouseSilkObject>(ALPHA_NUMERIC_KEYS)),
                    new KeyValuePair<string, ObservableCollection<KeyboardMouseSilkObject>>
                      (StringResources.STR_KEY_ASSIGNMENT_LIST_ALL_SYMBOL, new ObservableCollection<KeyboardMouseSilkObject>(SYMBOL_KEYS)),
                    new KeyValuePair<string, ObservableCollection<KeyboardMouseSilkObject>>
                      (StringResources.STR_KEY_ASSIGNMENT_LIST_ALL_FN, new ObservableCollection<KeyboardMouseSilkObject>(FUNCTION_KEYS)),
                    new KeyValuePair<string, ObservableCollection<KeyboardMouseSilkObject>>
                      (StringResources.STR_KEY_ASSIGNMENT_LIST_ALL_SHORTCUT, new ObservableCollection<KeyboardMouseSilkObject>(SHORTCUT_KEYS)),
                }),
            new KeyValuePair<string,
                ObservableCollection<KeyValuePair<string,
                ObservableCollection<KeyboardMouseSilkObject>>>>
                (StringResources.STR_KEY_ASSIGNMENT_LIST_KEY,
                new ObservableCollection <KeyValuePair<string, ObservableCollection<KeyboardMouseSilkObject>>>
                {
                    new KeyValuePair<string, ObservableCollection<KeyboardMouseSilkObject>>
                      (StringResources.STR_KEY_ASSIGNMENT_LIST_KEY, new ObservableCollection<KeyboardMouseSilkObject>(MINI_KEYBOARD_KEYS)),
                })
        };

        /// <summary>
        /// MouseKeybindContentCreating
        /// </summary>
        /// <param name="location"></param>
        /// <param name="status"></param>
        /// <param name="action"></param>
        public MouseKeybindContent(BUTTONS location, IKeyboardMouseButtonStatus status, Action<DialogCallbackParam> action)
            : base(new KeyboardMouseSilkObject(location, SILK_TYPES.KEYBIND_TARGET),
                  status, CONTENT_TYPES, action, GetKeybindTileKeysContent)
        {
            // Called once for each of the three key-code slots of whatever CurrentValueContent
            // holds after the base constructor has run, with null in the first position and
            // OnSilkEnumChanged as the handler. The `?.` operator means a null CurrentValueContent
            // passes null for every slot instead of throwing.
            RefleshSilkEnumChangedHandler(null, CurrentValueContent?.KeyCode1Content, OnSilkEnumChanged);
            RefleshSilkEnumChangedHandler(null, CurrentValueContent?.KeyCode2Content, OnSilkEnumChanged);
            RefleshSilkEnumChangedHandler(null, CurrentValueContent?.KeyCode3Content, OnSilkEnumChanged);
        }

        /// <summary>
        /// 内容整理
        /// </summary>
        protected override void SetStatus()
        {
            // The only effect is a PropertyChanged notification, so bindings read
            // IsOKButtonEnabled again. The string has to match the property name exactly, or the
            // OK button's enabled state will not update.
            RaisePropertyChanged("IsOKButtonEnabled");
        }

        /// <summary>
        /// 内容をSelectedContentTypeに応じて再構築
        /// </summary>
        protected override void OnKeybindMenuContentsChanged()
        {
            // The base handling runs first. Only after it has finished is CurrentValueContent
            // replaced, so that the edit value matches the newly selected content type.
            base.OnKeybindMenuContentsChanged();

            // コンテンツ種別が変わるので、現在編集値もそのコンテンツに合うように作り直す。

            if (SelectedKeyCodes.TryGetValue(SelectedContentType, out Dictionary<Slots, Enum> keys)) // 前回編集したことがあるコンテンツならそれを復元して
            {
                // Example: the user picks MOUSE_BUTTON and edits it, switches to COMBINE_KEY, then
                // switches back. If SelectedKeyCodes holds an entry for MOUSE_BUTTON by then, that
                // slot-to-Enum map is passed in here, and the earlier codes come back instead of
                // being reset.
                CurrentValueContent = new MouseKeybindTileKeysContent(SelectedContentType,
                                                                    SILK_TYPES.KEYBIND_CURRENT_EDIT_VALUE, keys);
            }
            else                                            // 初回はターゲットでのデフォルト値の情報で作り直す。
            {
                // Reached when SelectedKeyCodes has no entry for the type. The edit value is then
                // built from the content type alone, with no saved key codes.
                CurrentValueContent = new MouseKeybindTileKeysContent(SelectedContentType,
                                                                      SILK_TYPES.KEYBIND_CURRENT_EDIT_VALUE);
            }
        }

        /// <summary>
        /// キー設定に応じたコンテンツを取得する
        /// </summary>
        /// <param name="contentType">設定コンテンツタイプ</param>
        /// <returns></returns>
        protected override Object GetKeybindMenuContent(USER_KEY_TYPE contentType, MULTI_LANGUAGE language = MULTI_LANGUAGE.US)
        {
            // The return type is Object because the menus have different shapes. The shortcut case
            // returns a nested tree of named groups of key lists; the mouse and media cases return
            // flat EnumItem lists; every other case returns null. The language parameter defaults
            // to US and matters only to the COMBINE_KEY branch.
            switch (contentType)
            {
                case USER_KEY_TYPE.COMBINE_KEY:         // ショートカットキー
                    // This runs on every call, before the tree is returned, so the labels are
                    // brought to the requested language each time. The same instance tree is then
                    // returned on every call rather than a new one.
                    UpdateLanguageSilkObject(language, SHORTCUT_MENU_CONTENTS);
                    return SHORTCUT_MENU_CONTENTS;

                // This static list is shared by all instances and never passed through
                // UpdateLanguageSilkObject. Its Text values are the strings GetSilk returned when
                // the static constructor ran.
                case USER_KEY_TYPE.MOUSE_BUTTON:        // マウスボタン
                    return MOUSE_MENU_CONTENTS;

                // This is the same kind of shared static list as the mouse menu, holding the seven
                // consumer keys. It is also not language-updated here.
                case USER_KEY_TYPE.CONSUMER_KEY:        // メディア群
                    return MEDIA_MENU_CONTENTS;

                // NO_FUNCTION shares the default branch, so any type without a case, STANDARD_KEY
                // included, yields null. Callers must accept a null menu.
                case USER_KEY_TYPE.NO_FUNCTION:         // 機能無効はキー選択メニューが無いので取得できない
                default:
                    return null;
            }
        }

        /// <summary>
        /// 渡されたオブジェクトからコンテンツの種類を取得する
        /// Trational-CとDefinitionに応じて、コンテンツの種類を決めるので、どちらも見る
        /// </summary>
        /// <param name="status"></param>
        /// <returns>キー設定項目</returns>
        protected override USER_KEY_TYPE GetSelectedContentType(IKeyboardMouseButtonStatus status)
        {
            // The `as` cast gives null both when GetCurrentParam returns null and when it returns
            // any type other than MouseParam.KeyInfoElement. Either way, control goes to the
            // STANDARD_KEY branch. A null status would throw here.
            var helper = status.GetCurrentParam() as MouseParam.KeyInfoElement;
            if (helper != null) // KeyInfoElement
            {
                // The decision is delegated to the public static mapper, so this override and any
                // caller outside the class classify a firmware element in the same way.
                return GetUserKeyType(helper);
            }
            else                // KEYINFO
            {
                // STANDARD_KEY is not one of the four entries in CONTENT_TYPES, and
                // GetKeybindMenuContent returns null for it. This fallback therefore selects a
                // type with no menu.
                return USER_KEY_TYPE.STANDARD_KEY;
            }
        }

        /// <summary>
        /// マウス用のファームウェアからの受信データの情報を取得する
        /// </summary>
        /// <param name="element">マウス情報要素</param>
        /// <returns>キー設定項目</returns>
        public static USER_KEY_TYPE GetUserKeyType(MouseParam.KeyInfoElement element)
        {
            // The mapping is: OFF gives NO_FUNCTION; REDEFINED with MOUSE gives MOUSE_BUTTON, with
            // KEYBOARD gives COMBINE_KEY, and with CONSUMER gives CONSUMER_KEY; DEFAULT gives
            // MOUSE_BUTTON. Everything else falls through to STANDARD_KEY. A null element throws
            // when TypeDifinition is read.
            switch (element.TypeDifinition)
            {
                case TYPE_DEFINITION.OFF:
                    {
                        // Trational_C: 機能無効（OFF）
                        return USER_KEY_TYPE.NO_FUNCTION;
                    }
                // Only REDEFINED looks at the second field, KeyType. Each listed KeyType returns
                // at once, and an unlisted one leaves the inner switch with no result.
                case TYPE_DEFINITION.REDEFINED:
                    {
                        switch (element.KeyType)
                        {
                            case KEYCODE_TYPE.MOUSE:
                                {
                                    // Trational_C：再定義(MOUSE)
                                    return USER_KEY_TYPE.MOUSE_BUTTON;
                                }
                            case KEYCODE_TYPE.KEYBOARD:
                                {
                                    // Trational_C：再定義(KEYBOARD)
                                    return USER_KEY_TYPE.COMBINE_KEY;
                                }
                            case KEYCODE_TYPE.CONSUMER:
                                {
                                    // Trational_C：再定義(CONSUMER)
                                    return USER_KEY_TYPE.CONSUMER_KEY;
                                }
                        }
                        // This break exits the outer switch rather than falling into the DEFAULT
                        // case. A REDEFINED element whose KeyType matched none of the three cases
                        // therefore ends at the final return.
                        break;  // RedefinedでKeyTypeがEmptyならキーボード扱いする（その他もEmptyになるのはビルドミスなので同様に処理する）
                    }
                // A firmware default maps to the same type as a redefined mouse button. The dialog
                // therefore opens on the mouse-button menu for a button still at its default.
                case TYPE_DEFINITION.DEFAULT:
                    {
                        // Trational_C：デフォルト
                        return USER_KEY_TYPE.MOUSE_BUTTON;
                    }
            }
            // Reached for REDEFINED with an unmatched KeyType and for any TypeDifinition value
            // other than OFF, REDEFINED or DEFAULT.
            return USER_KEY_TYPE.STANDARD_KEY;
        }

        /// <summary>
        /// 編集値群を取得する
        /// </summary>
        /// <param name="status">ボタンの状態</param>
        /// <returns></returns>
        private static MouseKeybindTileKeysContent GetKeybindTileKeysContent(IKeyboardMouseButtonStatus status, KeybindTileKeysContent previous,
                                                                                                                        Slots selectedSlot, MULTI_LANGUAGE lang)
        {
            // This static factory is handed to the base constructor. It has three outcomes:
            // default parameters when the element is DEFAULT; a copy of the previous content at
            // the selected slot for a keyboard element with a previous value; and otherwise a
            // fresh value built from the current parameter.
            var keyStatus = status.GetCurrentParam() as MouseParam.KeyInfoElement;
            if (keyStatus != null)      // KeyInfoElementの場合は、slotを持つのでそれをキー表示させる
            {
                // For DEFAULT, both previous and selectedSlot are ignored. The tile is built from
                // status.GetDefaultParam(), not from the current parameter.
                if (keyStatus.TypeDifinition == TYPE_DEFINITION.DEFAULT) // マウスでデフォルトはSOCでは無効に設定できないので、Slotを無視する
                {
                    return new MouseKeybindTileKeysContent(status.GetDefaultParam(), SILK_TYPES.KEYBIND_CURRENT_EDIT_VALUE);
                }
                // Both conditions must hold. On the first build, previous is null, so even a
                // keyboard element skips this branch and is built from the current parameter.
                // Mouse and consumer elements never reuse previous.
                if (previous != null && keyStatus.KeyType == KEYCODE_TYPE.KEYBOARD)
                {
                    return  new MouseKeybindTileKeysContent(previous, selectedSlot);
                }
            }
            // This is the common exit. It covers a current parameter that is not a KeyInfoElement,
            // a KeyInfoElement whose KeyType is not KEYBOARD, and a keyboard element with no
            // previous value.
            return new MouseKeybindTileKeysContent(status.GetCurrentParam(), SILK_TYPES.KEYBIND_CURRENT_EDIT_VALUE);
        }

        /// <summary>
        /// Runs once, before the first instance is created or a static member is used, and fills
        /// every static readonly list. SHORTCUT_KEYS holds twenty tiles that mix STANDARD_KEY codes
        /// with KEYCODE_MODIFY modifiers, so the list is not limited to one enum. Each
        /// MINI_KEYBOARD_KEYS entry pairs a USB_KEY_LOCATION_TABLE position with the key code that
        /// tile sends, in the row order of the mini-keyboard.
        /// </summary>
        static MouseKeybindContent()
        {
            // The four entries appear in this order: mouse, key, media, none. The Values are the
            // USER_KEY_TYPE cases that GetKeybindMenuContent handles, plus NO_FUNCTION. Each Text
            // is read from StringResources once, at static construction, and is not read again
            // later.
            CONTENT_TYPES = new ReadOnlyCollection<EnumItem>(
                new EnumItem[]
                {
                    new EnumItem
                    {
                        Text = StringResources.STR_KEY_ASSIGNMENT_ACTION_MOUSE,
                        Value = USER_KEY_TYPE.MOUSE_BUTTON,
                    },
                    new EnumItem
                    {
                        Text = StringResources.STR_KEY_BUTTON_ASSIGNMENT_KEY,
                        Value = USER_KEY_TYPE.COMBINE_KEY,
                    },
                    new EnumItem
                    {
                        Text = StringResources.STR_KEY_ASSIGNMENT_ACTION_MEDIA,
                        Value = USER_KEY_TYPE.CONSUMER_KEY,
                    },
                    new EnumItem
                    {
                        Text = StringResources.STR_KEY_ASSIGNMENT_ACTION_NONE,
                        Value = USER_KEY_TYPE.NO_FUNCTION,
                    }
                }
            );

            // ショートカットキー タイル数は確定なので最初に生成
            SHORTCUT_KEYS = new ReadOnlyCollection<KeyboardMouseSilkObject>(new KeyboardMouseSilkObject[]
            {
                new KeyboardMouseSilkObject(STANDARD_KEY.BACKSPACE, SILK_TYPES.KEYBIND_KEY_LIST), // BackSpace
                new KeyboardMouseSilkObject(STANDARD_KEY.DEL, SILK_TYPES.KEYBIND_KEY_LIST), // Delete (SOFが無いので一旦SOCでの名前のまま)
                new KeyboardMouseSilkObject(STANDARD_KEY.INSERT, SILK_TYPES.KEYBIND_KEY_LIST), // Insert
                new KeyboardMouseSilkObject(STANDARD_KEY.HOME, SILK_TYPES.KEYBIND_KEY_LIST), // Home
                new KeyboardMouseSilkObject(STANDARD_KEY.END, SILK_TYPES.KEYBIND_KEY_LIST), // End
                new KeyboardMouseSilkObject(STANDARD_KEY.PGUP, SILK_TYPES.KEYBIND_KEY_LIST), // Page Up
                new KeyboardMouseSilkObject(STANDARD_KEY.PGDN, SILK_TYPES.KEYBIND_KEY_LIST), // Page Down (SOFに無いのでSOCでの名前のまま)
                new KeyboardMouseSilkObject(STANDARD_KEY.PRINT, SILK_TYPES.KEYBIND_KEY_LIST), // Print Screen (SOF無いので一旦SOCの名前使用)
                new KeyboardMouseSilkObject(STANDARD_KEY.PAUSE, SILK_TYPES.KEYBIND_KEY_LIST), // Pause
                new KeyboardMouseSilkObject(STANDARD_KEY.TAB, SILK_TYPES.KEYBIND_KEY_LIST), // Tab (タブ)
                new KeyboardMouseSilkObject(STANDARD_KEY.CAP, SILK_TYPES.KEYBIND_KEY_LIST), // Caps (大文字)
                new KeyboardMouseSilkObject(KEYCODE_MODIFY.L_SHIFT, SILK_TYPES.KEYBIND_KEY_LIST), // L_Shift
				new KeyboardMouseSilkObject(KEYCODE_MODIFY.R_SHIFT, SILK_TYPES.KEYBIND_KEY_LIST), // R_Shift
				new KeyboardMouseSilkObject(KEYCODE_MODIFY.L_CTRL, SILK_TYPES.KEYBIND_KEY_LIST), // Ctrl (SOFに無いのでSOCでの名前のまま)
				new KeyboardMouseSilkObject(KEYCODE_MODIFY.R_CTRL, SILK_TYPES.KEYBIND_KEY_LIST), // Ctrl (SOFに無いのでSOCでの名前のまま)
				new KeyboardMouseSilkObject(KEYCODE_MODIFY.L_ALT, SILK_TYPES.KEYBIND_KEY_LIST), // Alt (SOFに無いのでSOCでの名前のまま)
                new KeyboardMouseSilkObject(KEYCODE_MODIFY.R_ALT, SILK_TYPES.KEYBIND_KEY_LIST), // Alt (SOFに無いのでSOCでの名前のまま)
                new KeyboardMouseSilkObject(KEYCODE_MODIFY.L_WIN, SILK_TYPES.KEYBIND_KEY_LIST), // Win (SOFに無いのでSOCでの名前のまま)
                new KeyboardMouseSilkObject(STANDARD_KEY.NUM_LOCK, SILK_TYPES.KEYBIND_KEY_LIST), // Num Lock
                new KeyboardMouseSilkObject(STANDARD_KEY.ENTER, SILK_TYPES.KEYBIND_KEY_LIST), // Enter
            });

            // ミニキーボード
            MINI_KEYBOARD_KEYS = new ReadOnlyCollection<KeyboardMouseSilkObject>(new KeyboardMouseSilkObject[]
            {
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.ESC             , STANDARD_KEY.ESC            , SILK_TYPES.KEYBIND_MINIKEY),// ESC
				new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.F1              , STANDARD_KEY.F1             , SILK_TYPES.KEYBIND_MINIKEY), // F1
				new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.F2              , STANDARD_KEY.F2             , SILK_TYPES.KEYBIND_MINIKEY), // F2
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.F3              , STANDARD_KEY.F3             , SILK_TYPES.KEYBIND_MINIKEY), // F3
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.F4              , STANDARD_KEY.F4             , SILK_TYPES.KEYBIND_MINIKEY), // F4
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.F5              , STANDARD_KEY.F5             , SILK_TYPES.KEYBIND_MINIKEY), // F5
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.F6              , STANDARD_KEY.F6             , SILK_TYPES.KEYBIND_MINIKEY), // F6
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.F7              , STANDARD_KEY.F7             , SILK_TYPES.KEYBIND_MINIKEY), // F7
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.F8              , STANDARD_KEY.F8             , SILK_TYPES.KEYBIND_MINIKEY), // F8
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.F9              , STANDARD_KEY.F9             , SILK_TYPES.KEYBIND_MINIKEY), // F9
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.F10             , STANDARD_KEY.F10            , SILK_TYPES.KEYBIND_MINIKEY), // F10
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.F11             , STANDARD_KEY.F11            , SILK_TYPES.KEYBIND_MINIKEY), // F11
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.F12             , STANDARD_KEY.F12            , SILK_TYPES.KEYBIND_MINIKEY), // F12
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.TILDE           , STANDARD_KEY.REVERSE_SINGLE_QUOTE          , SILK_TYPES.KEYBIND_MINIKEY), // Tile ~(SOCは、`〜)
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.NUM_1           , STANDARD_KEY.ALPHANUMERIC_1 , SILK_TYPES.KEYBIND_MINIKEY), // Num 1
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.NUM_2           , STANDARD_KEY.ALPHANUMERIC_2 , SILK_TYPES.KEYBIND_MINIKEY), // Num 2
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.NUM_3           , STANDARD_KEY.ALPHANUMERIC_3 , SILK_TYPES.KEYBIND_MINIKEY), // Num 3
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.NUM_4           , STANDARD_KEY.ALPHANUMERIC_4 , SILK_TYPES.KEYBIND_MINIKEY), // Num 4
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.NUM_5           , STANDARD_KEY.ALPHANUMERIC_5 , SILK_TYPES.KEYBIND_MINIKEY), // Num 5
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.NUM_6           , STANDARD_KEY.ALPHANUMERIC_6 , SILK_TYPES.KEYBIND_MINIKEY), // Num 6
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.NUM_7           , STANDARD_KEY.ALPHANUMERIC_7 , SILK_TYPES.KEYBIND_MINIKEY), // Num 7
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.NUM_8           , STANDARD_KEY.ALPHANUMERIC_8 , SILK_TYPES.KEYBIND_MINIKEY), // Num 8
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.NUM_9           , STANDARD_KEY.ALPHANUMERIC_9 , SILK_TYPES.KEYBIND_MINIKEY), // Num 9
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.NUM_0           , STANDARD_KEY.ALPHANUMERIC_0 , SILK_TYPES.KEYBIND_MINIKEY), // Num 0
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.MINUS           , STANDARD_KEY.MINUS                , SILK_TYPES.KEYBIND_MINIKEY), // -
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.PLUS            , STANDARD_KEY.EQUALS               , SILK_TYPES.KEYBIND_MINIKEY), // + SOFないので+指定
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.BACKSPACE       , STANDARD_KEY.BACKSPACE      , SILK_TYPES.KEYBIND_MINIKEY), // BackSpace
				new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.DELETE          , STANDARD_KEY.DEL            , SILK_TYPES.KEYBIND_MINIKEY), // Delete SOCではDEL
				new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.TAB             , STANDARD_KEY.TAB            , SILK_TYPES.KEYBIND_MINIKEY), // Tab
				new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.Q               , STANDARD_KEY.Q              , SILK_TYPES.KEYBIND_MINIKEY), // Q
				new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.W               , STANDARD_KEY.W              , SILK_TYPES.KEYBIND_MINIKEY), // W
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.E               , STANDARD_KEY.E              , SILK_TYPES.KEYBIND_MINIKEY), // E
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.R               , STANDARD_KEY.R              , SILK_TYPES.KEYBIND_MINIKEY), // R
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.T               , STANDARD_KEY.T              , SILK_TYPES.KEYBIND_MINIKEY), // T
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.Y               , STANDARD_KEY.Y              , SILK_TYPES.KEYBIND_MINIKEY), // Y
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.U               , STANDARD_KEY.U              , SILK_TYPES.KEYBIND_MINIKEY), // U
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.I               , STANDARD_KEY.I              , SILK_TYPES.KEYBIND_MINIKEY), // I
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.O               , STANDARD_KEY.O              , SILK_TYPES.KEYBIND_MINIKEY), // O
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.P               , STANDARD_KEY.P              , SILK_TYPES.KEYBIND_MINIKEY), // P
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.BRACKET_LEFT    , STANDARD_KEY.BRACKET_LEFT   ,  SILK_TYPES.KEYBIND_MINIKEY), // [
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.BRACKET_RIGHT   , STANDARD_KEY.BRACKET_RIGHT , SILK_TYPES.KEYBIND_MINIKEY), // ]
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.BACK_SLASH      , STANDARD_KEY.BACK_SLASH    , SILK_TYPES.KEYBIND_MINIKEY), // ＼（¥）
				new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.INSERT          , STANDARD_KEY.INSERT         , SILK_TYPES.KEYBIND_MINIKEY), // Insert
				new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.CAP             , STANDARD_KEY.CAP            , SILK_TYPES.KEYBIND_MINIKEY), // Caps
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.A               , STANDARD_KEY.A              , SILK_TYPES.KEYBIND_MINIKEY), // A
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.S               , STANDARD_KEY.S              , SILK_TYPES.KEYBIND_MINIKEY), // S
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.D               , STANDARD_KEY.D              , SILK_TYPES.KEYBIND_MINIKEY), // D
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.F               , STANDARD_KEY.F              , SILK_TYPES.KEYBIND_MINIKEY), // F
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.G               , STANDARD_KEY.G              , SILK_TYPES.KEYBIND_MINIKEY), // G
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.H               , STANDARD_KEY.H              , SILK_TYPES.KEYBIND_MINIKEY), // H
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.J               , STANDARD_KEY.J              , SILK_TYPES.KEYBIND_MINIKEY), // J
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.K               , STANDARD_KEY.K              , SILK_TYPES.KEYBIND_MINIKEY), // K
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.L               , STANDARD_KEY.L              , SILK_TYPES.KEYBIND_MINIKEY), // L
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.SEMICOLON       , STANDARD_KEY.SEMICOLON      , SILK_TYPES.KEYBIND_MINIKEY), //;
				new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.QUOTE           , STANDARD_KEY.QUOTE          , SILK_TYPES.KEYBIND_MINIKEY), // '
				new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.ENTER           , STANDARD_KEY.ENTER          , SILK_TYPES.KEYBIND_MINIKEY), // Enter
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.PAGE_UP         , STANDARD_KEY.PGUP           , SILK_TYPES.KEYBIND_MINIKEY), // PgUp SOCのキー取る
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.SHIFT_L         , KEYCODE_MODIFY.L_SHIFT      , SILK_TYPES.KEYBIND_MINIKEY), // L_Shift
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.Z               , STANDARD_KEY.Z              , SILK_TYPES.KEYBIND_MINIKEY), // Z
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.X               , STANDARD_KEY.X              , SILK_TYPES.KEYBIND_MINIKEY), // X
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.C               , STANDARD_KEY.C              , SILK_TYPES.KEYBIND_MINIKEY), // C
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.V               , STANDARD_KEY.V              , SILK_TYPES.KEYBIND_MINIKEY), // V
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.B               , STANDARD_KEY.B              , SILK_TYPES.KEYBIND_MINIKEY), // B
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.N               , STANDARD_KEY.N              , SILK_TYPES.KEYBIND_MINIKEY), // N
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.M               , STANDARD_KEY.M              , SILK_TYPES.KEYBIND_MINIKEY), // M
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.COMMA           , STANDARD_KEY.COMMA          , SILK_TYPES.KEYBIND_MINIKEY), // ,
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.PERIOD          , STANDARD_KEY.PERIOD         , SILK_TYPES.KEYBIND_MINIKEY), // .
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.SLASH           , STANDARD_KEY.SLASH          , SILK_TYPES.KEYBIND_MINIKEY), // /
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.SHIFT_R         , KEYCODE_MODIFY.R_SHIFT      , SILK_TYPES.KEYBIND_MINIKEY), // R_Shift
				new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.ARROW_UP        , STANDARD_KEY.UP_ARROW       , SILK_TYPES.KEYBIND_MINIKEY), // Up
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.PAGE_DOWN       , STANDARD_KEY.PGDN           , SILK_TYPES.KEYBIND_MINIKEY), // PgDn SOCのキー取る
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.CTRL_L          , KEYCODE_MODIFY.L_CTRL       , SILK_TYPES.KEYBIND_MINIKEY), // Ctrl (SOFに無いのでSOCでの名前のまま)
				new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.WIN_L           , KEYCODE_MODIFY.L_WIN        , SILK_TYPES.KEYBIND_MINIKEY), // Win (SOFに無いのでSOCでの名前のまま)
				new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.ALT_L           , KEYCODE_MODIFY.L_ALT        , SILK_TYPES.KEYBIND_MINIKEY), // Alt (SOFに無いのでSOCでの名前のまま)
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.SPACE           , STANDARD_KEY.SPACE          , SILK_TYPES.KEYBIND_MINIKEY), // Space
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.ALT_R           , KEYCODE_MODIFY.R_ALT        , SILK_TYPES.KEYBIND_MINIKEY), // Alt (SOFに無いのでSOCでの名前のまま)
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.CTRL_R          , KEYCODE_MODIFY.R_CTRL       , SILK_TYPES.KEYBIND_MINIKEY), // Ctrl (SOFに無いのでSOCでの名前のまま)
				new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.ARROW_LEFT      , STANDARD_KEY.L_ARROW      , SILK_TYPES.KEYBIND_MINIKEY), // Left
				new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.ARROW_DOWN      , STANDARD_KEY.DN_ARROW       , SILK_TYPES.KEYBIND_MINIKEY), // Down
                new MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE.ARROW_RIGHT     , STANDARD_KEY.R_ARROW        , SILK_TYPES.KEYBIND_MINIKEY), // Right
            });

            // マウスボタン編集用
            MOUSE_MENU_CONTENTS = new ObservableCollection<EnumItem>(new EnumItem[]
            {
                new EnumItem
                {
                    // GetSilk's result is cast with `as string`, so a label that is not a string
                    // leaves Text null instead of throwing. The five mouse buttons keep this fixed
                    // order in the menu.
                    Text = KeyboardMouseSilkObjects.GetSilk(KEYCODE_MOUSE.MOUSE_CLICK_LEFT) as string,
                    Value = KEYCODE_MOUSE.MOUSE_CLICK_LEFT,
                },
                new EnumItem
                {
                    Text = KeyboardMouseSilkObjects.GetSilk(KEYCODE_MOUSE.MOUSE_CLICK_RIGHT) as string,
                    Value = KEYCODE_MOUSE.MOUSE_CLICK_RIGHT,
                },
                new EnumItem
                {
                    Text = KeyboardMouseSilkObjects.GetSilk(KEYCODE_MOUSE.MOUSE_CLICK_MID) as string,
                    Value = KEYCODE_MOUSE.MOUSE_CLICK_MID,
                },
                new EnumItem
                {
                    Text = KeyboardMouseSilkObjects.GetSilk(KEYCODE_MOUSE.MOUSE_CLICK_BUTTON4) as string,
                    Value = KEYCODE_MOUSE.MOUSE_CLICK_BUTTON4,
                },
                new EnumItem
                {
                    Text = KeyboardMouseSilkObjects.GetSilk(KEYCODE_MOUSE.MOUSE_CLICK_BUTTON5) as string,
                    Value = KEYCODE_MOUSE.MOUSE_CLICK_BUTTON5,
                },
             });

            // メディア編集用
            MEDIA_MENU_CONTENTS = new ObservableCollection<EnumItem>(new EnumItem[]
            {
                new EnumItem
                {
                    // The seven consumer-key entries follow the same pattern as the mouse list:
                    // each label is fetched once through GetSilk and cast with `as string`. These
                    // labels are never refreshed afterwards.
                    Text = KeyboardMouseSilkObjects.GetSilk(KEYCODE_CONSUMER.PLAY_PAUSE) as string,
                    Value = KEYCODE_CONSUMER.PLAY_PAUSE,
                },
                new EnumItem
                {
                    Text = KeyboardMouseSilkObjects.GetSilk(KEYCODE_CONSUMER.STOP) as string,
                    Value = KEYCODE_CONSUMER.STOP,
                },
                new EnumItem
                {
                    Text = KeyboardMouseSilkObjects.GetSilk(KEYCODE_CONSUMER.PRE_TRACK) as string,
                    Value = KEYCODE_CONSUMER.PRE_TRACK,
                },
                new EnumItem
                {
                    Text = KeyboardMouseSilkObjects.GetSilk(KEYCODE_CONSUMER.NEXT_TRACK) as string,
                    Value = KEYCODE_CONSUMER.NEXT_TRACK,
                },
                new EnumItem
                {
                    Text = KeyboardMouseSilkObjects.GetSilk(KEYCODE_CONSUMER.MUTE) as string,
                    Value = KEYCODE_CONSUMER.MUTE,
                },
                new EnumItem
                {
                    Text = KeyboardMouseSilkObjects.GetSilk(KEYCODE_CONSUMER.VOL_INC) as string,
                    Value = KEYCODE_CONSUMER.VOL_INC,
                },
                new EnumItem
                {
                    Text = KeyboardMouseSilkObjects.GetSilk(KEYCODE_CONSUMER.VOL_DEC) as string,
                    Value = KEYCODE_CONSUMER.VOL_DEC,
                },
            });
        }
    }
}
