/*
 * Shared base for the mouse setting pages. It fixes the generic keyboard/mouse base to
 * MouseProfile, MouseCommunication and its MouseParam, and opens on the key setting page. Incoming
 * packets lead to saving profile names, recording the profile before notifications, switching
 * profile while the receiver is connected, and completing saves. Profiles are built from
 * MouseParam, and profile data is copied back into both a target profile and MouseParam. The copy
 * can cover whole button entries or one KeyInfoElement property at a time, which is how partial
 * key packets get stored.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using PCWidget.Communication;
using PCWidget.Model;
using PCWidget.Properties;
using PCWidget.Utility;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// The key setting page derives from this class.
    /// </summary>
    public abstract class MouseViewModelBase : KeyboardMouseViewModelBase<MouseProfile>
    {
        /// <summary>
        /// The cast holds because the constructor only accepts a MouseCommunication and passes it
        /// to the base.
        /// </summary>
        protected MouseCommunication MouseCommunication => (MouseCommunication)KeyboardMouseCommunication;

        protected MouseParam MouseParam => MouseCommunication.MouseParam;

        public override DEVICE_TYPE ProfileManagementTargetDevice => DEVICE_TYPE.Mouse;

        /// <summary>
        /// MouseCommunication is appended as the last element after the base arguments.
        /// </summary>
        public override object[] ProfileManagementViewModelArgs { get => [.. base.ProfileManagementViewModelArgs, MouseCommunication]; }

        public override string HeaderHelpText => string.Format(StringResources.STR_HELP_PROFILE_MOUSE, StringResources.STR_BUTTON_ASSIGNMENT_SETTINGS, StringResources.STR_MOUSE_PERFORMANCE_SETTINGS);

        /// <summary>
        /// Profiles come from MouseProfileCollection.Current, and the page shown first is the key
        /// setting page.
        /// </summary>
        internal MouseViewModelBase(MainViewModel mainViewModel, MouseCommunication mouseCommunication) : base(mainViewModel, mouseCommunication, MouseProfileCollection.Current)
        {
            CurrentPageViewModel = nameof(MouseKeySettingViewModel);
        }

        /// <summary>
        /// 保存コマンド送信時の処理
        /// </summary>
        protected override void SendingSaveCommand()
        {
            // After the base step, the device UI is disabled; the returned task is not awaited.
            base.SendingSaveCommand();

            // デバイスUIを無効化する
            MainViewModel.TaskUiDisableAsync();
        }


        /// <summary>
        /// ハンドラー検知時にパラメータを設定する
        /// </summary>
        /// <param name="packet">パケット</param>
        protected override void SetValue(KeyboardMousePacket packet)
        {
            base.SetValue(packet);

            // コマンドごとの処理
            switch ((MOUSE_COMMAND)packet.CommandIndex)
            {
                // Only the name is saved, and only for the profile whose number equals the
                // packet's high byte.
                case MOUSE_COMMAND.SET_PROFILE_NAME:                        // プロファイル名変更
                    // profileNameのみ保存
                    _ = Application.Current.Dispatcher.InvokeAsync(() =>
                    {
                        SaveProfile(Profiles.FirstOrDefault(p => (byte)p.Profile == packet.Packet.HighByte), nameof(MouseProfile.ProfileName));
                    });
                    break;
                // The current profile is recorded here so that a later profile-number notification
                // can be compared against it.
                case MOUSE_COMMAND.GET_DEVICE_INFOMATION:
                    // プロファイル変動検知用に現在のプロファイルを保持する
                    BeforeNotifyProfile = KeyboardMouseCommunication.CurrentProfile;
                    break;
                // Acts only while the wireless status is CONNECT. The switch itself runs later on
                // the UI thread.
                case MOUSE_COMMAND.NOTIFY_CURRENT_PROFILE_NUMBER:
                    // レシーバー接続時のみ
                    if (MouseParam.wirelessMouseStatus.RfStatus == RF_STATUS.CONNECT)
                    {
                        Application.Current.Dispatcher.InvokeAsync(()
                        => NotifyCurrentProfileNumber(MouseParam.Profile));
                    }
                    break;
                case MOUSE_COMMAND.SAVE_TO_PROFILE:                         // プロファイル保存
                    // A save-to-profile reply completes the pending save.
                    OnSaveCompleted();
                    break;
            }
        }


        /// <summary>
        /// プロパティ変更通知
        /// </summary>
        /// <typeparam name="PropertyType">プロパティの型</typeparam>
        /// <typeparam name="ParamElementType">Paramの要素データ型</typeparam>
        /// <param name="current">現在の値</param>
        /// <param name="newValue">変更後の値</param>
        /// <param name="profilePropertyName">プロパティ名</param>
        /// <param name="profileElementPropertyName">プロファイル要素のプロパティ名</param>
        /// <param name="paramElement">変更通知するプロパティ名対応のKeyboardMouseProfileParam</param>
        /// <param name="paramPropertyName">変更通知に含めるプロパティ名</param>
        /// <param name="paramElementPropertyName">Param要素のプロパティ名</param>
        /// <param name="command">送信するコマンド</param>
        /// <param name="packetOfLowbyte">(指定する場合) マウス・キーボード情報取得通知に変更通知する場合のパケットのローバイト</param>
        /// <param name="caller">呼び出し元のメンバー名</param>
        /// <returns>プロパティ値が変更されたかどうか</returns>
        protected bool SetProfileProperty<PropertyType, ParamElementType>(ref PropertyType? current, PropertyType? newValue, string profilePropertyName, string? profileElementPropertyName, KeyboardMouseProfileParam<ParamElementType, MouseProfile> paramElement, string paramPropertyName, string paramElementPropertyName, MOUSE_COMMAND command, byte packetOfLowbyte = default, [CallerMemberName] string? caller = null) where ParamElementType : IKeyboardMouseParamElement, IEquatable<ParamElementType>, new()
        {
            // Forwards to the generic overload with the command widened to ushort; packetOfLowbyte
            // defaults to 0.
            return SetProfileProperty(ref current, newValue, profilePropertyName, profileElementPropertyName, paramElement, paramPropertyName, paramElementPropertyName, (ushort)command, packetOfLowbyte, caller);
        }

        /// <summary>
        /// プロファイル番号の設定
        /// </summary>
        /// <param name="profile">プロファイル番号</param>
        /// <param name="doSend">デバイスへ送信するか</param>
        protected override void SetCurrentProfileNumber(PROFILE profile, bool doSend = true)
        {
            // 情報の保持
            MouseParam.deviceInformation.CurrentProfileNo = profile;

            // With doSend false only the locally held number changes; nothing is logged or sent.
            if (doSend)
            {
                // プロファイル番号変更をログに記録する
                Logger.Current.MouseSetting(Logger.TRIGGER_CHANGING, MouseSettingItem.profileStatus, MouseParam, PROFILE.ONE);
                // 送信する
                MouseCommunication.Send(MOUSE_COMMAND.SET_PROFILE_NUMBER, PROFILE.ONE);
            }
        }


        /// <summary>
        /// 現在の設定からプロファイルを作成する
        /// </summary>
        /// <param name="profile">プロファイル番号</param>
        /// <returns>現在の設定からプロファイルを作ったプロファイル</returns>
        protected override MouseProfile MakeProfile(PROFILE profile)
        {
            // Each part is a DeepCopy of MouseParam's entry for the requested profile. Version is
            // taken from the executing assembly and may be null.
            var profileData = new MouseProfile()
            {
                Profile = profile,
                ProfileFunction = MouseParam.profileFunction.GetValueOrNewValue(profile).DeepCopy(),
                KeyAssignSettings = MouseParam.buttonsKeyInfo.GetValueOrNewValue(profile).DeepCopy(),
                ProfileName = MouseParam.profileName.GetValueOrNewValue(profile).DeepCopy(),
                Version = System.Reflection.Assembly.GetExecutingAssembly()?.GetName()?.Version?.ToString(),
                Model = MouseCommunication.JsonModelString
            };
            return profileData;
        }

        /// <summary>
        /// プロパティのプロファイルに値を設定する
        /// </summary>
        /// <param name="property">設定対象プロパティ情報</param>
        /// <param name="source">設定元のMousePrifileオブジェクト</param>
        /// <param name="dest">設定先のMousePrifileオブジェクト</param>
        /// <param name="innerProperty">設定する内部プロパティ名(nullの場合はデータ全体)</param>
        protected override void SetProfileParam(PropertyInfo property, MouseProfile source, MouseProfile dest, string? innerProperty = null)
        {
            // The base always receives a null inner property, whatever was passed in; the two
            // cases below then apply innerProperty themselves.
            base.SetProfileParam(property, source, dest, null);

            switch (property.Name)
            {
                case nameof(MouseProfile.ProfileFunction):
                    {
                        // ProfileFunction
                        if (property.GetValue(source) is not MouseParam.ProfileFunctionElement srcValue)
                            break;

                        if (property.GetValue(dest) is not MouseParam.ProfileFunctionElement destValue)
                            break;

                        destValue.SetParam(srcValue);
                        // The MouseParam entry is chosen by source.Profile, not dest.Profile.
                        MouseCommunication.MouseParam.profileFunction[source.Profile].SetParam(srcValue);
                    }
                    break;
                case nameof(MouseProfile.KeyAssignSettings):
                    {
                        // KeyAssignSettings
                        if (property.GetValue(source) is not MouseParam.KeyInformations srcValue)
                            break;

                        if (property.GetValue(dest) is not MouseParam.KeyInformations destValue)
                            break;

                        // Runs once per button. The dest and MouseParam indexers expect every
                        // source key to exist in them.
                        foreach (var data in srcValue)
                        {
                            // 内部プロパティがNullはデータまるごと
                            if (string.IsNullOrEmpty(innerProperty))
                            {
                                // With no inner property, the whole element is copied into both
                                // dest and the device table.
                                destValue[data.Key].SetParam(data.Value);
                                MouseCommunication.MouseParam.buttonsKeyInfo[source.Profile][data.Key].SetParam(data.Value);
                            }
                            else
                            {
                                // データの特定のパラメータだけをプロファイルに設定
                                var propInfo = typeof(MouseParam.KeyInfoElement).GetProperty(innerProperty)!;
                                propInfo.SetValue(destValue[data.Key], propInfo.GetValue(data.Value));
                                propInfo.SetValue(MouseCommunication.MouseParam.buttonsKeyInfo[source.Profile][data.Key], propInfo.GetValue(data.Value));
                            }
                        }
                    }
                    break;
            }
        }

    }
}
