/*
 * Backs a dialog for entering a profile name. Name and the OK button's enabled state are stored in
 * fields through SetProperty. OnTextChanged has the TextChangedEventHandler signature, so it can
 * be attached to a text box's TextChanged event.
 */
using PCWidget.Model;
using PCWidget.Utility;
using System.Windows;
using System.Windows.Controls;


namespace PCWidget.ViewModel
{
    internal partial class ProfileNameViewModel : DialogViewModelBase
    {

        public string Name
        {
            get => name;
            set => SetProperty(ref name, value);
        }

        public bool IsOKButtonEnabled
        {
            get => isOKButtonEnabled;
            set => SetProperty(ref isOKButtonEnabled, value);
        }

        public RelayCommand OKCommand { get; }
        public RelayCommand CancelCommand { get; }

        #region Callback
        public void OnTextChanged(object sender, TextChangedEventArgs e)
        {
        }
        #endregion

        #region Constructor
        public ProfileNameViewModel()
        {
        }
        #endregion
    }
}
