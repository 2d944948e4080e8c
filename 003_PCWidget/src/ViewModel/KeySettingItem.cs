/*
 * Holds the view-model state for key assignments. Each AssignedKeySettingItem pairs a default key
 * with the edited assignment, a snapshot taken before editing and the device-side assignment, and
 * each AssignItem carries up to three KeyItem slots. The KeybindExtention methods find, test and
 * update these items in observable collections. Keyboard keys are matched by location number, plus
 * layer when matching assignment items, and mouse keys by key code. The DeepCopyWithImage
 * overloads copy items through DeepCopy and then rebuild BitmapImage label sources from their
 * URIs, so each copy owns its own frozen images. Assign describes an assignment type as a byte
 * value, a label and a device type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media.Imaging;
using System.Text.Json.Serialization;
using System.Text.Json;
using PCWidget.Utility;
using static PCWidget.Communication.KeyboardParam;
using PCWidget.View;
using static PCWidget.View.KeyboardAssign;
using PCWidget.Communication;


namespace PCWidget.ViewModel
{

    /// <summary>
    /// キー設定情報クラス
    /// </summary>
    public class AssignedKeySettingItem : ObservableObject
    {
        /// <summary>
        /// Default key this assignment belongs to; SelectItem and Exists match collection entries
        /// on this item, not on the assignment.
        /// </summary>
        private KeyItem _defaultItem;
        /// <summary>
        /// Snapshot of the edited assignment taken at construction; it is a separate copy, so later
        /// edits to AssignItem leave it unchanged.
        /// </summary>
        private AssignItem _assignBeforeChangeItem;
        /// <summary>
        /// Assignment as held by the device; when the constructor gets no device item, this is
        /// another separate copy of the edited item.
        /// </summary>
        private AssignItem _assignDeviceItem;
        private AssignItem _assignItem;

        public AssignedKeySettingItem() { }

        /// <summary>
        /// editedItem must be non-null because it is copied twice with DeepCopyWithImage;
        /// deviceItem may be null. The snapshot and the device copy share no objects with
        /// AssignItem.
        /// </summary>
        public AssignedKeySettingItem(KeyItem defaultItem, AssignItem editedItem, AssignItem deviceItem = null)
        {
            this.DefaultItem = defaultItem;
            this.AssignItem = editedItem;
            this.AssignBeforeChangeItem = editedItem.DeepCopyWithImage();
            if (deviceItem != null)
            {
                this.AssignDeviceItem = deviceItem;
            }
            else
            {
                this.AssignDeviceItem = editedItem.DeepCopyWithImage();
            }
        }

        public KeyItem DefaultItem
        {
            get => _defaultItem;
            set => SetProperty(ref _defaultItem, value);
        }

        public AssignItem AssignBeforeChangeItem
        {
            get => _assignBeforeChangeItem;
            // Unlike DefaultItem and AssignItem, this setter and the one for AssignDeviceItem
            // bypass SetProperty, so replacing either object raises no change notification.
            set => _assignBeforeChangeItem = value;
        }

        public AssignItem AssignDeviceItem
        {
            get => _assignDeviceItem;
            set => _assignDeviceItem = value;
        }

        public AssignItem AssignItem
        {
            get => _assignItem;
            set => SetProperty(ref _assignItem, value);
        }

        /// <summary>
        /// Copies values into the existing child objects instead of replacing them, so anything
        /// bound to those instances sees the new values. All four members of this object must
        /// already exist, because each is dereferenced directly.
        /// </summary>
        public void SetParam(AssignedKeySettingItem source)
        {
            this.DefaultItem.SetParam(source.DefaultItem);
            this.AssignBeforeChangeItem.SetParam(source.AssignBeforeChangeItem);
            this.AssignDeviceItem.SetParam(source.AssignDeviceItem);
            this.AssignItem.SetParam(source.AssignItem);
        }

        public override string ToString()
        {
            // Returns an empty string when the default item or its layout is missing.
            return this.DefaultItem?.KeyLayoutInfo?.ToString() ?? string.Empty;
        }
    }

    /// <summary>
    /// 汎用アサインクラス
    /// 派生クラスに処理別の汎用情報を持たせる
    /// </summary>
    [JsonDerivedType(typeof(AssignItem), typeDiscriminator: "base")]
    [JsonDerivedType(typeof(MouseAssignItem), typeDiscriminator: "mouseBase")]
    [JsonDerivedType(typeof(MouseKeyAssignItem), typeDiscriminator: "mouseButtonItem")]
    [JsonDerivedType(typeof(MouseKeyboardAssignItem), typeDiscriminator: "mouseKeyboardItem")]
    [JsonDerivedType(typeof(MouseMediaKeyAssignItem), typeDiscriminator: "mouseMediaItem")]
    [JsonDerivedType(typeof(KeyboardAssignItem), typeDiscriminator: "keyboardBase")]
    [JsonDerivedType(typeof(KeyAssignItem), typeDiscriminator: "keyItem")]
    [JsonDerivedType(typeof(VolumeAssignItem), typeDiscriminator: "volumeItem")]
    [JsonDerivedType(typeof(ShortcutAssignItem), typeDiscriminator: "shortcutItem")]
    [JsonDerivedType(typeof(MouseButtonAssignItem), typeDiscriminator: "keyboardMouseItem")]
    [JsonDerivedType(typeof(MediaKeyAssignItem), typeDiscriminator: "mediaItem")]
    [JsonDerivedType(typeof(MacroAssignKeyItem), typeDiscriminator: "macroItem")]
    public class AssignItem : ObservableObject
    {
        private bool _isItemChanged;
        private AssignTypeInfo _typeInfo;
        /// <summary>
        /// Up to three key slots. The count, list and copy helpers skip a slot that is null or
        /// empty.
        /// </summary>
        private KeyItem _keyItem1;
        private KeyItem _keyItem2;
        private KeyItem _keyItem3;

        public AssignItem()
        {
            this.IsItemChanged = false;
        }

        public AssignItem(AssignTypeInfo typeInfo)
        {
            this.TypeInfo = typeInfo;
            this.IsItemChanged = false;
        }

        public bool IsItemChanged
        {
            get => _isItemChanged;
            set => SetProperty(ref _isItemChanged, value);
        }

        public AssignTypeInfo TypeInfo
        {
            get => _typeInfo;
            set => SetProperty(ref _typeInfo, value);
        }

        public KeyItem KeyItem1
        {
            get => _keyItem1;
            set => SetProperty(ref _keyItem1, value);
        }

        public KeyItem KeyItem2
        {
            get => _keyItem2;
            set => SetProperty(ref _keyItem2, value);
        }

        public KeyItem KeyItem3
        {
            get => _keyItem3;
            set => SetProperty(ref _keyItem3, value);
        }

        public void SetParam(AssignItem source)
        {
            // IsItemChanged is always copied. A TypeInfo or slot that is null on this object stays
            // null even when source has a value, because the null-conditional calls skip it.
            this.IsItemChanged = source.IsItemChanged;
            this.TypeInfo?.SetParam(source.TypeInfo);
            this.KeyItem1?.SetParam(source.KeyItem1);
            this.KeyItem2?.SetParam(source.KeyItem2);
            this.KeyItem3?.SetParam(source.KeyItem3);
        }

        /// <summary>
        /// 自アイテムの割り当てキー数を返却する
        /// </summary>
        /// <returns>割り当てキー数</returns>
        public int GetKeyItemCount()
        {
            // A slot counts only when it is non-null and IsEmpty(true) is false, so a standard key
            // with code 0 does not count. Example: slot 1 set, slot 2 a standard key with code 0,
            // slot 3 null gives 0+0+... that is, 1.
            return (this.KeyItem1 == null || this.KeyItem1.IsEmpty(true) ? 0 : 1)
                 + (this.KeyItem2 == null || this.KeyItem2.IsEmpty(true) ? 0 : 1)
                 + (this.KeyItem3 == null || this.KeyItem3.IsEmpty(true) ? 0 : 1);
        }

        /// <summary>
        /// 割り当てキー情報を全て初期化する
        /// </summary>
        public void ClearAllKeyItem()
        {
            // Sets the slots to null rather than clearing their contents, so each setter raises a
            // change notification and later SetParam calls skip these slots.
            this.KeyItem1 = null;
            this.KeyItem2 = null;
            this.KeyItem3 = null;
        }

        /// <summary>
        /// 自アイテムの割り当てキー情報をリストにして返却する
        /// </summary>
        /// <param name="needNotEmptyOnly">空白のアイテムを除外する場合はtrue </param>
        /// <returns>割り当てキーリスト(Itemが無ければ空のリスト)</returns>
        public List<KeyItem> GetKeyItemList(bool needNotEmptyOnly = true)
        {
            // Slots are added in the order 1, 2, 3. With needNotEmptyOnly false, only null slots
            // and slots without a layout are left out, so a standard key with code 0 is kept.
            List<KeyItem> result = new List<KeyItem>();
            if (this.KeyItem1 != null && !this.KeyItem1.IsEmpty(needNotEmptyOnly))
            {
                result.Add(this.KeyItem1);
            }
            if (this.KeyItem2 != null && !this.KeyItem2.IsEmpty(needNotEmptyOnly))
            {
                result.Add(this.KeyItem2);
            }
            if (this.KeyItem3 != null && !this.KeyItem3.IsEmpty(needNotEmptyOnly))
            {
                result.Add(this.KeyItem3);
            }
            return result;
        }

        /// <summary>
        /// 選択中のキーがあるか判定する
        /// </summary>
        /// <returns>結果</returns>
        public bool IsSelectedKeyItem()
        {
            // A null slot counts as not selected; one selected slot is enough for true.
            return ((this.KeyItem1 != null && this.KeyItem1.IsSelected)
                || (this.KeyItem2 != null && this.KeyItem2.IsSelected)
                || (this.KeyItem3 != null && this.KeyItem3.IsSelected));
        }

        /// <summary>
        /// 割り当てキーの選択状態を戻す
        /// </summary>
        public void AllUnSelectKeyItem()
        {
            if (this.KeyItem1 != null) this.KeyItem1.IsSelected = false;
            if (this.KeyItem2 != null) this.KeyItem2.IsSelected = false;
            if (this.KeyItem3 != null) this.KeyItem3.IsSelected = false;
        }

        /// <summary>
        /// 入力割り当てコントロールのスロットのキャプチャ待ち状態を制御するアイテムか判定する
        /// </summary>
        /// <returns>判定対象ならTrue</returns>
        public bool IsSlotInputAssignItem()
        {
            bool result = false;
            // The is checks also match types derived from ShortcutAssignItem or
            // MouseKeyboardAssignItem; every other assign item returns false.
            if (this is ShortcutAssignItem || this is MouseKeyboardAssignItem)
            {
                result = true;
            }
            return result;
        }
    }

    /// <summary>
    /// アサインアイテム情報のグルーピング処理を含む拡張機能クラス
    /// </summary>
    internal static class KeybindExtention
    {

        internal static void AllowOnlyOneSelected(this ObservableCollection<SettingsKeyItem> source, KeyItem targetItem)
        {
            // Does nothing when targetItem is not selected. Otherwise it clears IsSelected on
            // every entry whose Item is a different reference, and the target stays selected.
            if (targetItem.IsSelected)
            {
                source.Where(d => d.Item != targetItem).ToList().ForEach(new Action<SettingsKeyItem>(d => d.Item.IsSelected = false));
            }
        }

        internal static void AllUnselected(this ObservableCollection<SettingsKeyItem> source)
        {
            //キー選択表示状態の解除
            foreach (var item in source.Select(i => i))
            {
                // Assumes every entry has a non-null Item.
                item.Item.IsSelected = false;
            }
        }

        /// <summary>
        /// 型(キー・メディアキーどちらかでの限定)アサインアイテムのフィルタ
        /// </summary>
        /// <param name="target">結果判定対象</param>
        /// <param name="filterItem">フィルタリング対象</param>
        /// <returns>判定結果</returns>
        internal static bool IsAssignItem(this KeyValuePair<USB_KEY_LOCATION_TABLE, KeySettingInfoElementValue> target,
            KeyValuePair<USB_KEY_LOCATION_TABLE, KeySettingInfoElementValue> filterItem)
        {
            // Returns true when KeyType or any of the three key codes differ between the two
            // values. It returns false only when all four match; the keys of the pairs are never
            // compared.
            bool result = false;
            if (filterItem.Value.KeyType != target.Value.KeyType
                || filterItem.Value.KeyCode1 != target.Value.KeyCode1
                || filterItem.Value.KeyCode2 != target.Value.KeyCode2
                || filterItem.Value.KeyCode3 != target.Value.KeyCode3)
            {
                return true;
            }
            return result;
        }

        /// <summary>
        /// キーボード・マウスキーのデフォルト設定アイテムと一致するアサインアイテムを返却する
        /// </summary>
        /// <param name="source">選択対象アイテム群</param>
        /// <param name="targetItem">比較対象アイテム</param>
        /// <returns>実際のアサインアイテム</returns>
        internal static AssignedKeySettingItem SelectItem(this ObservableCollection<AssignedKeySettingItem> source, KeyItem targetItem)
        {

            // For a keyboard target, the default item must match on both LocationNo and
            // TargetLayer. For a mouse target it must match on KeyLayoutInfo.KeyCode. Any other
            // target type returns null, as does a search with no match.
            if (targetItem is KeyboardKeyItem keyboardDefaultItem)
            {
                return source.
                    FirstOrDefault((item) =>
                    {
                        if (item.DefaultItem is KeyboardKeyItem defaultItem)
                        {
                            if (defaultItem.KeyLayoutInfo is KeyboardLayoutInfo keyboardDefaultInfo)
                            {
                                if (keyboardDefaultItem.KeyLayoutInfo is KeyboardLayoutInfo keyboardTarget)
                                {
                                    // Both layouts must be KeyboardLayoutInfo; an entry with
                                    // another layout type is treated as no match rather than
                                    // failing.
                                    return keyboardDefaultInfo.LocationNo == keyboardTarget.LocationNo
                                    && keyboardDefaultInfo.TargetLayer == keyboardTarget.TargetLayer;
                                }
                            }
                        }
                        return false;
                    }
                );
            }
            else
            {
                if (targetItem is MouseKeyItem mouseDefaultItem)
                {
                    return source.
                        FirstOrDefault((item) =>
                        {
                            if (item.DefaultItem is MouseKeyItem defaultItem)
                            {
                                return defaultItem?.KeyLayoutInfo.KeyCode == mouseDefaultItem.KeyLayoutInfo.KeyCode;
                            }
                            return false;
                        }
                    );
                }
            }
            return null;
        }

        /// <summary>
        /// キーボード・マウスキーのデフォルト設定アイテムと一致する表示ソースを返却する
        /// </summary>
        /// <param name="source">選択対象アイテム群</param>
        /// <param name="targetItem">比較対象アイテム</param>
        /// <returns>表示ソース</returns>
        internal static SettingsKeyItem SelectItem(this ObservableCollection<SettingsKeyItem> source, KeyItem targetItem)
        {
            // Unlike the AssignedKeySettingItem overload, keyboard entries match on LocationNo
            // alone, so the first entry with that location is returned whatever its layer.
            if (targetItem is KeyboardKeyItem keyboardDefaultItem)
            {
                return source.
                    FirstOrDefault((item) =>
                    {
                        if (item.Item is KeyboardKeyItem keyItem)
                        {
                            if (keyItem.KeyLayoutInfo is KeyboardLayoutInfo keyboardInfo)
                            {
                                if (keyboardDefaultItem.KeyLayoutInfo is KeyboardLayoutInfo keyboardTarget)
                                {
                                    return keyboardInfo.LocationNo == keyboardTarget.LocationNo;
                                }
                            }
                        }
                        return false;
                    }
                );
            }
            else
            {
                if (targetItem is MouseKeyItem mouseDefaultItem)
                {
                    return source.
                        FirstOrDefault((item) =>
                        {
                            if (item.Item is MouseKeyItem mouseKeyItem)
                            {
                                // Both the entry's and the target's KeyLayoutInfo are dereferenced
                                // here, so both must be non-null.
                                return mouseKeyItem.KeyLayoutInfo.KeyCode == mouseDefaultItem.KeyLayoutInfo.KeyCode;
                            }
                            return false;
                        }
                    );
                }
            }
            return null;
        }

        /// <summary>
        /// 当該ファイル内アサインアイテムにキーボード(同一機能・同一スロット)・マウスが存在し、設定中であるかを判定する
        /// ※処理途中での一時設定項目をチェックに含むため、
        /// デフォルト値(0)参照処理ではContainsKey処理を使用すること
        /// </summary>
        /// <param name="source">Currentのアイテム一覧</param>
        /// <param name="targetItem">対象アイテム</param>
        /// <returns>判定結果</returns>
        internal static bool Exists(this ObservableCollection<AssignedKeySettingItem> source, KeyItem targetItem)
        {
            //FirsoOrDefaultだとMouseType==0が解決できない為、 Any を利用して同一のものがないかを判定する
            return source.Any((item) =>
                   {
                       // Keyboard defaults match the target on LocationNo and TargetLayer, using
                       // direct casts to KeyboardLayoutInfo. Any item whose default is a
                       // MouseKeyItem makes the result true, whatever targetItem is.
                       if (item.DefaultItem is KeyboardKeyItem keyboardDefaultItem)
                       {
                           if (targetItem is KeyboardKeyItem keyboardTarget)
                           {
                               return ((KeyboardLayoutInfo)keyboardDefaultItem.KeyLayoutInfo).LocationNo == ((KeyboardLayoutInfo)keyboardTarget.KeyLayoutInfo).LocationNo
                               && ((KeyboardLayoutInfo)keyboardDefaultItem.KeyLayoutInfo).TargetLayer == ((KeyboardLayoutInfo)keyboardTarget.KeyLayoutInfo).TargetLayer;
                           }
                           return false;
                       }
                       else if (item.DefaultItem is MouseKeyItem)
                       {
                           return true;
                       }
                       return false;
                   }
               );
        }

        /// <summary>
        /// 当該アイテムがマウスアサイン情報であれば、アサイン対象のマウスタイプの値・ラベルを更新する
        /// </summary>
        /// <param name="obj">更新対象のアサインアイテム</param>
        /// <param name="selectedMouseType">マウスタイプ情報</param>
        internal static void UpdateMouseItem(this AssignItem obj, MouseInfo selectedMouseType)
        {
            // Each branch replaces only the layout of a non-empty KeyItem1, keeps its size and
            // takes the value and label of the mouse type. A keyboard-side item gets a
            // standard-layer KeyboardLayoutInfo at fixed location 87 for both keyboard and mouse;
            // a mouse-side item gets a MouseLayoutInfo for the mouse only.
            if (obj is MouseButtonAssignItem mouseButtonItem)
            {
                if (mouseButtonItem.KeyItem1 != null && !mouseButtonItem.KeyItem1.IsEmpty())
                {
                    KeyItem info = mouseButtonItem.KeyItem1;
                    info.KeyLayoutInfo = new KeyboardLayoutInfo(
                        (MOUSE_SELECT_TYPE)selectedMouseType.Value,
                        new KeyLabelInfo[] { new KeyLabelInfo(selectedMouseType.Label) },
                        info.KeyLayoutInfo.KeySize,
                        KEYBOARD_LAYER.STANDARD,
                        (USB_KEY_LOCATION_TABLE)87,
                        KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse);
                    mouseButtonItem.KeyItem1 = info;
                }
            }

            if (obj is MouseKeyAssignItem mouseKeyItem)
            {
                if (mouseKeyItem.KeyItem1 != null && !mouseKeyItem.KeyItem1.IsEmpty())
                {
                    KeyItem info = mouseKeyItem.KeyItem1;
                    info.KeyLayoutInfo = new MouseLayoutInfo(
                        (PCWidget.View.MouseAssign.MOUSE_SELECT_TYPE)selectedMouseType.Value,
                        selectedMouseType.Label,
                        false,
                        info.KeyLayoutInfo.AssignKeySize,
                        KeybindDeviceType.Mouse);
                    mouseKeyItem.KeyItem1 = info;
                }
            }

        }

        /// <summary>
        /// 当該アイテムがメディアキーアサイン情報であれば、アサイン対象のメディアタイプの値・ラベルを更新する
        /// </summary>
        /// <param name="obj">更新対象のアサインアイテム</param>
        /// <param name="selectedMediaType">メディアタイプ情報</param>
        internal static void UpdateMediaItem(this AssignItem obj, MediaInfo selectedMediaType)
        {
            //キーボード系処理
            if (obj is MediaKeyAssignItem mediatItem)
            {
                // Mirrors UpdateMouseItem: the value and label of the media type replace the
                // layout of a non-empty KeyItem1, and its key size is kept.
                if (mediatItem.KeyItem1 != null && !mediatItem.KeyItem1.IsEmpty())
                {
                    KeyItem info = mediatItem.KeyItem1;
                    info.KeyLayoutInfo = new KeyboardLayoutInfo(
                        (MEDIA_SELECT_TYPE)selectedMediaType.Value,
                        new KeyLabelInfo[] { new KeyLabelInfo(selectedMediaType.Label) },
                        info.KeyLayoutInfo.KeySize,
                        KEYBOARD_LAYER.STANDARD,
                        (USB_KEY_LOCATION_TABLE)87,
                        KeybindDeviceType.Keyboard | KeybindDeviceType.Mouse);
                    mediatItem.KeyItem1 = info;
                }
            }

            // マウス系の処理
            if (obj is MouseMediaKeyAssignItem mouseMediaItem)
            {
                // Mouse media items get a mouse-only MouseLayoutInfo instead of the keyboard
                // layout at location 87.
                if (mouseMediaItem.KeyItem1 != null && !mouseMediaItem.KeyItem1.IsEmpty())
                {
                    KeyItem info = mouseMediaItem.KeyItem1;
                        info.KeyLayoutInfo = new MouseLayoutInfo(
                        (PCWidget.View.MouseAssign.MEDIA_SELECT_TYPE)selectedMediaType.Value,
                        selectedMediaType.Label,
                        false,
                        info.KeyLayoutInfo.AssignKeySize,
                        KeybindDeviceType.Mouse);
                    mouseMediaItem.KeyItem1 = info;
                }
            }
        }

        /// <summary>
        /// アサイン設定情報のコピーインスタンスを取得する（BitmapImageオブジェクトを再現する）
        /// </summary>
        /// <param name="obj">コピー対象</param>
        /// <returns>コピーされた値</returns>
        internal static AssignedKeySettingItem DeepCopyWithImage(this AssignedKeySettingItem obj)
        {
            // DefaultItem and AssignItem must be non-null; the snapshot and the device item may be
            // null and then stay null in the copy.
            return new AssignedKeySettingItem
            {
                DefaultItem = obj.DefaultItem.DeepCopyWithImage(),
                AssignBeforeChangeItem = obj.AssignBeforeChangeItem?.DeepCopyWithImage(),
                AssignDeviceItem = obj.AssignDeviceItem?.DeepCopyWithImage(),
                AssignItem = obj.AssignItem.DeepCopyWithImage(),
            };
        }

        /// <summary>
        /// アサイン設定情報のコピーインスタンスを取得する（BitmapImageオブジェクトを再現する）
        /// </summary>
        /// <param name="obj">コピー対象</param>
        /// <returns>コピーされた値</returns>
        internal static T DeepCopyWithImage<T>(this T obj) where T : AssignItem
        {
            // Images are rebuilt for only three assign item types, and KeyAssignItem only touches
            // KeyItem1. Other types and empty slots keep whatever DeepCopy produced.
            T result = obj.DeepCopy();

            switch (result)
            {
                // The cases are tested in order, so a result that matches KeyAssignItem never
                // reaches the later cases.
                case KeyAssignItem keyAssignResult:
                    if (keyAssignResult.KeyItem1 == null || keyAssignResult.KeyItem1.IsEmpty())
                    {
                        break;
                    }
                    // The matching slot of the original object supplies the labels whose images
                    // are rebuilt into the copy.
                    KeyAssignItem keyAssignSource = obj as KeyAssignItem;
                    CopyImage(keyAssignResult.KeyItem1, keyAssignSource?.KeyItem1);
                    break;

                case ShortcutAssignItem shortcutAssignResult:
                    ShortcutAssignItem shortcutAssignSource = obj as ShortcutAssignItem;
                    if (shortcutAssignResult.KeyItem1 != null && !shortcutAssignResult.KeyItem1.IsEmpty())
                    {
                        CopyImage(shortcutAssignResult.KeyItem1, shortcutAssignSource?.KeyItem1);
                    }
                    if (shortcutAssignResult.KeyItem2 != null && !shortcutAssignResult.KeyItem2.IsEmpty())
                    {
                        CopyImage(shortcutAssignResult.KeyItem2, shortcutAssignSource?.KeyItem2);
                    }
                    if (shortcutAssignResult.KeyItem3 != null && !shortcutAssignResult.KeyItem3.IsEmpty())
                    {
                        CopyImage(shortcutAssignResult.KeyItem3, shortcutAssignSource?.KeyItem3);
                    }
                    break;

                case MouseKeyboardAssignItem mouseKeyboardAssignResult:
                    MouseKeyboardAssignItem mouseKeyboardAssignSource = obj as MouseKeyboardAssignItem;
                    if (mouseKeyboardAssignResult.KeyItem1 != null && !mouseKeyboardAssignResult.KeyItem1.IsEmpty())
                    {
                        CopyImage(mouseKeyboardAssignResult.KeyItem1, mouseKeyboardAssignSource?.KeyItem1);
                    }
                    if (mouseKeyboardAssignResult.KeyItem2 != null && !mouseKeyboardAssignResult.KeyItem2.IsEmpty())
                    {
                        CopyImage(mouseKeyboardAssignResult.KeyItem2, mouseKeyboardAssignSource?.KeyItem2);
                    }
                    if (mouseKeyboardAssignResult.KeyItem3 != null && !mouseKeyboardAssignResult.KeyItem3.IsEmpty())
                    {
                        CopyImage(mouseKeyboardAssignResult.KeyItem3, mouseKeyboardAssignSource?.KeyItem3);
                    }
                    break;
                default:
                    break;
            }

            return result;

        }

        /// <summary>
        /// アサイン設定情報のコピーインスタンスを取得する（BitmapImageオブジェクトを再現する）
        /// </summary>
        /// <param name="obj">コピー対象</param>
        /// <returns>コピーされた値</returns>
        internal static IEnumerable<AssignedKeySettingItem> DeepCopyWithImage(this IEnumerable<AssignedKeySettingItem> obj)
        {
            // Yields lazily, so each enumeration builds fresh copies. DefaultItem is shared with
            // the source rather than copied. AssignBeforeChangeItem must be non-null here, while
            // AssignDeviceItem may be null.
            foreach (AssignedKeySettingItem item in obj)
            {
                yield return new AssignedKeySettingItem
                {
                    DefaultItem = item.DefaultItem,
                    AssignItem = item.AssignItem.DeepCopyWithImage(),
                    AssignBeforeChangeItem = item.AssignBeforeChangeItem.DeepCopyWithImage(),
                    AssignDeviceItem = item.AssignDeviceItem?.DeepCopyWithImage(),
                };
            }
        }

        /// <summary>
        /// キーボード・マウスキーのアクション対象アイテムのコピーインスタンスを取得する（BitmapImageオブジェクトを再現する）
        /// </summary>
        /// <param name="source">ディープコピー対象</param>
        /// <returns>ディープコピー済みのデータ</returns>
        internal static KeyItem DeepCopyWithImage(this KeyItem source)
        {
            // Images are rebuilt only when the source is a KeyboardKeyItem or a MouseKeyItem; any
            // other KeyItem type returns the plain DeepCopy result.
            KeyItem keyboardResult = source.DeepCopy();

            switch (source)
            {
                case KeyboardKeyItem keyboardKeyItem:
                    CopyImage(keyboardResult, keyboardKeyItem);
                    break;

                case MouseKeyItem mouseKeyItem:
                    CopyImage(keyboardResult, mouseKeyItem);
                    break;
                default:
                    break;
            }
            return keyboardResult;

        }

        /// <summary>
        /// Replaces the target's labels with copies of the source's labels, each with its image
        /// rebuilt, so the target ends with the same count and order as the source.
        /// </summary>
        private static void CopyImage(KeyItem copyTo, KeyItem copyFrom)
        {
            //コピー元のキー情報を変数に格納
            var keyLabels = copyFrom.KeyLayoutInfo.KeyLabels;
            // Clearing first stops the target from holding both the labels DeepCopy produced and
            // the rebuilt ones.
            copyTo.KeyLayoutInfo.KeyLabels.Clear();

            // BitmapImageオブジェクトを再現した状態でのコピー
            foreach (var pair in keyLabels.Select((v, i) => new { v, i }))
            {
                KeyLabelInfo label = pair.v.DeepCopy();
                CopyImage(label, pair.v);
                copyTo.KeyLayoutInfo.KeyLabels.Add(label);
            }

        }

        private static void CopyImage(KeyLabelInfo copyTo, KeyLabelInfo copyFrom)
        {
            // Only image labels whose source is a BitmapImage get a new image; any other label
            // keeps the source that DeepCopy set.
            if (copyFrom.IsImageItem)
            {
                if (copyFrom.Source is BitmapImage bitmapImage)
                {
                    var newImage = new BitmapImage();
                    // UriSource, CacheOption and CreateOptions take effect only when set between
                    // BeginInit and EndInit. The new image reads from the same URI, so that URI
                    // must still be readable.
                    newImage.BeginInit();
                    newImage.UriSource = bitmapImage.UriSource;

                    // Load the image into memory during the initialization of the BitmapImage.
                    newImage.CacheOption = BitmapCacheOption.OnLoad;

                    // IgnoreImageCache makes the load reread the URI instead of reusing an image
                    // already cached for it.
                    newImage.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                    newImage.EndInit();

                    // Freeze the BitmapImage so that it can be shared across threads.
                    newImage.Freeze();
                    // Only Source is replaced on the copied label; its other values stay as
                    // DeepCopy set them.
                    copyTo.Source = newImage;
                }
            }
        }
    }

    /// <summary>
    /// アサイン種別情報クラス
    /// </summary>
    public class Assign : ObservableObject
    {
        /// <summary>
        /// The enum's numeric value, narrowed to a byte by the constructor.
        /// </summary>
        private byte _value;
        private string label;
        private KeybindDeviceType targetType;

        public Assign() { }

        public Assign(Enum assignType)
        {
            // Keyboard and mouse ASSIGN_TYPE values set Value, Label and TargetType. Any other
            // enum, or null, leaves all three at their defaults.
            if (assignType is PCWidget.View.KeyboardAssign.ASSIGN_TYPE keyboardAssignType)
            {
                this.Value = (byte)keyboardAssignType;
                this.Label = keyboardAssignType.ToName();
                this.TargetType = KeybindDeviceType.Keyboard;
            }
            else if (assignType is PCWidget.View.MouseAssign.ASSIGN_TYPE mouseAssignType)
            {
                this.Value = (byte)mouseAssignType;
                this.Label = mouseAssignType.ToName();
                this.TargetType = KeybindDeviceType.Mouse;
            }
        }

        public byte Value
        {
            get => _value;
            set => SetProperty(ref _value, value);
        }

        public string Label
        {
            get => label;
            set => SetProperty(ref label, value);
        }

        public KeybindDeviceType TargetType
        {
            get => targetType;
            set => SetProperty(ref targetType, value);
        }

        /// <summary>
        /// Copies the three values through the property setters, so bindings on this instance are
        /// told about them.
        /// </summary>
        public void SetParam(Assign source)
        {
            this.Value = source.Value;
            this.Label = source.Label;
            this.TargetType = source.TargetType;
        }
    }
}
