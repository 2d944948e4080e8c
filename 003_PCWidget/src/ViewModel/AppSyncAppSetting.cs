/*
 * Holds one App Sync entry, which links an application to mouse, keyboard and headset profiles and
 * to per-model monitor picture presets. Each public setter writes the choice into saveData and
 * then calls AppSyncData.SetAppProfile. The application comes from a file dialog, a dropped path
 * or a saved JSON record, and all three go through SetAppSync. A .lnk file is read through the
 * WScript.Shell COM object, and a shortcut that runs Update.exe with --processStart is handled as
 * an Electron app: AppPath becomes its icon path and AppExePath the launched exe name. Device
 * names and the monitor list are copied from AppSyncData's static current state by
 * CheckConnectedDevice.
 */
#nullable enable

using Microsoft.CSharp.RuntimeBinder;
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
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using Microsoft.Win32;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// Dialogs come from DummyWindowOpenerBase: file dialog results return through
    /// OnDummyWindowCallback, and DeleteAppSync reads StandardDialogResult straight after
    /// ShowMessageDialog.
    /// </summary>
    public sealed class AppSyncAppSetting : DummyWindowOpenerBase
    {
        /// <summary>
        /// アプリケーションのショートカットリンク情報（Electronを含む）
        /// </summary>
        public class ShortcutLinkInfo
        {
            /// <summary>
            /// Only path is set here. CheckElectronShortcut fills the Electron fields for a
            /// shortcut, and SetAppSync fills them for a reloaded Electron entry.
            /// </summary>
            public ShortcutLinkInfo(string? filePath)
            {
                path = filePath;
            }

            /// <summary>
            /// ショートカットのパス（Electronの場合はショートカットの起動コマンド）
            /// </summary>
            public string? path = null;

            /// <summary>
            /// Electronかどうか
            /// </summary>
            public bool isElectronLink = false;

            /// <summary>
            /// Electronのショートカットパス（Microsoft store等で、起動するショートカットパスを変えている場合があるため設定）
            /// </summary>
            public string? electronShortcutPath = null;

            /// <summary>
            /// Electronの実行ファイル名
            /// </summary>
            public string? electronExeName = null;

            /// <summary>
            /// Electronのアイコンパス
            /// </summary>
            public string? electronIconPath = null;
        }

        /// <summary>
        /// This is the record that persists the entry. The AppPath, AppExePath, profile and preset
        /// setters write into it, and the JSON constructor replaces it with the loaded object.
        /// </summary>
        public AppSyncSaveData saveData = new();
        string appName;
        /// <summary>
        /// Derived from AppExePath and returned by ToString.
        /// </summary>
        public string AppName { get => appName; set => SetProperty(ref appName, value); }
        string? appPath = null;
        /// <summary>
        /// AppPath is the key used to find duplicates in AppSyncData.Current and is passed to every
        /// SetAppProfile call. For an Electron app it holds the icon path, not the launched exe.
        /// </summary>
        public string? AppPath
        {
            get
            {
                return appPath;
            }
            set
            {
                saveData.AppPath = value;
                appPath = value;
            }
        }
        private string? appExePath = null;
        public string? AppExePath
        {
            get
            {
                return appExePath;
            }
            // Order matters here: saveData and the field are updated before SetAppProfile runs.
            // Example: "C:\Games\foo.exe" gives AppName "foo", and null gives a null AppName.
            set
            {
                saveData.AppExePath = value;
                appExePath = value;
                AppName = Path.GetFileNameWithoutExtension(value);
                AppSyncData.SetAppProfile(value,false);
            }
        }

        /// <summary>
        /// Starts from the static current headset, and CheckConnectedDevice keeps it current.
        /// </summary>
        string? headsetName = AppSyncData.CurrentHeadSet;
        /// <summary>
        /// ヘッドセット名
        /// </summary>
        public string? HeadsetName
        {
            get => headsetName;
            set
            {
                // IsHeadSetConnected is derived, so it is raised only when the name really
                // changes.
                if (SetProperty(ref headsetName, value))
                {
                    RaisePropertyChanged(nameof(IsHeadSetConnected));
                }
            }
        }

        string? mouseName = AppSyncData.CurrentMouse;
        /// <summary>
        /// マウス名
        /// </summary>
        public string? MouseName
        {
            get => mouseName;
            set
            {
                if (SetProperty(ref mouseName, value))
                {
                    RaisePropertyChanged(nameof(IsMouseConnected));
                }
            }
        }

        string? keyboardName = AppSyncData.CurrentKeyboard;
        /// <summary>
        /// キーボード名
        /// </summary>
        public string? KeyboardName
        {
            get => keyboardName;
            set
            {
                if (SetProperty(ref keyboardName, value))
                {
                    RaisePropertyChanged(nameof(IsKeyboardConnected));
                }
            }
        }


        private MouseProfile selectedMouseProfile = AppSyncData.DEFAULT_MOUSE_PROFILE;
        /// <summary>
        /// A new collection is built on each get, with the default profiles first and then the
        /// current ones.
        /// </summary>
        public MouseProfileCollection MouseProfiles => new MouseProfileCollection(AppSyncData.DEFAULT_MOUSE_PROFILE_COLLECTION.Concat(MouseProfileCollection.Current));
        public MouseProfile? SelectedMouseProfile
        {
            get => selectedMouseProfile;
            set
            {
                // A null selection is ignored. A new profile is saved and applied only while
                // AppSyncData reports a connected mouse; otherwise only the field changes.
                if (SetProperty(ref selectedMouseProfile, value) && selectedMouseProfile != null)
                {
                    if (!string.IsNullOrEmpty(AppSyncData.CurrentMouse))
                    {
                        Logger.Current.ApplicationStatus(ApplicationStatusItem.appSync, "change");
                        saveData.MouseProfileNumber = selectedMouseProfile.Profile;
                        AppSyncData.SetAppProfile(AppPath,false);
                    }
                }
            }
        }
        private KeyboardProfile selectedKeyboardProfile = AppSyncData.DEFAULT_KEYBOARD_PROFILE;
        public KeyboardProfileCollection KeyboardProfiles => new KeyboardProfileCollection(AppSyncData.DEFAULT_KEYBOARD_PROFILE_COLLECTION.Concat(KeyboardProfileCollection.Current));
        public KeyboardProfile? SelectedKeyboardProfile
        {
            get => selectedKeyboardProfile;
            set
            {
                // Same rule as the mouse: the keyboard profile is saved and applied only while a
                // keyboard is reported connected.
                if (SetProperty(ref selectedKeyboardProfile, value) && selectedKeyboardProfile != null)
                {
                    if (!string.IsNullOrEmpty(AppSyncData.CurrentKeyboard))
                    {
                        Logger.Current.ApplicationStatus(ApplicationStatusItem.appSync, "change");
                        saveData.KeyboardProfileNumber = selectedKeyboardProfile.Profile;
                        AppSyncData.SetAppProfile(AppPath,false);
                    }
                }
            }
        }
        private SoundProfile? selectedSoundProfile = AppSyncData.DEFAULT_SOUND_PROFILE;
        public SoundProfileCollection HeadsetProfiles => new SoundProfileCollection(AppSyncData.DEFAULT_SOUND_PROFILE_COLLECTION.Concat(SoundProfileCollection.Current));
        public SoundProfile? SelectedSoundProfile
        {
            get => selectedSoundProfile;
            set
            {
                // Unlike mouse and keyboard, there is no connection check and null is accepted,
                // which stores a null headset GUID.
                if (SetProperty(ref selectedSoundProfile, value))
                {
                    Logger.Current.ApplicationStatus(ApplicationStatusItem.appSync, "change");
                    saveData.HeadsetProfileGUID = selectedSoundProfile?.ProfileID;
                    AppSyncData.SetAppProfile(AppPath,false);
                }
            }
        }

        /// <summary>
        /// Holds one entry per connected monitor model. CheckConnectedDevice clears and rebuilds
        /// it.
        /// </summary>
        public ObservableCollection<AppSyncMonitorSetting> MonitorSettingCollection { get; } = new ObservableCollection<AppSyncMonitorSetting>();

        #region モニタ設定のDataContext
        /// <summary>
        /// Each of these is computed on every get and is null when that model is not in the
        /// collection. They do not notify on their own, so the raise method below has to follow
        /// every rebuild.
        /// </summary>
        public AppSyncMonitorSetting? PxDataContext => MonitorSettingCollection.FirstOrDefault(m => m.Model == CAPABILITY_STRING_MODEL.SDM_U27M90);
        public AppSyncMonitorSetting? PyDataContext => MonitorSettingCollection.FirstOrDefault(m => m.Model == CAPABILITY_STRING_MODEL.SDM_F27M30);
        public AppSyncMonitorSetting? PxMk2DataContext => MonitorSettingCollection.FirstOrDefault(m => m.Model == CAPABILITY_STRING_MODEL.SDM_27U9M2);
        public AppSyncMonitorSetting? PzDataContext => MonitorSettingCollection.FirstOrDefault(m => m.Model == CAPABILITY_STRING_MODEL.SDM_27Q10S);
        public AppSyncMonitorSetting? PzLDataContext => MonitorSettingCollection.FirstOrDefault(m => m.Model == CAPABILITY_STRING_MODEL.SDM_27Q10L);
        public AppSyncMonitorSetting? PzPlusDataContext => MonitorSettingCollection.FirstOrDefault(m => m.Model == CAPABILITY_STRING_MODEL.SDM_27Q102);

        /// <summary>
        /// Called after MonitorSettingCollection is rebuilt, so bindings re-read the per-model
        /// contexts and IsMonitorConnected.
        /// </summary>
        private void RaiseMonitorSettingDataContextPropertyChanged()
        {
            RaisePropertyChanged(nameof(IsMonitorConnected));
            RaisePropertyChanged(nameof(PxDataContext));
            RaisePropertyChanged(nameof(PyDataContext));
            RaisePropertyChanged(nameof(PxMk2DataContext));
            RaisePropertyChanged(nameof(PzDataContext));
            RaisePropertyChanged(nameof(PzLDataContext));
            RaisePropertyChanged(nameof(PzPlusDataContext));
        }
        #endregion

        ImageSource? appIcon = null;
        public ImageSource? AppIcon { get => appIcon; set => SetProperty(ref appIcon, value); }

        /// <summary>
        /// 何かしらのヘッドセットが接続中か
        /// </summary>
        public bool IsHeadSetConnected => !string.IsNullOrEmpty(HeadsetName);

        /// <summary>
        /// True as soon as the collection holds any monitor setting.
        /// </summary>
        public bool IsMonitorConnected => MonitorSettingCollection.Any();

        /// <summary>
        /// 何かしらのマウスが接続中か
        /// </summary>
        public bool IsMouseConnected => !string.IsNullOrEmpty(MouseName);

        /// <summary>
        /// 何かしらのキーボードが接続中か
        /// </summary>
        public bool IsKeyboardConnected => !string.IsNullOrEmpty(KeyboardName);

        bool isSetAppSync = false;
        /// <summary>
        /// App Syncの設定をしているか
        /// </summary>
        public bool IsSetAppSync { get => isSetAppSync; set => SetProperty(ref isSetAppSync, value); }

        #region コマンド
        /// <summary>
        /// Select and Edit both run AddAppSync, so editing simply picks an application again. Each
        /// command is created on first use and then reused.
        /// </summary>
        RelayCommand? selectAppCommand = null;
        /// <summary>
        /// 選択しているアプリ
        /// </summary>
        public RelayCommand SelectAppCommand => selectAppCommand ?? (selectAppCommand = new RelayCommand(_ => AddAppSync()));

        RelayCommand? editAppCommand = null;
        /// <summary>
        /// アプリ編集ボタン
        /// </summary>
        public RelayCommand EditAppCommand => editAppCommand ?? (editAppCommand = new RelayCommand(_ => AddAppSync()));

        RelayCommand? deleteAppCommand = null;
        /// <summary>
        /// 削除ボタン
        /// </summary>
        public RelayCommand DeleteAppCommand => deleteAppCommand ?? (deleteAppCommand = new RelayCommand(_ => DeleteAppSync()));
        #endregion コマンド

        /// <summary>
        /// Runs first for both other constructors through this(). It builds the monitor list from
        /// the saveData that exists at this point.
        /// </summary>
        internal AppSyncAppSetting()
        {
            saveData.AppPath = null;
            saveData.HeadsetProfileGUID = null;

            InitAppSyncView();
            // true forces the monitor list to be rebuilt.
            CheckConnectedDevice(true);
        }

        /// <summary>
        /// ドラッグアンドドロップされたファイル
        /// </summary>
        /// <param name="droppedAppPath">対象アプリケーションのパス</param>
        internal AppSyncAppSetting(string droppedAppPath) : this()
        {
            // A dropped file takes the same route as a dialog pick. If that path is already
            // registered, the view stays cleared.
            SetAppSync(droppedAppPath);
        }

        /// <summary>
        /// jsonに保存されているApp Sync設定の最初のロードで呼ばれるコンストラクタ
        /// </summary>
        /// <param name="jsonSyncSet">jsonファイルに保存されているApp Syncの設定</param>
        internal AppSyncAppSetting(AppSyncSaveData jsonSyncSet) : this()
        {
            // Replaces the saveData used by this(), so the monitor list built there used the wrong
            // presets. That is why CheckConnectedDevice(true) runs again below.
            saveData = jsonSyncSet;

            // The fields are set directly, bypassing the setters, so loading neither logs nor
            // applies profiles. A stored number or GUID that no longer exists falls back to the
            // default.
            selectedMouseProfile = MouseProfileCollection.Current.FirstOrDefault(m => m.Profile == jsonSyncSet.MouseProfileNumber) ?? AppSyncData.DEFAULT_MOUSE_PROFILE;
            selectedKeyboardProfile = KeyboardProfileCollection.Current.FirstOrDefault(m => m.Profile == jsonSyncSet.KeyboardProfileNumber) ?? AppSyncData.DEFAULT_KEYBOARD_PROFILE;
            selectedSoundProfile = SoundProfileCollection.Current.FirstOrDefault(x => x.ProfileID == jsonSyncSet.HeadsetProfileGUID) ?? AppSyncData.DEFAULT_SOUND_PROFILE;
            // Rewrites the stored GUID so that a GUID which was not found becomes the default
            // profile's ID.
            saveData.HeadsetProfileGUID = selectedSoundProfile?.ProfileID;
            // The old single list is moved into the per-model dictionaries. Its first entry
            // becomes the SDR preset for both SDM_U27M90 and SDM_27U9M2, and the list is then
            // cleared. saveData is jsonSyncSet here, so the clear also empties jsonSyncSet's list.
            if (jsonSyncSet.MonitorPresetModes.Any())
            {
                saveData.SdrMonitorPresetModes[CAPABILITY_STRING_MODEL.SDM_U27M90] = jsonSyncSet.MonitorPresetModes[0];
                saveData.SdrMonitorPresetModes[CAPABILITY_STRING_MODEL.SDM_27U9M2] = jsonSyncSet.MonitorPresetModes[0];
                saveData.MonitorPresetModes.Clear();
            }

            CheckConnectedDevice(true);
            // When the app file is gone, the view stays cleared and a copy of the record goes to
            // AppFileNotExistList. File.Exists returns false for a null path.
            if (File.Exists(jsonSyncSet.AppPath))
            {
                // Passing the stored exe path lets an Electron entry, where AppPath differs from
                // AppExePath, be rebuilt without reading its shortcut again.
                SetAppSync(jsonSyncSet.AppPath,jsonSyncSet.AppExePath);
                AppSyncData.SetAppProfile(AppPath,false);
            }
            else
            {
                AppSyncData.AppFileNotExistList.Add(new AppSyncSaveData(jsonSyncSet));
            }
        }

        /// <summary>
        /// App Syncで設定したアプリの表示を初期化する
        /// </summary>
        internal void InitAppSyncView()
        {
            // Through the setter this also clears saveData.AppPath. AppExePath is left as it is.
            AppPath = null;
            AppIcon = null;
            IsSetAppSync = false;
        }

        /// <summary>
        /// アプリケーションを設定する
        /// </summary>
        /// <param name="setAppPath">設定するアプリケーションのパス</param>
        internal string? SetAppSync(string setAppPath, string? setAppExePath=null)
        {
            // The local isSetAppSync shadows the field; the field is changed only through
            // IsSetAppSync inside the two helpers. The return value is the path chosen for
            // AppPath, even when the helpers skip a duplicate, and it is null when a shortcut
            // cannot be used.
            bool isSetAppSync = true;
            string? appPath = setAppPath;

            var info = new ShortcutLinkInfo(null);

            // The comparison is ordinal, so ".LNK" fails it and is handled like an ordinary file.
            if (Path.GetExtension(appPath) == ".lnk")
            {
                if (CheckElectronShortcut(appPath, out info))
                {
                    if (info.isElectronLink)
                    {
                        // Electron shortcut: the icon path stands in as the app's path. Example: a
                        // link whose icon is "C:\a\app.exe,0" gives "C:\a\app.exe".
                        appPath = info.electronIconPath;
                    }
                    else
                    {
                        // For a normal shortcut this is the target path. If the target was empty,
                        // it is the .lnk path itself.
                        appPath = info.path;
                    }
                }
                else
                {
                    isSetAppSync = false;
                    appPath = null;
                }
            }
            else if (!string.IsNullOrEmpty(setAppExePath) && setAppPath != setAppExePath)
            {
                info.isElectronLink = true;
                info.electronIconPath = appPath;
                info.electronExeName = setAppExePath;
            }

            if (isSetAppSync)
            {
                if (!info.isElectronLink)
                {
                    setAppSyncForNormal(appPath);
                }
                else
                {
                    setAppSyncForElectron(info);
                }
            }

            return appPath;
        }

        internal void setAppSyncForNormal(string? setAppPath)
        {
            // Nothing happens when any entry in AppSyncData.Current already has this path,
            // including this entry if it is in the list.
            if (!AppSyncData.Current.Any(appSync => appSync.AppPath == setAppPath))
            {
                AppPath = setAppPath;
                // For a normal app the exe path equals AppPath. Setting AppExePath also updates
                // AppName and applies the profile.
                AppExePath = setAppPath;
                AppIcon = GetFileIcon(setAppPath);
                IsSetAppSync = true;
            }
        }

        internal void setAppSyncForElectron(ShortcutLinkInfo info)
        {
            if (!AppSyncData.Current.Any(appSync => appSync.AppPath == info.electronIconPath))
            {
                BitmapSource appIcon;
                if (string.IsNullOrEmpty(info.electronIconPath))
                {
                    // With no icon path, the generic application icon is used.
                    appIcon =Imaging.CreateBitmapSourceFromHIcon(System.Drawing.SystemIcons.Application.Handle, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                }
                else
                {
                    // The Icon is disposed when this else block ends, after the bitmap has been
                    // created from its handle.
                    using var icon = System.Drawing.Icon.ExtractAssociatedIcon(info.electronIconPath);

                    appIcon = Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                }

                // AppExePath is assigned after AppPath, so the SetAppProfile call inside its
                // setter already sees the new saveData.AppPath.
                AppPath = info.electronIconPath;
                AppExePath = info.electronExeName;
                AppIcon = appIcon;
                IsSetAppSync = true;
            }
        }

        /// <summary>
        /// 対象ファイルのアイコンを取得する
        /// </summary>
        /// <param name="name">アイコンを取得したいファイル名</param>
        /// <returns>対象ファイルのアイコン</returns>
        private static BitmapSource? GetFileIcon(string? name)
        {
            // Asks the shell for the file's icon handle. If the call returns no handle, the
            // generic application icon is used instead. If an exception is thrown, it is logged
            // and null is returned.
            BitmapSource? icon = null;
            var shinfo = new Win32API.SHFILEINFO();

            // API を呼び出してアイコンへのハンドルとアイコンの番号を取得
            try
            {
                nint ret = Win32API.SHGetFileInfoW(name, Win32API.FILE_ATTRIBUTES.Normal, ref shinfo, (uint)Marshal.SizeOf(shinfo), Win32API.SHGFI.ICON);

                // The bitmap is created here, before the finally block destroys the handle.
                if (ret >= 0 && shinfo.hIcon != nint.Zero)
                {
                    icon = Imaging.CreateBitmapSourceFromHIcon(shinfo.hIcon, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                }
                else
                {
                    icon = Imaging.CreateBitmapSourceFromHIcon(System.Drawing.SystemIcons.Application.Handle, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                }
            }
            catch (Exception e)
            {
                Logger.Current.Exception(e);
            }
            finally
            {
                // The handle returned by SHGetFileInfoW is destroyed in every path once the bitmap
                // has been made from it.
                if (shinfo.hIcon != nint.Zero)
                {
                    Win32API.DestroyIcon(shinfo.hIcon);
                }
            }

            return icon;
        }

        private bool CheckElectronShortcut(string lnkPath, out ShortcutLinkInfo info)
        {
            // Returns false when the target file does not exist or the COM calls throw. An empty
            // target returns true and leaves path as the .lnk path.
            info = new ShortcutLinkInfo(lnkPath);

            try
            {
                // Late-bound COM through dynamic, so member names such as TargetPath and
                // IconLocation are only checked at run time.
                dynamic shell = Activator.CreateInstance(Type.GetTypeFromProgID("WScript.Shell"));
                dynamic shortcut = shell.CreateShortcut(lnkPath);
                dynamic targerPath = shortcut.TargetPath;
                if (!String.IsNullOrEmpty(targerPath))
                {
                    dynamic fileName = Path.GetFileName(targerPath);
                    dynamic fullName = shortcut.FullName;
                    dynamic arguments = shortcut.Arguments;
                    dynamic iconPath = shortcut.IconLocation;

                    if (!File.Exists(targerPath))
                    {
                        return false;
                    }
                    else
                    {
                        // Both checks are case-sensitive. An Electron-style shortcut runs
                        // Update.exe with --processStart and the app's exe name.
                        if (fileName.Equals("Update.exe") && arguments.StartsWith("--processStart"))
                        {
                            // IconLocation has the form "path,index". Trailing ",index" parts are
                            // cut off until an existing file remains. Example: "C:\a\app.exe,0"
                            // becomes "C:\a\app.exe". If no comma is left to cut, the icon path
                            // becomes null.
                            while (true)
                            {
                                if (File.Exists(iconPath))
                                {
                                    break;
                                }
                                var index = iconPath.LastIndexOf(",");
                                if (index > 0)
                                {
                                    iconPath= iconPath.Substring(0, index);
                                }
                                else
                                {
                                    iconPath = null;
                                    break;
                                }
                            }

                            // Example: --processStart "app.exe" becomes app.exe. Every quote is
                            // removed, not just the outer ones.
                            dynamic start = arguments.Replace("--processStart",string.Empty);
                            start = start.Replace("\"", string.Empty);
                            start = start.TrimStart();
                            start = start.TrimEnd();

                            info.isElectronLink = true;
                            info.electronShortcutPath = fullName;
                            info.electronExeName = start;
                            info.electronIconPath = iconPath;
                        }
                        
                        // Set for both kinds. For Electron this is the Update.exe target, which
                        // SetAppSync does not use.
                        info.path = targerPath;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Current.Exception(ex);

                return false;
            }

            return true;
        }

        /// <summary>
        /// エクスプローラを開いてApp Syncで使用するアプリの設定を行う
        /// </summary>
        private void AddAppSync()
        {
            // DereferenceLinks is false so that the .lnk itself is returned and
            // CheckElectronShortcut can read its arguments and icon.
            var dialog = new OpenFileDialog
            {
                Title = StringResources.STR_APP_SYNC_SERECT_APPLICATION,
                Filter = StringResources.STR_APP_SYNC_SERECT_APPLICATION + "(*.exe; *.lnk)|*.exe; *.lnk| (*.*)|*.*",
                Multiselect = false,
                DereferenceLinks = false,
            };
            // The chosen file does not come back here; it arrives later through
            // OnDummyWindowCallback.
            ShowFileDialog(dialog);
        }

        protected override void OnDummyWindowCallback(bool? result, DialogCallbackParam param, object o)
        {
            base.OnDummyWindowCallback(result, param, o);
            // Only file dialog results, which arrive as a Tuple of result and dialog, are handled;
            // other callbacks only reach the base.
            if (o is Tuple<bool?, FileDialog> ret)
            {
                if (ret.Item1 == true && !string.IsNullOrEmpty(ret.Item2.FileName))
                {
                    string? setAppPath = SetAppSync(ret.Item2.FileName);
                    if (AppPath != setAppPath)
                    {
                        Logger.Current.ApplicationStatus(ApplicationStatusItem.appSync, "change");
                    }
                }
            }
        }
        /// <summary>
        /// 削除ボタンを押したときに呼ばれる
        /// </summary>
        private void DeleteAppSync()
        {
            // Yes/No dialog with No as the default result.
            ShowMessageDialog(new StandardMessageDialogMessageArgs(
                    StringResources.STR_DELETE_APP_SYNC_SET,
                    nameof(StringResources.STR_DELETE_APP_SYNC_SET)
                ),
                new object[] { MessageBoxButton.YesNo, MessageBoxImage.None, MessageBoxResult.No });
            if (StandardDialogResult == true)
            {
                // The updated entry count is logged after the removal.
                AppSyncData.Current.Remove(this);
                Logger.Current.ApplicationStatus(ApplicationStatusItem.appSync, "delete");
                Logger.Current.ApplicationSetting(Logger.TRIGGER_CHANGING,
                    ApplicationSettingItem.appSyncNum, AppSyncData.Current.Count.ToString());
            }
        }

        public override string ToString() => AppName;

        internal void SelectedPictureMode(AppSyncMonitorSetting monitorSetting)
        {
            // UNSELECTED is stored as null, so "no preset" is null in the saved dictionaries.
            PRESET_MODES? NewSdrValue = monitorSetting.SdrPresetModeValue == PRESET_MODES.UNSELECTED ? null : monitorSetting.SdrPresetModeValue;
            PRESET_MODES? NewHdrValue = monitorSetting.HdrPresetModeValue == PRESET_MODES.UNSELECTED ? null : monitorSetting.HdrPresetModeValue;

            bool isChanged = false;
            // SDR and HDR are compared separately, but the change is logged and the profile
            // applied only once, even if both differ.
            if (saveData.SdrMonitorPresetModes[monitorSetting.Model] != NewSdrValue)
            {
                isChanged = true;
                saveData.SdrMonitorPresetModes[monitorSetting.Model] = NewSdrValue;
            }
            if (saveData.HdrMonitorPresetModes[monitorSetting.Model] != NewHdrValue)
            {
                isChanged = true;
                saveData.HdrMonitorPresetModes[monitorSetting.Model] = NewHdrValue;
            }

            if (isChanged)
            {
                Logger.Current.ApplicationStatus(ApplicationStatusItem.appSync, "change");
                AppSyncData.SetAppProfile(AppPath,false);
            }
        }

        /// <summary>
        /// 各プロダクトの情報を更新する
        /// </summary>
        internal void CheckConnectedDevice(bool isMonitorChanged=false)
        {
            // The setters raise change events only for names that actually changed.
            MouseName = AppSyncData.CurrentMouse;
            KeyboardName = AppSyncData.CurrentKeyboard;
            HeadsetName = AppSyncData.CurrentHeadSet;

            if (isMonitorChanged)
            {
                // The rebuild happens only on request, because it drops and recreates every
                // AppSyncMonitorSetting.
                MonitorSettingCollection.Clear();
                if (AppSyncData.CurrentMonitors != null)
                {
                    // Only the first monitor of each model is kept, so two monitors of the same
                    // model share one setting. The list is then sorted by model.
                    var modelMonitors = AppSyncData.CurrentMonitors.GroupBy(m => m.Model).Select(g => g.First()).ToList();
                    // ソート
                    modelMonitors.Sort((MonitorDeviceTab x, MonitorDeviceTab y) => {
                        return x.Model.CompareTo(y.Model);
                    });
                    foreach (MonitorDeviceTab monitor in modelMonitors)
                    {
                        // Each setting starts from this entry's saved SDR and HDR presets and gets
                        // SelectedPictureMode as its callback, so edits are written back into
                        // saveData.
                        MonitorSettingCollection.Add(new AppSyncMonitorSetting(monitor.Model, monitor.NameForAppSync,
                            saveData.SdrMonitorPresetModes[monitor.Model],
                            saveData.HdrMonitorPresetModes[monitor.Model],
                            SelectedPictureMode
                        ));
                    }
                }
                // Runs even when CurrentMonitors is null, so bindings also see the now-empty
                // collection.
                RaiseMonitorSettingDataContextPropertyChanged();
            }
        }
    }
}
