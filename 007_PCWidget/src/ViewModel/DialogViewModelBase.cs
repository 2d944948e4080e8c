using LOG = PCWidget.Utility.LogWrapper;

using System.Windows;

#pragma warning disable CS1591

namespace PCWidget.ViewModel
{
    /// <summary>
    /// Base class for viewModel classes for dialog
    /// </summary>
    public abstract class DialogViewModelBase : ViewModelBase
    {
        #region Field
        /// <summary>
        /// Setting CloseWindow to true is the signal for the bound view to close itself.
        /// </summary>
        private bool _closeWindow = false;
        /// <summary>
        /// Null means the dialog has not produced a result yet.
        /// </summary>
        private bool? _result = null;
        private DialogCallbackParam _callbackParam = null;
        private UIElement _dialogPage = null;
        #endregion

        #region Property
        /// <summary>
        /// Each change is logged and then raised through SetProperty, so bindings see it.
        /// </summary>
        public bool CloseWindow
        {
            get { return _closeWindow; }
            set
            {
                LOG.Info();

                SetProperty(ref _closeWindow, value);
            }
        }

        public bool? Result
        {
            get { return _result; }
            set
            {
                LOG.Info($"value = {value}");

                SetProperty(ref _result, value);
            }
        }

        /// <summary>
        /// Carries data back to the caller's callback once the dialog ends.
        /// </summary>
        public DialogCallbackParam CallbackParam
        {
            get { return _callbackParam; }
            set
            {
                LOG.Info();

                SetProperty(ref _callbackParam, value);
            }
        }

        public UIElement DialogPage
        {
            get { return _dialogPage; }
            set
            {
                LOG.Info();

                SetProperty(ref _dialogPage, value);
            }
        }
        #endregion

        #region Constructor
        protected DialogViewModelBase() : base()
        {
            LOG.Info();
        }
        #endregion
    }
}
