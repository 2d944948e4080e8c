/*
 * Backs a dialog for entering a keyboard/mouse profile name. The constructor seeds the name from
 * its arguments, text edits enable OK only when the measured length is 1 to 64, and both commands
 * set the dialog's result fields before requesting the window close.
 */
using System.Windows;
using System.Windows.Controls;
using PCWidget.Utility;

namespace PCWidget.ViewModel
{
    class KeyboardMouseProfileNameViewModel : DialogViewModelBase
    {
        private string name;
        public string Name
        {
            get => name;
            set => SetProperty(ref name, value, nameof(Name));
        }

        public bool IsOKButtonEnabled { get => isOKButtonEnabled; set => SetProperty(ref isOKButtonEnabled,value,nameof(IsOKButtonEnabled)); }
        private bool isOKButtonEnabled = true;

        /// <summary>
        /// A new command is built on every read; Cancel also returns Name in ExParam, so callers
        /// must tell the outcome apart by Result or CallbackParam.
        /// </summary>
        public RelayCommand OKCommand => new(_ =>
        {
            Result = true;
            CallbackParam = DialogCallbackParam.OK;
            ExParam = Name;
            CloseWindow = true;
        }, null);
        public RelayCommand CancelCommand => new(_ =>
        {
            Result = false;
            CallbackParam = DialogCallbackParam.Cancel;
            ExParam = Name;
            CloseWindow = true;
        }, null);


        /// <summary>
        /// Later matching arguments overwrite earlier ones; other types are ignored, leaving name
        /// null if nothing matches.
        /// </summary>
        public KeyboardMouseProfileNameViewModel(params object[] param)
        {
            foreach (var o in param)
            {
                switch (o)
                {
                    case string name:
                        this.name = name;
                        break;
                    case Model.KeyboardMouseProfile profile:
                        this.name = profile.ProfileName.ProfileName;
                        break;
                }
            }
        }

        public void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (e.Source is TextBox b)
            {
                // Length comes from GetUTF8Length, not the character count; a value of 0 or 65
                // disables OK.
                var length = b.Text.GetUTF8Length();
                IsOKButtonEnabled = ((length >= 1) && (length <= 64));
            }
        }
    }
}
