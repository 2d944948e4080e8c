/*
 * Converts mouse button settings between the device's per-button records (a type definition, a key
 * type and two key-code bytes) and the editable assign items the key-binding screen shows, and
 * converts them back again. Incoming profiles are decoded by CreateAssignSettingItems through
 * CreateMouseAssignItem and CreateRedefinedMouseAssignItem. Edits are kept to at most three
 * modifier keys and one standard key by UpdateSelectKeyInfo and UpdateAssignKeyEnable.
 * SetDeviceUpdateItem encodes the result through CreateUpdateInfo and SetDeviceKeyCode, or falls
 * back to the hardware default. LAYOUT and DefaultMouseSettings are static and shared by every
 * instance, so the constructor that takes a MouseCommunication must run before any method that
 * reads them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using PCWidget.Communication;
using static PCWidget.Communication.MouseParam;
using PCWidget.Model;
using PCWidget.View;
using static PCWidget.View.MouseAssign;
using PCWidget.ViewModel;
using PCWidget.Utility;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// マウスキーバインド設定
    /// </summary>
    internal class MouseKeybindSettings : KeybindSettings
    {
        /// <summary>
        /// 修飾キーの最大設定数
        /// </summary>
        private const int MOD_KEY_MAX = 3;

        /// <summary>
        /// 標準キーの最大設定数
        /// </summary>
        private const int STANDARD_KEY_MAX = 1;

        /// <summary>
        /// デバイス側のキーなし値
        /// </summary>
        private const byte DEVICE_EMPTY_CODE = 0xFF;

        /// <summary>
        /// 無効設定のアサインタイプ値
        /// </summary>
        private const byte EMPTY_ASSIGN_TYPE_VALUE = 15;

        /// <summary>
        /// マウス設定レイアウト
        /// </summary>
        private static MouseLayout LAYOUT { get; set; }

        /// <summary>
        /// マウス初期設定値
        /// </summary>
        private static ButtonsKeyInfo DefaultMouseSettings { get; set; }

        /// <summary>
        /// メインキーのリスト
        /// </summary>
        private List<SettingsKeyItem> _mouseSettingItems = new List<SettingsKeyItem>();

        /// <summary>
        /// マウスキーバインド設定
        /// </summary>
        public MouseKeybindSettings() { }

        /// <summary>
        /// マウスキーバインド設定
        /// </summary>
        public MouseKeybindSettings(MouseCommunication communication)
        {
            // Stores the hardware defaults in a static property, so the most recently constructed
            // instance decides the defaults that every instance uses in DefaultAssignItem,
            // SetDeviceUpdateItem and GetDefaultValue.
            DefaultMouseSettings = communication.MouseParam.defaultButtonInfo;
            // A fresh layout replaces the shared static one; the parameterless constructor leaves
            // both statics as they are.
            LAYOUT = new MouseLayout();
        }

        /// <summary>
        /// 割り当て済み設定項目を作成する
        /// </summary>
        /// <param name="currentProfile">現在のプロファイル</param>
        public override void CreateAssignSettingItems(KeyboardMouseProfile currentProfile)
        {
            // Profiles that are not MouseProfile are ignored, and the existing list is then left
            // unchanged rather than cleared.
            if (currentProfile is MouseProfile mouseProfile)
            {
                // The list is rebuilt from scratch on each call, so items from an earlier profile
                // don't survive a profile switch.
                AllAssignedkeySettingItems.Clear();

                foreach (var setting in mouseProfile.KeyAssignSettings)
                {
                    // A button counts as changed whenever the device record is OFF or REDEFINED;
                    // only DEFAULT leaves IsChanged false.
                    var changeKeyAssign = setting.Value.TypeDifinition != TYPE_DEFINITION.DEFAULT;

                    // Looks up the button's main-layout entry so that its BeforeLabel can label
                    // the left-hand default item and its KeyCode can drive the DEFAULT mapping.
                    MouseLayoutInfo? mouseLayout = LAYOUT.MainLayout.Get(setting.Key);

                    // Each entry pairs the button itself, sized KEY_E28, with the decoded
                    // assignment, and gives no third argument.
                    AllAssignedkeySettingItems.Add(new AssignedKeySettingItem(
                        new MouseKeyItem(new MouseLayoutInfo(setting.Key, mouseLayout.BeforeLabel, true, KEYSIZE.KEY_E28, KeybindDeviceType.Mouse), false, false)
                        { IsChanged = changeKeyAssign }, CreateMouseAssignItem(mouseLayout, setting), null)
                    );
                }
            }
        }

        /// <summary>
        /// [初期値に戻す]でするアサイン設定
        /// </summary>
        /// <param name="selectedKeyItem">選択中のキー</param>
        /// <exception cref="ArgumentException"></exception>
        public override KeyItem CreateAssignDefaultKeyItem(KeyItem selectedKeyItem)
        {
            // Works on a deep copy, so the selected item passed in keeps its current label and
            // size.
            if (selectedKeyItem.DeepCopyWithImage() is MouseKeyItem mouseKeyItem)
            {
                MouseLayoutInfo? keyLayout = mouseKeyItem.KeyLayoutInfo as MouseLayoutInfo;
                // Restores the button's layout label so that the returned item shows the button
                // rather than its current assignment.
                mouseKeyItem.KeyLayoutInfo.KeyLabels[0].Label = keyLayout?.BeforeLabel;
                mouseKeyItem.KeyLayoutInfo.AssignKeySize = KEYSIZE.KEY_E28;
                return mouseKeyItem;
            }
            else
            {
                // Only mouse key items can be reset here; any other KeyItem type is rejected.
                throw new ArgumentException("KeyItem 設定誤り->[selectedKeyItem]");
            }
        }

        /// <summary>
        /// マウス割り当て設定をアサインアイテムへ
        /// </summary>
        private static AssignItem CreateMouseAssignItem(MouseLayoutInfo layoutInfo
            , KeyValuePair<BUTTONS, KeyInfoElement> settings)
        {
            // Chooses how to decode a device record from its type definition: OFF becomes a
            // disabled item, DEFAULT the button's own mouse action, and REDEFINED is decoded by
            // key type.
            switch (settings.Value.TypeDifinition)
            {
                case TYPE_DEFINITION.OFF:
                    // A disabled button still carries KeyCode1 as a standard-key code, but with an
                    // empty label.
                    return new MouseKeyAssignItem(new MouseKeyItem(new MouseLayoutInfo((STANDARD_KEY)settings.Value.KeyCode1, string.Empty, false, KEYSIZE.KEY_E28, KeybindDeviceType.Mouse), false, false), ASSIGN_TYPE.DISABLE);
                case TYPE_DEFINITION.DEFAULT:
                    // The default action is the MOUSE_SELECT_TYPE whose numeric value equals the
                    // button's layout KeyCode; Enum.ToObject does not check that this value is
                    // defined.
                    MOUSE_SELECT_TYPE type = (MOUSE_SELECT_TYPE)Enum.ToObject(typeof(MOUSE_SELECT_TYPE), layoutInfo.KeyCode);
                    string label = type.ToName();
                    return new MouseKeyAssignItem(new MouseKeyItem(new MouseLayoutInfo(type, label, false, KEYSIZE.LIST_LABEL, KeybindDeviceType.Mouse), false, false), ASSIGN_TYPE.MOUSE);
                case TYPE_DEFINITION.REDEFINED:
                    // Redefined records are decoded further by their key type.
                    return CreateRedefinedMouseAssignItem(settings);
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// 再定義済みアサインアイテム作成
        /// </summary>
        /// <exception cref="NotImplementedException"></exception>
        private static AssignItem CreateRedefinedMouseAssignItem(KeyValuePair<BUTTONS, KeyInfoElement> settings)
        {
            // Each key type stores its payload differently in KeyCode1 and KeyCode2; the decoding
            // here is the inverse of SetDeviceKeyCode.
            switch (settings.Value.KeyType)
            {
                case KEYCODE_TYPE.KEYBOARD:
                    KEYCODE_MODIFY modify1 = KEYCODE_MODIFY.EMPTY;
                    KEYCODE_MODIFY modify2 = KEYCODE_MODIFY.EMPTY;
                    KEYCODE_MODIFY modify3 = KEYCODE_MODIFY.EMPTY;
                    // For keyboard records, KeyCode1 holds the modifier flags combined into one
                    // byte and KeyCode2 holds the standard key.
                    KEYCODE_MODIFY deviceValue = (KEYCODE_MODIFY)settings.Value.KeyCode1;

                    // The flags are tested in a fixed order, left Ctrl, Shift, Alt and Win and
                    // then the right-hand ones, and each hit fills the next free slot. Only the
                    // first three flags that are found are kept.
                    SetTargetModifyKeyCode(KEYCODE_MODIFY.L_CTRL, ref deviceValue, ref modify1, ref modify2, ref modify3);
                    SetTargetModifyKeyCode(KEYCODE_MODIFY.L_SHIFT, ref deviceValue, ref modify1, ref modify2, ref modify3);
                    SetTargetModifyKeyCode(KEYCODE_MODIFY.L_ALT, ref deviceValue, ref modify1, ref modify2, ref modify3);
                    SetTargetModifyKeyCode(KEYCODE_MODIFY.L_WIN, ref deviceValue, ref modify1, ref modify2, ref modify3);

                    SetTargetModifyKeyCode(KEYCODE_MODIFY.R_CTRL, ref deviceValue, ref modify1, ref modify2, ref modify3);
                    SetTargetModifyKeyCode(KEYCODE_MODIFY.R_SHIFT, ref deviceValue, ref modify1, ref modify2, ref modify3);
                    SetTargetModifyKeyCode(KEYCODE_MODIFY.R_ALT, ref deviceValue, ref modify1, ref modify2, ref modify3);
                    SetTargetModifyKeyCode(KEYCODE_MODIFY.R_WIN, ref deviceValue, ref modify1, ref modify2, ref modify3);


                    List<MouseKeyItem> mouseKeyItems = new List<MouseKeyItem>();
                    KeyboardLayoutInfo? keyboardLayoutInfo;
                    // Each filled modifier slot is turned into a shortcut-layout entry and
                    // appended in slot order.
                    if (KEYCODE_MODIFY.EMPTY != modify1)
                    {
                        keyboardLayoutInfo = LAYOUT.AssignShortcutLayout.Get(modify1);
                        mouseKeyItems.Add(new MouseKeyItem(new MouseLayoutInfo(keyboardLayoutInfo, false), false, false));
                    }

                    if (KEYCODE_MODIFY.EMPTY != modify2)
                    {
                        keyboardLayoutInfo = LAYOUT.AssignShortcutLayout.Get(modify2);
                        mouseKeyItems.Add(new MouseKeyItem(new MouseLayoutInfo(keyboardLayoutInfo, false), false, false));
                    }

                    // Resetting here stops the layout that was looked up for modify2 from being
                    // appended a second time at the end when neither a third modifier nor a
                    // standard key exists.
                    keyboardLayoutInfo = null;
                    if (KEYCODE_MODIFY.EMPTY != modify3)
                    {
                        keyboardLayoutInfo = LAYOUT.AssignShortcutLayout.Get(modify3);
                    }
                    else if (byte.MaxValue != settings.Value.KeyCode2)
                    {
                        // The standard key is read only when a third modifier slot is empty, so
                        // with three modifiers KeyCode2 is never decoded. byte.MaxValue in
                        // KeyCode2 means no standard key.
                        STANDARD_KEY keyCode = (STANDARD_KEY)settings.Value.KeyCode2;
                        // Casting through byte keeps only the low eight bits of the code before
                        // the lookups.
                        STANDARD_KEY standardKey = (STANDARD_KEY)(byte)keyCode;
                        // The layouts are searched in a fixed order (basic characters, function,
                        // symbol, key, shortcut), and the first one that knows the code supplies
                        // the entry.
                        if (LAYOUT.AssignBasicCharacterLayout.Get(standardKey) != null)
                        {
                            keyboardLayoutInfo = LAYOUT.AssignBasicCharacterLayout.Get(standardKey);
                        }
                        else if (LAYOUT.AssignFunctionLayout.Get(standardKey) != null)
                        {
                            keyboardLayoutInfo = LAYOUT.AssignFunctionLayout.Get(standardKey);
                        }
                        else if (LAYOUT.AssignSymbolLayout.Get(standardKey) != null)
                        {
                            keyboardLayoutInfo = LAYOUT.AssignSymbolLayout.Get(standardKey);
                        }
                        else if (LAYOUT.AssignKeyLayout.Get(standardKey) != null)
                        {
                            keyboardLayoutInfo = LAYOUT.AssignKeyLayout.Get(standardKey);
                        }
                        else if (LAYOUT.AssignShortcutLayout.Get(standardKey) != null)
                        {
                            keyboardLayoutInfo = LAYOUT.AssignShortcutLayout.Get(standardKey);
                        }
                        else
                        {
                            // A standard-key code that none of the five layouts know makes
                            // decoding fail for the whole profile.
                            throw new NotImplementedException();
                        }
                    }
                    if (keyboardLayoutInfo != null)
                    {
                        mouseKeyItems.Add(new MouseKeyItem(new MouseLayoutInfo(keyboardLayoutInfo, false), false, false));
                    }

                    // The list holds zero to three items: modifiers in flag order, then either a
                    // third modifier or the standard key.
                    return new MouseKeyboardAssignItem(mouseKeyItems, 3);
                case KEYCODE_TYPE.MOUSE:
                    // For mouse records, KeyCode1 is the MOUSE_SELECT_TYPE value itself, and its
                    // display name becomes the label.
                    MOUSE_SELECT_TYPE mouseType = (MOUSE_SELECT_TYPE)settings.Value.KeyCode1;

                    return new MouseKeyAssignItem(new MouseKeyItem(new MouseLayoutInfo(mouseType, mouseType.ToName(), false, KEYSIZE.LIST_LABEL, KeybindDeviceType.Mouse), false, false), ASSIGN_TYPE.MOUSE);
                case KEYCODE_TYPE.CONSUMER:
                    // Consumer codes span two bytes with KeyCode1 as the low byte; for example
                    // KeyCode1 0x34 and KeyCode2 0x12 give 0x1234. SetDeviceKeyCode splits the
                    // value the same way.
                    MEDIA_SELECT_TYPE mediaType = (MEDIA_SELECT_TYPE)(settings.Value.KeyCode1 | settings.Value.KeyCode2 << 8);

                    return new MouseMediaKeyAssignItem(new MouseKeyItem(new MouseLayoutInfo(mediaType, mediaType.ToName(), false, KEYSIZE.LIST_LABEL, KeybindDeviceType.Mouse), false, false));
                case KEYCODE_TYPE.EMPTY:
                    // An EMPTY key type decodes exactly like an OFF definition, to a disabled
                    // item.
                    return new MouseKeyAssignItem(new MouseKeyItem(new MouseLayoutInfo((STANDARD_KEY)settings.Value.KeyCode1, string.Empty, false, KEYSIZE.KEY_E28, KeybindDeviceType.Mouse), false, false), ASSIGN_TYPE.DISABLE);
                default:
                    // Key types not listed here have no decoded form and abort the whole profile
                    // load.
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// 修飾キー対象取得
        /// </summary>
        private static void SetTargetModifyKeyCode(KEYCODE_MODIFY condition, ref KEYCODE_MODIFY deviceValue
            , ref KEYCODE_MODIFY modify1, ref KEYCODE_MODIFY modify2, ref KEYCODE_MODIFY modify3)
        {
            // なし設定であること
            if (deviceValue.HasFlag(KEYCODE_MODIFY.EMPTY))
            {
                // When every bit of EMPTY is present in the device byte, all three slots take the
                // device no-key value and the other flags are not examined.
                modify1 = modify2 = modify3 = (KEYCODE_MODIFY)DEVICE_EMPTY_CODE;
            }
            // 条件の有無
            else if (deviceValue.HasFlag(condition))
            {
                // 設定有であること
                modify3 = (modify1 != KEYCODE_MODIFY.EMPTY && modify2 != KEYCODE_MODIFY.EMPTY && modify3 == KEYCODE_MODIFY.EMPTY) ? condition : modify3;
                // The three assignments run from slot 3 down to slot 1, so a single flag fills
                // only the first free slot. For example, with Ctrl then Shift set, the first call
                // fills slot 1 with L_CTRL and the second call puts L_SHIFT in slot 2. Running
                // them from slot 1 up would copy one flag into all three slots.
                modify2 = (modify1 != KEYCODE_MODIFY.EMPTY && modify2 == KEYCODE_MODIFY.EMPTY) ? condition : modify2;
                // Slot 1 is assigned last so that the slot 2 and slot 3 tests above still see its
                // earlier value.
                modify1 = (modify1 == KEYCODE_MODIFY.EMPTY) ? condition : modify1;
            }
        }

        /// <summary>
        /// メインキーのリストを作成する
        /// </summary>
        public override void CreateMainKeyLayout()
        {
            // Builds one STANDARD settings item for each button in the shared main layout.
            List<SettingsKeyItem> mouseLayoutKeyItem = new List<SettingsKeyItem>(
                LAYOUT.MainLayout.Select(layoutinfo => new SettingsKeyItem(new MouseKeyItem(layoutinfo, false, false), KEY_LIST_FUNCTION_TYPE.STANDARD))
            );

            // Replaces the list instance, so callers that still hold the old list from
            // GetTargetMainKeySettings no longer see later flag updates.
            _mouseSettingItems = new List<SettingsKeyItem>(mouseLayoutKeyItem);
        }

        /// <summary>
        /// 現在のプロファイルで表示されているアサインボタンの設定を取得
        /// </summary>
        public override IEnumerable<AssignedKeySettingItem> FilteredAssignList()
        {
            // Walks every assigned button and normalizes its keyboard slots and UI flags before
            // the copy is returned.
            foreach (var assignKey in AllAssignedkeySettingItems)
            {
                // Every entry must have a default item, because its layout is needed to find the
                // matching main-layout button.
                if (assignKey.DefaultItem == null)
                {
                    throw new NotSupportedException("DefaultItemがNull");
                }

                if (assignKey.AssignItem is MouseKeyboardAssignItem mouseAssignItem)
                {
                    // Compacts the keyboard slots: modifiers come first, sorted by key code, then
                    // the standard key. Empty slots drop out.
                    var sortItem = SortAssignKeyboardKeyItem(mouseAssignItem.GetKeyItemList(true));

                    // Slots beyond the compacted count become null; for example, two kept keys
                    // leave KeyItem3 null.
                    mouseAssignItem.KeyItem1 = 0 < sortItem.Count ? sortItem[0] : null;
                    mouseAssignItem.KeyItem2 = 1 < sortItem.Count ? sortItem[1] : null;
                    mouseAssignItem.KeyItem3 = 2 < sortItem.Count ? sortItem[2] : null;
                }

                KeyLayoutInfo layoutInfo = assignKey.DefaultItem.KeyLayoutInfo;
                if (layoutInfo is MouseLayoutInfo mousellayoutInfo)
                {
                    // Finds the main-layout button with the same KeyCode so the left-hand list
                    // reflects this button's selected, editing, changed and deleting state.
                    SettingsKeyItem? changeItem = _mouseSettingItems.FirstOrDefault(i => (i.Item?.KeyLayoutInfo as MouseLayoutInfo)?.KeyCode == mousellayoutInfo.KeyCode);
                    if (changeItem != null)
                    {
                        // Copies the four state flags so the main list and the assigned list stay
                        // in step.
                        changeItem.Item.IsChanged = assignKey.DefaultItem.IsChanged;
                        changeItem.Item.IsSelected = assignKey.DefaultItem.IsSelected;
                        changeItem.Item.IsEditing = assignKey.DefaultItem.IsEditing;
                        changeItem.Item.IsDeleting = assignKey.DefaultItem.IsDeleting;
                    }
                }
            }
            // Callers receive a deep copy, so changes they make do not reach
            // AllAssignedkeySettingItems, whereas the slot compaction above has already changed
            // the originals.
            return AllAssignedkeySettingItems.DeepCopyWithImage().ToList();

            // Orders one keyboard assignment's keys for display and for the device. For example,
            // the slots [A, L_SHIFT, L_CTRL] become the two modifiers ordered by key code,
            // followed by A.
            static List<MouseKeyItem> SortAssignKeyboardKeyItem(List<KeyItem> redefinedKeys)
            {
                List<MouseKeyItem> sortItem = new List<MouseKeyItem>();
                List<MouseKeyItem> modifiedKeys = new List<MouseKeyItem>();
                MouseKeyItem? standardKeys = null;

                foreach (var key in redefinedKeys.Cast<MouseKeyItem>())
                {
                    // Empty slots are skipped, so gaps between keys disappear.
                    if (key.IsEmpty(true) == false)
                    {
                        if (IsMkKeySelect(key.KeyLayoutInfo) == true)
                        {
                            modifiedKeys.Add(key);
                        }
                        else
                        {
                            // Only one standard key is kept; when more than one is present, the
                            // last one in slot order wins.
                            standardKeys = key;
                        }
                    }
                }

                // Modifiers are ordered by their numeric key code, not by the slot they were
                // entered in.
                var mods = modifiedKeys.OrderBy(mk => mk.KeyLayoutInfo.KeyCode);
                sortItem.AddRange(mods);
                if (standardKeys != null)
                {
                    sortItem.Add(standardKeys);
                }

                return sortItem;
            }
        }

        /// <summary>
        /// メインキー表示レイアウト取得
        /// </summary>
        /// <returns>レイアウトリスト</returns>
        public override IEnumerable<IEnumerable<SettingsKeyItem>> GetAllLayerKeySettings()
        {
            // Mouse settings have only one layer, so the result is a single-element sequence that
            // wraps the same list instance.
            return ([_mouseSettingItems]);
        }

        /// <summary>
        /// レイアウト取得
        /// </summary>
        public override MainLayout GetKeyboardLayout() => LAYOUT;

        /// <summary>
        /// アサインタイプのリストを作成する
        /// </summary>
        public override IEnumerable<AssignTypeInfo> CreateAssignTypeList()
            => Enum.GetValues<ASSIGN_TYPE>().Where(a =>
                    {
                        // Reads the DisplayAttribute on the enum field by reflection; values
                        // without one are excluded.
                        DisplayAttribute? att = a.GetType().GetField(a.ToString())?.GetCustomAttribute<DisplayAttribute>();
                        // An empty GroupName means the type is shared by every device, and a
                        // GroupName that contains "Mouse" marks it as valid for mice; the
                        // survivors are sorted by their declared order.
                        return att != null && (string.IsNullOrEmpty(att.GroupName) || 0 <= att.GroupName.IndexOf("Mouse"));
                    }).OrderBy(a => a.GetOrder()).Select(type => new AssignTypeInfo(new Assign(type)));

        /// <summary>
        /// レイアウト情報からアサイン項目を作成する
        /// </summary>
        /// <exception cref="NotImplementedException"></exception>
        public override AssignItem CreateAssignItemFromLayoutInfo(KeyLayoutInfo info, byte assignTypeValue, KEYBOARD_LAYER layer, PROFILE currentProfileNo)
        {
            // Enum.ToObject accepts any byte, so an undefined value reaches the default branch and
            // throws there.
            ASSIGN_TYPE assignType = (ASSIGN_TYPE)Enum.ToObject(typeof(ASSIGN_TYPE), assignTypeValue);

            switch (assignType)
            {
                case ASSIGN_TYPE.KEYBOARD:
                    // A new keyboard assignment starts with one blank selected-style key slot.
                    return new MouseKeyboardAssignItem(new List<MouseKeyItem>() { MouseKeyItem.DefaultKeyItemInstance(true, KEYSIZE.KEY_E28) }, 3);
                case ASSIGN_TYPE.MOUSE:
                    // Starts from the default mouse-button entry.
                    return new MouseKeyAssignItem(MouseKeyItem.DefaultButtonInstance(), ASSIGN_TYPE.MOUSE);
                case ASSIGN_TYPE.MEDIA:
                    // New media assignments start on PLAY_PAUSE so that there is always a valid
                    // selection.
                    return new MouseMediaKeyAssignItem(new MouseKeyItem(new MouseLayoutInfo(MEDIA_SELECT_TYPE.PLAY_PAUSE, MEDIA_SELECT_TYPE.PLAY_PAUSE.ToName(), false, KEYSIZE.LIST_LABEL, KeybindDeviceType.Mouse), false, false));
                case ASSIGN_TYPE.DISABLE:
                    // The disabled item uses an unselected blank key item.
                    return new MouseKeyAssignItem(MouseKeyItem.DefaultKeyItemInstance(false, KEYSIZE.KEY_E28), ASSIGN_TYPE.DISABLE);
                case ASSIGN_TYPE.DEFAULT:
                    // Choosing DEFAULT gives the same blank mouse item as MOUSE; the actual
                    // hardware default is applied later by DefaultAssignItem.
                    return new MouseKeyAssignItem(MouseKeyItem.DefaultButtonInstance(), ASSIGN_TYPE.MOUSE);
                default:
                    throw new NotImplementedException($"TargetLayer 想定外->{assignType}");
            }
        }

        /// <summary>
        /// デフォルト項目の型確認
        /// </summary>
        /// <exception cref="ArgumentException"></exception>
        private static void CheckDefaultItemType(AssignedKeySettingItem checkItem)
        {
            // Type.GetType returns null for a name it can't resolve, so such a name fails this
            // check just as a wrong type does.
            Type? targetType = Type.GetType(checkItem.DefaultItem.KeyLayoutInfo.ValueTypeName);
            if (typeof(BUTTONS) != targetType)
            {
                throw new ArgumentException($"DefaultItem設定不備({checkItem.DefaultItem.KeyLayoutInfo.ValueTypeName})");
            }
        }

        /// <summary>
        /// 指定したレイアウト層にDefault(デフォルト)のキーでアサイン情報を更新
        /// </summary>
        /// <param name="profile">プロファイル</param>
        /// <param name="editingItem">編集している割当項目</param>
        /// <param name="layer">対象キーボードレイヤー</param>
        /// <exception cref="ArgumentException"></exception>
        public override void DefaultAssignItem(PROFILE profile, AssignedKeySettingItem editingItem, KEYBOARD_LAYER layer = KEYBOARD_LAYER.STANDARD)
        {
            // Validates first, because the button identity below is read from the default item's
            // KeyCode.
            CheckDefaultItemType(editingItem);

            // Keeps only the low byte of the layout key code to form the BUTTONS value.
            BUTTONS targetButton = (BUTTONS)(byte)editingItem.DefaultItem.KeyLayoutInfo.KeyCode;
            // Fetches the hardware default record for this profile and button from the shared
            // DefaultMouseSettings.
            KeyValuePair<BUTTONS, KeyInfoElement> defualtMouseKeySetting = GetDefaultMouseKeySetting(profile, targetButton);
            if (editingItem.DefaultItem == null)
            {
                throw new NotSupportedException("DefaultItemがNull");
            }
            if (editingItem.DefaultItem.KeyLayoutInfo is MouseLayoutInfo layerInfo)
            {
                // Decodes the hardware default with the same code path used for profiles loaded
                // from the device.
                if (CreateMouseAssignItem(layerInfo, defualtMouseKeySetting) is MouseAssignItem item)
                {
                    // The type is set to MOUSE whatever the decoded item's kind, and
                    // EditedSettings keeps the raw default record for the device update.
                    item.TypeInfo = new AssignTypeInfo(new Assign(ASSIGN_TYPE.MOUSE));
                    item.EditedSettings = defualtMouseKeySetting;
                    editingItem.AssignItem = item;
                }

                // Clears the changed mark on the button even when the decoded item is not a
                // MouseAssignItem.
                editingItem.DefaultItem.IsChanged = false;
            }
        }

        /// <summary>
        /// 指定したキーボードレイヤーのメインキーの設定項目を取得
        /// </summary>
        /// <param name="layer">対象キーボードレイヤー</param>
        /// <returns>キーの設定項目を</returns>
        public override IEnumerable<SettingsKeyItem> GetTargetMainKeySettings(KEYBOARD_LAYER layer)
        {
            // All layers share one list, and the same instance is returned rather than a copy.
            return (_mouseSettingItems);
        }

        /// <summary>
        /// マウスのデフォルト設定取得
        /// </summary>
        private static KeyValuePair<BUTTONS, KeyInfoElement> GetDefaultMouseKeySetting(PROFILE currentProfileNo, BUTTONS targetButton)
            => DefaultMouseSettings.FirstOrDefault(s => s.Key == currentProfileNo).Value.FirstOrDefault(e => e.Key == targetButton);

        /// <summary>
        /// アサイン可能なキーリストの作成
        /// </summary>
        /// <param name="listType">表示対象のアサインリストタイプ</param>
        /// <param name="assignTypeValue">アサインタイプ値</param>
        /// <exception cref="NotImplementedException"></exception>
        public override IEnumerable<SettingsKeyItem> SetListKeySetting(ASSIGN_KEY_LIST_TYPE listType, byte assignTypeValue)
        {
            // Picks the assignable key set for the chosen tab; other list types are not supported
            // for mice.
            KeyboardLayouts<KeyboardLayoutInfo, Enum> targetLayouts = listType switch
            {
                ASSIGN_KEY_LIST_TYPE.ALPHABET_NUMERIC => GetKeyboardLayout().AssignBasicCharacterLayout,
                ASSIGN_KEY_LIST_TYPE.SYMBOL => GetKeyboardLayout().AssignSymbolLayout,
                ASSIGN_KEY_LIST_TYPE.SHORTCUT => GetKeyboardLayout().AssignShortcutLayout,
                ASSIGN_KEY_LIST_TYPE.FUNCTION => GetKeyboardLayout().AssignFunctionLayout,
                _ => throw new NotImplementedException()
            };

            return KeybindSettingViewModel.SortedLayoutKeyList(targetLayouts.Select(info =>
            {
                // Entries marked INHERITANCE take the function type of the layout they belong to,
                // so later filters by MK or STANDARD classify them correctly.
                return new SettingsKeyItem(new KeyboardKeyItem(info, false, false), (KEY_LIST_FUNCTION_TYPE.INHERITANCE == info.FunctionType ? targetLayouts.FunctionType : info.FunctionType));
            }));
        }

        /// <summary>
        /// キー設定が必要かチェックする
        /// </summary>
        /// <param name="info">情報取得</param>
        /// <param name="assignTypeValue">アサインタイプ値</param>
        /// <returns>設定が必要な場合True、必要ない場合False</returns>
        public override bool NeedKeySetting(KeyLayoutInfo info, byte assignTypeValue)
        {
            // マウスの場合すべて必要
            return true;
        }

        /// <summary>
        /// マウス情報作成
        /// </summary>
        public override IEnumerable<MouseInfo> CreateMouseList()
        {
            ObservableCollection<MouseInfo> list = new ObservableCollection<MouseInfo>();
            // Mouse actions are listed in their declared display order.
            foreach (MOUSE_SELECT_TYPE type in Enum.GetValues<MOUSE_SELECT_TYPE>().OrderBy(a => a.GetOrder()))
            {
                list.Add(new MouseInfo(type));
            }
            return list;
        }

        /// <summary>
        /// マクロ情報作成
        /// </summary>
        public override IEnumerable<MacroInfo> CreateMacroList()
        {
            ObservableCollection<MacroInfo> list = new ObservableCollection<MacroInfo>();
            // Macros are listed in ascending enum value order.
            foreach (MACRO_KEY type in Enum.GetValues<MACRO_KEY>().OrderBy(a => a))
            {
                list.Add(new MacroInfo(type));
            }
            return list;
        }

        /// <summary>
        /// メディア情報作成
        /// </summary>
        public override IEnumerable<MediaInfo> CreateMediaList()
        {
            ObservableCollection<MediaInfo> list = new ObservableCollection<MediaInfo>();
            // Media actions are listed in their declared display order.
            foreach (MEDIA_SELECT_TYPE type in Enum.GetValues<MEDIA_SELECT_TYPE>().OrderBy(a => a.GetOrder()))
            {
                list.Add(new MediaInfo(type));
            }
            return list;
        }

        /// <summary>
        /// アサインタイプの項目変更対象チェック
        /// </summary>
        /// <param name="selected">対象選択アサインタイプ</param>
        /// <param name="editingItem">対象編集アイテム</param>
        /// <param name="isChanged">変更済みの判定をするか</param>
        /// <returns>true: 変更対象/false: 対象外</returns>
        public override bool NeedItemChange(AssignTypeInfo selected, AssignedKeySettingItem editingItem, bool isChanged = false)
        {
            // With isChanged set, the decision also looks at the assignment as it was before
            // editing began.
            if (isChanged)
            {
                MouseAssignItem? beforeItem = editingItem?.AssignBeforeChangeItem as MouseAssignItem;
                switch ((ASSIGN_TYPE)selected?.AssignType.Value!)
                {
                    case ASSIGN_TYPE.MEDIA:
                        return true;
                    case ASSIGN_TYPE.MOUSE:
                        return true;
                    case ASSIGN_TYPE.DISABLE:
                        // DISABLE and DEFAULT count as a change only when the type stored in the
                        // before-change item differs from the selected one; a missing
                        // before-change item counts as different.
                        return beforeItem?.TypeInfo?.AssignType.Value == beforeItem?.TypeInfo?.AssignType.Value &&
                            beforeItem?.TypeInfo?.AssignType.Value != selected?.AssignType.Value;
                    case ASSIGN_TYPE.DEFAULT:
                        return beforeItem?.TypeInfo?.AssignType.Value == beforeItem?.TypeInfo?.AssignType.Value &&
                            beforeItem?.TypeInfo?.AssignType.Value != selected?.AssignType.Value;
                    default:
                        return false;
                }
            }
            else
            {
                // Without the changed check, only MEDIA, MOUSE and DISABLE trigger an item change.
                switch ((ASSIGN_TYPE)selected?.AssignType.Value!)
                {
                    case ASSIGN_TYPE.MEDIA:
                        return true;
                    case ASSIGN_TYPE.MOUSE:
                        return true;
                    case ASSIGN_TYPE.DISABLE:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// ボリュームのデフォルト設定判定
        /// </summary>
        public override bool IsVolumeDefaultSetting(AssignItem target, KEYBOARD_LAYER layer, PROFILE currentProfileNo)
        {
            // Mice have no volume assignment, so nothing is ever reported as a volume default.
            return false;
        }

        /// <summary>
        /// 選択中のアサイン対象AssignItemの「ModKey」の更新処理
        /// </summary>
        /// <param name="editingItem">編集中のアサイン項目</param>
        /// <param name="updateItem">更新対象のModKey</param>
        public override void UpdateSelectKeyInfo(AssignedKeySettingItem editingItem, KeyboardKeyItem updateItem)
        {
            // Only keyboard-type assignments have per-slot modifier and standard keys to update.
            if (editingItem.AssignItem.TypeInfo.AssignType.Value == (byte)ASSIGN_TYPE.KEYBOARD)
            {
                if (editingItem.AssignItem is MouseKeyboardAssignItem mouseAssignItem)
                {
                    // Wraps the clicked key in a mouse layout so that its type name can be
                    // compared with the slot limits.
                    MouseKeyItem checkItem = new MouseKeyItem(new MouseLayoutInfo(updateItem, false), false, false);

                    // 更新キー判定
                    bool isChange1 = IsUpdateKeyItem(mouseAssignItem.KeyItem1, mouseAssignItem.GetKeyItemList(true), checkItem.KeyLayoutInfo.ValueTypeName);
                    bool isChange2 = IsUpdateKeyItem(mouseAssignItem.KeyItem2, mouseAssignItem.GetKeyItemList(true), checkItem.KeyLayoutInfo.ValueTypeName);
                    bool isChange3 = IsUpdateKeyItem(mouseAssignItem.KeyItem3, mouseAssignItem.GetKeyItemList(true), checkItem.KeyLayoutInfo.ValueTypeName);

                    // Each isChange flag is true only for a slot that is currently selected and
                    // whose key kind is still within its limit. A click on a key that is already
                    // selected deselects it and blanks the slot; otherwise the key is written into
                    // the selected slot.
                    if (updateItem.IsSelected)
                    {
                        // 選択解除時にキー情報を選択していない情報に初期化
                        mouseAssignItem.KeyItem1 = (isChange1 == true) ? MouseKeyItem.DefaultKeyItemInstance(true, KEYSIZE.KEY_E28) : mouseAssignItem.KeyItem1;
                        mouseAssignItem.KeyItem2 = (isChange2 == true) ? MouseKeyItem.DefaultKeyItemInstance(true, KEYSIZE.KEY_E28) : mouseAssignItem.KeyItem2;
                        mouseAssignItem.KeyItem3 = (isChange3 == true) ? MouseKeyItem.DefaultKeyItemInstance(true, KEYSIZE.KEY_E28) : mouseAssignItem.KeyItem3;

                        return;
                    }

                    // The written key is marked selected, so the slot stays focused after the
                    // update.
                    checkItem.IsSelected = true;
                    // 選択してキー情報を更新
                    mouseAssignItem.KeyItem1 = isChange1 ? checkItem : mouseAssignItem.KeyItem1;
                    mouseAssignItem.KeyItem2 = isChange2 ? checkItem : mouseAssignItem.KeyItem2;
                    mouseAssignItem.KeyItem3 = isChange3 ? checkItem : mouseAssignItem.KeyItem3;
                }
            }
        }

        /// <summary>
        /// 対象のキーのアイテム更新確認
        /// </summary>
        /// <param name="keyItem">キー情報</param>
        /// <param name="editedItems">設定済み入力行キー情報</param>
        /// <param name="ValueTypeName">レイアウト情報の型名称</param>
        private static bool IsUpdateKeyItem(KeyItem? keyItem, List<KeyItem> editedItems, string ValueTypeName)
        {
            // A slot is updated only if it is a selected MouseKeyItem; null or other item types
            // never are.
            bool flag = false;

            if (keyItem is MouseKeyItem mouseKeyItem)
            {
                if (mouseKeyItem.IsSelected && ShouldKeyItemAdd(editedItems, ValueTypeName))
                {
                    flag = true;
                }
            }
            return flag;
        }

        /// <summary>
        /// 対象のKey情報が更新対象か
        /// </summary>
        /// <param name="keyItemList">設定済み入力行キー情報</param>
        /// <param name="valueTypeName">対象キーレイアウト情報の型名称</param>
        /// <returns>更新の場合True/追加の場合False</returns>
        private static bool ShouldKeyItemAdd(List<KeyItem> keyItemList, string valueTypeName)
        {
            // 可否判定
            bool flag = false;
            // Without a type name the key kind is unknown, so nothing is updated.
            if (string.IsNullOrEmpty(valueTypeName))
            {
                // キー情報の型がない場合は処理終了
                return flag;
            }

            (int modifyKeyCount, int standardKeyCount) = GetMouseSelectKeyCount(keyItemList);
            // The key's kind, modifier or standard, decides which limit applies.
            bool checkModify = IsMkKeySelect(valueTypeName);

            // The limits use "at most", so a full set can still be replaced. For example, with
            // three modifiers already set, 3 >= 3 still allows a modifier to be written into the
            // selected slot, and one standard key still allows the standard key to be swapped.
            if (checkModify && MOD_KEY_MAX >= modifyKeyCount)
            {
                // 更新するのでtrue
                flag = true;
            }
            else if (!checkModify && STANDARD_KEY_MAX >= standardKeyCount)
            {
                // 更新するのでtrue
                flag = true;
            }

            return flag;
        }

        /// <summary>
        /// 渡されたキー設定リストをすべて操作不可にする
        /// </summary>
        /// <param name="keyboardLayouts">アサイン項目を操作不可する対象キー項目リスト</param>
        private static void UpdateAssignKeyAllDisable(IEnumerable<Tuple<ASSIGN_KEY_LIST_TYPE, LayoutSettingInfo>> keyboardLayouts)
        {
            // Collects modifier entries and standard or inheritance entries from every supplied
            // tab and disables them all.
            foreach (var enableItem in keyboardLayouts.Select(tuple => tuple.Item2?.SettingKeyItems)
                .SelectMany(layout => CreateTargetItems(layout, KEY_LIST_FUNCTION_TYPE.MK)
                .Concat(CreateTargetItems(layout, KEY_LIST_FUNCTION_TYPE.STANDARD | KEY_LIST_FUNCTION_TYPE.INHERITANCE))))
            {
                // Disabling is a reset; UpdateAssignKeyEnable turns the allowed entries back on
                // afterwards.
                enableItem.Item.IsEnabled = false;
            }
        }

        /// <summary>
        /// 選択中のアサイン対象AssignItemの編集可能なキーを更新
        /// </summary>
        /// <param name="editingItem">編集中のアサイン項目</param>
        /// <param name="keyboardLayouts">アサイン項目の編集可能/不可能を判定するキー項目情報</param>
        public override void UpdateAssignKeyEnable(AssignedKeySettingItem editingItem, IEnumerable<Tuple<ASSIGN_KEY_LIST_TYPE, LayoutSettingInfo>> keyboardLayouts)
        {
            // For non-keyboard assignments the key tabs are left exactly as they were.
            if (editingItem.AssignItem.TypeInfo.AssignType.Value == (byte)ASSIGN_TYPE.KEYBOARD)
            {
                // 初期化
                UpdateAssignKeyAllDisable(keyboardLayouts);

                // Everything starts disabled, and keys are re-enabled below only when a keyboard
                // slot is selected and the key count is within MaxCount.
                MouseKeyboardAssignItem? assignItem = editingItem.AssignItem as MouseKeyboardAssignItem;

                if (assignItem != null)
                {
                    // 判定対象リスト
                    List<SettingsKeyItem> mkTargetItems = new List<SettingsKeyItem>();
                    List<SettingsKeyItem> standardTargetItems = new List<SettingsKeyItem>();
                    // 編集可能/編集不能リスト
                    List<SettingsKeyItem> editableTargetItems = new List<SettingsKeyItem>();
                    List<SettingsKeyItem> unEditableTargetItems = new List<SettingsKeyItem>();

                    // 有効な戻りキーが1つ以上あり、キーコンビネーションの最大数以内の場合のみアサイン可能キーの処理をする
                    if (assignItem.IsSelectedKeyItem() && assignItem.MaxCount >= assignItem.GetKeyItemCount())
                    {
                        // Settingタブ、SpecialKeyタブからModifyKeyを探す
                        keyboardLayouts.Select(tuple => tuple.Item2?.SettingKeyItems)
                        .ToList().ForEach(layout => mkTargetItems.AddRange(CreateTargetItems(layout, KEY_LIST_FUNCTION_TYPE.MK)));

                        // Character、Shortcut、FunctionからStandardKeyを探す
                        keyboardLayouts.Select(tuple => tuple.Item2?.SettingKeyItems)
                        .ToList().ForEach(layout => standardTargetItems.AddRange(
                            CreateTargetItems(layout, KEY_LIST_FUNCTION_TYPE.STANDARD | KEY_LIST_FUNCTION_TYPE.INHERITANCE)));

                        // 選択中のキー項目を取得
                        MouseKeyItem? keyItem1 = assignItem.GetKeyItemList(false).FirstOrDefault(keyItem => keyItem.IsSelected) as MouseKeyItem;

                        (int currentModCount, int currentStandardCount) = GetMouseSelectKeyCount(assignItem.GetKeyItemList(true));

                        // 選択中以外で設定済みの修飾キーを編集不可にする
                        if (currentModCount > 0)
                        {
                            // Modifiers used in other slots are moved to the disabled set so that
                            // the same modifier can't be entered twice. The modifier in the
                            // selected slot stays editable, so it can be replaced.
                            foreach (var item in assignItem.GetKeyItemList(true).Cast<MouseKeyItem>())
                            {
                                // IsMkKeySelect decides the modifier kind from the layout's value
                                // type name.
                                if (IsMkKeySelect(item?.KeyLayoutInfo) == true && item != keyItem1)
                                {
                                    // Finds the tab entry by matching key code.
                                    var targetItem = mkTargetItems.FirstOrDefault(i => i.Item.KeyLayoutInfo.KeyCode == item.KeyLayoutInfo.KeyCode);
                                    mkTargetItems.Remove(targetItem);
                                    unEditableTargetItems.Add(targetItem);
                                }
                            }
                        }

                        // 選択中の枠にキーがない場合
                        if (keyItem1 != null && keyItem1.IsEmpty(true) == true)
                        {
                            // そのキーの種別とコンビネーションの最大に達しているかで更新

                            // Modキーを設定できるか確認
                            if (currentModCount < MOD_KEY_MAX)
                            {
                                // 最大数に達してなければ編集可能の項目へ Modkey設定可能
                                editableTargetItems.AddRange(mkTargetItems);
                            }
                            else
                            {
                                // 最大数に達してる場合は編集不可能の項目へ
                                unEditableTargetItems.AddRange(mkTargetItems);
                            }

                            // 標準のキーを設定できるか確認
                            if (currentStandardCount < STANDARD_KEY_MAX)
                            {
                                // 最大数に達してなければ編集可能の項目へ
                                editableTargetItems.AddRange(standardTargetItems);
                            }
                            else
                            {
                                // 最大数に達してる場合は編集不可能の項目へ
                                unEditableTargetItems.AddRange(standardTargetItems);
                            }
                        }
                        // 選択中の枠にキーがある場合
                        else if (keyItem1 != null && keyItem1.IsEmpty(true) != true)
                        {
                            // キー情報がある場合、入力したキーの種類の総数で判定
                            // 最大に達してない場合かつ現在の設定対象キーが標準キーの場合、編集可能項目
                            if (currentModCount <= MOD_KEY_MAX)
                            {
                                // 最大数に達してなければ編集可能の項目へ
                                editableTargetItems.AddRange(mkTargetItems);
                            }
                            else
                            {
                                // 最大数に達してる場合は編集不可能の項目へ
                                unEditableTargetItems.AddRange(mkTargetItems);
                            }

                            // When the selected slot already holds a key, standard keys stay
                            // enabled if that key is itself a standard key (a swap) or if it is a
                            // modifier and no standard key exists yet. For example, with [L_CTRL,
                            // A] and L_CTRL selected, standard keys are disabled because A already
                            // fills the single standard slot.
                            if ((currentStandardCount <= STANDARD_KEY_MAX && IsMkKeySelect(keyItem1.KeyLayoutInfo) == false)
                                || (currentStandardCount == 0 && IsMkKeySelect(keyItem1.KeyLayoutInfo) == true)) // (ない場合Modify判定をしてしまうためのケア)
                            {
                                // 最大数に達してなければ編集可能の項目へ
                                // 最大数に達してなく、現在の設定対象キーが修飾キーの場合、編集可能項目(ない場合Modify判定をしてしまうためのケア)
                                editableTargetItems.AddRange(standardTargetItems);
                            }
                            else
                            {
                                // 最大数に達してる場合は編集不可能の項目へ
                                unEditableTargetItems.AddRange(standardTargetItems);
                            }
                        }
                    }

                    // 編集不可項目の操作不可処理
                    foreach (var target in unEditableTargetItems)
                    {
                        // Disabled entries are applied first.
                        target.Item.IsEnabled = false;
                    }

                    // 編集可項目の操作可処理
                    foreach (var target in editableTargetItems)
                    {
                        // Enabled entries are applied last, so an entry that appears in both lists
                        // ends up enabled.
                        target.Item.IsEnabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// ショートカットアイテムのクリア
        /// </summary>
        /// <param name="editingItem">編集中の項目</param>
        public override void ClearShortcutItem(AssignedKeySettingItem editingItem)
        {
            // Only keyboard-type assignments have shortcut slots to clear; other items are left
            // untouched.
            if (editingItem.AssignItem is MouseKeyboardAssignItem mouseKeyboardAssignItem)
            {
                // Clears the slots and drops the changed mark, so the cleared item doesn't count
                // as an edit.
                mouseKeyboardAssignItem.ClearAllKeyItem();
                mouseKeyboardAssignItem.IsItemChanged = false;
            }
        }

        /// <summary>
        /// 選択中のアサイン対象AssignItemの選択キーのキー情報を更新
        /// </summary>
        /// <param name="editingItem">編集中のアサイン項目</param>
        /// <param name="changeItem">選択に変更するアイテム</param>
        /// <param name="updateFlag">フィールド未選択状態の挙動変更</param>
        /// <param name="keyboardLayouts">アサイン項目の編集可能/不可能を判定するキー項目情報</param>
        public override void ChangeSelectedKeyItem(AssignedKeySettingItem editingItem, KeyItem changeItem
            , IEnumerable<Tuple<ASSIGN_KEY_LIST_TYPE, LayoutSettingInfo>> keyboardLayouts, bool? updateFlag = default)
        {
            // Selection moves across all three slots; any changeItem that is not a MouseKeyItem is
            // passed on as null.
            if (editingItem.AssignItem is MouseAssignItem assignItem)
            {
                // A null updateItem, together with updateFlag, lets UpdateSelectedKeyItem handle
                // the case where nothing is chosen.
                MouseKeyItem? updateItem = (changeItem is MouseKeyItem) ? (MouseKeyItem)changeItem : null;
                // Each slot is given the same item, so at most the matching slot keeps its
                // selection.
                KeybindSettingViewModel.UpdateSelectedKeyItem(updateItem, assignItem.KeyItem1, updateFlag);
                KeybindSettingViewModel.UpdateSelectedKeyItem(updateItem, assignItem.KeyItem2, updateFlag);
                KeybindSettingViewModel.UpdateSelectedKeyItem(updateItem, assignItem.KeyItem3, updateFlag);

                // 選択中のキー情報を取得し、レイアウト情報と比較、同等の場合対象レイアウトボタンを選択状態に
                SelectLayoutButton(assignItem, keyboardLayouts);
            }
        }

        /// <summary>
        /// 選択中のキー情報を取得し、レイアウト情報と比較、同等の場合対象レイアウトボタンを選択状態に
        /// </summary>
        /// <param name="assignItem">対象アサイン項目</param>
        /// <param name="keyboardLayouts">判定対象のキー項目情報</param>
        private static void SelectLayoutButton(AssignItem assignItem, IEnumerable<Tuple<ASSIGN_KEY_LIST_TYPE, LayoutSettingInfo>> keyboardLayouts)
        {
            KeyItem? selectedkeyItem = null;

            // Only keyboard-type assignments have a selectable slot, and the first selected slot
            // in order 1, 2, 3 wins.
            if (assignItem is MouseKeyboardAssignItem basicAssignItem)
            {
                if (basicAssignItem.KeyItem1 != null && basicAssignItem.KeyItem1.IsSelected == true)
                {
                    selectedkeyItem = basicAssignItem.KeyItem1;
                }
                else if (basicAssignItem.KeyItem2 != null && basicAssignItem.KeyItem2.IsSelected == true)
                {
                    selectedkeyItem = basicAssignItem.KeyItem2;
                }
                else if (basicAssignItem.KeyItem3 != null && basicAssignItem.KeyItem3.IsSelected == true)
                {
                    selectedkeyItem = basicAssignItem.KeyItem3;
                }
            }

            // With no selected slot, which includes every non-keyboard assignment, every layout
            // button is unselected.
            if (selectedkeyItem == null)
            {
                // 選択キー情報がなかった場合キー選択状態を解除する
                KeybindSettingViewModel.AllUnSelectLayoutButton(keyboardLayouts);
                return;
            }

            // Highlights the tab button whose type name and key code match the selected slot's
            // key.
            KeybindSettingViewModel.SelectLayoutButton(keyboardLayouts, selectedkeyItem.KeyLayoutInfo.ValueTypeName, selectedkeyItem.KeyLayoutInfo.KeyCode);
        }

        /// <summary>
        /// 項目が変更中(新規追加中、編集中)でボタンが確定になっているか
        /// </summary>
        /// <param name="editingItem">対象項目</param>
        public override bool IsChangedAssignItem(AssignedKeySettingItem editingItem)
        {
            // Each branch checks one assign-item kind; any other kind reports no change.
            bool isChange = false;

            // 項目が変更中で確定になっているか
            if (editingItem.AssignItem is MouseKeyAssignItem mouseKeyAssignItem)
            {
                // A mouse assignment with no usable key is never treated as ready to confirm.
                if (mouseKeyAssignItem.KeyItem1 == null || mouseKeyAssignItem.KeyItem1?.IsEmpty(false) == true)
                {
                    return false;
                }

                // When a before-change item of the same kind exists, the keys are compared with
                // it; otherwise the single-item check decides.
                if (editingItem.AssignBeforeChangeItem is MouseKeyAssignItem beforeMouseItem)
                {
                    isChange = KeybindSettingViewModel.IsAssignKeyChanged(mouseKeyAssignItem.KeyItem1, beforeMouseItem.KeyItem1);
                }
                else
                {
                    isChange = KeybindSettingViewModel.IsAssignKeyChanged(mouseKeyAssignItem.KeyItem1);
                }
            }
            else if (editingItem.AssignItem is MouseKeyboardAssignItem mouseKeyboardAssignItem)
            {
                // 1つでも変更されていたらtrue
                if (editingItem.AssignBeforeChangeItem is MouseKeyboardAssignItem beforeKeyboardItem
                    && beforeKeyboardItem.GetKeyItemCount() == mouseKeyboardAssignItem.GetKeyItemCount())
                {
                    // Slots are compared position by position only when the before and after key
                    // counts match; any one differing slot makes the item changed.
                    isChange = IsKeyboardAssignKeyChanged(mouseKeyboardAssignItem.KeyItem1, beforeKeyboardItem.KeyItem1)
                        || IsKeyboardAssignKeyChanged(mouseKeyboardAssignItem.KeyItem2, beforeKeyboardItem.KeyItem2)
                        || IsKeyboardAssignKeyChanged(mouseKeyboardAssignItem.KeyItem3, beforeKeyboardItem.KeyItem3);
                }
                else
                {
                    // With a different key count or no keyboard before-item, each slot is checked
                    // against nothing.
                    isChange = IsKeyboardAssignKeyChanged(mouseKeyboardAssignItem.KeyItem1, null)
                        || IsKeyboardAssignKeyChanged(mouseKeyboardAssignItem.KeyItem2, null)
                        || IsKeyboardAssignKeyChanged(mouseKeyboardAssignItem.KeyItem3, null);
                }
            }
            else if (editingItem.AssignItem is MouseMediaKeyAssignItem mouseMediaKeyAssignItem)
            {
                // Media assignments follow the same rules as mouse assignments: an empty key is
                // never confirmable.
                if (mouseMediaKeyAssignItem.KeyItem1 == null || mouseMediaKeyAssignItem.KeyItem1?.IsEmpty(false) == true)
                {
                    return false;
                }

                if (editingItem.AssignBeforeChangeItem is MouseMediaKeyAssignItem beforeMouseMediaItem)
                {
                    isChange = KeybindSettingViewModel.IsAssignKeyChanged(mouseMediaKeyAssignItem.KeyItem1, beforeMouseMediaItem.KeyItem1);
                }
                else
                {
                    isChange = KeybindSettingViewModel.IsAssignKeyChanged(mouseMediaKeyAssignItem.KeyItem1);
                }
            }

            return isChange;
        }

        /// <summary>
        /// 対象のKey情報が更新対象か
        /// </summary>
        /// <param name="edited">編集中のキー情報</param>
        /// <param name="before">編集前のキー情報</param>
        /// <returns>更新の場合True/変更がない場合False</returns>
        private static bool IsKeyboardAssignKeyChanged(KeyItem? edited, KeyItem? before)
        {
            // With no before-item, the type-name test is skipped and the shared comparison alone
            // decides.
            bool flag = true;
            if (before != null)
            {
                // A key of a different kind, for example a modifier where a standard key used to
                // be, counts as changed whatever its code.
                flag = (edited.KeyLayoutInfo.ValueTypeName == before.KeyLayoutInfo.ValueTypeName);
            }
            // Same-kind keys are handed to the shared comparison, which also checks the codes.
            return !flag || KeybindSettingViewModel.IsAssignKeyChanged(edited, before);
        }

        /// <summary>
        /// 対象キーリストを作成
        /// </summary>
        /// <param name="targetLayoutItems">キーリスト</param>
        /// <returns>対象キーリスト</returns>
        private static IEnumerable<SettingsKeyItem> CreateTargetItems(IEnumerable<SettingsKeyItem> targetLayoutItems, KEY_LIST_FUNCTION_TYPE functionType)
        {
            // HasFlag is tested on the filter mask, so an entry passes when all of its own
            // function-type bits are in the mask. For example, the STANDARD | INHERITANCE mask
            // passes entries of either type.
            return targetLayoutItems.Where(keyItem => functionType.HasFlag(keyItem.FunctionType));
        }

        /// <summary>
        /// 子機側へ設定反映するItemを取得
        /// </summary>
        /// <param name="updateItem">子機設定アイテム</param>
        /// <param name="updateMasterItem">親機の設定アイテム</param>
        /// <param name="layer">レイヤー</param>
        /// <param name="currentProfileNo">プロファイル番号</param>
        /// <exception cref="ArgumentNullException"></exception>
        public override void SetDeviceUpdateItem(ref AssignedKeySettingItem updateItem, AssignedKeySettingItem updateMasterItem
            , KEYBOARD_LAYER layer, PROFILE currentProfileNo)
        {
            // Both items are required, since the master item is the source of the edit and
            // updateItem is its target.
            if (updateMasterItem == null)
            {
                throw new ArgumentNullException($"updateMasterItemがNull");
            }

            if (updateItem == null)
            {
                throw new ArgumentNullException($"updateItemがNull");
            }

            // The target must already hold a mouse assign item.
            if (updateItem.AssignItem is not MouseAssignItem)
            {
                throw new NotSupportedException($"updateItemが対象外->{updateItem.AssignItem.GetType().Name}");
            }

            // Non-mouse master items leave the target untouched without error.
            if (updateMasterItem.AssignItem is MouseAssignItem masterAssignItem)
            {
                // Confirms that the target's default item identifies a BUTTONS value before its
                // key code is cast.
                CheckDefaultItemType(updateItem);

                // Keeps only the low byte to form the button identifier, as DefaultAssignItem
                // does.
                BUTTONS targetButton = (BUTTONS)(byte)updateItem.DefaultItem.KeyLayoutInfo.KeyCode;
                KeyValuePair<BUTTONS, KeyInfoElement> defualtMouseKeySetting = GetDefaultMouseKeySetting(currentProfileNo, targetButton);

                // ハードウェアデフォルトspecの場合、デフォルト設定へ変更する
                if ((updateMasterItem.AssignItem is MouseKeyAssignItem mouseKeyAssignItem
                    && mouseKeyAssignItem.KeyItem1 != null
                    && mouseKeyAssignItem.KeyItem1.IsEmpty(true) == false
                    && defualtMouseKeySetting.Value.KeyCode1 == Convert.ToByte(mouseKeyAssignItem.KeyItem1.KeyLayoutInfo.KeyCode)))
                {
                    // A mouse or disabled choice whose code equals the hardware default's KeyCode1
                    // is stored as the default instead of as a redefinition. For example, if the
                    // default KeyCode1 is 2 and the chosen key's code is 2, the button is reset.
                    DefaultAssignItem(currentProfileNo, updateItem, layer);
                    // Marks the target's default item with DEFAULT status.
                    KeybindSettingViewModel.UpdateAssignItemStatus(UPDATE_STATUS.DEFAULT, updateItem.DefaultItem, IsEditingAssignItem(updateMasterItem.AssignDeviceItem, masterAssignItem));

                    if (updateItem.AssignItem is MouseKeyAssignItem updateMouseKeyAssign)
                    {
                        // Gives the slot the mouse action's display name as its label, in place of
                        // the label it had before.
                        MOUSE_SELECT_TYPE mouseType = (MOUSE_SELECT_TYPE)updateMouseKeyAssign.KeyItem1!.KeyLayoutInfo.KeyCode;
                        updateMouseKeyAssign.KeyItem1!.KeyLayoutInfo.KeyLabels[0].Label = mouseType.ToName();
                    }

                    // The snapshot becomes the new baseline for change detection, so the reset is
                    // not shown as pending.
                    updateItem.AssignBeforeChangeItem = updateItem.AssignItem.DeepCopyWithImage();
                    return;
                }

                // Marks the master button as being edited before the status and type are passed to
                // the device-side item.
                updateMasterItem.DefaultItem.IsEditing = true;


                // デフォルトキーではない場合
                if (updateMasterItem.DefaultItem.IsEditing && updateItem != null)
                {
                    ((MouseAssignItem)updateItem.AssignItem).TypeInfo = masterAssignItem.TypeInfo;
                    // The target takes the master's assign type and the UPDATE status before its
                    // kind-specific data is filled in.
                    KeybindSettingViewModel.UpdateAssignItemStatus(UPDATE_STATUS.UPDATE, updateItem.DefaultItem, IsEditingAssignItem(updateMasterItem.AssignDeviceItem, masterAssignItem));

                    // Keyboard edits are encoded from the non-empty slots; empty slots are passed
                    // as null so that SetDeviceKeyCode skips them.
                    if (updateMasterItem.AssignItem is MouseKeyboardAssignItem masterKeyboardAssignItem)
                    {
                        // キーをクリアしたものはnullにしているためnullをチェック
                        KeyLayoutInfo? keyCode1 = masterKeyboardAssignItem.KeyItem1 != null && masterKeyboardAssignItem.KeyItem1.IsEmpty(true) == false ? masterKeyboardAssignItem.KeyItem1.KeyLayoutInfo : null;
                        KeyLayoutInfo? keyCode2 = masterKeyboardAssignItem.KeyItem2 != null && masterKeyboardAssignItem.KeyItem2.IsEmpty(true) == false ? masterKeyboardAssignItem.KeyItem2.KeyLayoutInfo : null;
                        KeyLayoutInfo? keyCode3 = masterKeyboardAssignItem.KeyItem3 != null && masterKeyboardAssignItem.KeyItem3.IsEmpty(true) == false ? masterKeyboardAssignItem.KeyItem3.KeyLayoutInfo : null;

                        // Builds the device record, with modifiers OR-ed into KeyCode1 and the
                        // standard key in KeyCode2, from the master's current slots.
                        masterKeyboardAssignItem.EditedSettings = CreateUpdateInfo(updateMasterItem, keyCode1, keyCode2, keyCode3);

                        // 更新項目の差分を適用
                        updateItem.AssignItem = masterKeyboardAssignItem;

                        // 空文字をnullにしてるが、nullを空文字にしてキー情報を設定したい場合もあるため、Hardwareに対してはnullで対応
                        var keyItems = masterKeyboardAssignItem.GetKeyItemList(true);

                        // The target now holds the same instance as the master, so this compaction
                        // of the slots updates both of them.
                        masterKeyboardAssignItem.KeyItem1 = 0 < keyItems.Count ? keyItems[0] : null;
                        masterKeyboardAssignItem.KeyItem2 = 1 < keyItems.Count ? keyItems[1] : null;
                        masterKeyboardAssignItem.KeyItem3 = 2 < keyItems.Count ? keyItems[2] : null;

                        // 更新した割り当て情報ごと置き換える
                        updateItem.AssignBeforeChangeItem = masterKeyboardAssignItem.DeepCopyWithImage();
                        return;
                    }
                    else if (updateMasterItem.AssignItem is MouseKeyAssignItem masterKeyAssignItem)
                    {
                        // When the master's slot is null or empty nothing more is copied, and the
                        // target keeps its own assign item even though its type and status were
                        // already updated above.
                        if (masterKeyAssignItem.KeyItem1 != null && masterKeyAssignItem.KeyItem1.IsEmpty(false) == false)
                        {
                            masterKeyAssignItem.EditedSettings = CreateUpdateInfo(updateMasterItem, masterKeyAssignItem.KeyItem1.KeyLayoutInfo, null, null);

                            // 更新した割り当て情報ごと置き換える
                            updateItem.AssignItem = masterKeyAssignItem;
                            // The target shares the master instance, and only the snapshot is a
                            // separate deep copy.
                            updateItem.AssignBeforeChangeItem = masterKeyAssignItem.DeepCopyWithImage();
                            return;
                        }
                    }
                    else if (updateMasterItem.AssignItem is MouseMediaKeyAssignItem masterMediaKeyAssignItem)
                    {
                        // Media edits are encoded only when a media key is chosen.
                        if (masterMediaKeyAssignItem.KeyItem1 != null && !masterMediaKeyAssignItem.KeyItem1.IsEmpty(true))
                        {
                            masterMediaKeyAssignItem.EditedSettings = CreateUpdateInfo(updateMasterItem, masterMediaKeyAssignItem.KeyItem1.KeyLayoutInfo, null, null);

                            // 更新した割り当て情報ごと置き換える
                            updateItem.AssignItem = masterMediaKeyAssignItem;
                            updateItem.AssignBeforeChangeItem = masterMediaKeyAssignItem.DeepCopyWithImage();
                            return;
                        }
                    }
                    else
                    {
                        // Any other mouse assign item kind has no device encoding.
                        throw new NotImplementedException();
                    }
                }
            }
        }

        /// <summary>
        /// マウス項目用更新差分情報
        /// </summary>
        /// <param name="updateMasterItem">プロファイルの情報</param>
        /// <param name="keyCode1">編集キー情報１</param>
        /// <param name="keyCode2">編集キー情報２</param>
        /// <param name="keyCode3">編集キー情報３</param>
        /// <returns>マウスの設定差分情報</returns>
        /// <exception cref="ArgumentException"></exception>
        private static KeyValuePair<BUTTONS, KeyInfoElement> CreateUpdateInfo(AssignedKeySettingItem updateMasterItem, KeyLayoutInfo? keyCode1, KeyLayoutInfo? keyCode2, KeyLayoutInfo? keyCode3)
        {
            // The button identity comes from the master's default item, so its type is checked
            // first.
            CheckDefaultItemType(updateMasterItem);

            // 変更キーの選択
            BUTTONS? button = (BUTTONS)updateMasterItem.DefaultItem.KeyLayoutInfo.KeyCode;

            // The empty assign type marks the record OFF; every other type is written as
            // REDEFINED.
            TYPE_DEFINITION difinition = GetDifinition(updateMasterItem.AssignItem.TypeInfo.AssignType.Value);
            // Every assign type except the empty one is cast directly to the KEYCODE_TYPE with the
            // same number.
            KEYCODE_TYPE keyType = GetKeyType(updateMasterItem.AssignItem.TypeInfo.AssignType.Value);

            // キー情報作成
            (byte deviceKeyCode1, byte deviceKeyCode2) = SetDeviceKeyCode(keyType, keyCode1, keyCode2, keyCode3);

            // Deviceへの差分項目の作成
            KeyInfoElement keys = new KeyInfoElement()
            {
                TypeDifinition = difinition,
                KeyType = keyType,
                KeyCode1 = deviceKeyCode1,
                KeyCode2 = deviceKeyCode2
            };

            // Produces the pair that the device update sends: button to new record.
            return new KeyValuePair<BUTTONS, KeyInfoElement>((BUTTONS)button, keys);
        }

        /// <summary>
        /// キータイプの取得
        /// </summary>
        /// <param name="assignTypeValue">アサインタイプの値</param>
        /// <returns>キータイプ</returns>
        private static KEYCODE_TYPE GetKeyType(byte assignTypeValue)
        {
            // The constant 15 is the assign type that stands for "no setting".
            if (EMPTY_ASSIGN_TYPE_VALUE == assignTypeValue)
            {
                return KEYCODE_TYPE.EMPTY;
            }
            // This depends on the ASSIGN_TYPE and KEYCODE_TYPE numbers matching for each remaining
            // type.
            return (KEYCODE_TYPE)assignTypeValue;
        }

        /// <summary>
        /// 変更の有無取得
        /// </summary>
        private static TYPE_DEFINITION GetDifinition(byte assignTypeValue)
        {
            // Only the empty assign type turns the button off.
            if (EMPTY_ASSIGN_TYPE_VALUE == assignTypeValue)
            {
                return TYPE_DEFINITION.OFF;
            }

            return TYPE_DEFINITION.REDEFINED;
        }

        /// <summary>
        /// Deviceへの差分項目へキーコードを追加
        /// </summary>
        private static (byte deviceKeyCode1, byte deviceKeyCode2) SetDeviceKeyCode(KEYCODE_TYPE keycodeType, KeyLayoutInfo? layout1, KeyLayoutInfo? layout2, KeyLayoutInfo? layout3)
        {
            // Key types without a case below are sent as two zero bytes.
            byte deviceKeyCode1 = 0x00;
            byte deviceKeyCode2 = 0x00;

            switch (keycodeType)
            {
                case KEYCODE_TYPE.EMPTY:
                    // An empty assignment fills both bytes with the device's no-key value.
                    deviceKeyCode1 = DEVICE_EMPTY_CODE;
                    deviceKeyCode2 = DEVICE_EMPTY_CODE;
                    break;
                case KEYCODE_TYPE.MOUSE:
                    // A mouse action needs only one byte; KeyCode2 stays zero.
                    deviceKeyCode1 = (byte)layout1!.KeyCode;
                    deviceKeyCode2 = 0x00;
                    break;
                case KEYCODE_TYPE.KEYBOARD:
                    // Null slots are dropped here, so CreateKeyboardCode sees only the entered
                    // keys.
                    List<KeyLayoutInfo?> layouts = [];
                    if (layout1 != null)
                    {
                        layouts.Add(layout1);
                    }
                    if (layout2 != null)
                    {
                        layouts.Add(layout2);
                    }
                    if (layout3 != null)
                    {
                        layouts.Add(layout3);
                    }
                    (byte mod1, byte mod2, byte mod3, byte key) = CreateKeyboardCode(layouts);
                    // Unused modifier positions come back as 0x00, which leaves the OR unchanged.
                    // For example, modifier codes 0x01 and 0x04 give KeyCode1 0x05, which is the
                    // flag set decoded again by SetTargetModifyKeyCode.
                    deviceKeyCode1 = (byte)(mod1 | mod2 | mod3);
                    deviceKeyCode2 = key;
                    break;
                case KEYCODE_TYPE.CONSUMER:
                    // Splits the consumer code into a low and a high byte; 0x1234 becomes KeyCode1
                    // 0x34 and KeyCode2 0x12.
                    deviceKeyCode1 = (byte)(layout1!.KeyCode & 0xff);
                    deviceKeyCode2 = (byte)(layout1!.KeyCode >> 8);
                    break;
            }

            return (deviceKeyCode1, deviceKeyCode2);
        }

        /// <summary>
        /// キーボード用のキーコード値を作成する
        /// </summary>
        /// <returns>キーボードキーコード情報(mod1, mod2, mod3, key)</returns>
        private static (byte mod1, byte mod2, byte mod3, byte key) CreateKeyboardCode(List<KeyLayoutInfo?> layouts)
        {
            // Keeps modifiers in the order they appear in the list.
            List<byte> modKeys = new List<byte>();
            // With no standard key, KeyCode2 is the no-key value, which the decoder treats as
            // absent.
            byte keyCode = DEVICE_EMPTY_CODE;

            foreach (var layout in layouts)
            {
                if (layout?.ValueTypeName != null)
                {
                    if (IsMkKeySelect(layout.ValueTypeName) == true)
                    {
                        // Convert.ToByte throws OverflowException for a key code above 255.
                        modKeys.Add(Convert.ToByte(layout.KeyCode));
                    }
                    else
                    {
                        // If more than one non-modifier key is present, the last one wins.
                        keyCode = Convert.ToByte(layout.KeyCode);
                    }
                }
            }

            // More than three modifiers can't be encoded and are rejected.
            if (MOD_KEY_MAX < modKeys.Count)
            {
                throw new ArgumentException($"Modifyキー設定可能数超過->{modKeys.Count}");
            }

            // Missing modifier positions are zero, so callers can OR all three without special
            // cases.
            return (0 < modKeys.Count ? modKeys[0] : (byte)0x00
                    , 1 < modKeys.Count ? modKeys[1] : (byte)0x00
                    , 2 < modKeys.Count ? modKeys[2] : (byte)0x00
                    , keyCode);
        }

        /// <summary>
        /// 選択されているマウスキーの数を取得
        /// </summary>
        /// <param name="checkKeys">対象アイテムリスト</param>
        private static (int, int) GetMouseSelectKeyCount(List<KeyItem> checkKeys)
        {
            // Counts modifiers and other keys separately; these two numbers drive every limit
            // check in this class.
            int modCount = 0;
            int stdCount = 0;

            foreach (var key in checkKeys.Cast<MouseKeyItem>())
            {
                // Empty slots are not counted.
                if (key.IsEmpty(true) == false)
                {
                    if (IsMkKeySelect(key?.KeyLayoutInfo) == true)
                    {
                        ++modCount;
                    }
                    else
                    {
                        ++stdCount;
                    }
                }
            }

            return (modCount, stdCount);
        }

        /// <summary>
        /// ModKeyの選択判定
        /// </summary>
        private static bool IsMkKeySelect(KeyLayoutInfo keyLayoutInfo)
        {
            bool flag = false;
            // Delegates to the type-name check below.
            if (IsMkKeySelect(keyLayoutInfo.ValueTypeName) == true)
            {
                flag = true;
            }

            return flag;
        }

        /// <summary>
        /// ModKeyの有無の確認
        /// </summary>
        /// <param name="valueTypeName">checkしたいKeyInfoのValueTypeName</param>
        /// <returns>True:ModifyKey選択/ False:ModifyKey選択されてない</returns>
        private static bool IsMkKeySelect(string valueTypeName)
        {
            bool flag = false;
            // A name that cannot be resolved yields null and therefore counts as not a modifier.
            Type? type = Type.GetType(valueTypeName);

            if (typeof(KEYCODE_MODIFY) == type)
            {
                flag = true;
            }
            return flag;
        }

        /// <summary>
        /// KeyAssignタブ(編集表示領域対象)のサイズ、表示、要素の初期値設定
        /// </summary>
        /// <param name="targetLayer">対象のレイヤー</param>
        /// <exception cref="ArgumentException"></exception>
        public override void InitKeySettingStyle(KEYBOARD_LAYER targetLayer)
        {
            // Mice have no function layer, so asking for it is an error; every other layer needs
            // no setup.
            if (KEYBOARD_LAYER.FUNCTION == targetLayer)
            {
                throw new ArgumentException($"Layer想定外 {targetLayer}");
            }

        }

        /// <summary>
        /// ボリューム設定のタイプを取得する
        /// </summary>
        /// <param name="keyType">Keyのタイプ</param>
        /// <param name="volUpKeyCode1">ボリュームアップのキーコード1</param>
        public override KEY_VOLUME_SETTING_TYPE GetVolumeSettingType(USER_KEY_TYPE keyType, byte volUpKeyCode1)
        {
            // Mice have no volume settings, so the default type is returned whatever the arguments
            // are.
            return KEY_VOLUME_SETTING_TYPE.Default;
        }

        /// <summary>
        /// ボリュームのアサインできる項目を作成する
        /// </summary>
        /// <param name="volumeSettingType">ボリューム設定のタイプ</param>
        /// <returns>ボリューム設定項目</returns>
        /// <exception cref="NotImplementedException"></exception>
        public override VolumeAssignItem CreateVolumeAssignItem(KEY_VOLUME_SETTING_TYPE volumeSettingType)
        {
            // Volume items can't be created for a mouse.
            throw new NotImplementedException();
        }

        /// <summary>
        /// 対象のキーのデフォルト設定値をLocationNoキー情報を取得する
        /// </summary>
        /// <param name="layer">レイヤー</param>
        /// <param name="currentProfileNo">プロファイル番号</param>
        /// <param name="key">LocationNo</param>
        /// <returns>デフォルト設定値</returns>
        /// <exception cref="ArgumentException"></exception>
        public override object GetDefaultValue(KEYBOARD_LAYER layer, PROFILE currentProfileNo, Enum key)
        {
            // Only BUTTONS keys identify a mouse default; the layer argument is not consulted.
            if (key is BUTTONS button)
            {
                return GetDefaultMouseKeySetting(currentProfileNo, button);
            }
            else
            {
                throw new ArgumentException($"locationNo想定外->{key.GetType().Name}");
            }
        }

        /// <summary>
        /// 対象レイヤーのレイアウトを取得する(マウスは対象外)
        /// </summary>
        public override KeyboardLayout GetTargetLayout(KEYBOARD_LAYER layer)
        {
            // Mice have no keyboard layout per layer, so no layout is returned.
            return null;
        }
    }
}
