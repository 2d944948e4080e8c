/*
 * Keybind editor for the keyboard. ButtonCollection holds the key cards of the layer in
 * SelectedLayer, and KeybindSettingCardCollection holds cards for both the standard and Fn layers.
 * Both are built from the default, saved and current assignments of the parent page's profile.
 * Selecting a key creates a bottom-area editor; OK writes the result into CurrentProfile and the
 * cards, and every button press clears the selection. Macro editing sends a data request in
 * StartMacroEdit, the parent page opens the dialog when the reply arrives, and EndMacroEdit saves
 * macro data that changed.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Windows.Threading;
using PCWidget.Communication;
using static PCWidget.Communication.KeyboardParam;
using PCWidget.Model;
using PCWidget.Utility;
using PCWidget.View;

namespace PCWidget.ViewModel
{
    public class KeyboardKeybindViewModel : KeybindSettingViewModel<KeyboardProfile, KeyboardKeyBindButtonViewModel, USB_KEY_LOCATION_TABLE, KeySettingInfoElementValue>
    {
        /// <summary>
        /// Both use "as" casts, so each is null when the underlying object is not the keyboard
        /// type.
        /// </summary>
        private KeyboardCommunication kbCom => KeyboardMouseCommunication as KeyboardCommunication;

        private KeyboardParam kbParam => kbCom?.Params as KeyboardParam;

        /// <summary>
        /// Starts on the standard layer. Assigning a different layer rebuilds ButtonCollection for
        /// that layer; assigning the same value does nothing.
        /// </summary>
        private KEYBOARD_LAYER _selectedLayer = KEYBOARD_LAYER.STANDARD;
        public KEYBOARD_LAYER SelectedLayer
        {
            get => _selectedLayer;
            set
            {
                if (SetProperty(ref _selectedLayer, value))
                {
                    SetButtonParam(value);
                }
            }
        }

        /// <summary>
        /// デフォルトに戻すボタンコマンド
        /// </summary>
        private RelayCommand deleteCommand;
        /// <summary>
        /// Returns the clicked key to its default. The status is reset, a new button built from it
        /// is copied into the ButtonCollection entry with the same layer and location, and its
        /// current param is written into the profile dictionary for that layer.
        /// OnDefaultKeySettingChanged runs even when the argument is not a button.
        /// </summary>
        public RelayCommand DeleteCommand => deleteCommand ?? (deleteCommand = new RelayCommand(o => {
        if (o is KeyboardKeyBindButtonViewModel kkbv)
        {
            // 戻すボタンが押されたキーをデフォルトにする
            kkbv.Status.SetCurrentParamFromDefault();
            kkbv.RaiseAllPropertyChanged();

            KeyboardKeyBindButtonViewModel defaultStatus = new(kkbv.Location, kkbv.Status as KeyboardKeybindStatusManagement, kkbv.Layer, SILK_TYPES.KEYBOARD_BASE, null);

            ButtonCollection.FirstOrDefault(b => b.Layer == kkbv.Layer && b.Location == kkbv.Location)?.SetParam(defaultStatus);

            switch (defaultStatus.Layer)
            {
                case KEYBOARD_LAYER.STANDARD:
                    KeySettingViewModel.CurrentProfile.KeyAssignSettings[defaultStatus.Location].SetParam(defaultStatus.Status.GetCurrentParam() as KeyboardParam.KeySettingInfoElementValue);
                    break;

                case KEYBOARD_LAYER.FUNCTION:
                    KeySettingViewModel.CurrentProfile.WithFnKeyAssignSettings[defaultStatus.Location].SetParam(defaultStatus.Status.GetCurrentParam() as KeyboardParam.KeySettingInfoElementValue);
                    break;
            }
        }

        OnDefaultKeySettingChanged();
        }));

        public KeyboardKeybindViewModel(KeyboardKeySettingViewModel keySettingViewModel, KeyboardCommunication communication) : base(keySettingViewModel, communication)
        {}

        /// <summary>
        /// After the base update, the layer goes back to standard and both collections are rebuilt
        /// from the new profile.
        /// </summary>
        public override void OnCurrentProfileChanged()
        {
            base.OnCurrentProfileChanged();

            if (SelectedLayer != KEYBOARD_LAYER.STANDARD)
            {
                // 先にSetButtonParamしないように
                // SelectedLayerのSetPropertyでSetButtonParamする。
                SelectedLayer = KEYBOARD_LAYER.STANDARD;
            }
            else
            {
                SetButtonParam(SelectedLayer);
            }
            SetCardParam();

            OnDefaultKeySettingChanged();
        }

        /// <summary>
        /// Rebuilds both collections so the cards take their saved values from the profile that was
        /// just saved.
        /// </summary>
        public override void OnSavedProfile()
        {
            base.OnSavedProfile();

            SetButtonParam(SelectedLayer);
            SetCardParam();
        }

        public override void NotifyCurrentProfileNumber()
        {
            base.NotifyCurrentProfileNumber();

            // Any open bottom-area editor is discarded when a profile-number notification arrives.
            BottomAreaContents = null;
        }

        protected override void OnSelectedKeyboardSwitchChanged()
        {
            base.OnSelectedKeyboardSwitchChanged();

            // A newly selected key gets a new editor; clearing the selection removes the editor.
            if(SelectedButton != null)
            {
                CreateBottomAreaContents(SelectedButton.Location);
            }
            else
            {
                BottomAreaContents = null;
            }
        }

        private void CreateBottomAreaContents(USB_KEY_LOCATION_TABLE location)
        {
            // The card is matched on SelectedButton's location and layer, not on the argument.
            // Callers pass SelectedButton.Location, so the two agree.
            SelectedKeybindSettingCard = KeybindSettingCardCollection.FirstOrDefault(k => k.Location == SelectedButton.Location && k.Layer == SelectedButton.Layer);

            // The editor gets a new status built from the selected one, with its saved value set
            // to its current value. As a result, GetIsUnsaved, and so IsOKButtonEnabled, turns
            // true only after an edit made in the editor.
            KeyboardKeybindStatusManagement status = new(SelectedButton.Status as KeyboardKeybindStatusManagement);
            status.SetSavedParamFromCurrent();

            // The volume-up key opens the volume knob editor. Every other location, including
            // volume-down, opens the general key editor.
            if (location == USB_KEY_LOCATION_TABLE.VOLUME_UP)
            {
                BottomAreaContents = new KeybindVolumeKnobContent(status, OnBottomAreaContentsButtonCommand);
            }
            else
            {
                // The Select query is deferred, so a deep copy of each macro is made whenever the
                // content enumerates it. Dialog edits reach the profile only through EndMacroEdit.
                var macro = KeySettingViewModel.CurrentProfile.Macro.Select(m => new KeyboardKeybindContent.MacroInfo(m.Value.DeepCopy(), kbParam.deviceInformation.MultiLanguage, StartMacroEdit, EndMacroEdit));
                BottomAreaContents = new KeyboardKeybindContent(location, status, kbParam.deviceInformation.MultiLanguage, OnBottomAreaContentsButtonCommand, macro);
            }
        }

        /// <summary>
        /// Handles OK and every other button result. OnDefaultKeySettingChanged runs at the end
        /// only when isClearViewCardChanged is false.
        /// </summary>
        private void OnBottomAreaContentsButtonCommand(DialogCallbackParam p)
        {
            bool isClearViewCardChanged = true;

            if(p == DialogCallbackParam.OK)
            {
                switch(BottomAreaContents)
                {
                    case KeybindVolumeKnobContent volumeContent:
                        {
                            // The volume editor writes a fixed KeyType and KeyCode1 pair for each
                            // setting type directly into both the volume-up and volume-down
                            // entries of the selected layer. For example, Default writes
                            // consumer-key codes 182 and 181.
                            var upViewCard = ButtonCollection.First(b => b.Location == USB_KEY_LOCATION_TABLE.VOLUME_UP);
                            var upKeybindCard = KeybindSettingCardCollection.First(b => b.Location == USB_KEY_LOCATION_TABLE.VOLUME_UP && b.Layer == SelectedButton.Layer);
                            var volumeUp = SelectedButton.Layer == KEYBOARD_LAYER.STANDARD ? KeySettingViewModel.CurrentProfile.KeyAssignSettings[USB_KEY_LOCATION_TABLE.VOLUME_UP] : KeySettingViewModel.CurrentProfile.WithFnKeyAssignSettings[USB_KEY_LOCATION_TABLE.VOLUME_UP];
                            var volumeDown = SelectedButton.Layer == KEYBOARD_LAYER.STANDARD ? KeySettingViewModel.CurrentProfile.KeyAssignSettings[USB_KEY_LOCATION_TABLE.VOLUME_DOWN] : KeySettingViewModel.CurrentProfile.WithFnKeyAssignSettings[USB_KEY_LOCATION_TABLE.VOLUME_DOWN];

                            switch (volumeContent.CurrentValueContent)
                            {
                                case KEY_VOLUME_SETTING_TYPE.Default:
                                    volumeUp.KeyType = USER_KEY_TYPE.CONSUMER_KEY;
                                    volumeUp.KeyCode1 = 182;
                                    volumeDown.KeyType = USER_KEY_TYPE.CONSUMER_KEY;
                                    volumeDown.KeyCode1 = 181;
                                    break;
                                case KEY_VOLUME_SETTING_TYPE.INZONE_Volume:
                                    volumeUp.KeyType = USER_KEY_TYPE.SPECIAL_KEY;
                                    volumeUp.KeyCode1 = 246;
                                    volumeDown.KeyType = USER_KEY_TYPE.SPECIAL_KEY;
                                    volumeDown.KeyCode1 = 247;
                                    break;
                                case KEY_VOLUME_SETTING_TYPE.INZONE_Chat:
                                    volumeUp.KeyType = USER_KEY_TYPE.SPECIAL_KEY;
                                    volumeUp.KeyCode1 = 248;
                                    volumeDown.KeyType = USER_KEY_TYPE.SPECIAL_KEY;
                                    volumeDown.KeyCode1 = 249;
                                    break;
                            }
                            // Only the volume-up cards receive the new value. Setting
                            // isClearViewCardChanged to false makes OnDefaultKeySettingChanged
                            // run.
                            upViewCard.Status.SetCurrentParam(volumeUp);
                            upKeybindCard.Status.SetCurrentParam(volumeUp);
                            isClearViewCardChanged = false;
                        }
                        break;

                    case KeyboardKeybindContent contents:
                        // The editor's param is aligned and copied into the profile entry for the
                        // selected layer and location, and SetCurrentParam then passes that entry
                        // on. If the editor param is not a KeySettingInfoElementValue, the entry
                        // is passed on unchanged.
                        var defaultKey = SelectedButton.Layer == KEYBOARD_LAYER.STANDARD ? KeySettingViewModel.CurrentProfile.KeyAssignSettings[SelectedButton.Location] : KeySettingViewModel.CurrentProfile.WithFnKeyAssignSettings[SelectedButton.Location];
                        if (contents.Status.GetCurrentParam() is KeySettingInfoElementValue param)
                        {
                            param.AlignKeyCode();
                            defaultKey.SetParam(param);
                        }

                        SetCurrentParam(defaultKey);

                        // OnDefaultKeySettingChanged runs only if the selected button is not
                        // IsChanged after the update.
                        isClearViewCardChanged = SelectedButton.IsChanged;
                        break;
                }
            }
            else
            {
                // On any non-OK result the same rule applies, except that the volume editor always
                // leads to OnDefaultKeySettingChanged.
                isClearViewCardChanged = BottomAreaContents is KeybindVolumeKnobContent ? false : SelectedButton.IsChanged;
            }

            // The selection is cleared for every result, before the callback below.
            SelectedButton = null;
            SelectedKeybindSettingCard = null;

            if (KeySettingViewModel is KeyboardKeySettingViewModel && !isClearViewCardChanged)
            {
                OnDefaultKeySettingChanged();
            }
        }
    
        /// <summary>
        /// Choosing a card switches SelectedLayer to that card's layer, which rebuilds
        /// ButtonCollection when the layer differs.
        /// </summary>
        public override void OnSelectedKeybindSettingCardChanged()
        {
            base.OnSelectedKeybindSettingCardChanged();

            if(SelectedKeybindSettingCard != null)
            {
                SelectedLayer = SelectedKeybindSettingCard.Layer;
            }
        }

        public override void OnLanguageChanged()
        {
            base.OnLanguageChanged();

            // KeySettingのOnLanguageChanged() -> ButtonViewModel.OnLanguageChanged()
            // -> KeybindSettingCard.OnLanguageChanged()の順でイベントが呼ばれ、
            // ButtonViewModel.OnLanguageChanged()でリスト内容(=selectList)が変更されていないと
            // SelectedKeybindSettingCardとbuttonStatusのセレクト値でズレが発生する(Docs#93289)
            KeybindSettingCardCollection.Clear();
        }

        protected override void OnMouseUp(object e)
        {
            base.OnMouseUp(e);

            // ViewCardを再度押しても選択状態にならない(Docs#97415)
            // SelectedButton.OnMouseUpによって、BottomAreaContentsがnull -> 生成前になるはずだが、
            // BottomAreaContents != null -> 生成後に見えるのでキーバインド設定を生成する
            // マウスキャプチャをOnMouseUpを生成前にすると、
            // (デフォルトキーが押せなくなる)問題を回避するために行っている
            if (BottomAreaContents != null && SelectedButton != null)
            {
                CreateBottomAreaContents(SelectedButton.Location);
            }
        }

        public override KeyboardKeyBindButtonViewModel GetFirstViewCard()
        {
            // Searches the cards of both layers and returns the first with IsChanged set, or null
            // if none has changed.
            return KeybindSettingCardCollection.FirstOrDefault(c => c.IsChanged);
        }

        /// <summary>
        /// Builds ButtonCollection for one layer from that layer's default table for the profile
        /// and its saved and current dictionaries. IsValidKeyLocation is passed as the location
        /// check, and the factory makes KEYBOARD_BASE buttons whose status holds the default, saved
        /// and current values.
        /// </summary>
        private void SetButtonParam(KEYBOARD_LAYER layer)
        {
            SetParam(
                ButtonCollection,
                new(layer == KEYBOARD_LAYER.STANDARD ? kbParam.defaultKeySettingInfo[KeySettingViewModel.CurrentProfile.Profile] : kbParam.defaultKeyWithFnKeySettingInfo[KeySettingViewModel.CurrentProfile.Profile]),
                new(layer == KEYBOARD_LAYER.STANDARD ? KeySettingViewModel.SavedProfile.KeyAssignSettings : KeySettingViewModel.SavedProfile.WithFnKeyAssignSettings),
                new(layer == KEYBOARD_LAYER.STANDARD ? KeySettingViewModel.CurrentProfile.KeyAssignSettings : KeySettingViewModel.CurrentProfile.WithFnKeyAssignSettings),
                new(layer),
                KeyboardUtility.IsValidKeyLocation,
                (location, def, saved, cur, ex) => new(location, new(def, saved, cur, KeySettingInfoElementValue.DEFAULT_SETTING_PARAM), (KEYBOARD_LAYER)ex, SILK_TYPES.KEYBOARD_BASE, null, kbParam.deviceInformation.MultiLanguage),
                kbParam.deviceInformation.MultiLanguage);
        }

        /// <summary>
        /// Works like SetButtonParam, but each argument pairs the standard and Fn sources in that
        /// order, with the layer list in the same order. The cards therefore cover both layers and
        /// use the KEYBIND_TARGET silk type.
        /// </summary>
        private void SetCardParam()
        {
            SetParam(
                KeybindSettingCardCollection,
                new(new IDictionary<USB_KEY_LOCATION_TABLE, KeySettingInfoElementValue>[] { kbParam.defaultKeySettingInfo[KeySettingViewModel.CurrentProfile.Profile],
                                                                                          kbParam.defaultKeyWithFnKeySettingInfo[KeySettingViewModel.CurrentProfile.Profile] }),
                new(new IDictionary<USB_KEY_LOCATION_TABLE, KeySettingInfoElementValue>[] { KeySettingViewModel.SavedProfile.KeyAssignSettings,
                                                                                          KeySettingViewModel.SavedProfile.WithFnKeyAssignSettings }),
                new(new IDictionary<USB_KEY_LOCATION_TABLE, KeySettingInfoElementValue>[] { KeySettingViewModel.CurrentProfile.KeyAssignSettings,
                                                                                          KeySettingViewModel.CurrentProfile.WithFnKeyAssignSettings }),
                new(new object[] { KEYBOARD_LAYER.STANDARD, KEYBOARD_LAYER.FUNCTION }),
                KeyboardUtility.IsValidKeyLocation,
                (location, def, saved, cur, ex) => new(location, new(def, saved, cur, KeySettingInfoElementValue.DEFAULT_SETTING_PARAM), (KEYBOARD_LAYER)ex, SILK_TYPES.KEYBIND_TARGET, null, kbParam.deviceInformation.MultiLanguage),
                kbParam.deviceInformation.MultiLanguage);
        }

        /// <summary>
        /// マクロキー情報取得コマンド送信
        /// </summary>
        private void StartMacroEdit(MACRO_KEY macro)
        {
            // The UI stays disabled until KeyboardKeySettingViewModel.SetValue receives the reply,
            // re-enables it and opens the dialog.
            KeySettingViewModel.MainViewModel.TaskUiDisableSync(nameof(StartMacroEdit));

            var command = MacroKeyInfo.ConvertMacroKeyDataCommandFromMacroKey(macro, COMMAND.GET);
            kbCom.Send(command, KeySettingViewModel.CurrentProfile.Profile);
        }

        /// <summary>
        /// マクロ編集後、保存
        /// </summary>
        private void EndMacroEdit(MACRO_KEY macro, MacroKeyInfoElementValue macroKeyInfo)
        {
            // Only the MacroKeyData sequences are compared. If they differ, the edited value
            // replaces the current one and only the Macro property is saved; otherwise nothing is
            // written.
            var current = KeySettingViewModel.CurrentProfile.Macro.GetValueOrNewValue(macro);
            
            if (!current.MacroKeyData.SequenceEqual(macroKeyInfo.MacroKeyData))
            {
                current.SetParam(macroKeyInfo);
                KeySettingViewModel.SaveProfile(null, "Macro", null, true);
            }
        }
    }
}
