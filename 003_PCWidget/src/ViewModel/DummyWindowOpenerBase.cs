using System;
using System.Linq;
using System.Windows;
using Microsoft.Win32;
using PCWidget.Utility;
using PCWidget.View;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// Base of the view models that open modal dialogs in front of the main window: the standard
    /// message dialog, file dialogs, and system message boxes shown behind a dummy window.
    /// </summary>
    public abstract class DummyWindowOpenerBase : ObservableObject
    {
        /// <summary>
        /// Result of the last standard message dialog; read right after ShowMessageDialog.
        /// </summary>
        public bool? StandardDialogResult { get; private set; }

        /// <summary>
        /// ExParam handed back by the last standard message dialog (its check box arguments).
        /// </summary>
        public object StandardDialogExParam { get; private set; }

        /// <summary>
        /// Shows the standard message dialog modally. The arguments are matched by type
        /// (MessageBoxButton, MessageBoxImage, MessageBoxResult, StandardMessageDialogCheckBoxArgs).
        /// </summary>
        public void ShowMessageDialog(StandardMessageDialogMessageArgs message, params object[] args)
        {
            // Device replies and the updaters call this from worker threads; windows open on the UI thread.
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher != null && !dispatcher.CheckAccess())
            {
                dispatcher.Invoke(() => ShowMessageDialog(message, args));
                return;
            }
            var viewModel = new StandardMessageDialogViewModel(new object[] { message }.Concat(args).ToArray());
            viewModel.DialogPage = new StandardMessageDialog();
            var window = new StandardMessageDialogWindow
            {
                DataContext = viewModel,
            };
            SetOwner(window);
            viewModel.OnDialogOpening();
            window.ShowDialog();
            // Closed by the window itself rather than by a button: end it the same way.
            if (!viewModel.CloseWindow)
            {
                viewModel.CloseWindow = true;
            }

            StandardDialogResult = viewModel.Result;
            StandardDialogExParam = viewModel.ExParam;
        }

        /// <summary>
        /// Shows an open or save file dialog. The result is handed to OnDummyWindowCallback as a
        /// tuple of the dialog result and the dialog.
        /// </summary>
        public void ShowFileDialog(FileDialog dialog)
        {
            bool? result = null;
            ExecuteDummy(() =>
            {
                result = dialog.ShowDialog();
            });

            var param = result == true ? DialogCallbackParam.OK : DialogCallbackParam.Cancel;
            OnDummyWindowCallback(result, param, Tuple.Create<bool?, FileDialog>(result, dialog));
        }

        /// <summary>
        /// Runs the action while a modal dummy window blocks the main window, then closes it.
        /// </summary>
        protected void ExecuteDummy(Action action)
        {
            var window = new DummyWindow();
            SetOwner(window);
            window.Loaded += (sender, e) =>
            {
                window.Dispatcher.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        action();
                    }
                    finally
                    {
                        window.Close();
                    }
                }));
            };
            window.ShowDialog();
        }

        /// <summary>
        /// Called after a dialog opened through the dummy window has closed.
        /// </summary>
        /// <param name="result">DialogResult</param>
        /// <param name="param">operation that closed the dialog</param>
        /// <param name="o">object handed back by the dialog (null if none)</param>
        protected virtual void OnDummyWindowCallback(bool? result, DialogCallbackParam param, object o)
        {
        }

        private static void SetOwner(Window window)
        {
            var owner = Application.Current?.MainWindow;
            if (owner != null && owner != window && owner.IsVisible)
            {
                window.Owner = owner;
            }
        }
    }
}
