/*
 * Declares what a keyboard-specific key binding editor must supply: the main key layout and
 * per-layer key lists, the assign type, mouse, macro and media choices, the creation and updating
 * of assign items, volume-button assignments, and defaults for a layer and profile. Subclasses
 * implement every abstract member. The base class contributes only a check that compares two
 * assign items and a shared collection of the key assignments stored on the device.
 */
using PCWidget.Model;
using PCWidget.Utility;
using static PCWidget.View.KeyboardAssign;
using System.Collections.Generic;
using System;
using PCWidget.Communication;
using System.Windows;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// Some signatures shape how callers use them. SetDeviceUpdateItem takes its target by ref, so
    /// an implementation may replace the caller's item rather than only change it. GetDefaultValue
    /// returns object for any Enum key, so callers must cast the result. NeedItemChange and
    /// ChangeSelectedKeyItem take optional trailing flags that default to false and null.
    /// AllAssignedkeySettingItems has only a getter with an initializer, so the collection created
    /// with the object stays in place and only its contents change.
    /// </summary>
    internal abstract class KeybindSettings
    {
        /// <summary>
        /// キーボードのレイアウト情報を生成する
        /// </summary>
        public abstract void CreateMainKeyLayout();
        /// <summary>
        /// 編集画面の色設定初期化
        /// </summary>
        public abstract void InitKeySettingStyle(KEYBOARD_LAYER targetLayer);
        /// <summary>
        /// 全レイヤーのキー設定情報をリストで取得する
        /// </summary>
        public abstract IEnumerable<IEnumerable<SettingsKeyItem>> GetAllLayerKeySettings();
        /// <summary>
        /// 対象レイヤーのレイアウト情報のみをリストで取得する
        /// </summary>
        public abstract IEnumerable<SettingsKeyItem> GetTargetMainKeySettings(KEYBOARD_LAYER layer);
        /// <summary>
        /// キーバインド編集のメイン部分を生成
        /// </summary>
        public abstract MainLayout GetKeyboardLayout();
        /// <summary>
        /// アサインの種類一覧を生成
        /// </summary>
        public abstract IEnumerable<AssignTypeInfo> CreateAssignTypeList();
        /// <summary>
        /// アサインタイプから初期化したアサイン設定を取得
        /// </summary>
        public abstract AssignItem CreateAssignItemFromLayoutInfo(KeyLayoutInfo info, byte assignTypeValue, KEYBOARD_LAYER layer, PROFILE currentProfileNo);
        /// <summary>
        /// アサインリストの初期化
        /// </summary>
        public abstract void DefaultAssignItem(PROFILE profile, AssignedKeySettingItem editingItem, KEYBOARD_LAYER layer);
        /// <summary>
        /// 編集画面側のアサインリスト内容を更新
        /// </summary>
        public abstract void CreateAssignSettingItems(KeyboardMouseProfile currentProfile);
        /// <summary>
        /// アサインリストを対象レイヤーでフィルタしたコレクションを取得する
        /// </summary>
        public abstract IEnumerable<AssignedKeySettingItem> FilteredAssignList();
        /// <summary>
        /// アサイン情報の生成
        /// </summary>
        public abstract VolumeAssignItem CreateVolumeAssignItem(KEY_VOLUME_SETTING_TYPE volumeSettingType);
        /// <summary>
        /// キーコードからボリュームアサインの種類を返す
        /// </summary>
        public abstract KEY_VOLUME_SETTING_TYPE GetVolumeSettingType(USER_KEY_TYPE keyType, byte volUpKeyCode1);
        /// <summary>
        /// キーアサインで割り当てることができるキーコードのリスト
        /// </summary>
        public abstract IEnumerable<SettingsKeyItem> SetListKeySetting(ASSIGN_KEY_LIST_TYPE listType, byte assignTypeValue);
        /// <summary>
        /// KeyItemの設定が必要かどうかをチェック
        /// </summary>
        public abstract bool NeedKeySetting(KeyLayoutInfo info, byte assignTypeValue);
        /// <summary>
        /// アサインの種類が変更されたかどうかのチェック
        /// </summary>
        public abstract bool NeedItemChange(AssignTypeInfo selected, AssignedKeySettingItem editingItem, bool isChanged = false);
        /// <summary>
        /// マウスアサインリスト作成処理
        /// </summary>
        public abstract IEnumerable<MouseInfo> CreateMouseList();
        /// <summary>
        /// マクロ情報の生成
        /// </summary>
        public abstract IEnumerable<MacroInfo> CreateMacroList();
        /// <summary>
        /// メディアリストの作成
        /// </summary>
        public abstract IEnumerable<MediaInfo> CreateMediaList();
        /// <summary>
        /// アサインリスト登録用のキー情報を生成する
        /// </summary>
        public abstract KeyItem CreateAssignDefaultKeyItem(KeyItem SelectedKeyItem);
        /// <summary>
        /// 現在の編集情報を反映する
        /// </summary>
        public abstract void UpdateSelectKeyInfo(AssignedKeySettingItem editingItem, KeyboardKeyItem updateItem);
        /// <summary>
        /// 割り当て可能なキーの状態を更新する
        /// </summary>
        public abstract void UpdateAssignKeyEnable(AssignedKeySettingItem editingItem,IEnumerable<Tuple<ASSIGN_KEY_LIST_TYPE, LayoutSettingInfo>> keyboardLayouts);
        /// <summary>
        /// デバイスへ保存する内容にキーの割付先の情報を更新する
        /// </summary>
        public abstract void SetDeviceUpdateItem(ref AssignedKeySettingItem updateItem, AssignedKeySettingItem updateMasterItem, KEYBOARD_LAYER layer, PROFILE currentProfileNo);
        /// <summary>
        /// 音量ボタンのキーアサインがデフォルトの設定になっているか
        /// </summary>
        public abstract bool IsVolumeDefaultSetting(AssignItem target, KEYBOARD_LAYER layer, PROFILE currentProfileNo);
        /// <summary>
        /// レイヤーの初期値を取得する
        /// </summary>
        public abstract object GetDefaultValue(KEYBOARD_LAYER layer, PROFILE currentProfileNo, Enum key);
        /// <summary>
        /// ショートカットキー設定の初期化
        /// </summary>
        public abstract void ClearShortcutItem(AssignedKeySettingItem editingItem);
        /// <summary>
        /// 編集中のキー情報の切り替え
        /// </summary>
        public abstract void ChangeSelectedKeyItem(AssignedKeySettingItem editingItem, KeyItem changeItem, IEnumerable<Tuple<ASSIGN_KEY_LIST_TYPE, LayoutSettingInfo>> keyboardLayouts, bool? updateFlag = null);
        /// <summary>
        /// 編集中のアサイン情報が変更されているかの判定
        /// </summary>
        public abstract bool IsChangedAssignItem(AssignedKeySettingItem editingItem);
        /// <summary>
        /// 編集対象設定が変更されたかチェック
        /// </summary>
        public bool IsEditingAssignItem(AssignItem deviceSettings, AssignItem editingItem)
        {
            // Starts as changed and becomes unchanged only when the assign type and all three key
            // codes match. Example: same type, equal KeyItem1 codes, and KeyItem2 and KeyItem3
            // null on both sides gives false, because ?. yields null for each and two nulls
            // compare equal. A slot that is set on one side but null on the other gives true.
            bool result = (true);
            // TypeInfo is read without a null check, so both arguments and their TypeInfo must be
            // non-null, or a NullReferenceException is thrown.
            if (deviceSettings.TypeInfo.AssignType.Value == editingItem.TypeInfo.AssignType.Value)
            {
                // The nested checks stop at the first mismatch, and result stays true.
                if ((deviceSettings.KeyItem1?.KeyLayoutInfo.KeyCode) == (editingItem.KeyItem1?.KeyLayoutInfo.KeyCode))
                {
                    if ((deviceSettings.KeyItem2?.KeyLayoutInfo.KeyCode) == (editingItem.KeyItem2?.KeyLayoutInfo.KeyCode))
                    {
                        if ((deviceSettings.KeyItem3?.KeyLayoutInfo.KeyCode) == (editingItem.KeyItem3?.KeyLayoutInfo.KeyCode))
                        {
                            result = (false);
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// デバイスに設定されているキーアサインの一覧
        /// </summary>
        public BulkObservableCollection<AssignedKeySettingItem> AllAssignedkeySettingItems { get; } = new();
        /// <summary>
        /// Implemented per keyboard. It returns the whole KeyboardLayout for the given layer, not
        /// just its key items.
        /// </summary>
        public abstract KeyboardLayout GetTargetLayout(KEYBOARD_LAYER layer);
    }
}
