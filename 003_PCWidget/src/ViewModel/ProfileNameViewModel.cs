/*
 * Backs the rename dialog for the profile at ProfileManagementViewModel.CurrentSoundProfileIndex.
 * The text box starts with that profile's name, and OK writes the edited name straight into the
 * shared collection and closes with the OK parameter. Cancel closes without changing anything.
 * Saving is left to the caller's callback.
 */
using PCWidget.Utility;
using System.Windows.Controls;

namespace PCWidget.ViewModel
{
	internal class ProfileNameViewModel : DialogViewModelBase
	{
		/// <summary>
		/// コンボボックスのプロファイル名保持用バッファ
		/// </summary>
		private string name = Model.SoundProfileCollection.Current[ProfileManagementViewModel.CurrentSoundProfileIndex].ProfileName;

		/// <summary>
		/// OKボタンの有効状態保持用バッファ
		/// </summary>
		private bool isOKButtonEnabled = true;
		
		/// <summary>
		/// プロファイル名
		/// </summary>
		public string Name
		{
			get { return name; }
			set { this.SetProperty(ref name, value); }
		}
		
		/// <summary>
		/// OK ボタンの有効や無効を取得または設定します。
		/// </summary>
		public bool IsOKButtonEnabled
		{
			get { return isOKButtonEnabled; }
			set { this.SetProperty(ref isOKButtonEnabled, value); }
		}

		/// <summary>
		/// OK ボタンを押下したときに呼ばれるメソッドを返します。
		/// </summary>
		public RelayCommand OKCommand
		{
			get
			{
				// A new command instance is returned on every read of this property.
				return new RelayCommand(_ =>
				{
					// The index is read again when OK is pressed, so the name goes to whichever
					// profile the static index points at at that time.
					Model.SoundProfileCollection.Current[ProfileManagementViewModel.CurrentSoundProfileIndex].ProfileName = this.Name;
					this.Result = true;
					this.CallbackParam = DialogCallbackParam.OK;
					this.CloseWindow = true;
				});
			}
		}

		/// <summary>
		/// キャンセル ボタンを押下したときに呼ばれるメソッドを返します。
		/// </summary>
		public RelayCommand CancelCommand
		{
			get
			{
				return new RelayCommand(_ =>
				{
					this.Result = false;
					this.CallbackParam = DialogCallbackParam.Cancel;
					this.CloseWindow = true;
				});
			}
		}

		/// <summary>
		/// TextBoxの文字列変更時に呼ばれるメソッド
		/// </summary>
		public void OnTextChanged(object sender, TextChangedEventArgs e)
		{
			if (e.Source is TextBox textBox)
			{
				var textLength = textBox.Text.Length;
				// Allows 1 to 256 characters: empty text disables OK, and so does text longer than
				// 256 characters.
				IsOKButtonEnabled = (textLength >= 1 && textLength <= 256); // [OK]ボタンの有効/無効を設定
			}
		}
	}
}
