/*
 * Gives view models shared guidance popups: three commands show help text, text followed by a
 * link, or text with a link inside a sentence. All of them use one static popup window that every
 * view model shares. Each command's parameter is either the text payload alone or an array holding
 * the target control and the payload, which SeparateParameter turns into one shape. After showing,
 * InitHelpPopupFocus makes the popup a cycling focus scope, chooses which link, if any, is a tab
 * stop and moves keyboard focus to the close button. ClosePopUpWindow lets a derived view model
 * close whatever guidance is open.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using PCWidget.Model;
using PCWidget.Properties;
using PCWidget.Utility;
using Microsoft.Win32;
using PCWidget.View;
using System.Collections.ObjectModel;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// <see cref="UserControl"/> を表示する場合のViewModel基底クラス
    /// </summary>
    public abstract class ViewModelBase : DummyWindowOpenerBase
    {
        public ObservableCollection<Inline> PopupTextInlines { get; set; }

        //-----------------------     ガイダンスポップアップ関連     -----------------------

        // ポップアップウィンドウ
        private static PopupWindow windowPopup { get; } = new PopupWindow();

        /// <summary>
        /// ガイダンスアイコンクリック時の処理コマンド
        /// </summary>
        public RelayCommand GuideClickedCommand { get; } = new RelayCommand(GuidePopupShowExecute);

        /// <summary>
        /// ガイダンスアイコンクリック時の処理コマンド(リンク付き)
        /// </summary>
        public RelayCommand GuideWithLinkClickedCommand { get; } = new RelayCommand(GuideWithLinkPopupShowExecute);

        /// <summary>
        /// ガイダンスアイコンクリック時の処理コマンド(中間リンク付き)
        /// </summary>
        public RelayCommand GuideWithInlineLinkClickedCommand { get; } = new RelayCommand(GuideWithInlineLinkPopupShowExecute);

        /// <summary>
        /// ガイダンスアイコンクリック時のポップアップ表示
        /// </summary>
        /// <param name="parameter"></param>
        private static void GuidePopupShowExecute(object parameter)
        {
            // values[0] is the target control or null, and values[1] is the payload; a payload
            // that is not a string shows nothing.
            var values = SeparateParameter(parameter);

            var helpText = values[1] as string;
            if (helpText == null)
            {
                return;
            }

            var targetControl = values[0] as Control;
            // The target is null when the parameter was not an array or when element 0 is not a
            // Control.
            windowPopup.ShowPopup(helpText, target: targetControl);

            InitHelpPopupFocus(HelpFocusType.CLOSE_ONLY);
        }

        protected ViewModelBase()
        {            
        }

        protected void ClosePopUpWindow()
        {
            // The popup is shared, so this closes it no matter which view model opened it.
            if (windowPopup.IsOpen)
            {
                windowPopup.IsOpen = false;
            }
        }


        //-----------------------     特別（リンク付きガイダンス）     -----------------------
        /// <summary>
        /// ガイダンスアイコンクリック時のポップアップ表示（リンク付き）
        /// </summary>
        private static void GuideWithLinkPopupShowExecute(object parameter)
        {
            var values = SeparateParameter(parameter);

            // The payload must be (pretext, url, hyperlinkText); any other shape shows nothing.
            var textAndLink = values[1] as Tuple<string, string, string>;
            if (textAndLink == null)
            {
                return;
            }

            (var pretext, var url, var hyperlinkText) = textAndLink;
            var targetControl = values[0] as Control;

            // ポップアップHyperlinkにフォーカスを合わせないように設定
            windowPopup.HyperLink.Focusable = false;
            // The hyperlink is made non-focusable before showing. With a non-empty url,
            // InitHelpPopupFocus still makes it a tab stop; otherwise only the close button is
            // one.
            windowPopup.ShowPopup(pretext, url, hyperlinkText, target: targetControl);
            if (!string.IsNullOrEmpty(url))
            {
                InitHelpPopupFocus(HelpFocusType.WITH_LINK);
            }
            else
            {
                InitHelpPopupFocus(HelpFocusType.CLOSE_ONLY);
            }
        }

        //-----------------------     特別２（文中リンク付きガイダンス）     -----------------------
        /// <summary>
        /// ガイダンスアイコンクリック時のポップアップ表示（文中リンク付き）
        /// パラメータの各要素:
        /// pretext：            先頭の文言
        /// url：                リンク位置を {0} で示した文言
        /// beforeHyperlinkText：リンクに渡す第一要素
        /// hyperlinkText：      リンクに渡す第二要素
        /// </summary>
        private static void GuideWithInlineLinkPopupShowExecute(object parameter)
        {
            var values = SeparateParameter(parameter);

            var textAndLink = values[1] as Tuple<string, string, string, string>;
            if (textAndLink == null)
            {
                return;
            }

            (var pretext, var url, var beforeHyperlinkText, var hyperlinkText) = textAndLink;
            // Splitting on the placeholder yields the text before and after the link: "See {0}
            // here" gives "See " and " here". Without a placeholder the first piece is the whole
            // text and ElementAtOrDefault gives null for the second.
            var splitUrl = url.Split("{0}");
            Control targetControl = null;
            if (values[0] is Control)
            {
                targetControl = (Control)values[0];
            }

            // Passes, in order: pretext, a line break, the text before the link, the link's two
            // values as a tuple, the text after it and the target control.
            windowPopup.ShowPopupFree(new object[] { pretext, "\n", splitUrl.ElementAtOrDefault(0), Tuple.Create(beforeHyperlinkText, hyperlinkText), splitUrl.ElementAtOrDefault(1), targetControl });

            // Link focus is decided by whether hyperlinkText is empty, not by whether url
            // contained a placeholder.
            if (!string.IsNullOrEmpty(hyperlinkText))
            {
                InitHelpPopupFocus(HelpFocusType.WITH_INLINE_LINK);
            }
            else
            {
                InitHelpPopupFocus(HelpFocusType.CLOSE_ONLY);
            }
        }

        private static void InitHelpPopupFocus(HelpFocusType focusType)
        {
            // The popup becomes its own focus scope with Tab cycling inside it, and the close
            // button is a tab stop in every mode.
            FocusManager.SetIsFocusScope(windowPopup, true);
            KeyboardNavigation.SetTabNavigation(windowPopup, KeyboardNavigationMode.Cycle);
            KeyboardNavigation.SetIsTabStop(windowPopup.CloseButton, true);
            switch (focusType)
            {
                case HelpFocusType.CLOSE_ONLY:
                    KeyboardNavigation.SetIsTabStop(windowPopup.HyperLink, false);
                    break;
                case HelpFocusType.WITH_LINK:
                    KeyboardNavigation.SetIsTabStop(windowPopup.HyperLink, true);
                    break;
                case HelpFocusType.WITH_INLINE_LINK:
                    KeyboardNavigation.SetIsTabStop(windowPopup.HyperLink, false);
                    // Only the first CustomHyperlink in the popup's link texts becomes a tab stop.
                    // If there is none, the method recurses once with CLOSE_ONLY, which does not
                    // recurse further.
                    var inlineUrl = windowPopup.PopupLinkTexts.OfType<CustomHyperlink>().FirstOrDefault();
                    if (inlineUrl != null)
                    {
                        KeyboardNavigation.SetIsTabStop(inlineUrl, true);
                    }
                    else
                    {
                        InitHelpPopupFocus(HelpFocusType.CLOSE_ONLY);
                    }
                    break;
            }
            // Whatever the mode, keyboard focus starts on the close button.
            Keyboard.Focus(windowPopup.CloseButton);
        }

        private enum HelpFocusType
        {
            WITH_LINK,
            WITH_INLINE_LINK,
            CLOSE_ONLY
        }

        /// <summary>
        /// パラメータをViewの要素とポップアップのテキストで切り分けます。
        /// </summary>
        /// <param name="parameter">クリックイベントのパラメータ</param>
        /// <returns>切り分けたパラメータの配列（ 0：View上の要素, 1：テキストのパラメータ ）</returns>
        private static object[] SeparateParameter(object parameter)
        {
            // An object[] is returned unchanged and must hold the control at index 0 and the
            // payload at index 1; any other value, such as a plain string, becomes { null, value
            // }.
            if (parameter is object[] arr)
            {
                return arr;
            }
            return new[] { (object)null, parameter };
        }
    }
}
