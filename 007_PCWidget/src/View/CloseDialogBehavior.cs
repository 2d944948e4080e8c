/*
 * Attached properties that let markup close the window containing an element. Result holds the
 * DialogResult to hand over. Raising Close from false to true looks up the element's window,
 * copies Result into DialogResult and closes the window. Result must already be set when Close
 * changes, because it is read at that moment.
 */
using PCWidget.Common;
using System.Windows;

namespace PCWidget.View
{
    public sealed class CloseDialogBehavior
    {
        /// <summary>
        /// Dialog処理結果Flag
        /// </summary>
        public static readonly DependencyProperty ResultProperty =
            DependencyProperty.RegisterAttached(
                "Result", // 添付プロパティとして定義すべくRegisterAttached();
                typeof( bool? ),
                typeof( CloseDialogBehavior ),
                new PropertyMetadata( null ) );

        /// <summary>
        /// Closeトリガ
        /// </summary>
        public static readonly DependencyProperty CloseProperty =
            DependencyProperty.RegisterAttached(
                "Close", // 添付プロパティとして定義すべくRegisterAttached();
                typeof( bool ),
                typeof( CloseDialogBehavior ),
                new UIPropertyMetadata( false,
                    ( o, e ) =>
                    {
                        // 依存関係プロパティの更新を監視するオブジェクトのイベントハンドラ
                        var owner = o as FrameworkElement;
                        if ( owner == null )
                        {
                            return;
                        }

                        // Only a false-to-true edge closes the window. Setting true again while
                        // the value is already true raises no change, so a bound trigger has to
                        // return to false before it can close another window.
                        if ( !(bool)e.OldValue && (bool)e.NewValue ) // Closeに変更があるのでダイアログを閉じる処理を実行
                        {
                            Window window = Window.GetWindow( owner );
                            // When the element is not inside any window, the trigger does nothing.
                            if ( window != null )
                            {
                                // On a window shown with ShowDialog, assigning DialogResult
                                // already ends the dialog. On a window shown modelessly, the
                                // assignment throws InvalidOperationException.
                                window.DialogResult = GetResult( owner );
                                window.Close();
                            }
                        }
                    } ) );

        /// <summary>
        /// 結果取得
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public static bool? GetResult( DependencyObject target ) => (bool?)target.GetValue( ResultProperty );

        /// <summary>
        /// 結果設定
        /// </summary>
        /// <param name="target"></param>
        /// <param name="value"></param>
        public static void SetResult( DependencyObject target, bool? value ) => target.SetValue( ResultProperty, value );

        /// <summary>
        /// Closeトリガ取得
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public static bool GetClose( DependencyObject target ) => (bool)target.GetValue( CloseProperty );

        /// <summary>
        /// Closeトリガ設定
        /// </summary>
        /// <param name="target"></param>
        /// <param name="value"></param>
        public static void SetClose( DependencyObject target, bool value ) => target.SetValue( CloseProperty, value );
    }
}
