/*
 * Backs several dialogs with one view model: update-download cancellation, consent to an
 * improvement program, licence, privacy and terms notices, software update prompts and results, a
 * tutorial pager and a firmware update disconnection notice. Every button command ends its dialog
 * the same way: it sets Result and CallbackParam and then CloseWindow, so the opener learns both a
 * yes/no outcome and which kind of button was used. The update texts depend on the static
 * UpdateMode and Model, which all instances share and which must be set before a dialog reads
 * them. Tutorial page data arrives through ExParam and is read when the tutorial view reports it
 * has loaded.
 */
using Microsoft.Toolkit.Uwp.Notifications;
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PCWidget.Communication;
using PCWidget.Model;
using PCWidget.Properties;
using PCWidget.Utility;
using Microsoft.Win32;
using WinRT.Interop;

namespace PCWidget.ViewModel
{
    public class SystemDialogViewModel : DialogViewModelBase
    {
        #region UI表示

        /// <summary>
        /// A new command is built on each read of this property; closing this way reports false
        /// with Close rather than Cancel.
        /// </summary>
        public RelayCommand CloseWindowCommand => new RelayCommand(_ =>
        {
            Result = false;
            CallbackParam = DialogCallbackParam.Close;
            CloseWindow = true;
        });

        /// <summary>
        /// Created on first read and reused afterwards, as are the other cached commands below.
        /// </summary>
        private RelayCommand downloadCancelCommand;
        public RelayCommand DownloadCancelCommand => downloadCancelCommand ?? (downloadCancelCommand = new RelayCommand(_ =>
        {
            // cancelEvent is reset before the confirmation and set again after it on both paths,
            // so it is back in its set state once the command returns.
            PCWidget.Communication.PcWidgetUpdaterDownloader.Current.cancelEvent.Reset();
            // Asks Yes or No with No as the default answer. StandardDialogResult is read right
            // after this call, and only true closes this dialog and cancels updating.
            ShowMessageDialog(new StandardMessageDialogMessageArgs(StringResources.STR_UPDATE_CANCEL, nameof(StringResources.STR_UPDATE_CANCEL)),
                              MessageBoxButton.YesNo,
                              MessageBoxImage.None,
                              MessageBoxResult.No);
            if (StandardDialogResult == true)
            {
                Result = false;
                CallbackParam = DialogCallbackParam.Cancel;
                CloseWindow = true;
                // Updating is cancelled after this dialog's close has been requested and before
                // cancelEvent is set again.
                PCWidget.Communication.PcWidgetUpdaterDownloader.Current.CancelUpdating();
            }
            PCWidget.Communication.PcWidgetUpdaterDownloader.Current.cancelEvent.Set();
        }));

        private RelayCommand registryButtonCommand;
        /// <summary>
        /// Accepting reports true with OK, while LaterButtonCommand below reports false with
        /// Cancel.
        /// </summary>
        public RelayCommand RegistryButtonCommand => registryButtonCommand ?? (registryButtonCommand = new RelayCommand(a =>
        {
            Result = true;
            CallbackParam = DialogCallbackParam.OK;
            CloseWindow = true;
        }));

        private RelayCommand laterButtonCommand;
        public RelayCommand LaterButtonCommand => laterButtonCommand ?? (laterButtonCommand = new RelayCommand(a =>
        {
            Result = false;
            CallbackParam = DialogCallbackParam.Cancel;
            CloseWindow = true;
        }));

        #endregion

