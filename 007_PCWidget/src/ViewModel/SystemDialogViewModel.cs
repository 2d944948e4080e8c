/*
 * One view model backs several system dialogs: download cancel, the improvement privacy note, the
 * license, the privacy notices, the software update prompt and its completion, and the terms of
 * use. The constructor wires every RelayCommand. Most handlers record the user's choice in
 * AppSettings.Instance, then report a DialogCallbackParam and close through the inherited
 * OnDialogClosedWithCallback and OnDialogClosed. The privacy-note link opens a nested dialog
 * through OwnerWindow.ViewModel.OpenDialog, whose action feeds PrivacyNoteHyperLinkCallback and
 * sets the radio flags. The update commands read App.Instance.SoftwareUpdateCheck, copy the
 * version and notes into the app view model, and then either start a download or launch the
 * updater process.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using System.Diagnostics;
using System.Text.RegularExpressions;

using PCWidget.Utility;
using PCWidget.Model;
using PCWidget.Communication;
using PCWidget.System;


namespace PCWidget.ViewModel
{
    /// <summary>
    /// Inherits the dialog plumbing it calls from DialogViewModelBase; each command here only
    /// decides which settings to write and which result to pass.
    /// </summary>
    public class SystemDialogViewModel : DialogViewModelBase
    {
        public RelayCommand CloseWindowCommand { get; }

        //====================
        // for DownloadDialog
        //====================
        public RelayCommand DownloadCancelCommand { get; }

        //====================
        // for ImprovementPrivacyNoteDialog
        //====================
        public string ImprovementPrivacyNoteFirstText { get; } = AppResource.GetString("ImprovementPrivacyNote_FirstText");
        /// <summary>
        /// These three strings are looked up from AppResource keys once, when the instance is
        /// created.
        /// </summary>
        public string ImprovementPrivacyNoteHyperLinkText { get; } = AppResource.GetString("ImprovementPrivacyNote_HyperLinkText");
        public string ImprovementPrivacyNoteLastText { get; } = AppResource.GetString("ImprovementPrivacyNote_LastText");

        /// <summary>
        /// Two independent flags; both start false, and the privacy-note callback always sets
        /// exactly one of them to true.
        /// </summary>
        public bool IsImprovementRadioButtonAgree { get; set; }
        public bool IsImprovementRadioButtonDisagree { get; set; }

        /// <summary>
        /// Public and settable, so the handler the constructor installs can be replaced; the
        /// hyperlink command calls it through ?. and does nothing when it is null.
        /// </summary>
        public Action<bool?, DialogCallbackParam> PrivacyNoteHyperLinkCallback { get; set; }
        public RelayCommand PrivacyNoteHyperLinkCommand { get; }
        public bool IsImprovementOKButtonEnabled { get; set; } = false;
        public RelayCommand ImprovementOKButtonCommand { get; }

        public RelayCommand LicenseOKButtonCommand { get; }

        /// <summary>
        /// The full license text is kept as a single literal with CRLF line breaks; accepting it
        /// only sets AppSettings.Instance.IsAgreedLicenceAgreement.
        /// </summary>
        public string LicenceText { get; } = "PC_WIDGET User License Agreement\r\n\r\nThis PC_WIDGET User License Agreement (this \"Agreement\") is a legal agreement between you (either an individual or a single entity, \"PC_WIDGET User\") and Sony Corporation (\"Sony\") for the use of this software and any related documentation.\r\nPlease read the following text carefully before installing this software.\r\n\r\n============================================================\r\nINSTALLING, DOWNLOADING, COPYING.ACCESSING, OR OTHERWISE USING THIS SOFTWARE INDICATES THAT YOU AGREE TO BE BOUND BY THE TERMS OF THIS AGREEMENT. IF YOU DO NOT AGREE WITH THE TERMS OF THIS AGREEMENT, DO NOT PUT THIS SOFTWARE ON YOUR COMPUTER OR DO NOT USE THIS SOFTWARE.\r\n============================================================\r\n\r\nFor this software, Sony grants PC_WIDGET User a non-exclusive, limited license as described below. All rights are reserved to Sony and its licensors.\r\n\r\n1. License Grant. Subject to the terms and conditions of this Agreement, Sony grants to PC_WIDGET User a royalty-free, revocable license to install and use this software on PC, solely for PC_WIDGET User's personal or business use.\r\n\r\n2. Restrictions. (a) The Distribution of this software is not allowed.\r\n(b) PC_WIDGET User must not allow third party to use this software. (c) PC_WIDGET User must not modify, alter, portions of this software.\r\n\r\n3. Support Services and Updates. You understand that this software is licensed \"as is\" and Sony has no obligation to provide PC_WIDGET User with any similar services or any enhancements or updates to the functions of this software, or any other service in respect of any of the same.\r\n\r\n4. Use of Data. PC_WIDGET User agrees that Sony may collect and use the PC_WIDGET User's data connected with this software for the purpose of providing services to PC_WIDGET User connected with this software, and optionally supporting, improving and developing the software and services other than those described in this software.\r\n\r\n5. Ownership. This software and any copy of this software (and any copy of this software made by PC_WIDGET User) shall belong to Sony. All rights in this software and its documentation not expressly granted to PC_WIDGET User under this Agreement is retained by Sony or its licensors.\r\n\r\n6. Limitation of Damages. EXCEPT AS OTHERWISE PROVIDED AT LAW, PC_WIDGET USER AGREES THAT IN NO EVENT SHALL SONY BE LIABLE FOR ANY DAMAGES, INCLUDING SPECIAL, INDIRECT, CONSEQUENTIAL, OR INCIDENTAL DAMAGES, ARISING OUT OF THE USE OF OR INABILITY TO USE THE SOFTWARE.\r\n\r\n7. Limited Warranty. PC_WIDGET USER AGREES THAT SONY SHALL NOT PROVIDE ANY WARRANTY, EITHER EXPRESS OR IMPLIED, AS TO ANY SOFTWARE, INCLUDING, BUT NOT LIMITED TO, THE WARRANTY OF MERCHANTABILITY AND THE WARRANTY OF FITNESS FOR A PARTICULAR PURPOSE AND NON-INFRINGEMENT OF THIRD PARTY RIGHTS.\r\n\r\n8. Governing Law. This Agreement shall be governed by the laws of Japan and claims relating to this Agreement shall be submitted to the exclusive jurisdiction of Tokyo District Court.\r\n\r\n9. General Clause. If any part of this Agreement is held to be invalid, it shall not affect the validity of the remaining provisions. This Agreement constitutes the entire understanding of the parties relating to the subject matter herein and supersedes all prior or contemporaneous, oral or written agreements or representations, including any evaluation information, regarding such subject matter. Any notice under this Agreement may be given in writing to the address of each party first written above. Any notice given by PC_WIDGET User to Sony under this Agreement shall be deemed effective upon receipt by Sony. Any notice from Sony to PC_WIDGET User shall be deemed effective thirty (30) days after posting the same on Sony's Worldwide Web site or by email. Sony may, at its sole discretion, use other means of providing notice to PC_WIDGET User, including but not limited to using means involving greater certainty (such as the use of postal mail to PC_WIDGET User's physical address). The address to which notice is to be sent may be changed at any time by giving notice as provided herein.";

        //====================
        // for PrivacyDialog
        //====================
        public RelayCommand PrivacyOKButtonCommand { get; }

        //====================
        // for PrivacyNoStatement
        //====================
        public RelayCommand PrivacyNoStatementOKButtonCommand { get; }

        //====================
        // for SoftwareUpdateDialog
        //====================
        public RelayCommand SoftwareUpdateLaterButtonCommand { get; }
        public RelayCommand SoftwareUpdateUpdateButtonCommand { get; }

        /// <summary>
        /// Both setters are private; UpdateNote is written by SoftwareUpdateUpdateButtonCommand,
        /// and both notes are copied from here into the app's SoftwareUpdateStatus.
        /// </summary>
        public string UpdateMainNote { get; private set; }
        public string UpdateNote { get; private set; }

        //====================
        // for SoftwareUpdateCompletedDialog
        //====================
        public RelayCommand SoftwareUpdateCompletedOKCommand { get; }

        //====================
        // for TermsOfUse
        //====================
        public RelayCommand TermsOfUseOKButtonCommand { get; }

        /// <summary>
        /// Creates every command; each lambda captures this instance and runs only when the view
        /// executes it, so no AppSettings value is read or written during construction.
        /// </summary>
        public SystemDialogViewModel()
        {
            //====================
            // for CloseWindow
            //====================
            CloseWindowCommand = new RelayCommand(CloseWindow);

            //====================
            // for DownloadDialog
            //====================
            DownloadCancelCommand = new RelayCommand(() => {
                DEBUG.Fire(-1);
                // A modal warning with Yes and No buttons and No as the default; Yes reports
                // DialogCallbackParam.Yes to cancel the download, and No reports No to resume.
                var res = MessageBox.Show(AppResource.GetString("Download_Cancel"), "", MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No);
                DEBUG.Fire(-1);
                if (res == MessageBoxResult.Yes)
                {
                    // Cancel.
                    DialogCallback(DialogCallbackParam.Yes);
                }
                else if (res == MessageBoxResult.No)
                {
                    // Resume
                    DialogCallback(DialogCallbackParam.No);
                }
                DEBUG.Fire(-1);
            });

            //====================
            // for ImprovementPrivacyNoteDialog
            //====================
            IsImprovementRadioButtonAgree = false;
            IsImprovementRadioButtonDisagree = false;

            //====================
            // for PrivacyPolicyLinkCallBackTest
            //====================
            PrivacyNoteHyperLinkCallback = (result, dialogCallbackParam) =>
            {
                // --- his/her decision for experiment ---
                AppSettings.Instance.SetImprovementPrivacyNoteAgreed(result == true ? 1 : 0);

                // result is bool?, so null is handled exactly like false: 0 is stored, Disagree is
                // set, and IsAgreedPrivacyNoteInImprovementPolicy becomes false.
                if (result == true)
                {
                    IsImprovementRadioButtonAgree = true;
                    IsImprovementRadioButtonDisagree = false;
                }
                else
                {
                    IsImprovementRadioButtonAgree = false;
                    IsImprovementRadioButtonDisagree = true;
                }

                AppSettings.Instance.IsAgreedPrivacyNoteInImprovementPolicy = result == true;

                // --- close dialog ---
                OnHyperLinkClicked();
            };

            // Opens the Product_PrivacyPolicy window mode; the action given to OpenDialog always
            // passes true, so whenever OpenDialog invokes it, the note counts as agreed and both
            // radio flags follow.
            PrivacyNoteHyperLinkCommand = new RelayCommand(() => {
                OwnerWindow.ViewModel.OpenDialog(WindowMode.Product_PrivacyPolicy, () =>
                {
                    PrivacyNoteHyperLinkCallback?.Invoke(true, DialogCallbackParam.Close);
                });
            });
            DEBUG.Fire(IsImprovementOKButtonEnabled);
            // Only an Agree selection calls Broker.SetServiceRequest. Its bool result is only
            // logged, and the dialog reports OK and closes whatever it returned or whichever
            // option was picked.
            ImprovementOKButtonCommand = new RelayCommand(() => {
                DEBUG.Fire(IsImprovementRadioButtonAgree);
                DEBUG.Fire(IsImprovementRadioButtonDisagree);
                DEBUG.Fire();

                // --- for Activate (HKLM/BROKERS/ServiceRequest) START ---
                if (IsImprovementRadioButtonAgree == true)
                {
                    bool brokerSettingResult = Broker.SetServiceRequest();
                    DEBUG.Fire(brokerSettingResult);
                }
                // --- for Activate (HKLM/BROKERS/ServiceRequest) END ---

                DEBUG.Fire();
                OnDialogClosedWithCallback(DialogCallbackParam.OK);
                DEBUG.Fire();

                // Unlike LicenseOKButtonCommand, this handler also calls OnDialogClosed after
                // reporting OK.
                OnDialogClosed();
            });

            // Persists acceptance before reporting OK, so the flag is already set when the
            // callback runs.
            LicenseOKButtonCommand = new RelayCommand(() => {
                AppSettings.Instance.IsAgreedLicenceAgreement = true;
                OnDialogClosedWithCallback(DialogCallbackParam.OK);
            });
            DEBUG.Fire(IsImprovementOKButtonEnabled);

            //====================
            // for Privacy
            //====================
            PrivacyOKButtonCommand = new RelayCommand(() => {
                // --- for CheckBox which is 'Don't show this dialog' START ---
                if (AppSettings.Instance.IsPrivacyShowAllStatementDialog == false)
                {
                    // When the flag is false, both counters become 1 and only the
                    // OnAppLaunched_ALL target is stamped with DateTime.Now.
                    AppSettings.Instance.SetPrivacyNoStatementIdleCounter(1);
                    AppSettings.Instance.SetPrivacyNoStatementDeviceConnectCounter(1);
                    AppSettings.Instance.SetPrivacyNoStatementDisplayedTarget(PrivacyNoStatementTargetStatus.OnAppLaunched_ALL, DateTime.Now);
                }
                // --- for CheckBox which is 'Don't show this dialog' END ---
                else
                {
                    // When the flag is true, both counters reset to 0, and the OnAppLaunched_NONE
                    // and OnDeviceConnected_NONE targets are each stamped with DateTime.Now.
                    AppSettings.Instance.SetPrivacyNoStatementIdleCounter(0);
                    AppSettings.Instance.SetPrivacyNoStatementDeviceConnectCounter(0);

                    AppSettings.Instance.SetPrivacyNoStatementDisplayedTarget(PrivacyNoStatementTargetStatus.OnAppLaunched_NONE, DateTime.Now);
                    AppSettings.Instance.SetPrivacyNoStatementDisplayedTarget(PrivacyNoStatementTargetStatus.OnDeviceConnected_NONE, DateTime.Now);
                }

                OnDialogClosedWithCallback(DialogCallbackParam.OK);
                OnDialogClosed();
            });

            //====================
            // for PrivacyNoStatement
            //====================
            PrivacyNoStatementOKButtonCommand = new RelayCommand(() => {

                // --- for DataProvision START ---
                if (AppSettings.Instance.IsPrivacyShowAllStatementDialog == false)
                {
                    // Uses the same branch logic as PrivacyOKButtonCommand, written out
                    // separately, so a change to one does not reach the other.
                    AppSettings.Instance.SetPrivacyNoStatementIdleCounter(1);
                    AppSettings.Instance.SetPrivacyNoStatementDeviceConnectCounter(1);
                    AppSettings.Instance.SetPrivacyNoStatementDisplayedTarget(PrivacyNoStatementTargetStatus.OnAppLaunched_ALL, DateTime.Now);
                }
                else
                {
                    AppSettings.Instance.SetPrivacyNoStatementIdleCounter(0);
                    AppSettings.Instance.SetPrivacyNoStatementDeviceConnectCounter(0);

                    AppSettings.Instance.SetPrivacyNoStatementDisplayedTarget(PrivacyNoStatementTargetStatus.OnAppLaunched_NONE, DateTime.Now);
                    AppSettings.Instance.SetPrivacyNoStatementDisplayedTarget(PrivacyNoStatementTargetStatus.OnDeviceConnected_NONE, DateTime.Now);
                }
                // --- for DataProvision END ---

                // --- for close dialog ---
                OnDialogClosedWithCallback(DialogCallbackParam.OK);
                OnDialogClosed();
            });

            //====================
            // for SoftwareUpdate
            //====================
            SoftwareUpdateLaterButtonCommand = new RelayCommand(() => {
                // Reports through OnDialogClosedWithCallback with no explicit result and changes
                // no settings or download state.
                OnDialogClosedWithCallback();
            });

            // The sequence is: pick the note text, copy the version, state and notes into
            // app.ViewModel, notify the footer, start the download, then report and close.
            SoftwareUpdateUpdateButtonCommand = new RelayCommand(() => {
                //--- for text for Dialog DownLoad START ---
                if (App.Instance.SoftwareUpdateCheck.CheckState == UpdateCheckState.UpdateSet_UpdateFile_MandatoryUpdate)
                {
                    // Mandatory updates get an empty detail note; other states get a fixed prefix,
                    // then CheckVersion.ToString(), then " available.".
                    UpdateNote = @"";
                }
                else
                {
                    UpdateNote = @"SONY INZONE Hub " + App.Instance.SoftwareUpdateCheck.CheckVersion.ToString() + @" available.";
                }
                //--- for text for Dialog DownLoad END ---


                App app = App.Instance;
                // The version is read from App.Instance.SoftwareUpdateCheck, while the Calculated
                // state is written through app.ViewModel.SoftwareUpdateCheck; these are separate
                // member paths.
                app.ViewModel.SoftwareUpdateStatus.CheckVersion = App.Instance.SoftwareUpdateCheck.CheckVersion;
                app.ViewModel.SoftwareUpdateCheck.CheckState = UpdateCheckState.Calculated;

                //--- for text for Dialog DownLoad START ---
                app.ViewModel.SoftwareUpdateStatus.UpdateMainNote = UpdateMainNote;
                app.ViewModel.SoftwareUpdateStatus.UpdateNote = UpdateNote;
                //--- for text for Dialog DownLoad END ---

                app.ViewModel.SmallFooter.WindowModeChangedByCode();

                // A new SoftwareUpdateWebClient is created on each click and not kept; the dialog
                // is reported and closed once StartDownload returns.
                SoftwareUpdateWebClient proc = new SoftwareUpdateWebClient();
                proc.StartDownload();

                OnDialogClosedWithCallback();

                //--- for UpdateDialog START ---
                OnDialogClosed();
                //--- for UpdateDialog END ---
            });

            //====================
            // for SoftwareUpdateCompleted
            //====================
            SoftwareUpdateCompletedOKCommand = new RelayCommand(() =>
            {
                // Only the mandatory-update state does anything; UpTodate and every other state
                // leave the dialog with no callback and no close.
                if (App.Instance.SoftwareUpdateCheck.CheckState == UpdateCheckState.UpTodate)
                {
                }
                else if (App.Instance.SoftwareUpdateCheck.CheckState == UpdateCheckState.UpdateSet_UpdateFile_MandatoryUpdate)
                {
                    // --- close & exec updater program START ---
                    string appPath = "";
                    string updaterPath = "";

                    // --- BugFix for supportURL START ---
                    string supportURL = "";
                    // The Http and Https entries hold the same string; the default branch uses
                    // AppSettings.Instance.UpdateSupportURL instead.
                    string supportURLHttp = @"https://pcsoftwareupdate.example/win/SupportSite/mdrinzonehub/";
                    string supportURLHttps = @"https://pcsoftwareupdate.example/win/SupportSite/mdrinzonehub/";
                    string supportURLDefault = AppSettings.Instance.UpdateSupportURL;
                    // --- BugFix for supportURL END ---

                    string updaterArgument = "";

                    // --- for path that have space ---
                    appPath = Regex.Escape(AppResource.GetApplicationPath());
                    // Regex.Escape backslash-escapes spaces and regex metacharacters, so C:\App
                    // Dir becomes C:\\App\ Dir; updaterPath is used exactly as returned.
                    updaterPath = AppResource.GetUpdaterPath();

                    // --- BugFix for supportURL START ---
                    switch (App.Instance.SoftwareUpdateCheck.CheckUrl)
                    {
                        case SoftwareUpdateDownloadCheck.UpdateTargetUrl_Http:
                            {
                                supportURL = supportURLHttp;
                            }
                            break;

                        case SoftwareUpdateDownloadCheck.UpdateTargetUrl_Https:
                            {
                                supportURL = supportURLHttps;
                            }
                            break;

                        case SoftwareUpdateDownloadCheck.UpdateTargetUrl_Default:
                        // Any CheckUrl value other than the Http and Https ones also takes the
                        // configured URL.
                        default:
                            {
                                supportURL = supportURLDefault;
                            }
                            break;
                    }
                    // --- BugFix for supportURL END ---

                    updaterArgument = "-silent";
                    // With app path P and URL U, the result is -silent -app-path:P -support-url:U
                    // -sender:user, with no quotes added around either value.
                    updaterArgument += " -app-path:" + appPath;
                    updaterArgument += " -support-url:" + supportURL;
                    updaterArgument += " -sender:user";

                    // A named mutex visible to other processes; false means that creating it does
                    // not take ownership.
                    var mutex = new System.Threading.Mutex(false, "SonyUpdaterMutex");
                    try
                    {
                        bool hasHandle = false;
                        try
                        {
                            // The wait sits inside a finally block after an empty try; finally
                            // blocks are not cut short by Thread.Abort, so a successful wait is
                            // always recorded in hasHandle.
                            try { }
                            finally
                            {
                                // A timeout of 0 polls without blocking: it returns true if
                                // ownership was taken now and false if another holder has it.
                                hasHandle = mutex.WaitOne(0);
                            }
                        }
                        catch (System.Threading.AbandonedMutexException)
                        {
                            // An abandoned mutex still transfers ownership to this thread, so it
                            // counts as acquired; a closed handle is first replaced by a
                            // SafeWaitHandle over IntPtr.Zero.
                            if (mutex.SafeWaitHandle.IsClosed)
                            {
                                mutex.SafeWaitHandle = new Microsoft.Win32.SafeHandles.SafeWaitHandle(IntPtr.Zero, true);
                            }
                            hasHandle = true;
                        }
                        // The second attempt opens the mutex by name and polls once more; only an
                        // exception other than abandonment shows the GEN_071 warning.
                        if (hasHandle == false)
                        {
                            try
                            {
                                mutex = System.Threading.Mutex.OpenExisting("SonyUpdaterMutex");
                                hasHandle = mutex.WaitOne(0);
                                if (mutex.SafeWaitHandle.IsClosed)
                                {
                                    mutex.SafeWaitHandle = new Microsoft.Win32.SafeHandles.SafeWaitHandle(IntPtr.Zero, true);
                                }
                            }
                            catch (System.Threading.AbandonedMutexException)
                            {
                                if (mutex.SafeWaitHandle.IsClosed)
                                {
                                    mutex.SafeWaitHandle = new Microsoft.Win32.SafeHandles.SafeWaitHandle(IntPtr.Zero, true);
                                }
                                hasHandle = true;
                            }
                            catch (Exception)
                            { // file error or ...
                                // This is a warning only, and execution continues to the launch
                                // below; the steps after this block run whether hasHandle ended
                                // true or false.
                                MessageBox.Show(AppResource.GetString("GEN_071"),
                                                AppResource.GetString("Shared_AppName"),
                                                MessageBoxButton.OK,
                                                MessageBoxImage.Warning);
                            }
                        }
                    }
                    finally
                    {
                    }

                    // --- for AppStatus Pending START ---
                    AppSettings.Instance.SetApplicationSyncStatus("");
                    // --- for AppStatus Pending END ---

                    OnDialogClosedWithCallback();

                    // The updater starts after the callback is reported, with updaterPath as the
                    // program and the built string as its arguments.
                    System.Diagnostics.Process.Start(updaterPath, updaterArgument);

                    // --- close & exec updater program END ---
                }
            });

            //====================
            // for TermsOfUse
            //===================
            TermsOfUseOKButtonCommand = new RelayCommand(() =>
            {
                // Logs both terms-of-use agreement flags before closing; this handler changes
                // neither of them.
                DEBUG.Fire(""  +
                    "IsAgreedTermsOfUseInGeneralPrivacyPolicy [" + AppSettings.Instance.IsAgreedTermsOfUseInGeneralPrivacyPolicy.ToString() + "]");
                DEBUG.Fire(""  +
                    "IsAgreedTermsOfUseInImprovementPolicy [" + AppSettings.Instance.IsAgreedTermsOfUseInImprovementPolicy.ToString() + "]");

                OnDialogClosedWithCallback();

                // IsFirstTime is cleared after the callback and before Product_Privacy_Launch, so
                // that call already sees it as false.
                AppSettings.Instance.IsFirstTime = false;

                Product_Privacy_Launch();
            });
        }
    }
}
