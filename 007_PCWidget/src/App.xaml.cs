/*
 * Closes the splash screen from any thread. The work is queued onto the application's UI
 * dispatcher, which finds the first open SplashWindow and closes it.
 */
using PCWidget.Common;
using PCWidget.Models;
using PCWidget.Models.Communication.PC;
using PCWidget.Models.Logger;
using PCWidget.Repository;
using PCWidget.View;
using PCWidget.ViewModel;
using System;
using System.Data;
using System.Linq;
using System.Runtime;
using System.Windows;
using System.Windows.Threading;

namespace PCWidget
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// スプラッシュウィンドウを閉じる
        /// </summary>
        public void CloseSplashWindow()
        {
            // Invoke is synchronous, so the calling thread waits until the window has closed.
            // Application.Windows may only be read on the UI thread, which is why the search runs
            // here.
            this.Dispatcher.Invoke( (Action)( () =>
            {
                SplashWindow? win = App.Current.Windows
                                              .Cast<Window>()
                                              .FirstOrDefault( f => f is SplashWindow ) as SplashWindow;

                // With no splash window open, nothing happens.
                if( !( win is null ) ) win.Close();
            } ), DispatcherPriority.Normal );
        }
    }
}
