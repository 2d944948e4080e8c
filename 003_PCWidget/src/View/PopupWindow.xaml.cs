/*
 * A popup that shows either a plain message with one optional link, through ShowPopup, or a mixed
 * run of text and links built from an argument list, through ShowPopupFree. Both entry points
 * first call SetMode to clear all three text areas and choose the visible panel. They then fill
 * that panel, open the popup and copy the combined text onto the close button's automation help
 * text. The url field is shared between ShowPopup and the fixed link's click handler, while
 * free-mode links capture their own URLs. Closing moves keyboard focus back to the placement
 * target.
 */
using PCWidget.Model;
using PCWidget.Utility;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;

namespace PCWidget.View
{
    /// <summary>
    /// PopupWindow.xaml の相互作用ロジック
    /// CMTのPopupWindowのP2H版
    /// CustomHyperlinkやInlinesに対応した
    /// 方法１(新規作成モード)
    /// ・文章の一部にリンクを挿入する場合
    /// ・文章がリンクのみの場合
    /// </summary>
    public partial class PopupWindow : Popup
    {
        private string url;

        public ObservableCollection< Inline > PopupLinkTexts { get; set; }

        /// <summary>
        /// After SetMode the inactive panel's text is empty, so this mostly yields the active
        /// panel's text; the null-conditionals give an empty part for a missing element.
        /// </summary>
        public string NarratorHelpText { get { return DispStr?.Text + HyperLinkDispStr?.Text + FreeStyleStr?.Text; } }

        public PopupWindow()
        {
            InitializeComponent();
            // Created here so ShowPopupFree can clear and refill it on every call.
            PopupLinkTexts = new ObservableCollection<Inline>();
            HyperLink.Click += HyperLink_Click;
        }

        public void ShowPopup( string text, string linkText = null, string url = null, Control target = null )
        {
            SetMode( "normal" );

            //ポップアップのテキストをセット
            DispStr.Text = text;
            //ポップアップのURLとURLテキストをセット
            HyperLinkDispStr.Text = linkText;
            // Only a null linkText hides the link row; an empty string still shows it.
            HyperLinkTextBlock.Visibility = linkText != null ? Visibility.Visible : Visibility.Collapsed;
            // Read later by HyperLink_Click; a null or empty url makes clicking the link do
            // nothing.
            this.url = url;
            //配置場所を指定する場合
            if ( target != null )
            {
                //ポップアップの親(配置場所の基準)の設定
                PlacementTarget = target;
                //配置場所を特定の場所に固定
                Placement = PlacementMode.Bottom;
            }
            // When target is null, the placement target and mode from an earlier call stay in
            // effect.
            IsOpen = true;

            //Narratorで読み上げる用
            AutomationProperties.SetHelpText( CloseButton, NarratorHelpText );
        }

        /// <summary>
        /// Items are read in order: a string becomes plain text, a Tuple&lt;string,string&gt;
        /// becomes a link (text, URL), an int sets the font size for later items, and a Control
        /// sets placement; other types are ignored. Example: ("Read ", 12, ("guide", u), " now")
        /// gives "Read " at the block's size, then "guide" and " now" at 12.
        /// </summary>
        public void ShowPopupFree( params object[] components )
        {
            SetMode( "free" );

            // null means use the FreeStyleStr font size.
            int? size = null;
            var target = FreeStyleStr;
            // Cleared so inlines from a previous call do not pile up.
            PopupLinkTexts.Clear();

            foreach ( var component in components )
            {
                switch ( component )
                {
                    case string text:
                        var run = new Run( text ) { FontSize = size ?? target.FontSize };
                        PopupLinkTexts.Add( run );
                        break;

                    case Tuple<string, string> tuple:
                        var str = tuple.Item1;
                        var linkUrl = tuple.Item2;
                        // Each link opens its own captured linkUrl, both on click and on the Space
                        // key, and never uses the url field.
                        var hyperLink = new CustomHyperlink();

                        //URLを開く用のイベントセット
                        hyperLink.Click += ( sender, e ) => this.OpenUrl( linkUrl );

                        //ホバー時のマウスカーソルをセット
                        hyperLink.Cursor = System.Windows.Input.Cursors.Hand;
                        //フォントサイズをセット
                        hyperLink.FontSize = size ?? target.FontSize;

                        //アクセス性改善 アクセスキーと対象のキーバインドを追加
                        hyperLink.InputBindings.Add( new System.Windows.Input.KeyBinding( new RelayCommand( _ => this.OpenUrl( linkUrl ), null ), new System.Windows.Input.KeyGesture( System.Windows.Input.Key.Space ) ) );

                        hyperLink.Inlines.Add( new Run( str ) );
                        PopupLinkTexts.Add( hyperLink );
                        break;

                    case int:
                        var fontSize = (int)component;
                        // Zero or a negative value resets later items to the default size.
                        size = ( fontSize > 0 ) ? fontSize : (int?)null;
                        break;

                    case Control:
                        var placementTarget = (Control)component;
                        if ( placementTarget != null )
                        {
                            PlacementTarget = placementTarget;
                            Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
                        }
                        break;
                }
            }

            // The built inlines replace the block's content; PopupLinkTexts keeps referring to the
            // same objects.
            target.Inlines.Clear();
            target.Inlines.AddRange( PopupLinkTexts );

            IsOpen = true;

            //Narratorで読み上げる用
            AutomationProperties.SetHelpText( CloseButton, NarratorHelpText );
        }

        /// <summary>
        /// Any mode other than "normal" or "free" collapses both panels.
        /// </summary>
        private void SetMode( string mode )
        {
            //テキストをクリアする
            DispStr.Text = string.Empty;
            HyperLinkDispStr.Text = string.Empty;
            FreeStyleStr.Text = string.Empty;

            NormalStyle.Visibility = mode.Equals( "normal" ) ? Visibility.Visible : Visibility.Collapsed;
            FreeStyle.Visibility = mode.Equals( "free" ) ? Visibility.Visible : Visibility.Collapsed;
        }

        //ポップアップを閉じるボタンが押した時の処理
        private void OnClickCloseButton( object sender, RoutedEventArgs e )
        {
            //配置元にフォーカスを戻す
            if ( PlacementTarget != null )
            {
                // Focus goes back to the control the popup was placed under, before the popup
                // closes.
                System.Windows.Input.Keyboard.Focus( PlacementTarget );
            }
            IsOpen = false;
        }

        private void HyperLink_Click( object sender, RoutedEventArgs e )
        {
            if ( !string.IsNullOrEmpty( url ) )
            {
                OpenUrl( url );
            }
        }

        private void OpenUrl( string url )
        {
            // UseShellExecute lets the system's default handler open the URL; the returned
            // Process, which may be null, is disposed at once without waiting for it.
            var processStartInfo = new ProcessStartInfo( url );
            processStartInfo.UseShellExecute = true;
            using ( var p = Process.Start( processStartInfo ) ) { }
        }
    }
}
