/*
 * Holds the title and body text of a headset error message for binding. Both start as empty
 * strings, so a bound view shows blank text rather than null. Each setter logs the new value
 * before passing it to SetProperty.
 */
using LOG = PCWidget.Utility.LogWrapper;

#pragma warning disable CS1591, CS1591
using System.Windows;
using System.Windows.Threading;
using PCWidget.Utility;
using PCWidget.Communication;

namespace PCWidget.ViewModel
{
    internal class HeadsetErrorMessageViewModel : ViewModelBase
    {
        #region Property
        //-------------------------------------------------------------------------
        // Property
        //-------------------------------------------------------------------------
        private string _errorTitle = "";
        public string ErrorTitle
        {
            get
            {
                return _errorTitle;
            }
            set
            {
                LOG.Info($"value={value}");

                SetProperty(ref _errorTitle, value);
            }
        }

        private string _errorContent = "";
        public string ErrorContent
        {
            get
            {
                return _errorContent;
            }
            set
            {
                LOG.Info($"value={value}");

                SetProperty(ref _errorContent, value);
            }
        }
        #endregion
    }
}
