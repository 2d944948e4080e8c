/*
 * A base for view models: each instance builds GuideClickedCommand, which opens index.html from
 * the help directory through the shell (UseShellExecute true), so the file opens in the default
 * program for .html files. The path is fixed when the instance is constructed.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Shell;

using PCWidget.Utility;
using PCWidget.Communication;

using PCWidget.System;

namespace PCWidget.ViewModel
{
    public abstract class ViewModelBase : ObservableObject
    {

        private RelayCommand _GuideClickedCommand;
        public RelayCommand GuideClickedCommand
        {
            get
            {
                return _GuideClickedCommand;
            }
        }

        protected ViewModelBase()
        {
            //--- Link Contents Guide START ---
            string helpHtmlPath = AppResource.GetHelpDirectory() + @"\index.html";
            _GuideClickedCommand = new RelayCommand(() =>
            {
                Process.Start(new ProcessStartInfo(helpHtmlPath) { UseShellExecute = true });
            });
            //--- Link Contents Guide END ---
        }
    }
}
