/*
 * Backs the profile management dialog through the shared SoundProfileCollection, a selected index,
 * and commands to close, create, rename, delete, import and export profiles. The profile that is
 * current in the sound quality settings when the dialog is built is remembered: new profiles are
 * copied from it, and it cannot be deleted. The selected index is also copied into the static
 * CurrentSoundProfileIndex, which ProfileNameViewModel reads to decide which profile to rename.
 * Import and export only show a file dialog through the base class, and the chosen file is handled
 * later in OnDummyWindowCallback. Each create, delete or import logs the new profile count, and
 * each create, delete or confirmed rename saves the collection.
 */
using System;
using System.Windows;
using Microsoft.Win32;
using System.IO;
using System.Linq;
using PCWidget.Utility;
using PCWidget.Properties;
using PCWidget.Model;

namespace PCWidget.ViewModel
{
	internal class ProfileManagementViewModel : DialogViewModelBase
	{
		/// <summary>
		/// プロファイル情報のコレクション
		/// </summary>
		public SoundProfileCollection SoundProfiles { get; } = SoundProfileCollection.Current;

        /// <summary>
        /// ユーザが選択したプロファイル
        /// </summary>
        private readonly SoundProfile userSelectedProfile;

		/// <summary>
		/// プロファイルコンボボックスの選択位置
		/// </summary>
		private int soundProfileIndex;

		/// <summary>
		/// 選択中のプロファイルの名称を変更したときのコールバック
		/// </summary>
		private Action<bool?, DialogCallbackParam, object> profileRenameButtonCallback;

		/// <summary>
		/// [削除]ボタンの有効/無効状態
		/// </summary>
		private bool isDeleteProfileButtonEnabled;


		/// <summary>
		/// プロパティを初期化します。
		/// </summary>
		public ProfileManagementViewModel() : base()
		{
            // The field is assigned directly rather than through SoundProfileIndex, so no change
            // notification fires and IsDeleteProfileButtonEnabled stays false until the index is
            // first set.
            userSelectedProfile = SoundQualitySettingsViewModel.CurrentSoundProfile;
            soundProfileIndex = SoundProfileCollection.Current.IndexOf(userSelectedProfile);
            // Publishing the index statically lets ProfileNameViewModel, which is created later,
            // start on this profile.
            CurrentSoundProfileIndex = soundProfileIndex;
        }

        /// <summary>
        /// 選択中の Sound プロファイルのインデックス
        /// </summary>
        public static int CurrentSoundProfileIndex { get; private set; }

		/// <summary>
		/// プロファイル コンボ ボックスの選択位置を取得または設定します。
		/// </summary>
		public int SoundProfileIndex
		{
			get { return soundProfileIndex; }
			set
			{
				// The static copy is updated before SetProperty and regardless of whether the
				// value changed, so the rename dialog always sees the latest selection.
				CurrentSoundProfileIndex = value;
				SetProperty(ref soundProfileIndex, value);

				// Delete is enabled only when a row is selected, more than one profile exists, and
				// the selected row is not the profile that was in use when the dialog opened.
				// Example: with three profiles where index 1 is that profile, index 1 gives false
				// and index 2 gives true; an index of -1 gives false.
				if( soundProfileIndex >= 0 && SoundProfiles.Count > 1 )
				{
                    IsDeleteProfileButtonEnabled = SoundProfiles[soundProfileIndex] == userSelectedProfile ? false : true;
				}
				else
				{
					IsDeleteProfileButtonEnabled = false;
				}
			}
		}

		/// <summary>
		/// ウィンドウを閉じる Command オブジェクトを返します。
		/// </summary>
		public RelayCommand CloseWindowCommand
		{
			get
			{
				// The command is created once on first access and then cached; it closes with
				// Result true and the Close parameter, which lets the owner tell it apart from OK
				// or Cancel.
				return this.closeWindowCommand ??
					(this.closeWindowCommand = new RelayCommand(_ =>
					{
						this.Result = true;
						this.CallbackParam = DialogCallbackParam.Close;
						this.CloseWindow = true;
					}));
			}
		}
		private RelayCommand closeWindowCommand;

