using PCWidget.ViewModel;
using System;
using System.Windows;

namespace PCWidget.View
{
    /// <summary>
    /// Attached properties that describe a dialog: its window type, its view model type, the
    /// view placed inside it, the extra data handed to it, and a callback that receives the dialog
    /// result, a DialogCallbackParam and the extra data handed back. Setting the callback to a
    /// non-null value opens the dialog modally; the callback is called after it has closed. All
    /// of them default to null, so each one a caller relies on has to be set explicitly.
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
                typeof( Action<bool?, DialogCallbackParam, object> ),
                typeof( OpenDialogBehavior ),
                new PropertyMetadata( null, OnCallbackChanged ) );

        /// <summary>
        /// ダイアログのViewModelに渡すExParam
        /// </summary>
        public static readonly DependencyProperty ExParamProperty =
             DependencyProperty.RegisterAttached(
                "ExParam", // 添付プロパティとして定義すべくRegisterAttached();
                typeof( object ),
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
        public static Action<bool?, DialogCallbackParam, object> GetCallback( DependencyObject target ) => (Action<bool?, DialogCallbackParam, object>)target.GetValue( CallbackProperty );

        /// <summary>
        /// 指定したViewModelにウィンドウが閉じるときのコールバックを指定する
        /// </summary>
        /// <param name="target"></param>
        /// <param name="value"></param>
        public static void SetCallback( DependencyObject target, Action<bool?, DialogCallbackParam, object> value ) => target.SetValue( CallbackProperty, value );

        /// <summary>
        /// ExParam取得
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public static object GetExParam( DependencyObject target ) => target.GetValue( ExParamProperty );

        /// <summary>
        /// ExParam設定
        /// </summary>
        /// <param name="target"></param>
        /// <param name="value"></param>
        public static void SetExParam( DependencyObject target, object value ) => target.SetValue( ExParamProperty, value );

        /// <summary>
        /// コールバックが設定されたらダイアログを開く
        /// </summary>
        private static void OnCallbackChanged( DependencyObject target, DependencyPropertyChangedEventArgs e )
        {
            if( e.NewValue is Action<bool?, DialogCallbackParam, object> callback )
            {
                // Opened at once and modally, so the code that armed it reads the answer on its next
                // line; a callback that arms the next dialog runs after the current one has closed.
                OpenDialog( target, callback );
            }
        }

        /// <summary>
        /// Window + ViewModel + Viewを生成してモーダル表示し、閉じたらコールバックを呼ぶ
        /// </summary>
        private static void OpenDialog( DependencyObject target, Action<bool?, DialogCallbackParam, object> callback )
        {
            var window = (Window)Activator.CreateInstance( GetWindowType( target ) );
            var exParam = GetExParam( target );
            var viewModelType = GetViewModelType( target );
            // View models without a parameterless constructor take their arguments as params object[].
            var viewModel = (DialogViewModelBase)( viewModelType.GetConstructor( Type.EmptyTypes ) != null
                ? Activator.CreateInstance( viewModelType )
                : Activator.CreateInstance( viewModelType, new object[] { exParam as object[] ?? new[] { exParam } } ) );
            viewModel.ExParam = exParam;
            viewModel.DialogPage = (UIElement)Activator.CreateInstance( GetDialogType( target ) );
            window.DataContext = viewModel;
            var owner = Window.GetWindow( target );
            if( owner != null && owner.IsVisible )
            {
                window.Owner = owner;
            }
            viewModel.OnDialogOpening();
            window.ShowDialog();

            // Closed by the window itself rather than by the view model: end it the same way.
            if( !viewModel.CloseWindow )
            {
                viewModel.CloseWindow = true;
            }
            callback( viewModel.Result, viewModel.CallbackParam, viewModel.ExParam );
        }
    }
}
