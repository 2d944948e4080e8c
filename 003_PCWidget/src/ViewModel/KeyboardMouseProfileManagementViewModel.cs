/*
 * Drives a dialog that renames, recolors, imports and exports the profiles of either a keyboard or
 * a mouse. The device is chosen from the communication object handed to the constructor. Most
 * operations start from a command or a dialog callback: they lock the UI, attach handlers to the
 * communication's HID events and send requests. The operation then finishes in one of those
 * handlers, which detaches them, unlocks the UI and reports the outcome. The fields
 * importingProfile, isDiffLanguage and filePath carry state from the start of an operation to its
 * handlers, so overlapping operations would overwrite each other's state. Keyboard export reads
 * the profile and then requests the macro keys one at a time before writing the JSON file, while
 * mouse export writes once the profile has been read.
 */
using Microsoft.Win32;
using PCWidget.Communication;
using PCWidget.Model;
using PCWidget.Properties;
using PCWidget.Utility;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
#pragma warning disable CS0067
namespace PCWidget.ViewModel
{
    /// <summary>プロファイル管理ウィンドウのViewModel</summary>
    internal class KeyboardMouseProfileManagementViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Holds the KeyboardCommunication or MouseCommunication found among the constructor
        /// arguments. Every device-specific switch here goes by its runtime type. If neither was
        /// passed, DialogTargetDevices is the default value and Profiles throws.
        /// </summary>
        private object keyboardMouseCommunication;
        /// <summary>
        /// Target path of a pending export. It is set when the save dialog returns and cleared
        /// after Export runs. In the mouse branch of HidGetProfileCompleted, a non-empty value
        /// means the read was started by an export. An empty value means the LED-color callback
        /// started it, so a save to the profile is sent instead.
        /// </summary>
        private string filePath;
        /// <summary>
        /// Receives the UiEnable and UiDisable calls made by EnableDisableUi. It is only assigned
        /// when a UiEnableDisble is among the constructor arguments.
        /// </summary>
        private UiEnableDisble uiEnableDisable;
        /// <summary>
        /// The profile being imported. It is set before ExcuteImport and read later by
        /// HidDataReceivedForImport and HidSavingForImport when the device replies. It is typed
        /// dynamic so that it can hold a keyboard or a mouse profile.
        /// </summary>
        private dynamic importingProfile;
        private bool isWindowEnabled = true;
        /// <summary>
        /// True when the import file was analyzed as DifferentLanguage. It picks the completion
        /// message in the keyboard import handler and is reset to false only by a Success analysis.
        /// </summary>
        private bool isDiffLanguage;
        /// <summary>
        /// Property names passed to ImportProfile as not to import when a keyboard profile of a
        /// different language is imported. Before that call, the current profile's macros are also
        /// copied onto the imported object.
        /// </summary>
        private static readonly ReadOnlyCollection<string> dontImportLanguageDiffKeyboard =
            new ReadOnlyCollection<string>(
                        new[] { nameof(KeyboardProfile.Macro) });


        /// <remarks>
        /// インポートやエクスポート中のフラグを取得します。
        /// </remarks>
        public static bool IsImportOrExporting { get; private set; }

        /// <remarks>
        /// ウィンドウが有効ならTrue
        /// </remarks>
        public bool IsWindowEnabled
        {
            get => this.isWindowEnabled;
            // EnableDisableUi writes this on the UI thread whenever an operation locks or unlocks
            // the dialog.
            set => this.SetProperty(ref this.isWindowEnabled, value);
        }

        /// <summary>ダイアログの対象デバイス (the communication handed to the constructor)</summary>
        private DEVICE_TYPE DialogTargetDevices => this.keyboardMouseCommunication switch
        {
            KeyboardCommunication => DEVICE_TYPE.Keyboard,
            MouseCommunication => DEVICE_TYPE.Mouse,
            _ => default,
        };

        /// <summary>プロファイル</summary>
        public dynamic Profiles
        {
            get
            {
                // Returns the Current collection of the matching device type. With no device type
                // it throws NotSupportedException, so any member that reads Profiles needs a
                // communication object.
                switch (this.DialogTargetDevices)
                {
                    case DEVICE_TYPE.Keyboard:
                        return KeyboardProfileCollection.Current;
                    case DEVICE_TYPE.Mouse:
                        return MouseProfileCollection.Current;
                    default:
                        throw new NotSupportedException();
                }
            }
        }

        /// <summary>ウィンドウのタイトル文字列</summary>
        public string Title => StringResources.STR_MANAGING_PROFILES;

        private KeyboardMouseProfile selectedProfile;
        /// <summary>選択しているプロファイル</summary>
        public KeyboardMouseProfile SelectedProfile
        {
            get => this.selectedProfile;
            set => this.SetProperty(ref this.selectedProfile, value);
        }

        /// <summary>タイトルの隣にあるヘルプボタンに表示する文言</summary>
        public string TitleHelpString
        {
            get
            {
                // Formats the device's help text with the names of its settings screens: three
                // names for the keyboard, two for the mouse. Without a device it returns an empty
                // string rather than throwing as Profiles does.
                switch (this.DialogTargetDevices)
                {
                    case DEVICE_TYPE.Keyboard:
                        return string.Format(StringResources.STR_HELP_PROFILE_KEYBOARD_MANAGEMENT,
                                             StringResources.STR_KEY_ASSIGNMENT_SETTINGS,
                                             StringResources.STR_KEYBOARD_PERFORMANCE_SETTINGS,
                                             StringResources.STR_ILLUMINATION_SETTINGS);
                    case DEVICE_TYPE.Mouse:
                        return string.Format(StringResources.STR_HELP_PROFILE_MOUSE_MANAGEMENT,
                                             StringResources.STR_BUTTON_ASSIGNMENT_SETTINGS,
                                             StringResources.STR_MOUSE_PERFORMANCE_SETTINGS);
                    default:
                        break;
                }

                return string.Empty;
            }
        }