        #region ソフトウェア改善プログラム利用規約
        /// <summary>
        /// Returns the part of the note before the placeholder. For a note "Read {0} first.",
        /// hereTextIndex is 5 and this returns "Read "; a note with no placeholder is returned
        /// whole.
        /// </summary>
        public string ImprovementPrivacyNoteFirstText
        {
            get
            {
                string firstText;
                if (hereTextIndex >= 0)
                {
                    firstText = StringResources.STR_PRIVACY_SETTINGS_NOTE.Substring(0, hereTextIndex);
                }
                else
                {
                    firstText = StringResources.STR_PRIVACY_SETTINGS_NOTE;
                }

                return firstText;
            }
        }
        /// <summary>
        /// Text for the link, meant to stand where the placeholder sits between the first and last
        /// texts.
        /// </summary>
        public string ImprovementPrivacyNoteHyperLinkText => StringResources.STR_PRIVACY_POLICY_HERE;
        public string ImprovementPrivacyNoteLastText
        {
            get
            {
                string lastText;
                if (hereTextIndex >= 0)
                {
                    var note = StringResources.STR_PRIVACY_SETTINGS_NOTE;

                    // Skips past the three-character placeholder; in "Read {0} first." the last
                    // text starts at 5 + 3 = 8 and is " first.". Without a placeholder this is
                    // empty, so no text is shown twice.
                    var lastTextIndex = hereTextIndex + hereText.Length;
                    lastText = note.Substring(lastTextIndex, note.Length - lastTextIndex);
                }
                else
                {
                    lastText = string.Empty;
                }

                return lastText;
            }
        }

        private static readonly string hereText = "{0}";
        /// <summary>
        /// Computed once for the type from the note string; -1 means the note has no placeholder,
        /// and both text properties then treat the note as having no link.
        /// </summary>
        private static readonly int hereTextIndex = StringResources.STR_PRIVACY_SETTINGS_NOTE.IndexOf(hereText);

        /// <summary>
        /// [はい] RadioButtonがチェックされかどうか
        /// </summary>
        private bool isImprovementRadioButtonAgree = false;
        public bool IsImprovementRadioButtonAgree
        {
            get
            {
                return isImprovementRadioButtonAgree;
            }
            set
            {
                // Checking either radio button marks the OK button as enabled; unchecking one does
                // not clear that here.
                SetProperty(ref isImprovementRadioButtonAgree, value);
                if (value)
                {
                    IsImprovementOKButtonEnabled = true;
                }
            }
        }

        /// <summary>
        /// [いいえ] RadioButtonがチェックされかどうか
        /// </summary>
        private bool isImprovementRadioButtonDisagree = false;
        public bool IsImprovementRadioButtonDisagree
        {
            get
            {
                return isImprovementRadioButtonDisagree;
            }
            set
            {
                // Mirrors the agree setter, but the OK command's Result reads only the agree flag,
                // never this one.
                SetProperty(ref isImprovementRadioButtonDisagree, value);
                if (value)
                {
                    IsImprovementOKButtonEnabled = true;
                }
            }
        }

        private Action<bool?, DialogCallbackParam, object> privacyNoteHyperLinkCallback = null;
        /// <summary>
        /// 個人情報の取り扱いについてHyperlinkのコールバック
        /// </summary>
        public Action<bool?, DialogCallbackParam, object> PrivacyNoteHyperLinkCallback
        {
            get
            {
                return privacyNoteHyperLinkCallback;
            }
            set
            {
                SetProperty(ref privacyNoteHyperLinkCallback, value);
            }
        }

        private RelayCommand privacyNoteHyperLinkCommand;
        /// <summary>
        /// 個人情報の取り扱いについてClickedコマンド
        /// </summary>
        public RelayCommand PrivacyNoteHyperLinkCommand => privacyNoteHyperLinkCommand ?? (privacyNoteHyperLinkCommand = new RelayCommand(_ =>
        {
            // Publishing PrivacyNoteHereCallback through the property lets the view observe the
            // click. The callback sets the property back to null, so each later click assigns it
            // again from null.
            PrivacyNoteHyperLinkCallback = PrivacyNoteHereCallback;
        }));

        /// <summary>
        /// OKボタンが有効にするかどうか
        /// </summary>
        private bool isImprovementOKButtonEnabled = false;
        public bool IsImprovementOKButtonEnabled
        {
            get
            {
                // Computed from the two radio flags rather than from the backing field, so OK is
                // enabled as soon as either answer is chosen. The setter, called from the radio
                // setters, goes through SetProperty for the bindings.
                return IsImprovementRadioButtonAgree || IsImprovementRadioButtonDisagree;
            }
            set
            {
                SetProperty(ref isImprovementOKButtonEnabled, value);
            }
        }

