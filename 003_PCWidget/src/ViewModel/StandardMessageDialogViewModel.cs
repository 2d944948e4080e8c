/*
 * Builds the view model for a message dialog, in the style of the platform message box, from an
 * untyped argument list. The constructor sorts each argument by its runtime type into message
 * text, icon, button set, default answer and an optional check box. From these it derives the
 * button captions, the second button's visibility and the tab order that bindings read.
 * ButtonCommand takes a bool and turns it into Result and a CallbackParam that depends on the
 * button set, then asks the window to close. When a check box was supplied, the same argument
 * object goes back through ExParam carrying the final checked state.
 */
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PCWidget.Properties;
using PCWidget.Utility;
using PCWidget.Communication;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// 標準メッセージダイアログのView引数
    /// </summary>
    public class StandardMessageDialogMessageArgs
    {
        public string Message { get; }
        public string EciaLogName { get; }

        /// <summary>
        /// Only code in the same assembly can create these; the view reads EciaLogName through
        /// DialogNameForEcia.
        /// </summary>
        internal StandardMessageDialogMessageArgs(string msg, string eciaLogName)
        {
            Message = msg;
            EciaLogName = eciaLogName;
        }
    }

    public class StandardMessageDialogCheckBoxArgs
    {
        public string Content { get; }
        /// <summary>
        /// A public field rather than a property so that IsCheckBoxChecked can pass it by ref to
        /// SetProperty; it holds the check box state the dialog hands back.
        /// </summary>
        public bool Value;

        public StandardMessageDialogCheckBoxArgs(string content, bool value)
        {
            Content = content;
            Value = value;
        }
    }

    /// <summary>
    /// 標準メッセージダイアログのViewModel
    /// </summary>
    public class StandardMessageDialogViewModel : DialogViewModelBase
    {
        /// <summary>
        /// When no MessageBoxButton is passed, this keeps the enum's zero value,
        /// MessageBoxButton.OK, so ButtonCommand still maps the answer to OK or Cancel.
        /// </summary>
        private MessageBoxButton button { get; }
        private StandardMessageDialogMessageArgs args { get; }
        private StandardMessageDialogCheckBoxArgs checkboxArgs { get; }

        // メッセージボックスの種類
        public ImageSource Icon { get; }

        #region bindings

        public string Message => args?.Message; // メッセージ

        // いずれも「OK」は必須
        public string TrueButtonContent { get; }
        /// <summary>
        /// Stays null for the OK button set, where the second button is hidden.
        /// </summary>
        public string FalseButtonContent { get; }

        /// <summary>
        /// With no MessageBoxResult argument, the defaults of 1 here and 0 for the false button put
        /// the negative button first in tab order; the constructor can swap them.
        /// </summary>
        public int TrueButtonTabIndex { get; } = 1;
        public int FalseButtonTabIndex { get; }

        /// <summary>
        /// Only the OK button set turns this off; if no button set is passed, the second button
        /// stays visible.
        /// </summary>
        public bool IsFalseButtonVisible { get; } = true;

        public string DialogNameForEcia => args?.EciaLogName;

        /// <summary>
        /// The check box is shown only when a StandardMessageDialogCheckBoxArgs was passed to the
        /// constructor.
        /// </summary>
        public bool IsCheckBoxVisible => checkboxArgs != null;
        public string CheckBoxContent => checkboxArgs?.Content;
        public bool IsCheckBoxChecked
        {
            // Reads false when no check box argument exists.
            get => checkboxArgs?.Value ?? false;
            set => SetProperty(ref checkboxArgs.Value, value);
        }

        private RelayCommand buttonCommand;
        public RelayCommand ButtonCommand => buttonCommand ??
            (buttonCommand = new RelayCommand(p =>
            {
                // The command parameter must be a boxed bool; any other value, including null,
                // leaves the dialog open and its state unchanged.
                if (!(p is bool))
                {
                    return;
                }

                var result = (bool)p;

                // Maps true or false onto the answer pair of the button set: OK and OKCancel give
                // OK or Cancel, while YesNo and YesNoCancel give Yes or No. For example, YesNo
                // with false yields No; a button set outside these cases leaves CallbackParam as
                // it was.
                switch (button)
                {
                    case MessageBoxButton.OK:
                    case MessageBoxButton.OKCancel:
                        CallbackParam = result ? DialogCallbackParam.OK : DialogCallbackParam.Cancel;
                        break;
                    case MessageBoxButton.YesNoCancel:
                    case MessageBoxButton.YesNo:
                        CallbackParam = result ? DialogCallbackParam.Yes : DialogCallbackParam.No;
                        break;
                }

                // The caller gets back, through ExParam, the same check box object whose Value the
                // binding has been updating.
                if (checkboxArgs != null)
                {
                    ExParam = checkboxArgs;
                }

                // Result and CallbackParam are assigned first, so both already hold the answer
                // when closing is requested.
                Result = result;
                CloseWindow = true;
            }));

        #endregion

        /// <summary>
        /// Arguments may come in any order and each is matched by runtime type. A later argument of
        /// the same type replaces an earlier one, and arguments of other types are ignored; without
        /// a MessageBoxImage, Icon stays null.
        /// </summary>
        public StandardMessageDialogViewModel(params object[] param)
        {
            // Dialogに渡されたパラメータの判定
            foreach (var item in param)
            {
                switch (item)
                {
                    case StandardMessageDialogMessageArgs args:
                        this.args = args;
                        break;
                    case MessageBoxImage icon:
                        // A system icon is placed straight into messageBoxIcon, whereas the
                        // resource bitmaps produce a new icon handle in handle; only the handle
                        // has to be destroyed afterwards.
                        System.Drawing.Icon messageBoxIcon = null;
                        nint handle = 0;

                        // Convert icon
                        switch (icon)
                        {
                            // MessageBoxImage.Error and Hand share Stop's value and also take this
                            // branch; likewise, Exclamation matches Warning and Asterisk matches
                            // Information.
                            case MessageBoxImage.Stop:
                                handle = Resources.ERROR_ICON.GetHicon();
                                break;

                            case MessageBoxImage.Question:
                                messageBoxIcon = System.Drawing.SystemIcons.Question;
                                break;

                            case MessageBoxImage.Warning:
                                handle = Resources.CAUTION_ICON.GetHicon();
                                break;

                            case MessageBoxImage.Information:
                                messageBoxIcon = System.Drawing.SystemIcons.Asterisk;
                                break;

                            case MessageBoxImage.None:
                                break;
                        }

                        //Build icon
                        if (handle != 0)
                        {
                            // Wraps the newly created handle so that both icon sources go through
                            // the same conversion below; this wrapper does not release the handle.
                            messageBoxIcon = System.Drawing.Icon.FromHandle(handle);
                        }

                        if (messageBoxIcon != null)
                        {
                            // Converts the native icon into a WPF image; the empty rectangle takes
                            // the whole icon rather than a cropped part.
                            Icon = Imaging.CreateBitmapSourceFromHIcon(
                                messageBoxIcon.Handle,
                                System.Windows.Int32Rect.Empty,
                                BitmapSizeOptions.FromEmptyOptions()
                            );
                        }
                        
                        // The handle is destroyed only after the image has been built from it;
                        // system icons leave handle at 0 and are not destroyed.
                        if(handle != 0)
                        {
                            Win32API.DestroyIcon(handle);
                        }
                        break;

                    case MessageBoxButton button:
                        this.button = button;
                        // Sets the captions and second-button visibility: OK shows a single
                        // button, OKCancel shows OK and Cancel, and YesNo and YesNoCancel both
                        // show Yes and No.
                        switch (button)
                        {
                            case MessageBoxButton.OK:
                                TrueButtonContent = StringResources.STR_BUTTON_OK;
                                IsFalseButtonVisible = false;
                                break;
                            case MessageBoxButton.OKCancel:
                                TrueButtonContent = StringResources.STR_BUTTON_OK;
                                FalseButtonContent = StringResources.STR_BUTTON_CANCEL;
                                IsFalseButtonVisible = true;
                                break;
                            case MessageBoxButton.YesNo:
                            case MessageBoxButton.YesNoCancel:
                                TrueButtonContent = StringResources.STR_BUTTON_YES;
                                FalseButtonContent = StringResources.STR_BUTTON_NO;
                                IsFalseButtonVisible = true;
                                break;
                        }
                        break;
                    case MessageBoxResult defaultResult:
                        // Tab index 0 marks the button that receives focus first: OK or Yes
                        // favours the true button, while No, Cancel, None or any other result
                        // favours the false button.
                        switch (defaultResult)
                        {
                            case MessageBoxResult.OK:
                            case MessageBoxResult.Yes:
                                // OK(キャンセル含む)ボタンをデフォルトのフォーカスにする
                                TrueButtonTabIndex = 0;
                                FalseButtonTabIndex = 1;
                                break;
                            default:
                                // キャンセルによって閉じるダイアログは、否定系のボタンを先にフォーカスする
                                TrueButtonTabIndex = 1;
                                FalseButtonTabIndex = 0;
                                break;
                        }
                        break;
                    case StandardMessageDialogCheckBoxArgs checkboxArgs:
                        this.checkboxArgs = checkboxArgs;
                        break;
                }
            }
        }
    }
}
