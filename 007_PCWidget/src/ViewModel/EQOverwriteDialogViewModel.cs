/*
 * Both buttons end in Close: OK reports Result true and Cancel reports false. In either case the
 * check box state travels separately in CallbackParam.
 */
using LOG = PCWidget.Utility.LogWrapper;

using System.Windows;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// ViewModel class for overwrite dialog
    /// </summary>
    public class EQOverwriteDialogViewModel : DialogViewModelBase
    {
        private bool _isDialogCheckBoxChecked = false;

        public Utility.RelayCommand OKButtonCommand { get; }
        public Utility.RelayCommand CancelButtonCommand { get; }

        public bool IsDialogCheckBoxChecked
        {
            get { return _isDialogCheckBoxChecked; }
            set
            {
                LOG.Info();

                SetProperty(ref _isDialogCheckBoxChecked, value);
            }
        }

        public EQOverwriteDialogViewModel():base()
        {
            LOG.Info();
            OKButtonCommand = new Utility.RelayCommand(_ => Close(true));
            CancelButtonCommand = new Utility.RelayCommand(_ => Close(false));
        }

        // The check box answers Yes (show the prompt no more) or No.
        private void Close(bool result)
        {
            Result = result;
            CallbackParam = IsDialogCheckBoxChecked ? DialogCallbackParam.Yes : DialogCallbackParam.No;
            // Set last: the view closes the window while this change is raised, so Result and
            // CallbackParam must already hold their values for the opener.
            CloseWindow = true;
        }
    }
}