        /// <summary>
        /// OKボタンが押下された時の処理
        /// </summary>
        public RelayCommand ImprovementOKButtonCommand => new RelayCommand(_ =>
        {
            // Result is true only when the agree button is checked; CallbackParam is OK for either
            // answer, so the caller must read Result to tell consent from refusal.
            Result = IsImprovementRadioButtonAgree;
            CallbackParam = DialogCallbackParam.OK;
            CloseWindow = true;
        });

        /// <summary>
        /// 個人情報の取り扱い説明リンクコールバック
        /// </summary>
        /// <param name="result"></param>
        /// <param name="callbackParam">コールバックパラメータ</param>
        /// <param name="o">追加パラメータ</param>
        private void PrivacyNoteHereCallback(bool? result, DialogCallbackParam callbackParam, object o)
        {
            PrivacyNoteHyperLinkCallback = null;
        }
        #endregion

        /// <summary>
        /// The licence, privacy, privacy-without-statement and terms dialogs each have their own
        /// command, and each reports true with OK.
        /// </summary>
        public RelayCommand LicenseOKButtonCommand => new RelayCommand(_ =>
        {
            Result = true;
            CallbackParam = DialogCallbackParam.OK;
            CloseWindow = true;
        });

        public string LicenceText
        {
            get
            {
                var str = new StringBuilder();
                // Rebuilt on every read: the main licence, a blank line, the supplement and a
                // closing blank line.
                return str
                .AppendLine(StringResources.STR_BLUETOOTH_LICENSE)

                .AppendLine()
                .AppendLine(StringResources.STR_LICENSE_SUPPLEMENT)
                .AppendLine()

                .ToString();
            }
        }

        public RelayCommand PrivacyOKButtonCommand => new RelayCommand(_ =>
        {
            Result = true;
            CallbackParam = DialogCallbackParam.OK;
            CloseWindow = true;
        });

        public RelayCommand PrivacyNoStatementOKButtonCommand => new RelayCommand(_ =>
        {
            Result = true;
            CallbackParam = DialogCallbackParam.OK;
            CloseWindow = true;
        });

        /// <summary>
        /// Static, so one value is shared by all instances; it must be assigned before a dialog
        /// binds to the update texts below, which read it on every access.
        /// </summary>
        internal static FirmwareUpdateViewModel.UPDATE_VIEW_MODE UpdateMode { get; set; }
        internal static MODEL_ID Model { get; set; }


        #region ソフトウェア更新
        /// <summary>
        /// Choosing later reports false with Cancel, while the update command below reports true
        /// with OK.
        /// </summary>
        public RelayCommand SoftwareUpdateLaterButtonCommand => new RelayCommand(_ =>
        {
            Result = false;
            CallbackParam = DialogCallbackParam.Cancel;
            CloseWindow = true;
        });

        public RelayCommand SoftwareUpdateUpdateButtonCommand => new RelayCommand(_ =>
        {
            Result = true;
            CallbackParam = DialogCallbackParam.OK;
            CloseWindow = true;
        });

