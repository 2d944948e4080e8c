/*
 * Defines KeyItem, the observable state of one key: a layout description plus enabled, editing,
 * deleting, changed and selected flags, with JSON type markers for its keyboard and mouse
 * subclasses. IsEmpty decides whether a slot counts as assigned. SetParam copies the flags and
 * layout from another item, and InitEditStatus resets them. MediaKeyItem and MacroKeyItem each
 * wrap a single media key or macro value with change notification.
 */
using PCWidget.Communication;
using static PCWidget.Communication.KeyboardParam;
using PCWidget.Utility;
using PCWidget.View;
using static PCWidget.View.KeyboardAssign;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Text.Json.Serialization;
using System.Text.Json;


namespace PCWidget.ViewModel
{
    /// <summary>
    /// キーアイテム情報を管理する汎用クラス
    /// </summary>
    [JsonDerivedType(typeof(KeyItem), typeDiscriminator: "base")]
    [JsonDerivedType(typeof(KeyboardKeyItem), typeDiscriminator: "keyboardKeyItem")]
    [JsonDerivedType(typeof(MouseKeyItem), typeDiscriminator: "mouseKeyItem")]
    public class KeyItem : ObservableObject
    {
        private bool _isEnabled;
        private bool _isEditing;
        private bool _isDeleting;
        private bool _isChanged;
        private bool _isSelected;
        private KeyLayoutInfo _keyLayoutInfo;

        public KeyItem() { }

        /// <summary>
        /// 表示情報・編集状態を指定してインスタンスを初期化する
        /// </summary>
        /// <param name="info">表示情報</param>
        /// <param name="isChanged">変更された</param>
        /// <param name="isEditing">編集中</param>
        public KeyItem(KeyLayoutInfo info, bool isChanged, bool isEditing)
        {
            // The layout is written to the field directly, so no change notification is raised for
            // it; IsDeleting stays false.
            this._keyLayoutInfo = info;
            this.IsChanged = isChanged;
            this.IsEditing = isEditing;
            this.IsSelected = false;
            this.IsEnabled = true;
        }

        public bool IsEnabled
        {
            get => _isEnabled;
            set => SetProperty(ref _isEnabled, value);
        }

        public bool IsEditing
        {
            get => _isEditing;
            set => SetProperty(ref _isEditing, value);
        }

        public bool IsDeleting
        {
            get => _isDeleting;
            set => SetProperty(ref _isDeleting, value);
        }

        public bool IsChanged
        {
            get => _isChanged;
            set => SetProperty(ref _isChanged, value);
        }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        public KeyLayoutInfo KeyLayoutInfo
        {
            get => _keyLayoutInfo;
            set => SetProperty(ref _keyLayoutInfo, value);
        }

        public void SetParam(KeyItem keyItem)
        {
            // A null source leaves this item unchanged. IsChanged is not copied, and the layout is
            // copied into the existing KeyLayoutInfo only when this item already has one.
            if (keyItem != null)
            {
                this.IsEnabled = keyItem.IsEnabled;
                this.IsEditing = keyItem.IsEditing;
                this.IsDeleting = keyItem.IsDeleting;
                this.IsSelected = keyItem.IsSelected;
                this.KeyLayoutInfo?.SetParam(keyItem.KeyLayoutInfo);
            }
        }

        /// <summary>
        /// Returns true when there is no layout. With needDefaultValueCheck, it also returns true
        /// for a layout whose KeyCode is 0 and whose ValueTypeName is the full name of
        /// STANDARD_KEY. For example, a standard key with code 0 is empty for IsEmpty(true) but not
        /// for IsEmpty().
        /// </summary>
        public bool IsEmpty(bool needDefaultValueCheck = false)
        {
            bool result = false;
            if (this.KeyLayoutInfo == null)
            {
                result = true;
            }
            //キーボードキーの場合、デフォルト値(0)のチェック含めて返す
            else if (needDefaultValueCheck && this.KeyLayoutInfo.KeyCode == 0
                && this.KeyLayoutInfo.ValueTypeName.Equals(typeof(STANDARD_KEY).FullName))
            {
                result = true;
            }
            return result;
        }

        internal void InitEditStatus()
        {
            // Resets the four edit flags and leaves IsEnabled and the layout as they are.
            this.IsSelected = false;
            this.IsEditing = false;
            this.IsChanged = false;
            this.IsDeleting = false;
        }
    }

    /// <summary>
    /// メディアキー情報クラス
    /// </summary>
    public class MediaKeyItem : ObservableObject
    {
        public MediaKeyItem() { }

        private CONSUMER_KEY _mediaKey;
        public CONSUMER_KEY MediaKey
        {
            get => _mediaKey;
            set => SetProperty(ref _mediaKey, value);
        }
    }

    /// <summary>
    /// マクロキー情報クラス
    /// </summary>
    public class MacroKeyItem : ObservableObject
    {
        public MacroKeyItem() { }

        private MacroKeyInfoElement _macroKeyInfo;
        public MacroKeyInfoElement MacroKeyInfo
        {
            get => _macroKeyInfo;
            set => SetProperty(ref _macroKeyInfo, value);
        }
    }
}