        private RelayCommand closeWindowCommand;
        /// <summary>ウィンドウを閉じるボタンを押したときにかかるコマンド</summary>
        public RelayCommand CloseWindowCommand
        {
            // Created on first read and reused. It reports Result true with
            // DialogCallbackParam.Close before setting CloseWindow.
            get => this.closeWindowCommand ??
                   (this.closeWindowCommand = new RelayCommand(_ =>
                   {
                       this.Result = true;
                       this.CallbackParam = DialogCallbackParam.Close;
                       this.CloseWindow = true;
                   }));
        }

        private object[] viewModelArgs;

        /// <summary>
        /// Arguments for the dialog opened next, set by the rename and LED-color commands before
        /// they assign their callback.
        /// </summary>
        public object[] ViewModelArgs
        {
            get => this.viewModelArgs;
            set => this.SetProperty(ref this.viewModelArgs, value);
        }

        private RelayCommand editProfileNameCommand;

        /// <summary>プロファイル名編集ボタンを押したときにかかるコマンド</summary>
        public RelayCommand EditProfileNameCommand
        {
            get
            {
                // Stores the clicked item as the dialog argument and as the selected profile, then
                // assigns the callback. The rename result comes back through
                // OnProfileRenameButtonCallback.
                return this.editProfileNameCommand ?? (this.editProfileNameCommand = new RelayCommand(o =>
                {
                    this.ViewModelArgs = new[] { o };
                    this.SelectedProfile = o as KeyboardMouseProfile;
                    this.ProfileRenameButtonCallback = this.OnProfileRenameButtonCallback;
                }));
            }
        }

        /// <summary>
        /// A new command is built on each read of this property. A parameter that is not a
        /// KeyboardMouseProfile selects null.
        /// </summary>
        public RelayCommand SelectItemCommand => new RelayCommand(o => this.SelectedProfile = o as KeyboardMouseProfile);

        /// <summary>「名前変更」ダイアログ表示時にViewModel間でやり取りするために設定されたイベントハンドラ。</summary>
        public Action<bool?, DialogCallbackParam, object> ProfileRenameButtonCallback
        {
            get => this.profileRenameButtonCallback;
            set => this.SetProperty(ref this.profileRenameButtonCallback, value);
        }

        private Action<bool?, DialogCallbackParam, object> profileRenameButtonCallback;

        /// <summary>
        /// Only a true result writes the new name (the object argument cast to string) into the
        /// selected profile and sends it to the device. A false or null result skips that, but the
        /// callback is still cleared and the Profiles change is still raised.
        /// </summary>
        private void OnProfileRenameButtonCallback(bool? result, DialogCallbackParam callbackParam, object o)
        {
            if (result.HasValue && result.Value)
            {
                this.SelectedProfile.ProfileName.ProfileName = o as string;
                switch (this.keyboardMouseCommunication)
                {
                    // Keyboard rename takes two round trips. The SET_PROFILE_NAME reply is caught
                    // in HidDataReceived, which then sends SET_SAVE_PROFILE_INFO for the same
                    // slot. This path neither locks the UI nor attaches an error handler.
                    case KeyboardCommunication communication:
                        {
                            communication.HidDataReceived += this.HidDataReceived;

                            // The name is copied into the device parameter block for this profile
                            // slot, and its position is reset before the send.
                            communication.KeyboardParam.profileName[this.selectedProfile.Profile].SetParam(this.selectedProfile.ProfileName);
                            communication.KeyboardParam.profileName[this.selectedProfile.Profile].ResetPosition();
                            communication.Send(KEYBOARD_COMMAND.SET_PROFILE_NAME, this.selectedProfile.Profile);
                        }
                        break;
                    case MouseCommunication communication:
                        {
                            // The mouse rename locks the UI first. The first reply on
                            // HidDataReceived, or an error on HidError that is not one of the
                            // ignored PROHIBITED_* results, detaches the handlers and unlocks it.
                            this.EnableDisableUi(false);
                            communication.HidDataReceived += this.HidDataReceived;
                            communication.HidError += this.HidError;
                            communication.MouseParam.profileName[this.selectedProfile.Profile].SetParam(this.selectedProfile.ProfileName);
                            communication.MouseParam.profileName[this.selectedProfile.Profile].ResetPosition();
                            communication.Send(MOUSE_COMMAND.SET_PROFILE_NAME, this.selectedProfile.Profile, 0x00000000, (BUTTONS)0x00);
                        }
                        break;
                }
            }

            // The callback is reset to null whatever the result, so EditProfileNameCommand must
            // assign it again before the next rename.
            this.ProfileRenameButtonCallback = null;
            this.RaisePropertyChanged(nameof(this.Profiles));
        }