        public string UpdateMainNote
        {
            get
            {
                var UHD_Url = "https://help.example/help/tv/u27m90/h_zz/";
                var FHD_Url = "https://help.example/help/tv/f27m30/h_zz/";
                // Chooses a format string and its arguments by update mode; unknown modes give an
                // empty note. Monitor modes pass a link string as {0} and a number as {1}, and
                // MOUSE_DONGLE passes 2 and 20.
                switch (UpdateMode)
                {
                    case FirmwareUpdateViewModel.UPDATE_VIEW_MODE.HEADSET:
                        // In HEADSET mode the model decides as well: for example, GH_M2 formats
                        // STR_UPDATE_NOTE with 5, GTW and GH_H2 use the TWS wording, and any other
                        // model gives an empty note.
                        switch (Model)
                        {
                            case MODEL_ID.HDX_2959:
                            case MODEL_ID.HDX_2960:
                                return string.Format(StringResources.STR_UPDATE_NOTE, 30);

                            case MODEL_ID.GH_M2:
                                return string.Format(StringResources.STR_UPDATE_NOTE, 5);

                            case MODEL_ID.GTW:
                                return string.Format(StringResources.STR_UPDATE_NOTE_TWS, 20);

                            case MODEL_ID.GH_H2:
                                return string.Format(StringResources.STR_UPDATE_NOTE_TWS, 10);

                            default:
                                return string.Empty;
                        }

                    case FirmwareUpdateViewModel.UPDATE_VIEW_MODE.TWS:
                        return string.Format(StringResources.STR_UPDATE_NOTE_TWS, 20);

                    case FirmwareUpdateViewModel.UPDATE_VIEW_MODE.MONITOR_UHD_MAIN:
                        return string.Format(StringResources.STR_M_UPDATE_MAIN_NOTE1, UHD_Url, 20);
                    case FirmwareUpdateViewModel.UPDATE_VIEW_MODE.MONITOR_UHD_SUB:
                        return string.Format(StringResources.STR_M_UPDATE_SUB_NOTE1, UHD_Url, 10);
                    case FirmwareUpdateViewModel.UPDATE_VIEW_MODE.MONITOR_FHD_MAIN:
                        return string.Format(StringResources.STR_M_UPDATE_F27M30_MAIN_NOTE1, FHD_Url, 15);
                    case FirmwareUpdateViewModel.UPDATE_VIEW_MODE.MONITOR_FHD_SUB:
                        return string.Format(StringResources.STR_M_UPDATE_F27M30_SUB_NOTE1, FHD_Url, 10);

                    case FirmwareUpdateViewModel.UPDATE_VIEW_MODE.MOUSE_MOUSE:
                        return string.Format(StringResources.STR_UPDATE_NOTE_MOUSE, 2);
                    case FirmwareUpdateViewModel.UPDATE_VIEW_MODE.MOUSE_DONGLE:
                        return string.Format(StringResources.STR_UPDATE_NOTE_MOUSE_DONGLE, 2, 20);
                    case FirmwareUpdateViewModel.UPDATE_VIEW_MODE.KEYBOARD:
                        return string.Format(StringResources.STR_UPDATE_NOTE_KEYBOARD, 2);

                    default:
                        return string.Empty;
                }
            }
        }

        public string UpdateNote 
        { 
            get
            {
                // Headset and TWS share the headset disclaimer, and the UHD and FHD variants of
                // the main or sub monitors share one disclaimer each. Any other mode returns
                // STR_UPDATE_NOTE as it stands, without formatting.
                switch (UpdateMode)
                {
                    case FirmwareUpdateViewModel.UPDATE_VIEW_MODE.HEADSET:
                    case FirmwareUpdateViewModel.UPDATE_VIEW_MODE.TWS:
                        return PCWidget.Communication.FwUpdaterDownloader.Headset.GetUpdateDisclaimerString();
                    case FirmwareUpdateViewModel.UPDATE_VIEW_MODE.MONITOR_UHD_MAIN:
                    case FirmwareUpdateViewModel.UPDATE_VIEW_MODE.MONITOR_FHD_MAIN:
                        return PCWidget.Communication.FwUpdaterDownloader.MonitorMain.GetUpdateDisclaimerString();
                    case FirmwareUpdateViewModel.UPDATE_VIEW_MODE.MONITOR_UHD_SUB:
                    case FirmwareUpdateViewModel.UPDATE_VIEW_MODE.MONITOR_FHD_SUB:
                        return PCWidget.Communication.FwUpdaterDownloader.MonitorSub.GetUpdateDisclaimerString();

                    case FirmwareUpdateViewModel.UPDATE_VIEW_MODE.MOUSE_MOUSE:
                        return PCWidget.Communication.FwUpdaterDownloader.MouseMouse.GetUpdateDisclaimerString();
                    case FirmwareUpdateViewModel.UPDATE_VIEW_MODE.MOUSE_DONGLE:
                        return PCWidget.Communication.FwUpdaterDownloader.MouseDongle.GetUpdateDisclaimerString();
                    case FirmwareUpdateViewModel.UPDATE_VIEW_MODE.KEYBOARD:
                        return PCWidget.Communication.FwUpdaterDownloader.Keyboard.GetUpdateDisclaimerString();

                    default:
                        return StringResources.STR_UPDATE_NOTE;
                }
            }
        }


