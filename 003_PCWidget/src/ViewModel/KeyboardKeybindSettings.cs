/*
 * Keyboard implementation of the keybind settings view-model. It builds the key grids for the
 * STANDARD and FUNCTION layers, turns device key records (a location mapped to a user key type and
 * up to three key codes) into editable assign items, and turns committed items back into such
 * records. CreateMainKeyLayout must run before the grid accessors, because both grid collections
 * start out null. Defaults come from two static tables, keyed first by profile and then by
 * location. CreateAssignSettingItems loads rows through CreateAssignItemFromDeviceValue.
 * SetDeviceUpdateItem writes EditedSettings and stores the AssignBeforeChangeItem snapshot that
 * IsChangedAssignItem compares against.
 */
using PCWidget.Communication;
using PCWidget.Model;
using PCWidget.Utility;
using PCWidget.View;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using static PCWidget.View.KeyboardAssign;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// Subclass of KeybindSettings that fills in its overrides for a keyboard. Per-instance state
    /// is the two layouts and the two grid collections. The default tables are static, so every
    /// instance shares them.
    /// </summary>
    class KeyboardKeybindSettings : KeybindSettings
    {
        /// <summary>
        /// Copies both default tables out of communication.KeyboardParam into static properties.
        /// Because they are static, each new instance overwrites what all existing instances read
        /// through GetDefaultKeyboardKeySettings. communication must be non-null, since its
        /// KeyboardParam is dereferenced directly.
        /// </summary>
        public KeyboardKeybindSettings(KeyboardCommunication communication)
        {
            DefaultKeySettings = communication.KeyboardParam.defaultKeySettingInfo;
            DefaultFnKeySettings = communication.KeyboardParam.defaultKeyWithFnKeySettingInfo;
        }
        /// <summary>
        /// Default table for the standard layer. It is enumerated as pairs keyed by PROFILE, and
        /// each value is a KeySettingInfoElement that pairs a USB_KEY_LOCATION_TABLE location with
        /// a KeySettingInfoElementValue holding a key type and KeyCode1 to KeyCode3.
        /// </summary>
        private static KeyboardParam.KeySettingInfo DefaultKeySettings { get; set; }
        /// <summary>
        /// Same shape as DefaultKeySettings, holding the Fn-layer defaults; it is chosen whenever a
        /// method receives KEYBOARD_LAYER.FUNCTION.
        /// </summary>
        private static KeyboardParam.KeySettingInfo DefaultFnKeySettings { get; set; }
        /// <summary>
        /// Grid of the standard layer's physical keys. It stays null until CreateMainKeyLayout
        /// assigns it, and every call of that method replaces it with a new collection.
        /// </summary>
        private ObservableCollection<SettingsKeyItem> _keyStandardSettingItems;
        /// <summary>
        /// Grid of the function layer's physical keys, with the same lifetime rules as
        /// _keyStandardSettingItems.
        /// </summary>
        private ObservableCollection<SettingsKeyItem> _keyFunctionSettingItems;
        /// <summary>
        /// Layout of the standard layer. Besides the physical key grid (MainLayout), it supplies
        /// every assign list (function, shortcut, symbol, irregular and key layouts) that
        /// GetLayoutInfo and SetListKeySetting search, for both layers.
        /// </summary>
        private KeyboardLayout STANDARD_LAYOUT { get; } = new KeyboardLayout(KEYBOARD_LAYER.STANDARD);
        /// <summary>
        /// Layout of the function layer. Only its MainLayout is read in this class, to build the Fn
        /// grid and to find the physical key of a Fn-layer record.
        /// </summary>
        private KeyboardLayout FUNCTION_LAYOUT { get; } = new KeyboardLayout(KEYBOARD_LAYER.FUNCTION);
        /// <summary>
        /// Iterator that yields the standard grid first and the Fn grid second. Nothing runs until
        /// enumeration, and before CreateMainKeyLayout both yielded values are null.
        /// </summary>
        public override IEnumerable<IEnumerable<SettingsKeyItem>> GetAllLayerKeySettings()
        {
            yield return _keyStandardSettingItems;
            yield return _keyFunctionSettingItems;
        }
        /// <summary>
        /// Rebuilds AllAssignedkeySettingItems from a keyboard profile, with the standard layer's
        /// rows first and the Fn layer's rows after them. A profile of any other type leaves the
        /// list untouched. The Concat is lazy, so GetAssignSettingItems does its lookups while
        /// ReplaceRange enumerates it.
        /// </summary>
        public override void CreateAssignSettingItems(KeyboardMouseProfile currentProfile)
        {
            if(currentProfile is KeyboardProfile p)
            {
                AllAssignedkeySettingItems.ReplaceRange(
                        GetAssignSettingItems(KEYBOARD_LAYER.STANDARD, p)
                        .Concat(GetAssignSettingItems(KEYBOARD_LAYER.FUNCTION, p))
                    );
            }
        }
        /// <summary>
        /// A keyboard needs no replacement default key, so the selected item is returned as the
        /// same instance.
        /// </summary>
        public override KeyItem CreateAssignDefaultKeyItem(KeyItem selectedKeyItem)
        {
            return selectedKeyItem;
        }
        /// <summary>
        /// Works in two passes. First, for each assigned row whose physical key is a
        /// KeyboardLayoutInfo, it copies the DefaultItem's changed, selected, editing and deleting
        /// flags onto the grid key at the same location and layer, keeping the grid in step with
        /// the list. Second, it returns the rows the list view shows. CreateMainKeyLayout must have
        /// run; otherwise GetTargetMainKeySettings yields null and FirstOrDefault throws
        /// ArgumentNullException.
        /// </summary>
        public override IEnumerable<AssignedKeySettingItem> FilteredAssignList()
        {
            foreach (var item in AllAssignedkeySettingItems)
            {
                if (item.DefaultItem.KeyLayoutInfo is KeyboardLayoutInfo info)
                {
                    // Matches on both LocationNo and TargetLayer. The first grid key that matches
                    // wins, and a row with no matching grid key skips the flag copy.
                    var mainItem = GetTargetMainKeySettings(info.TargetLayer)
                        .FirstOrDefault(i =>
                            i.Item.KeyLayoutInfo is KeyboardLayoutInfo x
                            && x.LocationNo == info.LocationNo
                            && x.TargetLayer == info.TargetLayer
                        );
                    if (mainItem != null)
                    {
                        mainItem.Item.IsChanged = item.DefaultItem.IsChanged;
                        mainItem.Item.IsSelected = item.DefaultItem.IsSelected;
                        mainItem.Item.IsEditing = item.DefaultItem.IsEditing;
                        mainItem.Item.IsDeleting = item.DefaultItem.IsDeleting;
                    }
                }
            }
            // The filter runs on the result of DeepCopyWithImage, not on the live list, and ToList
            // runs it only once. A row is dropped when its DefaultItem is marked deleting (rows
            // loaded from a DEFAULT_FUNCTION record are created that way), when it holds a
            // VolumeAssignItem, or when its physical key is not a KeyboardLayoutInfo.
            return AllAssignedkeySettingItems.DeepCopyWithImage()
                .Where(i =>
                {
                    if (i.DefaultItem.KeyLayoutInfo is KeyboardLayoutInfo)
                    {
                        return (!i.DefaultItem.IsDeleting) && i.AssignItem is not VolumeAssignItem;
                    }
                    return false;
                }).ToList();
        }
        /// <summary>
        /// Builds both grids from each layer layout's MainLayout, one SettingsKeyItem per entry,
        /// with both KeyboardKeyItem flags false. Each call assigns fresh collections, so anything
        /// still bound to the previous collections no longer sees these items.
        /// </summary>
        public override void CreateMainKeyLayout()
        {
            var list = new List<SettingsKeyItem>();
            foreach (var item in STANDARD_LAYOUT.MainLayout)
            {
                list.Add(new SettingsKeyItem(new KeyboardKeyItem(item, false, false), KEY_LIST_FUNCTION_TYPE.STANDARD));
            }
            _keyStandardSettingItems = new ObservableCollection<SettingsKeyItem>(list);
            list = new List<SettingsKeyItem>();
            foreach (var item in FUNCTION_LAYOUT.MainLayout)
            {
                list.Add(new SettingsKeyItem(new KeyboardKeyItem(item, false, false), KEY_LIST_FUNCTION_TYPE.STANDARD));
            }
            _keyFunctionSettingItems = new ObservableCollection<SettingsKeyItem>(list);
        }
        /// <summary>
        /// Looks up the grid key at location number 87 in the given layer and sets its IsEnabled:
        /// false on the Fn layer, true on the standard layer. If that location is missing, nothing
        /// changes. Up to the first match, the lambda casts every grid key's layout info to
        /// KeyboardLayoutInfo, so any other layout type there throws InvalidCastException.
        /// </summary>
        public override void InitKeySettingStyle(KEYBOARD_LAYER targetLayer)
        {   // CAPS LOCK キー初期表示状態取得
            var item = GetTargetMainKeySettings(targetLayer).FirstOrDefault(i =>
            {
                return (byte)87 == ((KeyboardLayoutInfo)i.Item.KeyLayoutInfo).LocationNo;
            });
            if (item != null && (byte)87 == ((KeyboardLayoutInfo)item.Item.KeyLayoutInfo).LocationNo)
            {
                // Fnレイヤーでは非活性
                if (KEYBOARD_LAYER.FUNCTION == targetLayer)
                {
                    item.Item.IsEnabled = false;
                    return;
                }
                item.Item.IsEnabled = true;
            }
        }

        /// <summary>
        /// Returns the live grid collection, not a copy, so changes made to its items appear in the
        /// grid. An undefined layer value throws ArgumentException carrying the layer. Before
        /// CreateMainKeyLayout the result is null.
        /// </summary>
        public override IEnumerable<SettingsKeyItem> GetTargetMainKeySettings(KEYBOARD_LAYER layer)
        {
            var items = layer switch
            {
                KEYBOARD_LAYER.STANDARD => _keyStandardSettingItems,
                KEYBOARD_LAYER.FUNCTION => _keyFunctionSettingItems,
                _ => throw new ArgumentException($"{layer}"),
            };
            return items;
        }
        /// <summary>
        /// Picks the profile's location table from the layer's static default table. If the profile
        /// is absent, FirstOrDefault returns the default pair, so the result is
        /// default(KeyboardParam.KeySettingInfoElement). Any layer other than STANDARD or FUNCTION
        /// throws NotImplementedException.
        /// </summary>
        private static KeyboardParam.KeySettingInfoElement GetDefaultKeyboardKeySettings(KEYBOARD_LAYER layer, PROFILE currentProfileNo)
        {
            var currentKeySettings = layer switch
            {
                KEYBOARD_LAYER.STANDARD => DefaultKeySettings
                                                                .FirstOrDefault(d => d.Key == currentProfileNo)
                                                                .Value,
                KEYBOARD_LAYER.FUNCTION => DefaultFnKeySettings
                                                                .FirstOrDefault(d => d.Key == currentProfileNo)
                                                                .Value,
                _ => throw new NotImplementedException(),
            };
            return currentKeySettings;
        }
        /// <summary>
        /// Always returns the standard layout, whatever layer is being edited, so the assign lists
        /// built in SetListKeySetting are the same on both layers.
        /// </summary>
        public override MainLayout GetKeyboardLayout()
        {
            return STANDARD_LAYOUT;
        }
        /// <summary>
        /// Reads each enum field's DisplayAttribute through reflection, keeps only the fields that
        /// have one, and orders them by GetOrder. The collection expression runs the query
        /// immediately, so each call creates new AssignTypeInfo objects.
        /// </summary>
        public override IEnumerable<AssignTypeInfo> CreateAssignTypeList()
        {
            // ここに設定すると表示順が入れ替わる
            // VOLUME and CUSTOM carry no Display and have no assign item: keep them out
            return [.. Enum.GetValues<KeyboardAssign.ASSIGN_TYPE>()
                        .Where(a => a.GetType().GetField(a.ToString())?.GetCustomAttribute<DisplayAttribute>() != null)
                        .OrderBy(a=> a.GetOrder())
                        .Select(type => new AssignTypeInfo(new Assign(type)))];
        }
        /// <summary>
        /// Builds the starting assign item when the user picks an assign type for a key.
        /// Enum.ToObject converts the byte even when no member has that value, and such values
        /// reach the final arm and throw. KEY and DISABLE both start from DefaultInstance(false)
        /// and differ only in their type. SHORTCUT starts with one DefaultInstance(true) slot and
        /// room for three. MACRO, MOUSE and MEDIA preselect MACRO_KEY1, LEFT and PLAY_PAUSE. Only
        /// DEFAULT uses info, layer and currentProfileNo, and it needs info to be a
        /// KeyboardLayoutInfo.
        /// </summary>
        public override AssignItem CreateAssignItemFromLayoutInfo(KeyLayoutInfo info, byte assignTypeValue, KEYBOARD_LAYER layer, PROFILE currentProfileNo)
        {
            var type = (KeyboardAssign.ASSIGN_TYPE)Enum.ToObject(typeof(KeyboardAssign.ASSIGN_TYPE), assignTypeValue);
            // Most list-style key items in this file are built with the same KEYSIZE.LIST_LABEL,
            // STANDARD layer, first hub-control location, keyboard-and-mouse device flags and
            // INHERITANCE function type. The code here reads a row's physical location from its
            // DefaultItem.
            KeyboardAssignItem settedItem = type switch
            {
                KeyboardAssign.ASSIGN_TYPE.KEY =>
                    // キーデフォルトの場合は、KeyItemEmptyをForbiddenではなしでセットする
                        new KeyAssignItem(KeyboardKeyItem.DefaultInstance(false), KeyboardAssign.ASSIGN_TYPE.KEY),
                KeyboardAssign.ASSIGN_TYPE.SHORTCUT =>
                      new ShortcutAssignItem(redefineds: [KeyboardKeyItem.DefaultInstance(true)], maxCount: 3),
                KeyboardAssign.ASSIGN_TYPE.MACRO =>
                       new MacroAssignKeyItem(new KeyboardKeyItem(new KeyboardLayoutInfo(
                                                      key: MACRO_KEY.MACRO_KEY1,
                                                      keyLabels:
                                                         [
                                                                new KeyLabelInfo(MacroAssignKeyItem.GetKeyLabel(MACRO_KEY.MACRO_KEY1))
                                                         ],
                                                      KEYSIZE.LIST_LABEL,
                                                      layer: KEYBOARD_LAYER.STANDARD,
                                                      locationNo: USB_KEY_LOCATION_TABLE.INZONE_HUB_CONTROL_1,
                                                      keybindDeviceType: KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                                                      functionType: KEY_LIST_FUNCTION_TYPE.INHERITANCE,
                                                      keyLabelOrientation: System.Windows.Controls.Orientation.Horizontal),
                                                      isChanged: false, isEditing: false)),
                KeyboardAssign.ASSIGN_TYPE.MOUSE =>
                       new MouseButtonAssignItem(new KeyboardKeyItem(new KeyboardLayoutInfo(
                                                      key: KeyboardAssign.MOUSE_SELECT_TYPE.LEFT,
                                                      keyLabels:
                                                         [
                                                                new KeyLabelInfo(KeyboardAssign.MOUSE_SELECT_TYPE.LEFT.ToName())
                                                         ],
                                                      KEYSIZE.LIST_LABEL,
                                                      layer: KEYBOARD_LAYER.STANDARD,
                                                      locationNo: USB_KEY_LOCATION_TABLE.INZONE_HUB_CONTROL_1,
                                                      keybindDeviceType: KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                                                      functionType: KEY_LIST_FUNCTION_TYPE.INHERITANCE,
                                                      keyLabelOrientation: System.Windows.Controls.Orientation.Horizontal),
                                                      isChanged: false, isEditing: false)),
                KeyboardAssign.ASSIGN_TYPE.MEDIA =>
                       new MediaKeyAssignItem(new KeyboardKeyItem(new KeyboardLayoutInfo(
                                                      key: KeyboardAssign.MEDIA_SELECT_TYPE.PLAY_PAUSE,
                                                      keyLabels:
                                                         [
                                                                new KeyLabelInfo(KeyboardAssign.MEDIA_SELECT_TYPE.PLAY_PAUSE.ToName())
                                                         ],
                                                      KEYSIZE.LIST_LABEL,
                                                      layer: KEYBOARD_LAYER.STANDARD,
                                                      locationNo: USB_KEY_LOCATION_TABLE.INZONE_HUB_CONTROL_1,
                                                      keybindDeviceType: KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                                                      functionType: KEY_LIST_FUNCTION_TYPE.INHERITANCE,
                                                      keyLabelOrientation: System.Windows.Controls.Orientation.Horizontal),
                                                      isChanged: false, isEditing: false)),
                KeyboardAssign.ASSIGN_TYPE.DISABLE =>
                        // キーデフォルトの場合は、KeyItemEmptyをForbiddenではなしでセットする
                        new KeyAssignItem(KeyboardKeyItem.DefaultInstance(false), KeyboardAssign.ASSIGN_TYPE.DISABLE),
                //VOLUMEはASSIGN_TYPEに存在しない
                KeyboardAssign.ASSIGN_TYPE.VOLUME => throw new NotImplementedException($"TargetLayer 想定外->{type}"),
                //CUSTOMはASSIGN_TYPEに存在しない
                KeyboardAssign.ASSIGN_TYPE.CUSTOM => throw new NotImplementedException($"TargetLayer 想定外->{type}"),
                KeyboardAssign.ASSIGN_TYPE.DEFAULT => CreateDefaultSettings(layer, currentProfileNo, (KeyboardLayoutInfo)info),
                _ => throw new NotImplementedException($"TargetLayer 想定外->{type}"),
            };
            return settedItem;
        }
        /// <summary>
        /// Resolves the concrete key that DEFAULT stands for at this location. GetDefaultValue
        /// returns a boxed pair, which is unboxed here. A consumer-key default becomes a media item
        /// labelled from MEDIA_SELECT_TYPE. Any other key type has its KeyCode1 resolved through
        /// GetKeyboardLayoutInfo. Both results carry ASSIGN_TYPE.DEFAULT.
        /// </summary>
        private KeyAssignItem CreateDefaultSettings(KEYBOARD_LAYER layer, PROFILE currentProfileNo, KeyboardLayoutInfo info)
        {
            var defaultSettingItem = (KeyValuePair<USB_KEY_LOCATION_TABLE, KeyboardParam.KeySettingInfoElementValue>)GetDefaultValue(layer, currentProfileNo, (USB_KEY_LOCATION_TABLE)info.LocationNo);
            if (USER_KEY_TYPE.CONSUMER_KEY == defaultSettingItem.Value.KeyType)
            {
                //デフォルト：メディアキー
                var mediaKeyCode = (MEDIA_SELECT_TYPE)Enum.ToObject(typeof(MEDIA_SELECT_TYPE), defaultSettingItem.Value.KeyCode1);
                return new KeyAssignItem(
                                new KeyboardKeyItem(new KeyboardLayoutInfo(
                                            key: mediaKeyCode,
                                            keyLabels:
                                             [
                                                    new KeyLabelInfo(mediaKeyCode.ToName())
                                             ],
                                            KEYSIZE.LIST_LABEL,
                                            layer: KEYBOARD_LAYER.STANDARD,
                                            locationNo: USB_KEY_LOCATION_TABLE.INZONE_HUB_CONTROL_1,
                                            keybindDeviceType: KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                                            functionType: KEY_LIST_FUNCTION_TYPE.INHERITANCE,
                                            keyLabelOrientation: System.Windows.Controls.Orientation.Horizontal),
                                      isChanged: false, isEditing: false),
                                KeyboardAssign.ASSIGN_TYPE.DEFAULT);
            }
            else
            {
                // GetKeyboardLayoutInfo returns null for code 0 and for codes defined in neither
                // SPECIAL_KEY nor STANDARD_KEY, so the key item built here can hold null layout
                // info.
                return new KeyAssignItem(
                                new KeyboardKeyItem(GetKeyboardLayoutInfo(defaultSettingItem.Value.KeyCode1), false, false),
                                KeyboardAssign.ASSIGN_TYPE.DEFAULT);
            }
        }
        /// <summary>
        /// Builds the paired up and down keys of the volume row. Up keys sit at the first
        /// hub-control location and down keys at the second. Default gives the consumer VOL_INC and
        /// VOL_DEC keys. The volume and chat types give the special keys CONTROL1/CONTROL2 and
        /// CONTROL3/CONTROL4. Anything else, NoFunction included, gives two RELEASE keys with empty
        /// labels. GetVolumeSettingType maps a device record back to one of these types from its up
        /// key alone.
        /// </summary>
        public override VolumeAssignItem CreateVolumeAssignItem(KEY_VOLUME_SETTING_TYPE volumeSettingType)
        {
            KeyboardKeyItem up;
            KeyboardKeyItem down;
            switch (volumeSettingType)
            {
                case KEY_VOLUME_SETTING_TYPE.Default:
                    // The round trip through byte leaves the value unchanged as long as VOL_INC
                    // fits in a byte.
                    var key1 = (CONSUMER_KEY)(byte)CONSUMER_KEY.VOL_INC;
                    up = new KeyboardKeyItem(new KeyboardLayoutInfo(key: key1,
                                              keyLabels:
                                                 [
                                                          new KeyLabelInfo(key1.ToName())
                                                 ],
                                              KEYSIZE.LIST_LABEL,
                                              layer: KEYBOARD_LAYER.STANDARD,
                                              locationNo: USB_KEY_LOCATION_TABLE.INZONE_HUB_CONTROL_1,
                                              keybindDeviceType: KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                                              functionType: KEY_LIST_FUNCTION_TYPE.INHERITANCE,
                                              keyLabelOrientation: System.Windows.Controls.Orientation.Horizontal),
                                        isChanged: false, isEditing: false);

                    var key2 = (CONSUMER_KEY)(byte)CONSUMER_KEY.VOL_DEC;
                    down = new KeyboardKeyItem(new KeyboardLayoutInfo(key: key2,
                                              keyLabels:
                                                 [
                                                          new KeyLabelInfo(key2.ToName())
                                                 ],
                                              KEYSIZE.LIST_LABEL,
                                              layer: KEYBOARD_LAYER.STANDARD,
                                              locationNo: USB_KEY_LOCATION_TABLE.INZONE_HUB_CONTROL_2,
                                              keybindDeviceType: KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                                              functionType: KEY_LIST_FUNCTION_TYPE.INHERITANCE,
                                              keyLabelOrientation: System.Windows.Controls.Orientation.Horizontal),
                                        isChanged: false, isEditing: false);
                    break;
                case KEY_VOLUME_SETTING_TYPE.INZONE_Volume:
                    var key3 = SPECIAL_KEY.INZONEHUB_CONTROL1;
                    up = new KeyboardKeyItem(new KeyboardLayoutInfo(key: key3,
                                              keyLabels:
                                                 [
                                                          new KeyLabelInfo(key3.ToName())
                                                 ],
                                              KEYSIZE.LIST_LABEL,
                                              layer: KEYBOARD_LAYER.STANDARD,
                                              locationNo: USB_KEY_LOCATION_TABLE.INZONE_HUB_CONTROL_1,
                                              keybindDeviceType: KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                                              functionType: KEY_LIST_FUNCTION_TYPE.INHERITANCE,
                                              keyLabelOrientation: System.Windows.Controls.Orientation.Horizontal),
                                        isChanged: false, isEditing: false);


                    var key4 = SPECIAL_KEY.INZONEHUB_CONTROL2;
                    down = new KeyboardKeyItem(new KeyboardLayoutInfo(key: key4,
                                              keyLabels:
                                                 [
                                                          new KeyLabelInfo(key4.ToName())
                                                 ],
                                              KEYSIZE.LIST_LABEL,
                                              layer: KEYBOARD_LAYER.STANDARD,
                                              locationNo: USB_KEY_LOCATION_TABLE.INZONE_HUB_CONTROL_2,
                                              keybindDeviceType: KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                                              functionType: KEY_LIST_FUNCTION_TYPE.INHERITANCE,
                                              keyLabelOrientation: System.Windows.Controls.Orientation.Horizontal),
                                        isChanged: false, isEditing: false);
                    break;
                case KEY_VOLUME_SETTING_TYPE.INZONE_Chat:
                    var key5 = SPECIAL_KEY.INZONEHUB_CONTROL3;
                    up = new KeyboardKeyItem(new KeyboardLayoutInfo(key: key5,
                                              keyLabels:
                                                 [
                                                          new KeyLabelInfo(key5.ToName())
                                                 ],
                                              KEYSIZE.LIST_LABEL,
                                              layer: KEYBOARD_LAYER.STANDARD,
                                              locationNo: USB_KEY_LOCATION_TABLE.INZONE_HUB_CONTROL_1,
                                              keybindDeviceType: KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                                              functionType: KEY_LIST_FUNCTION_TYPE.INHERITANCE,
                                              keyLabelOrientation: System.Windows.Controls.Orientation.Horizontal),
                                        isChanged: false, isEditing: false);


                    var key6 = SPECIAL_KEY.INZONEHUB_CONTROL4;
                    down = new KeyboardKeyItem(new KeyboardLayoutInfo(key: key6,
                                              keyLabels:
                                                 [
                                                          new KeyLabelInfo(key6.ToName())
                                                 ],
                                              KEYSIZE.LIST_LABEL,
                                              layer: KEYBOARD_LAYER.STANDARD,
                                              locationNo: USB_KEY_LOCATION_TABLE.INZONE_HUB_CONTROL_2,
                                              keybindDeviceType: KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                                              functionType: KEY_LIST_FUNCTION_TYPE.INHERITANCE,
                                              keyLabelOrientation: System.Windows.Controls.Orientation.Horizontal),
                                        isChanged: false, isEditing: false);
                    break;
                default:
                    // RELEASE is taken as a byte and cast back to STANDARD_KEY for both keys. With
                    // the empty label, an unassigned volume pair shows no text.
                    var nullKey = (byte)STANDARD_KEY.RELEASE;
                    up = new KeyboardKeyItem(new KeyboardLayoutInfo(key: (STANDARD_KEY)nullKey,
                                              keyLabels:
                                                 [
                                                         new KeyLabelInfo(string.Empty)
                                                 ],
                                              KEYSIZE.LIST_LABEL,
                                              layer: KEYBOARD_LAYER.STANDARD,
                                              locationNo: USB_KEY_LOCATION_TABLE.INZONE_HUB_CONTROL_1,
                                              keybindDeviceType: KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                                              functionType: KEY_LIST_FUNCTION_TYPE.INHERITANCE,
                                              keyLabelOrientation: System.Windows.Controls.Orientation.Horizontal),
                                        isChanged: false, isEditing: false);
                    down = new KeyboardKeyItem(new KeyboardLayoutInfo(key: (STANDARD_KEY)nullKey,
                                             keyLabels:
                                                [
                                                        new KeyLabelInfo(string.Empty)
                                                ],
                                             KEYSIZE.LIST_LABEL,
                                             layer: KEYBOARD_LAYER.STANDARD,
                                             locationNo: USB_KEY_LOCATION_TABLE.INZONE_HUB_CONTROL_2,
                                             keybindDeviceType: KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                                             functionType: KEY_LIST_FUNCTION_TYPE.INHERITANCE,
                                             keyLabelOrientation: System.Windows.Controls.Orientation.Horizontal),
                                       isChanged: false, isEditing: false);
                    break;
            }
            // Up is the first argument and down the second. SetDeviceUpdateItem reads them back as
            // RedefinedUpKey and RedefinedDownKey and writes their records in that order.
            return new VolumeAssignItem(up, down);
        }
        /// <summary>
        /// Classifies the volume-up record. Any CONSUMER_KEY record counts as Default, and its code
        /// is never read. A SPECIAL_KEY record maps by KeyCode1: the CONTROL1 code gives the volume
        /// type and the CONTROL3 code gives the chat type. Other special codes and every other key
        /// type give NoFunction. Example: a SPECIAL_KEY record with the CONTROL3 code returns the
        /// chat type, and CreateVolumeAssignItem then builds CONTROL3 as up and CONTROL4 as down.
        /// </summary>
        public override KEY_VOLUME_SETTING_TYPE GetVolumeSettingType(USER_KEY_TYPE keyType, byte volUpKeyCode1)
        {
            if (USER_KEY_TYPE.CONSUMER_KEY == keyType)
            {
                return KEY_VOLUME_SETTING_TYPE.Default;
            }
            else if (USER_KEY_TYPE.SPECIAL_KEY == keyType)
            {
                switch (volUpKeyCode1)
                {
                    // INZONE volUpCode1, volDownCode1
                    case ((byte)SPECIAL_KEY.INZONEHUB_CONTROL1):
                        return KEY_VOLUME_SETTING_TYPE.INZONE_Volume;
                    // INZONE volUpCode3, volDownCode3
                    case ((byte)SPECIAL_KEY.INZONEHUB_CONTROL3):
                        return KEY_VOLUME_SETTING_TYPE.INZONE_Chat;
                    default:
                        // カスタム特殊キー(EDサイレントなど)
                        break;
                }
            }
            return KEY_VOLUME_SETTING_TYPE.NoFunction;
        }
        /// <summary>
        /// Keeps VOLUME_DOWN out of GetAssignSettingItems, so it never gets a row of its own. Its
        /// binding lives in the down half of the VolumeAssignItem built for the VOLUME_UP row.
        /// Every other location returns true.
        /// </summary>
        private static bool ShouldKeyboardRegist(USB_KEY_LOCATION_TABLE target)
        {
            var shouldRegist = true;
            if (USB_KEY_LOCATION_TABLE.VOLUME_DOWN == target)
            {
                shouldRegist = false;
            }
            return shouldRegist;
        }
        /// <summary>
        /// Tells whether picking selected in the type list must replace the editing item with a new
        /// one. selected must not be null, because its value is cast to the enum and a null value
        /// throws there. When isChanged is true, MACRO, MEDIA and MOUSE always need a new item.
        /// DISABLE and DEFAULT need one only when the snapshot's type differs, and a missing
        /// snapshot counts as different. KEY and SHORTCUT never do. Example: a DEFAULT snapshot
        /// with DEFAULT picked gives false; a KEY snapshot with DISABLE picked gives true.
        /// </summary>
        public override bool NeedItemChange(AssignTypeInfo selected, AssignedKeySettingItem editingItem, bool isChanged = false)
        {
            var selectedType = (KeyboardAssign.ASSIGN_TYPE)selected?.AssignType.Value;
            if (isChanged)
            {
                var beforeItem = editingItem?.AssignBeforeChangeItem as KeyboardAssignItem;
                return selectedType switch
                {
                    KeyboardAssign.ASSIGN_TYPE.MACRO => true,
                    KeyboardAssign.ASSIGN_TYPE.MEDIA => true,
                    KeyboardAssign.ASSIGN_TYPE.MOUSE => true,
                    KeyboardAssign.ASSIGN_TYPE.DISABLE => beforeItem?.TypeInfo?.AssignType.Value != selected?.AssignType.Value,
                    KeyboardAssign.ASSIGN_TYPE.DEFAULT => beforeItem?.TypeInfo?.AssignType.Value != selected?.AssignType.Value,
                    _ => false,
                };
            }
            // Without isChanged, DISABLE joins MACRO, MEDIA and MOUSE in always needing a new
            // item, while DEFAULT, KEY and SHORTCUT do not.
            return selectedType switch
            {
                KeyboardAssign.ASSIGN_TYPE.MACRO => true,
                KeyboardAssign.ASSIGN_TYPE.MEDIA => true,
                KeyboardAssign.ASSIGN_TYPE.MOUSE => true,
                KeyboardAssign.ASSIGN_TYPE.DISABLE => true,
                _ => false,
            };
        }
        /// <summary>
        /// Resets editingItem to the device default at its location in the given layer. The default
        /// record goes through CreateAssignItemFromDeviceValue, the same path used when loading, so
        /// the key shown matches what loading would show. The result is then retyped DEFAULT and
        /// gets a DEFAULT_FUNCTION record with zero key codes, so EditedSettings receives the
        /// default marker rather than the concrete default key. A result that is not a
        /// KeyboardAssignItem throws NotSupportedException.
        /// </summary>
        public override void DefaultAssignItem(PROFILE profile, AssignedKeySettingItem editingItem, KEYBOARD_LAYER layer = KEYBOARD_LAYER.STANDARD)
        {
            // Location enum keys are compared as bytes against the row's LocationNo. If no row
            // matches, FirstOrDefault yields the default pair, which is passed on unchanged.
            var defaultRow =
                GetDefaultKeyboardKeySettings(layer, profile)
                     .FirstOrDefault(d => ((byte)d.Key) == ((KeyboardLayoutInfo)editingItem.DefaultItem.KeyLayoutInfo).LocationNo);
            var settedItem = CreateAssignItemFromDeviceValue(layer, defaultRow, profile);
            if (settedItem?.AssignItem is KeyboardAssignItem settedAssignItem)
            {
                settedAssignItem.TypeInfo = new AssignTypeInfo(new Assign(KeyboardAssign.ASSIGN_TYPE.DEFAULT));
                var defaultSetting = new KeyboardParam.KeySettingInfoElementValue()
                {
                    KeyType = USER_KEY_TYPE.DEFAULT_FUNCTION,
                    KeyCode1 = 0,
                    KeyCode2 = 0,
                    KeyCode3 = 0,
                };
                // Add appends to EditedSettings without clearing it first.
                settedAssignItem.EditedSettings.Add(defaultSetting);
                editingItem.AssignItem = settedAssignItem;
                // Cleared so that the reset row does not count as changed.
                editingItem.DefaultItem.IsChanged = false;
                return;
            }
            throw new NotSupportedException("デフォルト取得結果想定外->" + settedItem?.AssignItem.GetType().Name);
        }
        /// <summary>
        /// Returns the assign list for one tab of the standard layout, sorted by Order and filtered
        /// by NeedKeySetting for the chosen assign type, with each entry wrapped as an unselected
        /// key item. The query is deferred, so every enumeration runs it again and creates new item
        /// objects. State set on the items of one enumeration is not seen by the next. Unknown list
        /// types throw NotImplementedException.
        /// </summary>
        public override IEnumerable<SettingsKeyItem> SetListKeySetting(ASSIGN_KEY_LIST_TYPE listType, byte assignTypeValue)
        {
            var targetLayouts = listType switch
            {
                ASSIGN_KEY_LIST_TYPE.ALPHABET_NUMERIC => GetKeyboardLayout().AssignBasicCharacterLayout,
                ASSIGN_KEY_LIST_TYPE.SYMBOL => GetKeyboardLayout().AssignSymbolLayout,
                ASSIGN_KEY_LIST_TYPE.SHORTCUT => GetKeyboardLayout().AssignShortcutLayout,
                ASSIGN_KEY_LIST_TYPE.FUNCTION => GetKeyboardLayout().AssignFunctionLayout,
                _ => throw new NotImplementedException(),
            };
            return targetLayouts.OrderBy(i => i.Order)
                            .Where(info => NeedKeySetting(info, assignTypeValue))
                            .Select(info => new SettingsKeyItem(
                                           new KeyboardKeyItem(info, false, false),
                                           //functionType:INHERITANCEの場合は、親のタブから引き継ぐ
                                           KEY_LIST_FUNCTION_TYPE.INHERITANCE == info.FunctionType ? targetLayouts.FunctionType : info.FunctionType));
        }
        /// <summary>
        /// Only the SHORTCUT assign type filters anything: entries whose ValueTypeName equals the
        /// full name of SPECIAL_KEY are hidden from it. Every other type shows all entries,
        /// including byte values that have no named member. A null ValueTypeName does not equal the
        /// name, so such an entry is shown.
        /// </summary>
        public override bool NeedKeySetting(KeyLayoutInfo info, byte assignTypeValue)
        {
            if ((KeyboardAssign.ASSIGN_TYPE)Enum.ToObject(typeof(KeyboardAssign.ASSIGN_TYPE), assignTypeValue) == KeyboardAssign.ASSIGN_TYPE.SHORTCUT)
            {
                if (typeof(SPECIAL_KEY).FullName.Equals(info.ValueTypeName))
                {
                    // Shortcutキー以外の特殊キーは表示しない
                    return false;
                }
            }
            // それ以外は表示する
            return true;
        }
        /// <summary>
        /// Only a ShortcutAssignItem is cleared, and its IsItemChanged flag is reset after its keys
        /// are cleared. Any other assign item is left as it is.
        /// </summary>
        public override void ClearShortcutItem(AssignedKeySettingItem editingItem)
        {
            if (editingItem.AssignItem is ShortcutAssignItem sItem)
            {
                sItem.ClearAllKeyItem();
                sItem.IsItemChanged = false;
            }
        }
        /// <summary>
        /// For keyboard assign items, passes changeItem to UpdateSelectedKeyItem once for each of
        /// the three key slots, then syncs the layout buttons. A changeItem that is not a
        /// KeyboardKeyItem is passed as null. Other assign item types are ignored.
        /// </summary>
        public override void ChangeSelectedKeyItem(AssignedKeySettingItem editingItem, KeyItem changeItem, IEnumerable<Tuple<ASSIGN_KEY_LIST_TYPE, LayoutSettingInfo>> keyboardLayouts, bool? updateFlag = default)
        {
            if (editingItem.AssignItem is KeyboardAssignItem keyboardAssignItem)
            {
                var changeKeyItem = changeItem is KeyboardKeyItem keyKeyItem ? keyKeyItem : null;
                //更新対象の項目を更新
                KeybindSettingViewModel.UpdateSelectedKeyItem(changeKeyItem, keyboardAssignItem.KeyItem1, updateFlag);
                KeybindSettingViewModel.UpdateSelectedKeyItem(changeKeyItem, keyboardAssignItem.KeyItem2, updateFlag);
                KeybindSettingViewModel.UpdateSelectedKeyItem(changeKeyItem, keyboardAssignItem.KeyItem3, updateFlag);
                //ボタンの選択状態を反映
                SelectLayoutButton(keyboardAssignItem, keyboardLayouts);
            }
        }
        /// <summary>
        /// Finds the selected slot and mirrors it on the layout buttons. A KeyAssignItem checks
        /// only its first slot. A ShortcutAssignItem checks slots 1, 2 and 3 in order and takes the
        /// first one selected. With no selected slot, or with any other assign item type, every
        /// button is unselected. Otherwise the button is chosen by the key's value type name and
        /// key code.
        /// </summary>
        private static void SelectLayoutButton(AssignItem assignItem, IEnumerable<Tuple<ASSIGN_KEY_LIST_TYPE, LayoutSettingInfo>> keyboardLayouts)
        {
            KeyItem? selected = null;
            if (assignItem is KeyAssignItem item)
            {
                if (item.KeyItem1 != null && item.KeyItem1.IsSelected)
                {
                    selected = item.KeyItem1;
                }
            }
            else if (assignItem is ShortcutAssignItem sItem)
            {
                if (sItem.KeyItem1 != null && sItem.KeyItem1.IsSelected)
                {
                    selected = sItem.KeyItem1;
                }
                else if (sItem.KeyItem2 != null && sItem.KeyItem2.IsSelected)
                {
                    selected = sItem.KeyItem2;
                }
                else if (sItem.KeyItem3 != null && sItem.KeyItem3.IsSelected)
                {
                    selected = sItem.KeyItem3;
                }
            }
            if (selected == null)
            {
                //ボタン未選択状態
                KeybindSettingViewModel.AllUnSelectLayoutButton(keyboardLayouts);
                return;
            }
            KeybindSettingViewModel.SelectLayoutButton(keyboardLayouts, selected.KeyLayoutInfo.ValueTypeName, selected.KeyLayoutInfo.KeyCode);
        }
        //キー種類判定
        public override bool IsChangedAssignItem(AssignedKeySettingItem editingItem)
        {
            // Compares the editing item with its AssignBeforeChangeItem snapshot through
            // IsAssignKeyChanged. When the snapshot is of another assign type, the current keys
            // are compared against null. Single-key items whose first key is missing or empty
            // return false at once, so an empty key reports no change. Assign item types not
            // listed here keep the false start value.
            var isChanged = false;
            if (editingItem.AssignItem is KeyAssignItem keyAssignItem)
            {
                // The same IsEmpty(false) test guards the mouse, media and macro branches below.
                if (keyAssignItem.KeyItem1 == null || keyAssignItem.KeyItem1.IsEmpty(false))
                {
                    return false;
                }
                if (editingItem.AssignBeforeChangeItem is KeyAssignItem preChange)
                {
                    isChanged = KeybindSettingViewModel.IsAssignKeyChanged(keyAssignItem.KeyItem1, preChange.KeyItem1, 0);
                }
                else
                {
                    isChanged = KeybindSettingViewModel.IsAssignKeyChanged(keyAssignItem.KeyItem1, null, 0);
                }
            }
            else if (editingItem.AssignItem is ShortcutAssignItem shortcutItem)
            {
                // Before ChangeがShortcutAssignType
                if (editingItem.AssignBeforeChangeItem is ShortcutAssignItem preChange)
                {
                    //変更有り数をチェック
                    if (preChange.GetKeyItemCount() == shortcutItem.GetKeyItemCount())
                    {
                        //数が一致しているので要素を比較
                        isChanged = KeybindSettingViewModel.IsAssignKeyChanged(shortcutItem.KeyItem1, preChange.KeyItem1, 0) ||
                            KeybindSettingViewModel.IsAssignKeyChanged(shortcutItem.KeyItem2, preChange.KeyItem2, 0) ||
                            KeybindSettingViewModel.IsAssignKeyChanged(shortcutItem.KeyItem3, preChange.KeyItem3, 0);
                    }
                    else
                    {
                        //数が違うので設定変更している
                        isChanged = KeybindSettingViewModel.IsAssignKeyChanged(shortcutItem.KeyItem1, null, 0) ||
                            KeybindSettingViewModel.IsAssignKeyChanged(shortcutItem.KeyItem2, null, 0) ||
                            KeybindSettingViewModel.IsAssignKeyChanged(shortcutItem.KeyItem3, null, 0);
                    }
                }
                else
                {
                    // In the shortcut branch, a snapshot that is a shortcut with the same key
                    // count is compared slot by slot. With a different count, or with a snapshot
                    // of another type, each slot is compared against null. The || stops at the
                    // first slot that reports a change. Example: a snapshot with two keys and a
                    // current item with three go to the null comparison for every slot.
                    isChanged = KeybindSettingViewModel.IsAssignKeyChanged(shortcutItem.KeyItem1, null, 0) ||
                            KeybindSettingViewModel.IsAssignKeyChanged(shortcutItem.KeyItem2, null, 0) ||
                            KeybindSettingViewModel.IsAssignKeyChanged(shortcutItem.KeyItem3, null, 0);
                }
            }
            else if (editingItem.AssignItem is MouseButtonAssignItem mouseButtonAssignItem)
            {
                if (mouseButtonAssignItem.KeyItem1 == null || mouseButtonAssignItem.KeyItem1.IsEmpty(false))
                {
                    return false;
                }
                if (editingItem.AssignBeforeChangeItem is MouseButtonAssignItem preChange)
                {
                    isChanged = KeybindSettingViewModel.IsAssignKeyChanged(mouseButtonAssignItem.KeyItem1, preChange.KeyItem1, 0);
                }
                else
                {
                    isChanged = KeybindSettingViewModel.IsAssignKeyChanged(mouseButtonAssignItem.KeyItem1, null, 0);
                }
            }
            else if (editingItem.AssignItem is MediaKeyAssignItem mediaKeyAssignItem)
            {
                if (mediaKeyAssignItem.KeyItem1 == null || mediaKeyAssignItem.KeyItem1.IsEmpty(false))
                {
                    return false;
                }
                if (editingItem.AssignBeforeChangeItem is MediaKeyAssignItem preChange)
                {
                    isChanged = KeybindSettingViewModel.IsAssignKeyChanged(mediaKeyAssignItem.KeyItem1, preChange.KeyItem1, 0);
                }
                else
                {
                    isChanged = KeybindSettingViewModel.IsAssignKeyChanged(mediaKeyAssignItem.KeyItem1, null, 0);
                }
            }
            else if (editingItem.AssignItem is MacroAssignKeyItem macroAssignKeyItem)
            {
                if (macroAssignKeyItem.KeyItem1 == null || macroAssignKeyItem.KeyItem1.IsEmpty(false))
                {
                    return false;
                }
                if (editingItem.AssignBeforeChangeItem is MacroAssignKeyItem preChange)
                {
                    // Macro keys pass 255 as the third argument, where every other branch passes
                    // 0.
                    isChanged = KeybindSettingViewModel.IsAssignKeyChanged(macroAssignKeyItem.KeyItem1, preChange.KeyItem1, 255);
                }
                else
                {
                    isChanged = KeybindSettingViewModel.IsAssignKeyChanged(macroAssignKeyItem.KeyItem1, null, 255);
                }
            }
            else if (editingItem.AssignItem is VolumeAssignItem volumeAssignItem)
            {
                // Only RedefinedUpKey is compared, because CreateVolumeAssignItem derives the down
                // key from the same setting type as the up key.
                if (editingItem.AssignBeforeChangeItem is VolumeAssignItem preChange)
                {
                    isChanged = KeybindSettingViewModel.IsAssignKeyChanged(volumeAssignItem.RedefinedUpKey, preChange.RedefinedUpKey, 0);
                }
                else
                {
                    isChanged = KeybindSettingViewModel.IsAssignKeyChanged(volumeAssignItem.RedefinedUpKey, null, 0);
                }
            }
            return isChanged;
        }
        /// <summary>
        /// Produces the rows for one layer, lazily. It walks the default table for this layer and
        /// profile, so a location with no default gets no row. For each default it takes the
        /// profile's record at the same location for which KeybindExtention.IsAssignItem holds.
        /// Defaults without such a record are dropped, VOLUME_DOWN is dropped, and each remaining
        /// record is converted by CreateAssignItemFromDeviceValue. Layers other than STANDARD and
        /// FUNCTION throw at call time, before any enumeration.
        /// </summary>
        private IEnumerable<AssignedKeySettingItem> GetAssignSettingItems(KEYBOARD_LAYER target, KeyboardProfile currentProfile)
        {
            KeyboardParam.KeySettingInfoElement currentSettings;
            switch (target)
            {
                case KEYBOARD_LAYER.STANDARD:
                    currentSettings = currentProfile.KeyAssignSettings;
                    break;
                case KEYBOARD_LAYER.FUNCTION:
                    currentSettings = currentProfile.WithFnKeyAssignSettings;
                    break;
                default:
                    throw new NotImplementedException();
            }
            var filtered = GetDefaultKeyboardKeySettings(target, currentProfile.Profile)
                                .Select(defaultItem => new
                                {
                                    defaultItem,
                                    assignedItem = currentSettings
                                        //デフォルトのKeyで登録済みを検索
                                        .Where(s => defaultItem.Key == s.Key)
                                        //カレントプロファイルのKeyの設定値を取得
                                        .FirstOrDefault(s => KeybindExtention.IsAssignItem(s, defaultItem)),
                                })
                                .Where(a =>
                                {   //登録済みの結果を取得
                                    var registedItem = a.assignedItem;
                                    // When nothing matched, FirstOrDefault returned
                                    // default(KeyValuePair), and comparing against that value is
                                    // how an unmatched default is recognised.
                                    return !registedItem.Equals(default(KeyValuePair<USB_KEY_LOCATION_TABLE, KeyboardParam.KeySettingInfoElementValue>));
                                })
                                .Where(f => ShouldKeyboardRegist(f.defaultItem.Key))
                                .Select(a => CreateAssignItemFromDeviceValue(target, a.assignedItem, currentProfile.Profile));
            return filtered;
        }
        /// <summary>
        /// Converts one device record into a row. The row's key is taken from the layer's
        /// MainLayout at the record's location. A VOLUME_UP record always becomes a volume row,
        /// whatever its key type. Any other record is converted by its key type, and an unhandled
        /// key type throws NotImplementedException.
        /// </summary>
        private AssignedKeySettingItem CreateAssignItemFromDeviceValue(KEYBOARD_LAYER target, KeyValuePair<USB_KEY_LOCATION_TABLE, KeyboardParam.KeySettingInfoElementValue> assignedItem, PROFILE profile)
        {
            var keyItem = target switch
            {
                KEYBOARD_LAYER.STANDARD => new KeyboardKeyItem(STANDARD_LAYOUT.MainLayout.Get(assignedItem.Key), true, false),
                KEYBOARD_LAYER.FUNCTION => new KeyboardKeyItem(FUNCTION_LAYOUT.MainLayout.Get(assignedItem.Key), true, false),
                _ => throw new NotImplementedException(),
            };
            if (USB_KEY_LOCATION_TABLE.VOLUME_UP == assignedItem.Key)
            {   // 特殊キー →VOLUME処理
                var volumeSettingType = GetVolumeSettingType(assignedItem.Value.KeyType, assignedItem.Value.KeyCode1);
                var volumedSettingItem = CreateVolumeAssignItem(volumeSettingType);
                return new AssignedKeySettingItem(keyItem,
                                                  volumedSettingItem);
            }
            // NO_FUNCTION, STANDARD_KEY and SPECIAL_KEY records all become KEY rows built from
            // KeyCode1. A KeyCode1 of 0 resolves to null layout info through
            // GetKeyboardLayoutInfo.
            switch (assignedItem.Value.KeyType)
            {
                case USER_KEY_TYPE.NO_FUNCTION:
                case USER_KEY_TYPE.STANDARD_KEY:
                case USER_KEY_TYPE.SPECIAL_KEY:
                    return new AssignedKeySettingItem(keyItem,
                                                      editedItem: new KeyAssignItem(new KeyboardKeyItem(GetKeyboardLayoutInfo(assignedItem.Value.KeyCode1), false, false), KeyboardAssign.ASSIGN_TYPE.KEY)
                                                      );
                case USER_KEY_TYPE.DEFAULT_FUNCTION:
                    // The concrete default key is looked up only so it can be shown. The row is
                    // typed DEFAULT and its DefaultItem is marked as deleting, which makes
                    // FilteredAssignList leave it out.
                    var defaultSettingItem = (KeyValuePair<USB_KEY_LOCATION_TABLE, KeyboardParam.KeySettingInfoElementValue>)GetDefaultValue(target, profile, assignedItem.Key);
                    return new AssignedKeySettingItem(keyItem,
                                                      editedItem: new KeyAssignItem(new KeyboardKeyItem(GetKeyboardLayoutInfo(defaultSettingItem.Value.KeyCode1), false, false), KeyboardAssign.ASSIGN_TYPE.DEFAULT)
                                                      )
                    {   //　デフォルト時はチェック状態を変更
                        DefaultItem = { IsChanged = false, IsDeleting = true }
                    };
                // Each code that GetKeyboardLayoutInfo resolves becomes one slot, in code order.
                // Codes that resolve to null (0 or undefined) are skipped without leaving a gap.
                // Example: codes a, 0, b give a two-slot shortcut holding a then b.
                case USER_KEY_TYPE.COMBINE_KEY:
                    var keyCode1 = GetKeyboardLayoutInfo(assignedItem.Value.KeyCode1);
                    var keyCode2 = GetKeyboardLayoutInfo(assignedItem.Value.KeyCode2);
                    var keyCode3 = GetKeyboardLayoutInfo(assignedItem.Value.KeyCode3);
                    var list = new List<KeyboardKeyItem> { };
                    if (keyCode1 != null)
                    {
                        list.Add(new KeyboardKeyItem(keyCode1, false, false));
                    }
                    if (keyCode2 != null)
                    {
                        list.Add(new KeyboardKeyItem(keyCode2, false, false));
                    }
                    if (keyCode3 != null)
                    {
                        list.Add(new KeyboardKeyItem(keyCode3, false, false));
                    }
                    return new AssignedKeySettingItem(keyItem,
                                                      new ShortcutAssignItem(redefineds: list, maxCount: 3));
                case USER_KEY_TYPE.MACRO_KEY:
                    // KeyCode1 is cast straight to MACRO_KEY without checking that a member has
                    // that value. The mouse and media branches below do the same.
                    var macroKeyCode = (MACRO_KEY)assignedItem.Value.KeyCode1;
                    return new AssignedKeySettingItem(keyItem,
                                                      new MacroAssignKeyItem(new KeyboardKeyItem(new KeyboardLayoutInfo(
                                                                      key: macroKeyCode,
                                                                      keyLabels:
                                                                         [
                                                                                new KeyLabelInfo(MacroAssignKeyItem.GetKeyLabel(macroKeyCode))
                                                                         ],
                                                                      KEYSIZE.LIST_LABEL,
                                                                      layer: KEYBOARD_LAYER.STANDARD,
                                                                      locationNo: USB_KEY_LOCATION_TABLE.INZONE_HUB_CONTROL_1,
                                                                      keybindDeviceType: KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                                                                      functionType: KEY_LIST_FUNCTION_TYPE.INHERITANCE,
                                                                      keyLabelOrientation: System.Windows.Controls.Orientation.Horizontal),
                                                                      isChanged: false, isEditing: false)));
                case USER_KEY_TYPE.MOUSE_BUTTON:
                    var mouseKeyCode = (MOUSE_SELECT_TYPE)assignedItem.Value.KeyCode1;
                    return new AssignedKeySettingItem(keyItem,
                                                      new MouseButtonAssignItem(new KeyboardKeyItem(new KeyboardLayoutInfo(
                                                                      key: mouseKeyCode,
                                                                      keyLabels:
                                                                         [
                                                                                new KeyLabelInfo(mouseKeyCode.ToName())
                                                                         ],
                                                                      KEYSIZE.LIST_LABEL,
                                                                      layer: KEYBOARD_LAYER.STANDARD,
                                                                      locationNo: USB_KEY_LOCATION_TABLE.INZONE_HUB_CONTROL_1,
                                                                      keybindDeviceType: KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                                                                      functionType: KEY_LIST_FUNCTION_TYPE.INHERITANCE,
                                                                      keyLabelOrientation: System.Windows.Controls.Orientation.Horizontal),
                                                                      isChanged: false, isEditing: false)));
                case USER_KEY_TYPE.CONSUMER_KEY:
                    var mediaKeyCode = (MEDIA_SELECT_TYPE)assignedItem.Value.KeyCode1;
                    return new AssignedKeySettingItem(keyItem,
                                                      new MediaKeyAssignItem(new KeyboardKeyItem(new KeyboardLayoutInfo(
                                                                      key: mediaKeyCode,
                                                                      keyLabels:
                                                                         [
                                                                                new KeyLabelInfo(mediaKeyCode.ToName())
                                                                         ],
                                                                      KEYSIZE.LIST_LABEL,
                                                                      layer: KEYBOARD_LAYER.STANDARD,
                                                                      locationNo: USB_KEY_LOCATION_TABLE.INZONE_HUB_CONTROL_1,
                                                                      keybindDeviceType: KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                                                                      functionType: KEY_LIST_FUNCTION_TYPE.INHERITANCE,
                                                                      keyLabelOrientation: System.Windows.Controls.Orientation.Horizontal),
                                                                      isChanged: false, isEditing: false)));
                // A disabled key gets a RELEASE key with an empty label at KEYSIZE.KEY_E28 size,
                // unlike the LIST_LABEL size used by the other list items.
                case USER_KEY_TYPE.DEVICE_CONTROL_FUNCTION:
                    //無効(NoAssignment)
                    return new AssignedKeySettingItem(keyItem,
                                                      editedItem: new KeyAssignItem(new KeyboardKeyItem(new KeyboardLayoutInfo(key: STANDARD_KEY.RELEASE,
                                                                                                            keyLabels:
                                                                                                               [
                                                                                                                        new KeyLabelInfo(string.Empty),
                                                                                                               ],
                                                                                                            KEYSIZE.KEY_E28,
                                                                                                            layer: KEYBOARD_LAYER.STANDARD,
                                                                                                            locationNo: USB_KEY_LOCATION_TABLE.INZONE_HUB_CONTROL_1,
                                                                                                            keybindDeviceType: KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                                                                                                            functionType: KEY_LIST_FUNCTION_TYPE.INHERITANCE,
                                                                                                            keyLabelOrientation: System.Windows.Controls.Orientation.Horizontal), false, false), KeyboardAssign.ASSIGN_TYPE.DISABLE)
                                                      );
                default: throw new NotImplementedException();
            }
        }
        /// <summary>
        /// Returns the matching location pair boxed as object, and the callers in this file unbox
        /// it to KeyValuePair&lt;USB_KEY_LOCATION_TABLE, KeySettingInfoElementValue&gt;. A location
        /// missing from the table gives the boxed default pair. A key of any other enum type throws
        /// ArgumentException naming that type.
        /// </summary>
        public override object GetDefaultValue(KEYBOARD_LAYER layer, PROFILE currentProfileNo, Enum key)
        {
            if (key is USB_KEY_LOCATION_TABLE location)
            {
                return GetDefaultKeyboardKeySettings(layer, currentProfileNo)
                        .FirstOrDefault(s => location == s.Key);
            }
            throw new ArgumentException("locationNo想定外->" + key.GetType().Name);
        }
        /// <summary>
        /// Maps a raw key code to layout info, trying SPECIAL_KEY first, so a code defined in both
        /// enums resolves as a special key. Codes defined in neither enum return null, as does 0 on
        /// the STANDARD_KEY path. CreateAssignItemFromDeviceValue skips null results when it builds
        /// shortcut slots.
        /// </summary>
        private KeyboardLayoutInfo GetKeyboardLayoutInfo(byte keyCode)
        {
            if (Enum.IsDefined(typeof(SPECIAL_KEY), keyCode))
            {
                var specialKey = (SPECIAL_KEY)keyCode;
                return GetLayoutInfo(specialKey);
            }
            //Enum.IsDefinedは、0も存在するものとして処理するので、0は処理しない
            else if (Enum.IsDefined(typeof(STANDARD_KEY), keyCode))
            {
                //Enum.IsDefinedを実施しても、byte.MinValue(0)を指定するとtrueが返ってくるため、この判定を追加
                if (keyCode == 0)
                {
                    return null;
                }
                var stdKey = (STANDARD_KEY)keyCode;
                return GetLayoutInfo(stdKey);
            }
            return null;
        }
        /// <summary>
        /// Finds key's assign-list row in the standard layout, searching the function, shortcut,
        /// symbol, irregular and key layouts in that order; the first layout that holds it wins,
        /// and each hit calls Get twice. With no hit, it returns a fresh info labelled with
        /// key.ToName() at KEY36 size. A hit is rebuilt with EDIT placement and order 0, reusing
        /// the row's labels, sizes and orientation. A found key of a type other than STANDARD_KEY
        /// or SPECIAL_KEY throws NotImplementedException.
        /// </summary>
        private KeyboardLayoutInfo GetLayoutInfo(Enum key)
        {
            KeyboardLayoutInfo? assignItem = null;
            if (STANDARD_LAYOUT.AssignFunctionLayout.Get(key) != null)
            {
                assignItem = STANDARD_LAYOUT.AssignFunctionLayout.Get(key);
            }
            else if (STANDARD_LAYOUT.AssignShortcutLayout.Get(key) != null)
            {
                assignItem = STANDARD_LAYOUT.AssignShortcutLayout.Get(key);
            }
            else if (STANDARD_LAYOUT.AssignSymbolLayout.Get(key) != null)
            {
                assignItem = STANDARD_LAYOUT.AssignSymbolLayout.Get(key);
            }
            else if (STANDARD_LAYOUT.AssignIrregularLayout.Get(key) != null)
            {
                assignItem = STANDARD_LAYOUT.AssignIrregularLayout.Get(key);
            }
            //listにないはずはないが、NPEを発生させないようにする
            else if (STANDARD_LAYOUT.AssignKeyLayout.Get(key) != null)
            {
                assignItem = STANDARD_LAYOUT.AssignKeyLayout.Get(key);
            }
            if (assignItem == null)
            {
                var info = new KeyboardLayoutInfo(
                    key: key,
                    keyLabels:
                                         [
                                         new KeyLabelInfo(key.ToName()),
                                         ],
                    KEYSIZE.KEY36,
                    layer: KEYBOARD_LAYER.STANDARD,
                    locationNo: USB_KEY_LOCATION_TABLE.INZONE_HUB_CONTROL_1,
                    keybindDeviceType: KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                    functionType: KEY_LIST_FUNCTION_TYPE.INHERITANCE,
                    keyLabelOrientation: System.Windows.Controls.Orientation.Horizontal);
                return info;
            }
            if (key is STANDARD_KEY)
            {
                // The userkeytype argument receives KEYBOARD_LAYER.STANDARD for every lookup,
                // whichever layer's record is being shown.
                return new KeyboardLayoutInfo(keyCode: (STANDARD_KEY)(byte)assignItem.KeyCode,
                                                         order: 0,  //引数のkeyのKeyCodeではなく、取得したRowのKeyCodeを取り込む
                                                         labels: assignItem.KeyLabels,
                                                         keysize: assignItem.KeySize,
                                                         assignKeySize: assignItem.AssignKeySize,
                                                         placement: new(type: PlacementType.EDIT),
                                                         locationNo: USB_KEY_LOCATION_TABLE.INZONE_HUB_CONTROL_1,
                                                         userkeytype: KEYBOARD_LAYER.STANDARD,
                                                         targetDevice: KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                                                         functionType: KEY_LIST_FUNCTION_TYPE.INHERITANCE,
                                                         keyLabelOrientation: assignItem.KeyLabelOrientation);
            }
            // Same rebuild as the branch above, with the row's code cast to SPECIAL_KEY.
            if (key is SPECIAL_KEY)
            {
                return new KeyboardLayoutInfo(keyCode: (SPECIAL_KEY)(byte)assignItem.KeyCode,
                                                         order: 0, //引数のkeyのKeyCodeではなく、取得したRowのKeyCodeを取り込む
                                                         labels: assignItem.KeyLabels,
                                                         keysize: assignItem.KeySize,
                                                         assignKeySize: assignItem.AssignKeySize,
                                                         placement: new(type: PlacementType.EDIT),
                                                         locationNo: USB_KEY_LOCATION_TABLE.INZONE_HUB_CONTROL_1,
                                                         userkeytype: KEYBOARD_LAYER.STANDARD,
                                                         targetDevice: KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse,
                                                         functionType: KEY_LIST_FUNCTION_TYPE.INHERITANCE,
                                                         keyLabelOrientation: assignItem.KeyLabelOrientation);
            }
            throw new NotImplementedException();
        }
        /// <summary>
        /// Lists all MOUSE_SELECT_TYPE members ordered by GetOrder. The query is deferred, so each
        /// enumeration creates new MouseInfo objects.
        /// </summary>
        public override IEnumerable<MouseInfo> CreateMouseList()
        {
            return Enum.GetValues<MOUSE_SELECT_TYPE>().OrderBy(a => a.GetOrder())
                        .Select(type => new MouseInfo(type));
        }
        /// <summary>
        /// Macro keys are ordered by their enum value, not by GetOrder as the mouse and media lists
        /// are.
        /// </summary>
        public override IEnumerable<MacroInfo> CreateMacroList()
        {
            return Enum.GetValues<MACRO_KEY>().OrderBy(a => a)
                        .Select(type => new MacroInfo(type));
        }
        /// <summary>
        /// Same pattern as CreateMouseList, applied to MEDIA_SELECT_TYPE.
        /// </summary>
        public override IEnumerable<MediaInfo> CreateMediaList()
        {
            return Enum.GetValues<MEDIA_SELECT_TYPE>().OrderBy(a => a.GetOrder())
                        .Select(type => new MediaInfo(type));
        }

        /// <summary>
        /// Toggles a key clicked in the list into the editing item, and only the KEY and SHORTCUT
        /// types react. If the clicked key's IsSelected is already set, DefaultInstance(true)
        /// replaces slot 1 for KEY, or every selected slot for SHORTCUT. Otherwise the passed item
        /// is marked selected and that same instance is stored. A shortcut changes its currently
        /// selected slots, not the next free one. Example: with slots a (selected), b, empty,
        /// clicking an unselected c gives c, b, empty.
        /// </summary>
        public override void UpdateSelectKeyInfo(AssignedKeySettingItem editingItem, KeyboardKeyItem updateItem)
        {
            // The cast needs AssignItem and its TypeInfo to be non-null.
            var aType = (KeyboardAssign.ASSIGN_TYPE)editingItem.AssignItem.TypeInfo.AssignType.Value;
            switch (aType)
            {
                case KeyboardAssign.ASSIGN_TYPE.KEY:
                    if (editingItem.AssignItem is KeyAssignItem keyItem)
                    {
                        if (updateItem.IsSelected)
                        {
                            keyItem.KeyItem1 = KeyboardKeyItem.DefaultInstance(true);
                        }
                        else
                        {
                            updateItem.IsSelected = true;
                            keyItem.KeyItem1 = updateItem;
                        }
                    }
                    break;
                case KeyboardAssign.ASSIGN_TYPE.SHORTCUT:
                    if (editingItem.AssignItem is ShortcutAssignItem sItem)
                    {
                        if (updateItem.IsSelected)
                        {
                            // Every selected slot is reset, so when several slots are selected
                            // they are all emptied at once.
                            sItem.KeyItem1 = IsUpdateKeyItem(sItem.KeyItem1) ? KeyboardKeyItem.DefaultInstance(true) : sItem.KeyItem1;
                            sItem.KeyItem2 = IsUpdateKeyItem(sItem.KeyItem2) ? KeyboardKeyItem.DefaultInstance(true) : sItem.KeyItem2;
                            sItem.KeyItem3 = IsUpdateKeyItem(sItem.KeyItem3) ? KeyboardKeyItem.DefaultInstance(true) : sItem.KeyItem3;
                        }
                        else
                        {
                            updateItem.IsSelected = true;
                            // The same updateItem instance is placed in every selected slot.
                            sItem.KeyItem1 = IsUpdateKeyItem(sItem.KeyItem1) ? updateItem : sItem.KeyItem1;
                            sItem.KeyItem2 = IsUpdateKeyItem(sItem.KeyItem2) ? updateItem : sItem.KeyItem2;
                            sItem.KeyItem3 = IsUpdateKeyItem(sItem.KeyItem3) ? updateItem : sItem.KeyItem3;
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Null and non-keyboard key items count as not selected, so those slots are never
        /// replaced.
        /// </summary>
        private static bool IsUpdateKeyItem(KeyItem? keyItem)
        {
            if (keyItem is not KeyboardKeyItem keyboardKeyItem)
            {
                return false;
            }
            return keyboardKeyItem.IsSelected;
        }
        /// <summary>
        /// Sets IsEnabled on every key of the list layouts according to the editing item's type. A
        /// shortcut keeps the list enabled while some slot is selected (so it can be replaced) or
        /// while GetKeyItemList(true) holds fewer items than MaxCount, and disables it otherwise.
        /// Example: MaxCount 3 with three keys and none selected disables the list, while two keys
        /// keep it enabled. Other assign types leave the enabled state unchanged.
        /// </summary>
        public override void UpdateAssignKeyEnable(AssignedKeySettingItem editingItem, IEnumerable<Tuple<ASSIGN_KEY_LIST_TYPE, LayoutSettingInfo>> keyboardLayouts)
        {
            var aType = (KeyboardAssign.ASSIGN_TYPE)editingItem.AssignItem.TypeInfo.AssignType.Value;
            switch (aType)
            {   // キーの場合は、常に全てのキーを有効
                case KeyboardAssign.ASSIGN_TYPE.KEY:
                    KeyEnabled(keyboardLayouts, true);
                    break;
                case KeyboardAssign.ASSIGN_TYPE.SHORTCUT:
                    if (editingItem.AssignItem is ShortcutAssignItem shortcutAssignItem)
                    {
                        // コンボされているキー全てを判定
                        if (shortcutAssignItem.GetKeyItemList(false).Any(item => item.IsSelected))
                        {
                            KeyEnabled(keyboardLayouts, true);
                        }
                        // コンボの数
                        else if (shortcutAssignItem.MaxCount > shortcutAssignItem.GetKeyItemList(true).Count)
                        {
                            KeyEnabled(keyboardLayouts, true);
                        }
                        else
                        {
                            KeyEnabled(keyboardLayouts, false);
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Projects each tuple to its SettingKeyItems, materializes the projection with ToList, and
        /// then sets IsEnabled on every item of every layout.
        /// </summary>
        private static void KeyEnabled(IEnumerable<Tuple<ASSIGN_KEY_LIST_TYPE, LayoutSettingInfo>> keyboardLayouts, bool isEnabled)
        {
            keyboardLayouts.Select(tuple => tuple.Item2?.SettingKeyItems).ToList().ForEach(layout =>
            {
                foreach (var item in layout)
                {
                    item.Item.IsEnabled = isEnabled;
                }
            });
        }
        /// <summary>
        /// Commits updateMasterItem into updateItem. It computes the device records in
        /// EditedSettings and stores a DeepCopyWithImage snapshot in AssignBeforeChangeItem, so
        /// IsChangedAssignItem compares against what was committed. Both arguments must be
        /// non-null, and both must hold a KeyboardAssignItem, or NotSupportedException is thrown.
        /// Outside the default path, the master's assign item instance itself is placed in
        /// updateItem and its EditedSettings is rewritten.
        /// </summary>
        public override void SetDeviceUpdateItem(ref AssignedKeySettingItem updateItem, AssignedKeySettingItem updateMasterItem, KEYBOARD_LAYER layer, PROFILE currentProfileNo)
        {
            ArgumentNullException.ThrowIfNull(updateItem, nameof(updateItem));
            ArgumentNullException.ThrowIfNull(updateMasterItem, nameof(updateMasterItem));
            //共通化SettedKeyItemになっているか(BaseKeyItemでない)
            if (updateItem.AssignItem is not KeyboardAssignItem)
            {
                throw new NotSupportedException("updateItemが対象外->" + updateItem.AssignItem.GetType().Name);
            }
            if (updateMasterItem.AssignItem is KeyboardAssignItem keyboardAssignItem)
            {
                //ASSIGN_TYPE.DEFAULT の場合は、Defaultに戻っているかのチェックをする
                if (240 == keyboardAssignItem.TypeInfo.AssignType.Value || IsDefaultKeySetting(updateMasterItem, layer, currentProfileNo))
                {
                    // Reached when the master's assign type value is the literal 240, or when
                    // IsDefaultKeySetting finds its key code equal to the location's default. The
                    // row is then reset through DefaultAssignItem instead of being encoded from
                    // the master.
                    DefaultAssignItem(currentProfileNo, updateItem, layer);
                    // Status becomes DEFAULT, and the editing flag comes from IsEditingAssignItem
                    // on the master's device item and assign item.
                    KeybindSettingViewModel.UpdateAssignItemStatus(UPDATE_STATUS.DEFAULT, updateItem.DefaultItem, IsEditingAssignItem(updateMasterItem.AssignDeviceItem, updateMasterItem.AssignItem));
                    updateItem.AssignBeforeChangeItem = updateItem.AssignItem.DeepCopyWithImage();
                }
                else
                {
                    if (updateItem != null)
                    {
                        ((KeyboardAssignItem)updateItem.AssignItem).TypeInfo = keyboardAssignItem.TypeInfo;
                        // Status becomes UPDATE once the master's TypeInfo has been copied onto
                        // the current item.
                        KeybindSettingViewModel.UpdateAssignItemStatus(UPDATE_STATUS.UPDATE, updateItem.DefaultItem, IsEditingAssignItem(updateMasterItem.AssignDeviceItem, updateMasterItem.AssignItem));
                    }
                    if (updateMasterItem.AssignItem is KeyAssignItem keyItem)
                    {
                        if (keyItem.KeyItem1 != null && !keyItem.KeyItem1.IsEmpty(false))
                        {
                            // The assign type's number is turned into a string and parsed as
                            // USER_KEY_TYPE, and Enum.TryParse accepts numeric strings even when
                            // no member has that value. A missing or empty first key skips all of
                            // this, leaving EditedSettings as it was.
                            if (Enum.TryParse<USER_KEY_TYPE>(Convert.ToString(keyItem.TypeInfo.AssignType.Value), out var keyType))
                            {   //ASSIGN_TYPE.KEYの場合は、KeyItem.LayoutInfo.ValueTypeNameでキーのタイプを判別
                                // A parsed value of 0 means the key type is read from the key
                                // itself. The enum type named by ValueTypeName is loaded and its
                                // simple name is parsed, so a key whose value type is STANDARD_KEY
                                // yields USER_KEY_TYPE.STANDARD_KEY, and a SPECIAL_KEY one yields
                                // SPECIAL_KEY. A name that matches no member throws
                                // NotSupportedException.
                                if ((byte)keyType == 0)
                                {
                                    var assigntype = System.Type.GetType(keyItem.KeyItem1.KeyLayoutInfo.ValueTypeName);
                                    if (Enum.TryParse<USER_KEY_TYPE>(assigntype.Name, out var type))
                                    {
                                        keyType = type;
                                    }
                                    else
                                    {
                                        throw new NotSupportedException("UserKeyTypeが対象外->" + keyItem.KeyItem1.KeyLayoutInfo.ValueTypeName);
                                    }
                                }
                                keyItem.EditedSettings.Clear();
                                // One record is written: the key type, KeyCode1 from the key's
                                // code cast to byte, and zero for the two other codes.
                                var setting = new KeyboardParam.KeySettingInfoElementValue(
                                    keyType,
                                    (byte)keyItem.KeyItem1.KeyLayoutInfo.KeyCode,
                                    0,
                                    0);
                                keyItem.EditedSettings.Add(setting);
                            }
                            else
                            {
                                throw new NotSupportedException($"UserKeyTypeが対象外->{keyItem.TypeInfo.AssignType.Value}");
                            }
                        }
                        // The master's item becomes the current item, and a snapshot is taken
                        // whether or not a record was written.
                        updateItem.AssignItem = keyItem;
                        updateItem.AssignBeforeChangeItem = keyItem.DeepCopyWithImage();
                    }
                    else if (updateMasterItem.AssignItem is ShortcutAssignItem shortcutItem)
                    {
                        //ASSIGN_TYPE.SHORTCUTの場合はすべてUSER_KEY_TYPE.COMBINE_KEY
                        updateItem.AssignItem = shortcutItem;
                        shortcutItem.EditedSettings.Clear();
                        // A shortcut always writes one COMBINE_KEY record, even when every slot is
                        // empty. A missing slot, or a slot empty under IsEmpty(true), writes 0.
                        // Example: slots a, b, empty give COMBINE_KEY with codes a, b, 0.
                        var setting = new KeyboardParam.KeySettingInfoElementValue()
                        {
                            KeyType = USER_KEY_TYPE.COMBINE_KEY,
                            KeyCode1 = (shortcutItem.KeyItem1 != null && !shortcutItem.KeyItem1.IsEmpty(true)) ? (byte)shortcutItem.KeyItem1.KeyLayoutInfo.KeyCode : (byte)0,
                            KeyCode2 = (shortcutItem.KeyItem2 != null && !shortcutItem.KeyItem2.IsEmpty(true)) ? (byte)shortcutItem.KeyItem2.KeyLayoutInfo.KeyCode : (byte)0,
                            KeyCode3 = (shortcutItem.KeyItem3 != null && !shortcutItem.KeyItem3.IsEmpty(true)) ? (byte)shortcutItem.KeyItem3.KeyLayoutInfo.KeyCode : (byte)0
                        };
                        shortcutItem.EditedSettings.Add(setting);
                        updateItem.AssignBeforeChangeItem = shortcutItem.DeepCopyWithImage();
                    }
                    else if (updateMasterItem.AssignItem is MacroAssignKeyItem macroItem)
                    {
                        // Macro, mouse and media items follow one pattern. The record is replaced
                        // only when the first key is present and not empty under IsEmpty(true),
                        // using the type's USER_KEY_TYPE and that key's code; otherwise
                        // EditedSettings is kept.
                        updateItem.AssignItem = macroItem;
                        if (macroItem.KeyItem1 != null && !macroItem.KeyItem1.IsEmpty(true))
                        {
                            macroItem.EditedSettings.Clear();
                            var setting = new KeyboardParam.KeySettingInfoElementValue(USER_KEY_TYPE.MACRO_KEY,
                                    (byte)macroItem.KeyItem1.KeyLayoutInfo.KeyCode,
                                    0,
                                    0);
                            macroItem.EditedSettings.Add(setting);
                        }
                        updateItem.AssignBeforeChangeItem = macroItem.DeepCopyWithImage();
                    }
                    else if (updateMasterItem.AssignItem is MouseButtonAssignItem mouseItem)
                    {
                        // Mouse buttons are written as USER_KEY_TYPE.MOUSE_BUTTON.
                        updateItem.AssignItem = mouseItem;
                        if (mouseItem.KeyItem1 != null && !mouseItem.KeyItem1.IsEmpty(true))
                        {
                            mouseItem.EditedSettings.Clear();
                            var setting = new KeyboardParam.KeySettingInfoElementValue(USER_KEY_TYPE.MOUSE_BUTTON,
                                    (byte)mouseItem.KeyItem1.KeyLayoutInfo.KeyCode,
                                    0,
                                    0);
                            mouseItem.EditedSettings.Add(setting);
                        }
                        updateItem.AssignBeforeChangeItem = mouseItem.DeepCopyWithImage();
                    }
                    else if (updateMasterItem.AssignItem is MediaKeyAssignItem mediaItem)
                    {
                        // Media keys are written as USER_KEY_TYPE.CONSUMER_KEY, the same type that
                        // CreateAssignItemFromDeviceValue reads back into a MediaKeyAssignItem.
                        updateItem.AssignItem = mediaItem;
                        if (mediaItem.KeyItem1 != null && !mediaItem.KeyItem1.IsEmpty(true))
                        {
                            mediaItem.EditedSettings.Clear();
                            var setting = new KeyboardParam.KeySettingInfoElementValue(USER_KEY_TYPE.CONSUMER_KEY,
                                    (byte)mediaItem.KeyItem1.KeyLayoutInfo.KeyCode,
                                    0,
                                    0);
                            mediaItem.EditedSettings.Add(setting);
                        }
                        updateItem.AssignBeforeChangeItem = mediaItem.DeepCopyWithImage();
                    }
                    else if (updateMasterItem.AssignItem is VolumeAssignItem volumeItem)
                    {
                        updateItem.AssignItem = volumeItem;
                        // A volume pair whose up key matches the default VOLUME_UP record has its
                        // DefaultItem marked as not changed and as editing.
                        if (IsVolumeDefaultSetting(volumeItem, layer, currentProfileNo))
                        {
                            updateItem.DefaultItem.IsChanged = false;
                            updateItem.DefaultItem.IsEditing = true;
                        }
                        if (volumeItem.RedefinedUpKey.KeyLayoutInfo is KeyboardLayoutInfo volumeUpKeyLayoutInfo)
                        {
                            // Two records are written, up then down, each with the key's own
                            // UserKeyType and code and zeros for the rest. The list is cleared
                            // only before the up record. A key without KeyboardLayoutInfo throws
                            // NotSupportedException, and if the down key fails, the up record has
                            // already been added.
                            volumeItem.EditedSettings.Clear();
                            var setting = new KeyboardParam.KeySettingInfoElementValue(volumeUpKeyLayoutInfo.UserKeyType,
                                    (byte)volumeUpKeyLayoutInfo.KeyCode,
                                    0,
                                    0);
                            volumeItem.EditedSettings.Add(setting);
                        }
                        else
                        {
                            throw new NotSupportedException($"Vol+のLayoutInfoが対象外->{volumeItem.RedefinedUpKey?.KeyLayoutInfo}");
                        }
                        if (volumeItem.RedefinedDownKey.KeyLayoutInfo is KeyboardLayoutInfo volumeDownKeyLayoutInfo)
                        {
                            var setting = new KeyboardParam.KeySettingInfoElementValue(volumeDownKeyLayoutInfo.UserKeyType,
                                    (byte)volumeDownKeyLayoutInfo.KeyCode,
                                    0,
                                    0);
                            volumeItem.EditedSettings.Add(setting);
                        }
                        else
                        {
                            throw new NotSupportedException($"Vol-のLayoutInfoが対象外->{volumeItem.RedefinedDownKey?.KeyLayoutInfo}");
                        }
                        updateItem.AssignBeforeChangeItem = volumeItem.DeepCopyWithImage();
                    }
                    else
                    {
                        // KeyboardAssignItem subclasses not handled above throw
                        // NotImplementedException.
                        throw new NotImplementedException();
                    }
                }
            }
            else
            {
                throw new NotSupportedException("updateMasterItemが対象外->" + updateMasterItem.AssignItem.GetType().Name);
            }
        }

        /// <summary>
        /// True only for a KeyAssignItem whose first key code, converted to byte, equals KeyCode1
        /// of the location's default record; the key type is not compared. Convert.ToByte turns a
        /// null code into 0, so a missing first key matches a default whose KeyCode1 is 0.
        /// </summary>
        private static bool IsDefaultKeySetting(AssignedKeySettingItem updateMasterItem, KEYBOARD_LAYER layer, PROFILE currentProfileNo)
        {
            var isDefault = false;
            if (updateMasterItem.AssignItem is KeyAssignItem assignItem)
            {
                var locationNo = (USB_KEY_LOCATION_TABLE)((KeyboardLayoutInfo)updateMasterItem.DefaultItem.KeyLayoutInfo).LocationNo;
                var defaultSettingItem = GetDefaultKeyboardKeySettings(layer, currentProfileNo).FirstOrDefault(d => d.Key == locationNo);
                if (defaultSettingItem.Value.KeyCode1 == Convert.ToByte(assignItem.KeyItem1?.KeyLayoutInfo.KeyCode))
                {
                    isDefault = true;
                }
            }
            return isDefault;
        }
        /// <summary>
        /// Compares both KeyType and KeyCode1 of the default VOLUME_UP record with the up key's
        /// UserKeyType and KeyCode; the down key is not checked. Any target that is not a
        /// VolumeAssignItem returns false. The up key's layout info must be a KeyboardLayoutInfo,
        /// or the cast throws.
        /// </summary>
        public override bool IsVolumeDefaultSetting(AssignItem target, KEYBOARD_LAYER layer, PROFILE currentProfileNo)
        {
            var settingItem = GetDefaultKeyboardKeySettings(layer, currentProfileNo)
                                                .FirstOrDefault(d => USB_KEY_LOCATION_TABLE.VOLUME_UP == d.Key);
            var isDefault = false;
            if (target is VolumeAssignItem assignItem)
            {
                // defaultがDefaultKeyで、VOL+がINZONE,SIDETOに割り当てられている場合はtureになる
                if (settingItem.Value.KeyType == ((KeyboardLayoutInfo)assignItem.RedefinedUpKey.KeyLayoutInfo).UserKeyType
                        && settingItem.Value.KeyCode1 == assignItem.RedefinedUpKey.KeyLayoutInfo.KeyCode)
                {
                    isDefault = true;
                }
            }
            return isDefault;
        }
        /// <summary>
        /// Unlike GetTargetMainKeySettings, an undefined layer returns null here instead of
        /// throwing.
        /// </summary>
        public override KeyboardLayout GetTargetLayout(KEYBOARD_LAYER layer)
        {
            return layer switch
            {
                KEYBOARD_LAYER.STANDARD => STANDARD_LAYOUT,
                KEYBOARD_LAYER.FUNCTION => FUNCTION_LAYOUT,
                _ => null,
            };
        }
    }
}