        /// <summary>
        /// Completion handler for ExcuteImport. For the keyboard, the SET_SAVE_PROFILE_INFO reply
        /// ends the import and other commands are ignored. For the mouse, each SET_PROFILE_NAME
        /// reply copies the importing profile's name into the local profile in the reply's slot,
        /// and SAVE_TO_PROFILE ends the import.
        /// </summary>
        private void HidDataReceivedForImport(object sender, HidDataEventArgs e)
        {
            switch (sender)
            {
                case KeyboardCommunication keyboardCommunication:
                    switch ((KEYBOARD_COMMAND)e.Packet.CommandIndex)
                    {
                        case KEYBOARD_COMMAND.SET_SAVE_PROFILE_INFO:
                            keyboardCommunication.HidDataReceived -= this.HidDataReceivedForImport;
                            keyboardCommunication.HidError -= this.HidErrorForImport;
                            // The imported profile is written into the collection and selected
                            // only now, after the device has answered the save.
                            this.Profiles.Import(this.importingProfile);
                            this.SelectedProfile = this.importingProfile;
                            this.EnableDisableUi(true);
                            // The different-language message can only appear for keyboard imports,
                            // since the mouse branch never reads isDiffLanguage.
                            if (this.isDiffLanguage)
                            {
                                this.ShowMessageDialog(
                                        new StandardMessageDialogMessageArgs(
                                                StringResources.STR_MSG_SINGLE_PROFILE_IMPORT_COMPLETE_DIFF_MODEL,
                                                nameof(StringResources.STR_MSG_SINGLE_PROFILE_IMPORT_COMPLETE_DIFF_MODEL)),
                                        MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.OK);

                            }
                            else
                            {
                                this.ShowMessageDialog(
                                        new StandardMessageDialogMessageArgs(
                                                StringResources.STR_MSG_SINGLE_PROFILE_IMPORT_COMPLETE,
                                                nameof(StringResources.STR_MSG_SINGLE_PROFILE_IMPORT_COMPLETE)),
                                        MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.OK);
                            }
                            break;
                    }

                    break;

                case MouseCommunication mouseCommunication:
                    switch ((MOUSE_COMMAND)e.Packet.CommandIndex)
                    {
                        case MOUSE_COMMAND.SET_PROFILE_NAME:
                            {
                                // Matches by slot, because the reply's HighByte holds the profile
                                // number. If no profile matches, nothing is renamed.
                                var profile = MouseProfileCollection.Current.FirstOrDefault(p => (byte)p.Profile == e.Packet.Packet.HighByte);
                                if (profile != null)
                                {
                                    profile.ProfileName.SetParam(this.importingProfile.ProfileName);
                                }
                            }

                            break;
                        case MOUSE_COMMAND.SAVE_TO_PROFILE:
                            mouseCommunication.HidDataReceived -= this.HidDataReceivedForImport;
                            mouseCommunication.HidError -= this.HidErrorForImport;
                            mouseCommunication.HidSaving -= this.HidSavingForImport;
                            this.Profiles.Import(this.importingProfile);
                            this.SelectedProfile = this.importingProfile;
                            this.EnableDisableUi(true);
                            this.ShowMessageDialog(
                                    new StandardMessageDialogMessageArgs(
                                            StringResources.STR_MSG_SINGLE_PROFILE_IMPORT_COMPLETE,
                                            nameof(StringResources.STR_MSG_SINGLE_PROFILE_IMPORT_COMPLETE)),
                                    MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.OK);

                            break;
                    }

                    break;
            }
        }

        /// <summary>
        /// Reply handler for rename, LED save and keyboard export. For the keyboard,
        /// SET_PROFILE_NAME continues the rename, the ten GET_MACRO_KEY_DATA replies continue the
        /// export's macro walk, and other commands are ignored. For the mouse, any reply ends the
        /// operation by detaching the handlers and unlocking the UI.
        /// </summary>
        private void HidDataReceived(object sender, HidDataEventArgs e)
        {
            switch (sender)
            {
                case KeyboardCommunication communication:
                    switch (e.Packet.CommandIndex)
                    {
                        case (ushort)KEYBOARD_COMMAND.SET_PROFILE_NAME:
                            // The handler is detached before SET_SAVE_PROFILE_INFO is sent, so
                            // that command's reply is not handled here.
                            communication.HidDataReceived -= this.HidDataReceived;
                            // profileInfo for the slot is reset and then set for the ProfileName
                            // element only, before the save-info command is sent.
                            communication.KeyboardParam.profileInfo.ResetParam(this.selectedProfile.Profile);
                            communication.KeyboardParam.profileInfo.SetProfileParam(this.selectedProfile.Profile, nameof(KeyboardParam.ProfileInfoElement.ProfileName), null);
                            communication.Send(KEYBOARD_COMMAND.SET_SAVE_PROFILE_INFO, this.selectedProfile.Profile);
                            break;
                        case (ushort)KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_01:
                        case (ushort)KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_02:
                        case (ushort)KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_03:
                        case (ushort)KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_04:
                        case (ushort)KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_05:
                        case (ushort)KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_06:
                        case (ushort)KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_07:
                        case (ushort)KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_08:
                        case (ushort)KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_09:
                        case (ushort)KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_10:
                            // The device's reply is held in KeyboardParam.macroKeyInfo, and its
                            // MacroKeyData is copied into the selected profile's Macro entry for
                            // the key derived from the command index. The walk goes on with the
                            // command 0x0100 above the reply's command index. If SelectedProfile
                            // is not a KeyboardProfile, nothing further is sent.
                            if (this.SelectedProfile is KeyboardProfile keyboardProfile)
                            {
                                keyboardProfile.Macro[KeyboardParam.MacroKeyInfo.GetMacroKeyFromCommandIndex(e.Packet.CommandIndex)].MacroKeyData
                                    .SetParam(communication.KeyboardParam.macroKeyInfo[keyboardProfile.Profile][KeyboardParam.MacroKeyInfo.GetMacroKeyFromCommandIndex(e.Packet.CommandIndex)].MacroKeyData);
                                this.StartGetMacroKeyData((KEYBOARD_COMMAND)(ushort)(e.Packet.CommandIndex + 0x0100), e.Packet.Packet);
                            }

                            break;

                    }

                    break;
                case MouseCommunication communication:
                    communication.HidDataReceived -= this.HidDataReceived;
                    communication.HidError -= this.HidError;
                    this.EnableDisableUi(true);
                    break;
            }
        }

