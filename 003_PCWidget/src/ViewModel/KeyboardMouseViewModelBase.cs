/*
 * Lets keyboard and mouse settings pages edit working profiles in Profiles while deep copies in
 * savedProfiles serve as the saved baseline; the save button turns on when a watched property
 * differs between the two. Selecting a profile runs the status machine in SetStatus. It sends the
 * profile number, requests a read with the UI disabled when the profile is unread, and on
 * HidGetProfileCompleted merges the data and re-enables the UI. Device events arrive through
 * handlers subscribed in the constructor. Status, savedProfiles and the two dictionaries are
 * static, so they are shared by all view models built on the same T.
 */
using PCWidget.Communication;
using PCWidget.Model;
using PCWidget.Properties;
using PCWidget.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// キーボード&マウス デバイス用ViewModelの基本クラス
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class KeyboardMouseViewModelBase<T> : ViewModelBase where T : KeyboardMouseProfile
    {
        /// <summary>
        /// プロファイル処理状態
        /// </summary>
        protected enum ProfileProcessStatus
        {
            /// <summary>
            /// Starting state; from here SetStatus accepts Changing, ReadCompleted and
            /// ReceivedNotify.
            /// </summary>
            Default,
            /// <summary>
            /// Held only while SetCurrentProfileNumber is called for a newly selected profile.
            /// </summary>
            Changing,
            /// <summary>
            /// Set right after the profile number is sent; the same SetStatus call then moves on to
            /// Initialized or Reading.
            /// </summary>
            Changed,
            /// <summary>
            /// Set while a profile read is pending, or after HidError reports START_ENUMERATION;
            /// ReadCompleted is accepted from it.
            /// </summary>
            Reading,
            /// <summary>
            /// ReadCompleted and Initializing are held only for the duration of AddProfile while a
            /// read completion is merged.
            /// </summary>
            ReadCompleted,
            Initializing,
            /// <summary>
            /// The idle state after a selection or read finishes; besides Default, it is the only
            /// state in which ResetOrSaveProfile sends reset or save commands.
            /// </summary>
            Initialized,
            /// <summary>
            /// Marks a profile change reported by the device. While it is set, CheckUnsavedProfile
            /// skips its dialog, and SetStatus skips both the number send and the IsRead shortcut.
            /// </summary>
            ReceivedNotify
        }

        /// <summary>
        /// プロファイル処理状態
        /// </summary>
        private static ProfileProcessStatus status = ProfileProcessStatus.Default;
        /// <summary>
        /// プロファイル処理状態
        /// </summary>
        protected static ProfileProcessStatus Status
        {
            // A single value for every instance with the same T, because a static field belongs to
            // the closed generic type.
            get => status;
            set => status = value;
        }

        #region メンバー変数

        /// <summary>
        /// 多言語化管理
        /// </summary>
        private PCWidget.Communication.MULTI_LANGUAGE _multiLanguage;

        /// <summary>
        /// プロファイル編集画面と連携するコマンド
        /// </summary>
        private RelayCommand profileEditCommand;

        /// <summary>
        /// プロファイル編集画面の閉じた際の処理
        /// </summary>
        private Action<bool?, DialogCallbackParam, object> profileEditButtonCallback;

        /// <summary>
        /// プロファイルの変更を取り消すコマンド
        /// </summary>
        private RelayCommand profileDiscardChangeCommand;

        /// <summary>
        /// プロファイルの保存コマンド
        /// </summary>
        private RelayCommand profileSaveClickedCommand;

        /// <summary>
        /// データ交換用のプロファイルコレクション
        /// </summary>
        private readonly KeyboardMouseProfileCollection<T> profiles;

        /// <summary>
        /// 通知受信前のプロファイル番号
        /// </summary>
        protected PCWidget.Communication.PROFILE BeforeNotifyProfile;

        /// <summary>
        /// 変更前のプロファイル
        /// </summary>
        private PCWidget.Communication.PROFILE previousProfile;

        /// <summary>
        /// 保存済みのプロファイル
        /// </summary>
        private static List<T> savedProfiles = [];

        /// <summary>
        /// プロファイルの保存ボタンの表示状態
        /// </summary>
        private bool isProfileSaveButtonEnabled;

        /// <summary>
        /// 現在作業中のプロファイル
        /// </summary>
        private T currentProfile;

        #endregion

        /// <summary>
        /// プロファイル保存ボタンの表示状態
        /// </summary>
        private static Dictionary<string, bool> saveButtonEnabled { get; } = [];

        /// <summary>
        /// プロファイル保存中ダイアログ表示中判定
        /// </summary>
        private static Dictionary<string, bool> checkingUnsavedDialog { get; } = [];

        /// <summary>
        /// プロファイル編集機能のパラメーター
        /// </summary>
        public abstract string[][] TargetProfileProperties { get; }

        /// <summary>
        /// プロファイル編集機能の対象デバイス
        /// </summary>
        public abstract DEVICE_TYPE ProfileManagementTargetDevice { get; }

        /// <summary>
        /// デバイス選択画面のヘルプ説明文
        /// </summary>
        public abstract string HeaderHelpText { get; }

        /// <summary>
        /// 選択しているプロファイルが変更されているかを判定する
        /// </summary>
        /// <param name="propertyInfo"></param>
        /// <param name="propertyValue1"></param>
        /// <param name="propertyValue2"></param>
        /// <returns></returns>
        protected abstract bool IsPropertyEqual(PropertyInfo property, object propertyValue1, object propertyValue2);

        /// <summary>
        /// プロファイル生成
        /// </summary>
        /// <param name="profile"></param>
        /// <returns></returns>
        protected abstract T MakeProfile(PCWidget.Communication.PROFILE profile);

        /// <summary>
        /// 現在選択しているプロファイル番号の設定
        /// </summary>
        /// <param name="profile"></param>
        /// <param name="doSend"></param>
        protected abstract void SetCurrentProfileNumber(PCWidget.Communication.PROFILE profile, bool doSend = true);

        /// <summary>
        /// 多言語化管理
        /// </summary>
        public PCWidget.Communication.MULTI_LANGUAGE MultiLanguage
        {
            get => _multiLanguage;
            set => SetProperty(ref _multiLanguage, value);
        }

        /// <summary>
        /// プロファイル管理画面の表示状態
        /// </summary>
        protected static bool IsProfileManagementOpened { get; private set; }

        /// <summary>
        /// Supplies TaskUiDisableSync and TaskUiEnableAsync, which bracket the profile reads
        /// started by SetStatus.
        /// </summary>
        public MainViewModel MainViewModel { get; }

        /// <summary>
        /// データ送受信を共通化クラス
        /// </summary>
        protected KeyboardMouseCommunicationBase<T> KeyboardMouseCommunication { get; }

        /// <summary>
        /// プロファイル管理画面に表示するViewModel引数
        /// </summary>
        public virtual object[] ProfileManagementViewModelArgs
            => [
                CurrentProfile,
                new UiEnableDisble(MainViewModel.TaskUiEnableSync, MainViewModel.TaskUiDisableSync)
            ];

        /// <summary>
        /// プロファイル変更クリック時に実行するプロパティ
        /// </summary>
        public RelayCommand ProfileEditCommand
            => profileEditCommand ?? (profileEditCommand = new RelayCommand(
                param =>
                {
                    // The management screen opens only when there are no unsaved edits or the user
                    // agreed to discard them; a false or null result leaves it closed.
                    if (CheckUnsavedProfile() == true)
                    {
                        // While this flag is set, CheckUnsavedProfile returns true at once,
                        // reaching Initialized does not re-enable the UI, and read completions
                        // leave CurrentProfile alone.
                        IsProfileManagementOpened = true;
                        // Assigning the callback raises a property change;
                        // OnProfileEditButtonCallback clears it again when invoked.
                        ProfileEditButtonCallback = OnProfileEditButtonCallback;
                    }
                }, null));

        /// <summary>
        /// プロファイル管理画面が閉じたタイミングで実行される処理
        /// </summary>
        public Action<bool?, DialogCallbackParam, object> ProfileEditButtonCallback
        {
            get => profileEditButtonCallback;
            set => SetProperty(ref profileEditButtonCallback, value);
        }

        /// <summary>
        /// プロファイル管理画面が閉じたタイミングで実行する処理
        /// </summary>
        /// <param name="result">MessageBoxResult判定結果</param>
        /// <param name="callbackParam">ダイアログ完了後に処理する共通クラス</param>
        /// <param name="o">MessageBoxの設定値</param>
        private void OnProfileEditButtonCallback(bool? result, DialogCallbackParam callbackParam, object o)
        {
            // Clearing the callback and the flag restores normal unsaved checks, UI re-enabling
            // and selection following after reads.
            ProfileEditButtonCallback = null;
            IsProfileManagementOpened = false;
        }

        /// <summary>
        /// プロファイルの変更を破棄する機能
        /// </summary>
        public RelayCommand ProfileDiscardChangeCommand
            => profileDiscardChangeCommand ?? (profileDiscardChangeCommand = new RelayCommand(
                param =>
                {
                    // OK is the default button; the discard below runs only when
                    // StandardDialogResult is true after the dialog.
                    ShowMessageDialog(new StandardMessageDialogMessageArgs(StringResources.STR_CHECK_REMOVE_CHANGES, "STR_CHECK_REMOVE_CHANGES"), MessageBoxButton.OKCancel, MessageBoxResult.OK);
                    if (StandardDialogResult == true)
                    {
                        IsProfileSaveButtonEnabled = false;
                        // ResetProfile copies the saved baseline back into the working profile,
                        // sends the reset command and raises OnCurrentProfileChanged.
                        ResetProfile();
                        SetFocusToSettingButton();
                    }
                }, null));

        /// <summary>
        /// プロファイルの保存ボタン 
        /// </summary>
        public RelayCommand ProfileSaveClickedCommand
            => profileSaveClickedCommand ?? (profileSaveClickedCommand = new RelayCommand(
                param =>
                {
                    // SaveProfile sends the save command for the current profile and refreshes its
                    // saved baseline.
                    SaveProfile();
                    SetFocusToSettingButton();
                }, null));

        /// <summary>
        /// プロファイルコレクション
        /// </summary>
        public KeyboardMouseProfileCollection<T> Profiles => profiles;

        /// <summary>
        /// 現在表示中のページのViewModel名
        /// </summary>
        public static string CurrentPageViewModel { get; set; }

        /// <summary>
        /// プロファイル保存ボタンの表示状態
        /// </summary>
        public bool IsProfileSaveButtonEnabled
        {
            get => isProfileSaveButtonEnabled;
            set
            {
                // SetProperty returns true only on an actual change, so the shared map is written
                // only then.
                if (SetProperty(ref isProfileSaveButtonEnabled, value))
                {
                    // Publishes this page's state under its class name, so pages sharing T that
                    // are not displayed ignore CurrentProfile assignments while the displayed page
                    // has unsaved edits.
                    saveButtonEnabled[GetType().Name] = IsProfileSaveButtonEnabled;
                }
            }
        }

        /// <summary>
        /// 現在保存済みのプロファイル設定
        /// </summary>
        public T SavedProfile
            => savedProfiles.FirstOrDefault(s => s.Profile == currentProfile.Profile);

        /// <summary>
        /// 現在のプロファイル設定
        /// </summary>
        public T CurrentProfile
        {
            get => currentProfile;
            set
            {
                // 他の画面のプロファイル保存ボタンが有効ならキャンセルする
                if ((CurrentPageViewModel != GetType().Name && saveButtonEnabled[CurrentPageViewModel]))
                {
                    // Assignments to a page that is not displayed are dropped while the displayed
                    // page, named by CurrentPageViewModel, has unsaved edits; that name must be a
                    // key in saveButtonEnabled whenever it differs from this class.
                    return;
                }
                // ダイアログ表示中は処理なし
                if (checkingUnsavedDialog.Any(c => c.Value))
                {
                    // An open unsaved-changes dialog on any page sharing T blocks selection
                    // changes, so a selection made during the dialog cannot re-enter
                    // CheckUnsavedProfile.
                    return;
                }
                // プロファイルの参照渡し制御
                if (value?.Equals(currentProfile) != true)
                {
                    // Reassigning an equal profile skips the unsaved check. A different or null
                    // value proceeds only if CheckUnsavedProfile returns true, so the No and null
                    // dialog results keep the old selection.
                    if (CheckUnsavedProfile() != true)
                    {
                        return;
                    }
                }
                // 古いプロファイルを保持する
                if (currentProfile != null)
                {
                    // Remembered so HidError can return to this profile if the device rejects the
                    // profile-number command.
                    previousProfile = currentProfile.Profile;
                }
                // プロファイルを更新する
                var setPropertyResult = SetProperty(ref currentProfile, value);
                // Example: from Initialized, picking unread profile 2 while the device is on 1
                // sends the number, passes through Changed to Reading and requests the read.
                // Assigning the same profile again instead asks for Initialized.
                if (value != null)
                {
                    if (setPropertyResult)
                    {
                        // プロファイルを更新する = プロファイル読み込み要求とみなす
                        SetStatus(ProfileProcessStatus.Changing, currentProfile.Profile);
                    }
                    else
                    {
                        // プロファイルを更新しない = プロファイルが初期化済みとみなす
                        SetStatus(ProfileProcessStatus.Initialized);
                    }
                }
                // プロファイル情報が読み込み済みなら変更通知
                if (Status == ProfileProcessStatus.Initialized)
                {
                    // When a read was started the status is Reading here, so
                    // OnCurrentProfileChanged waits until HidGetProfileCompleted.
                    CallOnCurrentProfileChanged();
                }
                // ProfileManagementViewModelArgs embeds CurrentProfile, so it is re-raised on
                // every assignment that gets past the guards.
                RaisePropertyChanged(nameof(ProfileManagementViewModelArgs));
            }
        }


        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="mainViewModel"></param>
        /// <param name="communication"></param>
        /// <exception cref="ArgumentNullException"></exception>
        public KeyboardMouseViewModelBase(MainViewModel mainViewModel, KeyboardMouseCommunicationBase<T> communication, KeyboardMouseProfileCollection<T> profiles)
        {
            // The profiles collection is read and subscribed immediately, so it must be ready when
            // the view model is built.
            MainViewModel = mainViewModel;

            KeyboardMouseCommunication = communication;

            this.profiles = profiles;

            // プロファイル保存ボタンの表示状態を初期化
            saveButtonEnabled.Add(GetType().Name, IsProfileSaveButtonEnabled);

            // 初期プロファイル取得
            foreach (var profile in profiles)
            {
                // Each initial profile gets a deep-copied baseline and a change subscription;
                // profiles added later get the same through Profiles_CollectionChanged.
                AddSavedProfile(profile);
                profile.ProfileValueChanged += ProfileValueChanged;
            }

            // データ受信等のカスタムイベント
            communication.HidError += HidError;
            // These handlers drive the device side of the status machine: HidError and
            // HidGetProfileCompleted move Status on to Reading or Initialized.
            communication.HidDataReceived += HidDataReceived;
            communication.HidGetProfileCompleted += HidGetProfileCompleted;
            communication.HidSaving += HidSaving;

            // プロファイルに変更があったタイミングイベントの登録
            Profiles.CollectionChanged += Profiles_CollectionChanged;
        }

        /// <summary>
        /// プロファイル更新処理ステータスの変更
        /// </summary>
        /// <param name="currentStatus"></param>
        /// <param name="profile"></param>
        /// <param name="e"></param>
        private void SetStatus(ProfileProcessStatus currentStatus, PROFILE? profile = null, HidGetProfileCompletedArgs e = null)
        {
            // A request for the status already held is ignored, so asking for Initialized while
            // already Initialized changes nothing and does not re-enable the UI.
            if (currentStatus != Status)
            {
                switch (currentStatus)
                {
                    case ProfileProcessStatus.Changing:
                        // 遷移前の状態が以下の時のみ、本状態に遷移できる
                        if (Status is ProfileProcessStatus.Default or ProfileProcessStatus.Initialized or ProfileProcessStatus.ReceivedNotify)
                        {
                            // すでに表示しているのと違う場合
                            if (KeyboardMouseCommunication.CurrentProfile != currentProfile.Profile
                                // 受信データから直接呼ばれた場合はスキップする。
                                && Status != ProfileProcessStatus.ReceivedNotify)
                            {
                                // Status reads Changing while the subclass runs
                                // SetCurrentProfileNumber, so ResetOrSaveProfile sends no commands
                                // during that call.
                                Status = ProfileProcessStatus.Changing;
                                // プロファイル番号を変更
                                SetCurrentProfileNumber(currentProfile.Profile);
                                Status = ProfileProcessStatus.Changed;
                            }
                            // プロファイルを読み込み済みなら初期化完了
                            if (currentProfile.IsRead
                                // 受信データから直接呼ばれた場合はスキップする。
                                && Status != ProfileProcessStatus.ReceivedNotify)
                            {
                                // Inside this method, a one-argument SetStatus call resolves to
                                // the local function below rather than recursing into this method.
                                SetStatus(ProfileProcessStatus.Initialized);
                            }
                            // リクエストを送信
                            else if (profile.HasValue && Profiles.Any(p => p.Profile == profile.Value && !p.IsRead))
                            {
                                // A read is requested only when the target is still unread in
                                // Profiles. The UI stays disabled until Initialized is reached
                                // through the read completion or HidError.
                                Status = ProfileProcessStatus.Reading;
                                MainViewModel.TaskUiDisableSync(nameof(SetStatus));
                                KeyboardMouseCommunication.StartGetProfile(profile.Value);
                            }
                            else
                            {
                                // Nothing to read, for example a profile missing from Profiles or
                                // a notified profile that is already read, so the change finishes
                                // at once.
                                SetStatus(ProfileProcessStatus.Initialized);
                            }
                        }
                        break;
                    case ProfileProcessStatus.ReadCompleted:
                        // 遷移前の状態が以下の時のみ、本状態に遷移できる
                        if (Status is ProfileProcessStatus.Default or ProfileProcessStatus.Reading or ProfileProcessStatus.Initialized)
                        {
                            // ReadCompleted is accepted only from Default, Reading or Initialized,
                            // so a completion arriving in another state is not merged.
                            Status = ProfileProcessStatus.ReadCompleted;
                            Status = ProfileProcessStatus.Initializing;

                            // Merges the packet's profile data into Profiles and savedProfiles
                            // before Initialized is set.
                            AddProfile(e);

                            SetStatus(ProfileProcessStatus.Initialized);
                        }
                        break;
                    case ProfileProcessStatus.Initialized:
                        // Reached when Initialized is requested from any other state.
                        SetStatus(ProfileProcessStatus.Initialized);
                        break;
                    case ProfileProcessStatus.ReceivedNotify:
                        // A device notification is recorded only while idle; during a pending read
                        // or change Status is left as it is.
                        if (Status is ProfileProcessStatus.Default or ProfileProcessStatus.Initialized)
                        {
                            Status = ProfileProcessStatus.ReceivedNotify;
                        }
                        break;
                    default:
                        break;
                }
            }

            void SetStatus(ProfileProcessStatus completeStatus)
            {
                // Every path that completes lands here; the UI is re-enabled only while the
                // profile management screen is closed.
                Status = ProfileProcessStatus.Initialized;
                if (!IsProfileManagementOpened) MainViewModel.TaskUiEnableAsync(nameof(SetStatus));
            }
        }

        /// <summary>
        /// それぞれのデバイス個別のパラメーターをプロファイルに設定する処理
        /// </summary>
        /// <typeparam name="ParamElementType"></typeparam>
        /// <typeparam name="ProfileType"></typeparam>
        /// <param name="current"></param>
        /// <param name="newValue"></param>
        /// <param name="paramElement"></param>
        /// <param name="profilePropertyName"></param>
        /// <param name="profileElementProperty"></param>
        /// <param name="paramPropertyName"></param>
        /// <param name="paramElementPropertyName"></param>
        /// <param name="command"></param>
        /// <param name="packetOfLowbyte"></param>
        /// <param name="caller"></param>
        protected bool SetProfileProperty<PropertyType, ParamElementType, ProfileType>(ref PropertyType current, PropertyType newValue, string profilePropertyName, string profileElementPropertyName, KeyboardMouseProfileParam<ParamElementType, ProfileType> paramElement, string paramPropertyName, string paramElementPropertyName, ushort command, byte packetOfLowbyte, string caller)
            where ParamElementType : IKeyboardMouseParamElement, IEquatable<ParamElementType>, new()
            where ProfileType : KeyboardMouseProfile
        {
            // Acts only when the bound field actually changes and a profile is selected. The value
            // is written into CurrentProfile and into the element paramElement returns for the
            // device's current profile number, and then the command is sent.
            if (SetProperty(ref current, newValue, caller) && CurrentProfile != null)
            {
                // Example: with names (X, null) the value goes to CurrentProfile.X; with (X, Y) it
                // goes to CurrentProfile.X.Y.
                SetPropertyImpl(CurrentProfile, newValue, profilePropertyName, profileElementPropertyName);
                SetPropertyImpl(paramElement.GetValueOrNewValue(KeyboardMouseCommunication.CurrentProfile), newValue, paramPropertyName, paramElementPropertyName);
                // The command carries the device's current profile number, not
                // CurrentProfile.Profile, as its first data byte, followed by two zero bytes.
                KeyboardMouseCommunication.Send(command, (byte)KeyboardMouseCommunication.CurrentProfile, 0x00, 0x00);
                return true;
            }
            return false;
        }

        /// <summary>
        /// プロパティのバリュー値を設定する機能
        /// </summary>
        /// <param name="sourceObject"></param>
        /// <param name="newValue"></param>
        /// <param name="propertyName"></param>
        /// <param name="propertyNameInPropertyName"></param>
        private void SetPropertyImpl(object sourceObject, object newValue, string propertyName, string propertyNameInPropertyName)
        {
            // Names are resolved by reflection on the runtime type, so they must exist there. An
            // empty inner name sets the outer property directly; otherwise the inner property of
            // the outer property's value is set.
            PropertyInfo prop = sourceObject.GetType().GetProperty(propertyName);
            if (!string.IsNullOrEmpty(propertyNameInPropertyName))
            {
                object value = prop.GetValue(sourceObject);
                value.GetType().GetProperty(propertyNameInPropertyName).SetValue(value, newValue);
            }
            else
            {
                prop.SetValue(sourceObject, newValue);
            }
        }

        /// <summary>
        /// 保存されていないプロファイルがあるか判定
        /// </summary>
        /// <returns>nullの場合はダイアログを表示しないが、変更を破棄する falseの場合は画面遷移させない。</returns>
        public virtual bool? CheckUnsavedProfile(bool isSaveButtonEnabledCheck = true)
        {
            // True lets the caller proceed and false blocks it; both callers in this class treat
            // null like false. True is returned at once when the management screen is open, the
            // device is not open, or nothing is unsaved.
            if (IsProfileManagementOpened || !KeyboardMouseCommunication.IsOpen) return true;
            //プロファイル保存ボタンがdisableなら処理なし
            if (isSaveButtonEnabledCheck && !IsProfileSaveButtonEnabled) return true;
            // プロファイル管理外の場合の確認方法が、親画面のMainWindowがDisableになっている状態でダイアログのResultを確認している為、
            // UIが無効化されていると以下の処理に入ると処理が止まるので対処する
            if (Application.Current.MainWindow.Visibility != Visibility.Visible) return false;
            //ホームボタンタップ時は、プロファイル保存確認ダイアログを抑制する
            if (Status == ProfileProcessStatus.ReceivedNotify) return true;

            //ダイアログが表示中はtrueで上記ダイアログ表示条件の評価をパスしないように
            checkingUnsavedDialog.AddOrUpdate(GetType().Name, true);
            //プロファイルが保存されていなければ保存を促すダイアログを表示する
            ShowMessageDialog(new StandardMessageDialogMessageArgs(StringResources.STR_MSG_CHECK_REMOVE_CHANGES_AND_MOVE ?? "", "STR_MSG_CHECK_REMOVE_CHANGES_AND_MOVE"), MessageBoxButton.YesNo, MessageBoxImage.None, MessageBoxResult.No);
            // Cleared right after ShowMessageDialog returns; the result is read from
            // StandardDialogResult directly afterwards.
            checkingUnsavedDialog.AddOrUpdate(GetType().Name, false);
            // Yes means discard: ResetProfile restores the saved values and sends the reset
            // command before the caller moves on.
            if (StandardDialogResult.HasValue)
            {
                //Yesボタンならデータを破棄する
                if (StandardDialogResult.Value) ResetProfile();
            }

            return StandardDialogResult;
        }

        /// <summary>
        /// プロファイルの変更時処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ProfileValueChanged(object sender, KeyboardMouseParamValueChangedEventArgs e)
        {
            // Uses the first group in TargetProfileProperties that contains the changed name.
            // Groups of one or two names count any inner change; larger groups count it only if
            // the inner property name is also in the group. Example: for group {A, B, C}, a change
            // to A with inner name B counts and one with inner name D is ignored; for group {A, B}
            // both count.
            var pps = TargetProfileProperties.FirstOrDefault(t1 => t1.Any(t2 => t2 == e.PropertyName));
            if (pps == null || pps.Length == 0) return;
            if (pps.Length <= 2 || pps.Any(p => p == e.OriginalArgs.PropertyName))
            {
                // Only read profiles are compared, because the comparison needs values obtained
                // from the device.
                if (currentProfile?.IsRead == true) UpdateIsProfileSaveButtonEnabled();
            }

        }

        /// <summary>
        /// プロファイル保存ボタンの描画状態を更新する処理
        /// </summary>
        protected void UpdateIsProfileSaveButtonEnabled()
        {
            // Each name in every group is looked up on the saved copy's type and compared through
            // the subclass's IsPropertyEqual, and one difference enables the button. A missing or
            // unread baseline leaves the button as it is.
            var savedProfile = savedProfiles.FirstOrDefault(s => s.Profile == currentProfile?.Profile);
            if (savedProfile?.IsRead == true)
            {
                var isProfileChanged = TargetProfileProperties.Any(
                    propertyNames => propertyNames.Any(p =>
                    {
                        var prop = savedProfile.GetType().GetProperty(p);
                        // A name with no matching property passes null as the property and as both
                        // values.
                        return !IsPropertyEqual(prop, prop?.GetValue(currentProfile), prop?.GetValue(savedProfile));
                    })
                    );
                IsProfileSaveButtonEnabled = CurrentProfile != null && isProfileChanged;
            }
        }

        /// <summary>
        /// プロパティにパラメーターを設定する機能
        /// </summary>
        /// <param name="property"></param>
        /// <param name="source"></param>
        /// <param name="dest"></param>
        /// <param name="innerProperty"></param>
        protected virtual void SetProfileParam(PropertyInfo property, T source, T dest, string innerProperty = null)
        {
            // プロファイル名设定差分更新
            if (property.Name == nameof(KeyboardMouseProfile.ProfileName) && property.GetValue(source) is KeyboardParam.ProfileNameElement sourceValue)
            {
                // The base copies only ProfileName, updating the existing destination element
                // through SetParam instead of replacing the object; other properties are left to
                // overrides.
                if (property.GetValue(dest) is KeyboardParam.ProfileNameElement destValue)
                {
                    destValue.SetParam(sourceValue);
                }
            }
        }

        /// <summary>
        /// プロファイル番号変更通知
        /// </summary>
        /// <param name="profile"></param>
        protected virtual void NotifyCurrentProfileNumber(PROFILE profile)
        {
            // The device switched profiles itself, so the edit indicator is dropped first; this
            // also makes the unsaved check in the CurrentProfile setter return true.
            IsProfileSaveButtonEnabled = false;
            var currentBeforeNotifyProfile = currentProfile?.Profile;
            // Remembers the profile shown before the notification, unless it already equals the
            // notified one or nothing was shown. Example: with 1 shown and 3 notified,
            // BeforeNotifyProfile becomes 1, profile 3 is selected and read if needed, and 1 is
            // reverted to its saved values without a reset command.
            if (BeforeNotifyProfile != profile && currentBeforeNotifyProfile != profile && currentBeforeNotifyProfile != null)
            {
                BeforeNotifyProfile = currentBeforeNotifyProfile.Value;
            }

            // ReceivedNotify makes the following CurrentProfile assignment skip resending the
            // profile number.
            SetStatus(ProfileProcessStatus.ReceivedNotify);

            CurrentProfile = Profiles.FirstOrDefault(p => p.Profile == profile);

            // 表示を戻した方も、元のプロファイルの再取得を走らせる
            ResetProfile(profile: Profiles.FirstOrDefault(p => p.Profile == BeforeNotifyProfile), doResetCommand: false);
        }

        /// <summary>
        /// プロファイル保存完了時処理
        /// </summary>
        protected void OnSaveCompleted()
        {
            // With the management screen open, every profile is copied into the saved baseline
            // without another save command; the UI is re-enabled in all cases.
            if (IsProfileManagementOpened)
            {
                foreach (var item in Profiles)
                {
                    SaveProfile(item, doSaveCommand: false);
                }
            }

            MainViewModel.TaskUiEnableAsync(nameof(OnSaveCompleted));
        }

        /// <summary>
        /// 現在プロファイル変更時処理
        /// </summary>
        protected virtual void OnCurrentProfileChanged()
        { }

        /// <summary>
        /// 保存済みプロファイル更新時処理
        /// </summary>
        protected virtual void OnSavedProfile()
        { }

        /// <summary>
        /// 設定言語変更時処理
        /// </summary>
        protected virtual void OnLanguageChanged()
        { }

        /// <summary>
        /// Hook for received packets; HidDataReceived passes each KeyboardMousePacket here, and the
        /// base does nothing with it.
        /// </summary>
        protected virtual void SetValue(KeyboardMousePacket packet)
        { }

        /// <summary>
        /// 現在プロファイル変更通知
        /// </summary>
        private void CallOnCurrentProfileChanged()
        {
            // Suppressed while a read or change is in progress, so subclasses see only a profile
            // whose status is settled.
            if (currentProfile != null && Status == ProfileProcessStatus.Initialized)
            {
                OnCurrentProfileChanged();
            }
        }

        /// <summary>
        /// プロファイル保存再
        /// </summary>
        protected virtual bool OnSavingProfile()
            => true;

        /// <summary>
        /// 保存コマンド送信前処理
        /// </summary>
        protected virtual void SendingSaveCommand()
        { }

        /// <summary>
        /// 現在プロファイルのパラメータ保存
        /// </summary>
        /// <param name="doSaveCommand"></param>
        /// <param name="valueChangedProfile"></param>
        public void SaveProfile(T profile = null, string targetProfileProperty = null, string innerProperty = null, bool doSaveCommand = true)
        {
            // A null profile means the current one, and OnSavingProfile can veto the save. The
            // first pass copies into savedProfiles and sends the save command unless doSaveCommand
            // is false. For a whole-profile save, OnSavedProfile runs and the copy is repeated
            // without a command, so the baseline matches the profile as it stands after that hook.
            profile ??= currentProfile;
            if (profile != null && OnSavingProfile())
            {
                ResetOrSaveProfile(profile, savedProfiles.FirstOrDefault(p => p.Profile == profile.Profile),
                    savedProfiles, doSaveCommand ? KeyboardMouseCommunication.SaveProfile : null, true, targetProfileProperty, innerProperty);

                if (string.IsNullOrEmpty(targetProfileProperty))
                {
                    OnSavedProfile();

                    ResetOrSaveProfile(profile, savedProfiles.FirstOrDefault(p => p.Profile == profile.Profile),
                        savedProfiles, null, true, targetProfileProperty, innerProperty);
                }
            }
        }

        /// <summary>
        /// 現在プロファイルのパラメータリセット
        /// </summary>
        public void ResetProfile(T profile = null, string targetProfileProperty = null, bool doResetCommand = true)
        {
            // Copies from the saved baseline into the matching entry of Profiles, but only when
            // that baseline has been read. A whole-profile reset also clears the save button and
            // raises OnCurrentProfileChanged even when no profile is given or found.
            profile ??= currentProfile;
            if (profile != null)
            {
                var savedProfile = savedProfiles.FirstOrDefault(s => s.Profile == profile.Profile);
                if (savedProfile?.IsRead == true)
                {
                    ResetOrSaveProfile(savedProfile, Profiles.FirstOrDefault(p => p.Profile == profile.Profile),
                        Profiles, doResetCommand ? KeyboardMouseCommunication.ResetProfile : null, false, targetProfileProperty);
                }
            }
            if (string.IsNullOrEmpty(targetProfileProperty))
            {
                IsProfileSaveButtonEnabled = false;

                CallOnCurrentProfileChanged();
            }
        }

        /// <summary>
        /// プロファイルのパラメーターを読込/保存
        /// </summary>
        /// <param name="valueChangedProfile"></param>
        /// <param name="compareProfile"></param>
        /// <param name="destProfiles"></param>
        /// <param name="func"></param>
        /// <param name="isSave"></param>
        /// <param name="targetProfileProperty"></param>
        /// <param name="innerProperty"></param>
        private void ResetOrSaveProfile(T valueChangedProfile, T compareProfile, IList<T> destProfiles, Action<object, T, T, string> func, bool isSave, string targetProfileProperty = null, string innerProperty = null)
        {
            // The direction depends on the caller. For a save, the source is the working profile
            // and the destination list is savedProfiles; for a reset, the source is the saved copy
            // and the destination is Profiles.
            if (string.IsNullOrEmpty(targetProfileProperty))
            {
                IsProfileSaveButtonEnabled = false;
            }
            // The device command runs only while idle and when the comparison profile has been
            // read; the local copy below runs regardless.
            if ((Status is ProfileProcessStatus.Default or ProfileProcessStatus.Initialized) && compareProfile.IsRead)
            {
                if (func != null && isSave)
                {
                    // SendingSaveCommand is a hook called only before an actual save command,
                    // never before resets.
                    SendingSaveCommand();
                }

                // プロファイルリセット処理を実行
                func?.Invoke(this, valueChangedProfile, compareProfile, targetProfileProperty);
            }
            // The destination is the entry with the same profile number, so that number must
            // already be present in destProfiles.
            var destProfile = destProfiles[destProfiles.IndexOf(destProfiles.FirstOrDefault(p => p.Profile == valueChangedProfile.Profile))];
            foreach (var prop in valueChangedProfile.GetType().GetProperties())
            {
                // A targetProfileProperty limits the copy to that one property; otherwise every
                // public property is offered to SetProfileParam.
                if (string.IsNullOrEmpty(targetProfileProperty) || prop.Name == targetProfileProperty)
                {
                    SetProfileParam(prop, valueChangedProfile, destProfile, innerProperty);
                }
            }
        }

        /// <summary>
        /// エラー発生時に逐次実行する処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HidError(object sender, HidErrorEventArgs e)
        {
            // START_ENUMERATION only marks a pending read. Every other result ends the current
            // operation through Initialized, which re-enables the UI unless the management screen
            // is open or Status was already Initialized.
            if (e.Result == RESULT.START_ENUMERATION)
            {
                Status = ProfileProcessStatus.Reading;
                return;
            }
            SetStatus(ProfileProcessStatus.Initialized);
            // For the listed argument and timeout results nothing further is done.
            switch (e.Result)
            {
                case RESULT.NOT_SUPPORT:
                case RESULT.INVALID_ARG_DATA:
                case RESULT.PARAM_ARG_NUM_ERR:
                case RESULT.REQUEST_TIMEOUT:
                case RESULT.SEND_TIMEOUT:
                case RESULT.RECEIVE_TIMEOUT:
                    break;
                default:
                    // プロファイル番号変更以外はメインタスクのフラグをリセット
                    if (KeyboardMouseCommunication.IsSetCurrentProfileNumberCommand(e.Packet))
                    {
                        // The device refused the profile switch, so the subclass is given
                        // previousProfile with doSend false, and the selection follows, falling
                        // back to the first profile when previousProfile is not in Profiles.
                        SetCurrentProfileNumber(previousProfile, false);
                        CurrentProfile = Profiles.FirstOrDefault(p => p.Profile == previousProfile) ?? Profiles.FirstOrDefault();
                    }
                    else
                    {
                        MainViewModel.TaskUiEnableAsync(nameof(HidError));
                    }
                    break;
            }
        }

        /// <summary>
        /// データ受信時に逐次実行する処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HidDataReceived(object sender, HidDataEventArgs e)
        {
            // Only KeyboardMousePacket payloads reach SetValue; other packet types are dropped.
            if (e.Packet is KeyboardMousePacket packet)
            {
                SetValue(packet);
            }
        }

        /// <summary>
        /// パラメーター読込完了時実行処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void HidGetProfileCompleted(object sender, HidGetProfileCompletedArgs e)
        {
            // The read data is merged first through SetStatus. Then, unless the management screen
            // is open, the selection follows the profile number the device reports.
            SetStatus(ProfileProcessStatus.ReadCompleted, e: e);

            if (!IsProfileManagementOpened)
            {
                var newSelectedProfile = Profiles.FirstOrDefault(p => p.Profile == KeyboardMouseCommunication.CurrentProfile);
                // Assigning an equal profile would raise no change, so the notification and
                // OnCurrentProfileChanged are raised by hand and listeners see the merged data.
                if (currentProfile?.Equals(newSelectedProfile) == true)
                {
                    RaisePropertyChanged(nameof(CurrentProfile));
                    CallOnCurrentProfileChanged();
                }
                else
                {
                    CurrentProfile = newSelectedProfile;
                }
            }
        }

        /// <summary>
        /// Hook for the communication object's saving event; the base does nothing.
        /// </summary>
        protected virtual void HidSaving(object sender, HidDataEventArgs e)
        { }

        private void AddProfile(HidGetProfileCompletedArgs e)
        {
            // Null args, as when SetStatus gets no e, merge nothing. With AllGetProfile true, only
            // the profile number in the packet's high byte is merged; otherwise every PROFILE
            // value is passed, and only the one matching the high byte is marked read.
            if (e != null)
            {
                if (e.AllGetProfile)
                {
                    AddProfile((PROFILE)e.Packet.Packet.HighByte, e);
                }
                else
                {
                    foreach (PROFILE p in Enum.GetValues<PROFILE>())
                    {
                        AddProfile(p, e);
                    }
                }
            }
        }

        private void AddProfile(PROFILE p, HidGetProfileCompletedArgs args)
        {
            var newProfile = MakeProfile(p);
            // IsRead is true only for the number carried in the packet's high byte. Example: with
            // high byte 2, the p that casts to 2 is read, and any other p yields an unread profile
            // that is added only when its number is missing from Profiles.
            newProfile.IsRead = args.Packet.Packet.HighByte == (byte)p;

            var oldProfile = Profiles.FirstOrDefault(profile => profile.Profile == newProfile.Profile);

            // New numbers are appended and baselined. Existing entries change only when the new
            // data is read, so unread duplicates are dropped.
            if (oldProfile == null)
            {
                Profiles.Add(newProfile);
                AddSavedProfile(newProfile);
            }
            else if (newProfile.IsRead)
            {
                // An equal profile keeps the existing object and its subscription and is only
                // flagged as read; a different one replaces it, and Profiles_CollectionChanged
                // then subscribes the new object.
                if (oldProfile.Equals(newProfile))
                {
                    Profiles[Profiles.IndexOf(oldProfile)].IsRead = true;
                }
                else
                {
                    Profiles[Profiles.IndexOf(oldProfile)] = newProfile;
                }
                // The baseline is refreshed in both cases, so a fresh read also replaces the
                // previous saved copy.
                AddSavedProfile(newProfile);
            }
        }

        /// <summary>
        /// プロファイルコレクション変更時イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void Profiles_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Old items lose their ProfileValueChanged subscription on Remove, Replace and Reset;
            // Reset also clears the save button.
            if (e.OldItems != null)
            {
                foreach (T target in e.OldItems.OfType<T>())
                {
                    switch (e.Action)
                    {
                        case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                        case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                            target.ProfileValueChanged -= ProfileValueChanged;
                            break;
                        case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                            target.ProfileValueChanged -= ProfileValueChanged;
                            IsProfileSaveButtonEnabled = false;
                            break;
                    }
                }
            }

            // Added profiles get a baseline and a subscription. Replaced profiles are always
            // subscribed but re-baselined here only while the management screen is open; otherwise
            // the code doing the replacement refreshes the baseline itself, as AddProfile does.
            if (e.NewItems != null)
            {
                foreach (T target in e.NewItems.OfType<T>())
                {
                    switch (e.Action)
                    {
                        case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                            AddSavedProfile(target);
                            target.ProfileValueChanged += ProfileValueChanged;
                            break;
                        case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                            // プロファイル管理メニュー表示中は保存済みプロファイルも更新する
                            if (IsProfileManagementOpened)
                            {
                                AddSavedProfile(target);
                            }
                            target.ProfileValueChanged += ProfileValueChanged;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// 保存済みプロファイルの更新
        /// </summary>
        /// <param name="profile"></param>
        private void AddSavedProfile(T profile)
        {
            // The baseline is a deep copy, so later edits to the working profile do not reach it,
            // and Profile and IsRead are assigned explicitly after copying. savedProfiles keeps at
            // most one entry per profile number, replacing an old entry in place.
            T savedProfile = profile.DeepCopy();
            savedProfile.Profile = profile.Profile;
            savedProfile.IsRead = profile.IsRead;

            var oldProfile = savedProfiles.FirstOrDefault(s => s.Profile == profile.Profile);
            if (oldProfile == null)
            {
                savedProfiles.Add(savedProfile);
            }
            else
            {
                savedProfiles[savedProfiles.IndexOf(oldProfile)] = savedProfile;
            }
        }

        /// <summary>
        /// プロファイルの保存状態を削除
        /// </summary>
        public static void ClearSavedProfiles()
        {
            // Clears the baselines of all view models with the same T. Afterwards SavedProfile
            // returns null and ResetProfile restores nothing until baselines are added again.
            savedProfiles.Clear();
        }

        /// <summary>
        /// フォーカスを設定メニューボタンに戻す
        /// </summary>
        private void SetFocusToSettingButton()
        {
            // Queued at Loaded priority, so it runs after work already queued at higher
            // priorities; if no Button named SettingButton is found under the main window, nothing
            // is focused.
            Application.Current.Dispatcher.InvokeAsync(() =>
            {
                FindFrameworkElement.FindChildByName<System.Windows.Controls.Button>(Application.Current.MainWindow, "SettingButton")?.Focus();
            }, System.Windows.Threading.DispatcherPriority.Loaded);
        }
    }
}
