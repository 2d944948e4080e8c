using System;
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
        private DialogCallbackParam _callbackParam;
        private UIElement _dialogPage = null;
        private object _exParam = null;
        #endregion

        #region Event
        /// <summary>
        /// Raised once CloseWindow has been set to true.
        /// </summary>
        public event EventHandler ClosedWindow;
        #endregion

        #region Property
        /// <summary>
        /// Each change is raised through SetProperty, so bindings see it.
        /// </summary>
        public bool CloseWindow
        {
            get { return _closeWindow; }
            set
            {
                // The view closes the window while the change is raised, so closing work runs
                // before it and ClosedWindow after it.
                if (value)
                {
                    OnDialogClosing();
                }
                SetProperty(ref _closeWindow, value);
                if (value)
                {
                    ClosedWindow?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public bool? Result
        {
            get { return _result; }
            set
            {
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
                SetProperty(ref _callbackParam, value);
            }
        }

        public UIElement DialogPage
        {
            get { return _dialogPage; }
            set
            {
                SetProperty(ref _dialogPage, value);
            }
        }

        /// <summary>
        /// Extra data handed over by the opener of the dialog, or handed back by the dialog.
        /// </summary>
        public object ExParam
        {
            get { return _exParam; }
            set
            {
                SetProperty(ref _exParam, value);
            }
        }
        #endregion

        #region Constructor
        protected DialogViewModelBase() : base()
        {
        }
        #endregion

        #region Method
        /// <summary>
        /// Called by the opener after DialogPage and ExParam are set.
        /// </summary>
        public virtual void OnDialogOpening()
        {
        }

        /// <summary>
        /// Called when CloseWindow becomes true, before the window closes.
        /// </summary>
        protected virtual void OnDialogClosing()
        {
        }
        #endregion
    }
}
