/*
 * Turns a WebView2 into the sign-in page of an OAuth flow. Setting the attached Callback prepares
 * the view once: it creates a WebView2 environment, clears and logs browsing data, and hooks
 * NavigationStarting. When a navigation carries the authorization callback with a code, the URI
 * goes to HRTFWebView2Runner.StartAccessTokenApi. The resulting HTTP status is passed to whichever
 * callback the view holds at that time.
 */
using Microsoft.Web.WebView2.Core;
using PCWidget.Common;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Security.Policy;
using System.Threading.Tasks;
using System.Windows;

namespace PCWidget.View
{
    public static class HRTFWebView2Behavior
    {
        /// <summary>
        /// Marks views that are already prepared. Weak keys let a discarded WebView2 be collected
        /// without its entry keeping it alive.
        /// </summary>
        private static readonly ConditionalWeakTable<Microsoft.Web.WebView2.Wpf.WebView2, object> InitializedViews =
            new ConditionalWeakTable<Microsoft.Web.WebView2.Wpf.WebView2, object>();
        /// <summary>
        /// WebView2での認証処理後のリダイレクトをキャプチャするためのプロパティ
        /// </summary>
        public static readonly DependencyProperty CallbackProperty =
            DependencyProperty.RegisterAttached(
                "Callback",
                typeof( Action<HttpStatusCode> ),
                typeof( HRTFWebView2Behavior ),
                new PropertyMetadata(
                    null,
                    async ( d, _ ) =>
                    {
                        // WebView2でリダイレクトを触りにいけるキャッシュを作る
                        Microsoft.Web.WebView2.Wpf.WebView2 wv = (Microsoft.Web.WebView2.Wpf.WebView2)d;
                        // The view is set up once; later callback values are read when the redirect arrives.
                        if ( InitializedViews.TryGetValue( wv, out _ ) )
                        {
                            return;
                        }
                        // The view is recorded before the first await, so a second change that
                        // arrives while initialization is still running returns early instead of
                        // preparing the view twice.
                        InitializedViews.Add( wv, new object() );
                        // A null browser folder selects the installed WebView2 runtime. The user
                        // data folder is the HrtfAuth folder under the application temp path.
                        var temp = await Microsoft.Web.WebView2.Core.CoreWebView2Environment.CreateAsync(
                            null, Path.Combine( FilePath.UserApplicationTempFile, "HrtfAuth" ) ).ConfigureAwait( true );

                        await wv.EnsureCoreWebView2Async( temp ).ConfigureAwait( true );
                        await wv.CoreWebView2.Profile.ClearBrowsingDataAsync().ConfigureAwait( true ); // キャッシュのクリア
                        Log.Instance.WriteLog( LogLevel.INFO, $"WebView2のキャッシュをクリアしました。", nameof( HRTFWebView2Behavior ), nameof( OpenDialogBehavior.SetCallback ) );

                        // Redirectをハンドリング
                        wv.CoreWebView2.NavigationStarting += async ( _, e ) =>
                        {
                            if ( e.Uri.Contains( "https://oauth.service.example/oauth/cb?code=" ) )
                            {
                                // The whole URI, code included, is passed on. ConfigureAwait(true)
                                // resumes on the UI thread, where the callback then runs.
                                HttpStatusCode result = await HRTFWebView2Runner.StartAccessTokenApi( e.Uri ).ConfigureAwait( true );
                                GetCallback( d )( result );
                            }
                        };
                    } ) );

        /// <summary>
        /// CallbackProperty取得
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static Action<HttpStatusCode> GetCallback( DependencyObject d ) => (Action<HttpStatusCode>)d.GetValue( CallbackProperty );

        /// <summary>
        /// CallbackProperty設定
        /// </summary>
        /// <param name="d"></param>
        /// <param name="value"></param>
        public static void SetCallback( DependencyObject d, Action<HttpStatusCode> value ) => d.SetValue( CallbackProperty, value );
    }
}