		/// <summary>
		/// [新規]ボタンを押下したときの Command オブジェクトを返します。
		/// </summary>
		public RelayCommand CreateNewProfileCommand
		{
			get
			{
				// Created lazily and cached, so bindings always get the same command instance.
				if( this.createNewProfileCommand == null )
				{
					this.createNewProfileCommand = new RelayCommand(CreateNewProfileExecute);
				}

				return this.createNewProfileCommand;
			}
		}
		private RelayCommand createNewProfileCommand;

		/// <summary>
		/// プロファイル名変更ウィンドウを表示する Command オブジェクトを返します。
		/// </summary>
		public RelayCommand EditProfileNameCommand
		{
			get
			{
				return this.editProfileNameCommand ??
					(this.editProfileNameCommand = new RelayCommand(_ =>
					{
						// Setting this property raises a change notification carrying the handler;
						// because the handler resets the property to null, every press produces a
						// fresh null-to-handler change.
						this.ProfileRenameButtonCallback = this.OnProfileRenameButtonCallback;
					}));
			}
		}
		private RelayCommand editProfileNameCommand;

		/// <summary>
		/// ダイアログが閉じる際のコールバック先
		/// </summary>
		public Action<bool?, DialogCallbackParam, object> ProfileRenameButtonCallback
		{
			get => this.profileRenameButtonCallback;
			set => this.SetProperty(ref this.profileRenameButtonCallback, value);
		}

		/// <summary>
		/// DialogWindowのコールバックルーチンをパースして、処理を振り向ける
		/// </summary>
		/// <param name="result">MessageDialog操作結果</param>
		/// <param name="callbackParam">MessageDialog操作種別（呼び出し時設定値）</param>
		/// <param name="o">ダミーウインドウの登録時に登録したオブジェクト</param>
		private void OnProfileRenameButtonCallback(bool? result, DialogCallbackParam callbackParam, object o)
		{
			// Cleared first so that the next press of the rename button changes the value again.
			this.ProfileRenameButtonCallback = null;

			// The new name is already written into the shared collection by ProfileNameViewModel's
			// OK command, so only an OK result needs saving; Cancel leaves the collection
			// untouched.
			if (result is not null && callbackParam == DialogCallbackParam.OK)
			{
				this.SoundProfiles.Save();
			}
		}

		/// <summary>
		/// [削除]ボタンを押下したときの Command オブジェクトを返します。
		/// </summary>
		public RelayCommand DeleteProfileCommand
		{
			get
			{
				if (this.deleteProfileCommand == null)
				{
					this.deleteProfileCommand = new RelayCommand(DeleteProfileExecute);
				}

				return this.deleteProfileCommand;
			}
		}
		private RelayCommand deleteProfileCommand;


		/// <summary>
		/// [インポート]ボタンを押下したときの Command オブジェクトを返します。
		/// </summary>
		public RelayCommand ImportProfileCommand
		{
			get
			{
				if (this.importProfileCommand == null) 
				{
					this.importProfileCommand = new RelayCommand(ImportProfileExecute);
				}

				return this.importProfileCommand;
			}
		}
		private RelayCommand importProfileCommand;


		/// <summary>
		/// [エクスポート]ボタンを押下したときの Command オブジェクトを返します。
		/// </summary>
		public RelayCommand ExportProfileCommand
		{
			get
			{
				if (this.exportProfileCommand == null)
				{
					this.exportProfileCommand = new RelayCommand(ExportProfileExecute);
				}

				return this.exportProfileCommand;
			}
		}
		private RelayCommand exportProfileCommand;



		/// <summary>
		/// [削除]ボタンの有効/無効状態を取得または設定します。
		/// </summary>
		public bool IsDeleteProfileButtonEnabled
		{
			get { return this.isDeleteProfileButtonEnabled; }
			set { SetProperty(ref this.isDeleteProfileButtonEnabled, value); }
		}



