using PCWidget.Common;
using PCWidget.ViewModel;
using System;
using System.Windows;

namespace PCWidget.View
{
    /// <summary>
    /// Attached properties that only describe a dialog: its window type, its view model type, the
    /// view placed inside it, and a callback that receives the dialog result and a
    /// DialogCallbackParam. None of them has a change handler, so setting them opens nothing by
    /// itself. Whatever reads them decides when the dialog is shown. All of them default to null,
    /// so each one a caller relies on has to be set explicitly.
    /// </summary>
    public sealed class OpenDialogBehavior
    {
        /// <summary>
        /// WindowType指定
        /// </summary>
        public static readonly DependencyProperty WindowTypeProperty =
            DependencyProperty.RegisterAttached(
                "WindowType", // 添付プロパティとして定義すべくRegisterAttached();
                typeof( Type ),
                typeof( OpenDialogBehavior ),
                new PropertyMetadata( null ) );

        /// <summary>
        /// ViewModelType指定
        /// </summary>
        public static readonly DependencyProperty ViewModelTypeProperty =
             DependencyProperty.RegisterAttached(
                "ViewModelType", // 添付プロパティとして定義すべくRegisterAttached();
                typeof( Type ),
                typeof( OpenDialogBehavior ),
                new PropertyMetadata( null ) );

        /// <summary>
        /// Dialogに格納する用のViewを指定する
        /// </summary>
        public static readonly DependencyProperty DialogTypeProperty =
             DependencyProperty.RegisterAttached(
                "DialogType", // 添付プロパティとして定義すべくRegisterAttached();
                typeof( Type ),
                typeof( OpenDialogBehavior ),
                new PropertyMetadata( null ) );

        /// <summary>
        /// コールバック時に用いるアクションを指定する
        /// </summary>
        public static readonly DependencyProperty CallbackProperty =
             DependencyProperty.RegisterAttached(
                "Callback", // 添付プロパティとして定義すべくRegisterAttached();
                typeof( Action<bool?, DialogCallbackParam> ),
                typeof( OpenDialogBehavior ),
                new PropertyMetadata( null ) );

        /// <summary>
        /// WindowType取得
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public static Type GetWindowType( DependencyObject target ) => (Type)target.GetValue( WindowTypeProperty );

        /// <summary>
        /// WindowType設定
        /// </summary>
        /// <param name="target"></param>
        /// <param name="value"></param>
        public static void SetWindowType( DependencyObject target, Type value ) => target.SetValue( WindowTypeProperty, value );

        /// <summary>
        /// ViewModelType取得
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public static Type GetViewModelType( DependencyObject target ) => (Type)target.GetValue( ViewModelTypeProperty );

        /// <summary>
        /// ViewModelType設定
        /// </summary>
        /// <param name="target"></param>
        /// <param name="value"></param>
        public static void SetViewModelType( DependencyObject target, Type value ) => target.SetValue( ViewModelTypeProperty, value );

        /// <summary>
        /// Dialog
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public static Type GetDialogType( DependencyObject target ) => (Type)target.GetValue( DialogTypeProperty );

        /// <summary>
        /// Dialog
        /// </summary>
        /// <param name="target"></param>
        /// <param name="value"></param>
        public static void SetDialogType( DependencyObject target, Type value ) => target.SetValue( DialogTypeProperty, value );

        /// <summary>
        /// コールバック時に用いるアクション
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public static Action<bool?, DialogCallbackParam> GetCallback( DependencyObject target ) => (Action<bool?, DialogCallbackParam>)target.GetValue( CallbackProperty );

        /// <summary>
        /// 指定したViewModelにウィンドウが閉じるときのコールバックを指定する
        /// </summary>
        /// <param name="target"></param>
        /// <param name="value"></param>
        public static void SetCallback( DependencyObject target, Action<bool?, DialogCallbackParam> value ) => target.SetValue( CallbackProperty, value );
    }
}