        private RelayCommand editLEDColorCommand;
        /// <summary>LEDカラー編集ボタンを押したときにかかるコマンド</summary>
        public RelayCommand EditLEDColorCommand
        {
            get
            {
                // Passes both the profile and the communication object to the LED dialog. Its
                // result arrives in OnMouseLEDColorChangedButtonCallback.
                return this.editLEDColorCommand ?? (this.editLEDColorCommand = new RelayCommand(o =>
                {
                    this.ViewModelArgs = new[] { o, this.keyboardMouseCommunication };
                    this.SelectedProfile = o as KeyboardMouseProfile;
                    this.LEDColorChangeButtonCallback = this.OnMouseLEDColorChangedButtonCallback;

                }));
            }
        }

        /// <summary>LEDカラー変更ダイアログ表示時にViewModel間でやり取りするために設定されたイベントハンドラ。</summary>

        public Action<bool?, DialogCallbackParam, object> LEDColorChangeButtonCallback
        {
            get => this.ledColorChangeButtonCallback;
            set => this.SetProperty(ref this.ledColorChangeButtonCallback, value);
        }

        private Action<bool?, DialogCallbackParam, object> ledColorChangeButtonCallback;

        /// <summary>
        /// Any non-null result, true or false, saves the current settings to the selected mouse
        /// profile. A null result, a null selection or a keyboard communication only clears the
        /// callback. A profile already read from the device is saved at once with SAVE_TO_PROFILE.
        /// Otherwise it is read first with StartGetProfile, and HidGetProfileCompleted sends the
        /// save because no export path is pending.
        /// </summary>
        private void OnMouseLEDColorChangedButtonCallback(bool? result, DialogCallbackParam callbackParam, object o)
        {
            if (result.HasValue)
            {
                if (this.selectedProfile != null)
                {
                    if (this.keyboardMouseCommunication is MouseCommunication communication)
                    {
                        this.EnableDisableUi(false);
                        // HidError is attached before either request, so a failure detaches the
                        // handlers and unlocks the UI.
                        communication.HidError += this.HidError;
                        if (this.selectedProfile.IsRead)
                        {
                            communication.HidDataReceived += this.HidDataReceived;
                            communication.Send(MOUSE_COMMAND.SAVE_TO_PROFILE, this.selectedProfile.Profile, 0x00000000,
                                               (BUTTONS)0x00);
                        }
                        else
                        {
                            communication.HidGetProfileCompleted += this.HidGetProfileCompleted;
                            communication.StartGetProfile(this.selectedProfile.Profile);
                        }
                    }
                }
            }

            this.LEDColorChangeButtonCallback = null;
        }

        private RelayCommand importProfileCommand;

        private RelayCommand exportProfileCommand;
        /// <summary>プロファイルのインポートボタンを押した時に呼ばれるコマンド</summary>
        public RelayCommand ImportProfileCommand
        {
            get => this.importProfileCommand ?? (this.importProfileCommand =
                       new RelayCommand(this.ImportProfileExecute));
        }