		/// <summary>
		/// CreateNewProfileCommand 実行時に実行するメソッド
		/// </summary>
		/// <param name="parameter">パラメータ</param>
		private void CreateNewProfileExecute(object parameter)
		{
            // The collection is capped at 256 profiles; at the cap, an error dialog is shown
            // instead.
            if (SoundProfileCollection.Current.Count < 256)
            {
                string profileName;
                if (SoundProfileCollection.Current.Count > 0)
                {
                    // Finds a unique name by trying the base name, then the base name followed by
                    // 2, 3 and so on. Example: if "N" and "N 2" already exist, the loop stops at
                    // "N 3".
                    profileName = StringResources.STR_PROFILE_NEW_NAME ?? "";

                    int index = 2;
                    while (SoundProfiles.Any(x => x.ProfileName == profileName))
                    {
                        profileName = $"{StringResources.STR_PROFILE_NEW_NAME} {index}";
                        index++;
                    }
                }
                else
                {
                    // リストが空っぽの場合は既定のプロファイル名で作成する
                    profileName = StringResources.STR_PROFILE_DEFAULT;
                }

                // The copy is made from userSelectedProfile, the profile in use when the dialog
                // opened, not from the row currently highlighted, and is then given the new name.
                SoundProfile profile = new(userSelectedProfile)
                {
                    ProfileName = profileName
                };

                SoundProfileCollection.Current.Add(profile);
                Logger.Current.MdrSetting(Logger.TRIGGER_CHANGING, MdrSettingItem.soundProfile, SoundProfiles.Count.ToString());
                // Selecting the new last row also recomputes the delete button state before the
                // collection is saved.
                ChangeSelectIndex(SoundProfiles.Count - 1);
                SoundProfileCollection.Current.Save();
            }
            else {
                ShowMessageDialog(new StandardMessageDialogMessageArgs(StringResources.STR_ERROR_PROFILE_CANT_CREATE_OVER_LIST, "STR_ERROR_PROFILE_CANT_CREATE_OVER_LIST"),
                    MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK);
            }
        }



		/// <summary>
		/// DeleteProfileCommand 実行時に実行するメソッド
		/// </summary>
		/// <param name="parameter">パラメータ</param>
		private void DeleteProfileExecute(object parameter)
		{
			// This guard keeps the last remaining profile even if the command runs while the
			// button is disabled.
			if( this.SoundProfiles.Count > 1 )
			{
				// The index is captured before the dialog so the selection can be restored to the
				// same position after the removal.
				var currentIndex = SoundProfileIndex;

				ShowMessageDialog(new StandardMessageDialogMessageArgs(
					string.Format(StringResources.STR_DELETE_SOUND_PROFILE, SoundProfiles[currentIndex].ProfileName),
					"STR_DELETE_SOUND_PROFILE"),
					MessageBoxButton.YesNo, MessageBoxImage.None, MessageBoxResult.No);

				// StandardDialogResult is read as soon as ShowMessageDialog returns, and the
				// removal happens only when it is true.
				if (StandardDialogResult == true)
				{
                    SoundProfiles.RemoveAt(SoundProfileIndex);
					Logger.Current.MdrSetting(Logger.TRIGGER_CHANGING, MdrSettingItem.soundProfile, SoundProfiles.Count.ToString());
					// After the removal, the same index points at the next profile, and
					// ChangeSelectIndex clamps it when the last row was removed. Example: with
					// three profiles, deleting index 2 leaves two profiles and selects index 1.
					ChangeSelectIndex(currentIndex);
					this.SoundProfiles.Save();
				}
			}
		}



		/// <summary>
		/// ImportProfileCommand 実行時に実行するメソッド
		/// </summary>
		/// <param name="parameter">パラメータ</param>
		private void ImportProfileExecute(object parameter)
		{
			// Only configures the dialog; ShowFileDialog passes it to the base class, and the file
			// is imported in OnDummyWindowCallback after the dialog closes.
			OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.DefaultExt = "json";
			openFileDialog.Filter = "JSON file (*.json)|*.json|All files (*.*)|*.*";

			ShowFileDialog(openFileDialog);
        }



        /// <summary>
        /// ExportProfileCommand 実行時に実行するメソッド
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        private void ExportProfileExecute(object parameter)
		{
			// Same flow as import: the export itself runs in OnDummyWindowCallback once a file
			// name has been chosen.
			SaveFileDialog saveFileDialog = new SaveFileDialog();
			saveFileDialog.DefaultExt = "json";
			saveFileDialog.Filter = "JSON file (*.json)|*.json|All files (*.*)|*.*";

			ShowFileDialog(saveFileDialog);
		}



