/*
 * Backs a multi-step HRTF setup dialog: an explanation screen with links, a step 1 description, a
 * step 2 that shows either download progress or a WebView2 page, and a completion screen. It
 * inherits the CloseWindow, Result and CallbackParam handling of DialogViewModelBase. Each
 * screen's commands are get-only properties, and results leave through the callback properties the
 * opener assigns.
 */
using LOG = PCWidget.Utility.LogWrapper;

using PCWidget.Utility;
using System;
using System.Windows;
#pragma warning disable CS1591, CS1591

namespace PCWidget.ViewModel
{
    /// <summary>
    /// 「呼出」-「EQ」-「HRTF」-「Setup」で起動するHRTF用のビューモデル
    /// </summary>
    public class HRTFDialogViewModel : DialogViewModelBase
    {
        /// <summary>
        /// A public field, distinct from the HrtfStep2LoadedCommand property whose name differs
        /// only in case; WPF bindings resolve properties, not fields, so a view bound to that name
        /// uses the property.
        /// </summary>
        public RelayCommand hrtfStep2LoadedCommand;

        //-------------------------------------------------------------------------
        // Hardware ID生成の説明画面
        //-------------------------------------------------------------------------
        public RelayCommand ProcessExplanationCancelCommand { get; } = null;

        public RelayCommand ProcessExplanationNextCommand { get; } = null;

        public RelayCommand ProcessExWhyToShootHyperLinkCommand { get; } = null;
        public RelayCommand ProcessExPhotoHandlingHyperLinkCommand { get; } = null;

        /// <summary>
        /// Same shape as the dialog result pair in DialogViewModelBase: the bool? Result and the
        /// DialogCallbackParam.
        /// </summary>
        public Action<bool?, DialogCallbackParam> HrtfHyperLinkDialogCallback { get; set; } = null;
        private string _hrtfDescriptionText = null;

        //-------------------------------------------------------------------------
        // STEP1.
        //-------------------------------------------------------------------------
        public string HrtfDescriptionText
        {
            // Get-only with no change notice; a binding reads whatever the backing field holds,
            // which starts as null.
            get { return _hrtfDescriptionText; }
        }

        public RelayCommand ApplyHRTFApplyButtonCommand { get; } = null;
        public RelayCommand ApplyHRTFRecreateButtonCommand { get; } = null;

        //-------------------------------------------------------------------------
        // STEP2. (Downloading)
        //-------------------------------------------------------------------------
        private int _downloadingHrtfProgressValue = 0;
        public int DownloadingHRTFProgressValue
        {
            get { return _downloadingHrtfProgressValue; }
            set
            {
                // Each progress value is logged before SetProperty.
                LOG.Info($"value={value}");

                SetProperty(ref _downloadingHrtfProgressValue, value);
            }
        }
        public RelayCommand HrtfDownloadingLoadedCommand { get; } = null;

        //-------------------------------------------------------------------------
        // STEP2. (web2view)
        //-------------------------------------------------------------------------
        public Action<System.Net.HttpStatusCode> HrtfWebView2Callback
        {
            get;
            set;
        }

        public RelayCommand Webview2LoadedCommand { get; } = null;
        public RelayCommand Step1BackButtonCommand { get; } = null;
        public RelayCommand WebView2BackButtonCommand { get; } = null;
        public RelayCommand WebView2ForwardButtonCommand { get; } = null;
        public RelayCommand HrtfStep2LoadedCommand { get; } = null;
        public RelayCommand Step2CancelButtonCommand { get; } = null;
        public RelayCommand CompletedOKButtonCommand { get; } = null;
        public RelayCommand HyperLinkDialogOKButtonCommand { get; } = null;
    }
}