        /// <summary>プロファイルのエクスポートボタンを押した時に呼ばれるコマンド</summary>
        public RelayCommand ExportProfileCommand => this.exportProfileCommand ?? (this.exportProfileCommand =
                                                        new RelayCommand(this.ExportProfileExecute));
        /// <summary>コンストラクタ</summary>
        /// <param name="args">KeyboardCommunication、または、MouseCommunicationが入っています。</param>
        public KeyboardMouseProfileManagementViewModel(params object[] args)
        {
            // Arguments are matched by runtime type in any order. Unknown types are ignored, and a
            // later argument of the same kind overwrites an earlier one.
            for (var i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case KeyboardMouseProfile temp:
                        this.selectedProfile = temp;
                        break;
                    case KeyboardCommunication _:
                    case MouseCommunication _:
                        this.keyboardMouseCommunication = args[i];
                        break;
                    case UiEnableDisble _:
                        this.uiEnableDisable = (UiEnableDisble)args[i];
                        break;
                }
            }
        }

        private void ImportProfileExecute(object parameter)
        {
            // Only the file dialog is shown here. The chosen file is handled in
            // OnDummyWindowCallback, which receives the dialog result together with the dialog.
            var ofd = new OpenFileDialog()
            {
                Title = StringResources.STR_PROFILE_IMPORT,
                DefaultExt = "json",
                Filter = "JSON file (*.json)|*.json|All files (*.*)|*.*",
                Multiselect = false
            };

            this.ShowFileDialog(ofd);
        }

        private void ExportProfileExecute(object parameter)
        {
            // The suggested file name is the selected profile's name plus .json, so a selected
            // profile must exist. As with import, the result comes back through
            // OnDummyWindowCallback.
            var sfd = new SaveFileDialog()
            {
                Title = StringResources.STR_PROFILE_EXPORT,
                FileName = this.SelectedProfile.ProfileName.ProfileName + ".json",
                DefaultExt = "json",
                Filter = "JSON file (*.json)|*.json|All files (*.*)|*.*"
            };

            this.ShowFileDialog(sfd);
        }

        /// <summary>
        /// Receives file dialog results as a Tuple of the dialog result and the dialog. Nothing
        /// happens unless the result is true and a file name was chosen. The dialog's type then
        /// picks import or export.
        /// </summary>
        protected override void OnDummyWindowCallback(bool? result, DialogCallbackParam param, object o)
        {
            base.OnDummyWindowCallback(result, param, o);
            if (o is Tuple<bool?, FileDialog> tuple)
            {
                if (tuple.Item1 == true && !string.IsNullOrEmpty(tuple.Item2.FileName))
                {
                    if (tuple.Item2 is OpenFileDialog ofd)
                    {
                        try
                        {
                            // The overwrite confirmation appears if either registry flag is set.
                            // Its result and check-box state are read right after the call through
                            // StandardDialogResult and StandardDialogExParam.
                            if (RegistryData.CanDisplayKeyboardMouseProfileOverwriteCheckDialog ||
                                RegistryData.CanDisplayKeyboardMouseProfileOverwriteWarningDialog)
                            {
                                this.ShowMessageDialog(
                                        new StandardMessageDialogMessageArgs(
                                                StringResources.STR_CONFIRM_OVERWRITE_PROFILE_WITH_WARNING,
                                                nameof(StringResources.STR_CONFIRM_OVERWRITE_PROFILE_WITH_WARNING)),
                                        MessageBoxButton.OKCancel,
                                        MessageBoxImage.None,
                                        MessageBoxResult.Cancel,
                                        new StandardMessageDialogCheckBoxArgs(
                                                StringResources.STR_DO_NOT_SHOW, false));

                            }

                            if (this.StandardDialogExParam is StandardMessageDialogCheckBoxArgs checkBoxArgs)
                            {

                                // Checking the do-not-show box clears both flags, so later imports
                                // skip the confirmation. Leaving it unchecked sets both.
                                RegistryData.CanDisplayKeyboardMouseProfileOverwriteCheckDialog = !checkBoxArgs.Value;
                                RegistryData.CanDisplayKeyboardMouseProfileOverwriteWarningDialog = !checkBoxArgs.Value;
                            }

                            // The import proceeds only if StandardDialogResult is true. Cancel,
                            // which is the default button, stops here.
                            if (this.StandardDialogResult == true)
                            {
                                // The matching communication's CompareModel is handed to the
                                // analysis as the model check. It stays null if neither type
                                // matches.
                                Func<string, string, ImportExportResult> func = null;
                                switch (this.keyboardMouseCommunication)
                                {
                                    case MouseCommunication communication:
                                        func = communication.CompareModel;
                                        break;
                                    case KeyboardCommunication communication:
                                        func = communication.CompareModel;
                                        break;
                                }

                                // The analysis runs against the selected profile's slot and
                                // returns the parsed profile through obj. The dynamic result is
                                // cast to ImportExportResult to pick the branch.
                                switch ((ImportExportResult)this.Profiles.AnalyzeImportJsonFile(ofd.FileName, this.SelectedProfile.Profile, out object obj, func))
                                {
                                    case ImportExportResult.Success:
                                        {
                                            this.isDiffLanguage = false;
                                            this.importingProfile = obj;
                                            this.ExcuteImport(this.importingProfile);
                                        }

                                        break;
                                    // DifferentModel, NoSupportedVersion, Unexpected and any other
                                    // value end with the same error message. The UI has not been
                                    // locked at this point.
                                    case ImportExportResult.DifferentModel:
                                    case ImportExportResult.NoSupportedVersion:
                                    case ImportExportResult.Unexpected:
                                    default:
                                        this.ShowMessageDialog(
                                                new StandardMessageDialogMessageArgs(
                                                        StringResources.STR_ERROR_PROFILE_IMPORT_OTHER_ERROR,
                                                        nameof(StringResources.STR_ERROR_PROFILE_IMPORT_OTHER_ERROR)),
                                                MessageBoxButton.OK, MessageBoxImage.Error);
                                        break;
                                    case ImportExportResult.DifferentLanguage:
                                        // A keyboard profile from a different language is imported
                                        // with the current profile's macros, preset, preset
                                        // lighting info and custom colors in place of its own,
                                        // each taken through DeepCopy.
                                        this.isDiffLanguage = true;
                                        if (obj is KeyboardProfile importObj &&
                                            this.SelectedProfile is KeyboardProfile selectedProfile)
                                        {
                                            importObj.Macro =
                                                    selectedProfile.Macro.DeepCopy();
                                            importObj.CurrentPreset = selectedProfile.CurrentPreset;
                                            importObj.PresetLightingEffectInfo =
                                                    selectedProfile.PresetLightingEffectInfo.DeepCopy();
                                            importObj.CustomColorSettings =
                                                    selectedProfile.CustomColorSettings.DeepCopy();
                                            // Keys that the imported layout assigns to a macro key
                                            // get back the current profile's setting for that key,
                                            // in both the normal and the Fn layer.
                                            SetAvoidMacroAssignedKeys(selectedProfile.KeyAssignSettings,
                                                                      importObj.KeyAssignSettings);
                                            SetAvoidMacroAssignedKeys(selectedProfile.WithFnKeyAssignSettings,
                                                                      importObj.WithFnKeyAssignSettings);
                                            this.importingProfile = importObj;
                                            // Macro is excluded from ImportProfile, and true is
                                            // passed as the extra object.
                                            this.ExcuteImport(importObj, dontImportLanguageDiffKeyboard, true);
                                        }
                                        else
                                        {
                                            // A mouse profile, or a file and selection that are
                                            // not both keyboard profiles, reaches this error
                                            // instead.
                                            this.ShowMessageDialog(new StandardMessageDialogMessageArgs(
                                                                           StringResources.STR_ERROR_PROFILE_IMPORT_OTHER_ERROR,
                                                                           nameof(StringResources
                                                                                          .STR_ERROR_PROFILE_IMPORT_OTHER_ERROR)),
                                                                   MessageBoxButton.OK, MessageBoxImage.Error);
                                        }

                                        break;

                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // An exception during analysis or at the start of the import is
                            // logged. The UI is unlocked in case ExcuteImport had already locked
                            // it, and the generic import error is shown.
                            Logger.Current.Exception(e);
                            this.EnableDisableUi(true);
                            this.ShowMessageDialog(new StandardMessageDialogMessageArgs(
                                                           StringResources.STR_ERROR_PROFILE_IMPORT_OTHER_ERROR,
                                                           nameof(StringResources.STR_ERROR_PROFILE_IMPORT_OTHER_ERROR)),
                                                   MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    }
                    else if (tuple.Item2 is SaveFileDialog sfd)
                    {
                        // The path is kept in filePath because the file is written later, from a
                        // handler, after the device has been read.
                        this.filePath = sfd.FileName;
                        // A profile not yet read from the device is read first.
                        // HidGetProfileCompleted continues the export for either device.
                        if (!this.SelectedProfile.IsRead)
                        {
                            switch (this.keyboardMouseCommunication)
                            {
                                case KeyboardCommunication communication:
                                    this.EnableDisableUi(false);
                                    communication.HidGetProfileCompleted += this.HidGetProfileCompleted;
                                    communication.HidError += this.HidError;
                                    communication.StartGetProfile(this.SelectedProfile.Profile);
                                    break;

                                case MouseCommunication communication:
                                    this.EnableDisableUi(false);
                                    communication.HidGetProfileCompleted += this.HidGetProfileCompleted;
                                    communication.HidError += this.HidError;
                                    communication.StartGetProfile(this.SelectedProfile.Profile);
                                    break;
                            }
                        }
                        else
                        {
                            // An already read keyboard profile still needs its macro key data. The
                            // macro walk starts at key 01 for the selected slot and ends with
                            // Export.
                            switch (this.keyboardMouseCommunication)
                            {
                                case KeyboardCommunication communication:
                                    {
                                        this.EnableDisableUi(false);
                                        communication.HidDataReceived += this.HidDataReceived;
                                        communication.HidError += this.HidError;
                                        this.StartGetMacroKeyData(KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_01,
                                                                  new(){HighByte = (byte)this.SelectedProfile.Profile});
                                        break;
                                    }
                                default:
                                    {
                                        // A mouse profile that has already been read is exported
                                        // at once, with no device traffic. filePath is cleared
                                        // afterwards.
                                        this.Export(sfd.FileName, this.SelectedProfile.Profile);
                                        this.filePath = null;
                                        break;
                                    }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>インポートする</summary>
        /// <param name="profile">書き込むプロファイル</param>
        private void ExcuteImport(dynamic profile, IEnumerable<string> notImportProperty = null, object obj = null)
        {
            // Locks the UI, attaches the import handlers and hands the profile to the device's
            // ImportProfile. The handlers are attached before the call so that replies raised once
            // it starts reach them. Completion or failure arrives in HidDataReceivedForImport or
            // HidErrorForImport, which unlock the UI. notImportProperty and obj are passed through
            // unchanged.
            this.EnableDisableUi(false);
            switch (this.keyboardMouseCommunication)
            {
                case MouseCommunication communication:
                    {
                        communication.HidDataReceived += this.HidDataReceivedForImport;
                        communication.HidError += this.HidErrorForImport;
                        // Only the mouse path uses HidSaving. HidSavingForImport applies each
                        // saved packet to the local profile.
                        communication.HidSaving += this.HidSavingForImport;

                        communication.ImportProfile(profile, notImportProperty, obj);
                    }

                    break;
                case KeyboardCommunication communication:
                    {
                        communication.HidDataReceived += this.HidDataReceivedForImport;
                        communication.HidError += this.HidErrorForImport;
                        communication.ImportProfile(profile, notImportProperty, obj);
                    }
                    break;
            }

            // The Profiles change is raised right away, before the device has answered the import.
            this.RaisePropertyChanged(nameof(this.Profiles));
        }

        /// <summary>インポート中に保存されたデータを受け取ったとき呼ばれるコールバック</summary>
        private void HidSavingForImport(object sender, HidDataEventArgs e)
        {
            // Finds the local mouse profile whose slot equals the packet's HighByte and lets it
            // apply the packet together with the importing profile. A packet for an unknown slot
            // is ignored.
            if (sender is MouseCommunication communication)
            {
                var profile = MouseProfileCollection.Current.FirstOrDefault(p => (byte)p.Profile == e.Packet.Packet.HighByte);
                profile?.SetParam(e.Packet, this.importingProfile);
            }
        }

        /// <summary>
        /// For the keyboard, any error ends the import. For the mouse, the listed PROHIBITED_*
        /// results are ignored, which leaves the handlers attached and the UI locked; any other
        /// result ends it. Ending means detaching the import handlers, unlocking the UI and queuing
        /// the error message on the UI thread with InvokeAsync, so the handler does not wait for
        /// the dialog.
        /// </summary>
        private void HidErrorForImport(object sender, HidErrorEventArgs e)
        {
            switch (sender)
            {
                case KeyboardCommunication keyboardCommunication:
                    keyboardCommunication.HidDataReceived -= this.HidDataReceivedForImport;
                    keyboardCommunication.HidError -= this.HidErrorForImport;
                    this.EnableDisableUi(true);
                    Application.Current.Dispatcher.InvokeAsync(() =>
                        this.ShowMessageDialog(
                                new StandardMessageDialogMessageArgs(
                                        StringResources.STR_ERROR_PROFILE_IMPORT_OTHER_ERROR,
                                        nameof(StringResources.STR_ERROR_PROFILE_IMPORT_OTHER_ERROR)),
                                MessageBoxButton.OK, MessageBoxImage.Error)
                            );
                    break;
                case MouseCommunication mouseCommunication:
                    switch (e.Result)
                    {
                        
                        case RESULT.PROHIBITED_WHEN_CONFIG_FILE_LOCKED:
                        case RESULT.PROHIBITED_DURING_PERFORMANCE_MODE_SETTING:
                        case RESULT.PROHIBITED_DURING_LIGHTING_EFFECT_EDIT:
                        case RESULT.PROHIBITED_DURING_LED_EFFECT_PLAYING:
                        case RESULT.PROHIBITED_DURING_MACRO_RECORDING:
                        case RESULT.PROHIBITED_DURING_ISP:
                            break;
                        default:
                            mouseCommunication.HidDataReceived -= this.HidDataReceivedForImport;
                            mouseCommunication.HidError -= this.HidErrorForImport;
                            mouseCommunication.HidSaving -= this.HidSavingForImport;
                            this.EnableDisableUi(true);
                            Application.Current.Dispatcher.InvokeAsync(() =>
                                this.ShowMessageDialog(
                                        new StandardMessageDialogMessageArgs(
                                                StringResources.STR_ERROR_PROFILE_IMPORT_OTHER_ERROR,
                                                nameof(StringResources.STR_ERROR_PROFILE_IMPORT_OTHER_ERROR)),
                                        MessageBoxButton.OK, MessageBoxImage.Error)
                                    );
                            break;
                    }

                    break;
            }
        }

        /// <summary>
        /// Error handler for rename, LED save and export. It detaches all three ordinary handlers
        /// whichever operation is running, since removing a handler that was not attached has no
        /// effect, and then unlocks the UI. The mouse ignores the same PROHIBITED_* results as
        /// HidErrorForImport. No message is shown.
        /// </summary>
        private void HidError(object sender, HidErrorEventArgs e)
        {
            switch (sender)
            {
                case KeyboardCommunication keyboardCommunication:
                    keyboardCommunication.HidDataReceived -= this.HidDataReceived;
                    keyboardCommunication.HidGetProfileCompleted -= this.HidGetProfileCompleted;
                    keyboardCommunication.HidError -= this.HidError;
                    this.EnableDisableUi(true);
                    break;
                case MouseCommunication mouseCommunication:
                    switch (e.Result)
                    {
                        
                        case RESULT.PROHIBITED_WHEN_CONFIG_FILE_LOCKED:
                        case RESULT.PROHIBITED_DURING_PERFORMANCE_MODE_SETTING:
                        case RESULT.PROHIBITED_DURING_LIGHTING_EFFECT_EDIT:
                        case RESULT.PROHIBITED_DURING_LED_EFFECT_PLAYING:
                        case RESULT.PROHIBITED_DURING_MACRO_RECORDING:
                        case RESULT.PROHIBITED_DURING_ISP:
                            break;
                        default:
                            mouseCommunication.HidDataReceived -= this.HidDataReceived;
                            mouseCommunication.HidGetProfileCompleted -= this.HidGetProfileCompleted;
                            mouseCommunication.HidError -= this.HidError;
                            this.EnableDisableUi(true);
                            break;
                    }

                    break;
            }
        }
        private void HidGetProfileCompleted(object sender, HidGetProfileCompletedArgs e)
        {
            switch (sender)
            {
                // After the keyboard profile read, HidDataReceived is attached and the macro walk
                // starts at key 01 for the selected slot. The walk ends with Export in
                // StartGetMacroKeyData.
                case KeyboardCommunication keyboardCommunication:
                    keyboardCommunication.HidGetProfileCompleted -= this.HidGetProfileCompleted;
                    keyboardCommunication.HidDataReceived += this.HidDataReceived;
                    // HidError stays subscribed, so errors during the macro-key reads end the
                    // chain and unlock the UI.
                    this.StartGetMacroKeyData(KEYBOARD_COMMAND.GET_MACRO_KEY_DATA_MACRO_KEY_01, new(){HighByte = (byte)this.SelectedProfile.Profile});

                    break;
                case MouseCommunication mouseCommunication:
                    mouseCommunication.HidGetProfileCompleted -= this.HidGetProfileCompleted;

                    // A pending path means this read was started by an export, which writes the
                    // slot given by the packet's HighByte. Without a path, the read came from the
                    // LED-color callback.
                    if (!string.IsNullOrEmpty(this.filePath))
                    {

                        mouseCommunication.HidError -= this.HidError;
                        this.EnableDisableUi(true);

                        // ファイル選択中に前の処理が終わらなくてUIスレッドで実行しないと失敗するので。
                        Application.Current.Dispatcher.InvokeAsync(() =>
                        {
                            this.Export(this.filePath, (PROFILE)e.Packet.Packet.HighByte);
                            this.filePath = null;
                        });
                    }
                    else
                    {
                        mouseCommunication.HidDataReceived += this.HidDataReceived;
                        // 現在の設定をプロファイルに反映させます。
                        mouseCommunication.Send(MOUSE_COMMAND.SAVE_TO_PROFILE, (PROFILE)e.Packet.Packet.HighByte,
                                                0x00000000, (BUTTONS)0x00);
                    }

                    break;
            }
        }

        /// <summary>プロファイルをファイルにエクスポートする</summary>
        private void Export(string filePath, PROFILE profile)
        {
            // Writes only if the target directory exists; otherwise it logs a file-access error
            // and shows the storage message. A null path also lands there, since
            // GetDirectoryName(null) is null and Directory.Exists(null) is false. The collection's
            // Export result picks the success or the failure message, and any exception is logged
            // and reported as the generic export error.
            try
            {
                if (Directory.Exists(Path.GetDirectoryName(filePath)))
                {
                    if (this.Profiles.Export(filePath, profile))
                    {
                        this.ShowMessageDialog(new StandardMessageDialogMessageArgs(
                                                       StringResources.STR_MSG_SINGLE_PROFILE_EXPORT_COMPLETE,
                                                       nameof(StringResources.STR_MSG_SINGLE_PROFILE_EXPORT_COMPLETE)),
                                               MessageBoxButton.OK, MessageBoxImage.None);

                    }
                    else
                    {
                        this.ShowMessageDialog(new StandardMessageDialogMessageArgs(
                                                       StringResources.STR_ERROR_PROFILE_EXPORT_OTHER_ERROR,
                                                       nameof(StringResources.STR_ERROR_PROFILE_EXPORT_OTHER_ERROR)),
                                               MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
                else
                {
                    Logger.Current.Error("ExportProfileExecute is failed.", ErrorCode.FileAccessError);
                    this.ShowMessageDialog(new StandardMessageDialogMessageArgs(
                                                   StringResources.STR_ERROR_PROFILE_EXPORT_STRAGE,
                                                   nameof(StringResources.STR_ERROR_PROFILE_EXPORT_STRAGE)),
                                           MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            catch (Exception e)
            {
                Logger.Current.Exception(e);
                this.ShowMessageDialog(new StandardMessageDialogMessageArgs(
                                               StringResources.STR_ERROR_PROFILE_EXPORT_OTHER_ERROR,
                                               nameof(StringResources.STR_ERROR_PROFILE_EXPORT_OTHER_ERROR)),
                                       MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <param name="commandIndex">取得するマクロキーデータのコマンド</param>
        /// <param name="packet">HighByteに対象のプロファイルが入っているパケット</param>
        private void StartGetMacroKeyData(KEYBOARD_COMMAND commandIndex, KeyboardMousePacketValue packet)
        {
            // One step of the keyboard export's macro walk. A key whose macro in the selected
            // profile has at least one action is requested from the device, and the walk resumes
            // in HidDataReceived. A key with no actions, or any key when the selection is not a
            // KeyboardProfile, is skipped by calling this method again with the next key. Example:
            // if only keys 02 and 05 have actions, 01 is skipped and 02 is sent. Its reply
            // continues at 03, so 03 and 04 are skipped and 05 is sent. After 05's reply, the
            // remaining keys are skipped until the key is no longer defined.
            if (this.keyboardMouseCommunication is KeyboardCommunication communication)
            {
                var macroKey = KeyboardParam.MacroKeyInfo.GetMacroKeyFromCommandIndex((ushort)commandIndex);
                // Stepping past the last defined MACRO_KEY ends the walk. The handlers are
                // detached, the UI is unlocked, and the export of the slot in packet.HighByte is
                // queued on the UI thread.
                if (Enum.IsDefined(typeof(MACRO_KEY), macroKey))
                {
                    var temp = this.SelectedProfile as KeyboardProfile;
                    if (temp?.Macro.GetValueOrNewValue(macroKey).MacroKeyActionsNumber > 0)
                    {
                        communication.Send(commandIndex, (PROFILE)packet.HighByte);
                    }
                    else
                    {
                        this.StartGetMacroKeyData(
                                KeyboardParam.MacroKeyInfo.ConvertMacroKeyDataCommandFromMacroKey(
                                        (MACRO_KEY)((byte)macroKey + 1), COMMAND.GET), packet);
                    }
                }
                else
                {
                    communication.HidError -= this.HidError;
                    communication.HidDataReceived -= this.HidDataReceived;
                    this.EnableDisableUi(true);

                    // ファイル選択中に前の処理が終わらなくてUIスレッドで実行しないと失敗するので。
                    Application.Current.Dispatcher.InvokeAsync(() =>
                    {
                        this.Export(this.filePath, (PROFILE)packet.HighByte);
                        this.filePath = null;
                    });
                }
            }
        }


        /// <summary>
        /// Runs synchronously on the UI thread through Dispatcher.Invoke, so HID event handlers can
        /// call it. It sets the window's enabled state and the static IsImportOrExporting flag,
        /// which all instances share. It then forwards to uiEnableDisable with the calling method's
        /// name, filled in by CallerMemberName.
        /// </summary>
        private void EnableDisableUi(bool isEnable, [CallerMemberName] string caller = null)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                this.IsWindowEnabled = isEnable;
                if (isEnable)
                {
                    IsImportOrExporting = false;
                    this.uiEnableDisable.UiEnable(caller);
                }
                else
                {
                    IsImportOrExporting = true;
                    this.uiEnableDisable.UiDisable(caller);
                }
            });
        }

        /// <summary>
        /// For each key in dst that is assigned to a macro key, copies src's setting for the same
        /// key over it. Keys missing from src keep their macro assignment. Example: if the imported
        /// layout maps key A to a macro and the current profile maps A to a plain key, A ends up
        /// with the current profile's setting.
        /// </summary>
        private static void SetAvoidMacroAssignedKeys(KeyboardParam.KeySettingInfoElement src,
                                                      KeyboardParam.KeySettingInfoElement dst)
        {
            foreach (var keyValuePair in dst)
            {
                if (keyValuePair.Value.KeyType == USER_KEY_TYPE.MACRO_KEY && src.ContainsKey(keyValuePair.Key))
                {
                    keyValuePair.Value.SetParam(src[keyValuePair.Key]);
                }
            }
        }
    }
}