		/// <summary>
		/// 指定したインデックスの項目を選択する
		/// </summary>
		/// <param name="index">選択するインデックス</param>
		private void ChangeSelectIndex(int index = 0)
		{
			// An index at or past the end is clamped to Count - 1. With an empty collection this
			// gives -1, which SoundProfileIndex treats as no selection and uses to disable delete.
			if (index < this.SoundProfiles.Count)
			{
				this.SoundProfileIndex = index;
			}
			else
			{
				this.SoundProfileIndex = this.SoundProfiles.Count - 1;
			}
		}


		/// <summary>
		/// ダミーウィンドウが閉じる際のコールバック先
		/// </summary>
		/// <param name="result">ダミーウィンドウ表示メソッドの返り値</param>
		/// <param name="param">ダミーウィンドウ表示時の操作</param>
		/// <param name="o">ダミーウィンドウ登録時に登録したオブジェクト（なければnull）</param>
		protected override void OnDummyWindowCallback(bool? result, DialogCallbackParam param, object o)
		{
			// The base class handles its own processing first; the profile-specific file handling
			// follows.
			base.OnDummyWindowCallback(result, param, o);


            switch (o)
            {
                // Acts only when o is a tuple whose first item is true and whose dialog holds a
                // non-empty file name; cancelled dialogs and any other object skip the file
                // handling entirely.
                case Tuple<bool?, FileDialog> a when a.Item1 == true && !string.IsNullOrEmpty(a.Item2.FileName):
			    {
					switch( a.Item2 )
					{
                        case OpenFileDialog openFileDialog:
                            try
                            {
                                // A false return from Import shows nothing, a true return logs the
                                // count and reports completion, and any exception is logged and
                                // reported with a generic import error.
                                if (SoundProfiles.Import(openFileDialog.FileName) == true)
                                {
                                    //インポートの成否に関わらず、読込対象はすべてProfileであるのでLog上は暗黙的に成功とする
                                    Logger.Current.MdrSetting(Logger.TRIGGER_CHANGING, MdrSettingItem.soundProfile, this.SoundProfiles.Count.ToString());
                                    ShowMessageDialog(new StandardMessageDialogMessageArgs(Properties.StringResources.STR_PROFILE_IMPORT_COMPLETE, "STR_PROFILE_IMPORT_COMPLETE"),
                                        MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.OK);

                                }
                            } catch( Exception e )
                            {
                                Logger.Current.Exception(e);
                                ShowMessageDialog(new StandardMessageDialogMessageArgs(Properties.StringResources.STR_ERROR_PROFILE_IMPORT_OTHER_ERROR, "STR_ERROR_PROFILE_IMPORT_OTHER_ERROR"),
                                    MessageBoxButton.OK, MessageBoxImage.Error);
                            }
							break;

						case SaveFileDialog saveFileDialog:
							try
							{
                                // Export runs only if the chosen file's directory exists. A path
                                // with no directory part gives null, for which Directory.Exists
                                // returns false, so it takes the storage error branch.
                                if (Directory.Exists(Path.GetDirectoryName(saveFileDialog.FileName)))
                                {
                                    this.SoundProfiles.Export(saveFileDialog.FileName);
                                    ShowMessageDialog(new StandardMessageDialogMessageArgs(Properties.StringResources.STR_PROFILE_EXPORT_COMPLETE, "STR_PROFILE_EXPORT_COMPLETE"),
                                        MessageBoxButton.OK, MessageBoxImage.None);

                                }
                                else {
                                    Logger.Current.Error("ExportProfileExecute is failed.", ErrorCode.FileAccessError);
                                    ShowMessageDialog(new StandardMessageDialogMessageArgs(Properties.StringResources.STR_ERROR_PROFILE_EXPORT_STRAGE, "STR_ERROR_PROFILE_EXPORT_STRAGE"),
                                        MessageBoxButton.OK, MessageBoxImage.Error);
                                }
                            } catch( Exception e )
                            {
                                Logger.Current.Exception(e);
                                ShowMessageDialog(new StandardMessageDialogMessageArgs(Properties.StringResources.STR_ERROR_PROFILE_EXPORT_OTHER_ERROR, "STR_ERROR_PROFILE_EXPORT_OTHER_ERROR"),
                                    MessageBoxButton.OK, MessageBoxImage.Error);
                            }
							break;
							
						default:
							break;
                    }
                }
			    break;
			  }
		}
	}
}
