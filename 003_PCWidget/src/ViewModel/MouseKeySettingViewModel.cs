/*
 * Runs the button-assignment page of the mouse assist screen. It owns a static
 * KeybindSettingViewModel and re-raises that view model's check and update events as its own. It
 * writes each edited button assignment into both the current profile and the device-side
 * MouseParam. It extends the base lifecycle at several points: packets arrive through SetValue and
 * HidSaving, saving passes through OnSavingProfile, and a profile change raises
 * CurrentProfileUpdated with the new profile. Unsaved-change detection looks only at key
 * assignments, because IsPropertyEqual reports every other property as equal.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using PCWidget.Communication;
using PCWidget.Model;
using PCWidget.Properties;
using PCWidget.Utility;
using PCWidget.View;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// アシスト画面のキー設定のViewModel
    /// </summary>
    internal class MouseKeySettingViewModel : MouseViewModelBase
    {
        /// <summary>
        /// Limits the profile properties this page works on to a single group that holds only
        /// KeyAssignSettings.
        /// </summary>
        public override string[][] TargetProfileProperties =>
        [
            [nameof(MouseProfile.KeyAssignSettings)]
        ];

        /// <summary>
        /// キーバインド設定のViewModelを保持するプロパティ
        /// </summary>
        public static KeybindSettingViewModel KeybindSettingViewModel { get; private set; }

        /// <summary>
        /// プロファイル編集ボタン押下によるプロファイル内容変更
        /// </summary>
        public event EventHandler<MouseSettingProfileUpdateEventArgs> CurrentProfileUpdated;

        /// <summary>
        /// キー設定アップデートでプロファイル内容変更チェック結果発生時のイベントハンドラ
        /// </summary>
        public event EventHandler<KeybindSettingUpdateCheckEventArgs> KeySettingChecked;

        /// <summary>
        /// キー設定アップデート終了通知
        /// </summary>
        public event EventHandler<EventArgs> KeySettingUpdateFinished;

        /// <summary>
        /// プロファイル変更によるデバイスアップデート終了通知
        /// </summary>
        public event EventHandler<EventArgs> DeviceUpdateFinished;


        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="mainViewModel">親ViewModel</param>
        /// <param name="communication">MouseCommunicationのインスタンス</param>
        public MouseKeySettingViewModel(MainViewModel mainViewModel, MouseCommunication communication) : base(mainViewModel, communication)
        {
            // キーバインド画面のViewModel初期化
            KeybindSettingViewModel = new KeybindSettingViewModel(this, communication);
            // The static property is replaced on every construction, so each new page instance
            // subscribes to its own new KeybindSettingViewModel rather than to an earlier one.
            KeybindSettingViewModel.KeySettingCheck += KeybindSettingViewModel_KeySettingCheck;
            KeybindSettingViewModel.KeySettingUpdated += KeybindSettingViewModel_KeySettingUpdated;
        }

        /// <summary>
        /// ハンドラー検知時にパラメータを設定する
        /// </summary>
        /// <param name="packet">パケット</param>
        protected override void SetValue(KeyboardMousePacket packet)
        {
            // The base runs its per-command handling first; this page then adds one extra step for
            // a single command.
            base.SetValue(packet);
            switch ((MOUSE_COMMAND)packet.CommandIndex)
            {
                // Only the device-information command matters here: the mouse colour SKU held in
                // MouseParam.deviceInformation is passed on so the keybind view can use it.
                case MOUSE_COMMAND.GET_DEVICE_INFOMATION:                  // キー設定情報取得
                    // マウスの色情報をキーバインド設定に反映する
                    KeybindSettingViewModel.MouseColorSku = MouseParam.deviceInformation.MouseColorSku;
                    break;
            }
        }


        /// <summary>
        /// プロファイルが未保存のときに保存するか確認する
        /// </summary>
        /// <param name="isSaveButtonEnabledCheck">保存ボタンが押下可能かのチェックフラグ</param>
        /// <returns>保存するかの選択</returns>
        public override bool? CheckUnsavedProfile(bool isSaveButtonEnabledCheck = true)
        {
            bool? result;
            // If the assignment being edited has unsaved changes, the base check runs with the
            // save-button check turned off, so the prompt does not depend on the save button
            // state. A null EditingAssignItem counts as unchanged through "?? false".
            if (KeybindSettingViewModel.EditingAssignItem?.AssignItem.IsItemChanged ?? false)
                result = base.CheckUnsavedProfile(false);
            else
                result = base.CheckUnsavedProfile(true);
            return result;
        }

        /// <summary>
        /// プロファイル保存後の処理
        /// </summary>
        protected override void OnSavedProfile()
        {
            base.OnSavedProfile();
            // Listeners hear about the finished device update only after the base save handling
            // has run.
            DeviceUpdateFinished?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// プロファイル変更後の処理
        /// </summary>
        protected override void OnCurrentProfileChanged()
        {
            base.OnCurrentProfileChanged();
            // The profile that is current after the change travels in the event args.
            CurrentProfileUpdated?.Invoke(this, new MouseSettingProfileUpdateEventArgs(CurrentProfile));
        }

        /// <summary>
        /// The base result is ignored and this override decides. With a ProfileEditButtonCallback
        /// set it always allows the save. Otherwise at least one left click must remain: either a
        /// button with KeyType MOUSE and KeyCode1 equal to the left-click code, or LEFT_BUTTON
        /// still on its DEFAULT type definition. For example, if the left button is remapped to a
        /// keyboard key and no other button clicks left, a Yes/No warning appears with No
        /// preselected, and the save goes ahead only on Yes.
        /// </summary>
        protected override bool OnSavingProfile()
        {
            base.OnSavingProfile();

            // プロファイル編集可能な場合はLボタンの存在チェックをバイパスする
            if (ProfileEditButtonCallback != null)
                return true;

            // Lボタンが押されなくなるため保存できないようにする
            if (!CurrentProfile.KeyAssignSettings.Any(k => ((k.Value.KeyType == KEYCODE_TYPE.MOUSE)
                                                            && k.Value.KeyCode1 == (ushort)KEYCODE_MOUSE.MOUSE_CLICK_LEFT)
                                                        || (k.Key == BUTTONS.LEFT_BUTTON
                                                            && k.Value.TypeDifinition == TYPE_DEFINITION.DEFAULT)))
            {
                // Lボタンのアサインが存在しない場合は確認する
                ShowMessageDialog(new StandardMessageDialogMessageArgs(string.Format(StringResources.STR_MSG_MOUSE_ASSIGNMENT_NO_L_BUTTON, StringResources.STR_MOUSE_BUTTON_L), nameof(StringResources.STR_MSG_MOUSE_ASSIGNMENT_NO_L_BUTTON)), MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No);
                // 確認結果に応じて保存可否を返す
                return StandardDialogResult == true;
            }

            // A left-click assignment was found, so no confirmation is needed.
            return true;
        }

        protected override void NotifyCurrentProfileNumber(PROFILE profile)
        {
            // The editing item is cleared before the base switches profile, so an item from the
            // previous profile does not stay open for editing.
            KeybindSettingViewModel.EditingAssignItem = null;
            base.NotifyCurrentProfileNumber(profile);
        }

        /// <summary>
        /// 受信してマウスのパラメータをプロファイルに保存する(不要な項目をスキップ)
        /// </summary>
        protected override void HidSaving(object sender, HidDataEventArgs e)
        {
            // The packet's low byte selects what to store, and its high byte selects the profile
            // by number.
            base.HidSaving(sender, e);

            // 受信が必要なコマンドで呼び出し
            switch (e.Packet.Packet.LowByte)
            {
                // Low byte 1 stores only TypeDifinition for each button, and only while a window
                // bound to KeyboardMouseProfileManagementViewModel is open. The work is posted to
                // the UI dispatcher and is not awaited.
                case 1:
                    // ボタンの種別定義を保存する
                    if (Application.Current.Windows.OfType<System.Windows.Window>().Any(x => x.DataContext is KeyboardMouseProfileManagementViewModel))
                    {
                        Application.Current.Dispatcher.InvokeAsync(() =>
                        {
                            // 保存ボタンを押下不可にする
                            IsProfileSaveButtonEnabled = false;
                            SaveProfile(Profiles.FirstOrDefault(p => (byte)p.Profile == e.Packet.Packet.HighByte), nameof(MouseProfile.KeyAssignSettings), nameof(MouseParam.KeyInfoElement.TypeDifinition));
                            // Raising the profile change after the save lets listeners see the
                            // stored values.
                            OnCurrentProfileChanged();
                        });
                    }
                    break;
                // Low byte 2 stores KeyType, KeyCode1 and KeyCode2, one property per SaveProfile
                // call, and raises the profile change once after all three.
                case 2:
                    // キー設定情報取得コマンドでは3項目全てを保存する
                    if (Application.Current.Windows.OfType<System.Windows.Window>().Any(x => x.DataContext is KeyboardMouseProfileManagementViewModel))
                    {
                        Application.Current.Dispatcher.InvokeAsync(() =>
                        {
                            // 保存ボタンを押下不可にする
                            IsProfileSaveButtonEnabled = false;
                            SaveProfile(Profiles.FirstOrDefault(p => (byte)p.Profile == e.Packet.Packet.HighByte), nameof(MouseProfile.KeyAssignSettings), nameof(MouseParam.KeyInfoElement.KeyType));
                            SaveProfile(Profiles.FirstOrDefault(p => (byte)p.Profile == e.Packet.Packet.HighByte), nameof(MouseProfile.KeyAssignSettings), nameof(MouseParam.KeyInfoElement.KeyCode1));
                            SaveProfile(Profiles.FirstOrDefault(p => (byte)p.Profile == e.Packet.Packet.HighByte), nameof(MouseProfile.KeyAssignSettings), nameof(MouseParam.KeyInfoElement.KeyCode2));
                            OnCurrentProfileChanged();
                        });
                    }
                    break;
                default:
                    // 不要なコマンドで呼び出された場合は処理しない
                    break;
            }
        }


        /// <summary>
        /// キー設定アップデートチェックイベントハンドラ
        /// </summary>
        /// <param name="sender">送信元のオブジェクト</param>
        /// <param name="e">内容</param>
        private void KeybindSettingViewModel_KeySettingCheck(object sender, KeySettingProfileEventArgs e)
        {
            // Always answers OK with an empty message, whatever the arguments contain.
            KeySettingChecked?.Invoke(this, new KeybindSettingUpdateCheckEventArgs(ProfileUpdateResult.OK, string.Empty));
        }


        /// <summary>
        /// キー設定アップデートでプロファイル変更通知イベントハンドラ
        /// </summary>
        /// <param name="sender">送信元のオブジェクト</param>
        /// <param name="e">内容</param>
        private void KeybindSettingViewModel_KeySettingUpdated(object sender, KeySettingProfileEventArgs e)
        {
            // プロファイル更新
            UpdateCurrentProfileAndParam(e);
        }

        /// <summary>
        /// プロファイルデータのアップデート
        /// </summary>
        /// <param name="args">パラメータ</param>
        private void UpdateCurrentProfileAndParam(KeySettingProfileEventArgs args)
        {
            var assignedKeySettingItem = args.UpdatedItem;
            // Throws when UpdatedItem is null, so the later "?." on assignedKeySettingItem never
            // short-circuits.
            ArgumentNullException.ThrowIfNull(args.UpdatedItem, nameof(args.UpdatedItem));

            // Null when there is no current profile; the profile-side write below is then skipped
            // through "?.".
            var keyAssignSettings = CurrentProfile?.KeyAssignSettings;

            var defaultItem = assignedKeySettingItem?.DefaultItem as MouseKeyItem;


            // ボタン設定
            if (assignedKeySettingItem?.AssignItem is MouseAssignItem mouseAssignItem)
            {
                // NULLは実質的にないので例外としておく
                if (mouseAssignItem.EditedSettings.Value == null)
                {
                    // 反映しない
                    throw new ArgumentException("ValueがNull");
                }
                // プロファイルに反映
                {
                    // The button comes from the default item's layout key code, narrowed to a byte
                    // and cast to BUTTONS.
                    var targetButton = (BUTTONS)(byte)defaultItem?.KeyLayoutInfo?.KeyCode!;
                    // If no entry matches, FirstOrDefault returns a default pair whose Value is
                    // null, and "?." then skips SetParam.
                    var targetUpdateParam = keyAssignSettings?.FirstOrDefault(keyAssign => keyAssign.Key == targetButton).Value!;
                    targetUpdateParam?.SetParam(mouseAssignItem.EditedSettings.Value);
                }

                // デバイスに反映する変数に反映
                {
                    // カレントプロファイルのボタン設定のパラメータref
                    var targetDeviceParam = MouseParam.buttonsKeyInfo.FirstOrDefault(b => b.Key == CurrentProfile.Profile).Value;
                    // The same edited settings go to the MouseParam button table for the current
                    // profile number, keeping the device copy in step with the profile copy.
                    if (targetDeviceParam != null)
                    {
                        var targetButton = (BUTTONS)(byte)defaultItem?.KeyLayoutInfo?.KeyCode!;
                        var targetUpdateDeviceParam = targetDeviceParam.FirstOrDefault(e => e.Key == targetButton).Value!;
                        targetUpdateDeviceParam?.SetParam(mouseAssignItem.EditedSettings.Value);
                    }
                }
            }

            // Raised even when nothing was written because the item was not a MouseAssignItem.
            KeySettingUpdateFinished?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// プロパティ値の比較(キー設定以外はtrueを返す)
        /// </summary>
        /// <param name="property">プロパティ</param>
        /// <param name="propertyValue1">比較する値1</param>
        /// <param name="propertyValue2">比較する値2</param>
        /// <returns>値は同値か</returns>
        protected override bool IsPropertyEqual(PropertyInfo property, object propertyValue1, object propertyValue2)
        {
            // The type is checked by name first. When both sides are MouseParam.KeyInformations
            // they are compared entry by entry in enumeration order, so the same pairs in a
            // different order count as different.
            if (propertyValue1?.GetType().Name == "KeyInformations")
            {
                if (propertyValue1 is MouseParam.KeyInformations value1)
                {
                    if (propertyValue2 is MouseParam.KeyInformations value2)
                        return value1.SequenceEqual(value2);
                }
                // Reached when either side is not MouseParam.KeyInformations, including when
                // propertyValue2 is null.
                return Equals(propertyValue1, propertyValue2);
            }
            // Every property other than key assignments reports as equal, so it never counts as an
            // unsaved change.
            return true;
        }


    }

    /// <summary>
    /// Mouseのプロファイル変更通知イベントの引数
    /// </summary>
    internal class MouseSettingProfileUpdateEventArgs : EventArgs
    {

        public MouseSettingProfileUpdateEventArgs()
        {
        }

        public MouseSettingProfileUpdateEventArgs(MouseProfile profile)
        {
            CurrentProfile = profile;
        }

        /// <summary>
        /// Holds the profile passed when OnCurrentProfileChanged raises the event; the
        /// parameterless constructor leaves it null.
        /// </summary>
        internal MouseProfile CurrentProfile { get; set; }

    }
}
