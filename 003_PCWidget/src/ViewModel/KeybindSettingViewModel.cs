/*
 * Runs the key-binding screen for either a keyboard or a mouse. It keeps the selected layer, the
 * main key grid, the list of assigned keys and the editing area, and hands device-specific
 * building and comparison to the KeyboardKeybindSettings or MouseKeybindSettings object chosen by
 * the constructor. Selecting a grid key or an assigned-list row produces EditingAssignItem through
 * GetEditingItem, and changing SelectedAssignType rebuilds it in InitMainArea. The mouse, macro,
 * media, volume and layout-key pickers then change that item and recompute its IsItemChanged flag.
 * OK raises KeySettingCheck, and an OK result arriving in KeySettingViewModel_KeySettingChecked
 * adds the item to the master list and raises KeySettingUpdated.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PCWidget.Utility;
using static PCWidget.Communication.KeyboardParam;

#pragma warning disable CA1822 // メンバーを static に設定します

namespace PCWidget.ViewModel
{
    /// <summary>
    /// キーバインド画面VM
    /// </summary>
    class KeybindSettingViewModel : ViewModelBase
    {
        /// <summary>
        /// 空キー指定時の表示テキスト
        /// </summary>
        public static readonly string EMPTY_KEY_LABEL = "?";

        /// <summary>
        /// 割り当てキー編集用モデル
        /// </summary>
        private readonly KeybindSettings _keybindSettings;

        /// <summary>
        /// 選択したプロファイル
        /// </summary>
        private Communication.PROFILE _selectedProfile;

        /// <summary>
        /// プロファイル情報
        /// </summary>
        private Model.KeyboardMouseProfile _currentProfile;

        /// <summary>
        /// デバイス繋ぎ個切替
        /// </summary>
        private View.KeybindDeviceType _target = View.KeybindDeviceType.Keyboard;

        /// <summary>
        /// メインキー種別の選択状態
        /// </summary>
        private bool _isKeySelected = false;

        /// <summary>
        /// マウスのカラーSKU
        /// </summary>
        private Communication.COLOR_SKU? _mouseColorSku = null;

        /// <summary>
        /// 接続されている機器に合わせた表示用キーボードレイアウト
        /// </summary>
        private KeyboardLayout _targetLayout;

        /// <summary>
        /// レイヤーキー
        /// </summary>
        private KEYBOARD_LAYER _selectedLayer = KEYBOARD_LAYER.STANDARD;

        /// <summary>
        /// 割り当て内容切り替えの有無を通知
        /// </summary>
        private bool _needAssignTypes = false;

        /// <summary>
        /// 割り当て内容
        /// </summary>
        private AssignTypeInfo _selectedAssignType;

        /// <summary>
        /// メインエリアで選択したキーアイテム
        /// </summary>
        private KeyItem _editingItem;

        /// <summary>
        /// 編集中のアサイン設定
        /// </summary>
        private AssignedKeySettingItem _selectedEditingItem;

        /// <summary>
        /// 割り当てキー一覧
        /// </summary>
        private ASSIGN_KEY_TYPE _selectedKeyType;

        /// <summary>
        /// レイアウトキー一覧
        /// </summary>
        private ASSIGN_KEY_LIST_TYPE _selectedAssignKeyListType;

        /// <summary>
        /// マウス種別
        /// </summary>
        private MouseInfo _selectedMouseType;

        /// <summary>
        /// マクロ種別
        /// </summary>
        private MacroInfo _selectedMacroType;

        /// <summary>
        /// メディア種別
        /// </summary>
        private MediaInfo _selectedMediaType;

        /// <summary>
        /// ボリュームキー設定種別
        /// </summary>
        private KEY_VOLUME_SETTING_TYPE _selectedVolumeSettingType;

        /// <summary>
        /// 割り当てキー一覧選択時に実行
        /// </summary>
        private RelayCommand selectAssignItemCommand;

        /// <summary>
        /// 割り当てキー一覧削除時に実行
        /// </summary>
        private RelayCommand assignDeleteCommand;

        /// <summary>
        /// キー選択
        /// </summary>
        private RelayCommand selectKeyCommand;

        /// <summary>
        /// 割り当てリストに戻る
        /// </summary>
        private RelayCommand returnAssignListCommand;

        /// <summary>
        /// リスト選択
        /// </summary>
        private RelayCommand selectItemCommand;

        /// <summary>
        /// アイテムフォーカス取得時処理
        /// </summary>
        private RelayCommand gotKeyboardFocusCommand;

        /// <summary>
        /// アイテムフォーカス移動時処理
        /// </summary>
        private RelayCommand previewLostKeyboardFocusCommand;

        /// <summary>
        /// 割当リストのアイテムのフォーカス状態
        /// </summary>
        private bool focusChanging = false;

        /// <summary>
        /// マクロ編集時処理
        /// </summary>
        private RelayCommand editingMacroCommand;

        /// <summary>
        /// マクロ編集の情報
        /// </summary>
        private MacroEditorDialogParam macroEditParam = new MacroEditorDialogParam();

        /// <summary>
        /// マクロ編集ダイアログボタンコールバック
        /// </summary>
        private Action<bool?, DialogCallbackParam, object> macroEditButtonCallback = null;

        /// <summary>
        /// 設定変更時処理
        /// </summary>
        private RelayCommand changeKeySetting;

        /// <summary>
        /// スロット選択時
        /// </summary>
        private RelayCommand selectSlotCommand;

        /// <summary>
        /// キー選択時処理
        /// </summary>
        private RelayCommand assignSelectKeyCommand;

        /// <summary>
        /// 設定OK時処理
        /// </summary>
        private RelayCommand settingOKClickedCommand;

        /// <summary>
        /// メインキーレイアウトの初期化
        /// </summary>
        /// <param name="keySettingViewModel">キーボードのキーバインド設定VM</param>
        /// <param name="communication">キーボード通信クラス</param>
        public KeybindSettingViewModel(KeyboardKeySettingViewModel keySettingViewModel, Communication.KeyboardCommunication communication)
        {
            // _keybindSettings must be assigned before Target, because the Target setter calls
            // CreateAssignTypeList on it.
            _keybindSettings = new KeyboardKeybindSettings(communication);
            // Target already defaults to Keyboard, so SetProperty returns false here and
            // AssignTypes stays empty until InitViewModel fills it.
            Target = View.KeybindDeviceType.Keyboard;
            // 初期化処理
            InitViewModel();
        }

        /// <summary>
        /// メインキーレイアウトの初期化
        /// </summary>
        /// <param name="mosueSettingViewModel">マウスのキーバインド画面VM</param>
        /// <param name="communication">マウス通信クラス</param>
        public KeybindSettingViewModel(MouseKeySettingViewModel mosueSettingViewModel, Communication.MouseCommunication communication)
        {
            _keybindSettings = new MouseKeybindSettings(communication);
            // For the mouse, Target moves away from its Keyboard default, so the setter fills
            // AssignTypes from the mouse settings at once. InitViewModel later replaces the list
            // again from the same source.
            Target = View.KeybindDeviceType.Mouse;
            // A profile change from the owner resets the editing state without restoring it, then
            // rebuilds the assignment list from the new profile.
            mosueSettingViewModel.CurrentProfileUpdated += KeySettingViewModel_CurrentProfileUpdated;
            // The owner answers a KeySettingCheck request here, and only an OK result commits the
            // edited assignment into the master list.
            mosueSettingViewModel.KeySettingChecked += KeySettingViewModel_KeySettingChecked;
            // After a bulk update, editing is reset without restoring the edited item, because the
            // device now holds the new values.
            mosueSettingViewModel.KeySettingUpdateFinished += KeySettingViewModel_KeySettingUpdateFinished;
            // デバイスへの出力が成功したらアサインリストを初期表示する
            mosueSettingViewModel.DeviceUpdateFinished += KeySettingViewModel_DeviceUpdateFinished;
            // 初期化処理
            InitViewModel();
        }

        /// <summary>
        /// キー選択の状態を取得
        /// </summary>
        public View.KeybindDeviceType Target
        {
            get => _target;
            set
            {
                // The assignment type list is rebuilt only when the device type really changes,
                // because SetProperty returns false for an equal value.
                if (SetProperty(ref _target, value))
                {
                    AssignTypes.ReplaceRange(_keybindSettings.CreateAssignTypeList());
                }
            }
        }

        /// <summary>
        /// キー選択の状態を取得
        /// </summary>
        public bool IsKeySelected
        {
            // The view reads this flag; SelectMainKey and AllUnSelectMainKey set it from
            // IsKeyButtonSelected after each change to the grid selection.
            get => _isKeySelected; set => SetProperty(ref _isKeySelected, value);
        }

        /// <summary>
        /// 表示用キー情報一覧
        /// </summary>
        public BulkObservableCollection<SettingsKeyItem> KeySettingItems { get; } = new BulkObservableCollection<SettingsKeyItem>();

        /// <summary>
        /// マウスのカラーSKU
        /// </summary>
        public Communication.COLOR_SKU? MouseColorSku
        {
            get => _mouseColorSku; set => SetProperty(ref _mouseColorSku, value);
        }

        /// <summary>
        /// キー選択の状態を取得
        /// </summary>
        public KEYBOARD_LAYER SelectedLayer
        {
            get => _selectedLayer;
            set
            {
                // UpdateLayer runs only on a real change. InitKeyLayout sets STANDARD, which
                // equals the default, so InitViewModel calls UpdateLayer itself to fill the grid
                // the first time.
                if (SetProperty(ref _selectedLayer, value))
                {
                    // 選択サブキーボードに合わせたキーボードレイアウトデータの抽出
                    UpdateLayer();
                }
            }
        }

        /// <summary>
        /// サブキー情報
        /// </summary>
        public BulkObservableCollection<KEYBOARD_LAYER> LayerTypes { get; } = new BulkObservableCollection<KEYBOARD_LAYER>();

        /// <summary>
        /// キーアサインのキーボードレイアウト
        /// </summary>
        public KeyboardLayout TargetLayout
        {
            get => _targetLayout;
            set => SetProperty(ref _targetLayout, value);
        }

        /// <summary>
        /// 割り当てキー一覧で切り替え変更有無を通知するビュー向け
        /// </summary>
        public bool NeedAssignTypes
        {
            get => _needAssignTypes; set => SetProperty(ref _needAssignTypes, value);
        }

        /// <summary>
        /// 割り当てキー一覧
        /// </summary>
        public AssignTypeInfo SelectedAssignType
        {
            get => _selectedAssignType;
            set
            {
                // A new assignment type rebuilds the editing area through InitMainArea, which does
                // nothing while EditingKeyItem is null.
                if (SetProperty(ref _selectedAssignType, value))
                {
                    // 選択割り当てキー一覧より表示エリアの情報初期化
                    InitMainArea();
                }
            }
        }

        // アサイン対象選択アレンジ

        /// <summary>
        /// 割り当てキー一覧
        /// </summary>
        public BulkObservableCollection<AssignedKeySettingItem> AssignedkeySettingItems { get; } = new BulkObservableCollection<AssignedKeySettingItem>();

        /// <summary>
        /// 割り当てキー一覧
        /// </summary>
        public BulkObservableCollection<AssignTypeInfo> AssignTypes { get; } = new BulkObservableCollection<AssignTypeInfo>();

        /// <summary>
        /// 割り当てキーのレイアウト設定一覧
        /// </summary>
        public BulkObservableCollection<Tuple<ASSIGN_KEY_LIST_TYPE, LayoutSettingInfo>> AssignSettingItems { get; } = new BulkObservableCollection<Tuple<ASSIGN_KEY_LIST_TYPE, LayoutSettingInfo>>();

        /// <summary>
        /// メインエリアで選択したキーアイテム
        /// </summary>
        public KeyItem EditingKeyItem
        {
            get => _editingItem;
            set => SetProperty(ref _editingItem, value);
        }

        /// <summary>
        /// 編集中のアサイン設定
        /// </summary>
        public AssignedKeySettingItem EditingAssignItem
        {
            get => _selectedEditingItem;
            set => SetProperty(ref _selectedEditingItem, value);
        }

        /// <summary>
        /// 割り当てキー一覧
        /// </summary>
        public ASSIGN_KEY_TYPE SelectedKeyType
        {
            get => _selectedKeyType;
            set
            {
                // ChangeAssignKeyLayout runs only on a change, so InitKeyboardLayout calls it
                // directly after setting LIST to rebuild the list even when LIST was already
                // selected.
                if (SetProperty(ref _selectedKeyType, value))
                {
                    ChangeAssignKeyLayout();
                }
            }
        }

        /// <summary>
        /// キーリスト
        /// </summary>
        public ASSIGN_KEY_LIST_TYPE SelectedAssignKeyListType
        {
            get => _selectedAssignKeyListType;
            set => SetProperty(ref _selectedAssignKeyListType, value);
        }

        /// <summary>
        /// マウス一覧
        /// </summary>
        public BulkObservableCollection<MouseInfo> MouseTypes { get; } = new BulkObservableCollection<MouseInfo>();

        /// <summary>
        /// マクロ一覧
        /// </summary>
        public BulkObservableCollection<MacroInfo> MacroTypes { get; } = new BulkObservableCollection<MacroInfo>();

        /// <summary>
        /// メディア一覧
        /// </summary>
        public BulkObservableCollection<MediaInfo> MediaTypes { get; } = new BulkObservableCollection<MediaInfo>();

        /// <summary>
        /// マウス種別
        /// </summary>
        public MouseInfo SelectedMouseType
        {
            get => _selectedMouseType;
            set
            {
                // Null values are ignored, so a FirstOrDefault miss in
                // SetAssignMainAreaDefaultValue leaves the previous mouse selection in place.
                if (value != null)
                {
                    if (SetProperty(ref _selectedMouseType, value))
                    {
                        if (EditingAssignItem is { } editingItem)
                        {
                            // The chosen mouse action is written into the edited assignment before
                            // the change flag is recomputed, so the comparison sees the new value.
                            KeybindExtention.UpdateMouseItem(editingItem.AssignItem, _selectedMouseType);
                        }

                        // 更新有無判定
                        CheckAssignItemChanged();
                    }
                }
            }
        }

        /// <summary>
        /// マクロ種別
        /// </summary>
        public MacroInfo SelectedMacroType
        {
            get => _selectedMacroType;
            set
            {
                if (value != null)
                {
                    if (SetProperty(ref _selectedMacroType, value))
                    {
                        if (EditingAssignItem is { } editingItem)
                        {
                            // Only a macro assignment whose first slot is not empty is renamed.
                            // Its layout info is rebuilt with the macro value as key code, the
                            // macro label, the old key size and the STANDARD layer.
                            if (editingItem.AssignItem is MacroAssignKeyItem macroItem && macroItem.KeyItem1 is { } keyItem && (keyItem.IsEmpty(true) is false))
                            {
                                KeyItem key = keyItem;
                                // マクロ名変更
                                key.KeyLayoutInfo = new KeyboardLayoutInfo((Communication.MACRO_KEY)_selectedMacroType.Value,
                                            new[] { new KeyLabelInfo(_selectedMacroType.Label) },
                                            key.KeyLayoutInfo.KeySize,
                                            KEYBOARD_LAYER.STANDARD);
                                // key refers to the same object as KeyItem1, so this writes the
                                // rebuilt layout back through the KeyItem1 setter.
                                macroItem.KeyItem1 = key;
                            }
                        }

                        // 更新有無判定
                        CheckAssignItemChanged();
                    }
                }
            }
        }

        /// <summary>
        /// メディア種別
        /// </summary>
        public MediaInfo SelectedMediaType
        {
            get => _selectedMediaType;
            set
            {
                if (value != null)
                {
                    if (SetProperty(ref _selectedMediaType, value))
                    {
                        if (EditingAssignItem is { } editingItem)
                        {
                            KeybindExtention.UpdateMediaItem(editingItem.AssignItem, _selectedMediaType);
                        }

                        // 更新有無判定
                        CheckAssignItemChanged();
                    }
                }
            }
        }

        /// <summary>
        /// ボリューム種別
        /// </summary>
        public KEY_VOLUME_SETTING_TYPE SelectedVolumeSettingType
        {
            get => _selectedVolumeSettingType;
            set
            {
                if (SetProperty(ref _selectedVolumeSettingType, value))
                {
                    // Each change replaces the whole assignment with a fresh volume item.
                    // EditingAssignItem is used without a null check, so this property must only
                    // be set while an item is being edited, as SelectKeyCommand does.
                    EditingAssignItem.AssignItem = _keybindSettings.CreateVolumeAssignItem(_selectedVolumeSettingType);

                    // 更新有無判定
                    CheckAssignItemChanged();
                }
            }
        }

        /// <summary>
        /// 割り当てキー一覧選択時
        /// </summary>
        public RelayCommand SelectAssignItemCommand
        {
            // The command is created on first access and cached in its field; the same pattern
            // holds for every command below.
            get => selectAssignItemCommand ?? (selectAssignItemCommand = new RelayCommand((param) =>
                {
                    // デフォルトキーアイテム
                    if (param is AssignedKeySettingItem assignItem is false) { assignItem = null; }
                    // For keyboards the default key's layer is selected first. That makes
                    // UpdateLayer reload KeySettingItems, so the grid lookup below searches the
                    // layer the row belongs to.
                    if (_keybindSettings is KeyboardKeybindSettings)
                    {
                        if (assignItem.DefaultItem is KeyboardKeyItem defaultKey && defaultKey.KeyLayoutInfo is KeyboardLayoutInfo defaultLayout)
                        {
                            // デフォルト項目の属するレイヤーを選択
                            SelectedLayer = defaultLayout.TargetLayer;
                        }
                    }

                    // The grid entry whose item matches the row's default key is looked up, and
                    // its Item becomes the key being edited.
                    var selectedItem = KeybindExtention.SelectItem(new ObservableCollection<SettingsKeyItem>(KeySettingItems), assignItem.DefaultItem);
                    EditingKeyItem = selectedItem.Item;

                    // 選択中キー情報からメインエリアに表示する情報を生成
                    EditingAssignItem = GetEditingItem(selectedItem.Item);

                    // Matching the assignment type to the edited item runs InitMainArea when the
                    // type differs from the current one. If it is equal, the item from
                    // GetEditingItem stays as it is.
                    SelectedAssignType = AssignTypes.FirstOrDefault(t => t.AssignType.Value == EditingAssignItem.AssignItem.TypeInfo.AssignType.Value);

                    // IsKeySelected reflects the grid after GetEditingItem made the chosen key the
                    // only selected one.
                    IsKeySelected = IsKeyButtonSelected();

                    // Assigned-list rows always offer the assignment type selector; only the
                    // volume key in SelectKeyCommand hides it.
                    NeedAssignTypes = true;

                    // フォーカス設定
                    Application.Current.Dispatcher.InvokeAsync(() =>
                    {
                        // At ApplicationIdle priority, after the binding updates queued by the
                        // steps above, focus moves to the BackButton, and only when the current
                        // page is one of the two key-setting views.
                        if (Application.Current.MainWindow.DataContext is MainViewModel vm)
                        {
                            if (vm.CurrentPage is View.KeyboardKeySettingView || vm.CurrentPage is View.MouseKeySettingView)
                            {
                                var backButton = FindFrameworkElement.FindChildren<Button>(vm.CurrentPage).FirstOrDefault(x => x.Name == "BackButton");
                                backButton?.Focus();
                            }
                        }
                    }, System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                },
                null// 実行不可になったら処理されつく
                ));
        }

        /// <summary>
        /// 割り当てキー一覧削除時
        /// </summary>
        public RelayCommand AssignDeleteCommand
        {
            get => assignDeleteCommand ?? (assignDeleteCommand = new RelayCommand((param) =>
            {
                if (param is AssignedKeySettingItem assignItem is false) { assignItem = null; }
                // The edited item becomes the master-list entry for the row's default key, and its
                // selection mark is cleared.
                EditingAssignItem = KeybindExtention.SelectItem(new ObservableCollection<AssignedKeySettingItem>(_keybindSettings.AllAssignedkeySettingItems), assignItem.DefaultItem);
                EditingAssignItem.DefaultItem.IsSelected = false;

                var keyboardAssign = EditingAssignItem.AssignItem as KeyboardAssignItem;

                // Only keyboard assignments can be deleted; any other assignment type throws
                // ArgumentException. OnPreviewKeyDown sends Delete here only for keyboard
                // settings.
                if (keyboardAssign == null)
                {
                    throw new ArgumentException("AssignItem設定なし");
                }

                // The layer stays STANDARD unless the default key carries a keyboard layout; that
                // layer is then used for the reset and for the raised event.
                var layer = KEYBOARD_LAYER.STANDARD;
                if (_keybindSettings is KeyboardKeybindSettings)
                {
                    if (assignItem.DefaultItem is KeyboardKeyItem defaultKey)
                    {
                        if (defaultKey.KeyLayoutInfo is KeyboardLayoutInfo defaultLayout)
                        {
                            // デフォルト項目の属するレイヤーを指定
                            layer = defaultLayout.TargetLayer;
                        }

                        // An assignment already applied to the device (IsChanged) is reset to the
                        // profile default and sent to the device. An assignment not yet applied is
                        // rolled back and removed from the list below.
                        if (defaultKey.IsChanged)
                        {
                            // デフォルト設定に戻す(クリア対象のデフォルトアイテム)
                            _keybindSettings.DefaultAssignItem(_selectedProfile, EditingAssignItem, layer);

                            // isChangeSettings is the negation of IsEditingAssignItem for the
                            // device copy and the keyboard assignment, and it becomes the key's
                            // IsEditing flag.
                            bool isChangeSettings = !_keybindSettings.IsEditingAssignItem(assignItem.AssignDeviceItem, keyboardAssign);
                            // DEFAULT marks the default key as deleting and not changed, which
                            // KeySettingViewModel_DeviceUpdateFinished later uses to remove the
                            // entry.
                            UpdateAssignItemStatus(UPDATE_STATUS.DEFAULT, EditingAssignItem.DefaultItem, isChangeSettings);

                            // デバイスに反映
                            Application.Current?.Dispatcher?.InvokeAsync(() =>
                            {
                                // The event is queued on the dispatcher with the layer captured
                                // now, but it reads EditingAssignItem when it runs rather than
                                // when it was queued.
                                KeySettingUpdated?.Invoke(this, new KeySettingProfileEventArgs(layer, EditingAssignItem));
                            });
                            // Returning here keeps the entry in the master list until the device
                            // update finishes.
                            return;
                        }

                        // 未反映の割当は巻き戻して一覧から削除する
                        KeySettingRestoring?.Invoke(this, new KeySettingProfileEventArgs(SelectedLayer, assignItem));

                        // The grid entry is searched only on the current layer. When it is found,
                        // its editing mark is cleared so the key no longer shows as pending.
                        var settingsKeyItem = KeybindExtention.SelectItem(new ObservableCollection<SettingsKeyItem>(KeySettingItems), defaultKey);
                        if (settingsKeyItem != null)
                        {
                            settingsKeyItem.Item.IsEditing = false;
                        }

                        // The entry is removed from the master list before the visible list is
                        // refilled from FilteredAssignList, so it drops out of the display.
                        _keybindSettings.AllAssignedkeySettingItems.Remove(assignItem);
                        AssignedkeySettingItems.ReplaceRange(_keybindSettings.FilteredAssignList());
                    }
                }
            },
            null));
        }

        /// <summary>
        /// キー選択時処理
        /// </summary>
        public RelayCommand SelectKeyCommand
        {
            get => selectKeyCommand ?? (selectKeyCommand = new RelayCommand((param) =>
                {
                    // The previous edit is restored only when one exists, because
                    // RestoreEditedItem dereferences EditingAssignItem.
                    bool isEdited = (EditingAssignItem != null);

                    InitKeySettings(isEdited);

                    KeyItem selectKey = default;
                    // Only keyboard and mouse key items are accepted; any other parameter throws
                    // NotImplementedException after the reset above.
                    if (param is KeyboardKeyItem keyboardKey)
                    {
                        selectKey = keyboardKey;
                        EditingKeyItem = selectKey;
                    }
                    else if (param is MouseKeyItem mouseKey)
                    {
                        selectKey = mouseKey;
                        EditingKeyItem = selectKey;
                    }
                    else
                    {
                        throw new NotImplementedException();
                    }

                    // Selection, grid highlighting and the lookup or creation of the assignment
                    // all happen in GetEditingItem.
                    EditingAssignItem = GetEditingItem(selectKey);

                    if (param is KeyboardKeyItem)
                    {
                        // Location number 0x57 takes the volume path here and in GetEditingItem,
                        // and that key hides the assignment type selector.
                        if (((KeyboardLayoutInfo)selectKey.KeyLayoutInfo).LocationNo == 0x57)
                        {
                            // ボリュームは割当種別選択不可とする
                            NeedAssignTypes = false;
                            if (EditingAssignItem.AssignItem is VolumeAssignItem volumeItem)
                            {
                                if (_keybindSettings is KeyboardKeybindSettings)
                                {
                                    // The up-key's user key type and key code are mapped back to a
                                    // volume setting type. A different value makes the setter
                                    // replace AssignItem with a fresh volume item and recompute
                                    // the change flag.
                                    SelectedVolumeSettingType = _keybindSettings.GetVolumeSettingType(((KeyboardLayoutInfo)volumeItem.RedefinedUpKey.KeyLayoutInfo).UserKeyType, (byte)volumeItem.RedefinedUpKey.KeyLayoutInfo.KeyCode);
                                }
                            }
                        }
                        else
                        {
                            var assignItem = EditingAssignItem.AssignItem;
                            if (assignItem is KeyboardAssignItem keybordItem)
                            {
                                NeedAssignTypes = true;
                                // Matching the selector to the item's type runs InitMainArea only
                                // when the type differs from the current selection.
                                SelectedAssignType = AssignTypes.FirstOrDefault(t => t.AssignType.Value == keybordItem.TypeInfo.AssignType.Value);
                            }
                        }
                    }
                    else if (param is MouseKeyItem)
                    {
                        var assignItem = EditingAssignItem.AssignItem;
                        if (assignItem is MouseAssignItem mouseItem)
                        {
                            NeedAssignTypes = true;
                            // Mouse keys follow the same rule as keyboard keys without the volume
                            // exception; the selector is always shown for them.
                            SelectedAssignType = AssignTypes.FirstOrDefault(t => t.AssignType.Value == mouseItem.TypeInfo.AssignType.Value);
                        }
                    }
                },
                null));
        }

        /// <summary>
        /// 割り当てキー一覧に戻る時処理
        /// </summary>
        public RelayCommand ReturnAssignListCommand
        {
            get => returnAssignListCommand ?? (returnAssignListCommand = new RelayCommand((_) =>
                {
                    // Going back discards unconfirmed edits (needRestore is true).
                    // RestoreEditedItem dereferences EditingAssignItem, so this expects an item to
                    // be under edit.
                    InitKeySettings(true);
                },
                null));
        }

        /// <summary>
        /// 割り当てキー一覧 キー押下
        /// </summary>
        public RelayCommand SelectItemCommand
        {
            get => selectItemCommand ?? (selectItemCommand = new RelayCommand((param) =>
                {
                    // Only macro rows react. Selecting one renames the edited macro assignment
                    // through the setter, and focus then moves to that row's dummy button.
                    if (param is MacroInfo macroInfo)
                    {
                        SelectedMacroType = macroInfo;
                        DummyButton_SetFocus(param);
                    }
                },
                null));
        }

        /// <summary>
        /// キーフォーカス取得時上位ListBoxはCustomOptionsのViewに依存している
        /// </summary>
        public RelayCommand GotKeyboardFocusCommand
        {
            get => gotKeyboardFocusCommand ?? (gotKeyboardFocusCommand = new RelayCommand((o) =>
                {
                    // When a control inside a list row gets keyboard focus, the nearest
                    // ListBoxItem ancestor is selected. For example, tabbing onto a button inside
                    // a row selects that row.
                    var c = o as FrameworkElement;
                    if (c != null)
                    {
                        //親ListBoxItemを探す
                        var lbi = FindFrameworkElement.GetVisualTreeParent(c, typeof(ListBoxItem)) as ListBoxItem;
                        if (lbi != null)
                        {
                            lbi.IsSelected = true;
                        }
                    }
                }));
        }

        /// <summary>
        /// キーフォーカス変更時
        /// </summary>
        public RelayCommand PreviewLostKeyboardFocusCommand
        {
            // The command parameter is passed on as the data context that identifies which row's
            // dummy button to focus.
            get => previewLostKeyboardFocusCommand ?? (previewLostKeyboardFocusCommand = new RelayCommand(DummyButton_SetFocus));
        }

        /// <summary>
        /// ダミーボタンにフォーカスを設定する
        /// </summary>
        /// <param name="dataContext"></param>
        private void DummyButton_SetFocus(object dataContext)
        {
            // focusChanging blocks re-entry. Moving focus inside this method can raise the preview
            // lost-focus command again, and that nested call returns at once.
            if (!focusChanging)
            {
                focusChanging = true;
                //フォーカスを無理やり外す
                if (Application.Current.MainWindow.DataContext is MainViewModel vm)
                {
                    // Only the keyboard key-setting view is searched. The DummyButton must have
                    // the same object as its DataContext, compared by reference through object ==.
                    if (vm.CurrentPage is View.KeyboardKeySettingView)
                    {
                        var dummyButton = FindFrameworkElement.FindChildren<Button>(vm.CurrentPage).FirstOrDefault(x => x.Name == "DummyButton" && x.DataContext == dataContext);
                        dummyButton?.Focus();
                    }
                }
                // The flag is reset after Focus returns, so the next separate focus change is
                // handled again.
                focusChanging = false;
            }
        }

        /// <summary>
        /// マクロ編集ボタンクリック
        /// </summary>
        public RelayCommand EditingMacroCommand
        {
            get => editingMacroCommand ?? (editingMacroCommand = new RelayCommand((param) =>
                {
                    var macro = param as MacroInfo;
                    // A non-macro parameter does nothing; a macro raises MacroEditStart with the
                    // clicked MacroInfo.
                    if (macro is not null)
                    {
                        MacroEditStart?.Invoke(this, macro);
                    }
                },
                null));
        }

        /// <summary>
        /// マクロ編集の情報
        /// </summary>
        public MacroEditorDialogParam MacroEditParam
        {
            get => macroEditParam;
            set => SetProperty(ref macroEditParam, value);
        }

        /// <summary>
        /// マクロ編集ボタンが押下された時のコールバック
        /// </summary>
        public Action<bool?, DialogCallbackParam, object> MacroEditButtonCallback
        {
            get => macroEditButtonCallback;
            set => SetProperty(ref macroEditButtonCallback, value);
        }

        /// <summary>
        /// マクロ編集ボタン押下時の表示
        /// </summary>
        /// <param name="macro"></param>
        public void ShowMacroEditDialog(MacroInfo macro)
        {
            // Empty flags are refreshed first so the macro list matches the profile before the
            // dialog opens.
            UpdateMacroEmptyFlag();

            // 現在の設定を画面表示する
            MacroEditParam.Name = macro.Label ?? "";
            // The macro key comes from BaseValue, and the same key is used to read the stored
            // actions below.
            MacroEditParam.MacroKey = (Communication.MACRO_KEY)macro.BaseValue;

            if (_currentProfile is Model.KeyboardProfile currentProfile)
            {
                // Actions are filled only for keyboard profiles, one new MacroAction per stored
                // entry. For other profiles, Actions keeps whatever it held before.
                var copyActions = currentProfile.Macro.GetValueOrNewValue(MacroEditParam.MacroKey).MacroKeyData.Select(x => new MacroAction(x));
                MacroEditParam.Actions.ReplaceRange(copyActions);
            }

            // Assigning the callback is the last step, after Name, MacroKey and Actions are
            // filled; OnMacroEditButtonCallback clears it again.
            MacroEditButtonCallback = OnMacroEditButtonCallback;
        }

        /// <summary>
        /// マクロ編集ボタンが押下された時のコールバック
        /// </summary>
        /// <param name="result">ダイアログの結果</param>
        /// <param name="callbackParam">OKボタンかCancelボタンか</param>
        /// <param name="o"></param>
        private void OnMacroEditButtonCallback(bool? result, DialogCallbackParam callbackParam, object o)
        {
            // The callback is cleared first, on both OK and Cancel, so each dialog answer is
            // handled once.
            MacroEditButtonCallback = null;

            // マクロ編集のOKボタンが押下されたら
            if (DialogCallbackParam.OK == callbackParam)
            {
                // アクション番号の設定
                for (int i = 0; i < MacroEditParam.Actions.Count; i++)
                {
                    // Action numbers are 1-based in list order; three actions become 1, 2 and 3
                    // whatever numbers they had before.
                    MacroEditParam.Actions[i].ActionNumber = i + 1;
                }

                // Subscribers receive the renumbered parameters, and empty flags are then
                // recomputed from the profile.
                MacroKeyUpdated?.Invoke(this, MacroEditParam);

                UpdateMacroEmptyFlag();
            }
        }

        /// <summary>
        /// 擬似ボタン押下
        /// </summary>
        public RelayCommand ChangeKeySetting
        {
            get => changeKeySetting ?? (changeKeySetting = new RelayCommand((param) =>
            {
                // The layout keys of the current assignment are re-marked as selected (updateFlag
                // true) before enable states are recomputed against them.
                UpdateSelectedLayoutKeyItems(EditingAssignItem, true);

                _keybindSettings.UpdateAssignKeyEnable(EditingAssignItem, AssignSettingItems);
            }));
        }

        /// <summary>
        /// レイアウト情報のスロット変更処理
        /// </summary>
        public RelayCommand SelectSlotCommand
        {
            get => selectSlotCommand ?? (selectSlotCommand = new RelayCommand((param) =>
                {
                    // スロット指定したキー
                    if (param is KeyItem key is false) { key = null; }

                    // A parameter that is not a KeyItem is passed on as null. The settings object
                    // then moves the active slot and updates the layout list.
                    _keybindSettings.ChangeSelectedKeyItem(EditingAssignItem, key, AssignSettingItems, true);

                    _keybindSettings.UpdateAssignKeyEnable(EditingAssignItem, AssignSettingItems);
                }));
        }

        /// <summary>
        /// キー選択時処理
        /// </summary>
        public RelayCommand AssignSelectKeyCommand
        {
            get => assignSelectKeyCommand ?? (assignSelectKeyCommand = new RelayCommand((param) =>
                {
                    if (param is KeyItem selectKey is false) { selectKey = null; }

                    // The clicked key is passed as the result of DeepCopyWithImage, not as the
                    // layout list's own item.
                    UpdateSelectKeyInfo(selectKey.DeepCopyWithImage());

                    // The status is read from the clicked key's IsSelected before anything changes
                    // it. An unselected key gives SELECT, a selected key gives UNSELECT, and
                    // non-key types give null.
                    LAYOUT_KEY_SETTING_STATUS? layoutKeySettingStatus = GetLeyoutKeySettingStatus(selectKey);
                    if (layoutKeySettingStatus is { } nonNullStatus)
                    {
                        switch (nonNullStatus)
                        {
                            case LAYOUT_KEY_SETTING_STATUS.SELECT:
                                // SELECT first clears every group and then marks each key with the
                                // same type name and code. A key listed in two groups is therefore
                                // highlighted in both.
                                SelectLayoutButton(AssignSettingItems, selectKey.KeyLayoutInfo.ValueTypeName, selectKey.KeyLayoutInfo.KeyCode);
                                break;
                            case LAYOUT_KEY_SETTING_STATUS.UNSELECT:
                                // UNSELECT clears the highlight in every group.
                                AllUnSelectLayoutButton(AssignSettingItems);
                                break;
                        }
                    }

                    // 更新有無判定
                    CheckAssignItemChanged();
                }));
        }

        /// <summary>
        /// 設定OKボタン押下
        /// </summary>
        public RelayCommand SettingOKClickedCommand
        {
            get => settingOKClickedCommand ?? (settingOKClickedCommand = new RelayCommand(_ =>
            {
                // Nothing is committed here. The owner receives the layer and a DeepCopyWithImage
                // of the edited item, and the commit happens when its answer returns through
                // KeySettingViewModel_KeySettingChecked.
                KeySettingCheck?.Invoke(this, new KeySettingProfileEventArgs(
                    SelectedLayer, EditingAssignItem.DeepCopyWithImage()));
            }));
        }

        /// <summary>
        /// ディープコピーする際に備えてデリゲートは退避しておく
        /// </summary>
        private List<Tuple<ASSIGN_KEY_LIST_TYPE, bool>> _beforeToggleSettings = new List<Tuple<ASSIGN_KEY_LIST_TYPE, bool>>();

        /// <summary>
        /// キー設定の登録有無を確認する
        /// </summary>
        public event EventHandler<KeySettingProfileEventArgs> KeySettingCheck;

        /// <summary>
        /// キー設定の更新を行う
        /// </summary>
        public event EventHandler<KeySettingProfileEventArgs> KeySettingUpdated;

        /// <summary>
        /// キー設定の巻き戻し
        /// </summary>
        public event EventHandler<KeySettingProfileEventArgs> KeySettingRestoring;

        /// <summary>
        /// キー設定のデフォルト値を初期化
        /// </summary>
        public event EventHandler<KeySettingProfileEventArgs> DefaultProfileUpdating;

        /// <summary>
        /// マクロ編集開始時発生
        /// </summary>
        public event EventHandler<MacroInfo> MacroEditStart;

        /// <summary>
        /// マクロが編集完了して更新時発生
        /// </summary>
        public event EventHandler<MacroEditorDialogParam> MacroKeyUpdated;

        /// <summary>
        /// キー設定画面に表示する情報を生成する
        /// </summary>
        /// <param name="currentProfile">メモリキーボードのプロファイル情報</param>
        private void CreateAssignSettingList(Model.KeyboardMouseProfile currentProfile)
        {
            // 編集ステータス初期化
            foreach (var layoutSettings in _keybindSettings.GetAllLayerKeySettings())
            {
                // Edit flags of every layer's keys are reset before the list is rebuilt, so no
                // mark from the previous profile remains.
                InitEditStatus(layoutSettings);
            }

            // 編集一覧の設定
            _keybindSettings.CreateAssignSettingItems(currentProfile);

            // The visible list is the filtered view of the master list that
            // CreateAssignSettingItems just rebuilt.
            AssignedkeySettingItems.ReplaceRange(_keybindSettings.FilteredAssignList());
        }

        /// <summary>
        /// 編集ステータスの初期化
        /// </summary>
        /// <param name="targetKeyboardSettings">編集状態の初期化対象</param>
        private static void InitEditStatus(IEnumerable<SettingsKeyItem> targetKeyboardSettings)
        {
            foreach (var item in targetKeyboardSettings)
            {
                // Each key resets its own edit status; the meaning of that status lives in
                // KeyItem.InitEditStatus.
                item.Item.InitEditStatus();
            }
        }

        /// <summary>
        /// キーボードデバイスに合わせたレイアウトの初期表示
        /// </summary>
        private void InitKeyLayout()
        {
            // The main layout is built before the layer is set, because UpdateLayer later reads
            // layouts and key settings from it.
            _keybindSettings.CreateMainKeyLayout();

            // This is a no-op when the layer is already STANDARD, which is why InitViewModel calls
            // UpdateLayer afterwards.
            SelectedLayer = KEYBOARD_LAYER.STANDARD;

            // キーボード編集時に使用する
            if (_keybindSettings is KeyboardKeybindSettings && LayerTypes.Count <= 0)
            {
                // The layer list exists only for keyboards and is filled once with every
                // KEYBOARD_LAYER value; the count check stops duplicates on a second call.
                LayerTypes.AddRange(Enum.GetValues<KEYBOARD_LAYER>());
            }
        }

        /// <summary>
        /// 割り当て内容で選択する項目の作成
        /// </summary>
        private void CreateAssignSelectItem()
        {
            // ClearAssignMainAreaValue takes First() from each of these lists, so each must hold
            // at least one entry.
            MediaTypes.ReplaceRange(_keybindSettings.CreateMediaList());
            MacroTypes.ReplaceRange(_keybindSettings.CreateMacroList());
            MouseTypes.ReplaceRange(_keybindSettings.CreateMouseList());
        }

        /// <summary>
        /// 別のレイヤーにてキー情報を取得
        /// </summary>
        private AssignItem CreateAssignItemFromLayoutInfo(KeyLayoutInfo info, byte assignTypeValue)
        {
            // The assignment is built for the current layer and the profile number of
            // _currentProfile, which must already be set by CurrentProfileUpdated.
            return _keybindSettings.CreateAssignItemFromLayoutInfo(info, assignTypeValue, SelectedLayer, _currentProfile.Profile);
        }

        /// <summary>
        /// 割当キーの内容を変更
        /// </summary>
        private void ChangeAssignKeyLayout()
        {
            // With no assignment type selected, the list is built as for KEY.
            byte assignTypeValue = (byte)View.KeyboardAssign.ASSIGN_TYPE.KEY;
            if (SelectedAssignType != null)
            {
                assignTypeValue = SelectedAssignType.AssignType.Value;
            }

            switch (SelectedKeyType)
            {
                case ASSIGN_KEY_TYPE.LIST:
                    // LIST builds one group per list type in GetOrder order, with each group's
                    // keys sorted by layout order.
                    var listTyes = Enum.GetValues<ASSIGN_KEY_LIST_TYPE>();

                    AssignSettingItems.Clear();
                    foreach (var listType in listTyes.OrderBy(l => l.GetOrder()))
                    {
                        var isToggleOn = false;
                        // A group's toggle state comes from the last save; a group with no saved
                        // entry starts closed.
                        var toggleSetting = _beforeToggleSettings.FirstOrDefault(s => listType == s.Item1);
                        if (toggleSetting != null)
                        {
                            isToggleOn = toggleSetting.Item2;
                        }

                        AssignSettingItems.Add(new Tuple<ASSIGN_KEY_LIST_TYPE, LayoutSettingInfo>(
                            listType,
                            new LayoutSettingInfo(SortedLayoutKeyList(_keybindSettings.SetListKeySetting(listType, assignTypeValue)), isToggleOn)
                            ));
                    }

                    break;
                case ASSIGN_KEY_TYPE.KEY_LAYOUT:
                    // トグル一覧は保存しておく
                    _beforeToggleSettings.Clear();
                    foreach (var toggleSetting in AssignSettingItems)
                    {
                        _beforeToggleSettings.Add(new Tuple<ASSIGN_KEY_LIST_TYPE, bool>(toggleSetting.Item1, toggleSetting.Item2.IsToggleSelected));
                    }

                    // KEY_LAYOUT shows a single ALPHABET_NUMERIC group holding the keyboard keys
                    // that suit the current assignment type, closed by default.
                    AssignSettingItems.ReplaceRange(
                        new[] {
                            new Tuple<ASSIGN_KEY_LIST_TYPE, LayoutSettingInfo>(
                                ASSIGN_KEY_LIST_TYPE.ALPHABET_NUMERIC,
                                new LayoutSettingInfo(SortedLayoutKeyList(GetSettingsKeyItems()), false)),
                        });
                    break;
                default:
                    // Any other key type throws NotImplementedException.
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// 対象の割り当ての場合のみ抽出し、追加
        /// </summary>
        /// <returns>処理の結果</returns>
        private IEnumerable<SettingsKeyItem> GetSettingsKeyItems()
        {
            // Only keyboard layout infos are kept, filtered by NeedKeySetting for the selected
            // type, so SelectedAssignType must not be null here.
            var keyboardLayoutInfos = _keybindSettings.GetKeyboardLayout().AssignKeyLayout.OfType<KeyboardLayoutInfo>()
               .Where(keyboardInfo => _keybindSettings.NeedKeySetting(keyboardInfo, SelectedAssignType.AssignType.Value));

            return keyboardLayoutInfos.Select(keyboardInfo => new SettingsKeyItem(new KeyboardKeyItem(keyboardInfo), keyboardInfo.FunctionType));
        }

        /// <summary>
        /// メインエリアの初期化
        /// </summary>
        private void InitMainArea()
        {
            // Without an edited key there is nothing to rebuild, for example while the setter runs
            // from InitViewModel.
            if (EditingKeyItem != null)
            {
                // アサイン情報がない場合にデフォルト値を生成する
                var editingAssignItem = KeybindExtention.SelectItem(new ObservableCollection<AssignedKeySettingItem>(_keybindSettings.AllAssignedkeySettingItems), EditingKeyItem);

                if (editingAssignItem is null)
                {
                    // A key with no list entry gets a new KEY assignment, and NeedItemChange
                    // decides whether it already counts as changed.
                    AssignItem assignItem = CreateAssignItemFromLayoutInfo(EditingKeyItem.KeyLayoutInfo, (byte)View.KeyboardAssign.ASSIGN_TYPE.KEY);
                    editingAssignItem = new AssignedKeySettingItem(EditingKeyItem, assignItem);
                    editingAssignItem.AssignItem.IsItemChanged = NeedItemChange(editingAssignItem);
                }
                else
                {
                    // For an entry marked deleting that already exists on the device, the current
                    // assignment is saved as AssignBeforeChangeItem, so a later RestoreEditedItem
                    // can roll back to it.
                    if (editingAssignItem.DefaultItem.IsDeleting && editingAssignItem.AssignDeviceItem != null)
                    {
                        editingAssignItem.AssignBeforeChangeItem = editingAssignItem.AssignItem.DeepCopyWithImage();
                    }
                }

                // アサインの種別が違うのか比較 同名種別の場合はそれを表示する
                if (SelectedAssignType.AssignType.Value != editingAssignItem.AssignItem.TypeInfo.AssignType.Value)
                {
                    // 別種別の場合は新規でキー割当設定を生成し、キー情報は共通活用する
                    var defaultKeyItem = _keybindSettings.CreateAssignDefaultKeyItem(EditingKeyItem);
                    // When the type differs, the default key and the assignment are rebuilt for
                    // the new type. The device item and the pre-change snapshot are carried over
                    // from the old entry.
                    var copyItem = editingAssignItem.AssignDeviceItem.DeepCopyWithImage();
                    editingAssignItem = new AssignedKeySettingItem(defaultKeyItem, CreateAssignItemFromLayoutInfo(EditingKeyItem.KeyLayoutInfo, SelectedAssignType.AssignType.Value), copyItem)
                    {
                        AssignBeforeChangeItem = editingAssignItem.AssignBeforeChangeItem
                    };

                    // Passing true tells NeedItemChange that the assignment type itself was
                    // switched.
                    editingAssignItem.AssignItem.IsItemChanged = NeedItemChange(editingAssignItem, true);
                }

                // メインエリアの初期値設定
                SetAssignMainAreaDefaultValue(editingAssignItem);

                // The item is published only after the pickers hold its values.
                EditingAssignItem = editingAssignItem;

                // 選択したキーに合わせてキー設定有効無効化
                _keybindSettings.UpdateAssignKeyEnable(EditingAssignItem, AssignSettingItems);
            }
        }

        /// <summary>
        /// キー割り当て内容が変更されたか判定
        /// </summary>
        /// <param name="editingItem">今回編集するアサイン情報</param>
        /// <param name="isChanged">キーの割り当てに関する項目が変更したか否か</param>
        /// <returns>変更有無</returns>
        private bool NeedItemChange(AssignedKeySettingItem editingItem, bool isChanged = false)
        {
            // The comparison uses the field rather than the property, which gives the same value.
            return _keybindSettings.NeedItemChange(_selectedAssignType, editingItem, isChanged);
        }

        /// <summary>
        /// 編集中の割り当て情報を検索
        /// </summary>
        /// <param name="targetItem">検索するアサイン情報</param>
        /// <returns>編集中のアサイン情報</returns>
        private AssignedKeySettingItem GetEditingItem(KeyItem targetItem)
        {
            // The target is marked selected and made the only selected grid key before the master
            // list is searched.
            targetItem.IsSelected = true;

            SelectMainKey(targetItem);

            // The lookup runs on a new ObservableCollection built from the master list, so the
            // master list itself is not touched.
            var editingItem = KeybindExtention.SelectItem(new ObservableCollection<AssignedKeySettingItem>(_keybindSettings.AllAssignedkeySettingItems), targetItem);

            // 編集中のキー情報から割り当て情報をnewしている
            if (editingItem == null)
            {
                // Only keyboards create a missing assignment. A mouse key must already have an
                // entry in the master list, otherwise NotSupportedException is thrown.
                if (_keybindSettings is KeyboardKeybindSettings)
                {
                    // Location 0x57 starts with a Default volume assignment; every other key
                    // starts as a plain KEY assignment.
                    if (0x57 == ((KeyboardLayoutInfo)targetItem.KeyLayoutInfo).LocationNo)
                    {
                        // ボリューム
                        editingItem = new AssignedKeySettingItem(targetItem, _keybindSettings.CreateVolumeAssignItem(KEY_VOLUME_SETTING_TYPE.Default));
                    }
                    else
                    {
                        editingItem = new AssignedKeySettingItem(targetItem, CreateAssignItemFromLayoutInfo(targetItem.KeyLayoutInfo, (byte)View.KeyboardAssign.ASSIGN_TYPE.KEY));
                    }
                }
                else
                {
                    throw new NotSupportedException($"想定外の操作 -> {_keybindSettings.GetType().Name}");
                }

                // 選択したキーに合わせてキー設定有効無効化
                _keybindSettings.UpdateAssignKeyEnable(editingItem, AssignSettingItems);
            }
            else
            {
                // An existing entry pushes its current values into the pickers instead of creating
                // a new assignment.
                SetAssignMainAreaDefaultValue(editingItem);
            }

            // A freshly opened item always starts as unchanged, whatever the lookup or creation
            // produced.
            editingItem.AssignItem.IsItemChanged = false;

            return editingItem;
        }

        /// <summary>
        /// メインアサイン情報をデフォルト値に設定する
        /// </summary>
        /// <param name="editingItem">編集対象のアサイン情報</param>
        private void SetAssignMainAreaDefaultValue(AssignedKeySettingItem editingItem)
        {
            if (editingItem.AssignItem is KeyboardAssignItem keyboardItem)
            {
                // Keyboard assignment types decide which picker receives the stored key. KEY and
                // SHORTCUT use the layout list; MOUSE, MACRO and MEDIA use their selectors.
                switch ((View.KeyboardAssign.ASSIGN_TYPE)keyboardItem.TypeInfo.AssignType.Value)
                {
                    case View.KeyboardAssign.ASSIGN_TYPE.KEY:
                    case View.KeyboardAssign.ASSIGN_TYPE.SHORTCUT:
                        // 割当リスト
                        InitKeyboardLayout(editingItem);
                        break;
                    case View.KeyboardAssign.ASSIGN_TYPE.MOUSE:
                        if (editingItem.AssignItem is MouseButtonAssignItem mouseItem && mouseItem.KeyItem1 is { } && mouseItem.KeyItem1.IsEmpty(true) is false)
                        {
                            // The key code is converted to a byte for the comparison;
                            // Convert.ToByte throws OverflowException for a code above 255. No
                            // match gives null, which the setter ignores.
                            SelectedMouseType = MouseTypes.FirstOrDefault(mouse => mouse.Value == Convert.ToByte(mouseItem.KeyItem1.KeyLayoutInfo.KeyCode));
                        }
                        break;
                    case View.KeyboardAssign.ASSIGN_TYPE.MACRO:
                        if (editingItem.AssignItem is MacroAssignKeyItem macroItem && macroItem.KeyItem1 is { } && macroItem.KeyItem1.IsEmpty(true) is false)
                        {
                            SelectedMacroType = MacroTypes.FirstOrDefault(macro => macro.Value == Convert.ToByte(macroItem.KeyItem1.KeyLayoutInfo.KeyCode));
                        }
                        break;
                    case View.KeyboardAssign.ASSIGN_TYPE.MEDIA:
                        if (editingItem.AssignItem is MediaKeyAssignItem mediaItem && mediaItem.KeyItem1 is { } && mediaItem.KeyItem1.IsEmpty(true) is false)
                        {
                            SelectedMediaType = MediaTypes.FirstOrDefault(media => media.Value == Convert.ToByte(mediaItem.KeyItem1.KeyLayoutInfo.KeyCode));
                        }
                        break;
                    default:
                        // nop
                        break;
                }
            }
            else if (editingItem.AssignItem is MouseAssignItem mouseAssign)
            {
                // Mouse assignments compare KeyCode with the entry value directly, without a byte
                // conversion; only the KEYBOARD type uses the layout list.
                switch ((View.MouseAssign.ASSIGN_TYPE)mouseAssign.TypeInfo.AssignType.Value)
                {
                    case View.MouseAssign.ASSIGN_TYPE.KEYBOARD:
                        // 割当リスト
                        InitKeyboardLayout(editingItem);
                        break;
                    case View.MouseAssign.ASSIGN_TYPE.MOUSE:
                        if (editingItem.AssignItem is MouseKeyAssignItem mouseItem && mouseItem.KeyItem1 is { } && mouseItem.KeyItem1.IsEmpty(true) is false)
                        {
                            SelectedMouseType = MouseTypes.FirstOrDefault(mouse => mouse.Value == mouseItem.KeyItem1.KeyLayoutInfo.KeyCode);
                        }
                        break;
                    case View.MouseAssign.ASSIGN_TYPE.MEDIA:
                        if (editingItem.AssignItem is MouseMediaKeyAssignItem mediaItem && mediaItem.KeyItem1 is { } && mediaItem.KeyItem1.IsEmpty(true) is false)
                        {
                            SelectedMediaType = MediaTypes.FirstOrDefault(media => media.Value == mediaItem.KeyItem1.KeyLayoutInfo.KeyCode);
                        }
                        break;
                    default:
                        // nop
                        break;
                }
            }
        }

        /// <summary>
        /// キーボードレイアウトの割り当て情報を初期化
        /// </summary>
        /// <param name="editingItem">キー割当情報</param>
        private void InitKeyboardLayout(AssignedKeySettingItem editingItem)
        {
            // Setting LIST and then calling ChangeAssignKeyLayout directly rebuilds the groups in
            // either case, with the toggle states saved last time.
            SelectedKeyType = ASSIGN_KEY_TYPE.LIST;
            ChangeAssignKeyLayout();

            // After the rebuild, the saved toggles are discarded. The loop below closes every
            // group and records those closed states as the new saved set.
            _beforeToggleSettings.Clear();

            // 選択したレイアウトキーを有効にする
            UpdateSelectedLayoutKeyItems(editingItem, false);

            foreach (var settingItem in AssignSettingItems)
            {
                settingItem.Item2.IsToggleSelected = false;

                _beforeToggleSettings.Add(new Tuple<ASSIGN_KEY_LIST_TYPE, bool>(settingItem.Item1, settingItem.Item2.IsToggleSelected));
            }

            // With isEditing false, slot 1 becomes the active slot and empty slots are filled.
            UpdateNextSlot(editingItem, AssignSettingItems, false);

            // 選択したキーに合わせてキー設定有効無効化
            _keybindSettings.UpdateAssignKeyEnable(editingItem, AssignSettingItems);
        }

        /// <summary>
        /// メインキー領域のキー選択
        /// </summary>
        /// <param name="targetItem">選択したキーアイテム</param>
        private void SelectMainKey(KeyItem targetItem)
        {
            // 割当表示項目の設定
            KeybindExtention.AllowOnlyOneSelected(KeySettingItems, targetItem);

            // IsKeySelected is refreshed after AllowOnlyOneSelected so the view sees the new grid
            // state.
            IsKeySelected = IsKeyButtonSelected();
        }

        /// <summary>
        /// メインキー領域のキー選択解除
        /// </summary>
        private void AllUnSelectMainKey()
        {
            // Every grid key is deselected, and the flag then becomes false unless something is
            // still selected.
            KeybindExtention.AllUnselected(KeySettingItems);

            IsKeySelected = IsKeyButtonSelected();
        }

        /// <summary>
        /// 編集エリアの割り当て表示初期化
        /// </summary>
        private void ClearAssignMainAreaValue()
        {
            // Each First() throws when its list is empty. InitKeySettings clears EditingAssignItem
            // before calling this, so the setters change only the pickers and not an assignment.
            SelectedKeyType = ASSIGN_KEY_TYPE.LIST;
            SelectedMouseType = MouseTypes.First();
            SelectedMacroType = MacroTypes.First();

            SelectedMediaType = MediaTypes.First();
        }

        /// <summary>
        /// 割当先のキー情報を更新する
        /// </summary>
        /// <param name="keyItem">キーアイテム</param>
        private void UpdateSelectKeyInfo(KeyItem keyItem)
        {
            // Without an edited assignment the click only copies a key and changes nothing else.
            if (EditingAssignItem == null)
            {
                return;
            }

            // Only keyboard keys update the assignment; other key items just refresh the enable
            // states.
            if (keyItem is KeyboardKeyItem keyboardAssign)
            {
                _keybindSettings.UpdateSelectKeyInfo(EditingAssignItem, keyboardAssign);
            }

            // 選択したキーに合わせてキー設定有効無効化
            _keybindSettings.UpdateAssignKeyEnable(EditingAssignItem, AssignSettingItems);
        }

        /// <summary>
        /// 編集中のアイテムを巻き戻す
        /// </summary>
        /// <param name="editingItem">編集中のアイテム</param>
        private void RestoreEditedItem(AssignedKeySettingItem editingItem)
        {
            // 前に編集して設定できているもの ※アサインリストにある
            var selectedItem = KeybindExtention.SelectItem(new ObservableCollection<AssignedKeySettingItem>(_keybindSettings.AllAssignedkeySettingItems), editingItem.DefaultItem);

            // The selection mark is cleared on EditingAssignItem's default key; callers pass
            // EditingAssignItem itself.
            EditingAssignItem.DefaultItem.IsSelected = false;

            if (selectedItem is null)
            {
                // An edit that was never committed has no master entry, so only its grid key is
                // deselected and unmarked. This assumes the key is on the current layer's grid.
                var defaultSettingItem = KeybindExtention.SelectItem(new ObservableCollection<SettingsKeyItem>(KeySettingItems), editingItem.DefaultItem);

                // 選択解除
                defaultSettingItem.Item.IsSelected = false;
                defaultSettingItem.Item.IsEditing = false;
            }
            else
            {
                // 編集したけどデバイスの反映はしない -> 確定前の情報に戻す
                selectedItem.AssignItem.SetParam(selectedItem.AssignBeforeChangeItem);
            }
        }

        /// <summary>
        /// 選択レイヤーの設定画面一覧を抽出
        /// </summary>
        private void UpdateLayer()
        {
            // 表示レイアウト設定
            TargetLayout = _keybindSettings.GetTargetLayout(_selectedLayer);

            // メインキー一覧
            KeySettingItems.ReplaceRange(_keybindSettings.GetTargetMainKeySettings(SelectedLayer));

            // キーレイアウトの色や形、文字を設定する
            _keybindSettings.InitKeySettingStyle(SelectedLayer);

            // アサイン一覧
            AssignedkeySettingItems.ReplaceRange(_keybindSettings.FilteredAssignList());
        }

        /// <summary>
        /// メインの割り当て情報に変更あり
        /// </summary>
        private void UpdateMasterItem()
        {
            if (EditingAssignItem is { } assginItem)
            {
                // The master entry for the default key is looked up, and SetDeviceUpdateItem
                // receives it by ref, so it may be replaced before the event is raised.
                var editingItem = KeybindExtention.SelectItem(new ObservableCollection<AssignedKeySettingItem>(_keybindSettings.AllAssignedkeySettingItems), assginItem.DefaultItem);

                _keybindSettings.SetDeviceUpdateItem(ref editingItem, assginItem, SelectedLayer, _selectedProfile);

                // 先割当は保持して、後だしで動的に割当を変更するとデフォルト項目の更新が無いため、ここで行う
                KeySettingUpdated?.Invoke(this, new KeySettingProfileEventArgs(SelectedLayer, editingItem));
            }
        }

        /// <summary>
        /// 編集中の割り当て内容の変更有無を更新する
        /// </summary>
        private void CheckAssignItemChanged()
        {
            if (EditingAssignItem == null)
            {
                return;
            }

            // The flag is recomputed by comparison in the settings object, so a change back to the
            // original value clears it again.
            EditingAssignItem.AssignItem.IsItemChanged = _keybindSettings.IsChangedAssignItem(EditingAssignItem);
        }

        /// <summary>
        /// 割り当てキーが変更されたか判定
        /// </summary>
        /// <param name="editedItem">編集後のキー</param>
        /// <param name="beforeItem">編集前のキー</param>
        /// <param name="defaultValue">未設定時のキーコード</param>
        /// <returns>変更有無</returns>
        internal static bool IsAssignKeyChanged(KeyItem editedItem, KeyItem beforeItem = null, byte defaultValue = 0)
        {
            // Example: an edited key with code 4 and default 0 counts as changed, while one with
            // code 0 does not. A null editedItem gives null != 0, which counts as changed.
            bool isChanged = editedItem?.KeyLayoutInfo.KeyCode != defaultValue;

            if (beforeItem != null)
            {
                // An equal code in beforeItem overrides the result; with before code 4 and edited
                // code 4, the result is unchanged.
                if (beforeItem.KeyLayoutInfo.KeyCode == editedItem?.KeyLayoutInfo.KeyCode)
                {
                    isChanged = false;
                }
            }

            return isChanged;
        }

        /// <summary>
        /// 割り当て操作に応じてキー一覧を更新
        /// </summary>
        internal static void UpdateSelectedKeyItem(KeyItem targetKeyItem, KeyItem updateItem, bool? updateFlag)
        {
            // Example: for the target item, updateFlag true selects it, null toggles it, and false
            // deselects it; every other item is deselected.
            if (updateItem is null)
            {
                return;
            }

            if (targetKeyItem == updateItem)
            {
                if (updateFlag != null)
                {
                    updateItem.IsSelected = (bool)updateFlag;
                }
                else
                {
                    // 反転
                    updateItem.IsSelected = !updateItem.IsSelected;
                }
            }
            else
            {
                updateItem.IsSelected = false;
            }
        }

        /// <summary>
        /// 次スロットへの自動遷移
        /// </summary>
        /// <param name="editingAssignItem">編集中の割当ア情報</param>
        internal static void UpdateNextSlot(AssignedKeySettingItem editingAssignItem, IEnumerable<Tuple<ASSIGN_KEY_LIST_TYPE, LayoutSettingInfo>> keyboardLayouts = null, bool isEditing = false)
        {
            var assignItem = editingAssignItem?.AssignItem;
            switch (assignItem)
            {
                // A KEY assignment has one slot, so its key is highlighted in the layout list and
                // selected. This assumes KeyItem1 is not null.
                case KeyAssignItem keyAssign:
                    // キー入力はスロット無し
                    SelectLayoutButton(keyboardLayouts, assignItem.KeyItem1.KeyLayoutInfo.ValueTypeName, assignItem.KeyItem1.KeyLayoutInfo.KeyCode);
                    assignItem.KeyItem1.IsSelected = true;
                    break;
                case ShortcutAssignItem:             // ショートカットキーは通常設定のリストに追加する
                case MouseKeyboardAssignItem:
                    // Outside editing, the first slot becomes active and slots two and three lose
                    // their selection.
                    if (isEditing is false)
                    {
                        // どれも選択表示している物をリセットする
                        if (assignItem.KeyItem1 != null)
                        {
                            assignItem.KeyItem1.IsSelected = true;
                            if (assignItem.KeyItem1.IsEmpty(true) is false)
                            {
                                SelectLayoutButton(keyboardLayouts, assignItem.KeyItem1.KeyLayoutInfo.ValueTypeName, assignItem.KeyItem1.KeyLayoutInfo.KeyCode);
                            }
                        }

                        if (assignItem.KeyItem2 != null)
                        {
                            assignItem.KeyItem2.IsSelected = false;
                        }

                        if (assignItem.KeyItem3 != null)
                        {
                            assignItem.KeyItem3.IsSelected = false;
                        }
                    }

                    // 空項目が存在するなら次の項目先に遷移する。なければ新規でアップデートする
                    if (assignItem.KeyItem1 == null || assignItem.KeyItem1.IsEmpty(true))
                    {
                        assignItem.KeyItem1 = CreateKeyItem(editingAssignItem);
                        assignItem.KeyItem1.IsSelected = true;
                    }

                    if (assignItem.KeyItem2 == null || assignItem.KeyItem2.IsEmpty(true))
                    {
                        assignItem.KeyItem2 = CreateKeyItem(editingAssignItem);
                    }

                    if (assignItem.KeyItem3 == null || assignItem.KeyItem3.IsEmpty(true))
                    {
                        assignItem.KeyItem3 = CreateKeyItem(editingAssignItem);
                    }

                    break;
                default:
                    // 未使用 or モード設定
                    break;
            }
        }

        /// <summary>
        /// 編集可能な状態のキーレイアウト状態
        /// </summary>
        private enum LAYOUT_KEY_SETTING_STATUS
        {
            /// <summary>
            /// 選択
            /// </summary>
            SELECT = 0,

            /// <summary>
            /// 非選択
            /// </summary>
            UNSELECT = 1,
        }

        /// <summary>
        /// 編集可能な状態のキーレイアウトの状態を取得する
        /// </summary>
        /// <param name="selectedKeyItem">レイアウトキー一覧の選択状態</param>
        /// <returns></returns>
        private LAYOUT_KEY_SETTING_STATUS? GetLeyoutKeySettingStatus(KeyItem selectedKeyItem)
        {
            // The default null result means no highlight change, which covers MOUSE, MACRO, MEDIA
            // and any other type that has no layout keys.
            LAYOUT_KEY_SETTING_STATUS? result = default;

            if (EditingAssignItem.AssignItem is KeyboardAssignItem keyboard)
            {
                result = keyboard.TypeInfo.AssignType.Value switch
                {
                    // キー入力 ON
                    (byte)View.KeyboardAssign.ASSIGN_TYPE.KEY => selectedKeyItem.IsSelected ? LAYOUT_KEY_SETTING_STATUS.UNSELECT : LAYOUT_KEY_SETTING_STATUS.SELECT,

                    // ショートカットキー ON
                    (byte)View.KeyboardAssign.ASSIGN_TYPE.SHORTCUT => selectedKeyItem.IsSelected ? LAYOUT_KEY_SETTING_STATUS.UNSELECT : LAYOUT_KEY_SETTING_STATUS.SELECT,
                    _ => default,
                };
            }
            else if (EditingAssignItem.AssignItem is MouseAssignItem mouse)
            {
                // For mouse assignments only the KEYBOARD type uses the layout toggle.
                result = mouse.TypeInfo.AssignType.Value switch
                {
                    // ショートカットキー ON
                    (byte)View.MouseAssign.ASSIGN_TYPE.KEYBOARD => selectedKeyItem.IsSelected ? LAYOUT_KEY_SETTING_STATUS.UNSELECT : LAYOUT_KEY_SETTING_STATUS.SELECT,
                    _ => default,
                };
            }

            return result;
        }

        /// <summary>
        /// 対象のキーの更新状態を設定する
        /// </summary>
        /// <param name="updateStatus">更新状態</param>
        /// <param name="updateTarget">更新対象のキー</param>
        /// <param name="isChangeSettings">設定変更の有無</param>
        internal static void UpdateAssignItemStatus(UPDATE_STATUS updateStatus, KeyItem updateTarget, bool isChangeSettings = false)
        {
            // DEFAULT marks a key for reset (deleting, not changed); UPDATE marks it applied
            // (changed, not deleting). Both set IsEditing from isChangeSettings, and other
            // statuses change nothing.
            switch (updateStatus)
            {
                case UPDATE_STATUS.DEFAULT:
                    updateTarget.IsDeleting = true;
                    updateTarget.IsChanged = false;
                    updateTarget.IsEditing = isChangeSettings;
                    break;
                case UPDATE_STATUS.UPDATE:
                    updateTarget.IsDeleting = false;
                    updateTarget.IsChanged = true;
                    updateTarget.IsEditing = isChangeSettings;
                    break;
            }
        }

        /// <summary>
        /// キーバインド画面の初期化
        /// </summary>
        private void InitViewModel()
        {
            // キーレイアウト初期化
            InitKeyLayout();

            // 割り当て内容
            AssignTypes.ReplaceRange(_keybindSettings.CreateAssignTypeList());

            // 割り当て選択情報
            CreateAssignSelectItem();

            // 表示選択サブキーボード更新
            UpdateLayer();
        }

        // プレビューキー押下時処理
        public void OnPreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Keys are handled only when the focused element is a ContentControl whose content is
            // an assigned-list row.
            if (System.Windows.Input.Keyboard.FocusedElement is ContentControl content)
            {
                if (content.Content is AssignedKeySettingItem assignItem)
                {
                    switch (e.Key)
                    {
                        case System.Windows.Input.Key.Space:
                            // Space opens the row exactly like a click on it.
                            SelectAssignItemCommand.Execute(assignItem);
                            break;
                        case System.Windows.Input.Key.Delete:
                            // Delete works only for keyboard settings, matching
                            // AssignDeleteCommand, which throws for non-keyboard assignments.
                            if (_keybindSettings is KeyboardKeybindSettings)
                            {
                                AssignDeleteCommand.Execute(assignItem);
                            }

                            break;
                    }
                }
            }
        }

        /// <summary>
        /// キー情報を生成する
        /// </summary>
        /// <returns>キー個別情報</returns>
        private static KeyItem CreateKeyItem(AssignedKeySettingItem editingAssignItem)
        {
            // Empty slots get a keyboard default for shortcuts and a KEY_E28-sized mouse default
            // for mouse-keyboard assignments; any other type gets null.
            if (editingAssignItem?.AssignItem is ShortcutAssignItem)
            {
                return KeyboardKeyItem.DefaultInstance(false);
            }
            else if (editingAssignItem?.AssignItem is MouseKeyboardAssignItem)
            {
                return MouseKeyItem.DefaultKeyItemInstance(false, View.KEYSIZE.KEY_E28);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 選択したレイアウトキーの初期化
        /// </summary>
        /// <param name="editingItem">現在の割当して</param>
        /// <param name="updateFlag">更新フラグ</param>
        private void UpdateSelectedLayoutKeyItems(AssignedKeySettingItem editingItem, bool updateFlag)
        {
            // Keyboard KEY assignments re-mark their single key, while SHORTCUT assignments and
            // the mouse KEYBOARD type go through the slot-by-slot method.
            if (_keybindSettings is KeyboardKeybindSettings)
            {
                switch ((View.KeyboardAssign.ASSIGN_TYPE)editingItem.AssignItem.TypeInfo.AssignType.Value)
                {
                    case View.KeyboardAssign.ASSIGN_TYPE.KEY:
                        _keybindSettings.ChangeSelectedKeyItem(editingItem, editingItem.AssignItem.KeyItem1, AssignSettingItems, updateFlag);
                        break;
                    case View.KeyboardAssign.ASSIGN_TYPE.SHORTCUT:
                        // ショートカットキー設定
                        ChangeSelectedShortcutKeyItems(editingItem, updateFlag);
                        break;
                    default:
                        // nop
                        break;
                }
            }
            else if (_keybindSettings is MouseKeybindSettings)
            {
                var type = (View.MouseAssign.ASSIGN_TYPE)editingItem.AssignItem.TypeInfo.AssignType.Value;
                if (View.MouseAssign.ASSIGN_TYPE.KEYBOARD == type)
                {
                    ChangeSelectedShortcutKeyItems(editingItem, updateFlag);
                }
            }
        }

        /// <summary>
        /// 選択したショートカットキーの初期化
        /// </summary>
        /// <param name="editingItem">現在の割当情報</param>
        /// <param name="updateFlag">更新フラグ</param>
        private void ChangeSelectedShortcutKeyItems(AssignedKeySettingItem editingItem, bool updateFlag)
        {
            // Only slots whose IsSelected equals updateFlag are passed on. With false, for
            // example, only the currently unselected slots are processed.
            if (editingItem.AssignItem.KeyItem1 != null && editingItem.AssignItem.KeyItem1.IsSelected == updateFlag)
            {
                _keybindSettings.ChangeSelectedKeyItem(editingItem, editingItem.AssignItem.KeyItem1, AssignSettingItems, updateFlag);
            }

            if (editingItem.AssignItem.KeyItem2 != null && editingItem.AssignItem.KeyItem2.IsSelected == updateFlag)
            {
                _keybindSettings.ChangeSelectedKeyItem(editingItem, editingItem.AssignItem.KeyItem2, AssignSettingItems, updateFlag);
            }

            if (editingItem.AssignItem.KeyItem3 != null && editingItem.AssignItem.KeyItem3.IsSelected == updateFlag)
            {
                _keybindSettings.ChangeSelectedKeyItem(editingItem, editingItem.AssignItem.KeyItem3, AssignSettingItems, updateFlag);
            }
        }

        /// <summary>
        /// キーボードレイアウトの選択をすべて解除する
        /// </summary>
        /// <param name="keyboardLayouts">キーボードレイアウト</param>
        internal static void AllUnSelectLayoutButton(IEnumerable<Tuple<ASSIGN_KEY_LIST_TYPE, LayoutSettingInfo>> keyboardLayouts)
        {
            // A list is taken first so that every group of every layout is cleared.
            keyboardLayouts.Select(tuple => tuple.Item2).ToList().ForEach(layout =>
            {
                foreach (var keyItem in layout.SettingKeyItems)
                {
                    keyItem.Item.IsSelected = false;
                }
            });
        }

        /// <summary>
        /// キーバインド一覧にて選択したキーに合わせてキーボードレイアウトを選択する
        /// </summary>
        /// <param name="keyboardLayouts">キーボードレイアウト</param>
        /// <param name="valueTypeName">キーアサインのラベル</param>
        /// <param name="keyCode">HIDキーコード</param>
        internal static void SelectLayoutButton(IEnumerable<Tuple<ASSIGN_KEY_LIST_TYPE, LayoutSettingInfo>> keyboardLayouts, string valueTypeName, ushort keyCode)
        {
            // Everything is cleared first, so after this call only keys matching both the type
            // name and the code are selected.
            AllUnSelectLayoutButton(keyboardLayouts);

            keyboardLayouts.Select(tuple => tuple.Item2).ToList().ForEach(layout =>
            {
                // 情報から合致するアイテムを抽出
                layout.SettingKeyItems.ToList()
                .Where(keyItem => keyItem.Item.KeyLayoutInfo.ValueTypeName.Equals(valueTypeName) && keyItem.Item.KeyLayoutInfo.KeyCode == keyCode)
                .ToList().ForEach(filtered =>
                {
                    filtered.Item.IsSelected = true;
                });
            });
        }

        /// <summary>
        /// SettingsKeyItemを並び替え
        /// </summary>
        /// <returns></returns>
        internal static IEnumerable<SettingsKeyItem> SortedLayoutKeyList(IEnumerable<SettingsKeyItem> items)
        {
            // Keys without a keyboard layout get -1 and sort first. OrderBy is stable, so equal
            // orders keep their input order.
            return items.OrderBy(i =>
            {
                if (i.Item.KeyLayoutInfo is KeyboardLayoutInfo info)
                {
                    return info.Order;
                }
                return -1;
            });
        }

        /// <summary>
        /// キーバインド一覧をアップデートした時に発生
        /// </summary>
        internal static void UpdateShortcutKeyItemSettings(AssignedKeySettingItem editingAssignItem)
        {
            // The non-empty keys are compacted into the slots in order. With two keys, for
            // example, slots one and two are filled and slot three becomes null.
            var shortcutKeyItemList = editingAssignItem.AssignItem.GetKeyItemList(true);

            editingAssignItem.AssignItem.KeyItem1 = 0 < shortcutKeyItemList.Count ? shortcutKeyItemList[0] : null;
            editingAssignItem.AssignItem.KeyItem2 = 1 < shortcutKeyItemList.Count ? shortcutKeyItemList[1] : null;
            editingAssignItem.AssignItem.KeyItem3 = 2 < shortcutKeyItemList.Count ? shortcutKeyItemList[2] : null;
        }

        /// <summary>
        /// キーの状態を取得
        /// </summary>
        /// <returns></returns>
        private bool IsKeyButtonSelected()
        {
            // True when any key on the current layer's grid is selected.
            return KeySettingItems.Any(d => d.Item.IsSelected);
        }

        /// <summary>
        /// プロファイルの情報更新時
        /// </summary>
        /// <param name="sender">イベントを送り付けた相手先オブジェクト</param>
        /// <param name="args">プロファイル情報付きイベント</param>
        void KeySettingViewModel_CurrentProfileUpdated(object sender, MouseSettingProfileUpdateEventArgs args)
        {
            // 情報初期化する
            InitKeySettings(false);

            // The stored profile number and profile are replaced before the assignment list is
            // rebuilt from them.
            CurrentProfileUpdated(args.CurrentProfile.Profile, args.CurrentProfile);
        }

        /// <summary>
        /// キーバインド設定の更新チェック結果
        /// </summary>
        /// <param name="sender">イベントを送り付けた相手先オブジェクト</param>
        /// <param name="e">更新チェック結果</param>
        void KeySettingViewModel_KeySettingChecked(object sender, KeybindSettingUpdateCheckEventArgs e)
        {
            // Any result other than OK leaves the edited item uncommitted and still open in the
            // editor.
            if ((int)e.UpdateResult == (int)ProfileUpdateResult.OK)
            {
                if (NeedAssignTypes)
                {
                    // The chosen type is written onto the assignment only when the selector was
                    // shown, so the volume key keeps its own type.
                    EditingAssignItem.AssignItem.TypeInfo = SelectedAssignType;
                }

                EditingAssignItem.DefaultItem.IsSelected = false;
                // The item is added only when no master entry has the same default key, so
                // confirming twice does not duplicate it.
                if (KeybindExtention.Exists(_keybindSettings.AllAssignedkeySettingItems, EditingAssignItem.DefaultItem) is false)
                {
                     _keybindSettings.AllAssignedkeySettingItems.Add(EditingAssignItem);
                }

                // ショートカットキーの適用領域に関する内容
                if (EditingAssignItem.AssignItem.IsSlotInputAssignItem())
                {
                    // Slot-based assignments are compacted before the device update so that empty
                    // slots come last.
                    UpdateShortcutKeyItemSettings(EditingAssignItem);
                }

                UpdateMasterItem();
            }
        }

        /// <summary>
        /// キーバインドの現在プロファイル更新処理
        /// </summary>
        /// <param name="currentProfileNo">現在のプロファイル番号</param>
        /// <param name="currentProfile">プロファイル情報</param>
        private void CurrentProfileUpdated(Communication.PROFILE currentProfileNo, Model.KeyboardMouseProfile currentProfile)
        {
            // The profile number and profile set here are used later by
            // CreateAssignItemFromLayoutInfo, the defaults lookups and ShowMacroEditDialog.
            _selectedProfile = currentProfileNo;
            _currentProfile = currentProfile;

            // アサイン一覧の初期化
            CreateAssignSettingList(currentProfile);

            // マクロ
            UpdateMacroEmptyFlag();
        }

        /// <summary>
        /// 現在のプロフィールからマクロのEmptyフラグを更新します
        /// </summary>
        private void UpdateMacroEmptyFlag()
        {
            if (_currentProfile is Model.KeyboardProfile currentKeyboardProfile)
            {
                foreach (var macroInfo in MacroTypes)
                {
                    // A macro counts as empty when its stored action count is zero; only keyboard
                    // profiles carry macros here.
                    macroInfo.IsEmpty = currentKeyboardProfile.Macro.GetValueOrNewValue((Communication.MACRO_KEY)macroInfo.BaseValue).MacroKeyActionsNumber == 0;
                }
            }
        }

        /// <summary>
        /// キーバインド設定の一括更新終了
        /// </summary>
        /// <param name="sender">イベントを送り付けた相手先オブジェクト</param>
        /// <param name="e">更新チェック結果</param>
        void KeySettingViewModel_KeySettingUpdateFinished(object sender, EventArgs e)
        {
            // No restore is needed because the bulk update already wrote the new values.
            InitKeySettings(false);
        }

        /// <summary>
        /// キーバインドからファームウェアヘの設定反映が成功後に呼び出されます。
        /// </summary>
        /// <param name="sender">イベントを送り付けた相手先オブジェクト</param>
        /// <param name="e">更新チェック結果</param>
        void KeySettingViewModel_DeviceUpdateFinished(object sender, EventArgs e)
        {
            // アサインの変更反映成功したら、表示アイテムを更新する
            foreach (var settingsItems in _keybindSettings.GetAllLayerKeySettings())
            {
                // Each layer's edited keys are promoted to applied, or marked deleting, before the
                // list is refreshed.
                ChangeUpdateStatus(settingsItems);
            }

            AssignedkeySettingItems.ReplaceRange(_keybindSettings.FilteredAssignList());

            //「親デフォルト、子割当済み」で更新した際、子の削除選択の状態が変更されてしまう
            if (_keybindSettings is KeyboardKeybindSettings)
            {
                // Entries marked deleting are collected into a separate list first, so the master
                // list is not changed while it is enumerated.
                var deleteItemList = _keybindSettings.AllAssignedkeySettingItems.Where(i => i.DefaultItem.IsDeleting).ToList();
                if (0 < deleteItemList.Count)
                {
                    // リストから削除したアサイン対象は更新対象から除外
                    deleteItemList.ForEach(d =>
                    {
                        if (d.DefaultItem?.KeyLayoutInfo is KeyboardLayoutInfo key)
                        {
                            // 操作の有無を取り消し
                            d.DefaultItem.IsEditing = false;

                            // Each deleted entry fetches the profile default for its location on
                            // the current layer, and the value goes out through
                            // DefaultProfileUpdating.
                            var keyValuePair = (KeyValuePair<Communication.USB_KEY_LOCATION_TABLE, KeySettingInfoElementValue>)_keybindSettings.GetDefaultValue(SelectedLayer, _selectedProfile, (Communication.USB_KEY_LOCATION_TABLE)key.LocationNo);

                            DefaultProfileUpdating?.Invoke(this, new KeySettingProfileEventArgs(SelectedLayer, d, keyValuePair));
                        }
                    });

                    // Entries are removed only after every event has been raised.
                    deleteItemList.ForEach(d => _keybindSettings.AllAssignedkeySettingItems.Remove(d));
                }
            }
        }

        /// <summary>
        /// キーバインドの入出力対象のキー一覧をリストから削除する
        /// </summary>
        /// <param name="targetKeyItems">キー出力対象</param>
        private void ChangeUpdateStatus(IEnumerable<SettingsKeyItem> targetKeyItems)
        {
            // リストから削除したアサイン対象は更新対象から除外
            targetKeyItems.Where(k => k.Item.IsEditing).ToList().ForEach(e =>
            {
                if (KeybindExtention.Exists(_keybindSettings.AllAssignedkeySettingItems, e.Item))
                {
                    AssignedKeySettingItem assignItem = KeybindExtention.SelectItem(new ObservableCollection<AssignedKeySettingItem>(_keybindSettings.AllAssignedkeySettingItems), e.Item);
                    
                    // The assignment is kept in a local variable so the checks below read its type
                    // and key after AssignDeviceItem has been replaced.
                    AssignItem rollbackItem = assignItem.AssignItem;

                    // A successful update clears the edit mark, marks the key as applied and makes
                    // the current assignment the device copy.
                    assignItem.DefaultItem.IsEditing = false;
                    assignItem.DefaultItem.IsChanged = true;
                    assignItem.AssignDeviceItem = assignItem.AssignItem.DeepCopyWithImage();
                    
                    if (_keybindSettings is KeyboardKeybindSettings)
                    {
                        // キー情報の場合は無効化にす
                        if ((byte)View.KeyboardAssign.ASSIGN_TYPE.KEY == Convert.ToByte(rollbackItem.TypeInfo.AssignType.Value)
                            || IsVolumeDefaultSetting(assignItem.AssignItem))
                        {
                            // A KEY assignment, or volume set back to its default, counts as
                            // deleting rather than changed, so
                            // KeySettingViewModel_DeviceUpdateFinished then removes it.
                            assignItem.DefaultItem.IsDeleting = true;
                            assignItem.DefaultItem.IsChanged = false;
                        }
                    }
                    else if (_keybindSettings is MouseKeybindSettings)
                    {
                        Communication.BUTTONS targetUsbKeyLocationTable = default;
                        Communication.BUTTONS assignSelectUsbKeyLocationTable = default;
                        // The key code goes through a string into BUTTONS. Enum.TryParse accepts
                        // numeric strings, so any integer code parses, even one with no named
                        // member.
                        if (Enum.TryParse(Convert.ToString(assignItem.DefaultItem.KeyLayoutInfo.KeyCode), out targetUsbKeyLocationTable))
                        {
                            var defaultValue = _keybindSettings.GetDefaultValue(KEYBOARD_LAYER.STANDARD, _currentProfile.Profile, targetUsbKeyLocationTable);
                            if(defaultValue is KeyValuePair<Communication.BUTTONS, Communication.MouseParam.KeyInfoElement> default_)
                            {
                                if(rollbackItem is MouseKeyAssignItem mouseKeyAssignItem)
                                {
                                    if (Enum.TryParse(Convert.ToString(mouseKeyAssignItem.KeyItem1.KeyLayoutInfo.KeyCode), out assignSelectUsbKeyLocationTable))
                                    {
                                        // If the assigned button equals the profile's default
                                        // button, the key is not shown as changed.
                                        if (default_.Key.Equals(assignSelectUsbKeyLocationTable))
                                        {
                                            assignItem.DefaultItem.IsChanged = false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            });
        }

        /// <summary>
        /// 割当先の内容が音量のデフォルト設定か判断する
        /// </summary>
        /// <param name="target">編集中の割当情報（AssignsDeviceItem）</param>
        /// <returns>デフォルト設定状態</returns>
        private bool IsVolumeDefaultSetting(AssignItem target)
        {
            // The check runs against the current layer and profile number.
            return _keybindSettings.IsVolumeDefaultSetting(target, SelectedLayer, _selectedProfile);
        }

        /// <summary>
        /// キー設定情報を初期化する
        /// </summary>
        private void InitKeySettings(bool needRestore = true)
        {
            // 巻き戻し
            if (needRestore)
            {
                // RestoreEditedItem dereferences EditingAssignItem, so restoring requires an item
                // to be under edit.
                RestoreEditedItem(EditingAssignItem);
            }

            // キー一覧のすべてを未選択状態とする
            AllUnSelectMainKey();

            // アサインリストの更新
            AssignedkeySettingItems.ReplaceRange(_keybindSettings.FilteredAssignList());

            // EditingAssignItem is cleared before the pickers are reset, so their setters do not
            // write into the discarded assignment.
            EditingAssignItem = default;

            ClearAssignMainAreaValue();
        }
    }
}
