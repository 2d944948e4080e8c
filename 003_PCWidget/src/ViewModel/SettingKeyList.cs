/*
 * Models selectable key lists. LayoutSettingInfo holds a collection of SettingsKeyItem entries
 * plus a toggle flag, and each SettingsKeyItem wraps a KeyItem with a list function type fixed at
 * construction.
 */
using PCWidget.Utility;
using PCWidget.View;
using static PCWidget.View.KeyboardAssign;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// 各選択可能なキー一覧に対する情報と状態を扱うクラス
    /// </summary>
    public class LayoutSettingInfo : ObservableObject
    {
        public LayoutSettingInfo() { }

        public LayoutSettingInfo(IEnumerable<SettingsKeyItem> settingsKeyItems, bool isSelected = false)
        {
            // Copies the given items into a new collection. The parameterless constructor leaves
            // SettingKeyItems null, since the property has no setter.
            this.SettingKeyItems = new ObservableCollection<SettingsKeyItem>(settingsKeyItems);
            this.IsToggleSelected = isSelected;
        }

        public ObservableCollection<SettingsKeyItem> SettingKeyItems { get; }

        private bool _isToggleSelected;
        public bool IsToggleSelected
        {
            get => _isToggleSelected;
            set => SetProperty(ref _isToggleSelected, value);
        }
    }

    /// <summary>
    /// キー情報を扱うクラス
    /// </summary>
    public class SettingsKeyItem : ObservableObject
    {
        public SettingsKeyItem() { }

        public SettingsKeyItem(KeyItem item, KEY_LIST_FUNCTION_TYPE functionType = KEY_LIST_FUNCTION_TYPE.STANDARD)
        {
            this.Item = item;
            // The function type defaults to STANDARD and cannot change after construction.
            this._functionType = functionType;
        }

        private KeyItem _item;
        public KeyItem Item
        {
            get => _item;
            set => SetProperty(ref _item, value);
        }

        private readonly KEY_LIST_FUNCTION_TYPE _functionType;
        public KEY_LIST_FUNCTION_TYPE FunctionType => _functionType;
    }
}
