/*
 * Drives the monitor USB firmware update wizard: an introductory page followed by five numbered
 * step pages, all sharing this view model. The disclaimer text, monitor model and firmware file
 * name are read from FwUpdaterDownloader.MonitorMain on each access. The one button command turns
 * the pressed button into a dialog Result, the button itself and the type of the next page, then
 * asks for the window to close. The Download button instead opens a save-file dialog and leaves
 * the page open. When a FileDialog comes back through OnDummyWindowCallback with an accepted,
 * non-empty path, the monitor service ID is switched on, the update information is checked and the
 * download is started.
 */
using PCWidget.Communication;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using Image = System.Windows.Controls.Image;
using Path = System.IO.Path;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// ViewModel for Monitor firmware update dialogs.
    /// </summary>
    internal class MonitorUsbUpdateDialogsViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Command.
        /// </summary>
        private Utility.RelayCommand monitorUsbUpdateButtonCommand;

        /// <summary>
        /// Update note text.
        /// </summary>
        public string UpdateNote
        {
            get
            {
                // Fetched from the downloader each time the getter runs; nothing is stored in this
                // view model.
                return (Communication.FwUpdaterDownloader.MonitorMain.GetUpdateDisclaimerString());
            }
        }

        /// <summary>
        /// Model.
        /// </summary>
        public Communication.CAPABILITY_STRING_MODEL Model
        {
            get
            {
                // A null model from the downloader falls back to IGNORE, so BinaryFileName returns
                // null rather than throwing.
                return (Communication.FwUpdaterDownloader.MonitorMain.monitorModel ?? Communication.CAPABILITY_STRING_MODEL.IGNORE);
            }
        }

        /// <summary>
        /// Firmware binary file name.
        /// </summary>
        public string BinaryFileName
        {
            get
            {
                // Only these four models have an update file; any other model, including IGNORE,
                // yields null, so the view must handle a missing name.
                switch (Model)
                {
                    // For example, a monitor reporting SDM_27Q10L gets the UPDATE_FILE_PZ_L
                    // resource string.
                    case CAPABILITY_STRING_MODEL.SDM_27U9M2:
                        return (Properties.StringResources.UPDATE_FILE_PX_MK2);
                    case CAPABILITY_STRING_MODEL.SDM_27Q10S:
                        return (Properties.StringResources.UPDATE_FILE_PZ);
                    case CAPABILITY_STRING_MODEL.SDM_27Q10L:
                        return (Properties.StringResources.UPDATE_FILE_PZ_L);
                    case CAPABILITY_STRING_MODEL.SDM_27Q102:
                        return (Properties.StringResources.UPDATE_FILE_PZ_PLUS);
                    default:
                        return (null);
                }
            }
        }

        /// <summary>
        /// Command.
        /// </summary>
        public Utility.RelayCommand MonitorUsbUpdateButtonCommand =>
            monitorUsbUpdateButtonCommand ??
          (monitorUsbUpdateButtonCommand = new Utility.RelayCommand(p =>
          {
              // Any other parameter, including null, is ignored: Result, CallbackParam and ExParam
              // stay as they were and the window stays open.
              if (p is DialogCallbackParam)
              {
                  var param = (DialogCallbackParam)p;
                  // Next, Close, OK and Update count as acceptance (Result true); Back, Cancel and
                  // any unlisted value set Result false.
                  switch (param)
                  {
                      case DialogCallbackParam.Next:
                          Result = true;
                          break;
                      case DialogCallbackParam.Close:
                          Result = true;
                          break;
                      case DialogCallbackParam.Back:
                          Result = false;
                          break;
                      case DialogCallbackParam.Cancel:
                          Result = false;
                          break;
                      case DialogCallbackParam.Download:
                          DownloadFw();
                          // Returns early so the page stays open and CallbackParam, ExParam and
                          // CloseWindow are not changed by a download request.
                          return;
                      case DialogCallbackParam.OK:
                          Result = true;
                          break;
                      case DialogCallbackParam.Update:
                          Result = true;
                          break;
                      default:
                          Result = false;
                          break;
                  }
                  this.CallbackParam = param;
                  // The next page depends on which page is showing; for example, Next pressed on
                  // MonitorUsbUpdateStep2 stores typeof(MonitorUsbUpdateStep3).
                  this.ExParam = GetNextDialogType(param);
                  this.CloseWindow = true;
              }
          }));

        /// <summary>
        /// Get next type of dialog page.
        /// </summary>
        /// <param name="cbParam">Dialog page transition actions.</param>
        /// <returns>Next type of dialog page.</returns>
        private Type? GetNextDialogType(DialogCallbackParam cbParam)
        {
            // The pages form one chain: wizard, Step1 to Step5. On Step1 to Step4, Next moves one
            // page forward and any other action moves one page back. The wizard page returns null
            // for anything but Next, and any page not in the chain returns null.
            if (DialogPage is View.MonitorUsbUpdateWizard)
            {
                switch (cbParam)
                {
                    case DialogCallbackParam.Next:
                        return (typeof(View.MonitorUsbUpdateStep1));
                    default:
                        return (null);
                }
            }
            else if (DialogPage is View.MonitorUsbUpdateStep1)
            {
                switch (cbParam)
                {
                    case DialogCallbackParam.Next:
                        return (typeof(View.MonitorUsbUpdateStep2));
                    default:
                        return (typeof(View.MonitorUsbUpdateWizard));
                }
            }
            else if (DialogPage is View.MonitorUsbUpdateStep2)
            {
                switch (cbParam)
                {
                    case DialogCallbackParam.Next:
                        return (typeof(View.MonitorUsbUpdateStep3));
                    default:
                        return (typeof(View.MonitorUsbUpdateStep1));
                }
            }
            else if (DialogPage is View.MonitorUsbUpdateStep3)
            {
                switch (cbParam)
                {
                    case DialogCallbackParam.Next:
                        return (typeof(View.MonitorUsbUpdateStep4));
                    default:
                        return (typeof(View.MonitorUsbUpdateStep2));
                }
            }
            else if (DialogPage is View.MonitorUsbUpdateStep4)
            {
                switch (cbParam)
                {
                    case DialogCallbackParam.Next:
                        return (typeof(View.MonitorUsbUpdateStep5));
                    default:
                        return (typeof(View.MonitorUsbUpdateStep3));
                }
            }
            else if (DialogPage is View.MonitorUsbUpdateStep5)
            {
                switch (cbParam)
                {
                    // Step5 has no forward page: Update ends the chain with null, and any other
                    // action, Next included, goes back to Step4.
                    case DialogCallbackParam.Update:
                        return null;
                    default:
                        return (typeof(View.MonitorUsbUpdateStep4));
                }
            }
            else
            {
                return (null);
            }
        }

        /// <summary>
        /// Firmware Update file download
        /// </summary>
        private void DownloadFw()
        {
            // The suggested name is the last segment of the download URL for the update
            // information file; for example, a URL ending in /fw/update.zip gives update.zip.
            var fileName = Path.GetFileName(Communication.FwUpdaterDownloader.MonitorMain.GetDownloadUrl(Communication.FwUpdaterDownloader.MonitorMain.FwUpdateInformationFileName));
            // Strips the leading dot, so ".zip" becomes "zip". The name must have an extension:
            // for a name without one, GetExtension returns an empty string and Remove(0, 1) throws
            // ArgumentOutOfRangeException.
            var extension = Path.GetExtension(fileName).Remove(0, 1);
            // For "zip" this gives "zip file (*.zip)|*.zip|All files (*.*)|*.*", so the matching
            // type is listed first and all files second.
            var filter = $"{extension} file (*.{extension})|*.{extension}|All files (*.*)|*.*";

            var dialog = new Microsoft.Win32.SaveFileDialog
            {
                FileName = fileName,
                DefaultExt = extension,
                Filter = filter,
            };
            // The chosen path is not read here; OnDummyWindowCallback is where a file name from a
            // returned FileDialog is acted on.
            ShowFileDialog(dialog);
        }

        /// <summary>
        /// Contents obtained in dialog close process.
        /// </summary>
        /// <param name="result">DialogResult.</param>
        /// <param name="param">Execution method case.</param>
        /// <param name="o">Objects obtained via the dialog.</param>
        protected override async void OnDummyWindowCallback(bool? result, DialogCallbackParam param, object? o)
        {
            base.OnDummyWindowCallback(result, param, o);

            // Any other object, a dialog that was not accepted (Item1 false or null) or an empty
            // file name skips the whole download sequence.
            var dlgRet = o as Tuple<bool?, Microsoft.Win32.FileDialog>;
            if (dlgRet != null && dlgRet.Item1 == true && !string.IsNullOrEmpty(dlgRet.Item2.FileName))
            {
                // The service ID is set only when the main window's DataContext is a
                // MainViewModel; the download still goes ahead when it is not.
                if (Application.Current.MainWindow.DataContext is MainViewModel vm)
                {
                    vm.SetMonitorServiceID(true);
                }

                // The two awaits run in order, so the information check finishes before the
                // download to the chosen path begins.
                await Communication.FwUpdaterDownloader.MonitorMain.CheckExistInfomation();

                await Communication.FwUpdaterDownloader.MonitorMain.StartDownloadUpdater(dlgRet.Item2.FileName, Communication.FwUpdaterDownloader.MonitorMain.FwUpdateInformationFileName);
            }
        }
    }
}