        public string SoftwareUpdateCompletedText
        {
            get
            {
                // Only the two sub-monitor modes get their own completion text; every other mode
                // gets the general completion message.
                switch (UpdateMode)
                {
                    case FirmwareUpdateViewModel.UPDATE_VIEW_MODE.MONITOR_UHD_SUB:
                    case FirmwareUpdateViewModel.UPDATE_VIEW_MODE.MONITOR_FHD_SUB:
                        return StringResources.STR_M_UPDATE_SUB_NOTE3;

                    default:
                        return StringResources.STR_UPDATE_COMPLETION;
                }
            }
        }

        public RelayCommand SoftwareUpdateCompletedOKCommand => new RelayCommand(_ =>
        {
            Result = true;
            CallbackParam = DialogCallbackParam.OK;
            CloseWindow = true;
        });

        public RelayCommand TermsOfUseOKButtonCommand => new RelayCommand(_ =>
        {
            Result = true;
            CallbackParam = DialogCallbackParam.OK;
            CloseWindow = true;
        });
        #endregion // ソフトウェア更新


        #region チュートリアル
        
        /// <summary>
        /// Both start at 1, so a tutorial opened without page data shows page 1 of 1.
        /// </summary>
        private int tutorialCurrentPage = 1;
        public int TutorialCurrentPage
        {
            get
            {
                return tutorialCurrentPage;
            }
            set
            {
                SetProperty(ref tutorialCurrentPage, value);
            }
        }
        
        private int tutorialPageCount = 1;
        public int TutorialPageCount
        {
            get
            {
                return tutorialPageCount;
            }
            set
            {
                SetProperty(ref tutorialPageCount, value);
            }
        }
        
        /// <summary>
        /// Assigned once the tutorial has loaded and cleared to null before the dialog closes.
        /// </summary>
        private EventHandler animationPngCallback = null;
        public EventHandler AnimationPngCallback
        {
            get
            {
                return animationPngCallback;
            }
            set
            {
                SetProperty(ref animationPngCallback, value);
            }
        }

        private RelayCommand tutorialLoaded;
        public RelayCommand TutorialLoaded => tutorialLoaded ?? (tutorialLoaded = new RelayCommand(a =>
        {
            // ExParam must be a Tuple<int, int> of current page and page count, for example (2, 5)
            // for page 2 of 5; anything else leaves the pages and the callback unchanged.
            if (ExParam is Tuple<int, int> param)
            {
                TutorialCurrentPage = param.Item1;
                TutorialPageCount = param.Item2;

                AnimationPngCallback = AnimationPngCallbackFunc;
            }
        }));

        private RelayCommand tutorialButtonCommand;
        public RelayCommand TutorialButtonCommand => tutorialButtonCommand ?? (tutorialButtonCommand = new RelayCommand(o =>
        {
            // Only a DialogCallbackParam parameter is acted on; other values leave the dialog
            // open.
            if (o is DialogCallbackParam param)
            {
                AnimationPngCallback = null;
                // Result is true for Next or Close and false for any other parameter, while
                // CallbackParam keeps the exact value so the caller can tell Next from Close.
                Result = param == DialogCallbackParam.Next || param == DialogCallbackParam.Close;
                CallbackParam = param;
                CloseWindow = true;
            }
        }));

        private void AnimationPngCallbackFunc(object sender, EventArgs e)
        {
        }
        #endregion // チュートリアル


        #region FW Update

        private RelayCommand fwUpdateTWSDisconnectedCommand;
        public RelayCommand FwUpdateTWSDisconnectedCommand => fwUpdateTWSDisconnectedCommand ?? (fwUpdateTWSDisconnectedCommand = new RelayCommand(o =>
        {

            if (o is DialogCallbackParam param)
            {
                // Result is true only for OK, but every DialogCallbackParam value still closes the
                // dialog and is passed on as CallbackParam.
                Result = param == DialogCallbackParam.OK;
                CallbackParam = param;
                CloseWindow = true;
            }
        }));
        #endregion // FW Update
    }
}
